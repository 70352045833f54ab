/*
 * Drives the verifiers end to end, and also checks trails, Uppaal trace reading, vagabond runs and
 * the shape of the configuration graph. UI tests open a model in SysEdit, pick a verifier and
 * reduction, answer each modal form in a TestModels.Modal handler, press "all" and "run", and read
 * the RESULT column. Other tests build Kripke directly, create its configurations, and hand them
 * to OwnVerif, Vagabonds, RunVagab or Trail. Private controls, lists and handlers are reached by
 * reflection by name, so renaming any of them breaks these tests. File dialogs are answered by
 * typing a path into their private file-name box and clicking their open/save button.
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
    public class VerifTests
    {
        /// <summary>
        /// Binding flags for private instance members, used for FileDialog's fields and for event
        /// handlers called directly.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static T F<T>(object o, string name) => TestModels.Field<T>(o, name);
        static void Click(object form, string button) => F<Button>(form, button).PerformClick();
        /// <summary>
        /// Depth first: a control's own Text comes first, then the texts of each child and their
        /// children, so a label such as "DEADLOCK !" is found anywhere in a window.
        /// </summary>
        static List<string> Texts(Control c) => c.Controls.Cast<Control>().SelectMany(Texts).Prepend(c.Text).ToList();

        static SysEdit Main(string model)
        {
            SysEdit main = new SysEdit(new Model_S { modelFile = TestModels.PathOf(model) }, new PromelaText());
            main.Show();
            // The model is read with the reload button; no handler is wrapped around this call, so
            // any message it shows is not answered here.
            Click(main, "reloadTXTbutton");
            return main;
        }

        /// <summary>
        /// The third column of each row, or an empty string for a row with fewer subitems, one
        /// entry per row in list order.
        /// </summary>
        static List<string> Results(Form verif) => F<ListView>(verif, "typListView").Items.Cast<ListViewItem>()
            .Select(i => i.SubItems.Count > 2 ? i.SubItems[2].Text : "").ToList();

        static List<string> RunAll(Form verif)
        {
            // Selects every row before running, so each row gets a result.
            Click(verif, "allButton");
            Click(verif, "runButton");
            return Results(verif);
        }

        /// <summary>Answers a file dialog with a file name, as typed into it.</summary>
        static DialogResult? Pick(Form f, string path)
        {
            // Only a form whose private owner is a FileDialog is filled in; here the click is done
            // at once rather than posted, and null is returned in every case.
            if (!(f.GetType().GetField("owner", Private)?.GetValue(f) is FileDialog dialog)) return null;
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(dialog)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(dialog)).PerformClick();
            return null;
        }

        /// <summary>
        /// Opens a verifier from the main window and runs it on every row: the RESULT column and
        /// the model creation time the verifier was given.
        /// </summary>
        static (List<string>, double) Verify(string model, string verifier, string button, string reduction = "noRedRadioButton")
        {
            using (SysEdit main = Main(model))
            {
                // The verifier is chosen by its display name in the combo box, and the reduction
                // by the radio button's field name.
                F<ComboBox>(main, "verifierComboBox").SelectedItem = verifier;
                F<RadioButton>(main, reduction).Checked = true;
                List<string> results = null;
                double created = 0;
                TestModels.Modal(() => Click(main, button), f =>
                {
                    // The bounded verifier first asks for its number of spheres: 20 is set and the
                    // form confirmed, and the verifier's own window comes to the handler later.
                    if (f is BoundedCreate)
                    {
                        F<NumericUpDown>(f, "spheresUpDown").Value = 20;
                        Click(f, "okButton");
                    }
                    // Any other form gets null; only the three verifier windows are run.
                    if (!(f is OwnVerif || f is BoundedVerif || f is Vagabonds)) return null;
                    // statCreate is read as a public field where present, 0.0 otherwise, and
                    // unboxed as a double.
                    created = (double)(f.GetType().GetField("statCreate")?.GetValue(f) ?? 0.0);
                    results = RunAll(f);
                    return DialogResult.Cancel;
                });
                return (results, created);
            }
        }

        [Theory]
        [InlineData("TempoRG", "noRedRadioButton", "Ok")]
        [InlineData("TempoRG", "red1radioButton", "Ok")]
        [InlineData("TempoRG", "red2radioButton", "Ok")]
        [InlineData("TempoRG", "red3radioButton", "Ok")]
        [InlineData("Bounded", "noRedRadioButton", "OK")]
        [InlineData("2 vagabonds", "noRedRadioButton", "Ok")]
        public void VerifierFindsTheDeadlockOfTheFirstModelOnly(string verifier, string reduction, string ok)
        {
            // Each verifier is run from both the server and the agent button, and each time the
            // deadlock model must fail and the ordered one pass.
            foreach (string button in new[] { "runVerifButton", "runVerifAgents" })
            {
                var (results, created) = Verify("twoSemDeadlock", verifier, button, reduction);
                Assert.Equal(new[] { "Deadlock", "Deadlock" }, results);
                // The creation time handed to the verifier must lie between 0 and 600.
                Assert.InRange(created, 0, 600);
                // The pass text differs by verifier: "OK" for Bounded, "Ok" for the others.
                Assert.Equal(new[] { ok, ok }, Verify("twoSemOrdered", verifier, button, reduction).Item1);
            }
        }

        [Fact]
        public void BddShowsItsResults()
        {
            foreach (string model in new[] { "twoSemDeadlock", "twoSemOrdered" })
                using (SysEdit main = Main(model))
                {
                    string text = null;
                    TestModels.Modal(() => Click(main, "ddButton"), f => { text = ((ViewText)f).codeTextBox.Text; return DialogResult.Cancel; });
                    // "A deadlock: none" appears exactly when the model is the ordered one.
                    Assert.Equal(model == "twoSemOrdered", text.Contains("A deadlock: none"));
                    // Found backwards from the enabled configurations: only the real deadlock stays.
                    Assert.Contains(model == "twoSemOrdered" ? "sem1 deadlock: none" : "sem1 deadlock: " + Environment.NewLine
                        + "down|down|sem2+wait|sem1+wait" + Environment.NewLine + Environment.NewLine + "sem2", text);
                    // An entry for A's termination is required for both models, with its details
                    // on the following lines.
                    Assert.Contains("A termination: " + Environment.NewLine, text);
                }
        }

        // w[4] takes a code of its own: A's message matches no action, so A never ends
        [Fact]
        public void BddCodesEveryIndexOfAService()
        {
            using (SysEdit main = Main("idxService"))
            {
                string text = null;
                TestModels.Modal(() => Click(main, "ddButton"), f => { text = ((ViewText)f).codeTextBox.Text; return DialogResult.Cancel; });
                Assert.Contains("A termination: none", text);
                // A's deadlock must list the up state with the indexed service w[4], showing that
                // the index is coded apart from w itself.
                Assert.Contains("A deadlock: " + Environment.NewLine + "up|s+w[4]", text);
            }
        }

        [Theory]
        [InlineData("showTrailButton", "sem1", null)]
        [InlineData("reverseTrailButton", null, "B")]
        [InlineData("pdfTrailButton", null, null)]
        public void TrailButtonsShowASavedTrail(string button, string serv, string ag)
        {
            // A saved trail is built first: the sem1 deadlock configuration, then each step back
            // to the predecessor with the lowest level, until the initial configuration.
            Model_S m = TestModels.Load("twoSemDeadlock");
            Kripke k = new Kripke(m);
            k.create_Kripke_model();
            List<Kripke.Configuration> trail = new List<Kripke.Configuration> { k.servDeadlock(new List<string> { "sem1" }) };
            while (trail.Last() != k.iniConf) trail.Add(trail.Last().prevConfs.OrderBy(c => c.level).First());
            // The XML goes to the temp folder, while the PDF is expected beside the model file
            // under a name built from model, server and feature.
            string xml = Path.Combine(Path.GetTempPath(), "twoSemDeadlock trail.XML");
            ReadWrite.savePathAsXML(m, k, new List<string> { "sem1" }, null, trail, "Server_Deadlock", true, xml);
            string pdf = Path.Combine(Path.GetDirectoryName(m.modelFile), "twoSemDeadlock,sem1,Server_Deadlock.pdf");
            // The PDF is deleted first, so its existence afterwards proves this button wrote it.
            File.Delete(pdf);

            using (SysEdit main = Main("twoSemDeadlock"))
            {
                List<string>[] lists = null;
                List<string> texts = null;
                // The PDF is opened with the desktop's viewer, which may be missing here.
                Record.Exception(() => TestModels.Modal(() => Click(main, button), f =>
                {
                    // A form other than the trail window is the file dialog, answered with the
                    // saved XML's path.
                    if (!(f is Trail)) return Pick(f, xml);
                    lists = new[] { F<List<string>>(f, "servList"), F<List<string>>(f, "agList") };
                    texts = Texts(f);
                    return DialogResult.Cancel;
                }));
                Assert.Equal(button == "pdfTrailButton", File.Exists(pdf));
                // The PDF button shows no trail window, so there is nothing more to inspect.
                if (button == "pdfTrailButton") return;
                // The show button must list only server sem1, and the reverse button only agent B;
                // l?.Single() turns a list that was never set into null.
                Assert.Equal(new[] { serv, ag }, lists.Select(l => l?.Single()));
                Assert.Contains("DEADLOCK !", texts);
            }
        }

        // A trace in the Uppaal export's names, one line per state: every state is drawn, up to the
        // deadlock. A file that is not a trace gives the reader's message and draws nothing.
        [Fact]
        public void UppaalTrailDrawsATraceUpToTheDeadlock()
        {
            using (SysEdit main = Main("semRing"))
            {
                List<string> texts = null;
                Assert.Equal(new[] { "Uppaal trail file", "Trail" }, TestModels.Modal(() => Click(main, "uppaalTrailButton"), f =>
                {
                    // Pick returns null in every case, so each form other than the trail window,
                    // the file dialog after its click included, is answered with OK.
                    if (!(f is Trail)) return Pick(f, TestModels.PathOf("semRingUppaalTrail")) ?? DialogResult.OK;
                    texts = Texts(f);
                    return DialogResult.Cancel;
                }));
                // three steps to down, and down, down, down at the end
                Assert.Equal(6, texts.Count(t => t == "down"));
                Assert.Equal(new[] { "Uppaal trail file", "Syntax or other error in line 2 !" },
                    TestModels.Modal(() => Click(main, "uppaalTrailButton"), f => Pick(f, TestModels.PathOf("semRing")) ?? DialogResult.OK));
            }
        }

        /// <summary>Reads an Uppaal trace of a model as the Uppaal trail button does; no message may show.</summary>
        static List<Kripke.Configuration> UppaalPath(string model, string trace)
        {
            // Model and trace are written to a fresh folder so LoadFile and the trace reader get
            // real paths.
            string dir = Path.Combine(Path.GetTempPath(), "u-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "m.txt"), model);
            File.WriteAllText(Path.Combine(dir, "t.txt"), trace);
            Model_S m = TestModels.LoadFile(Path.Combine(dir, "m.txt"));
            Kripke k = new Kripke(m);
            // The Kripke object is prepared by Vagabonds.create_Vagab_model rather than by
            // create_Kripke_model before the trace is read.
            new Vagabonds(null, m, k, false).create_Vagab_model();
            // Instance names as the reader gets them: plain for index 0, name[index] otherwise,
            // e.g. A[1] to A[10] for a vector of ten.
            List<string> s = m.serverVars.SelectMany(v => v.servInstances.Select(i => i.servInd == 0 ? v.name : v.name + "[" + i.servInd + "]")).ToList();
            List<string> a = m.agentVars.SelectMany(v => v.agInstances.Select(i => i.agInd == 0 ? v.name : v.name + "[" + i.agInd + "]")).ToList();
            List<Kripke.Configuration> conf = null;
            // Modal must see no window at all, so any message from the reader fails the test.
            Assert.Empty(TestModels.Modal(() => ReadWrite.loadPathFromUppaal(m, k, ref s, ref a, ref conf, true, Path.Combine(dir, "t.txt")), f => DialogResult.OK));
            return conf;
        }

        [Fact]
        public void UppaalTraceTellsAgentTenFromAgentOne()
        {
            string model = "system ten;\nserver: Sem(agents a[10]:Ag),\n  states {up},\n  services {wait},\n  actions {\n    <i=1..10> {a[i].this.wait, this.up} -> {this.up}\n  };\n" +
                "agent: Ag;\nservers s:Sem;\nagents A[10]:Ag;\ninit -> {\n  s(A[1..10]).up,\n  <k=1..10> A[k].s.wait\n}\n";
            // The trace names agents A_1 and A_10; A_10_s=1 must set the tenth agent's message, at
            // index 9, to wait, and not be read as A_1.
            Assert.Equal("wait", UppaalPath(model, "State: s.up A_1_s=1 A_10_s=1 t(0)\n")[0].messages[9].mess);
        }

        [Fact]
        public void UppaalTraceReadsTheIndexOfTheSecondFormal()
        {
            // s1 is initialised with (s2, s3, A), so its second server formal nx[2] is bound to
            // s3.
            string model = "system two;\nserver: Sem(servers nx[2]:Sem; agents first:Ag),\n  states {up, down},\n  services {wait},\n  actions {\n    {first.this.wait, this.up} -> {first.nx[2].wait, this.down}\n  };\n" +
                "agent: Ag;\nservers s1:Sem, s2:Sem, s3:Sem;\nagents A:Ag;\ninit -> {\n  s1(s2, s3, A).up,\n  s2(s3, s1, A).up,\n  s3(s1, s2, A).up,\n  A.s1.wait\n}\n";
            // The transition sends Sem_wait through first_nx_2, and the state after it shows A
            // waiting at s3.
            var conf = UppaalPath(model, "State: s1.up s2.up s3.up A_s1=1 t(0)\n" +
                "Transition: s1.up -> s1.down { first_Sem == Sem_wait, first_Sem = none, Sem_first_nx_2 = Sem_wait; }\n" +
                "State: s1.down s2.up s3.up A_s3=1 t(0)\n");
            Assert.Equal(2, conf[0].actions[0].newServInd);   // nx[2] of s1 is s3
        }

        [Fact]
        public void UppaalTraceWithAnEmptyTransitionFirst()
        {
            // The first transition's assignment to Sem_first_next is removed, so it carries no
            // message change; the reader must still give 4 configurations.
            string trace = File.ReadAllText(TestModels.PathOf("semRingUppaalTrail")).Replace(" first_Sem = none, Sem_first_next = Sem_wait; }\nState: sem1.down sem2.up", " first_Sem = none; }\nState: sem1.down sem2.up");
            Assert.Equal(4, UppaalPath(File.ReadAllText(TestModels.PathOf("semRing")), trace).Count);
        }

        /// <summary>
        /// Builds the full Kripke model for OwnVerif, shows the window and selects the condition by
        /// its display text.
        /// </summary>
        static OwnVerif Own(string model, string condition, bool agentView = true)
        {
            Model_S m = TestModels.Load(model);
            Kripke k = new Kripke(m);
            k.create_Kripke_model();
            OwnVerif verif = new OwnVerif(null, m, k, agentView);
            verif.Show();
            F<ComboBox>(verif, "conditionComboBox").SelectedItem = condition;
            return verif;
        }

        /// <summary>
        /// Calls the private mouse handler directly with a two-click left press at (5, 5) and a
        /// null sender, which the tests treat as a double click on the first row.
        /// </summary>
        static void DoubleClickFirstRow(OwnVerif verif) => typeof(OwnVerif).GetMethod("typListView_MouseDown", Private)
            .Invoke(verif, new object[] { null, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0) });

        [Fact]
        public void DoubleClickShowsATerminatingRunAsWitness()
        {
            using (OwnVerif verif = Own("twoSemOrdered", "Possible termination"))
            {
                // Both rows report that termination is possible.
                Assert.Equal(new[] { "Yes", "Yes" }, RunAll(verif));
                List<string> texts = null;
                TestModels.Modal(() => DoubleClickFirstRow(verif), f => { texts = Texts(f); return DialogResult.Cancel; });
                // The witness window must mark a termination and carry no "NO TERM !" text.
                Assert.Contains("TERM", texts);
                Assert.DoesNotContain("NO TERM !", texts);
            }
        }

        [Fact]
        public void NoTerminatingRunShowsNoTrail()
        {
            using (OwnVerif verif = Own("loopAgent", "Termination"))
            {
                // Neither the double click nor the trail button may open a window, and the row
                // keeps its result.
                Assert.Equal(new[] { "Not_" }, RunAll(verif));
                Assert.Empty(TestModels.Modal(() => { DoubleClickFirstRow(verif); Click(verif, "trailSimButton"); }, f => DialogResult.Cancel));
                Assert.Equal(new[] { "Not_" }, Results(verif));
            }
        }

        [Fact]
        public void TrailOfANonTerminatingRunOpens()
        {
            using (OwnVerif verif = Own("twoSemDeadlock", "Termination"))
            {
                Assert.Equal(new[] { "Not", "Not" }, RunAll(verif));
                // With the first row selected, the trail button must open exactly one window.
                F<ListView>(verif, "typListView").Items[0].Selected = true;
                Assert.Single(TestModels.Modal(() => Click(verif, "trailButton"), f => DialogResult.Cancel));
            }
        }

        // The run checks p1 then p2 (a deadlock); the trail of p1, or of agent A, asked twice
        // shows its own result both times
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TrailAskedTwiceKeepsItsOwnResult(bool agentView)
        {
            using (OwnVerif verif = Own("jamPrinter", "Deadlock", agentView))
            {
                // The first row passes and the second deadlocks; asking twice for the first row's
                // trail must open nothing and leave both results as they were.
                Assert.Equal(new[] { "Ok", "Deadlock" }, RunAll(verif));
                F<ListView>(verif, "typListView").Items[0].Selected = true;
                Assert.Empty(TestModels.Modal(() => { Click(verif, "trailButton"); Click(verif, "trailButton"); }, f => DialogResult.Cancel));
                Assert.Equal(new[] { "Ok", "Deadlock" }, Results(verif));
            }
        }

        // t's deadlock, where A has ended: the reverse trail shows B, the agent waiting at t
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReverseTrailSkipsAnAgentThatEnded(bool vagabonds)
        {
            Model_S m = TestModels.Load("endBesideWait");
            Kripke k = new Kripke(m);
            // The Kripke model is built only for OwnVerif; Vagabonds receives k without it.
            if (!vagabonds) k.create_Kripke_model();
            using (Form verif = vagabonds ? (Form)new Vagabonds(null, m, k, false) : new OwnVerif(null, m, k, false))
            {
                verif.Show();
                // The run's assertion is made inside the Modal action, and every form it shows
                // gets null.
                TestModels.Modal(() => Assert.Equal(new[] { "Deadlock" }, RunAll(verif)), f => null);
                F<ListView>(verif, "typListView").Items[0].Selected = true;
                List<string> agents = null;
                TestModels.Modal(() => Click(verif, "reverseTrailButton"), f => { agents = F<List<string>>(f, "agList"); return DialogResult.Cancel; });
                // The reverse trail of t's deadlock must list agent B only.
                Assert.Equal(new[] { "B" }, agents);
            }
        }

        [Fact]
        public void TogetherPossibleTerminationReadsATrailAsYes()
        {
            Model_S m = TestModels.Load("twoSemOrdered");
            using (Vagabonds verif = new Vagabonds(null, m, new Kripke(m), true))
            {
                verif.Show();
                F<CheckBox>(verif, "togetherCheckBox").Checked = true;
                F<ComboBox>(verif, "conditionComboBox").SelectedItem = "Possible termination";
                List<string> results = null;
                // With the together box set, a trail found for possible termination must read as
                // Yes on both rows.
                TestModels.Modal(() => results = RunAll(verif), f => null);
                Assert.Equal(new[] { "Yes", "Yes" }, results);
            }
        }

        [Fact]
        public void TimedVagabondsDelayMessagesByTheChannelBounds()
        {
            Model_S m = TestModels.Load("vecSemDeadlock");
            using (Vagabonds verif = new Vagabonds(null, m, new Kripke(m), false))
            {
                verif.Show();
                F<CheckBox>(verif, "timedCheckBox").Checked = true;
                TestModels.Modal(() => RunAll(verif), f => null);
                List<Kripke.Configuration> trail = F<List<Kripke.Configuration>>(verif, "lastTrail");
                // At least one configuration in the last trail must hold a message whose toEnd is
                // 5.
                Assert.Contains(trail, c => c.messages.Any(msg => msg.toEnd == 5));
            }
        }

        // The channels a timed run bounds: only the instances an except bound leaves in, and each
        // sending instance of sensor[1..3]
        [Theory]
        [InlineData("-> sem[-1] <5>", "sem[2] sem[3]")]
        [InlineData("-> sem[-1%2] <5>", "sem[2]")]
        [InlineData("sensor[-1] -> ctrl[1] (1,3)", "ctrl[1]<-sensor[2] ctrl[1]<-sensor[3]")]
        public void TimedVagabondsBoundTheInstancesABoundNames(string bound, string channels)
        {
            // A model file is built around the given channel bound line and loaded.
            Model_S m = TestModels.LoadFile(TestModels.Channels(bound));
            using (Vagabonds verif = new Vagabonds(null, m, new Kripke(m), false))
            {
                verif.Show();
                F<CheckBox>(verif, "timedCheckBox").Checked = true;
                TestModels.Modal(() => RunAll(verif), f => null);
                // Each bound prints as toServ[toInd], followed by <-fromServ[fromInd] when
                // fromServ is not empty, e.g. "ctrl[1]<-sensor[2]".
                Assert.Equal(channels, string.Join(" ", F<List<Model_S.ChannelToFrom>>(verif, "channelBoundsList")
                    .Select(c => c.toServ + "[" + c.toInd + "]" + (c.fromServ == "" ? "" : "<-" + c.fromServ + "[" + c.fromInd + "]"))));
            }
        }

        [Theory]
        [InlineData(RunVagab.Check.check_dd_a)]
        [InlineData(RunVagab.Check.check_term)]
        public void RunWithNoWatchedAgentCloses(RunVagab.Check check)
        {
            Model_S m = TestModels.Load("twoSemDeadlock");
            Kripke k = new Kripke(m);
            // A Vagabonds window is created and disposed before the RunVagab is built on the same
            // m and k.
            new Vagabonds(null, m, k, true).Dispose();
            // The watched list names only "nobody", an agent the model lacks; the run must still
            // close itself with OK.
            Assert.Equal(DialogResult.OK, Ended(new RunVagab(m, k, check, false, new List<string> { "nobody" }, 10, false, false, null)));
        }

        // With reduction the agent walk thins the actions of the configuration it enters, before
        // choosing there: every run ends
        [Fact]
        public void ReducedAgentRunsEnd()
        {
            Model_S m = TestModels.Load("twoSemDeadlock");
            Kripke k = new Kripke(m);
            new Vagabonds(null, m, k, true).Dispose();
            // Twenty reduced runs watching A and B must each close with OK within the wait.
            for (int n = 0; n < 20; n++)
                Assert.Equal(DialogResult.OK, Ended(new RunVagab(m, k, RunVagab.Check.check_dd_a, false, new List<string> { "A", "B" }, 10, true, false, null)));
        }

        /// <summary>Shows a run and waits up to 10 s for it to close itself; returns its result.</summary>
        static DialogResult Ended(RunVagab run)
        {
            using (run)
            {
                run.Show();
                // DoEvents pumps the message queue so the run advances; the loop stops at OK or
                // after 10 s, and on timeout whatever DialogResult the run then holds is returned.
                for (DateTime end = DateTime.Now.AddSeconds(10); run.DialogResult != DialogResult.OK && DateTime.Now < end; )
                    Application.DoEvents();
                return run.DialogResult;
            }
        }

        [Fact]
        public void CustomTrailOfAnotherModelIsIgnored()
        {
            string xml = Path.Combine(Path.GetTempPath(), "otherModel.XML");
            // The trail names a server variable x, which twoSemOrdered does not have.
            File.WriteAllText(xml, "<trail><server_vars><server_var><server_tag>0</server_tag><server_var_name>x</server_var_name>"
                + "<server_var_state>up</server_var_state></server_var></server_vars></trail>");
            // Exactly one window, the file dialog, may show: the trail is not drawn.
            using (SysEdit main = Main("twoSemOrdered"))
                Assert.Single(TestModels.Modal(() => Click(main, "customTrailButton"), f => Pick(f, xml)));
        }

        // One predecessor entry per edge into a configuration.
        [Fact]
        public void EveryEdgeGivesOnePredecessor()
        {
            Kripke k = new Kripke(TestModels.Load("twoSemDeadlock"));
            k.create_Kripke_model();
            // For each configuration, the number of edges into it, counted over every action of
            // every configuration, must equal its predecessor count, so two actions from one
            // predecessor give two entries.
            foreach (Kripke.Configuration c in k.configurations)
                Assert.Equal(k.configurations.Sum(p => p.actions.Count(a => a.newConf == c)), c.prevConfs.Count);
        }

        // The second reduction drops only configurations left without successors: each one kept is still reached.
        [Fact]
        public void SecondReductionKeepsEveryConfigurationReached()
        {
            Kripke k = new Kripke(TestModels.Load("semRing"));
            k.create_Kripke_reduced2();
            // Each configuration kept after reduction is either the initial one or the target of
            // some action.
            foreach (Kripke.Configuration c in k.configurations)
                Assert.True(c == k.iniConf || k.configurations.Any(p => p.actions.Any(a => a.newConf == c)));
        }

        // The server trail of a run where the agent stops, while the first action of the step lets it go on.
        [Fact]
        public void ServerTrailShowsAnAgentThatStops()
        {
            string path = Path.Combine(Path.GetTempPath(), "stopOrGo.txt");
            // Both actions fire on the same message and state: the first keeps the agent going
            // with another go, the second lets it stop.
            File.WriteAllText(path, "system stopOrGo;\nserver: S(agents a:Ag),\n  states {up, down},\n  services {go},\n  actions {\n"
                + "    {a.this.go, this.up} -> {a.this.go, this.down},\n    {a.this.go, this.up} -> {this.down}\n  };\n"
                + "agent: Ag;\nservers s:S;\nagents A:Ag;\ninit -> {\n  s(A).up,\n  A.s.go\n}\n");
            Model_S m = TestModels.LoadFile(path);
            Kripke k = new Kripke(m);
            k.create_Kripke_model();
            // The trail is listed newest first: the configuration after the second action, then
            // the initial one.
            List<Kripke.Configuration> trail = new List<Kripke.Configuration> { k.iniConf.actions[1].newConf, k.iniConf };
            // Drawing the server trail must open exactly one window, closed with Cancel.
            Assert.Single(TestModels.Modal(() => Trail.ViewTrail_Server(m, k, new List<string> { "s" }, false, false, trail, null, "Trail", false),
                f => DialogResult.Cancel));
        }
    }
}
