/*
 * Drives the Spin verification form: Run fills its directory, temporary-file and fairness boxes,
 * ticks every row, presses RUN, and returns each row's result columns along with the titles of any
 * modal windows that opened. The tests cover a deadlock found in each server or in neither, an
 * indexed initial state, a pan run that fails on a hand-written file, and the fairness box. Two
 * more open a saved Spin trail through ViewTrail_Server and check the Trail window's labels and
 * its refusal to save XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    public class SpinVerifTests
    {
        /// <summary>
        /// Presses RUN with every row ticked, in a fresh temporary directory: on the model's own Promela
        /// (tmp.pml) when pml is null, else on a file of that text. Returns the rows' results and trail names.
        /// </summary>
        static string[] Run(string model, string pml, out List<string> seen, bool fair = true)
        {
            string dir = Path.Combine(Path.GetTempPath(), "spinverif-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SpinVerif form = new SpinVerif(TestModels.Load(model), new PromelaText(), false);
            form.Show();
            TestModels.Field<TextBox>(form, "filePathTextBox").Text = dir;
            // With the box ticked the form writes tmp.pml itself, so trails are named like
            // tmp_Sem_1_dd.trail; otherwise they follow m.pml, as in m_Sem_1_dd.trail.
            TestModels.Field<CheckBox>(form, "tempFileCheckBox").Checked = pml == null;
            TestModels.Field<CheckBox>(form, "fairCheckBox").Checked = fair;
            if (pml != null)
            {
                File.WriteAllText(Path.Combine(dir, "m.pml"), pml);
                TestModels.Field<TextBox>(form, "promelaFileTextBox").Text = "m.pml";
            }
            ListView rows = TestModels.Field<ListView>(form, "typListView");
            foreach (ListViewItem it in rows.Items) it.Checked = true;
            string cwd = Directory.GetCurrentDirectory();
            // Every modal window is closed with OK, and the current directory must be back where
            // it was once the run returns.
            seen = TestModels.Modal(() => TestModels.Field<Button>(form, "runButton").PerformClick(), f => DialogResult.OK);
            Assert.Equal(cwd, Directory.GetCurrentDirectory());
            // The first two subitems of each row are skipped and the rest joined by spaces, giving
            // results such as "Ok" or "Deadlock tmp_Sem_1_dd.trail".
            string[] res = rows.Items.Cast<ListViewItem>().Select(r => string.Join(" ", r.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(2).Select(s => s.Text))).ToArray();
            form.Close();
            Directory.Delete(dir, true);
            return res;
        }

        [Fact]
        public void SpinFindsTheDeadlockInEachServer()
        {
            Assert.Equal(new[] { "Deadlock tmp_Sem_1_dd.trail", "Deadlock tmp_Sem_2_dd.trail" }, Run("twoSemDeadlock", null, out var seen));
            Assert.Empty(seen);
        }

        [Fact]
        public void SpinFindsNoDeadlockInTheOrderedModel()
        {
            Assert.Equal(new[] { "Ok", "Ok" }, Run("twoSemOrdered", null, out var seen));
            Assert.Empty(seen);
        }

        [Fact]
        public void SpinTakesAnIndexedInitialState()
        {
            Assert.Equal(new[] { "Ok", "Deadlock tmp_Printer_2_dd.trail" }, Run("jamPrinter", null, out var seen));
            Assert.Empty(seen);
        }

        [Fact]
        public void FailingPanIsReportedAndTheDirectoryRestored()
        {
            // two claims, neither named after a row: pan refuses -NSem_1_dd
            Run("twoSemDeadlock", "active proctype p() { skip }\nltl q { []true }\nltl r { []true }\n", out var seen);
            // The failing pan shows up as exactly one modal window, titled with the row and pan's
            // exit code.
            Assert.Equal(new[] { "Sem[1]: PAN exit code 1" }, seen);
        }

        // "once" is always enabled until it runs: only an unfair run never ends it
        [Theory]
        [InlineData(true, "Ok")]
        [InlineData(false, "Deadlock m_Sem_1_dd.trail")]
        public void FairnessBoxDecidesWhetherPanRunsFair(bool fair, string result)
        {
            // loop flips n forever while once stays enabled until it sets done, so <>done holds
            // only when pan is run fair.
            string pml = "bool done;\nbit n;\nactive proctype loop() { do :: n = 1 - n od }\nactive proctype once() { done = true }\n"
                + "ltl Sem_1_dd { <>done }\nltl Sem_2_dd { <>done }\n";
            Assert.Equal(result, Run("twoSemDeadlock", pml, out var seen, fair)[0]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TrailReaderMarksTheDeadlockedServer(bool afterPreprocess)
        {
            if (afterPreprocess)
            {
                // PREPROCESS writes through the reader's output stream, which must not be left to the replay.
                string dir = Path.Combine(Path.GetTempPath(), "pp-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // In the after-preprocess case, CompleteFile first runs on a copy of the two model
                // files in a throwaway directory, so the trail replay below comes after the reader
                // has already been used.
                foreach (string f in new[] { "ppMain", "ppSem" }) File.Copy(TestModels.PathOf(f), Path.Combine(dir, f + ".txt"));
                ReadWrite.CompleteFile(new Model_S(), Path.Combine(dir, "ppMain.txt"));
                Directory.Delete(dir, true);
            }
            SpinVerif form = new SpinVerif(TestModels.Load("twoSemDeadlock"), new PromelaText(), false);
            List<Control> labels = null;
            TestModels.Modal(() => form.ViewTrail_Server(TestModels.PathOf("twoSemDeadlockSpinTrail"), false), f =>
            {
                labels = All(f).ToList();
                return DialogResult.Cancel;
            });
            // rdOk must be true once the replay is done.
            Assert.True(ReadWrite.rdOk);
            Assert.Contains(labels, c => c.Text == "CYCLE");
            Assert.Contains(labels, c => c.Text == "A -> wait");
            // the "_dd" process of the replay (Sem_1_dd) is drawn in sem1's column
            Control dead = labels.Single(c => c.Text == "DEADLOCK !");
            // mid gives a label's horizontal centre in screen coordinates, so labels in different
            // panels can be compared; the server label nearest the DEADLOCK label names its
            // column.
            Func<Control, int> mid = c => c.PointToScreen(new System.Drawing.Point(c.Width / 2, 0)).X;
            Assert.Equal("sem1", labels.Where(c => c.Text == "sem1" || c.Text == "sem2").OrderBy(c => Math.Abs(mid(c) - mid(dead))).First().Text);
        }

        [Fact]
        public void SpinTrailWindowSavesNoXml()
        {
            SpinVerif form = new SpinVerif(TestModels.Load("twoSemDeadlock"), new PromelaText(), false);
            string text = null;
            TestModels.Modal(() => form.ViewTrail_Server(TestModels.PathOf("twoSemDeadlockSpinTrail"), false), f =>
            {
                // Any window other than the Trail is a message box, whose text is kept and which
                // is closed with OK.
                if (!(f is Trail)) { text = TestModels.MessageText(f); return DialogResult.OK; }
                // run outside this answer, so that the message box it opens is answered too
                f.BeginInvoke((Action)(() => { try { typeof(Trail).GetMethod("saveXMLToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, EventArgs.Empty }); } finally { f.Close(); } }));
                // Returning null leaves the Trail open for the queued call to close.
                return null;
            });
            Assert.Equal("A Spin trail has no configurations to save as XML.", text);
        }

        static IEnumerable<Control> All(Control c)
        {
            // Yields every control below c, depth first, each parent before its children.
            foreach (Control k in c.Controls) { yield return k; foreach (Control g in All(k)) yield return g; }
        }
    }
}
