using System;
using System.Windows.Forms;

namespace DedAn
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new SysEdit(new Model_S(), new PromelaText()));
        }
    }
}
