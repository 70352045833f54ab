using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace DedAn.Tests
{
    /// <summary>
    /// The distributed two-vagabond search. Its jobs are copies of the built program, run in a fresh
    /// current directory; the search waits for or ends every job it starts before it returns.
    /// </summary>
    public class DistributedTests : System.IDisposable
    {
        readonly List<string> dirs = new List<string>();

        string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jobs-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            dirs.Add(dir);
            return dir;
        }

        public void Dispose()
        {
            dirs.ForEach(d => Directory.Delete(d, true));
        }

        static RunVagab Search(string model, string server, int factorD, string dir)
        {
            string old = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            Model_S.runDistributed = true;
            try
            {
                Model_S m = TestModels.Load(model);
                Kripke k = new Kripke(m);
                new Vagabonds(null, m, k, false);
                RunVagab run = new RunVagab(m, k, RunVagab.Check.check_dd_s, false, new List<string> { server },
                    factorD, false, false, null);
                run.RunFirstVagab_CL();
                return run;
            }
            finally
            {
                Model_S.runDistributed = false;
                Directory.SetCurrentDirectory(old);
            }
        }

        [Fact]
        public void DeadlockTrailComesBackFromAJob()
        {
            // The lock never opens and the loop never stops: only a second walk, run as a job,
            // reports the lock's deadlock.
            string dir = NewDir();
            RunVagab run = Search("lockBesideLoop", "lock", 4, dir);

            Assert.NotNull(run.trail);
            Assert.NotNull(run.secVagabTrail);
            Assert.True(File.Exists(Path.Combine(dir, "trace_calling_1.txt")));
        }

        [Fact]
        public void JobOnASavedPathWritesItsExitCode()
        {
            string dir = NewDir();
            Model_S m = TestModels.Load("lockBesideLoop");
            Kripke k = new Kripke(m);
            new Vagabonds(null, m, k, false);
            List<string> names = new List<string> { "lock" };
            ReadWrite.savePathAsXML(m, k, names, null, new List<Kripke.Configuration> { k.iniConf }, "Server_Deadlock",
                false, Path.Combine(dir, "saved.XML"));

            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(RunVagab).Assembly.Location + "\" -C -D -M:\""
                + m.modelFile + "\" -T -S:lock -V2:saved.XML -N:7");
            info.WorkingDirectory = dir;
            info.UseShellExecute = false;
            using (Process job = Process.Start(info))
            {
                Assert.True(job.WaitForExit(60000));
                Assert.Equal(2, job.ExitCode);
            }

            string[] lines = File.ReadAllLines(Path.Combine(dir, "exit_code7.txt"));
            Assert.Equal(new[] { "2", "saved.XML", "out7.txt", "trace7.XML" }, lines);
            List<Kripke.Configuration> trace = null;
            List<string> servList = null, agList = null;
            string feature = "";
            ReadWrite.loadPathFromXML(m, k, ref servList, ref agList, ref trace, ref feature, false, Path.Combine(dir, lines[3]));
            Assert.Equal("Server_Deadlock", feature);
            Assert.NotEmpty(trace);
        }

        [Fact]
        public void EveryJobResultIsRead()
        {
            // Ordered semaphores: sem1 is often held, so many jobs run, and none finds a deadlock.
            // Each ended job was once counted off twice, and the search stopped collecting early.
            string dir = NewDir();
            RunVagab run = Search("twoSemOrdered", "sem1", 1, dir);

            Assert.Null(run.trail);
            Assert.Empty(Directory.GetFiles(dir, "exit_code*.txt"));
            Assert.False(TestModels.Field<bool>(run, "secVagabStarted"));   // else its window never closes
        }
    }
}
