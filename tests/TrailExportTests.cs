using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    public class TrailExportTests : IDisposable
    {
        Model_S m = TestModels.Load("twoSemDeadlock");
        Kripke k;
        List<string> servs = new List<string> { "sem1", "sem2" };
        List<Kripke.Configuration> trail = new List<Kripke.Configuration>();
        string dir = Path.Combine(Path.GetTempPath(), "trail" + Guid.NewGuid().ToString("N")), fname;

        // The deadlock trail as OwnVerif's check builds it; the model file sits in a temp folder,
        // where the exports must land.
        public TrailExportTests()
        {
            Directory.CreateDirectory(dir);
            m.modelFile = Path.Combine(dir, "twoSemDeadlock.txt");
            fname = Path.Combine(dir, "twoSemDeadlock,sem1+sem2,Deadlock");
            k = new Kripke(m);
            k.create_Kripke_model();
            Kripke.Configuration c = k.servDeadlock(servs);
            for (trail.Add(c); c != k.iniConf; trail.Add(c))
                foreach (Kripke.Configuration p in c.prevConfs)
                    if (p.level < c.level) { c = p; break; }
        }

        public void Dispose() => Directory.Delete(dir, true);

        // Opens the trail window, runs the given menu items on it and closes it with close.
        void Export(DialogResult close, params string[] items)
        {
            TestModels.Modal(() => Trail.ViewTrail_Server(m, k, servs, true, false, trail, null, "Deadlock", false), f =>
            {
                foreach (string item in items)
                    typeof(Trail).GetMethod(item, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, EventArgs.Empty });
                return close;
            });
        }

        static string Run(string exe, string args)
        {
            Process p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true });
            return p.StandardOutput.ReadToEnd();
        }

        // "create PDF" closes the window with Yes; the chart is drawn again into the PDF, which
        // no program opens here (no opener is installed) without the job failing.
        [Fact]
        public void PdfHoldsTheChart()
        {
            Export(DialogResult.Yes);
            Assert.Matches(new Regex(@"Pages:\s+1\n"), Run("pdfinfo", "\"" + fname + ".pdf\""));
            Assert.Matches(new Regex(@"sem1\s+sem2\s+up\s+up\s+A -> wait\s+B -> wait[\s\S]*DEADLOCK !\s+DEADLOCK !"), Run("pdftotext", "\"" + fname + ".pdf\" -"));
        }

        // The PNG shows the chart (the red deadlock marks); the JPG has a white ground.
        [Fact]
        public void ImagesShowTheChart()
        {
            Export(DialogResult.Cancel, "saveAsPNGToolStripMenuItem_Click", "saveAsJPGToolStripMenuItem_Click");
            int red = 0;
            using (Bitmap b = new Bitmap(fname + ".png"))
                for (int x = 0; x < b.Width; x += 2)
                    for (int y = 0; y < b.Height; y += 2)
                        if (b.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) red++;
            Assert.True(red > 200);
            using (Bitmap j = new Bitmap(fname + ".jpg"))
                Assert.True(j.GetPixel(j.Width - 1, 0).GetBrightness() > 0.9);
        }

        [Fact]
        public void XmlLoadsAgain()
        {
            Export(DialogResult.Cancel, "saveXMLToolStripMenuItem_Click");
            List<string> s = null, a = null;
            List<Kripke.Configuration> confs = null;
            string feature = "";
            ReadWrite.loadPathFromXML(m, k, ref s, ref a, ref confs, ref feature, true, fname + ".XML");
            Assert.Equal("Server_Deadlock", feature);
            Assert.Equal(servs, s);
            Assert.Equal(trail.Count, confs.Count);
        }

        // A model deep in folders: the exports still land beside it.
        [Fact]
        public void ExportsLandBesideAModelInALongFolder()
        {
            string deep = Directory.CreateDirectory(Path.Combine(dir, new string('d', 100))).FullName;
            m.modelFile = Path.Combine(deep, "twoSemDeadlock.txt");
            fname = Path.Combine(deep, "twoSemDeadlock,sem1+sem2,Deadlock");
            Export(DialogResult.Cancel, "saveXMLToolStripMenuItem_Click", "saveAsPNGToolStripMenuItem_Click");
            Assert.True(File.Exists(fname + ".XML"));
            Assert.True(File.Exists(fname + ".png"));
        }

        // A trail read from a file has no action references; saved again, it still loads.
        [Fact]
        public void LoadedTrailSavesAndLoadsAgain()
        {
            List<string> s = null, a = null;
            List<Kripke.Configuration> confs = null, again = null;
            string feature = "";
            ReadWrite.loadPathFromXML(m, k, ref s, ref a, ref confs, ref feature, false, TestModels.PathOf("twoSemDeadlockTrail").Replace(".txt", ".xml"));
            ReadWrite.savePathAsXML(m, k, s, a, confs, feature, false, fname + ".XML");
            ReadWrite.loadPathFromXML(m, k, ref s, ref a, ref again, ref feature, false, fname + ".XML");
            Assert.Equal(confs.Count, again.Count);
        }
    }
}
