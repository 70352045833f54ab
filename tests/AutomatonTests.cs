/*
 * Drives the server and agent automaton editors without a user: a model is loaded, one type's
 * actions are expanded, an editor is built on them, and its private mouse and button handlers are
 * invoked through reflection. A drawing mode is set by checking one of the editor's private radio
 * buttons, and each later click is read in that mode, so mode comes before clicks. Windows a step
 * opens go to a TestModels.Modal callback, which gives them a result or null when an action posted
 * with BeginInvoke works in them. Tests then check states, arcs or what OK wrote into the model.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    public class AutomatonTests
    {
        /// <summary>
        /// The agent view of twoSemDeadlock as the agent-view loader holds it: one agent type Ag
        /// over two Sem servers, A bound to (sem1, sem2) and B to (sem2, sem1).
        /// </summary>
        internal static Model_S AgentView()
        {
            Model_S s = TestModels.Load("twoSemDeadlock");
            // The server view's actions are dropped before the agent view is built from s; the
            // agent type's four actions are then added by hand below.
            s.globalActions = new System.Collections.Generic.List<Model_S.Action>();
            Model_S m = new Model_S(true, s);
            Model_S.AgentType ag = m.agentTypes[0];
            // One used server named Sem, of type Sem, with count 2, so the actions address its
            // elements as Sem[1] and Sem[2].
            ag.usesServers.Add(new Model_S.UsedServer("Sem", "Sem", 2));
            // Each string reads: element index, service, server state before, server state after,
            // then optionally the next element and service the agent continues to. For example "1
            // wait up down 2 wait" is Sem[1].wait taken in state up, leaving it down, continued by
            // Sem[2].wait.
            foreach (string t in new[] { "1 wait up down 2 wait", "2 wait up down 1 signal", "1 signal down up 2 signal", "2 signal down up" })
            {
                string[] f = t.Split(' ');
                Model_S.Action a = new Model_S.Action { serverTypeOrParam = "Sem", serverParamInd = f[0], serverService = f[1], serverState = f[2], continState = f[3] };
                // Only six-field strings get a continuation; the last string has four fields, so
                // its action ends the agent and shows as STOP in the agent automaton test.
                if (f.Length > 4) { a.continServ = "Sem"; a.continServInd = f[4]; a.continService = f[5]; }
                ag.actions.Add(a);
            }
            // Each agent variable's single instance gets its actual servers in the order added, A
            // receiving sem1 then sem2 and B the reverse.
            foreach (Model_S.AgentVar v in m.agentVars)
                foreach (string sv in v.name == "A" ? new[] { "sem1", "sem2" } : new[] { "sem2", "sem1" })
                    v.agInstances[0].usedServers.Add(new Model_S.UsedServer(sv, "Sem", 0));
            return m;
        }

        internal static object Call(object form, Type type, string method, params object[] args)
        {
            // GetMethod gives null for a name that is not a private instance method, so a mistyped
            // name fails with NullReferenceException; an exception thrown inside the handler comes
            // out wrapped in TargetInvocationException.
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        static void Click(AutoShape form, System.Drawing.Point p)
        {
            // The mouse handler is called with a null sender and a single left click at p; what
            // the click does depends on the mode last set with Mode.
            Call(form, typeof(AutoShape), "workPanel_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        /// <summary>
        /// Checks the editor's private radio button of that field name, which sets the mode later
        /// clicks are read in; an unknown name fails with NullReferenceException because GetField
        /// gives null.
        /// </summary>
        static void Mode(AutoShape form, string radio)
        {
            ((RadioButton)typeof(AutoShape).GetField(radio, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Checked = true;
        }

        static AutoShape SemEditor(Model_S m)
        {
            // The editor is built from m.globalActions, so the first server type's actions must be
            // expanded into that list before the constructor runs.
            Conversion.expandActionsServType(m, m.serverTypes[0], true, true, true, true, true);
            return new AutoShape(m, m.serverTypes[0].name, m.globalActions);
        }

        static string[] Arcs(AutoShape form)
        {
            // Each arc becomes state name plus instance index at both ends, such as up0>down0;
            // states without a size carry index 0, while the two instances of idle[2] show as
            // idle1 and idle2.
            return form.arcs.Select(a => a.stateFrom.state.name + a.stateFrom.ind + ">" + a.stateTo.state.name + a.stateTo.ind).ToArray();
        }

        /// <summary>Types a name into the new-state dialog and presses its OK button.</summary>
        static DialogResult? Enter(Form f, string name)
        {
            // The typing and the OK click are posted to the dialog's message loop so they run once
            // this callback has returned and the dialog is showing; returning null leaves the
            // dialog open for them.
            f.BeginInvoke((Action)(() => { f.Controls.OfType<TextBox>().First().Text = name; ((Button)f.AcceptButton).PerformClick(); }));
            return null;
        }

        [Fact]
        public void ServerAutomatonShowsTheTypeStatesAndArcs()
        {
            using (AutoShape form = SemEditor(TestModels.Load("twoSemDeadlock")))
            {
                Assert.Equal(new[] { "up", "down" }, form.states.Select(s => s.state.name));
                // The expanded actions give four arcs, two each way between up and down, and arcs
                // with the same ends stay separate entries.
                Assert.Equal(new[] { "up0>down0", "up0>down0", "down0>up0", "down0>up0" }, Arcs(form));
            }
        }

        [Fact]
        public void StateAddedByClickSurvivesAMoveAndOkWritesIt()
        {
            Model_S m = TestModels.Load("twoSemDeadlock");
            using (AutoShape form = SemEditor(m))
            {
                Mode(form, "newStatesRadioButton");
                // The click opens the new-state dialog, whose title is the one window seen, and
                // the vector name idle[2] is entered in it.
                var seen = TestModels.Modal(() => Click(form, new System.Drawing.Point(400, 300)), f => Enter(f, "idle[2]"));
                Assert.Equal(new[] { "New state in server type Sem" }, seen);
                // A vector state adds one drawn state per element, indexed from 1, after up and
                // down.
                Assert.Equal(new[] { "up0", "down0", "idle1", "idle2" }, form.states.Select(s => s.state.name + s.ind));
                Assert.Equal(new System.Drawing.Point(400, 300), form.states[2].statePos);

                Mode(form, "moveStatesRadioButton");
                // In move mode the first click picks the state under the point and the second puts
                // it down; the new place is kept in stateList as that state's first position.
                Click(form, new System.Drawing.Point(400, 300));
                Click(form, new System.Drawing.Point(450, 320));
                Assert.Equal(new System.Drawing.Point(450, 320), form.stateList[2].where[0]);

                Call(form, typeof(AutoShape), "okButton_Click", null, EventArgs.Empty);
                // OK writes the vector back into the server type as one state named idle with
                // count 2.
                Assert.Equal(2, m.serverTypes[0].states.Single(s => s.name == "idle").count);
            }
        }

        [Fact]
        public void NewIndexedStateGetsItsOwnPlaceAndCanBeSelected()
        {
            using (AutoShape form = SemEditor(TestModels.Load("twoSemDeadlock")))
            {
                Mode(form, "newStatesRadioButton");
                TestModels.Modal(() => Click(form, new System.Drawing.Point(400, 300)), f => Enter(f, "broken[2]"));
                Mode(form, "selectRadioButton");
                // Clicking at the second instance's place selects broken2, so that instance was
                // not drawn on top of broken1.
                Click(form, form.states[3].statePos);
                AutoShape.State sel = TestModels.Field<AutoShape.State>(form, "selState");
                Assert.Equal("broken2", sel.state.name + sel.ind);
            }
        }

        [Fact]
        public void MovedStateIsKeptAtOkAndDrawnThereOnReopening()
        {
            Model_S m = TestModels.Load("twoSemDeadlock");
            using (AutoShape form = SemEditor(m))
            {
                Mode(form, "moveStatesRadioButton");
                Click(form, form.states[1].statePos);
                Click(form, new System.Drawing.Point(300, 250));
                Call(form, typeof(AutoShape), "okButton_Click", null, EventArgs.Empty);
            }
            // A second editor on the same model reads the place that OK stored, so down appears
            // where it was moved.
            using (AutoShape form = SemEditor(m))
                Assert.Equal(new System.Drawing.Point(300, 250), form.states[1].statePos);
        }

        [Fact]
        public void EscAfterAMoveAsksBeforeClosing()
        {
            using (AutoShape form = SemEditor(TestModels.Load("twoSemDeadlock")))
            {
                string text = null;
                // The editor is shown modally; the callback first meets the editor itself and
                // posts the move and the Esc press into it, then meets the question box, whose
                // text is kept and which is answered Yes.
                var seen = TestModels.Modal(() => form.ShowDialog(), f =>
                {
                    if (f != form)
                    {
                        text = TestModels.MessageText(f);
                        return DialogResult.Yes;
                    }
                    f.BeginInvoke((Action)(() =>
                    {
                        Mode(form, "moveStatesRadioButton");
                        Click(form, form.states[0].statePos);
                        Click(form, new System.Drawing.Point(100, 300));
                        TestModels.Field<Button>(form, "escButton").PerformClick();
                    }));
                    return null;
                });
                // Two windows were seen: the editor and the single question raised by Esc after
                // the move.
                Assert.Equal(2, seen.Count);
                Assert.Equal("Changes will be lost, continue ?", text);
            }
        }

        [Fact]
        public void ServerAutomatonOpensInTheAgentView()
        {
            using (SysEdit main = new SysEdit(true, AgentView(), new PromelaText()))
            {
                main.Show();
                // A server type is selected before the automaton button is pressed; the window it
                // opens is answered Cancel.
                TestModels.Field<ListView>(main, "servTypListView").SelectedIndices.Add(0);
                var seen = TestModels.Modal(() => TestModels.Field<Button>(main, "servAutoButton").PerformClick(), f => DialogResult.Cancel);
                Assert.Equal(new[] { "Automaton definition of 'Sem' server type" }, seen);
            }
        }

        [Fact]
        public void NewStateDialogRefusesAnEmptyOrRepeatedName()
        {
            // The dialog works on a copy of the loaded server type, so the copy's states can be
            // counted afterwards.
            Model_S.ServerType t = new Model_S.ServerType(TestModels.Load("twoSemDeadlock").serverTypes[0]);
            var states = new System.Collections.Generic.List<AutoShape.State>();
            foreach (string name in new[] { "", "down" })
            {
                NewAutoState dlg = new NewAutoState(t, new System.Collections.Generic.List<Model_S.State>(), states, 0, 0);
                string text = null;
                TestModels.Modal(() => dlg.ShowDialog(), f =>
                {
                    // For each name the dialog gets the text and OK; the error box that follows is
                    // answered, and the dialog is then closed with no state added.
                    if (f == dlg) return Enter(f, name);
                    text = TestModels.MessageText(f);
                    dlg.BeginInvoke((Action)(() => dlg.Close()));
                    return DialogResult.OK;
                });
                Assert.Equal(name == "" ? "Invalid state name !" : "Repeated state name !", text);
            }
            // Neither refused name reached the type, which keeps its two states, nor the list of
            // drawn states.
            Assert.Equal(2, t.states.Count);
            Assert.Empty(states);
        }

        [Fact]
        public void TransitionAddedIsDrawnAndKeptByLaterRebuilds()
        {
            Model_S m = TestModels.Load("twoSemDeadlock");
            using (AutoShape form = SemEditor(m))
            {
                // From up to itself, through the action dialog: first.signal.
                Mode(form, "newTransRadioButton");
                // In new-transition mode a click on up and a second click on up ask for a
                // self-loop; the second click opens the action dialog, filled with agent first and
                // service signal.
                Click(form, form.states[0].statePos);
                var seen = TestModels.Modal(() => Click(form, form.states[0].statePos), f =>
                {
                    TestModels.Field<ComboBox>(f, "agentComboBox").Text = "first";
                    TestModels.Field<ComboBox>(f, "serviceComboBox").Text = "signal";
                    f.BeginInvoke((Action)(() => TestModels.Field<Button>(f, "okButton").PerformClick()));
                    return null;
                });
                Assert.Single(seen);
                // The new arc comes after the four expanded ones.
                Assert.Equal("up0>up0", Arcs(form)[4]);

                // Moving a name rebuilds the drawing.
                Mode(form, "moveNamesRadioButton");
                Click(form, form.states[0].statePos);
                Click(form, new System.Drawing.Point(300, 300));
                // Moving the state name rebuilds the arcs, and the added one is still among the
                // five.
                Assert.Equal(5, form.arcs.Count);

                Call(form, typeof(AutoShape), "okButton_Click", null, EventArgs.Empty);
                // OK writes the new action as the server type's fifth action, the same object as
                // m.modAction.
                Assert.Same(m.modAction, m.serverTypes[0].actions[4]);
                Assert.Equal("signal", m.modAction.serverService);
            }
        }

        [Fact]
        public void ArcsOfIndexedStatesStayOnTheirInstanceAfterAMove()
        {
            using (AutoShape form = SemEditor(TestModels.Load("autoIndexedStates")))
            {
                Mode(form, "moveStatesRadioButton");
                Click(form, form.states[0].statePos);
                Click(form, new System.Drawing.Point(100, 400));
                // After up moves, each arc still joins the same instances; down1>down2 keeps both
                // indexes.
                Assert.Equal(new[] { "up0>down1", "down1>down2", "down2>up0" }, Arcs(form));
                // The second arc starts at the second drawn state's current place, so the rebuild
                // placed it on its own instance.
                Assert.Equal(form.states[1].statePos.X, form.arcs[1].from.X);
            }
        }

        [Fact]
        public void SelectedArcKeepsItsDetails()
        {
            using (AutoShape form = SemEditor(TestModels.Load("autoIndexedStates")))
            {
                AutoShape.Arc arc = form.arcs[1];
                // A click halfway between the arc's ends, on the x of its start, selects the arc
                // rather than a state.
                Click(form, new System.Drawing.Point(arc.from.X, (arc.from.Y + arc.to.Y) / 2));
                Panel panel = TestModels.Field<Panel>(form, "statePanel");
                // The detail panel then holds one control, naming the indexed target in
                // name[index] form.
                Assert.Contains("Target state: down[2]", panel.Controls.Cast<Control>().Single().Text);
            }
        }

        [Fact]
        public void AgentAutomatonShowsMessagesAndArcs()
        {
            Model_S m = AgentView();
            Conversion.expandActionsAgType(m, m.agentTypes[0], true, true, true, true, true);
            using (AutoShapeAg form = new AutoShapeAg(m, "Ag", m.globalActions))
            {
                // In the agent automaton the states are the server calls, qualified by element,
                // plus STOP for the last action, which has no continuation.
                Assert.Equal(new[] { "Sem[1].wait", "Sem[2].wait", "Sem[1].signal", "Sem[2].signal", "STOP" }, form.states.Select(s => s.state.name));
                // Arcs follow each action's continuation, from Sem[1].wait through to STOP.
                Assert.Equal(new[] { "Sem[1].wait0>Sem[2].wait0", "Sem[2].wait0>Sem[1].signal0", "Sem[1].signal0>Sem[2].signal0", "Sem[2].signal0>STOP0" }, Arcs(form));

                Click(form, form.states[0].statePos);
                Panel panel = TestModels.Field<Panel>(form, "statePanel");
                // The panel's second control shows the call and its continuation, then the
                // server's state change on a new line.
                Assert.Equal("Sem[1].wait -> Sem[2].wait\nup -> down", panel.Controls[1].Text);

                Call(form, typeof(AutoShapeAg), "okButton_Click", null, EventArgs.Empty);
                // OK writes the actions back, the first keeping its continuation element index 2.
                Assert.Equal("2", m.agentTypes[0].actions[0].continServInd);
            }
        }
    }
}
