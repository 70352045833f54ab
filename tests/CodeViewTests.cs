/*
 * Checks the system editor's code views and exporters end to end: each test opens an example model
 * in a SysEdit form, presses a button or menu item found by its private field name, and checks the
 * Promela, SMV, Uppaal, Petri net or action-list text it shows or writes. View reads the text of
 * the ViewText window a click opens, whether that window is modal (answered through
 * TestModels.Modal) or not (taken from the open forms). Write answers the save dialog with a fresh
 * temporary path and reads the file back. Spin passes generated Promela to the external spin tool.
 * UppaalOf and Names serve the channel-bound theories, which build a model variant from a bound
 * string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace DedAn.Tests
{
    public class CodeViewTests
    {
        static SysEdit Open(string model) => OpenFile(TestModels.PathOf(model));

        static SysEdit OpenFile(string path)
        {
            // The form is shown first, and the model is then read by clicking its reload button,
            // so loading runs through the form's own handler; the caller owns the returned form
            // and disposes it.
            Model_S m = new Model_S();
            m.modelFile = path;
            SysEdit form = new SysEdit(m, new PromelaText());
            form.Show();
            TestModels.Field<Button>(form, "reloadTXTbutton").PerformClick();
            return form;
        }

        static void Click(Form form, string name)
        {
            // The control is read as a private instance field; anything that is not a Button is
            // cast to ToolStripItem, so a field of another control type throws
            // InvalidCastException, and an unknown name gives a null FieldInfo and a
            // NullReferenceException.
            object c = form.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            if (c is Button) ((Button)c).PerformClick(); else ((ToolStripItem)c).PerformClick();
        }

        /// <summary>The text of the view a button or menu item opens (modal or not).</summary>
        static string View(Form form, string name)
        {
            string text = null;
            // A modal window is closed with OK after its text is copied; a modal window that is
            // not a ViewText sets text to null through the ?. operator.
            TestModels.Modal(() => Click(form, name), f => { text = (f as ViewText)?.codeTextBox.Text; return DialogResult.OK; });
            // Non-null text means the view opened modally and Modal has already closed it.
            if (text != null) return text;
            // Otherwise the view opened modeless, and the most recently opened ViewText is taken
            // as the one this click made; it is closed, and its text box is still read afterwards.
            ViewText v = Application.OpenForms.OfType<ViewText>().Last();
            v.Close();
            return v.codeTextBox.Text;
        }

        /// <summary>The file a button or menu item writes, saved through its dialog.</summary>
        static string Write(Form form, string name, string ext)
        {
            // A GUID in the name gives each call its own file, so a second write in the same test
            // cannot read an older output.
            string path = Path.Combine(Path.GetTempPath(), "codeView" + Guid.NewGuid() + ext);
            TestModels.Modal(() => Click(form, name), f => XmlModelTests.FileAnswer(f, path));
            string text = File.ReadAllText(path);
            // The file is deleted once read, so only its text leaves this method.
            File.Delete(path);
            return text;
        }

        static void Spin(string pml)
        {
            // Each check gets its own fresh directory, so the files spin generates there cannot
            // mix with another run's, and the whole directory is removed afterwards.
            string dir = Path.Combine(Path.GetTempPath(), "spin" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "m.pml"), pml);
            // spin -a only generates a verifier's C source, so this checks that spin accepts the
            // Promela, not that the model is free of deadlock.
            ProcessStartInfo psi = new ProcessStartInfo("spin", "-a m.pml") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                // Standard output is read to its end before WaitForExit, so a full output pipe
                // cannot block spin; that output becomes the failure message.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // The directory is removed before the assertion, so a failing check still leaves
                // nothing behind.
                Directory.Delete(dir, true);
                Assert.True(p.ExitCode == 0, output);
            }
        }

        [Fact]
        public void PromelaIsShownSavedAndPassesSpin()
        {
            using (SysEdit form = Open("twoSemDeadlock"))
            {
                string pml = Write(form, "savePromelaButton", ".pml");
                // The saved file must match the viewed text character for character.
                Assert.Equal(View(form, "viewPMLtoolStripMenuItem"), pml);
                Spin(pml);
                // The first server-type row is put in the context menu's Tag before its two items
                // are clicked; their views must then hold the Sem proctype and a run of Sem whose
                // first argument is 2.
                TestModels.Field<ContextMenuStrip>(form, "servTypContextMenuStrip").Tag = TestModels.Field<ListView>(form, "servTypListView").Items[0];
                Assert.Contains("proctype Sem(", View(form, "showPromelaToolStripMenuItem"));
                Assert.Contains("run Sem(2,up,", View(form, "showVarsPromelaToolStripMenuItem"));
            }
        }

        [Fact]
        public void SmvIsShownAndWritten()
        {
            using (SysEdit form = Open("twoSemOrdered"))
            {
                string smv = View(form, "viewSMVtoolStripMenuItem");
                Assert.Contains("MODULE main", smv);
                // The SMV view and the written SMV file must be identical.
                Assert.Equal(smv, Write(form, "writeSMVtoolStripMenuItem", ".smv"));
            }
        }

        [Fact]
        public void UppaalTimedAndTimelessAreWritten()
        {
            using (SysEdit form = Open("twoSemOrdered"))
                foreach (string item in new[] { "writeUPPtoolStripMenuItem", "writeTimelessToolStripMenuItem" })
                {
                    XmlDocument d = new XmlDocument();
                    d.LoadXml(Write(form, item, ".xml"));
                    Assert.Contains("sem2 = Second(1,", d.SelectSingleNode("/nta/system").InnerText);
                    // The timed writer must produce no urgent locations and the timeless one at
                    // least one: for the timed item both sides of this Equal are true, for the
                    // timeless item both are false.
                    Assert.Equal(item == "writeUPPtoolStripMenuItem", d.SelectNodes("//location/urgent").Count == 0);
                }
        }

        [Fact]
        public void PetriNetsAreWritten()
        {
            using (SysEdit form = Open("twoSemDeadlock"))
            {
                string andl = Write(form, "writePetriNetToolStripMenuItem", ".andl");
                Assert.StartsWith("pn [ twoSemDeadlock ] {", andl);
                Assert.Contains("A_sem1_wait = 1 ;", andl);
                // The text Petri net is checked only for the same place name followed by a comma.
                Assert.Contains("A_sem1_wait,", Write(form, "writeTextPetriNetToolStripMenuItem", ".txt"));
            }
        }

        [Fact]
        public void ActionListsShowRepeatersOrTheirExpansion()
        {
            using (SysEdit form = Open("xmlIndexed"))
            {
                // Both lists are split into non-empty lines, so a trailing newline adds no entry
                // to either count.
                string[] acts = View(form, "viewActionsButton").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                string[] plain = View(form, "viewPlainActButton").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("1: <j=1..2>{A[1].b[1].put[j], b[1].s[j]} -> {A[1].b[2].put[j], b[1].s[j+1]}", acts[0]);
                Assert.Contains("10: {A[1].b[1].put[2], b[1].s[2]} -> {A[1].b[2].put[2], b[1].s[3]}", plain);
                // The repeater form keeps <j=1..2> on one line while the plain list expands it, so
                // the same model gives 8 lines in one view and 12 in the other.
                Assert.Equal(new[] { 8, 12 }, new[] { acts.Length, plain.Length });
            }
        }

        [Fact]
        public void AgentViewOpensOnAModelWhosePromelaPassesSpin()
        {
            // Stays null unless the agent view opens a modal SysEdit, in which case its model_S
            // field is captured; Modal's title list must then hold that one window.
            Model_S agents = null;
            using (SysEdit form = Open("twoSemDeadlock"))
                Assert.Equal(new[] { "System editor - AGENT VIEW" }, TestModels.Modal(() => Click(form, "agentViewButton"),
                    f => { if (f is SysEdit) agents = TestModels.Field<Model_S>(f, "model_S"); return DialogResult.OK; }));

            // A and B act differently, so B gets a type (and variable) of its own; both use both semaphores
            Assert.Equal(new[] { "A", "Ag__1" }, agents.agentVars.Select(v => v.name));
            Assert.All(agents.agentVars, v => Assert.Equal(2, v.agInstances[0].usedServers.Count));
            // The captured agent model opens in a new SysEdit through the constructor taking true,
            // and its Promela must pass spin as the server view's does.
            using (SysEdit view = new SysEdit(true, agents, new PromelaText()))
            {
                view.Show();
                string pml = View(view, "viewPMLtoolStripMenuItem");
                Assert.Contains("run Ag(1,wait,sem1,sem1,sem2);", pml);
                Spin(pml);
                Assert.Contains("1: {A.sem1.signal, sem1.down} -> {A.sem2.signal, sem1.up}", View(view, "viewActionsButton"));
            }
        }

        [Fact]
        public void TimedUppaalNumbersScalarServersAndKeepsBoundsAndChannels()
        {
            // First the model itself: servToInst plus servFromInst must be 0 for every channel
            // bound it loads.
            Assert.All(TestModels.Load("uppaalTimed").channelBounds, b => Assert.Equal(0, b.servToInst + b.servFromInst));
            using (SysEdit form = Open("uppaalTimed"))
            {
                string upp = View(form, "viewUPPtoolStripMenuItem");
                // sem2 runs as number 2 and starts in down: the choice guard must take number 2 there
                Assert.Contains("sem2 = Sem(2,", upp);
                // The regex lets any whitespace stand between the target of the down transition
                // and its guard label.
                Assert.Matches(@"<target ref=""down"" />\s*<label kind=""guard"">\s*myNum == 2", upp);
                // clk(0,0>: only the upper bound is inclusive
                Assert.Contains("clock clk;", upp);
                Assert.Contains("clk == 0", upp);
                // clk<1,3>: both bounds inclusive
                Assert.Contains("clk &gt;= 1 &amp;&amp; clk &lt;= 3", upp);
                // the bound sem1 -> sem2 adds sem1's channel to sem2's
                Assert.Contains("urgent chan &amp;sem1_chan", upp);
            }
        }

        // With no bare bound, defChannel has delay 0; a source-specific bound to a single server,
        // or to vector instances, gets a channel of that server's (instance's) own.
        [Fact]
        public void TimedUppaalDefinesEveryChannelItInstantiates()
        {
            // One document is reloaded for each model, so after the loop it holds the last model,
            // sensorCtrl, which the two final assertions read.
            XmlDocument d = new XmlDocument();
            foreach (string model in new[] { "vecSemDeadlock", "uppaalTimed", "sensorCtrl" })
                using (SysEdit form = Open(model))
                {
                    d.LoadXml(Write(form, "writeUPPtoolStripMenuItem", ".xml"));
                    var names = d.SelectNodes("/nta/template/name").Cast<XmlNode>().Select(x => x.InnerText);
                    // Every name followed by "(" after an "=" in the system declaration is an
                    // instantiated template and must be one of the declared template names.
                    Assert.All(Regex.Matches(d.SelectSingleNode("/nta/system").InnerText, @"=\s*(\w+)\(").Cast<Match>(),
                        m => Assert.Contains(m.Groups[1].Value, names));
                    if (model == "vecSemDeadlock")
                        Assert.Equal("c<=5", d.SelectSingleNode("//template[name='sem_1_Channel']/location[@id='sem_2_wait_sem_1']/label").InnerText);
                }
            // Example from sensorCtrl: the bound (1,3) on sensor -> ctrl becomes the strict guard
            // c>1 && c<3 on the channel's transition out of sensor_wait.
            Assert.Equal("c>1 && c<3", d.SelectSingleNode("//template[name='ctrl_Channel']/transition[source/@ref='sensor_wait']/label[@kind='guard']").InnerText);
            Assert.Contains("ctrl_Channel(false,ci_R_ctrl,cs_R_ctrl,co_R_ctrl,cii_sensor_R_ctrl)", d.SelectSingleNode("/nta/system").InnerText);
        }

        // A state bound for some instances only: a location no bound applies to has no
        // invariant, and the instances no bound names are not bounded (32767).
        [Fact]
        public void TimedUppaalBoundsOnlyTheLocationsAndInstancesABoundNames()
        {
            XmlDocument d = new XmlDocument();
            using (SysEdit form = Open("timedDelays"))
                d.LoadXml(Write(form, "writeUPPtoolStripMenuItem", ".xml"));
            // inv gives null when the location carries no invariant label, which is why down_1 is
            // expected as null.
            Func<string, string> inv = id => d.SelectSingleNode("//template[name='Sem']/location[@id='" + id + "']/label[@kind='invariant']")?.InnerText;
            Assert.Equal(new[] { "clk<=(5)", null, "clk<((myNum39!=1) ? 3 : 32767)" }, new[] { inv("up"), inv("down_1"), inv("down_2") });
        }

        // A repeater action's agent/continuation pairs after a duplicate (a[1].next twice, then a[2].next)
        [Fact]
        public void SmvKeepsEveryPairOfARepeaterAction()
        {
            using (SysEdit form = Open("xmlIndexed"))
                Assert.Contains("proctype Buf(byte num; byte inistate; chan a_1_next,a_2_next,a_1,a_2)", View(form, "viewSMVtoolStripMenuItem"));
        }

        // The state index j+1 names s[2] and s[3], not "s0_"
        [Fact]
        public void UppaalNamesTheStateOfAnIndexSum()
        {
            using (SysEdit form = Open("xmlIndexed"))
                Assert.Contains("<location id=\"s1__act_1_1_1_s2_\">", View(form, "viewUPPtoolStripMenuItem"));
        }

        // Sending-side except and modulo bounds over sem[1..3]: one wait location per sending instance
        [Theory]
        [InlineData("sem[-3] -> sem[1] <5>", "sem_1_wait_sem_1 sem_2_wait_sem_1")]
        [InlineData("sem[3%3] -> sem[2] <5>", "sem_3_wait_sem_2")]
        [InlineData("sem[0%3] -> sem[2] <5>", "sem_3_wait_sem_2")]
        public void TimedUppaalGivesEachSendingInstanceItsWait(string bound, string waits)
        {
            // The location ids starting with "sem_", sorted and joined by spaces, must equal the
            // expected wait list.
            Assert.Equal(waits, Names(UppaalOf(bound).SelectNodes("//location/@id"), "sem_"));
        }

        // Receiving-side except bounds over sem[1..3]: a channel for each instance the bound leaves
        // in; sensor[-1] -> ctrl[1]: the sending instances are counted in sensor[3], not in ctrl[2]
        [Theory]
        [InlineData("-> sem[-1] <5>", "/nta/template/name", "sem_2_Channel sem_3_Channel")]
        [InlineData("-> sem[-1%2] <5>", "/nta/template/name", "sem_2_Channel")]
        [InlineData("sensor[-1] -> ctrl[1] (1,3)", "//location/@id", "sensor_2_wait_ctrl_1 sensor_3_wait_ctrl_1")]
        public void TimedUppaalBoundsTheInstancesABoundNames(string bound, string nodes, string names)
        {
            // The prefix follows the model: a bound starting with "sensor" is applied to the
            // sensorCtrl variant, any other to vecSemDeadlock.
            Assert.Equal(names, Names(UppaalOf(bound).SelectNodes(nodes), bound.StartsWith("sensor") ? "sensor_" : "sem_"));
        }

        /// <summary>The Uppaal view of a model with the given channel bounds (TestModels.Channels).</summary>
        static XmlDocument UppaalOf(string bound)
        {
            // Channels writes a temporary variant file; the form is disposed at the end of the
            // using before that file is deleted.
            string path = TestModels.Channels(bound);
            XmlDocument d = new XmlDocument();
            using (SysEdit form = OpenFile(path))
                d.LoadXml(View(form, "viewUPPtoolStripMenuItem"));
            File.Delete(path);
            return d;
        }

        static string Names(XmlNodeList nodes, string prefix) =>
            string.Join(" ", nodes.Cast<XmlNode>().Select(a => a.Value ?? a.InnerText).Where(v => v.StartsWith(prefix)).OrderBy(v => v));

        // A starts at sem1, of type Sem: its tag is Sem's constant for wait
        [Fact]
        public void UppaalAgentTagNamesTheServerTypesService()
        {
            using (SysEdit form = Open("twoSemDeadlock"))
            {
                // The agent-tag box is ticked before the view opens, so the Uppaal text is
                // generated with tags; A's tag must be Sem's wait constant.
                TestModels.Field<CheckBox>(form, "agTagsCheckBox").Checked = true;
                string upp = View(form, "viewUPPtoolStripMenuItem");
                Assert.Contains("const int Sem_wait_=", upp);
                Assert.Contains("services A_=Sem_wait_;", upp);
            }
        }
    }
}
