/*
 * Drives the main model editor as a user would: a model file is loaded into it, list rows are
 * selected and its private buttons are pressed, while Answer handles the input boxes, edit dialogs
 * and message boxes these raise. Each test then checks the form's model for what an add, rename or
 * delete changed, including the actions, instances and variables that name the edited item, and
 * sometimes the rows the lists show. Answer feeds its steps to the one dialog in order and returns
 * the texts of the message boxes met, so refusals can be asserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    /// <summary>Editing a model in the main window: its handlers and the dialogs they open.</summary>
    public class EditTests
    {
        static SysEdit Open(string name, out Model_S m, bool agentView = false)
        {
            // The model starts empty with only its file and view set; pressing reload reads the
            // file into the form.
            Model_S model = new Model_S { modelFile = TestModels.PathOf(name), serverView = !agentView };
            SysEdit form = agentView ? new SysEdit(true, model, new PromelaText()) : new SysEdit(model, new PromelaText());
            form.Show();
            TestModels.Field<Button>(form, "reloadTXTbutton").PerformClick();
            // The model is read from the form's field after the reload, since the form holds the
            // loaded one there.
            m = TestModels.Field<Model_S>(form, "model_S");
            return form;
        }

        static void Select(Form form, string list, int index)
        {
            ListView lv = TestModels.Field<ListView>(form, list);
            // Clearing first keeps exactly one row selected, the one the next button press acts
            // on.
            lv.SelectedIndices.Clear();
            lv.SelectedIndices.Add(index);
        }

        static IEnumerable<string> Rows(Form form, string list)
        {
            return TestModels.Field<ListView>(form, list).Items.Cast<ListViewItem>().Select(i => i.Text);
        }

        /// <summary>
        /// Runs a job and answers its windows: the dialog (or input box) takes the steps in turn, the
        /// first when it opens and each next one once the message box the last one brought is
        /// answered; message boxes are answered Yes and their texts returned.
        /// </summary>
        static List<string> Answer(Action job, params Action<Form>[] steps)
        {
            List<string> said = new List<string>();
            Form dialog = null;
            int next = 0;
            TestModels.Modal(job, f =>
            {
                // A window with a text box is taken as the dialog or input box; any other window
                // counts as a message box and its text is recorded.
                if (f.Controls.OfType<TextBox>().Any()) dialog = f;
                else said.Add(TestModels.MessageText(f));
                // A step runs outside this answer, so that the message box it may open is answered too.
                if (dialog != null && dialog.Visible && next < steps.Length)
                {
                    // Steps are taken only while the dialog is still showing and some remain; once
                    // they run out the dialog gets no more input.
                    Action<Form> step = steps[next++];
                    // The dialog is copied into a local so the posted step keeps the form it was
                    // meant for.
                    Form d = dialog;
                    d.BeginInvoke((Action)(() => step(d)));
                }
                // The dialog is left open for its posted step, and every message box is answered
                // Yes, which also accepts questions such as the offer to create an unknown agent
                // type.
                return f == dialog ? (DialogResult?)null : DialogResult.Yes;
            });
            return said;
        }

        static List<string> Press(Form form, string button, params Action<Form>[] steps)
        {
            return Answer(() => TestModels.Field<Button>(form, button).PerformClick(), steps);
        }

        /// <summary>Types a text into an input box and closes it with OK.</summary>
        static Action<Form> Type(string text)
        {
            // Setting DialogResult on a modal form closes it with that result, so the input box
            // closes without its OK button being pressed.
            return f => { f.Controls.OfType<TextBox>().First().Text = text; f.DialogResult = DialogResult.OK; };
        }

        /// <summary>Fills a dialog's fields (name, text pairs) and presses its OK button.</summary>
        static Action<Form> Fill(params string[] fields)
        {
            return f =>
            {
                // Fields come as name, text pairs, so an odd count runs past the end; Fill() with
                // no pairs just presses OK.
                for (int i = 0; i < fields.Length; i += 2)
                    TestModels.Field<Control>(f, fields[i]).Text = fields[i + 1];
                // OK lets the dialog check its fields; on a refusal it stays open behind a message
                // box, and Answer then moves to the next step.
                TestModels.Field<Button>(f, "okButton").PerformClick();
            };
        }

        [Fact]
        public void ServerTypeIsAddedRenamedAndDeletedButNotWithAnEmptyName()
        {
            using (SysEdit form = Open("twoSemDeadlock", out Model_S m))
            {
                // The empty name brings only the refusal and adds no type.
                Assert.Equal(new[] { "Invalid server type name !" }, Press(form, "newServTypButton", Type("")));
                Press(form, "newServTypButton", Type("Lock"));
                Select(form, "servTypListView", 0);
                // Renaming row 0, Sem, to Mutex reaches the type's own used servers, the server
                // variables of that type and the used servers inside their instances.
                Press(form, "changeServButton", Type("Mutex"));
                Assert.Equal("Mutex", m.serverTypes[0].usesServers[0].serverType);
                Assert.Equal("Mutex", m.serverVars[1].serverType);
                Assert.Equal("Mutex", ((Model_S.UsedServer)m.serverVars[0].servInstances[0].usedServers[0]).serverType);
                Select(form, "servTypListView", 1);
                // Row 1 is Lock, added after Sem, so deleting it leaves only the renamed type.
                Press(form, "deleteServButton");
                Assert.Equal(new[] { "Mutex" }, m.serverTypes.Select(t => t.name));
            }
        }

        [Fact]
        public void StatesAndServicesAreEditedWithTheActionsThatUseThem()
        {
            using (SysEdit form = Open("twoSemDeadlock", out Model_S m))
            {
                Model_S.ServerType sem = m.serverTypes[0];
                // The vector idle[2] is added to Sem as one state with count 2, after up and down.
                Press(form, "newStateButton", Type("idle[2]"));
                Assert.Equal(2, sem.states[2].count);
                Select(form, "servStatListView", 1);
                // Renaming the second state to low also renames it where actions continue to it.
                Press(form, "changeStateButton", Type("low"));
                Assert.Equal("low", sem.actions[0].continState);
                Press(form, "newServiceButton", Type("reset"));
                Select(form, "servServiceListView", 1);
                // The renamed service is renamed in the actions that call it too.
                Press(form, "changeServiceButton", Type("post"));
                Assert.Equal("post", sem.actions[3].serverService);
                // The actions that call it go, and those that continue to it through other:Sem.
                Press(form, "deleteServiceButton");
                Assert.Single(sem.actions);
                Select(form, "servStatListView", 1);
                Press(form, "deleteStateButton");
                // Deleting low leaves up and idle, and the remaining action goes with it.
                Assert.Equal(new[] { "up", "idle" }, sem.states.Select(s => s.name));
                Assert.Empty(sem.actions);
            }
        }

        [Fact]
        public void UsedServerIsAddedRenamedAndDeletedThroughItsDialog()
        {
            using (SysEdit form = Open("twoSemOrdered", out Model_S m))
            {
                // The vector peer[2] of type Second is added after the existing used server, with
                // count 2.
                Press(form, "newUsedServButton", Fill("nameTextBox", "peer[2]", "typeComboBox", "Second"));
                Assert.Equal(2, m.serverTypes[0].usesServers[1].count);
                Select(form, "usedServListView", 0);
                Press(form, "changeUsedServButton", Fill("nameTextBox", "twin"));
                // Renaming the used server changes the continuation server of the action that
                // continues through it.
                Assert.Equal("twin", m.serverTypes[0].actions[0].continServ);
                // The list shows a vector used server with its size, as peer[2].
                Assert.Equal(new[] { "twin", "peer[2]" }, Rows(form, "usedServListView"));
                Select(form, "usedServListView", 0);
                Press(form, "deleteUsedServButton");
                // Deleting twin takes with it the actions that continue through it, leaving one.
                Assert.Single(m.serverTypes[0].actions);
                Assert.Equal(new[] { "peer[2]" }, Rows(form, "usedServListView"));
            }
        }

        [Fact]
        public void UsedAgentIsAddedRenamedAndDeletedWithItsActions()
        {
            using (SysEdit form = Open("twoSemDeadlock", out Model_S m))
            {
                Model_S.ServerType sem = m.serverTypes[0];
                Press(form, "newUsedAgButton", Fill("nameTextBox", "guest", "typeComboBox", "Ag"));
                // The new used agent is the third, after the two the type already had.
                Assert.Equal("guest", sem.usesAgents[2].formalActualParam);
                Select(form, "usedAgListView", 0);
                Press(form, "changeUsedAgButton", Fill("nameTextBox", "one"));
                // The action naming the renamed used agent now names one.
                Assert.Equal("one", sem.actions[0].agentTypeOrParam);
                Select(form, "usedAgListView", 0);
                Press(form, "deleteUsedAgButton");
                // The type's own actions that name it go, and the instances' actual agents for it.
                Assert.Equal(new[] { "second", "second" }, sem.actions.Select(a => a.agentTypeOrParam));
                Assert.Equal(new[] { "B", "A" }, m.serverVars.SelectMany(v => v.servInstances[0].usedAgents.Cast<Model_S.UsedAgent>()).Select(u => u.formalActualParam));
            }
        }

        [Fact]
        public void RenamesOfVectorsAndServicesAndTypeChangesReachEveryPlaceThatNamesThem()
        {
            using (SysEdit form = Open("lockLog", out Model_S m))
            {
                Model_S.ServerType lk = m.serverTypes[0];
                Select(form, "servTypListView", 0);
                Select(form, "servServiceListView", 0);
                Press(form, "changeServiceButton", Type("take"));
                Select(form, "servServiceListView", 1);
                // Giving the second service a size turns it into a vector; the same is done below
                // to a state, a used agent and a used server.
                Press(form, "changeServiceButton", Type("run[2]"));
                Select(form, "servStatListView", 1);
                Press(form, "changeStateButton", Type("work[2]"));
                Select(form, "usedAgListView", 1);
                Press(form, "changeUsedAgButton", Fill("nameTextBox", "z[2]"));
                Select(form, "usedAgListView", 2);
                Press(form, "changeUsedAgButton", Fill("typeComboBox", "Admin"));
                Select(form, "usedServListView", 0);
                Press(form, "changeUsedServButton", Fill("nameTextBox", "book[2]"));
                Select(form, "usedServListView", 1);
                Press(form, "changeUsedServButton", Fill("typeComboBox", "Lock"));
                // The second action of the first type, which names several of the renamed items.
                Model_S.Action a = lk.actions[1];
                // Inside the type the renamed items appear bare, as z, run, work and book, while
                // an instance's initial state or service points at the first element, as work[1]
                // and run[1]; the last two show the type changes of a used agent and a used
                // server.
                Assert.Equal(new[] { "take", "take", "z", "run", "take", "work", "book", "work[1]", "run[1]", "Admin", "Lock" },
                    new[] { m.serverTypes[1].actions[0].continService, m.agentVars[0].agInstances[0].iniService, a.agentTypeOrParam,
                    a.serverService, a.continService, a.continState, lk.actions[0].continServ, m.serverVars[0].servInstances[0].iniState,
                    m.agentVars[3].agInstances[0].iniService, lk.usesAgents[2].agentType, lk.usesServers[1].serverType });

                Select(form, "usedServListView", 1);
                // Deleting the second used server takes its actual server out of the server
                // instance, leaving lg and d2.
                Press(form, "deleteUsedServButton");
                Assert.Equal(new[] { "lg", "d2" }, m.serverVars[0].servInstances[0].usedServers.Cast<Model_S.UsedServer>().Select(u => u.formalActualParam));
            }
        }

        [Fact]
        public void RenamedVectorVariablesKeepEachReferencesIndexAndTheSavedFileOpens()
        {
            using (SysEdit form = Open("vren", out Model_S m))
            {
                Select(form, "servVarListView", 0);
                // Turning the first server variable into the vector r[2] and the second agent
                // variable into C[2] makes each old reference name an element.
                Press(form, "changeServVarButton", Type("r[2]"));
                Select(form, "agVarListView", 1);
                Press(form, "changeAgVarButton", Type("C[2]"));
                string saved = Path.GetTempFileName();
                form.saveTXT(saved);
                // Spaces are taken out so the checks below do not depend on the writer's spacing.
                string text = File.ReadAllText(saved).Replace(" ", "");
                // The reload raises no message box, so the saved text loads again.
                Assert.Empty(Press(form, "reloadTXTbutton"));
                File.Delete(saved);
                // Each expected string names elements with their index, as r[1](r[2],A).shut, so
                // every reference kept its own index after the renames.
                foreach (string s in new[] { "r[1](r[2],A).shut", "r[2](e,C[1]).shut", "e(r[1],C[2]).shut", "A.r[1].knock", "C[1].r[2].knock", "C[2].e.knock" })
                    Assert.Contains(s, text);
            }
        }

        [Fact]
        public void UnsavedEditIsAskedAboutBeforeReloadAndSavingClearsIt()
        {
            using (SysEdit form = Open("lockLog", out Model_S m))
            {
                Select(form, "servTypListView", 0);
                Press(form, "newStateButton", Type("extra"));
                // Adding a state marks the model changed, so reload asks before dropping it.
                Assert.Equal(new[] { "Changes will be lost, continue ?" }, Press(form, "reloadTXTbutton"));
                Assert.Same(m, TestModels.Field<Model_S>(form, "model_S"));
                string saved = Path.GetTempFileName();
                form.saveTXT(saved);
                // After saveTXT the reload asks nothing and reads the saved file, whose third
                // state of the first type is the added extra.
                Assert.Empty(Press(form, "reloadTXTbutton"));
                Assert.Equal("extra", TestModels.Field<Model_S>(form, "model_S").serverTypes[0].states[2].name);
                File.Delete(saved);
            }
        }

        [Fact]
        public void AgentTypeIsRenamedAndDeletedWithWhatNamesIt()
        {
            using (SysEdit form = Open("twoSemDeadlock", out Model_S m))
            {
                Assert.Equal(new[] { "Invalid agent type name !" }, Press(form, "newAgTypButton", Type("")));
                Press(form, "newAgTypButton", Type("Client"));
                Select(form, "agTypListView", 0);
                Press(form, "changeAgTypButton", Type("Walker"));
                // Renaming the first agent type, Ag, reaches the server type's used agents, the
                // server instances' actual agents and the agent variables.
                Assert.Equal("Walker", m.serverTypes[0].usesAgents[1].agentType);
                Assert.Equal("Walker", ((Model_S.UsedAgent)m.serverVars[0].servInstances[0].usedAgents[0]).agentType);
                Assert.Equal(new[] { "Walker", "Walker" }, m.agentVars.Select(v => v.agentType));
                Select(form, "agTypListView", 0);
                Press(form, "deleteAgTypButton");
                // Deleting Walker leaves only Client and removes everything of that type: the used
                // agents, the agent variables and their rows.
                Assert.Equal(new[] { "Client" }, m.agentTypes.Select(t => t.name));
                Assert.Empty(m.serverTypes[0].usesAgents);
                Assert.Empty(m.agentVars);
                Assert.Empty(Rows(form, "agVarListView"));
            }
        }

        [Fact]
        public void VariablesAreAddedThroughTheDialogWhichChecksTheType()
        {
            using (SysEdit form = Open("twoSemDeadlock", out Model_S m))
            {
                // The first fill names an unknown type and is refused; the dialog stays open and
                // the second fill fixes the type, so sem3 is added with type Sem.
                List<string> said = Press(form, "newServVarButton",
                    Fill("nameTextBox", "sem3", "typeComboBox", "Nope"), Fill("typeComboBox", "Sem"));
                Assert.Equal(new[] { "No such server type !" }, said);
                Assert.Equal("Sem", m.serverVars[2].serverType);
                said = Press(form, "newAgVarButton", Fill("nameTextBox", "C[2]", "typeComboBox", "Client"));
                // An unknown agent type is offered for creation; Answer's Yes creates Client, and
                // the vector variable C[2] is added with count 2.
                Assert.Equal(new[] { "No such agent type, create ?" }, said);
                Assert.Equal(2, m.agentVars[2].count);
                Assert.Equal(new[] { "Ag", "Client" }, Rows(form, "agTypListView"));
                Select(form, "servVarListView", 2);
                // The third server variable stays selected, so the delete after the rename acts on
                // it; the same holds for the third agent variable.
                Press(form, "changeServVarButton", Type("s3"));
                Press(form, "deleteServVarButton");
                Select(form, "agVarListView", 2);
                Press(form, "changeAgVarButton", Type("D"));
                Press(form, "deleteAgVarButton");
                // Only the variables the model loaded with remain.
                Assert.Equal(new[] { "sem1", "sem2", "A", "B" }, m.serverVars.Select(v => v.name).Concat(m.agentVars.Select(v => v.name)));
            }
        }

        [Fact]
        public void ActionIsAddedChangedAndDeletedThroughItsDialog()
        {
            using (SysEdit form = Open("twoSemOrdered", out Model_S m))
            {
                List<Model_S.Action> acts = m.serverTypes[0].actions;
                // The repeater i=1..2 lets the agent be written p[i].
                Press(form, "newActionButton", Fill("repTextBox", "i=1..2", "agentComboBox", "p[i]",
                    "serviceComboBox", "signal", "stateComboBox", "up", "contServComboBox", "second",
                    "contServiceComboBox", "wait", "contStateComboBox", "up"));
                Assert.Equal(3, acts.Count);
                // p[i] is stored split into parameter p and index i, and the server side holds the
                // type's own name, First.
                Assert.Equal(new[] { "p", "i", "First", "signal", "up", "second", "wait", "up" }, new[] { acts[2].agentTypeOrParam,
                    acts[2].agentParamInd, acts[2].serverTypeOrParam, acts[2].serverService, acts[2].serverState,
                    acts[2].continServ, acts[2].continService, acts[2].continState });
                Assert.Equal(3, Rows(form, "actionListView").Count());

                Model_S.Action first = acts[0];
                string shown = null;
                Select(form, "actionListView", 0);
                // The change dialog shows the agent joined again as p[i]; Cancel leaves the same
                // action object in place.
                Press(form, "changeActionButton", f => { shown = TestModels.Field<ComboBox>(f, "agentComboBox").Text; f.DialogResult = DialogResult.Cancel; });
                Assert.Equal("p[i]", shown);
                Assert.Same(first, acts[0]);
                Press(form, "changeActionButton", Fill("stateComboBox", "down"));
                Assert.Equal("down", acts[0].serverState);
                Assert.Equal("i", acts[0].agentParamInd);
                // OK puts a new action object at index 0, keeping the index i, while the old
                // object still holds state up.
                Assert.Equal("up", first.serverState);

                Select(form, "actionListView", 2);
                Press(form, "deleteActionButton");
                // Deleting the third row removes the action just added.
                Assert.Equal(2, acts.Count);
            }
        }

        [Fact]
        public void ActionDialogRefusesWhatTheLoadersRefuse()
        {
            Model_S m = TestModels.Load("twoSemOrdered");
            // A fresh action for type First is edited against the loaded model; OK stores the
            // result in m.modAction.
            EditAction dialog = new EditAction(false, new Model_S.Action(), "First", m);
            // Each fill mends the fault the previous one was refused for and brings the next
            // refusal, in the order of the messages checked below; wait[i-1] with i from 1 gives
            // index 0 and is refused, wait[1] is refused as wait is no vector, and plain wait is
            // accepted.
            List<string> said = Answer(() => dialog.ShowDialog(), Fill(),
                Fill("agentComboBox", "p", "serviceComboBox", "wait", "stateComboBox", "up", "contStateComboBox", "down"),
                Fill("agentComboBox", "p[3]"),
                Fill("agentComboBox", "p[i]"),
                Fill("repTextBox", "i=1..2", "stateComboBox", "idle"),
                Fill("stateComboBox", "up", "contServComboBox", "nobody", "contServiceComboBox", "wait"),
                Fill("contServComboBox", "second", "contServiceComboBox", "wait[i-1]"),
                Fill("contServiceComboBox", "wait[1]"),
                Fill("contServiceComboBox", "wait"));
            Assert.Equal(new[] { "Agent missing in action !",
                "Formal agent parameter is a vector, index expected in action !",
                "Formal agent parameter index greater than vector size in action !",
                "Undefined repeater id used in index i !",
                "Undefined state in action !",
                "Continuation server not in parameters !",
                "Index value should be at least 1 in action: i-1 !",
                "Continuation service is not a vector, index not expected in action !" }, said);
            // The last fill passed every check, so the dialog closed with OK.
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            Assert.Equal("second", m.modAction.continServ);
        }

        [Fact]
        public void AgentViewFollowsTheSelectedAgentTypeAndEditsItsTypes()
        {
            using (SysEdit form = Open("twoSemAgentView", out Model_S m, true))
            {
                // The used-server list follows the current agent type, and the new type Walker
                // uses no servers.
                Press(form, "newAgTypButton", Type("Walker"));
                Assert.Empty(Rows(form, "usedServListView"));
                Select(form, "agTypListView", 0);
                // Selecting Ag shows its two used servers and four actions.
                Assert.Equal(new[] { "first", "second" }, Rows(form, "usedServListView"));
                Assert.Equal(4, Rows(form, "actionListView").Count());

                Press(form, "newUsedServButton", Fill("nameTextBox", "third", "typeComboBox", "Sem"));
                Press(form, "newActionButton", Fill("serverComboBox", "third", "serviceComboBox", "wait",
                    "stateComboBox", "up", "contStateComboBox", "down"));
                // In the agent view the new action holds the agent type itself, Ag, on the agent
                // side and the used server third on the server side.
                Assert.Equal(new[] { "Ag", "third" }, new[] { m.agentTypes[0].actions[4].agentTypeOrParam, m.agentTypes[0].actions[4].serverTypeOrParam });

                Select(form, "servVarListView", 0);
                Press(form, "changeServVarButton", Type("s1"));
                // Renaming the first server variable reaches the agent instance's actual server
                // and its initial server.
                Assert.Equal("s1", m.agentVars[0].agInstances[0].usedServers[0].formalActualParam);
                Assert.Equal("s1", m.agentVars[0].agInstances[0].iniServer);

                Press(form, "newServTypButton", Type("Extra"));
                Select(form, "servTypListView", 1);
                Press(form, "changeServButton", Type("Mutex"));
                // Renaming and deleting the selected server type reach the agent type's used
                // servers; after the deletion none are left.
                Assert.Equal("Mutex", m.agentTypes[0].usesServers[2].serverType);
                Press(form, "deleteServButton");
                Assert.Empty(m.agentTypes[0].usesServers);
            }
        }
    }
}
