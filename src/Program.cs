using System;
using System.Windows.Forms;

namespace DedAn
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // With arguments the program is a job of the distributed two-vagabond search.
            if (args.Length > 0)
                Environment.Exit(RunVagab.RunJob_CL(args));
            Application.EnableVisualStyles();
            Application.Run(new SysEdit(new Model_S(), new PromelaText()));
        }
    }
}
