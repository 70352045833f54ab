/*
 * These tests check that a model survives a trip through XML, either written and reopened through
 * SysEdit's menu and file dialogs or taken from its XML viewer and read back with XmlLoadServer.
 * Dump turns a model into text that lists every server type, action, variable and instance field,
 * so comparing two dumps compares the models. FileAnswer is passed to TestModels.Modal and fills
 * in the Mono file dialogs it detects.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    public class XmlModelTests
    {
        /// <summary>Types a path into a file dialog and presses its Save/Open button.</summary>
        internal static DialogResult? FileAnswer(Form f, string path)
        {
            // The modal form's private owner field holds the FileDialog, whose private combo box
            // and button take the typed path.
            object dialog = TestModels.Field<CommonDialog>(f, "owner");
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
            // Null tells Modal not to close the window itself, leaving the pressed button to
            // finish the dialog.
            return null;
        }

        /// <summary>Everything the XML form holds, one line per element.</summary>
        static string Dump(Model_S m)
        {
            string s = m.modelName + "\n";
            foreach (Model_S.ServerType t in m.serverTypes)
            {
                // Server uses are marked S and agent uses A, so the two lists stay apart in the
                // dump.
                s += t.name + string.Concat(t.usesServers.Select(u => " S" + u.formalActualParam + u.count + u.serverType))
                    + string.Concat(t.usesAgents.Select(u => " A" + u.formalActualParam + u.count + u.agentType))
                    + string.Concat(t.states.Select(x => " " + x.name + x.count)) + string.Concat(t.services.Select(x => " " + x.name + x.count)) + "\n";
                // Each action becomes one line: its repeaters as <name from..to>, then 13 fields
                // joined by "|". An empty field still keeps its separator; the line checked below
                // has an empty continServInd, which shows as "||".
                foreach (Model_S.Action a in t.actions)
                    s += string.Concat(a.repeaters.Select(r => "<" + r.name + r.from + ".." + r.to + ">")) + string.Join("|", a.serverTypeOrParam,
                        a.serverState, a.serverStateInd, a.serverService, a.serverServiceInd, a.agentTypeOrParam, a.agentParamInd,
                        a.continState, a.continStateInd, a.continServ, a.continServInd, a.continService, a.continServiceInd) + "\n";
            }
            // For agent types only the names are written.
            s += string.Join(",", m.agentTypes.Select(t => t.name)) + "\n";
            foreach (Model_S.ServerVar v in m.serverVars)
                foreach (Model_S.ServerInstance i in v.servInstances)
                    s += v.name + v.count + v.serverType + i.servInd + i.iniState
                        + string.Concat(i.usedServers.Cast<Model_S.UsedServer>().Select(u => " " + u.formalActualParam + u.count + u.serverType))
                        + string.Concat(i.usedAgents.Cast<Model_S.UsedAgent>().Select(u => " " + u.formalActualParam + u.count + u.agentType)) + "\n";
            foreach (Model_S.AgentVar v in m.agentVars)
                foreach (Model_S.AgentInstance i in v.agInstances)
                    s += v.name + v.count + v.agentType + i.agInd + i.iniServer + i.iniService + "\n";
            return s;
        }

        [Fact]
        public void SavedXmlOpensAgainAsTheSameModel()
        {
            Model_S m = TestModels.Load("twoSemDeadlock");
            // The Guid keeps the temp file unique on each run.
            string path = Path.Combine(Path.GetTempPath(), "xmlModel" + System.Guid.NewGuid() + ".xml");
            using (SysEdit form = new SysEdit(m, new PromelaText()))
            {
                form.Show();
                // The first Modal answers the save dialog and the second answers the open dialog,
                // both with the same path.
                TestModels.Modal(() => TestModels.Field<ToolStripMenuItem>(form, "writeXMLtoolStripMenuItem").PerformClick(), f => FileAnswer(f, path));
                TestModels.Modal(() => TestModels.Field<Button>(form, "openButton").PerformClick(), f => FileAnswer(f, path));
                File.Delete(path);

                Model_S opened = TestModels.Field<Model_S>(form, "model_S");
                // NotSame shows that opening replaced the form's model rather than keeping the one
                // it started with.
                Assert.NotSame(m, opened);
                Assert.Equal(Dump(m), Dump(opened));
                ListView vars = TestModels.Field<ListView>(form, "servVarListView");
                Assert.Equal(new[] { "sem1", "sem2" }, vars.Items.Cast<ListViewItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void ViewedXmlKeepsIndexedStatesServicesAndRepeaters()
        {
            Model_S m = TestModels.Load("xmlIndexed");
            string path = Path.Combine(Path.GetTempPath(), "xmlIndexed" + System.Guid.NewGuid() + ".xml");
            using (SysEdit form = new SysEdit(m, new PromelaText()))
            {
                // The form is never shown; the menu item opens a ViewText window, and Last takes
                // the one opened most recently.
                TestModels.Field<ToolStripMenuItem>(form, "viewXMLtoolStripMenuItem").PerformClick();
                ViewText view = Application.OpenForms.OfType<ViewText>().Last();
                File.WriteAllText(path, view.codeTextBox.Text);
                view.Close();
            }
            Model_S opened = new Model_S();
            // The file is read without a form, through the static loader.
            SysEdit.XmlLoadServer(ref opened, path);
            File.Delete(path);

            // This checks that the source model itself has the two repeaters and the indexed
            // fields, so the equality below cannot pass on a model without them.
            Assert.Contains("<i1..2><j1..2>Buf|s|j|put|j|a|i|s|j+1|next||put|j", Dump(m));
            Assert.Equal(Dump(m), Dump(opened));
        }
    }
}
