/*
 * Checks Spin verification and Promela generation in the agent view. AgentView converts a sample
 * server-view model with convertToAgentView, which opens its result modally. The handler takes the
 * new editor's model_S and closes it, so each test gets the converted model without an open
 * window. The main test runs SpinVerif in a temporary folder on every agent type and reads the
 * result rows. It then opens a trail and checks, by on-screen position, which column heading each
 * drawn mark falls under. The last test checks that the server-view editor turns agent
 * verification with Spin down with a message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    public class SpinAgentTests
    {
        /// <summary>The agent-view model that the conversion of a server-view model opens.</summary>
        static Model_S AgentView(string name, PromelaText pt)
        {
            Model_S ag = null;
            // Windows other than the editor are answered with OK too, and ag stays null if no
            // SysEdit appears.
            TestModels.Modal(() => Conversion.convertToAgentView(TestModels.Load(name), pt), f =>
            {
                if (f is SysEdit) ag = TestModels.Field<Model_S>(f, "model_S");
                return DialogResult.OK;
            });
            return ag;
        }

        [Fact]
        public void AgentViewSpinFindsTheDeadlocksAndDrawsTheTrail()
        {
            PromelaText pt = new PromelaText();
            Model_S ag = AgentView("twoSemDeadlock", pt);
            string dir = Path.Combine(Path.GetTempPath(), "spinagent-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            SpinVerif form = new SpinVerif(ag, pt, true);
            form.Show();
            TestModels.Field<TextBox>(form, "filePathTextBox").Text = dir;
            TestModels.Field<CheckBox>(form, "tempFileCheckBox").Checked = true;
            ListView rows = TestModels.Field<ListView>(form, "typListView");
            // Checking every row selects all agent types for the run. Assert.Empty requires the
            // run to open no modal window.
            foreach (ListViewItem it in rows.Items) it.Checked = true;
            Assert.Empty(TestModels.Modal(() => TestModels.Field<Button>(form, "runButton").PerformClick(), f => DialogResult.OK));
            // the conversion renames B, whose actions differ from A's, after its new type
            Assert.Equal(new[] { "A Ag Deadlock tmp_Ag_dd.trail", "Ag__1 Ag__1 Deadlock tmp_Ag__1_dd.trail" },
                rows.Items.Cast<ListViewItem>().Select(r => string.Join(" ", r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
            List<Control> labels = null;
            // The trail is shown modally. The handler collects every control, nested ones
            // included, and then cancels the window.
            TestModels.Modal(() => form.ViewTrail_Agent(Path.Combine(dir, "tmp_Ag_dd.trail"), false), f =>
            {
                labels = All(f).ToList();
                return DialogResult.Cancel;
            });
            form.Close();
            Directory.Delete(dir, true);
            // ReadWrite.rdOk must be true after the trail was read.
            Assert.True(ReadWrite.rdOk);
            // the column (heading) each mark is drawn in: A deadlocks waiting at sem2, B at sem1
            Func<Control, int> mid = c => c.PointToScreen(new Point(c.Width / 2, 0)).X;
            // For the label with text t, column picks the heading whose centre is nearest. The
            // topmost control of each heading text is taken as that heading.
            Func<string, string> column = t => new[] { "sem1", "sem2", "A", "Ag__1" }.OrderBy(h =>
                Math.Abs(mid(labels.Where(c => c.Text == h).OrderBy(c => c.PointToScreen(Point.Empty).Y).First()) - mid(labels.Single(c => c.Text == t)))).First();
            Assert.Equal("A", column("DEADLOCK !"));
            Assert.Equal("sem2", column("A -> wait"));
            Assert.Equal("sem1", column("Ag__1 -> wait"));
        }

        // A starts at sem1 and is passed on to sem2, B the other way round
        [Fact]
        public void AgentViewPassesTheContinuationServerAsActual()
        {
            // For each agent, the formalActualParam of its used servers is listed in order.
            Assert.Equal(new[] { "sem1 sem2", "sem2 sem1" }, AgentView("uppaalTimed", new PromelaText()).agentVars
                .Select(v => string.Join(" ", v.agInstances[0].usedServers.Select(u => u.formalActualParam))));
        }

        // go[1] and go[3] as continuation services: two actions, neither merged into the other
        [Fact]
        public void AgentViewKeepsActionsWithDifferentContinuationIndices()
        {
            Assert.Equal(2, AgentView("repRun3", new PromelaText()).agentTypes[0].actions.Count);
        }

        [Fact]
        public void ServerViewRefusesSpinForAgents()
        {
            Model_S m = new Model_S();
            m.modelFile = TestModels.PathOf("twoSemDeadlock");
            using (SysEdit main = new SysEdit(m, new PromelaText()))
            {
                main.Show();
                TestModels.Field<Button>(main, "reloadTXTbutton").PerformClick();
                TestModels.Field<ComboBox>(main, "verifierComboBox").SelectedItem = "Spin";
                string text = null;
                // A SpinVerif window would set text to its name and fail the equality, so the
                // command must show only the message.
                TestModels.Modal(() => TestModels.Field<Button>(main, "runVerifAgents").PerformClick(), f => { text = f is SpinVerif ? "SpinVerif" : TestModels.MessageText(f); return DialogResult.OK; });
                Assert.Equal("Verify agents with Spin in the AGENT VIEW !", text);
            }
        }

        static IEnumerable<Control> All(Control c)
        {
            // Depth-first walk that yields each control before its descendants.
            foreach (Control k in c.Controls) { yield return k; foreach (Control g in All(k)) yield return g; }
        }
    }
}
