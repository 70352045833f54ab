/*
 * Exercises the model editor window and the text reader and writer on model files, checking the
 * parsed Model_S, saved text, preprocessor output and the wording of messages. Most tests copy
 * models into a fresh temp folder, open them in a SysEdit window or load them directly, then read
 * private fields by name through TestModels.Field. Modal windows are answered by handlers passed
 * to TestModels.Modal, each of which receives the form shown. File dialogs are filled in by
 * reflection on FileDialog's private fields. Preprocessor tests read the expansion that is written
 * beside the main file as tmp_f.txt.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DedAn.Tests
{
    /// <summary>Text models: open, save and reopen, preprocess, syntax file, parser messages.</summary>
    public class TextModelTests
    {
        /// <summary>A fresh folder holding copies of the named test models; returns its path.</summary>
        static string Folder(params string[] models)
        {
            // Each call gets its own folder named from a new GUID in "N" form (32 hex digits), so
            // tests never share or overwrite files; the folder is left behind afterwards.
            string dir = Path.Combine(Path.GetTempPath(), "i3-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Copies are named model + ".txt", so Folder("ppMain", "ppSem") gives dir/ppMain.txt
            // and dir/ppSem.txt side by side, which lets an #INCLUDE of ppSem.txt in the main file
            // resolve in the same folder.
            foreach (string m in models) File.Copy(TestModels.PathOf(m), Path.Combine(dir, m + ".txt"));
            return dir;
        }

        /// <summary>
        /// Types path into a file dialog and presses its Open/Save button once the timer tick is
        /// over; any other window is closed with OK.
        /// </summary>
        static DialogResult? PickFile(Form dialog, string path)
        {
            // The modal form's private "owner" field holds the FileDialog; a form without that
            // field is treated as a plain window and closed with OK.
            FieldInfo owner = dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
            if (owner == null) return DialogResult.OK;
            object fd = owner.GetValue(dialog);
            // Reads a private instance field of FileDialog from the dialog object that owner
            // holds, e.g. "fileNameComboBox" or "openSaveButton".
            Func<string, object> field = n => typeof(FileDialog).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fd);
            ((ComboBox)field("fileNameComboBox")).Text = path;
            // The click is posted with BeginInvoke, so it runs only after this handler has
            // returned and the dialog's message loop picks it up; returning null leaves closing
            // the dialog to that click.
            dialog.BeginInvoke((Action)(() => ((Button)field("openSaveButton")).PerformClick()));
            return null;
        }

        /// <summary>Loads a server-view model file and returns the text of the message it showed.</summary>
        static string LoadMessage(string path)
        {
            Model_S m = new Model_S { modelFile = path, serverView = true };
            string text = null;
            // Every message box is answered OK and its text kept, so text stays null when the load
            // shows nothing, and after several boxes only the last one's text is returned.
            TestModels.Modal(() => ReadWrite.loadTXT_Server(ref m), box => { text = TestModels.MessageText(box); return DialogResult.OK; });
            return text;
        }

        /// <summary>A main window on the model file, loaded by its reload button without a message.</summary>
        static SysEdit Window(string path, bool agentView)
        {
            Model_S m = new Model_S { modelFile = path };
            // agentView chooses the constructor that takes a leading true; both variants get a
            // fresh PromelaText.
            SysEdit form = agentView ? new SysEdit(true, m, new PromelaText()) : new SysEdit(m, new PromelaText());
            form.Show();
            // The model is read through the reload button, as a user would, and Reload fails the
            // test if any message appears.
            Reload(form);
            return form;
        }

        /// <summary>
        /// Presses the reload button and asserts that no message box showed, so later assertions
        /// never run against a model whose reading failed partway.
        /// </summary>
        static void Reload(SysEdit form)
        {
            string text = null;
            TestModels.Modal(() => TestModels.Field<Button>(form, "reloadTXTbutton").PerformClick(),
                box => { text = TestModels.MessageText(box); return DialogResult.OK; });
            Assert.Null(text);
        }

        /// <summary>
        /// Starting on twoSemDeadlock and picking twoSemOrdered in the single dialog must swap the
        /// model: the name box and the two server types in the list come from the newly chosen
        /// file.
        /// </summary>
        [Fact]
        public void OpenButtonLoadsTheChosenFile()
        {
            // The dialog opens in the folder of the current model file.
            using (SysEdit form = new SysEdit(new Model_S { modelFile = TestModels.PathOf("twoSemDeadlock") }, new PromelaText()))
            {
                form.Show();
                var seen = TestModels.Modal(() => TestModels.Field<Button>(form, "openTXTbutton").PerformClick(),
                    f => PickFile(f, TestModels.PathOf("twoSemOrdered")));

                Assert.Equal(new[] { "Model file (server view)" }, seen);
                Assert.Equal("twoSemOrdered", TestModels.Field<TextBox>(form, "modelNameTextBox").Text);
                Assert.Equal(2, TestModels.Field<ListView>(form, "servTypListView").Items.Count);
            }
        }

        [Theory]
        [InlineData("twoSemOrdered", false)]
        [InlineData("agentViewBufs", true)]
        public void SavedModelReopensAsTheSameModel(string name, bool agentView)
        {
            // An empty folder: only the two saved copies land in it.
            string dir = Folder();
            using (SysEdit form = Window(TestModels.PathOf(name), agentView))
            {
                // Save, reload, save again; the two texts must match exactly, so a field the
                // writer drops or the reader misreads shows up as a difference.
                form.saveTXT(Path.Combine(dir, "a.txt"));
                Reload(form);
                form.saveTXT(Path.Combine(dir, "b.txt"));

                Assert.Equal(File.ReadAllText(Path.Combine(dir, "a.txt")), File.ReadAllText(Path.Combine(dir, "b.txt")));
                Model_S m = TestModels.Field<Model_S>(form, "model_S");
                Assert.Equal(name, m.modelName);
                // Agent view checks the first action of the second agent type, server view the
                // second action of the second server type; both must carry repeater i from 1 to 2,
                // joined as "i=1..2".
                Model_S.Action a = agentView ? m.agentTypes[1].actions[0] : m.serverTypes[1].actions[1];
                Assert.Equal("i=1..2", a.repeaters[0].name + "=" + a.repeaters[0].from + ".." + a.repeaters[0].to);
                Model_S.ServerVar v = m.serverVars[0];
                // Name, server index and initial state of the last instance of the first server
                // variable, space-separated, e.g. "sem1 0 up" in server view.
                Assert.Equal(agentView ? "buf 2 empty" : "sem1 0 up", v.name + " " + v.servInstances.Last().servInd + " " + v.servInstances.Last().iniState);
            }
        }

        /// <summary>State bounds, action timers and delays, and channel bounds of a model, field by field.</summary>
        static string Timed(Model_S m)
        {
            // Joins, space-separated, the values of an object's public fields whose type is
            // primitive or string; lists and nested objects are left out.
            Func<object, string> fields = o => string.Join(" ", o.GetType().GetFields().Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string)).Select(f => f.GetValue(o)));
            // One line per time bound of each server state (prefixed with the state name; states
            // with null timeBounds are skipped), then one per action of every server type, then
            // one per channel bound.
            return string.Join("\n", m.serverTypes.SelectMany(t => t.states).Where(s => s.timeBounds != null).SelectMany(s => s.timeBounds.Select(b => s.name + " " + fields(b)))
                .Concat(m.serverTypes.SelectMany(t => t.actions).Select(fields)).Concat(m.channelBounds.Select(fields)));
        }

        [Theory]
        [InlineData("uppaalTimed", "channels {-> sem2 (1,3), sem1 -> sem2 (2,4)};")]
        [InlineData("timedDelays", "?1 ?clk! {first.Sem.wait, Sem.up} -> (2,5> {first.other.signal, Sem.down[1]},")]
        public void SavedTimedModelKeepsItsBoundsDelaysAndChannels(string name, string line)
        {
            // The saved file is checked after the window is disposed, so its path is kept outside
            // the using block.
            string path = Path.Combine(Folder(), "a.txt");
            using (SysEdit form = Window(TestModels.PathOf(name), false))
            {
                // Snapshot of the timed data as first read, compared after save and reload so
                // bounds, timers, delays and channels survive the round trip.
                string before = Timed(TestModels.Field<Model_S>(form, "model_S"));
                form.saveTXT(path);
                Reload(form);
                Assert.Equal(before, Timed(TestModels.Field<Model_S>(form, "model_S")));
            }
            // Besides the round trip, the saved text must hold the given line verbatim, which
            // fixes how the writer spells channel bounds and delays.
            Assert.Contains(line, File.ReadAllText(path));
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
                // u2 is the second instance of the first agent variable, solo the first instance
                // of the second agent variable.
                Model_S.AgentInstance u2 = m.agentVars[0].agInstances[1], solo = m.agentVars[1].agInstances[0];
                Assert.Equal("buf[2].put", u2.iniServer + "." + u2.iniService);
                // Each used server prints as its parameter name plus its count when the count is
                // above 0, so the vector entry buf[k] with k = 2 reads "buf2", while lock, with
                // count 0, stays "lock".
                Assert.Equal(new[] { "lock", "buf2" }, u2.usedServers.Select(u => u.formalActualParam + (u.count > 0 ? "" + u.count : "")));
                Assert.Equal("buf[1].get", solo.iniServer + "." + solo.iniService);
            }
        }

        [Fact]
        public void PreprocessButtonExpandsTheIncludedFile()
        {
            // Both models are copied so the main file's include finds ppSem.txt in the same
            // folder.
            string dir = Folder("ppMain", "ppSem");
            using (SysEdit form = new SysEdit(new Model_S { modelFile = Path.Combine(dir, "ppMain.txt") }, new PromelaText()))
            {
                form.Show();
                // The button writes the expansion to tmp_f.txt beside ppMain.txt, and that file is
                // then read below as an ordinary model.
                TestModels.Field<Button>(form, "ppButton").PerformClick();
            }

            Model_S m = new Model_S { modelFile = Path.Combine(dir, "tmp_f.txt") };
            ReadWrite.loadTXT_Server(ref m);
            // rdOk would be false if the expanded text were not a readable model.
            Assert.True(ReadWrite.rdOk);
            // (2, 4..5), (@N..5) with N = 4, and $subset((1,2,3),1,3)
            Assert.Equal(new[] { "2", "4", "5", "4", "5", "1", "2", "3" }, m.serverTypes[0].actions.Select(a => a.agentParamInd));
        }

        [Fact]
        public void PreprocessorNotesBadIncludesWithTheirFileNames()
        {
            // The main file is written by the test, so only the included model is copied.
            string dir = Folder("ppSem"), main = Path.Combine(dir, "main.txt");
            // Three includes, each wrong in one way: a missing file, "params" for "parameters",
            // and brackets instead of parentheses.
            File.WriteAllText(main, "#INCLUDE none.txt parameters(1)\n#INCLUDE ppSem.txt params(1)\n#INCLUDE ppSem.txt parameters[1]\n");
            ReadWrite.CompleteFile(new Model_S(), main);

            // The expansion holds exactly one note line per bad include, in file order, with the
            // missing file's full path in the first note.
            Assert.Equal(new[] {
                "#INCLUDE none.txt *** No such file:  " + Path.Combine(dir, "none.txt"),
                "#INCLUDE ppSem.txt parameters expected",
                "#INCLUDE ppSem.txt opening parenthesis expected" }, File.ReadAllLines(Path.Combine(dir, "tmp_f.txt")));
            Assert.Null(LoadMessage(TestModels.PathOf("twoSemDeadlock")));   // the loader starts clean after them
        }

        /// <summary>Bad values in an included file are noted in its expansion, not thrown.</summary>
        [Theory]
        [InlineData("@Z = $number($elseq((\"\", \"7\"), 1))", "*** parameter cannot be converted to $number")]
        [InlineData("@Z = $number($subset((1,2,3),2,1))", "*** parameter cannot be converted to $number")]
        [InlineData("@Z = $newel($union(1,2))", "*** parameter should come from $subsets or $subset in $newel")]
        [InlineData("@Z = (1, $elseq((\"a\"), 1))", "*** sequence elements types mismatch")]
        [InlineData("@Z = ($number(\"a\"), 2)", "*** parameter cannot be converted to $number")]
        [InlineData("@Z = $number($newel($subset((1,2),1,2)))", "*** parameter cannot be converted to $number")]
        public void PreprocessorNotesBadValues(string line, string note)
        {
            // The bad line is wrapped in a file that declares one numeric parameter N and one
            // agent, so only the value line can produce the note.
            Assert.Contains(note, Expanded("parameters(@N = num)\n" + line + "\nagent: Ag;\n"));
        }

        /// <summary>The expansion of a model that includes a file of this text with parameter 4.</summary>
        static string Expanded(string included)
        {
            string dir = Folder(), main = Path.Combine(dir, "main.txt");
            File.WriteAllText(Path.Combine(dir, "inc.txt"), included);
            // The included file receives parameter 4, and its expansion is read back as text
            // rather than loaded as a model.
            File.WriteAllText(main, "#INCLUDE inc.txt parameters(4)\n");
            ReadWrite.CompleteFile(new Model_S(), main);
            return File.ReadAllText(Path.Combine(dir, "tmp_f.txt"));
        }

        /// <summary>An iterator sequence mixing numbers and texts, or with an unreadable first element, is noted.</summary>
        [Theory]
        [InlineData("<@i = (2, \"a\")>", "*** sequence elements types mismatch")]
        [InlineData("<@i = (\"a\", 2)>", "*** sequence elements types mismatch")]
        [InlineData("<@k = (2, 4)> <@i = (\"a\", @k)>", "*** numeric variable expeted")]
        [InlineData("<@i = (\"a\", @N)>", "*** numeric variable expeted")]
        [InlineData("<@i = (\"a\", $add(1, 2))>", "*** text function expeted")]
        [InlineData("<@i = (@M, 2)>", "*** variable not found in iterator definition")]
        [InlineData("<@i = (1..$add(\"a\", 1))>", "*** first parameter must be numeric in $add")]
        [InlineData("<@i = ($add(\"a\", 1)..3)>", "*** first parameter must be numeric in $add")]
        [InlineData("<@i = ((1, 2), (\"a\", 2))>", "*** sequence elements types mismatch")]
        public void PreprocessorNotesBadIteratorSequences(string iterator, string note)
        {
            // Only ppSem's first iterator is swapped for the bad one; the rest of the file stays,
            // so the note can come only from the new iterator.
            Assert.Contains(note, Expanded(File.ReadAllText(TestModels.PathOf("ppSem")).Replace("<@i = (2, 4..5)>", iterator)));
        }

        [Fact]
        public void PreprocessorSkipsAnInnerLoopTheOuterOneEmptied()
        {
            string dir = Folder("ppMain", "ppSem"), sem = Path.Combine(dir, "ppSem.txt");
            // The outer loop runs i1 over 1 and 3, and the inner j over subsets of (1,2) of size
            // i1..i1; for i1 = 3 a two-element set has no such subset, so that inner loop has no
            // values, and the expansion must still go on past it.
            File.WriteAllText(sem, File.ReadAllText(sem).Replace("<@j = (@N..5)>", "<@i1 = (1,3)> <@j = $subsets((1,2),@i1,@i1)>"));
            ReadWrite.CompleteFile(new Model_S(), Path.Combine(dir, "ppMain.txt"));
            Assert.Contains("{p[2].this.signal", File.ReadAllText(Path.Combine(dir, "tmp_f.txt")));
        }

        [Fact]
        public void PreprocessorKeepsTheLineAfterADefine()
        {
            string dir = Folder("ppMain", "ppSem"), sem = Path.Combine(dir, "ppSem.txt");
            // A #DEFINE is put directly before the services line; that next line must still appear
            // unchanged in the expansion.
            File.WriteAllText(sem, File.ReadAllText(sem).Replace("  services", "#DEFINE M 3\n  services"));
            ReadWrite.CompleteFile(new Model_S(), Path.Combine(dir, "ppMain.txt"));
            Assert.Contains("  services {wait, signal},", File.ReadAllLines(Path.Combine(dir, "tmp_f.txt")));
        }

        [Fact]
        public void SyntaxButtonShowsTheSyntaxFile()
        {
            // The syntax view does not depend on the model, so an empty Model_S is enough.
            using (SysEdit form = new SysEdit(new Model_S(), new PromelaText()))
            {
                form.Show();
                string text = null;
                var seen = TestModels.Modal(() => TestModels.Field<Button>(form, "syntaxButton").PerformClick(),
                    f => { text = (f as ViewText)?.codeTextBox.Text; return DialogResult.OK; });

                Assert.Equal(new[] { "IMDS syntax" }, seen);
                Assert.Contains("init -> {", text);
            }
        }

        /// <summary>A deliberate slip in a model gives the message of its own number.</summary>
        [Theory]
        [InlineData("sem1(sem2, A, B).up", "sem1(sem2, A, B) up", "222. Dot expected after closing parenthesis in server or agent variable initialization")]
        [InlineData("sem1:Sem,", "sem1:Sem", "237. Unexpected symbol in server variables list")]
        [InlineData("first:Ag", "first:Nope", "458. Server type formal agent parameter type undefined")]
        public void SyntaxErrorShowsItsMessage(string from, string to, string message)
        {
            // Each case changes one token of a valid model, so the message number names the only
            // slip; only the end of the message is matched.
            string path = Path.Combine(Folder(), "bad.txt");
            File.WriteAllText(path, File.ReadAllText(TestModels.PathOf("twoSemDeadlock")).Replace(from, to));

            Assert.EndsWith(message, LoadMessage(path));
            Assert.False(ReadWrite.rdOk);
        }

        [Fact]
        public void ErrorNumberOutsideTheTableStillShowsAMessage()
        {
            // DispError is given a reader on an empty stream to work with; for 21 the test only
            // requires the message to start with "21.".
            ReadWrite.InitReading(new StreamReader(new MemoryStream()));
            string text = null;
            TestModels.Modal(() => ReadWrite.DispError(21), f => { text = TestModels.MessageText(f); return DialogResult.OK; });

            Assert.StartsWith("21.", text);
        }

        // Solo's <i=1..2> {Solo.s[i].get, ...}: the server index is a repeater name
        [Fact]
        public void AgentViewPromelaTakesARepeaterServerIndex()
        {
            using (SysEdit form = Window(TestModels.PathOf("agentViewBufs"), true))
            {
                string pml = null;
                TestModels.Modal(() => TestModels.Field<ToolStripMenuItem>(form, "viewPMLtoolStripMenuItem").PerformClick(),
                    f => { pml = ((ViewText)f).codeTextBox.Text; return DialogResult.OK; });
                // The Promela shown must test the state of a server whose index came from the
                // repeater i, written as s_2_nr.
                Assert.Contains(":: (state[s_2_nr]==full) && (mes==get)", pml);
            }
        }
    }
}
