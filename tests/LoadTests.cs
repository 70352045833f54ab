/*
 * Two tests check that a model text file is read into a Model_S. The first calls the text loader
 * directly on twoSemDeadlock and checks its type, action count, variables and initial states. The
 * second opens the main SysEdit window on twoSemOrdered, presses its reload button and reads the
 * window's list views.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    public class LoadTests
    {
        [Fact]
        public void TextLoaderReadsTypesVariablesAndInitialStates()
        {
            Model_S m = TestModels.Load("twoSemDeadlock");

            // rdOk is read through the class rather than the model, so it reports the most recent
            // load and is checked right after it.
            Assert.True(ReadWrite.rdOk);
            Assert.Equal("twoSemDeadlock", m.modelName);
            Assert.Equal(new[] { "Sem" }, m.serverTypes.Select(t => t.name));
            Assert.Equal(4, m.serverTypes[0].actions.Count);
            Assert.Equal(new[] { "sem1", "sem2" }, m.serverVars.Select(v => v.name));
            Assert.Equal("up", m.serverVars[1].servInstances[0].iniState);
            Assert.Equal(new[] { "A", "B" }, m.agentVars.Select(v => v.name));
            // For agent B the initial server is sem2 and the initial service is wait.
            Assert.Equal("sem2", m.agentVars[1].agInstances[0].iniServer);
            Assert.Equal("wait", m.agentVars[1].agInstances[0].iniService);
        }

        [Fact]
        public void MainWindowListsTheReloadedModel()
        {
            Model_S m = new Model_S();
            // Only the file path is set, so the model stays empty until the reload button reads
            // the file.
            m.modelFile = TestModels.PathOf("twoSemOrdered");
            using (SysEdit form = new SysEdit(m, new PromelaText()))
            {
                form.Show();
                // The button is private and is reached by reflection, the same object the form's
                // handlers use.
                TestModels.Field<Button>(form, "reloadTXTbutton").PerformClick();

                ListView types = TestModels.Field<ListView>(form, "servTypListView");
                Assert.Equal(new[] { "First", "Second" }, types.Items.Cast<ListViewItem>().Select(i => i.Text));
                ListView vars = TestModels.Field<ListView>(form, "servVarListView");
                Assert.Equal(new[] { "sem1", "sem2" }, vars.Items.Cast<ListViewItem>().Select(i => i.Text));
                ListView agents = TestModels.Field<ListView>(form, "agVarListView");
                // Only the number of agent rows is checked, not their text.
                Assert.Equal(2, agents.Items.Count);
            }
        }
    }
}
