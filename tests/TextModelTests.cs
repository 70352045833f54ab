using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The parser's state is static and the windows need one UI thread: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DedAn.Tests
{
    /// <summary>Text models: open, save and reopen, preprocess, syntax file, parser messages.</summary>
    public class TextModelTests
    {
        /// <summary>A fresh folder holding copies of the named test models; returns its path.</summary>
        static string Folder(params string[] models)
        {
            string dir = Path.Combine(Path.GetTempPath(), "i3-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string m in models) File.Copy(TestModels.PathOf(m), Path.Combine(dir, m + ".txt"));
            return dir;
        }

        /// <summary>Loads a server-view model file and returns the text of the message it showed.</summary>
        static string LoadMessage(string path)
        {
            Model_S m = new Model_S { modelFile = path, serverView = true };
            string text = null;
            TestModels.Modal(() => ReadWrite.loadTXT_Server(ref m), box => { text = TestModels.MessageText(box); return DialogResult.OK; });
            return text;
        }

        /// <summary>A main window on the model file, loaded by its reload button without a message.</summary>
        static SysEdit Window(string path, bool agentView)
        {
            Model_S m = new Model_S { modelFile = path };
            SysEdit form = agentView ? new SysEdit(true, m, new PromelaText()) : new SysEdit(m, new PromelaText());
            form.Show();
            Reload(form);
            return form;
        }

        static void Reload(SysEdit form)
        {
            string text = null;
            TestModels.Modal(() => TestModels.Field<Button>(form, "reloadTXTbutton").PerformClick(),
                box => { text = TestModels.MessageText(box); return DialogResult.OK; });
            Assert.Null(text);
        }

        /// <summary>
        /// Agent view: thisag in an action, an initial server of the first declared type, and
        /// the vector form &lt;k=1..2&gt; u[k](lock, buf[k]).buf[k].put.
        /// </summary>
        [Fact]
        public void AgentViewReadsThisagAndVectorInitialisation()
        {
            using (SysEdit form = Window(TestModels.PathOf("agentViewBufs"), true))
            {
                Model_S m = TestModels.Field<Model_S>(form, "model_S");
                Assert.Equal("User", m.agentTypes[0].actions[0].agentTypeOrParam);
                Model_S.AgentInstance u2 = m.agentVars[0].agInstances[1], solo = m.agentVars[1].agInstances[0];
                Assert.Equal("buf[2].put", u2.iniServer + "." + u2.iniService);
                Assert.Equal(new[] { "lock", "buf2" }, u2.usedServers.Select(u => u.formalActualParam + (u.count > 0 ? "" + u.count : "")));
                Assert.Equal("buf[1].get", solo.iniServer + "." + solo.iniService);
            }
        }

        [Fact]
        public void PreprocessButtonExpandsTheIncludedFile()
        {
            string dir = Folder("ppMain", "ppSem");
            using (SysEdit form = new SysEdit(new Model_S { modelFile = Path.Combine(dir, "ppMain.txt") }, new PromelaText()))
            {
                form.Show();
                TestModels.Field<Button>(form, "ppButton").PerformClick();
            }

            Model_S m = new Model_S { modelFile = Path.Combine(dir, "tmp_f.txt") };
            ReadWrite.loadTXT_Server(ref m);
            Assert.True(ReadWrite.rdOk);
            // (2, 4..5), (@N..5) with N = 4, and $subset((1,2,3),1,3)
            Assert.Equal(new[] { "2", "4", "5", "4", "5", "1", "2", "3" }, m.serverTypes[0].actions.Select(a => a.agentParamInd));
        }

        [Fact]
        public void PreprocessorNotesBadIncludesWithTheirFileNames()
        {
            string dir = Folder("ppSem"), main = Path.Combine(dir, "main.txt");
            File.WriteAllText(main, "#INCLUDE none.txt parameters(1)\n#INCLUDE ppSem.txt params(1)\n#INCLUDE ppSem.txt parameters[1]\n");
            ReadWrite.CompleteFile(new Model_S(), main);

            Assert.Equal(new[] {
                "#INCLUDE none.txt *** No such file:  " + Path.Combine(dir, "none.txt"),
                "#INCLUDE ppSem.txt parameters expected",
                "#INCLUDE ppSem.txt opening parenthesis expected" }, File.ReadAllLines(Path.Combine(dir, "tmp_f.txt")));
            Assert.Null(LoadMessage(TestModels.PathOf("twoSemDeadlock")));   // the loader starts clean after them
        }

        /// <summary>A deliberate slip in a model gives the message of its own number.</summary>
        [Theory]
        [InlineData("sem1(sem2, A, B).up", "sem1(sem2, A, B) up", "222. Dot expected after closing parenthesis in server or agent variable initialization")]
        [InlineData("sem1:Sem,", "sem1:Sem", "237. Unexpected symbol in server variables list")]
        [InlineData("first:Ag", "first:Nope", "458. Server type formal agent parameter type undefined")]
        public void SyntaxErrorShowsItsMessage(string from, string to, string message)
        {
            string path = Path.Combine(Folder(), "bad.txt");
            File.WriteAllText(path, File.ReadAllText(TestModels.PathOf("twoSemDeadlock")).Replace(from, to));

            Assert.EndsWith(message, LoadMessage(path));
            Assert.False(ReadWrite.rdOk);
        }

        [Fact]
        public void ErrorNumberOutsideTheTableStillShowsAMessage()
        {
            ReadWrite.InitReading(new StreamReader(new MemoryStream()));
            string text = null;
            TestModels.Modal(() => ReadWrite.DispError(21), f => { text = TestModels.MessageText(f); return DialogResult.OK; });

            Assert.StartsWith("21.", text);
        }
    }
}
