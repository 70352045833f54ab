// Stand-in for the Shapp cluster library (jobs on an HTCondor cluster), which no package registry
// serves. A cluster that commands other machines is not rebuilt here: each job is a copy of this
// program started as a local process with the job's arguments.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Shapp
{
    public class JobId
    {
        public readonly int ProcessId;

        public JobId(int processId)
        {
            ProcessId = processId;
        }

        public override string ToString()
        {
            return ProcessId.ToString();
        }
    }

    public class JobDescriptor
    {
        private readonly Process process;
        public ManualResetEvent JobCompletedEvent { get; } = new ManualResetEvent(false);
        public JobId JobId { get; }

        public JobDescriptor(Process process)
        {
            this.process = process;
            JobId = new JobId(process.Id);
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) => JobCompletedEvent.Set();
            if (process.HasExited)
                JobCompletedEvent.Set();
        }

        /// <summary>Ends the job's process if it still runs.</summary>
        public void HardRemove()
        {
            try
            {
                if (!process.HasExited)
                    process.Kill();
            }
            catch (InvalidOperationException) { }
        }
    }
}

/// <summary>Submits jobs; the stand-in runs each as a local process of this same program.</summary>
public class ShappFunc
{
    public Shapp.JobDescriptor SubmitNewCopyOfMyselfAndWaitForStart(string[] files, string[] args)
    {
        string exe = typeof(ShappFunc).Assembly.Location;
        string argLine = string.Join(" ", args.Select(a => "\"" + a + "\""));
        ProcessStartInfo info = Type.GetType("Mono.Runtime") != null
            ? new ProcessStartInfo("mono", "\"" + exe + "\" " + argLine)
            : new ProcessStartInfo(exe, argLine);
        info.UseShellExecute = false;
        return new Shapp.JobDescriptor(Process.Start(info));
    }
}
