/*
 * Exercises the simulators and the drag helper without user input: AutoSim for the server view,
 * AutoSimAg for the agent view, CustomSim for trail replay, CustomSpace for layout, Simulator for
 * large configurations, and ControlMoverOrResizer for dragging. Forms are driven through private
 * members. EnabledArc selects an automaton with DispSelState and returns the framed label from
 * statePanel. Fire passes that label to arcLab_Click as the clicked control. Results are read back
 * by reflection from the automata list, each entry's currState and messages, and from labels and
 * list views. In the twoSemDeadlock tests, firing automaton 0 and then automaton 1 leaves both
 * semaphores down with no transition enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    public class SimulationTests
    {
        /// <summary>
        /// Reads a public field by name. A missing field makes GetField return null, so the call
        /// throws NullReferenceException instead of failing with a message.
        /// </summary>
        static object F(object o, string field) => o.GetType().GetField(field).GetValue(o);

        static string State(Form form, int i) => ((AutoShape.State)F(TestModels.Field<IList>(form, "automata")[i], "currState")).state.name;

        /// <summary>Selects automaton ind and returns its first enabled (framed) transition, if any.</summary>
        static Label EnabledArc(Form form, Type type, int ind)
        {
            AutomatonTests.Call(form, type, "DispSelState", ind);
            // The panel is searched right after DispSelState, so its labels are taken as those of
            // automaton ind. FirstOrDefault gives null when no label is framed.
            return TestModels.Field<Panel>(form, "statePanel").Controls.OfType<Label>().FirstOrDefault(l => l.BorderStyle == BorderStyle.FixedSingle);
        }

        static void Fire(Form form, Type type, int ind)
        {
            // When no transition is enabled, the sender passed is null.
            AutomatonTests.Call(form, type, "arcLab_Click", EnabledArc(form, type, ind), null);
        }

        [Fact]
        public void ServerSimulationFiresUntilTheDeadlock()
        {
            using (AutoSim form = new AutoSim(TestModels.Load("twoSemDeadlock")))
            {
                Assert.StartsWith("0. A: wait -> sem2.wait", EnabledArc(form, typeof(AutoSim), 0).Text);
                Fire(form, typeof(AutoSim), 0);
                Fire(form, typeof(AutoSim), 1);

                IList automata = TestModels.Field<IList>(form, "automata");
                Assert.Equal(new[] { "down", "down" }, new[] { State(form, 0), State(form, 1) });
                // Each automaton's waiting messages are joined as agent.service. The first holds
                // B's wait and the second A's, so neither can move, which the two null checks
                // confirm.
                Assert.Equal(new[] { "B.wait", "A.wait" }, automata.Cast<object>().Select(a => string.Join(",", ((IList)F(a, "messages")).Cast<object>().Select(m => F(m, "agent") + "." + F(m, "service")))));
                Assert.Null(EnabledArc(form, typeof(AutoSim), 0));
                Assert.Null(EnabledArc(form, typeof(AutoSim), 1));
            }
        }

        [Fact]
        public void ServerPanelShowsOnlyItsCurrentMessagesAndStateAfterAStep()
        {
            using (AutoSim form = new AutoSim(TestModels.Load("twoSemDeadlock")))
            {
                // paint pumps the message loop for about 400 ms (20 rounds of 20 ms), so the panel
                // is drawn before its pixels are copied from the screen.
                Action paint = () => { for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); } };
                form.Show();
                paint();
                Fire(form, typeof(AutoSim), 0);
                paint();

                // sem1 has sent A on and holds no message; up is red, down (current) blue.
                Panel panel = (Panel)F(TestModels.Field<IList>(form, "automata")[0], "panel");
                // The copy is taken from the screen, so the form must be visible and uncovered for
                // the colour checks to hold.
                var shot = new System.Drawing.Bitmap(panel.ClientSize.Width, panel.ClientSize.Height);
                using (var g = System.Drawing.Graphics.FromImage(shot))
                    g.CopyFromScreen(panel.PointToScreen(System.Drawing.Point.Empty), System.Drawing.Point.Empty, shot.Size);
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), shot.GetPixel(100, 100).ToArgb());
                Assert.Equal(System.Drawing.Color.Blue.ToArgb(), shot.GetPixel(200, 100).ToArgb());
                // Any pixel in the left 90 columns below row 30 whose green exceeds red by more
                // than 40 counts as leftover message text.
                for (int x = 0; x < 90; x++)
                    for (int y = 30; y < shot.Height; y++)
                        Assert.False(shot.GetPixel(x, y).G > shot.GetPixel(x, y).R + 40, "message text at " + x + "," + y);
            }
        }

        [Fact]
        public void AgentSimulationFiresUntilTheDeadlockAndResets()
        {
            using (AutoSimAg form = new AutoSimAg(AutomatonTests.AgentView()))
            {
                // In the agent view, an arc label gives the server and its state change, then the
                // continuation on a second line.
                Assert.Equal("sem1: up -> down\n-> sem2.wait", EnabledArc(form, typeof(AutoSimAg), 0).Text);
                Fire(form, typeof(AutoSimAg), 0);
                Fire(form, typeof(AutoSimAg), 1);

                // The reset's result is read later through this same dictionary reference.
                var servStates = TestModels.Field<Dictionary<string, string>>(form, "servStates");
                Assert.Equal("down", servStates["sem1"]);
                Assert.Equal("down", servStates["sem2"]);
                Assert.Equal(new[] { "sem2.wait", "sem1.wait" }, new[] { State(form, 0), State(form, 1) });
                Assert.Null(EnabledArc(form, typeof(AutoSimAg), 0));
                Assert.Null(EnabledArc(form, typeof(AutoSimAg), 1));

                // The reset handler is called directly with a null sender. It must return sem1 to
                // up and the first agent to sem1.wait.
                AutomatonTests.Call(form, typeof(AutoSimAg), "resetButton_Click", null, EventArgs.Empty);
                Assert.Equal("up", servStates["sem1"]);
                Assert.Equal("sem1.wait", State(form, 0));
            }
        }

        [Fact]
        public void LoadedTrailIsReplayedStepByStep()
        {
            // What customTrailButtonClick_1 does after the file dialog.
            Model_S m = TestModels.Load("twoSemDeadlock");
            Kripke kripke = new Kripke(m);
            // The Kripke structures are built before the trail is loaded, because loadPathFromXML
            // takes the Kripke object.
            kripke.create_Kripke_structures();
            List<string> servList = null, agList = null;
            List<Kripke.Configuration> conf = null;
            string property = "Unknown";
            // The trail's XML file is found by swapping .txt for .xml in the sample path. The ref
            // lists receive the servers, agents and configurations. property starts as Unknown,
            // and the name label below must show Deadlock.
            ReadWrite.loadPathFromXML(m, kripke, ref servList, ref agList, ref conf, ref property, false, TestModels.PathOf("twoSemDeadlockTrail").Replace(".txt", ".xml"));

            using (CustomSim form = new CustomSim(m, conf, property))
            {
                Assert.Contains("property: Deadlock", TestModels.Field<Label>(form, "nameLabel").Text);
                form.Show();
                // Single fails if there is not exactly one button captioned Step.
                Button step = form.Controls.OfType<Button>().Single(b => b.Text == "Step");
                step.PerformClick();
                // One step moves from the first configuration to the second of three and describes
                // A's move at sem1.
                Assert.Equal("Configuration 2 of 3\nStep: A at sem1.wait: up -> down, then sem2.wait", TestModels.Field<Label>(form, "stepLabel").Text);
                Assert.Equal(new[] { "sem1 down ", "sem2 up A.wait, B.wait" }, TestModels.Field<ListView>(form, "confListView").Items.Cast<ListViewItem>()
                    .Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
            }
        }

        [Fact]
        public void DragMovesAControlAndItsEdgeResizesIt()
        {
            using (Form host = new Form())
            {
                Panel panel = new Panel { Location = new System.Drawing.Point(10, 10), Size = new System.Drawing.Size(200, 100) };
                host.Controls.Add(panel);
                ControlMoverOrResizer.Init(panel);
                // mouse raises the panel's protected OnMouseDown, OnMouseMove and OnMouseUp with
                // the left button, at coordinates relative to the panel.
                Action<string, int, int> mouse = (ev, x, y) => AutomatonTests.Call(panel, typeof(Control), "OnMouse" + ev, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));

                ControlMoverOrResizer.WorkType = ControlMoverOrResizer.MoveOrResize.MoveAndResize;
                // A drag from (50,50) to (70,60) moves the panel by (20,10), from (10,10) to
                // (30,20), keeping its size.
                mouse("Down", 50, 50); mouse("Move", 70, 60); mouse("Up", 70, 60);
                Assert.Equal(new System.Drawing.Rectangle(30, 20, 200, 100), panel.Bounds);
                // A press at (197,97) lies at the bottom-right edge of the 200×100 panel, so the
                // same (20,10) drag grows it to 220×110 instead.
                mouse("Down", 197, 97); mouse("Move", 217, 107); mouse("Up", 217, 107);
                Assert.Equal(new System.Drawing.Rectangle(30, 20, 220, 110), panel.Bounds);

                // Where only moving is allowed the edge moves the control too.
                ControlMoverOrResizer.WorkType = ControlMoverOrResizer.MoveOrResize.Move;
                // In Move mode the edge press at (217,107) dragged by 10 only shifts X from 30 to
                // 40.
                mouse("Down", 217, 107); mouse("Move", 227, 107); mouse("Up", 227, 107);
                // WorkType is static, so it is set back before asserting and stays as the other
                // code expects even if the assertion fails.
                ControlMoverOrResizer.WorkType = ControlMoverOrResizer.MoveOrResize.MoveAndResize;
                Assert.Equal(new System.Drawing.Rectangle(40, 20, 220, 110), panel.Bounds);
            }
        }

        static CustomSpace Space(string model)
        {
            Model_S m = TestModels.Load(model);
            Kripke kripke = new Kripke(m);
            // globalActions is emptied before allPlainActionsServ runs. The Kripke structures and
            // the initial state are then prepared in that order for the CustomSpace constructor.
            m.globalActions = new List<Model_S.Action>();
            Conversion.allPlainActionsServ(m);
            kripke.create_Kripke_structures();
            kripke.prepare_iniState();
            return new CustomSpace(m, kripke);
        }

        [Fact]
        public void CustomSpaceLabelsFollowAPictureResize()
        {
            using (CustomSpace form = Space("twoSemDeadlock"))
            {
                PictureBox picture = TestModels.Field<PictureBox>(form, "modelPicture");
                picture.Height *= 2;
                // After the picture doubles in height, the second server label must sit at top 40.
                Assert.Equal(40, TestModels.Field<Label[]>(form, "servers")[1].Top);
            }
        }

        // A layout saved for semRing's three servers, loaded for twoSemDeadlock's two
        [Fact]
        public void CustomSpaceLoadsTheLayoutOfALargerModel()
        {
            // The layout file has a fixed name in the temporary folder. It is saved for the
            // three-server model and then loaded into the two-server one.
            string xml = Path.Combine(Path.GetTempPath(), "semRingLayout.XML");
            const BindingFlags P = BindingFlags.NonPublic | BindingFlags.Instance;
            using (CustomSpace big = Space("semRing"))
                typeof(CustomSpace).GetMethod("saveLayoutAsXML", P).Invoke(big, new object[] { xml });
            using (CustomSpace small = Space("twoSemDeadlock"))
                typeof(CustomSpace).GetMethod("loadPathFromXML", P).Invoke(small, new object[] { xml });
        }

        // 51 servers each with an agent waiting: the first configuration has 51 actions, 50 of them shown
        [Fact]
        public void SimulatorShowsAConfigurationWithMoreThanFiftyActions()
        {
            var r = Enumerable.Range(1, 51);
            string path = Path.Combine(Path.GetTempPath(), "manyAgents.txt");
            // The generated model has 51 servers s1..s51 of type S, each initialised with its own
            // agent Ai, and 51 agents, each calling go on its own server.
            File.WriteAllText(path, "system manyAgents;\nserver: S(agents a:Ag),\n  states {s},\n  services {go},\n  actions {\n    {a.this.go, this.s} -> {this.s}\n  };\nagent: Ag;\n"
                + "servers " + string.Join(", ", r.Select(i => "s" + i + ":S")) + ";\nagents " + string.Join(", ", r.Select(i => "A" + i + ":Ag")) + ";\n"
                + "init -> {\n" + string.Join(",\n", r.Select(i => "  s" + i + "(A" + i + ").s").Concat(r.Select(i => "  A" + i + ".s" + i + ".go"))) + "\n}\n");
            Kripke k = new Kripke(TestModels.LoadFile(path));
            k.create_Bouded_model();
            // The bounded model and its first sphere give iniConf, where all 51 go actions are
            // enabled.
            k.add_Bounded_shpere(ref k.bounded_Model, ref k.configurations, ref k.toCheck);
            Assert.Equal(51, k.iniConf.actions.Count);
            using (Simulator sim = new Simulator(k))
                Assert.Equal(50, TestModels.Field<List<Label>>(sim, "actLab").Count(l => l.Tag != null));
        }
    }
}
