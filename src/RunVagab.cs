/*
 * Runs randomized two-stage searches over the configurations a Kripke verifier expands, looking
 * for a path that shows a server deadlock, an agent deadlock, a possible termination or a failed
 * termination of the servers or agents named in names. A first walk starts at the initial
 * configuration, picks weighted random actions and backs off whenever it would repeat a
 * configuration. It hands each configuration where no watched element is active to a queue or a
 * cluster job. A second walk, on its own thread or in the job, walks on from each queued start.
 * The walk that finds a witness fills trail, last configuration first, and the form's timer closes
 * the dialog once both running flags are clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DedAn
{
    /// <summary>
    /// Progress dialog and the walks it drives. Shown starts one walk thread for the selected
    /// check, timer1 shows the counters, and the stop button sets the flags that the walks poll.
    /// The same walks also run without the dialog through RunFirstVagab_CL, RunSecondVagab_CL and
    /// RunJob_CL, which share all fields below with the threaded path.
    /// </summary>
    public class RunVagab : Form
    {
        /// <summary>
        /// Set before a first walk starts and cleared on each of its exits. timer1_Tick closes the
        /// dialog only when this and secVagabStarted are both false, so every exit path must clear
        /// it.
        /// </summary>
        private bool firstVagabStarted = false;
        /// <summary>
        /// True while a second walk thread runs, or in distributed mode while jobs are out. The
        /// first walk starts a new thread only when this is false. It also reads false together
        /// with a non-null secVagabTrail as a second walk that has finished with a witness.
        /// </summary>
        private bool secVagabStarted = false;
        
        /// <summary>
        /// Selects the property searched. RunVagab_Shown and RunFirstVagab_CL map check_dd_s to
        /// servDeadlock, check_dd_a and check_poss_term to agDeadlock with find_ag_deadlock true or
        /// false, and check_term to agTermination.
        /// </summary>
        public enum Check { check_dd_s, check_dd_a, check_term, check_poss_term };
        /// <summary>
        /// When true, server states and messages carry toEnd countdowns, time is shifted before a
        /// choice when no action is enabled, and each step draws a duration for the action and, for
        /// a message sent to a server, a channel delay.
        /// </summary>
        public bool timed = false;
        /// <summary>
        /// Chooses the agent witness: true accepts a dead end where no watched agent is active or
        /// terminated, false one where every watched agent is terminated and none is active.
        /// secondVagabondAg also reads it.
        /// </summary>
        private bool find_ag_deadlock = true;

        private bool stopVagab = false;
        /// <summary>
        /// Polled by the second walk at the start of every step, where it returns at once. Set by
        /// the stop button, by the first walk when it finds its own witness, and by each walk
        /// method when it ends.
        /// </summary>
        private bool stopSecVagab = false;
        /// <summary>
        /// Only the stop button sets this. It ends the first walk's loop, its back-pressure waits
        /// and its final wait for the second thread; the second walk does not read it.
        /// </summary>
        private bool stopFisrtVagab = false;

        private Model_S model_S = null;
        /// <summary>
        /// The first walk passes the verifier's own maxLevel, maxStates, configurations and toCheck
        /// to Check_action; the second walk passes locals, so the two threads never hand the same
        /// scratch lists to the verifier.
        /// </summary>
        private Kripke verifier = null;

        private Check check;
        /// <summary>
        /// True makes every back-off return to the initial configuration. False backs off to a
        /// random earlier index of the path, then further past configurations that have only one
        /// action.
        /// </summary>
        public bool toRoot;

        /// <summary>
        /// Step budget of each walk and each second-walk start; set in the walk methods from the
        /// model by the formula in servDeadlock.
        /// </summary>
        public long maxSteps = 0;

        /// <summary>
        /// Progress counters: steps and current path length of each walk. timer1_Tick shows the two
        /// lengths, while it shows firstll and secll as step counts.
        /// </summary>
        public long vagab1Steps = 0;
        public long vagab1Length = 0;
        public long vagab2Steps = 0;
        public long vagab2Length = 0;

        /// <summary>
        /// Depth histograms, filled only when Model_S.countDepth is set. partLimit holds 1, 2, 4, 8
        /// and so on, and stepsDepth[n] counts steps taken while the path length was at most
        /// partLimit[n] and above the limit before it. Example: a step at length 5 with limits 1,
        /// 2, 4 appends limit 8 and counts in bucket 3.
        /// </summary>
        public List<long> stepsDepth1 = null;
        public List<long> partLimit1 = null;

        /// <summary>
        /// Second walk histogram by prefix length plus the walk's own path length.
        /// </summary>
        public List<long> stepsDepth2a = null;
        public List<long> partLimit2a = null;

        /// <summary>
        /// Second walk histogram by the walk's own path length only.
        /// </summary>
        public List<long> stepsDepth2r = null;
        public List<long> partLimit2r = null;

        /// <summary>
        /// Result path with the last configuration first. Every configuration but the final one is
        /// re-expanded and its chosen action's newConf pointed at the next one, so the trail links
        /// entry to entry; null when nothing was found.
        /// </summary>
        public List<Kripke.Configuration> trail = null;
        /// <summary>
        /// Queue of hand-over configurations for the second walk, taken from index 0 first. The
        /// list object is also the lock that guards it and secVagabStartPaths.
        /// </summary>
        public List<Kripke.Configuration> secVagabQ = null;
        /// <summary>
        /// Kept parallel to secVagabQ: entry k holds clones of the path that led to secVagabQ[k],
        /// without that configuration itself.
        /// </summary>
        public List<List<Kripke.Configuration>> secVagabStartPaths = null;

        /// <summary>
        /// Prefix path of the queue entry the second walk is working on. On success the walk
        /// appends its own path to this list and publishes the same list as secVagabTrail.
        /// </summary>
        public List<Kripke.Configuration> secStartPath = null;
        /// <summary>
        /// Second walk result in path order, first configuration first. Non-null means a witness
        /// exists, found by the thread or loaded from a finished cluster job; the walk methods turn
        /// it into trail.
        /// </summary>
        public List<Kripke.Configuration> secVagabTrail = null;
        /// <summary>
        /// Multiplier in the step budget formula; RunJob_CL always uses 4.
        /// </summary>
        public int factorD;

        /// <summary>
        /// When true, the walks thin the actions they may choose at configurations whose successors
        /// leave the current path.
        /// </summary>
        public bool reduction;

        /// <summary>
        /// Indices into verifier.servers of the servers whose names are in names; built by
        /// servDeadlock and RunSecondVagab_CL.
        /// </summary>
        private List<int> servList = null;
        /// <summary>
        /// Indices into verifier.agents of the agents whose names are in names; built by agDeadlock
        /// and agTermination.
        /// </summary>
        private List<int> agList = null;

        /// <summary>
        /// Names of the watched servers or agents, matched exactly against verifier.servers[i].name
        /// and verifier.agents[i].name, including any bracketed index.
        /// </summary>
        private List<string> names = null;

        /// <summary>
        /// Channel delay bounds for timed walks. May be null, in which case every lookup fails and
        /// each channel delay is 0.
        /// </summary>
        private List<Model_S.ChannelToFrom> channelBoundsList = null;

        /// <summary>
        /// Stores the settings only; no walk runs until the form is shown or one of the _CL methods
        /// is called.
        /// </summary>
        public RunVagab(Model_S model_S, Kripke verifier, Check check, bool timed, List<string> names,
            int factorD, bool reduction, bool toRoot, List<Model_S.ChannelToFrom> channelBoundsList)
        {
            InitializeComponent();

            this.model_S = model_S;
            this.verifier = verifier;
            this.check = check;
            this.timed = timed;
            this.names = names;
            this.factorD = factorD;
            this.reduction = reduction;
            this.channelBoundsList = channelBoundsList;
            this.toRoot = toRoot;
        }

        /// <summary>
        /// Linear scan returning the first entry whose target variable and instance and source
        /// variable and instance all match, or null when the list is null or holds no match. A
        /// timed step calls it up to four times.
        /// </summary>
        private Model_S.ChannelToFrom FindChannelInList(string servTo, int instTo, string servFrom, int instFrom)
        {
            if (channelBoundsList == null)
                return null;

            foreach (Model_S.ChannelToFrom channelBounds in channelBoundsList)
                if (channelBounds.toServ == servTo && channelBounds.toInd == instTo
                        && channelBounds.fromServ == servFrom && channelBounds.fromInd == instFrom)
                    return channelBounds;

            return null;
        }

        /// <summary>
        /// Loop counters of the first and second walk, kept as fields so timer1_Tick can show them
        /// from the UI thread while the walks run.
        /// </summary>
        private long firstll = 0;
        private long secll = 0;

        /// <summary>
        /// Server deadlock search. It counts actions per server, sets the step budget and walks
        /// from the initial configuration. A configuration where no watched server is active goes
        /// to the second walk, as a thread or as cluster jobs. A dead end where every watched
        /// server still has a message waiting is itself the witness. On every exit stopSecVagab is
        /// set and firstVagabStarted cleared, with trail holding the witness or null.
        /// </summary>
        private void servDeadlock()
        {
            // Jobs report through exit_code files and the loop below reads the first one it finds,
            // so files left from an earlier run are removed first.
            if (Model_S.runDistributed)
            {
                DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory());
                FileInfo[] Files = d.GetFiles("exit_code*.txt");
                foreach (FileInfo file in Files)
                    File.Delete(file.FullName);
            }

            servList = new List<int>();
            double stat = 1;
            // actCount is rebuilt from zero on every run.
            foreach (Kripke.Kripke_server server in verifier.servers)
                server.actCount = 0;
            // A server named like var[2] matches an action whose server variable is var with index
            // 2. usedCount starts at zero and counts how often each action has been taken on the
            // current path.
            foreach (Model_S.Action action in model_S.globalActions)
            {
                string serverStr = action.serverVarNotParam;
                if (action.serverVarNotParamInd != "")
                    serverStr = serverStr + "[" + action.serverVarNotParamInd + "]";
                foreach (Kripke.Kripke_server server in verifier.servers)
                    if (server.name == serverStr)
                        server.actCount++;
                action.usedCount = 0;
            }
            // stat is the product of every server's action count. Every server needs at least one
            // action: a 0 makes stat 0, the logarithm negative infinity, and Convert.ToInt32
            // throws OverflowException.
            for (int i = 0; i < verifier.servers.Count; i++)
            {
                if (names.Contains(verifier.servers[i].name))
                    servList.Add(i);
                stat *= verifier.servers[i].actCount;
            }
            // With no watched server there is nothing to search; trail stays null and the flags
            // are set so the dialog can close.
            if (servList.Count == 0)
            {
                trail = null;
                stopSecVagab = true;
                firstVagabStarted = false;
                return;
            }

            // The budget is the action count, times the rounded-up log2 of stat, times the
            // rounded-up log2 of the server and agent counts (each at least 2), times factorD.
            // Example: 12 actions, servers with 2, 3 and 2 actions (stat 12, log 3.58 to 4), 3
            // servers (2), 2 agents (1), factorD 4 gives 12·4·2·1·4 = 384. When every server has
            // one action, stat is 1 and the budget is 0.
            maxSteps = Convert.ToInt32(model_S.globalActions.Count
                * Math.Ceiling(Math.Log(stat, 2)) * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.servers.Count), 2), 2))
                * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.agents.Count), 2), 2)) * Convert.ToDouble(factorD));

            // The histograms exist only when depth counting is on, and every walk touches them
            // only under the same flag.
            if (Model_S.countDepth)
            {
                stepsDepth1 = new List<long>();
                partLimit1 = new List<long>();

                stepsDepth2r = new List<long>();
                partLimit2r = new List<long>();

                stepsDepth2a = new List<long>();
                partLimit2a = new List<long>();
            }

            // Hand-over state is reset before any thread can read it; the second thread starts
            // only at the first hand-over.
            secStartPath = new List<Kripke.Configuration>();
            secVagabTrail = null;

            secVagabQ = new List<Kripke.Configuration>();
            secVagabStartPaths = new List<List<Kripke.Configuration>>();
            secVagabStarted = false;

            int factor = 0;
            int nSec = 0;
            // Descriptors of submitted jobs, so their completion events can be waited on and all
            // of them removed at once.
            List<Shapp.JobDescriptor> jobs = null;
            ShappFunc shApp = null;
            if (Model_S.runDistributed)
            {
                jobs = new List<Shapp.JobDescriptor>();
                shApp = new ShappFunc();
            }

            // One generator drives the action draws, the back-off points and the timed durations
            // of this walk.
            Random rand = new Random();
            Kripke.Configuration ptr = verifier.iniConf.Clone();
            // path is the current walk, initial configuration first, and ptr is kept equal to its
            // last entry after each step.
            List<Kripke.Configuration> path = new List<Kripke.Configuration>();
            path.Add(ptr);
            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            bool ag = false;

            vagab1Steps = 0;
            vagab1Length = 0;
            vagab2Steps = 0;
            vagab2Length = 0;

            // After Check_action, ptr.actions lists the choices the walk reads, each with its
            // successor in newConf. The verifier's scratch lists are replaced right after this
            // call, as after every call here, so nothing gathered carries over into the next one.
            verifier.Check_action(ref ptr, ptr.level, ref verifier.maxLevel,
                                  ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            // prAct is the action the walk last took from the configuration it has just backed off
            // to, so the next choice there avoids it; -1 means no such action.
            int prAct = -1;
            bool serverDeadlock;
            // One step per pass, a move to a successor or a back-off. The loop also ends on the
            // stop button or when the second walk reports a witness.
            for (firstll = 0; firstll < maxSteps && !stopFisrtVagab; firstll++)
            {                
                // Histogram step: the path grows by at most one per step and the limits double, so
                // a single new limit always covers the length.
                if (Model_S.countDepth)
                {
                    int n = -1;
                    if (stepsDepth1.Count == 0)
                    {
                        stepsDepth1.Add(0);
                        partLimit1.Add(1);
                    }
                    for (int j = 0; j < partLimit1.Count; j++)
                        if (path.Count <= partLimit1[j])
                        {
                            n = j;
                            break;
                        }
                    if (n < 0) 
                    {
                        stepsDepth1.Add(0);
                        partLimit1.Add(partLimit1[partLimit1.Count - 1] * 2);
                        n = partLimit1.Count - 1;
                    }
                    stepsDepth1[n]++;
                }                

                vagab1Steps++;
                vagab1Length = path.Count;

                // A second walk that found a witness clears secVagabStarted and sets
                // secVagabTrail; the result is turned into trail after the loop.
                if (!secVagabStarted && secVagabTrail != null)
                {
                    // Ended in 2nd vagabond
                    break;
                }

                ag = false;
                // Dead end: ag becomes true when at least one watched server has no message whose
                // target server is that server.
                if (ptr.actions.Count == 0)
                {
                    ag = false;
                    foreach (int i in servList)
                    {
                        bool nonTerm = false;
                        foreach (Kripke.Configuration.Message mess in ptr.messages)
                            if (mess.serv != null && mess.serv.name == verifier.servers[i].name)
                                nonTerm = true;
                        if (!nonTerm)
                            ag = true;
                    }
                    // Every watched server still has a message waiting, so this dead end is the
                    // witness. trail is filled from the end of the path, and each earlier
                    // configuration is re-expanded so its chosen action can be pointed at the next
                    // path entry.
                    if (!ag)
                    {
                        trail = new List<Kripke.Configuration>();
                        for (int i = path.Count - 1; i >= 0; i--)
                        {
                            Kripke.Configuration c = path[i];
                            trail.Add(c);
                            if (i < path.Count - 1)
                            {
                                // chAct is saved and restored around Check_action, so the link
                                // uses the choice the walk actually made.
                                int act = c.chAct;
                                verifier.Check_action(ref c, c.level, ref verifier.maxLevel, ref verifier.maxStates,
                                    ref verifier.configurations, ref verifier.toCheck);
                                c.chAct = act;
                                Kripke.Configuration.ConfAction confAct = c.actions[c.chAct];
                                confAct.newConf = path[i + 1];
                            }
                        }
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                        // The first walk has its own witness, so any second walk is told to stop;
                        // in distributed mode all jobs are removed as well.
                        stopSecVagab = true;
                        if (Model_S.runDistributed)
                        {
                            jobs.ForEach(descriptor => descriptor.HardRemove());
                            secVagabStarted = false;
                        }
                        firstVagabStarted = false;
                        return;
                    }
                }

                // A configuration where no watched server is active is a start for the second
                // walk.
                serverDeadlock = false;
                foreach (int i in servList)
                    if (ptr.servAct[i])
                        serverDeadlock = true;
                if (!serverDeadlock)
                {
                    // Distributed mode: each hand-over becomes a cluster job that runs this
                    // program on a saved copy of the path. nSec numbers the jobs and their files,
                    // and factor counts jobs not yet seen to end.
                    if (Model_S.runDistributed)
                    {
                        nSec++;
                        factor++;

                        // The path is cloned and the last entry's chAct set to -1, so the saved
                        // file holds no choice at the hand-over point; the job starts its walk
                        // from that entry.
                        List<Kripke.Configuration> tmpTrail = new List<Kripke.Configuration>();
                        for (int i = 0; i < path.Count; i++)
                            tmpTrail.Add(path[i].Clone());
                        tmpTrail[tmpTrail.Count - 1].chAct = -1;

                        List<string> sTmp = new List<string>();
                        foreach (int i in servList)
                            sTmp.Add(verifier.servers[i].name);
                        ReadWrite.savePathAsXML(model_S, verifier, sTmp, null, tmpTrail, 
                            "Server_Deadlock", false, "path%" + nSec.ToString() + ".XML");

                        string[] runArg;
                        // The watched server names go to the job as one comma-separated list in
                        // the -S argument.
                        string servStr = sTmp[0];
                        for (int indS = 1; indS < sTmp.Count; indS++)
                            servStr = servStr + "," + sTmp[indS];
                        string vagabFile = "path%" + nSec.ToString() + ".XML";
                        string[] files = { model_S.modelFile, vagabFile };

                        string cd_dir = Directory.GetCurrentDirectory();

                        // Arguments read by RunJob_CL in the job: -C console mode, -D so the job
                        // writes its exit_code file, -M the model, -T so a witness is saved as a
                        // trace, -S the servers, -V2 the saved path and -N the job number. They
                        // are also written to trace_calling_N.txt.
                        runArg = new string[7];
                        runArg[0] = "-C";
                        runArg[1] = "-D";
                        runArg[2] = "-M:" + files[0];
                        runArg[3] = "-T";
                        runArg[4] = "-S:" + servStr;
                        runArg[5] = "-V2:" + files[1];
                        runArg[6] = "-N:" + nSec.ToString();

                        System.IO.File.WriteAllLines(Path.Combine(cd_dir, "trace_calling_" + nSec.ToString() + ".txt"), runArg);
                        files = null;
                        var job = shApp.SubmitNewCopyOfMyselfAndWaitForStart(null, runArg);
                        jobs.Add(job);
                        // secVagabStarted stays true while jobs are out, which keeps timer1_Tick
                        // from closing the dialog.
                        secVagabStarted = true;
                        // At most four jobs run at once: with factor at 4 the walk waits, in
                        // 10-second slices, for any job's completion event, drops that job and
                        // decrements factor, then submits the next one on a later hand-over.
                        while (factor >= 4 && secVagabTrail == null)
                        {
                            // The event array is rebuilt on each pass because jobs shrinks as
                            // completions are seen.
                            ManualResetEvent[] resetEvents = jobs.Select(descriptor => descriptor.JobCompletedEvent).ToArray();
                            WaitHandle[] waitAny = resetEvents;
                            const int timeout = 10000;
                            // WaitAny returns the index of a signalled event, or WaitTimeout after
                            // 10 seconds, in which case the loop simply waits again.
                            int index = WaitHandle.WaitAny(waitAny, timeout);
                            if (index != WaitHandle.WaitTimeout)
                            {
                                var completedEvent = resetEvents[index];
                                // The descriptor that owns the signalled event is found by
                                // reference equality and removed from jobs.
                                var jobDescriptor = jobs.Find(descriptor => ReferenceEquals(descriptor.JobCompletedEvent, completedEvent));
                                jobs.Remove(jobDescriptor);
                                factor--;
                                Shapp.JobId id = jobDescriptor.JobId;
                            }
                        }

                        DirectoryInfo dd = new DirectoryInfo(Directory.GetCurrentDirectory());
                        FileInfo[] fileE = dd.GetFiles("exit_code*.txt");
                        int returnReason = -1;
                        string out_file = "";
                        string trace_file = "";
                        string path_file = "";
                        if (fileE.Count() > 0)
                        {
                            path_file = fileE[0].FullName;
                            string[] lines = File.ReadAllLines(fileE[0].FullName);
                            // Convert.ToInt32 throws FormatException if the first line is not a
                            // whole number.
                            returnReason = Convert.ToInt32(lines[0]);
                            out_file = lines[2];
                            if (lines.Length > 3)
                                trace_file = lines[3];
                        }
                        List<string> loadedAgents = null;
                        List<string> loadedServers = null;
                        // Reason 2 means the job found a witness: its trace becomes secVagabTrail,
                        // its files are deleted and all jobs are removed, which ends further
                        // waiting.
                        if (returnReason == 2)
                        {
                            string mess = "Unknown";
                            ReadWrite.loadPathFromXML(model_S, verifier, ref loadedAgents, ref loadedServers, 
                                ref secVagabTrail, ref mess, false, trace_file);
                            File.Delete(out_file);
                            File.Delete(path_file);
                            if (trace_file != "")
                                File.Delete(trace_file);
                            jobs.ForEach(descriptor => descriptor.HardRemove());
                            factor = 0;
                        }
                        else
                            if (returnReason == 0)
                            {
                                // Reason 0: remove the job's files; its slot was freed when it ended.
                                File.Delete(out_file);
                                File.Delete(path_file);
                                System.Threading.Thread.Sleep(500);
                            }

                        // A loaded trace is in path order. trail is built from its end, and the
                        // hand-over entry, saved with chAct -1, gets back the action whose
                        // successor equals the next configuration.
                        if (secVagabTrail != null)
                        {
                            trail = new List<Kripke.Configuration>();
                            for (int i = secVagabTrail.Count - 1; i >= 0; i--)
                            {
                                Kripke.Configuration tmpConf = secVagabTrail[i];
                                trail.Add(tmpConf);
                                if (i < secVagabTrail.Count - 1)
                                {
                                    int act = tmpConf.chAct;
                                    verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                                        ref verifier.configurations, ref verifier.toCheck);
                                    tmpConf.chAct = act;
                                    // chAct is -1 only at the hand-over point; the first action
                                    // whose newConf equals the next configuration is taken.
                                    if (tmpConf.chAct == -1)
                                    {
                                        for (int j = 0; j < tmpConf.actions.Count() && tmpConf.chAct == -1; j++)
                                            if (tmpConf.actions[j].newConf != null && tmpConf.actions[j].newConf.Equals(secVagabTrail[i + 1]))
                                                tmpConf.chAct = j;
                                    }
                                    Kripke.Configuration.ConfAction confAct = tmpConf.actions[tmpConf.chAct];
                                    confAct.newConf = secVagabTrail[i + 1];
                                }
                            }
                            // Scratch lists are replaced after the re-expansions, as after every
                            // Check_action in this walk.
                            verifier.toCheck = new List<Kripke.Configuration>();
                            verifier.configurations = new List<Kripke.Configuration>();
                            stopSecVagab = true;
                            secVagabStarted = false;
                            firstVagabStarted = false;
                            return;
                        }
                    }
                    else // not distributed
                    {
                        // Threaded mode: the configuration and the path before it are queued as
                        // clones under the queue's lock, and the queued copy gets chAct -1 so the
                        // second walk starts without a choice.
                        lock (secVagabQ)
                        {
                            secVagabQ.Add(ptr.Clone());
                            secVagabStartPaths.Add(new List<Kripke.Configuration>());
                            for (int i = 0; i < path.Count - 1; i++)
                                secVagabStartPaths[secVagabStartPaths.Count - 1].Add(path[i].Clone());
                            secVagabQ[secVagabQ.Count - 1].chAct = -1;
                        }
                        // One second thread at a time: it exits and clears secVagabStarted when
                        // the queue is empty, after which the next hand-over starts a new one.
                        if (!secVagabStarted)
                        {
                            secVagabStarted = true;
                            Thread th = new Thread(secondVagabondServ, 32000000);  // 32 Mb stack size
                            th.Start();
                        }

                        // Back-pressure: the first walk sleeps in 500 ms steps while more than 10
                        // starts wait or a waiting prefix is longer than 10000 configurations, and
                        // stops waiting once a witness exists or the stop button is pressed.
                        int secVagabQLength = 0;
                        int maxPathInSecVagabQ = 0;
                        do
                        {
                            lock (secVagabQ)
                            {
                                secVagabQLength = secVagabQ.Count;
                                if (secVagabStartPaths.Count == 0)
                                    maxPathInSecVagabQ = 0;
                                else
                                {
                                    foreach (List<Kripke.Configuration> path2 in secVagabStartPaths)
                                    {
                                        if (path2.Count > maxPathInSecVagabQ)
                                            maxPathInSecVagabQ = path2.Count;
                                    }
                                }
                            }
                            if (secVagabQLength > 10 || maxPathInSecVagabQ > 10000)
                                System.Threading.Thread.Sleep(500);
                        }
                        while ((secVagabQLength > 10 || maxPathInSecVagabQ > 10000) && secVagabTrail == null && !stopFisrtVagab);
                    }
                }

                // mediaRet becomes the path entry equal to the chosen successor; a non-null value
                // marks a cycle and causes a back-off instead of a move.
                Kripke.Configuration mediaRet = null;
                Kripke.Configuration p2Ptr = null;
                // ag is true only at a dead end that is not a witness; then there is nothing to
                // choose and the walk backs off.
                if (!ag)
                {
                    // Per-action weight parts. An action left at 0 in all four arrays cannot be
                    // drawn.
                    int[] qttyChoice = new int[ptr.actions.Count];
                    int[] serversOccupied = new int[ptr.actions.Count];
                    int[] agentsPresent = new int[ptr.actions.Count];
                    int[] instances = new int[ptr.actions.Count];
                    for (int i = 0; i < ptr.actions.Count; i++)
                        qttyChoice[i] = 0;
                    for (int i = 0; i < ptr.actions.Count; i++)
                        serversOccupied[i] = 0;
                    for (int i = 0; i < ptr.actions.Count; i++)
                        agentsPresent[i] = 0;
                    for (int i = 0; i < ptr.actions.Count; i++)
                        instances[i] = 0;

                    int sum = 0;
                    // Timed step: each action in turn sets minTime to the nearer of its two
                    // non-zero countdowns, message or server state. An action with both at 0 is
                    // enabled now, so minTime becomes 0 and the scan stops.
                    if (timed)
                    {
                        double minTime = double.MaxValue;
                        int iMinEl = -1;
                        // The scan stops as soon as minTime reaches 0.
                        for (int i = 0; i < ptr.actions.Count && minTime > 0; i++)
                        {
                            Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                            Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                            if (agTmp.toEnd == 0 && servTmp.toEnd == 0)
                                minTime = 0;
                            else 
                                if (agTmp.toEnd > 0 && (agTmp.toEnd <= servTmp.toEnd || servTmp.toEnd == 0))
                                {
                                    minTime = agTmp.toEnd;
                                    iMinEl = i;
                                }
                                else
                                    if (servTmp.toEnd > 0 && (servTmp.toEnd <= agTmp.toEnd || agTmp.toEnd == 0))
                                    {
                                        minTime = servTmp.toEnd;
                                        iMinEl = i;
                                    }
                        }
                        // Time shift: wasShift grows by minTime and every countdown drops by it,
                        // stopping at 0. Example: a message at 3 and a state at 5 with minTime 3
                        // become 0 and 2.
                        if (minTime > 0)
                        {
                            ptr.wasShift = ptr.wasShift + minTime;
                            for (int i = 0; i < ptr.messages.Count(); i++)
                                if (ptr.messages[i].toEnd >= minTime)
                                    ptr.messages[i].toEnd = ptr.messages[i].toEnd - minTime;
                                else
                                    ptr.messages[i].toEnd = 0;
                            // States use a strict test and messages an inclusive one; both end at
                            // 0 when the countdown equals minTime.
                            for (int i = 0; i < ptr.states.Count(); i++)
                                if (ptr.states[i].toEnd > minTime)
                                    ptr.states[i].toEnd = ptr.states[i].toEnd - minTime;
                                else
                                    ptr.states[i].toEnd = 0;

                        }
                    }

                    // Weights are needed only when the choice is random: more than one action with
                    // no previous choice, or more than two when prAct must be avoided.
                    if (prAct < 0 && ptr.actions.Count > 1 || prAct >= 0 && ptr.actions.Count > 2)
                    {
                        for (int i = 0; i < ptr.actions.Count; i++)
                        {
                            Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                            Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                            // Only actions enabled now, with both countdowns at 0, and other than
                            // prAct get weight; each is scored by expanding its successor.
                            if (i != prAct && agTmp.toEnd == 0 && servTmp.toEnd == 0)
                            {
                                qttyChoice[i] = 1;
                                // A successor equal to ptr is cloned, so the expansion works on a
                                // separate object from ptr.
                                Kripke.Configuration tmpConf = ptr.actions[i].newConf;
                                if (tmpConf.Equals(ptr))
                                    tmpConf = ptr.Clone();
                                verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                                    ref verifier.configurations, ref verifier.toCheck);
                                // Weight parts: servList.Count for each server inactive in the
                                // successor, the server count for each watched server inactive
                                // there, and the acting server's action count minus this action's
                                // uses, at least 0. Example: 3 servers with server 2 watched, a
                                // successor with servers 0 and 2 inactive, and a server with 4
                                // actions of which this one was used once give 1 + 2 + 3 + 3 = 9.
                                for (int j = 0; j < verifier.servers.Count; j++)
                                    if (!tmpConf.servAct[j])
                                        serversOccupied[i] += servList.Count;
                                foreach (int j in servList)
                                    if (!tmpConf.servAct[j])
                                        agentsPresent[i] += verifier.servers.Count;
                                instances[i] += verifier.servers[ptr.actions[i].servInd].actCount;
                                instances[i] -= ptr.actions[i].action.usedCount;
                                if (instances[i] < 0)
                                    instances[i] = 0;
                                // The successor's expansion is dropped again unless it is ptr
                                // itself; only the chosen successor is expanded for good later.
                                if (!tmpConf.Equals(ptr))
                                    tmpConf.actions = new List<Kripke.Configuration.ConfAction>();
                            }
                        }
                        // Reduction: if none of the configurations gathered in toCheck during
                        // these expansions is on the path, only actions of the server with the
                        // fewest actions here keep their full weight, and the rest keep only their
                        // instances part. Without reduction containPath starts true and this step
                        // is skipped.
                        bool containPath = !reduction;
                        for (int k = 0; k < verifier.toCheck.Count && !containPath; k++)
                        {
                            Kripke.Configuration checkConf = verifier.toCheck[k];
                            for (int n2 = path.Count - 1; n2 >= 0 && !containPath; n2--)
                                if (path[n2].Equals(checkConf))
                                    containPath = true;
                        }
                        if (!containPath)
                        {
                            // Example: server 0 with three actions here and server 1 with one
                            // gives minServ 1, so only server 1's action keeps its full weight.
                            int[] servActions = new int[verifier.servers.Count];
                            for (int j = 0; j < verifier.servers.Count; j++)
                                servActions[j] = 0;
                            foreach (Kripke.Configuration.ConfAction servAction in ptr.actions)
                                servActions[servAction.servInd]++;
                            int minActions = 0;
                            int minServ = -1;
                            // The smallest non-zero count wins; on a tie the lower server index is
                            // kept because the comparison is strict.
                            for (int j = 0; j < verifier.servers.Count; j++)
                                if (servActions[j] > 0 && (minActions == 0 || servActions[j] < minActions))
                                {
                                    minActions = servActions[j];
                                    minServ = j;
                                }
                            if (minServ >= 0)
                            {
                                for (int j = 0; j < ptr.actions.Count; j++)
                                    if (ptr.actions[j].servInd != minServ)
                                    {
                                        qttyChoice[j] = 0;
                                        serversOccupied[j] = 0;
                                        agentsPresent[j] = 0;
                                    }
                            }
                        }
                        // Each final weight is base 1 plus the three parts for enabled actions and
                        // just the kept parts otherwise; sum is their total.
                        for (int i = 0; i < qttyChoice.Length; i++)
                        {
                            qttyChoice[i] += serversOccupied[i] + agentsPresent[i] + instances[i];
                            sum += qttyChoice[i];
                        }
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                    }

                    // Choice: a single action is taken; with two actions and a previous choice the
                    // other one is taken. Otherwise a draw in [0, sum) selects the action whose
                    // range of the running total contains it. Example: weights 2, 0, 3 and draw 4
                    // select action 2.
                    if (ptr.actions.Count == 1)
                        ptr.chAct = 0;
                    else
                    {
                        if (prAct >= 0 && ptr.actions.Count == 2)
                            if (prAct == 0)
                                ptr.chAct = 1;
                            else
                                ptr.chAct = 0;
                        else
                        {
                            // With sum 0, Random.Next(0, 0) returns 0, no range contains it, and
                            // chAct keeps the value it had before.
                            int rndEl = rand.Next(0, sum);
                            int s = 0;
                            for (int i = 0; i < ptr.actions.Count; i++)
                            {
                                // The i != prAct test keeps the previous choice out; its weight is
                                // 0 anyway, since it was skipped above.
                                if (i != prAct && s <= rndEl && s + qttyChoice[i] > rndEl)
                                    ptr.chAct = i;
                                s += qttyChoice[i];
                            }
                        }
                    }

                    // Cycle check from the end of the path, so the most recent equal entry is
                    // found first.
                    p2Ptr = ptr.actions[ptr.chAct].newConf;
                    for (int n2 = path.Count - 1; n2 >= 0 && mediaRet == null; n2--)
                        if (path[n2].Equals(p2Ptr))
                            if (!timed)
                                mediaRet = path[n2];
                            else
                            {
                                // In timed mode an equal entry counts only if it, or a
                                // configuration reached from it through prevConfs, matches with
                                // EqualsTimed; p2Ptr.prevConfs is pointed at that entry.
                                p2Ptr.prevConfs = new List<Kripke.Configuration>();
                                p2Ptr.prevConfs.Add(path[n2]);
                                Kripke.Configuration tmpCh = path[n2];
                                while (tmpCh != null && mediaRet == null)
                                {
                                    if (tmpCh.EqualsTimed(p2Ptr))
                                        mediaRet = path[n2];
                                    if (tmpCh.prevConfs != null && tmpCh.prevConfs.Count > 0)
                                        tmpCh = tmpCh.prevConfs[0];
                                    else
                                        tmpCh = null;
                                }
                            }
                }

                // Back-off on a cycle or a non-witness dead end: the path is cut to arrived + 1
                // entries, arrived being 0 with toRoot or a random index below the last, and each
                // removal gives back one use of the action taken into the removed entry. Example:
                // 6 entries and arrived 2 mean three removals and 3 entries left.
                if (mediaRet != null || ag)
                {
                    int arrived = 0;
                    if (!toRoot)
                        arrived = rand.Next(0, path.Count - 1);
                    int count = path.Count;
                    for (int i = arrived + 1; i < count; i++)
                    {
                        path[path.Count - 2].actions[path[path.Count - 2].chAct].action.usedCount--;
                        path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                        path[path.Count - 1].prevConfs = null;
                        path.RemoveAt(path.Count - 1);
                    }
                    // The walk backs off further past entries with a single action, since
                    // re-entering one could only repeat the same step; arrived bounds how far it
                    // goes.
                    while (arrived > 0 && path[path.Count - 1].actions.Count == 1)
                    {
                        arrived--;
                        path[path.Count - 2].actions[path[path.Count - 2].chAct].action.usedCount--;
                        path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                        path[path.Count - 1].prevConfs = null;
                        path.RemoveAt(path.Count - 1);
                    }
                    // Untimed walks keep the new top's previous choice in prAct so it is not taken
                    // again at once; timed walks do not exclude it.
                    if (timed)
                        prAct = -1;
                    else
                        prAct = path[path.Count - 1].chAct;
                    ptr = path[path.Count - 1];
                    // actions is emptied before Check_action, so the new top is expanded afresh.
                    ptr.actions = new List<Kripke.Configuration.ConfAction>();
                    verifier.Check_action(ref ptr, ptr.level, ref verifier.maxLevel, ref verifier.maxStates,
                        ref verifier.configurations, ref verifier.toCheck);
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();
                }
                else
                {
                    // Forward step: the chosen successor is expanded before it is added to the
                    // path.
                    verifier.Check_action(ref p2Ptr, p2Ptr.level, ref verifier.maxLevel, ref verifier.maxStates,
                        ref verifier.configurations, ref verifier.toCheck);
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();

                    // Select next conf
                    if (timed)
                    {
                        // Countdowns are carried over from the current top; then the acting
                        // server's state and, if its message goes to a server, that message get
                        // new durations.
                        for (int j = 0; j < verifier.servers.Count; j++)
                            p2Ptr.states[j].toEnd = path[path.Count - 1].states[j].toEnd;
                        for (int j = 0; j < verifier.agents.Count; j++)
                            p2Ptr.messages[j].toEnd = path[path.Count - 1].messages[j].toEnd;
                        // Action duration: res from 0 to 10000 maps linearly onto [lowerTime,
                        // upperTime], and an open bound moves the end value one step inward.
                        // Example: bounds 2 and 6 with res 2500 give 3; with an open upper bound
                        // res 10000 becomes 9999, giving 5.9996.
                        double lowerTime = ptr.actions[ptr.chAct].action.lowerTime;
                        double upperTime = ptr.actions[ptr.chAct].action.upperTime;
                        double newToEnd = 0;
                        // With equal bounds, or upper below lower, the duration is lowerTime.
                        if (lowerTime < upperTime)
                        {
                            int res = rand.Next(0, 10001);
                            if (!ptr.actions[ptr.chAct].action.lowerTimeEQ && res == 0)
                                res = 1;
                            if (!ptr.actions[ptr.chAct].action.upperTimeEQ && res == 10000)
                                res = 9999;
                            if (res == 10000)
                                newToEnd = Convert.ToDouble(upperTime);
                            else
                                newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                        }
                        else
                            newToEnd = Convert.ToDouble(lowerTime);
                        p2Ptr.states[ptr.actions[ptr.chAct].servInd].toEnd = newToEnd;
                        // A message that has a target server also gets a channel delay on top of
                        // the action duration.
                        if (p2Ptr.messages[ptr.actions[ptr.chAct].agInd].serv != null)
                        {
                            p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd = newToEnd;
                            bool lowerBoundEQ = false;
                            bool upperBoundEQ = false;
                            // Channel bounds are looked up with the target server as "to" and the
                            // acting server as "from", each by variable name and instance number
                            // (0 for a whole variable). The order is: both indexes first, then
                            // from-index 0, then to-index 0, then both 0. With no entry at all,
                            // the delay is 0.
                            Model_S.ChannelToFrom channelBounds =
                                FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                    verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                            if (channelBounds != null)
                            {
                                lowerTime = channelBounds.lowerBound;
                                lowerBoundEQ = channelBounds.lowerBounfEQ;
                                upperTime = channelBounds.upperBound;
                                upperBoundEQ = channelBounds.upperBoundEQ;
                            }
                            else
                            {
                                channelBounds = FindChannelInList(
                                    verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                    verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name, 0);
                                if (channelBounds != null)
                                {
                                    lowerTime = channelBounds.lowerBound;
                                    lowerBoundEQ = channelBounds.lowerBounfEQ;
                                    upperTime = channelBounds.upperBound;
                                    upperBoundEQ = channelBounds.upperBoundEQ;
                                }
                                else
                                {
                                    channelBounds =
                                        FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                            0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                            verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                                    if (channelBounds != null)
                                    {
                                        lowerTime = channelBounds.lowerBound;
                                        lowerBoundEQ = channelBounds.lowerBounfEQ;
                                        upperTime = channelBounds.upperBound;
                                        upperBoundEQ = channelBounds.upperBoundEQ;
                                    }
                                    else
                                    {
                                        channelBounds =
                                            FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name, 0);
                                        if (channelBounds != null)
                                        {
                                            lowerTime = channelBounds.lowerBound;
                                            lowerBoundEQ = channelBounds.lowerBounfEQ;
                                            upperTime = channelBounds.upperBound;
                                            upperBoundEQ = channelBounds.upperBoundEQ;
                                        }
                                        else
                                        {
                                            lowerTime = 0;
                                            lowerBoundEQ = true;
                                            upperTime = 0;
                                            upperBoundEQ = true;
                                        }
                                    }
                                }
                            }
                            // The channel delay is drawn the same way and added. Example: an
                            // action duration of 3 and a channel draw of 1.5 leave the message at
                            // 4.5.
                            newToEnd = 0;
                            if (lowerTime < upperTime)
                            {
                                int res = rand.Next(0, 10001);
                                if (!lowerBoundEQ && res == 0)
                                    res = 1;
                                if (!upperBoundEQ && res == 10000)
                                    res = 9999;
                                if (res == 10000)
                                    newToEnd = Convert.ToDouble(upperTime);
                                else
                                    newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                            }
                            else
                                newToEnd = Convert.ToDouble(lowerTime);
                            p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd += newToEnd;
                        }
                    }

                    // The action taken from the top counts one more use, which lowers its
                    // instances part next time; the successor becomes the new top.
                    path[path.Count - 1].actions[path[path.Count - 1].chAct].action.usedCount++;
                    path.Add(p2Ptr);
                    prAct = -1;
                    ptr = path[path.Count - 1];
                }
            }

            // Distributed mode: the walk waits for every outstanding job, reading exit files as
            // they appear, before it assembles the result.
            if (Model_S.runDistributed)
            {
                while (factor > 0)
                {
                    ManualResetEvent[] resetEvents = jobs.Select(descriptor => descriptor.JobCompletedEvent).ToArray();
                    WaitHandle[] waitAny = resetEvents;
                    const int timeout = 10000;
                    int index = WaitHandle.WaitAny(waitAny, timeout);
                    if (index != WaitHandle.WaitTimeout)
                    {
                        var completedEvent = resetEvents[index];
                        var jobDescriptor = jobs.Find(descriptor => ReferenceEquals(descriptor.JobCompletedEvent, completedEvent));
                        jobs.Remove(jobDescriptor);
                        factor--;
                        Shapp.JobId id = jobDescriptor.JobId;
                    }

                    // Each pass reads at most one exit file, the first one listed, so several
                    // finished jobs take several passes.
                    DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory());
                    FileInfo[] fileE = d.GetFiles("exit_code*.txt");
                    int returnReason = -1;
                    string out_file = "";
                    string trace_file = "";
                    string path_file = "";
                    if (fileE.Count() > 0)
                    {
                        path_file = fileE[0].FullName;
                        string[] lines = File.ReadAllLines(fileE[0].FullName);
                        returnReason = Convert.ToInt32(lines[0]);
                        out_file = lines[2];
                        if (lines.Length > 3)
                            trace_file = lines[3];
                    }
                    List<string> loadedAgents = null;
                    List<string> loadedServers = null;
                    if (returnReason == 2)
                    {
                        string mess = "Unknown";
                        ReadWrite.loadPathFromXML(model_S, verifier, ref loadedAgents, ref loadedServers, 
                            ref secVagabTrail, ref mess, false, trace_file);
                        File.Delete(out_file);
                        File.Delete(path_file);
                        if (trace_file != "")
                            File.Delete(trace_file);
                        jobs.ForEach(descriptor => descriptor.HardRemove());
                        factor = 0;
                    }
                    else
                        if (returnReason == 0)
                        {
                            File.Delete(out_file);
                            File.Delete(path_file);
                            System.Threading.Thread.Sleep(500);
                        }
                }
                // No job runs any more, so the flag is cleared for timer1_Tick.
                secVagabStarted = false;

                // Same assembly as at hand-over time, with chAct -1 at the hand-over point mapped
                // back to the matching action.
                if (secVagabTrail != null)
                {
                    trail = new List<Kripke.Configuration>();
                    for (int i = secVagabTrail.Count - 1; i >= 0; i--)
                    {
                        Kripke.Configuration tmpConf = secVagabTrail[i];
                        trail.Add(tmpConf);
                        if (i < secVagabTrail.Count - 1)
                        {
                            int act = tmpConf.chAct;
                            verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                                ref verifier.configurations, ref verifier.toCheck);
                            tmpConf.chAct = act;
                            if (tmpConf.chAct == -1)
                            {
                                for (int j = 0; j < tmpConf.actions.Count() && tmpConf.chAct == -1; j++)
                                    if (tmpConf.actions[j].newConf != null && tmpConf.actions[j].newConf.Equals(secVagabTrail[i + 1]))
                                        tmpConf.chAct = j;
                            }
                            Kripke.Configuration.ConfAction confAct = tmpConf.actions[tmpConf.chAct];
                            confAct.newConf = secVagabTrail[i + 1];
                        }
                    }
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();
                }
            }
            else
            {
                // Threaded mode: wait for the second thread to drain the queue or stop, polling
                // every 200 ms.
                while (secVagabStarted && !stopFisrtVagab)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
            // The second walk's witness becomes trail, last configuration first, with each earlier
            // configuration re-expanded and linked through its saved choice.
            if (secVagabTrail == null)
                trail = null;
            else
            {
                trail = new List<Kripke.Configuration>();
                for (int i = secVagabTrail.Count - 1; i >= 0; i--)
                {
                    Kripke.Configuration tmpConf = secVagabTrail[i];
                    trail.Add(tmpConf);
                    if (i < secVagabTrail.Count - 1)
                    {
                        int act = tmpConf.chAct;
                        verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                            ref verifier.configurations, ref verifier.toCheck);
                        tmpConf.chAct = act;
                        Kripke.Configuration.ConfAction confAct = tmpConf.actions[tmpConf.chAct];
                        confAct.newConf = secVagabTrail[i + 1];
                    }
                }
                verifier.toCheck = new List<Kripke.Configuration>();
                verifier.configurations = new List<Kripke.Configuration>();
            }
            // Any second walk still running returns at its next step.
            stopSecVagab = true;
            firstVagabStarted = false;
        }

        /// <summary>
        /// Second walk for servers. It takes queued starts in order and walks from each one, with
        /// its own scratch lists, while no watched server is active. A dead end, or running out of
        /// steps while every watched server has a message waiting, is a witness: the queued prefix
        /// plus this walk's path, published as secVagabTrail. When a watched server becomes active
        /// the start is dropped and the next one taken; an empty queue clears secVagabStarted and
        /// ends the thread.
        /// </summary>
        private void secondVagabondServ()
        {
            while (true)
            {
                Kripke.Configuration tmpConf;
                lock (secVagabQ)
                {
                    // Dequeuing under the lock keeps secVagabQ and secVagabStartPaths aligned with
                    // the first walk's appends.
                    if (secVagabQ.Count == 0)
                    {
                        secVagabStarted = false;
                        break;
                    }
                    tmpConf = secVagabQ[0];
                    secVagabQ.RemoveAt(0);
                    secStartPath = secVagabStartPaths[0];
                    secVagabStartPaths.RemoveAt(0);
                    // A prefix can be far longer than the last limit, so limits keep doubling
                    // until one fits. Example: a prefix of 20 with limits 1 and 2 adds 4, 8, 16
                    // and 32 and counts in bucket 5.
                    if (Model_S.countDepth)
                    {
                        int n = -1;
                        if (stepsDepth2a.Count == 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(1);
                        }
                        for (int j = 0; j < partLimit2a.Count; j++)
                            if (secStartPath.Count <= partLimit2a[j])
                            {
                                n = j;
                                break;
                            }
                        while (n < 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(partLimit2a[partLimit2a.Count - 1] * 2);
                            if (secStartPath.Count <= partLimit2a[partLimit2a.Count - 1])
                                n = partLimit2a.Count - 1;
                        }
                        stepsDepth2a[n]++;
                    }

                }

                Random rand = new Random();
                Kripke.Configuration ptr = tmpConf;
                List<Kripke.Configuration> path = new List<Kripke.Configuration>();
                path.Add(tmpConf);
                // Local bounds and scratch lists: this thread never passes the verifier's own
                // fields to Check_action.
                int maxLevelTmp = 0;
                long maxStatesTmp = 0;
                List<Kripke.Configuration> toCheckTmp = new List<Kripke.Configuration>();
                List<Kripke.Configuration> configurationsTmp = new List<Kripke.Configuration>();

                verifier.Check_action(ref ptr, ptr.level, ref maxLevelTmp, ref maxStatesTmp,
                    ref configurationsTmp, ref toCheckTmp);
                toCheckTmp = new List<Kripke.Configuration>();
                configurationsTmp = new List<Kripke.Configuration>();

                // prAct has the same role as in the first walk.
                int prAct = -1;
                bool serverDeadlock = false;
                // Ends when a watched server was active at the last step or the budget is spent;
                // secll is shown by the timer.
                for (secll = 0; secll < maxSteps && !serverDeadlock; secll++)
                {
                    // Two histograms: 2r by this walk's path length, 2a by prefix plus path
                    // length.
                    if (Model_S.countDepth)
                    {
                        int n = -1;
                        if (stepsDepth2r.Count == 0)
                        {
                            stepsDepth2r.Add(0);
                            partLimit2r.Add(1);
                        }
                        for (int j = 0; j < partLimit2r.Count; j++)
                            if (path.Count <= partLimit2r[j])
                            {
                                n = j;
                                break;
                            }
                        if (n < 0)
                        {
                            stepsDepth2r.Add(0);
                            partLimit2r.Add(partLimit2r[partLimit2r.Count - 1] * 2);
                            n = partLimit2r.Count - 1;
                        }
                        stepsDepth2r[n]++;

                        n = -1;
                        if (stepsDepth2a.Count == 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(1);
                        }
                        for (int j = 0; j < partLimit2a.Count; j++)
                            if (path.Count + secStartPath.Count <= partLimit2a[j])
                                n = j;
                        if (n < 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(partLimit2a[partLimit2a.Count - 1] * 2);
                            n = partLimit2a.Count - 1;
                        }
                        stepsDepth2a[n]++;
                    }

                    vagab2Steps++;
                    vagab2Length = path.Count;
                    // Checked every step, so a stop from the first walk or the button ends this
                    // thread within one step.
                    if (stopSecVagab)
                    {
                        secVagabStarted = false;
                        return;
                    }
                    // Any dead end here is a witness: the prefix, then this path with ptr last.
                    if (ptr.actions.Count == 0)
                    {
                        for (int j = 0; j < path.Count - 1; j++)
                            secStartPath.Add(path[j]);
                        secStartPath.Add(ptr);
                        secVagabTrail = secStartPath;
                        secVagabStarted = false;
                        return;
                    }
                    // A watched server has become active, so the loop condition ends the walk from
                    // this start.
                    serverDeadlock = false;
                    foreach (int i in servList)
                        if (ptr.servAct[i])
                        {
                            serverDeadlock = true;
                        }
                    // Weights, time shift and choice follow the first walk, except for the weight
                    // parts described below.
                    if (!serverDeadlock)
                    {
                        int[] qttyChoice = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            qttyChoice[i] = 0;
                        int[] serversOccupied = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            serversOccupied[i] = 0;
                        int[] agentsPresent = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            agentsPresent[i] = 0;
                        int[] instances = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            instances[i] = 0;

                        int sum = 0;
                        // Time shift as in the first walk.
                        if (timed)
                        {
                            double minTime = double.MaxValue;
                            int iMinEl = -1;
                            for (int i = 0; i < ptr.actions.Count && minTime > 0; i++)
                            {
                                Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                                Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                                if (agTmp.toEnd == 0 && servTmp.toEnd == 0)
                                    minTime = 0;
                                else 
                                    if (agTmp.toEnd > 0 && (agTmp.toEnd <= servTmp.toEnd || servTmp.toEnd == 0))
                                    {
                                        minTime = agTmp.toEnd;
                                        iMinEl = i;
                                    }
                                    else 
                                        if (servTmp.toEnd > 0 && (servTmp.toEnd <= agTmp.toEnd || agTmp.toEnd == 0))
                                        {
                                            minTime = servTmp.toEnd;
                                            iMinEl = i;
                                        }
                            }
                            if (minTime > 0)
                            {
                                ptr.wasShift = ptr.wasShift + minTime;
                                for (int i = 0; i < ptr.messages.Count(); i++)
                                    if (ptr.messages[i].toEnd >= minTime)
                                        ptr.messages[i].toEnd = ptr.messages[i].toEnd - minTime;
                                    else
                                        ptr.messages[i].toEnd = 0;
                                for (int i = 0; i < ptr.states.Count(); i++)
                                    if (ptr.states[i].toEnd > minTime)
                                        ptr.states[i].toEnd = ptr.states[i].toEnd - minTime;
                                    else
                                        ptr.states[i].toEnd = 0;

                            }
                        }

                        // Weights again only when the choice is random.
                        if (prAct < 0 && ptr.actions.Count > 1 || prAct >= 0 && ptr.actions.Count > 2)
                        {
                            for (int i = 0; i < ptr.actions.Count; i++)
                            {
                                Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                                Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                                if (i != prAct && agTmp.toEnd == 0 && servTmp.toEnd == 0)
                                {
                                    qttyChoice[i] = 1;
                                    Kripke.Configuration tmpConf2 = ptr.actions[i].newConf;
                                    if (tmpConf2.Equals(ptr))
                                        tmpConf2 = ptr.Clone();
                                    verifier.Check_action(ref tmpConf2, tmpConf2.level, ref maxLevelTmp, ref maxStatesTmp,
                                        ref configurationsTmp, ref toCheckTmp);
                                    // Weight parts here reward activity: servList.Count for each
                                    // server active in the successor and the server count for each
                                    // watched server active there. Example: 3 servers with server
                                    // 2 watched and servers 0 and 1 active in the successor give 1
                                    // + 2 + 0 = 3.
                                    for (int j = 0; j < verifier.servers.Count; j++)
                                        if (tmpConf2.servAct[j])
                                            serversOccupied[i] += servList.Count;
                                    foreach (int j in servList)
                                        if (tmpConf2.servAct[j])
                                            agentsPresent[i] += verifier.servers.Count;
                                    instances[i] += verifier.servers[ptr.actions[i].servInd].actCount;
                                    instances[i] -= ptr.actions[i].action.usedCount;
                                    if (instances[i] < 0)
                                        instances[i] = 0;
                                    instances[i] = 0;
                                    if (!tmpConf2.Equals(ptr))
                                        tmpConf2.actions = new List<Kripke.Configuration.ConfAction>();
                                }
                            }
                            // Each final weight is base 1 plus the parts; disabled actions stay at
                            // 0.
                            for (int i = 0; i < qttyChoice.Length; i++)
                            {
                                qttyChoice[i] += serversOccupied[i] + agentsPresent[i] + instances[i];
                                sum += qttyChoice[i];
                            }
                            toCheckTmp = new List<Kripke.Configuration>();
                            configurationsTmp = new List<Kripke.Configuration>();
                        }

                        // Same choice rule as the first walk.
                        if (ptr.actions.Count == 1)
                            ptr.chAct = 0;
                        else
                        {
                            if (prAct >= 0 && ptr.actions.Count == 2)
                                if (prAct == 0)
                                    ptr.chAct = 1;
                                else
                                    ptr.chAct = 0;
                            else
                            {
                                int rndEl = rand.Next(0, sum);
                                int s = 0;
                                for (int i = 0; i < ptr.actions.Count; i++)
                                {
                                    if (i != prAct && s <= rndEl && s + qttyChoice[i] > rndEl)
                                        ptr.chAct = i;
                                    s += qttyChoice[i];
                                }
                            }
                        }

                        // Cycle check: from the end with the timed prevConfs chain, as in the
                        // first walk.
                        Kripke.Configuration p2Ptr = ptr.actions[ptr.chAct].newConf;
                        Kripke.Configuration mediaRet = null;
                        for (int n2 = path.Count - 1; n2 >= 0 && mediaRet == null; n2--)
                            if (path[n2].Equals(p2Ptr))
                                if (!timed)
                                    mediaRet = path[n2];
                                else
                                {
                                    p2Ptr.prevConfs = new List<Kripke.Configuration>();
                                    p2Ptr.prevConfs.Add(path[n2]);
                                    Kripke.Configuration tmpCh = path[n2];
                                    while (tmpCh != null && mediaRet == null)
                                    {
                                        if (tmpCh.EqualsTimed(p2Ptr))
                                            mediaRet = path[n2];
                                        if (tmpCh.prevConfs != null && tmpCh.prevConfs.Count > 0)
                                            tmpCh = tmpCh.prevConfs[0];
                                        else
                                            tmpCh = null;
                                    }
                                }
                        // A second scan from the start also catches equal entries that the timed
                        // chain did not accept, comparing each with EqualsTimed in timed mode.
                        for (int n2 = 0; n2 < path.Count && mediaRet == null; n2++)
                            if (!timed && path[n2].Equals(p2Ptr)  || timed && path[n2].EqualsTimed(p2Ptr))
                                mediaRet = path[n2];

                        // Back-off as in the first walk, without usedCount changes.
                        if (mediaRet != null)
                        {
                            int arrived = 0;
                            if (!toRoot)
                                arrived = rand.Next(0, path.Count - 1);
                            int count = path.Count;
                            for (int i = arrived + 1; i < count; i++)
                            {
                                path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                                path[path.Count - 1].prevConfs = null;
                                path.RemoveAt(path.Count - 1);
                            }
                            while (arrived > 0 && path[path.Count - 1].actions.Count == 1)
                            {
                                arrived--;
                                path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                                path[path.Count - 1].prevConfs = null;
                                path.RemoveAt(path.Count - 1);
                            }
                            // prAct is taken from the new top in timed mode too, unlike in the
                            // first walk.
                            prAct = path[path.Count - 1].chAct;
                            ptr = path[path.Count - 1];
                            ptr.actions = new List<Kripke.Configuration.ConfAction>();
                            verifier.Check_action(ref ptr, ptr.level, ref maxLevelTmp, ref maxStatesTmp,
                                ref configurationsTmp, ref toCheckTmp);
                            toCheckTmp = new List<Kripke.Configuration>();
                            configurationsTmp = new List<Kripke.Configuration>();
                        }
                        else
                        {
                            // The successor is expanded before the reduction step below thins its
                            // actions.
                            verifier.Check_action(ref p2Ptr, p2Ptr.level, ref maxLevelTmp, ref maxStatesTmp,
                                    ref configurationsTmp, ref toCheckTmp);
                            // Reduction thins the actions of the successor just expanded, before
                            // the walk chooses among them. It applies when there is more than one
                            // action and none of p2Ptr's successors is on the path. Pairs of
                            // actions that differ in both server and target server are thinned out. An action of an
                            // unwatched server gives way to one of a watched server; otherwise the
                            // later action of the pair is removed. After action k is removed, the
                            // inner scan restarts from index 0 for the action now in slot k.
                            bool containPath = false;
                            if (reduction && p2Ptr.actions.Count > 1)
                            {
                                for (int n2 = 0; n2 < path.Count && !containPath; n2++)
                                {
                                    for (int k = 0; k < p2Ptr.actions.Count && !containPath; k++)
                                    {
                                        if (p2Ptr.actions[k].newConf.Equals(path[n2]))
                                            containPath = true;
                                    }
                                }
                                if (!containPath)
                                {
                                    for (int k = 0; k < p2Ptr.actions.Count; k++)
                                    {
                                        for (int k2 = k + 1; k2 < p2Ptr.actions.Count; k2++)
                                            if (p2Ptr.actions[k].servInd != p2Ptr.actions[k2].servInd && p2Ptr.actions[k].newServInd != p2Ptr.actions[k2].newServInd)
                                            {
                                                // Example: action A of unwatched server 0 and action
                                                // B of watched server 1 with different target
                                                // servers: A is removed and B slides into slot k.
                                                if (!servList.Contains(p2Ptr.actions[k].servInd) && servList.Contains(p2Ptr.actions[k2].servInd))
                                                {
                                                    p2Ptr.actions.RemoveAt(k);
                                                    k2 = -1;
                                                    if (k >= p2Ptr.actions.Count)
                                                        break;
                                                }
                                                else
                                                {
                                                    p2Ptr.actions.RemoveAt(k2);
                                                    k2--;
                                                }
                                            }
                                    }
                                }
                            }
                            // Scratch lists are replaced only after the reduction step.
                            toCheckTmp = new List<Kripke.Configuration>();
                            configurationsTmp = new List<Kripke.Configuration>();

                            // Select next conf

                            if (timed)
                            {
                                // Timed bookkeeping as in the first walk: copied countdowns, the
                                // action duration, and a channel delay for a message sent to a
                                // server.
                                for (int j = 0; j < verifier.servers.Count; j++)
                                    p2Ptr.states[j].toEnd = path[path.Count - 1].states[j].toEnd;
                                for (int j = 0; j < verifier.agents.Count; j++)
                                    p2Ptr.messages[j].toEnd = path[path.Count - 1].messages[j].toEnd;
                                double lowerTime = ptr.actions[ptr.chAct].action.lowerTime;
                                double upperTime = ptr.actions[ptr.chAct].action.upperTime;
                                double newToEnd = 0;
                                if (lowerTime < upperTime)
                                {
                                    int res = rand.Next(0, 10001);
                                    if (!ptr.actions[ptr.chAct].action.lowerTimeEQ && res == 0)
                                        res = 1;
                                    if (!ptr.actions[ptr.chAct].action.upperTimeEQ && res == 10000)
                                        res = 9999;
                                    if (res == 10000)
                                        newToEnd = Convert.ToDouble(upperTime);
                                    else
                                        newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                                }
                                else
                                    newToEnd = Convert.ToDouble(lowerTime);
                                p2Ptr.states[ptr.actions[ptr.chAct].servInd].toEnd = newToEnd;
                                if (p2Ptr.messages[ptr.actions[ptr.chAct].agInd].serv != null)
                                {
                                    p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd = newToEnd;
                                    bool lowerBoundEQ = false;
                                    bool upperBoundEQ = false;
                                    Model_S.ChannelToFrom channelBounds =
                                        FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                            verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                            verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                            verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                                    if (channelBounds != null)
                                    {
                                        lowerTime = channelBounds.lowerBound;
                                        lowerBoundEQ = channelBounds.lowerBounfEQ;
                                        upperTime = channelBounds.upperBound;
                                        upperBoundEQ = channelBounds.upperBoundEQ;
                                    }
                                    else
                                    {
                                        channelBounds = FindChannelInList(
                                                verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                                verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name, 0);
                                        if (channelBounds != null)
                                        {
                                            lowerTime = channelBounds.lowerBound;
                                            lowerBoundEQ = channelBounds.lowerBounfEQ;
                                            upperTime = channelBounds.upperBound;
                                            upperBoundEQ = channelBounds.upperBoundEQ;
                                        }
                                        else
                                        {
                                            channelBounds =
                                                FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                    0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                                            if (channelBounds != null)
                                            {
                                                lowerTime = channelBounds.lowerBound;
                                                lowerBoundEQ = channelBounds.lowerBounfEQ;
                                                upperTime = channelBounds.upperBound;
                                                upperBoundEQ = channelBounds.upperBoundEQ;
                                            }
                                            else
                                            {
                                                channelBounds =
                                                    FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                        0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                                        0);
                                                if (channelBounds != null)
                                                {
                                                    lowerTime = channelBounds.lowerBound;
                                                    lowerBoundEQ = channelBounds.lowerBounfEQ;
                                                    upperTime = channelBounds.upperBound;
                                                    upperBoundEQ = channelBounds.upperBoundEQ;
                                                }
                                                else
                                                {
                                                    lowerTime = 0;
                                                    lowerBoundEQ = true;
                                                    upperTime = 0;
                                                    upperBoundEQ = true;
                                                }
                                            }
                                        }
                                    }
                                    newToEnd = 0;
                                    if (lowerTime < upperTime)
                                    {
                                        int res = rand.Next(0, 10001);
                                        if (!lowerBoundEQ && res == 0)
                                            res = 1;
                                        if (!upperBoundEQ && res == 10000)
                                            res = 9999;
                                        if (res == 10000)
                                            newToEnd = Convert.ToDouble(upperTime);
                                        else
                                            newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                                    }
                                    else
                                        newToEnd = Convert.ToDouble(lowerTime);
                                    p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd += newToEnd;
                                }
                            }


                            // The successor becomes the new top; this walk keeps no usedCount.
                            path.Add(p2Ptr);
                            prAct = -1;
                            ptr = path[path.Count - 1];
                        }
                    }
                }
                // The steps ran out while no watched server became active; the walk so far is
                // published if each watched server has a message addressed to it, otherwise the
                // next start is taken.
                if (!serverDeadlock)
                {
                    bool servWithoutMessage = false;
                    foreach (int j in servList)
                    {
                        bool hasMessage = false;
                        foreach (Kripke.Configuration.Message mess in ptr.messages)
                            if (mess.serv != null && mess.serv.name == verifier.servers[j].name)
                                hasMessage = true;
                        if (!hasMessage)
                            servWithoutMessage = true;
                    }
                    if (!servWithoutMessage)                                 // terminate in non-terminate path
                    {
                        for (int j = 0; j < path.Count; j++)
                            secStartPath.Add(path[j]);
                        if (!ptr.Equals(path[path.Count - 1]))
                            secStartPath.Add(ptr);
                        secVagabTrail = secStartPath;
                        secVagabStarted = false;
                        // The break leaves the queue loop and ends the thread with the witness;
                        // secVagabStarted is already false.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Agent deadlock or possible termination search, chosen by find_ag_deadlock. It mirrors
        /// servDeadlock with agents: it counts actions per agent, walks from the initial
        /// configuration, hands each configuration where no watched agent is active to
        /// secondVagabondAg on a thread, and checks dead ends itself. It has no distributed mode.
        /// </summary>
        private void agDeadlock()
        {
            // The histograms are recreated as in servDeadlock.
            if (Model_S.countDepth)
            {
                stepsDepth1 = new List<long>();
                partLimit1 = new List<long>();

                stepsDepth2r = new List<long>();
                partLimit2r = new List<long>();

                stepsDepth2a = new List<long>();
                partLimit2a = new List<long>();
            }

            agList = new List<int>();
            double stat = 1;
            foreach (Kripke.Kripke_agent agent in verifier.agents)
                agent.actCount = 0;
            // actCount per agent counts the global actions whose agent variable, with its
            // bracketed index if any, names that agent.
            foreach (Model_S.Action action in model_S.globalActions)
            {
                string agentStr = action.agentVarNotParam;
                if (action.agentVarNotParamInd != "")
                    agentStr = agentStr + "[" + action.agentVarNotParamInd + "]";
                foreach (Kripke.Kripke_agent agent in verifier.agents)
                    if (agent.name == agentStr)
                        agent.actCount++;
                // usedCount restarts at zero so the uses rule in the weights below starts from an
                // empty path.
                action.usedCount = 0;
            }
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                if (names.Contains(verifier.agents[i].name))
                    agList.Add(i);
                stat *= verifier.agents[i].actCount;
            }
            // No watched agent: return with no trail. The flags are cleared so the window can close.
            if (agList.Count == 0)
            {
                trail = null;
                stopSecVagab = true;
                firstVagabStarted = false;
                return;
            }

            // Same budget formula as servDeadlock, with stat the product of the agents' action
            // counts; every agent needs at least one action.
            maxSteps = Convert.ToInt32(model_S.globalActions.Count
                * Math.Ceiling(Math.Log(stat, 2)) * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.servers.Count), 2), 2))
                * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.agents.Count), 2), 2)) * Convert.ToDouble(factorD));

            // Hand-over state is reset; the second thread starts at the first hand-over.
            secStartPath = new List<Kripke.Configuration>();
            secVagabTrail = null;

            secVagabQ = new List<Kripke.Configuration>();
            secVagabStartPaths = new List<List<Kripke.Configuration>>();
            secVagabStarted = false;

            Random rand = new Random();
            Kripke.Configuration ptr = verifier.iniConf.Clone();
            List<Kripke.Configuration> path = new List<Kripke.Configuration>();
            path.Add(ptr);
            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            bool ag = false;

            vagab1Steps = 0;
            vagab2Steps = 0;

            // The initial configuration is expanded and the scratch lists replaced, as in
            // servDeadlock.
            verifier.Check_action(ref ptr, ptr.level, ref verifier.maxLevel, 
                                  ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            // prAct has the same role as in servDeadlock.
            int prAct = -1;
            for (firstll = 0; firstll < maxSteps && !stopFisrtVagab; firstll++)
            {                
                // Histogram step as in servDeadlock.
                if (Model_S.countDepth)
                {
                    int n = -1;
                    if (stepsDepth1.Count == 0)
                    {
                        stepsDepth1.Add(0);
                        partLimit1.Add(1);
                    }
                    for (int j = 0; j < partLimit1.Count; j++)
                        if (path.Count <= partLimit1[j])
                        {
                            n = j;
                            break;
                        }
                    if (n < 0) 
                    {
                        stepsDepth1.Add(0);
                        partLimit1.Add(partLimit1[partLimit1.Count - 1] * 2);
                        n = partLimit1.Count - 1;
                    }
                    stepsDepth1[n]++;
                }                

                vagab1Steps++;
                vagab1Length = path.Count;

                // A finished second walk with a witness ends the loop; the trail is built after
                // it.
                if (!secVagabStarted && secVagabTrail != null)
                {
                    // Ended in 2nd vagabond
                    break;
                }

                ag = false;
                // At a dead end ag starts true and becomes false if any watched agent is active.
                // find_ag_deadlock1 holds when no watched agent is active or terminated,
                // find_ag_deadlock2 when every watched agent is terminated and none is active.
                if (ptr.actions.Count == 0)
                {
                    ag = true;
                    bool find_ag_deadlock1 = true;
                    bool find_ag_deadlock2 = true;
                    foreach (int j in agList)
                    {
                        if (ptr.agAct[j])
                            ag = false;
                        if (ptr.agAct[j] || ptr.agTerm[j])
                            find_ag_deadlock1 = false;
                        if (ptr.agAct[j] || !ptr.agTerm[j])
                            find_ag_deadlock2 = false;
                    }
                    // The deadlock check uses the first flag and the possible termination check
                    // the second; a match makes this dead end the witness.
                    if (find_ag_deadlock && find_ag_deadlock1 || !find_ag_deadlock && find_ag_deadlock2)
                    {
                        stopSecVagab = true;
                        // Same trail construction as the dead-end witness in servDeadlock.
                        trail = new List<Kripke.Configuration>();
                        for (int i = path.Count - 1; i >= 0; i--)
                        {
                            Kripke.Configuration c = path[i];
                            trail.Add(c);
                            if (i < path.Count - 1)
                            {
                                int act = c.chAct;
                                verifier.Check_action(ref c, c.level, ref verifier.maxLevel, ref verifier.maxStates,
                                    ref verifier.configurations, ref verifier.toCheck);
                                c.chAct = act;
                                Kripke.Configuration.ConfAction confAct = c.actions[c.chAct];
                                confAct.newConf = path[i + 1];
                            }
                        }
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                        firstVagabStarted = false;
                        return;
                    }
                }

                // No watched agent active: hand-over to the second walk, queued and throttled as
                // in servDeadlock.
                bool agentDeadlock = false;
                foreach (int j in agList)
                    if (ptr.agAct[j])
                        agentDeadlock = true;
                if (!agentDeadlock)
                {
                    lock (secVagabQ)
                    {
                        secVagabQ.Add(ptr.Clone());
                        secVagabStartPaths.Add(new List<Kripke.Configuration>());
                        for (int i = 0; i < path.Count - 1; i++)
                            secVagabStartPaths[secVagabStartPaths.Count - 1].Add(path[i].Clone());
                        secVagabQ[secVagabQ.Count - 1].chAct = -1;
                    }
                    // One second thread at a time, started again after it drains the queue.
                    if (!secVagabStarted)
                    {
                        secVagabStarted = true;
                        Thread th = new Thread(secondVagabondAg, 32000000);     // 32 Mb stack size
                        th.Start();
                    }

                    int secVagabQLength = 0;
                    int maxPathInSecVagabQ = 0;
                    // Same back-pressure as in servDeadlock: sleep while more than 10 starts wait
                    // or a prefix exceeds 10000 configurations.
                    do
                    {
                        lock (secVagabQ)
                        {
                            secVagabQLength = secVagabQ.Count;
                            if (secVagabStartPaths.Count == 0)
                                maxPathInSecVagabQ = 0;
                            else
                            {
                                foreach (List<Kripke.Configuration> path2 in secVagabStartPaths)
                                {
                                    if (path2.Count > maxPathInSecVagabQ)
                                        maxPathInSecVagabQ = path2.Count;
                                }
                            }
                        }
                        if (secVagabQLength > 10 || maxPathInSecVagabQ > 10000)
                            System.Threading.Thread.Sleep(500);
                    }
                    while ((secVagabQLength > 10 || maxPathInSecVagabQ > 10000) && secVagabTrail == null && !stopFisrtVagab);


                }

                Kripke.Configuration mediaRet = null;
                Kripke.Configuration p2Ptr = null;
                // With ag true there is nothing to choose and the walk backs off below.
                if (!ag)
                {
                    int[] qttyChoice = new int[ptr.actions.Count];
                    int[] serversReacting = new int[ptr.actions.Count];
                    int[] agentsReacting = new int[ptr.actions.Count];
                    int[] instances = new int[ptr.actions.Count];
                    for (int i = 0; i < ptr.actions.Count; i++)
                        qttyChoice[i] = 0;
                    for (int i = 0; i < ptr.actions.Count; i++)
                        serversReacting[i] = 0;
                    for (int i = 0; i < ptr.actions.Count; i++)
                        agentsReacting[i] = 0;
                    for (int i = 0; i < ptr.actions.Count; i++)
                        instances[i] = 0;

                    int sum = 0;
                    // Time shift as in servDeadlock.
                    if (timed)
                    {
                        double minTime = double.MaxValue;
                        int iMinEl = -1;
                        for (int i = 0; i < ptr.actions.Count && minTime > 0; i++)
                        {
                            Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                            Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                            if (agTmp.toEnd == 0 && servTmp.toEnd == 0)
                                minTime = 0;
                            else 
                                if (agTmp.toEnd > 0 && (agTmp.toEnd <= servTmp.toEnd || servTmp.toEnd == 0))
                                {
                                    minTime = agTmp.toEnd;
                                    iMinEl = i;
                                }
                                else 
                                    if (servTmp.toEnd > 0 && (servTmp.toEnd <= agTmp.toEnd || agTmp.toEnd == 0))
                                    {
                                        minTime = servTmp.toEnd;
                                        iMinEl = i;
                                    }
                        }
                        if (minTime > 0)
                        {
                            ptr.wasShift = ptr.wasShift + minTime;
                            for (int i = 0; i < ptr.messages.Count(); i++)
                                if (ptr.messages[i].toEnd >= minTime)
                                    ptr.messages[i].toEnd = ptr.messages[i].toEnd - minTime;
                                else
                                    ptr.messages[i].toEnd = 0;
                            for (int i = 0; i < ptr.states.Count(); i++)
                                if (ptr.states[i].toEnd > minTime)
                                    ptr.states[i].toEnd = ptr.states[i].toEnd - minTime;
                                else
                                    ptr.states[i].toEnd = 0;

                        }
                    }

                    // Weights only when the choice is random.
                    if (prAct < 0 && ptr.actions.Count > 1 || prAct >= 0 && ptr.actions.Count > 2)
                    {
                        for (int i = 0; i < ptr.actions.Count; i++)
                        {
                            Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                            Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                            // Only actions enabled now and other than prAct get weight.
                            if (i != prAct && agTmp.toEnd == 0 && servTmp.toEnd == 0)
                            {
                                qttyChoice[i] = 1;
                                Kripke.Configuration tmpConf = ptr.actions[i].newConf;
                                if (tmpConf.Equals(ptr))
                                    tmpConf = ptr.Clone();
                                verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                                    ref verifier.configurations, ref verifier.toCheck);
                                // Weight parts: agList.Count for each agent inactive in the
                                // successor and the agent count for each watched agent inactive
                                // there.
                                for (int j = 0; j < verifier.agents.Count; j++)
                                    if (!tmpConf.agAct[j])
                                        agentsReacting[i] += agList.Count;
                                foreach (int j in agList)
                                    if (!tmpConf.agAct[j])
                                        serversReacting[i] += verifier.agents.Count;
                                // An action taken before on this path has its two parts replaced
                                // by their sum divided by usedCount + 1, or by 0 if that sum is 0;
                                // an unused action gets 1 extra. Example: 4 agents, 2 watched, 3
                                // inactive with 1 watched: parts 6 and 4; used once gives 10 / 2 =
                                // 5 and weight 6, unused gives 1 + 6 + 4 + 1 = 12.
                                if (ptr.actions[i].action.usedCount > 0)
                                    if (agentsReacting[i] + serversReacting[i] > 0)
                                    {
                                        instances[i] = (agentsReacting[i] + serversReacting[i]) / (ptr.actions[i].action.usedCount + 1);
                                        agentsReacting[i] = 0;
                                        serversReacting[i] = 0;
                                    }
                                    else
                                        instances[i] = 0;
                                else
                                    instances[i] = 1;
                                // The successor's expansion is dropped again unless it is ptr
                                // itself.
                                if (!tmpConf.Equals(ptr))
                                    tmpConf.actions = new List<Kripke.Configuration.ConfAction>();
                            }
                        }
                        for (int i = 0; i < qttyChoice.Length; i++)
                        {
                            qttyChoice[i] += serversReacting[i] + agentsReacting[i] + instances[i];
                            sum += qttyChoice[i];
                        }
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                    }

                    // Same choice rule as servDeadlock.
                    if (ptr.actions.Count == 1)
                        ptr.chAct = 0;
                    else
                    {
                        if (prAct >= 0 && ptr.actions.Count == 2)
                            if (prAct == 0)
                                ptr.chAct = 1;
                            else
                                ptr.chAct = 0;
                        else
                        {
                            int rndEl = rand.Next(0, sum);
                            int s = 0;
                            for (int i = 0; i < ptr.actions.Count; i++)
                            {
                                if (i != prAct && s <= rndEl && s + qttyChoice[i] > rndEl)
                                    ptr.chAct = i;
                                s += qttyChoice[i];
                            }
                        }
                    }

                    // The cycle check scans from the start, with EqualsTimed in timed mode.
                    p2Ptr = ptr.actions[ptr.chAct].newConf;
                    for (int n2 = 0; n2 < path.Count && mediaRet == null; n2++)
                        if (!timed && path[n2].Equals(p2Ptr) || timed && path[n2].EqualsTimed(p2Ptr))
                            mediaRet = path[n2];
                }

                // The single | evaluates both operands; with two bools the result is the same as
                // with ||.
                if (mediaRet != null | ag)
                {
                    // Back-off as in servDeadlock, giving back one use of each removed step's
                    // action.
                    int arrived = 0;
                    if (!toRoot)
                        arrived = rand.Next(0, path.Count - 1);
                    int count = path.Count; 
                    for (int i = arrived + 1; i < count; i++)
                    {
                        path[path.Count - 2].actions[path[path.Count - 2].chAct].action.usedCount--;
                        path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                        path[path.Count - 1].prevConfs = null;
                        path.RemoveAt(path.Count - 1);
                    }
                    while (arrived > 0 && path[path.Count - 1].actions.Count == 1)
                    {
                        arrived--;
                        path[path.Count - 2].actions[path[path.Count - 2].chAct].action.usedCount--;
                        path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                        path[path.Count - 1].prevConfs = null;
                        path.RemoveAt(path.Count - 1);
                    }
                    // Untimed walks exclude the new top's previous choice next time; timed walks
                    // do not.
                    if (timed)
                        prAct = -1;
                    else
                        prAct = path[path.Count - 1].chAct;
                    ptr = path[path.Count - 1];
                    ptr.actions = new List<Kripke.Configuration.ConfAction>();
                    verifier.Check_action(ref ptr, ptr.level, ref verifier.maxLevel, ref verifier.maxStates,
                        ref verifier.configurations, ref verifier.toCheck);
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();
                }
                else
                {
                    // Forward step: the successor is expanded before the reduction step.
                    verifier.Check_action(ref p2Ptr, p2Ptr.level, ref verifier.maxLevel, ref verifier.maxStates,
                        ref verifier.configurations, ref verifier.toCheck);

                    // Reduction as in secondVagabondServ, except that timed walks compare with
                    // EqualsTimed and priority goes to actions of watched agents.
                    if (reduction && p2Ptr.actions.Count > 1)
                    {
                        bool containPath = false;
                        for (int n2 = 0; n2 < path.Count && !containPath; n2++)
                        {
                            for (int k = 0; k < p2Ptr.actions.Count && !containPath; k++)
                            {
                                if (!timed && p2Ptr.actions[k].newConf.Equals(path[n2])
                                        || timed && p2Ptr.actions[k].newConf.EqualsTimed(path[n2]))
                                    containPath = true;
                            }
                        }
                        if (!containPath)
                        {
                            for (int k = 0; k < p2Ptr.actions.Count; k++)
                            {
                                for (int k2 = k + 1; k2 < p2Ptr.actions.Count; k2++)
                                    if (p2Ptr.actions[k].servInd != p2Ptr.actions[k2].servInd && p2Ptr.actions[k].newServInd != p2Ptr.actions[k2].newServInd)
                                    {
                                        if (!agList.Contains(p2Ptr.actions[k].agInd) && agList.Contains(p2Ptr.actions[k2].agInd))
                                        {
                                            p2Ptr.actions.RemoveAt(k);
                                            k2 = -1;
                                            if (k >= p2Ptr.actions.Count)
                                                break;
                                        }
                                        else
                                        {
                                            p2Ptr.actions.RemoveAt(k2);
                                            k2--;
                                        }
                                    }
                            }
                        }
                    }
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();
                    
                    // Select next conf

                    if (timed)
                    {
                        // Timed bookkeeping as in servDeadlock.
                        for (int j = 0; j < verifier.servers.Count; j++)
                            p2Ptr.states[j].toEnd = path[path.Count - 1].states[j].toEnd;
                        for (int j = 0; j < verifier.agents.Count; j++)
                            p2Ptr.messages[j].toEnd = path[path.Count - 1].messages[j].toEnd;
                        double lowerTime = ptr.actions[ptr.chAct].action.lowerTime;
                        double upperTime = ptr.actions[ptr.chAct].action.upperTime;
                        double newToEnd = 0;
                        if (lowerTime < upperTime)
                        {
                            int res = rand.Next(0, 10001);
                            if (!ptr.actions[ptr.chAct].action.lowerTimeEQ && res == 0)
                                res = 1;
                            if (!ptr.actions[ptr.chAct].action.upperTimeEQ && res == 10000)
                                res = 9999;
                            if (res == 10000)
                                newToEnd = Convert.ToDouble(upperTime);
                            else
                                newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                        }
                        else
                            newToEnd = Convert.ToDouble(lowerTime);
                        p2Ptr.states[ptr.actions[ptr.chAct].servInd].toEnd = newToEnd;
                        if (p2Ptr.messages[ptr.actions[ptr.chAct].agInd].serv != null)
                        {
                            p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd = newToEnd;
                            bool lowerBoundEQ = false;
                            bool upperBoundEQ = false;
                            Model_S.ChannelToFrom channelBounds =
                                FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                    verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                            if (channelBounds != null)
                            {
                                lowerTime = channelBounds.lowerBound;
                                lowerBoundEQ = channelBounds.lowerBounfEQ;
                                upperTime = channelBounds.upperBound;
                                upperBoundEQ = channelBounds.upperBoundEQ;
                            }
                            else
                            {
                                channelBounds = FindChannelInList(
                                    verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                    verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name, 0);
                                if (channelBounds != null)
                                {
                                    lowerTime = channelBounds.lowerBound;
                                    lowerBoundEQ = channelBounds.lowerBounfEQ;
                                    upperTime = channelBounds.upperBound;
                                    upperBoundEQ = channelBounds.upperBoundEQ;
                                }
                                else
                                {
                                    channelBounds =
                                        FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                            0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                            verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                                    if (channelBounds != null)
                                    {
                                        lowerTime = channelBounds.lowerBound;
                                        lowerBoundEQ = channelBounds.lowerBounfEQ;
                                        upperTime = channelBounds.upperBound;
                                        upperBoundEQ = channelBounds.upperBoundEQ;
                                    }
                                    else
                                    {
                                        channelBounds =
                                            FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name, 0);
                                        if (channelBounds != null)
                                        {
                                            lowerTime = channelBounds.lowerBound;
                                            lowerBoundEQ = channelBounds.lowerBounfEQ;
                                            upperTime = channelBounds.upperBound;
                                            upperBoundEQ = channelBounds.upperBoundEQ;
                                        }
                                        else
                                        {
                                            lowerTime = 0;
                                            lowerBoundEQ = true;
                                            upperTime = 0;
                                            upperBoundEQ = true;
                                        }
                                    }
                                }
                            }
                            newToEnd = 0;
                            if (lowerTime < upperTime)
                            {
                                int res = rand.Next(0, 10001);
                                if (!lowerBoundEQ && res == 0)
                                    res = 1;
                                if (!upperBoundEQ && res == 10000)
                                    res = 9999;
                                if (res == 10000)
                                    newToEnd = Convert.ToDouble(upperTime);
                                else
                                    newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                            }
                            else
                                newToEnd = Convert.ToDouble(lowerTime);
                            p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd += newToEnd;
                        }
                    }

                    // The action taken counts one more use, which lowers its weight through the
                    // uses rule next time.
                    path[path.Count - 1].actions[path[path.Count - 1].chAct].action.usedCount++;
                    path.Add(p2Ptr);
                    prAct = -1;
                    ptr = path[path.Count - 1];
                }
            }
            // Wait for the second thread to drain the queue or stop.
            while (secVagabStarted && !stopFisrtVagab)
            {
                System.Threading.Thread.Sleep(200);
            }
            // The second walk's witness becomes trail, last configuration first.
            if (secVagabTrail == null)
                trail = null;
            else
            {
                trail = new List<Kripke.Configuration>();
                for (int i = secVagabTrail.Count - 1; i >= 0; i--)
                {
                    Kripke.Configuration tmpConf = secVagabTrail[i];
                    trail.Add(tmpConf);
                    if (i < secVagabTrail.Count - 1)
                    {
                        int act = tmpConf.chAct;
                        verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                            ref verifier.configurations, ref verifier.toCheck);
                        tmpConf.chAct = act;
                        Kripke.Configuration.ConfAction confAct = tmpConf.actions[tmpConf.chAct];
                        confAct.newConf = secVagabTrail[i + 1];
                    }
                }
                verifier.toCheck = new List<Kripke.Configuration>();
                verifier.configurations = new List<Kripke.Configuration>();
            }
            // Any second walk still running returns at its next step.
            stopSecVagab = true;
            firstVagabStarted = false;
        }

        /// <summary>
        /// Second walk for agents. From each queued start it walks while no watched agent is active
        /// or terminated. A dead end where some watched agent is not terminated, or, in possible
        /// termination mode, a state where every watched agent is terminated, is published with the
        /// prefix as secVagabTrail. A start is dropped when a watched agent becomes active or
        /// terminated; if the steps run out first, the walk so far is published and the thread
        /// ends.
        /// </summary>
        private void secondVagabondAg()
        {
            while (true)
            {
                Kripke.Configuration tmpConf;
                // Dequeuing under the lock, as in secondVagabondServ.
                lock (secVagabQ)
                {
                    if (secVagabQ.Count == 0)
                    {
                        secVagabStarted = false;
                        break;
                    }
                    tmpConf = secVagabQ[0];
                    secVagabQ.RemoveAt(0);
                    secStartPath = secVagabStartPaths[0];
                    secVagabStartPaths.RemoveAt(0);
                    // Prefix histogram with repeated doubling, as in secondVagabondServ.
                    if (Model_S.countDepth)
                    {
                        int n = -1;
                        if (stepsDepth2a.Count == 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(1);
                        }
                        for (int j = 0; j < partLimit2a.Count; j++)
                            if (secStartPath.Count <= partLimit2a[j])
                            {
                                n = j;
                                break;
                            }
                        while (n < 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(partLimit2a[partLimit2a.Count - 1] * 2);
                            if (secStartPath.Count <= partLimit2a[partLimit2a.Count - 1])
                                n = partLimit2a.Count - 1;
                        }
                        stepsDepth2a[n]++;
                    }

                }

                Random rand = new Random();
                Kripke.Configuration ptr = tmpConf;
                List<Kripke.Configuration> path = new List<Kripke.Configuration>();
                path.Add(tmpConf);
                // Local bounds and scratch lists: this thread never passes the verifier's own
                // fields to Check_action.
                int maxLevelTmp = 0;
                long maxStatesTmp = 0;
                List<Kripke.Configuration> toCheckTmp = new List<Kripke.Configuration>();
                List<Kripke.Configuration> configurationsTmp = new List<Kripke.Configuration>();
                ptr.actions = new List<Kripke.Configuration.ConfAction>();      // if reduction is currently on the stack
                verifier.Check_action(ref ptr, ptr.level, ref maxLevelTmp, ref maxStatesTmp,
                    ref configurationsTmp, ref toCheckTmp);
                toCheckTmp = new List<Kripke.Configuration>();
                configurationsTmp = new List<Kripke.Configuration>();

                // prAct has the same role as in the first walk.
                int prAct = -1;
                bool agentTerminate = false;
                // agentTerminate ends the walk from this start once any watched agent is active or
                // terminated.
                for (secll = 0; secll < maxSteps && !agentTerminate; secll++)
                {
                    // Two histograms, as in secondVagabondServ.
                    if (Model_S.countDepth)
                    {
                        int n = -1;
                        if (stepsDepth2r.Count == 0)
                        {
                            stepsDepth2r.Add(0);
                            partLimit2r.Add(1);
                        }
                        for (int j = 0; j < partLimit2r.Count; j++)
                            if (path.Count <= partLimit2r[j])
                            {
                                n = j;
                                break;
                            }
                        if (n < 0)
                        {
                            stepsDepth2r.Add(0);
                            partLimit2r.Add(partLimit2r[partLimit2r.Count - 1] * 2);
                            n = partLimit2r.Count - 1;
                        }
                        stepsDepth2r[n]++;

                        n = -1;
                        if (stepsDepth2a.Count == 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(1);
                        }
                        for (int j = 0; j < partLimit2a.Count; j++)
                            if (path.Count + secStartPath.Count <= partLimit2a[j])
                                n = j;
                        if (n < 0)
                        {
                            stepsDepth2a.Add(0);
                            partLimit2a.Add(partLimit2a[partLimit2a.Count - 1] * 2);
                            n = partLimit2a.Count - 1;
                        }
                        stepsDepth2a[n]++;
                    }

                    // secll and vagab2Length are shown by timer1_Tick.
                    vagab2Steps++;
                    vagab2Length = path.Count;
                    // Checked every step, so a stop from the first walk or the button ends this
                    // thread within one step.
                    if (stopSecVagab)
                    {
                        secVagabStarted = false;
                        return;
                    }
                    // Possible termination: every watched agent terminated is the witness, and the
                    // prefix plus this path without its last entry is published.
                    if (!find_ag_deadlock)
                    {
                        bool terminated = true;
                        foreach (int i in agList)
                            if (!ptr.agTerm[i])
                                terminated = false;
                        if (terminated)
                        {
                            for (int j = 0; j < path.Count - 1; j++)
                                secStartPath.Add(path[j]);
                            secVagabTrail = secStartPath;
                            secVagabStarted = false;
                            return;
                        }
                    }
                    // A dead end where some watched agent is not terminated is a witness,
                    // published the same way.
                    if (ptr.actions.Count == 0)
                    {
                        bool isTerm = true;
                        foreach (int i in agList)
                            if (!ptr.agTerm[i])
                                isTerm = false;
                        if (!isTerm)
                        {
                            for (int j = 0; j < path.Count - 1; j++)
                                secStartPath.Add(path[j]);
                            secVagabTrail = secStartPath;
                            secVagabStarted = false;
                            return;
                        }
                    }
                    // Any watched agent active or terminated ends the walk from this start at the
                    // loop condition.
                    agentTerminate = false;
                    foreach (int i in agList)
                        if (ptr.agAct[i] || ptr.agTerm[i])
                            agentTerminate = true;
                    if (!agentTerminate)
                    {
                        // agentTerminate false already means no watched agent is terminated, so
                        // isTerm stays true only when agList is empty.
                        bool isTerm = true;
                        foreach (int i in agList)
                            if (!ptr.agTerm[i])
                                isTerm = false;
                        if (isTerm) // terminate
                        {
                            break;
                        }
                        // Per-action weight parts; disabled actions stay at 0.
                        int[] qttyChoice = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            qttyChoice[i] = 0;
                        int[] serversReacting = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            serversReacting[i] = 0;
                        int[] agentsReacting = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            agentsReacting[i] = 0;

                        int sum = 0;
                        // Time shift as in the first walk.
                        if (timed)
                        {
                            double minTime = double.MaxValue;
                            int iMinEl = -1;
                            for (int i = 0; i < ptr.actions.Count && minTime > 0; i++)
                            {
                                Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                                Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                                if (agTmp.toEnd == 0 && servTmp.toEnd == 0)
                                    minTime = 0;
                                else
                                    if (agTmp.toEnd > 0 && (agTmp.toEnd <= servTmp.toEnd || servTmp.toEnd == 0))
                                    {
                                        minTime = agTmp.toEnd;
                                        iMinEl = i;
                                    }
                                    else
                                        if (servTmp.toEnd > 0 && (servTmp.toEnd <= agTmp.toEnd || agTmp.toEnd == 0))
                                        {
                                            minTime = servTmp.toEnd;
                                            iMinEl = i;
                                        }
                            }
                            if (minTime > 0)
                            {
                                ptr.wasShift = ptr.wasShift + minTime;
                                for (int i = 0; i < ptr.messages.Count(); i++)
                                    if (ptr.messages[i].toEnd >= minTime)
                                        ptr.messages[i].toEnd = ptr.messages[i].toEnd - minTime;
                                    else
                                        ptr.messages[i].toEnd = 0;
                                for (int i = 0; i < ptr.states.Count(); i++)
                                    if (ptr.states[i].toEnd > minTime)
                                        ptr.states[i].toEnd = ptr.states[i].toEnd - minTime;
                                    else
                                        ptr.states[i].toEnd = 0;

                            }
                        }

                        // Weights only when the choice is random.
                        if (prAct < 0 && ptr.actions.Count > 1 || prAct >= 0 && ptr.actions.Count > 2)
                        {
                            for (int i = 0; i < ptr.actions.Count; i++)
                            {
                                Kripke.Configuration.ServState servTmp = ptr.states[ptr.actions[i].servInd];
                                Kripke.Configuration.Message agTmp = ptr.messages[ptr.actions[i].agInd];
                                // Only actions enabled now and other than prAct get weight.
                                if (i != prAct && agTmp.toEnd == 0 && servTmp.toEnd == 0)
                                {
                                    qttyChoice[i] = 1;
                                    Kripke.Configuration tmpConf2 = ptr.actions[i].newConf;
                                    if (tmpConf2.Equals(ptr))
                                        tmpConf2 = ptr.Clone();
                                    verifier.Check_action(ref tmpConf2, tmpConf2.level, ref maxLevelTmp, ref maxStatesTmp,
                                        ref configurationsTmp, ref toCheckTmp);
                                    // Weight parts: agList.Count for each agent active in the
                                    // successor and the agent count for each watched agent
                                    // inactive there. Example: 3 agents with agent 0 watched and
                                    // agents 1 and 2 active in the successor give 1 + 2 + 3 = 6.
                                    for (int j = 0; j < verifier.agents.Count; j++)
                                        if (tmpConf2.agAct[j])
                                            agentsReacting[i] += agList.Count;
                                    foreach (int j in agList)
                                        if (!tmpConf2.agAct[j])
                                            serversReacting[i] += verifier.agents.Count;
                                    int qtty = 0;
                                    foreach (Kripke.Configuration conf in path)
                                        if (conf.messages[ptr.actions[i].agInd].mess == agTmp.mess)
                                            qtty++;
                                    if (qtty == 0)
                                        serversReacting[i] += verifier.agents.Count;
                                    if (!tmpConf2.Equals(ptr))
                                        tmpConf2.actions = new List<Kripke.Configuration.ConfAction>();
                                }
                            }
                            // Each final weight is base 1 plus the parts.
                            for (int i = 0; i < qttyChoice.Length; i++)
                            {
                                qttyChoice[i] += serversReacting[i] + agentsReacting[i];
                                sum += qttyChoice[i];
                            }
                            configurationsTmp = new List<Kripke.Configuration>();
                            toCheckTmp = new List<Kripke.Configuration>();
                        }

                        // Same choice rule as the first walk.
                        if (ptr.actions.Count == 1)
                            ptr.chAct = 0;
                        else
                        {
                            if (prAct >= 0 && ptr.actions.Count == 2)
                                if (prAct == 0)
                                    ptr.chAct = 1;
                                else
                                    ptr.chAct = 0;
                            else
                            {
                                int rndEl = rand.Next(0, sum);
                                int s = 0;
                                for (int i = 0; i < ptr.actions.Count; i++)
                                {
                                    if (i != prAct && s <= rndEl && s + qttyChoice[i] > rndEl)
                                        ptr.chAct = i;
                                    s += qttyChoice[i];
                                }
                            }
                        }

                        // The cycle check scans from the start, with EqualsTimed in timed mode.
                        Kripke.Configuration p2Ptr = ptr.actions[ptr.chAct].newConf;
                        Kripke.Configuration mediaRet = null;
                        for (int n2 = 0; n2 < path.Count && mediaRet == null; n2++)
                            if (!timed && path[n2].Equals(p2Ptr) || timed && path[n2].EqualsTimed(p2Ptr))
                                mediaRet = path[n2];

                        // Back-off without usedCount changes.
                        if (mediaRet != null)
                        {
                            int arrived = 0;
                            if (!toRoot)
                                arrived = rand.Next(0, path.Count - 1);
                            int count = path.Count;
                            for (int i = arrived + 1; i < count; i++)
                            {
                                path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                                path.RemoveAt(path.Count - 1);
                            }
                            // Entries passed over for having a single action are removed without
                            // clearing their actions.
                            while (arrived > 0 && path[path.Count - 1].actions.Count == 1)
                            {
                                arrived--;
                                path.RemoveAt(path.Count - 1);
                            }
                            // The new top's previous choice is excluded next time, timed or not.
                            prAct = path[path.Count - 1].chAct;
                            ptr = path[path.Count - 1];
                            ptr.actions = new List<Kripke.Configuration.ConfAction>();
                            verifier.Check_action(ref ptr, ptr.level, ref maxLevelTmp, ref maxStatesTmp,
                                ref configurationsTmp, ref toCheckTmp);
                            configurationsTmp = new List<Kripke.Configuration>();
                            toCheckTmp = new List<Kripke.Configuration>();
                        }
                        else
                        {
                            // Forward step: the successor is expanded before the reduction step.
                            verifier.Check_action(ref p2Ptr, p2Ptr.level, ref maxLevelTmp, ref maxStatesTmp,
                                ref configurationsTmp, ref toCheckTmp);
                            // Reduction as in agDeadlock, comparing with Equals only.
                            if (reduction && p2Ptr.actions.Count > 1)
                            {
                                bool containPath = false;
                                for (int n2 = 0; n2 < path.Count && !containPath; n2++)
                                {
                                    for (int k = 0; k < p2Ptr.actions.Count && !containPath; k++)
                                    {
                                        if (p2Ptr.actions[k].newConf.Equals(path[n2]))
                                            containPath = true;
                                    }
                                }
                                if (!containPath)
                                {
                                    for (int k = 0; k < p2Ptr.actions.Count; k++)
                                    {
                                        for (int k2 = k + 1; k2 < p2Ptr.actions.Count; k2++)
                                            if (p2Ptr.actions[k].servInd != p2Ptr.actions[k2].servInd && p2Ptr.actions[k].newServInd != p2Ptr.actions[k2].newServInd)
                                            {
                                                if (!agList.Contains(p2Ptr.actions[k].agInd) && agList.Contains(p2Ptr.actions[k2].agInd))
                                                {
                                                    p2Ptr.actions.RemoveAt(k);
                                                    k2 = -1;
                                                    if (k >= p2Ptr.actions.Count)
                                                        break;
                                                }
                                                else
                                                {
                                                    p2Ptr.actions.RemoveAt(k2);
                                                    k2--;
                                                }
                                            }
                                    }
                                }
                            }
                            configurationsTmp = new List<Kripke.Configuration>();
                            toCheckTmp = new List<Kripke.Configuration>();

                            // Select next conf

                            if (timed)
                            {
                                // Timed bookkeeping as in the first walk.
                                for (int j = 0; j < verifier.servers.Count; j++)
                                    p2Ptr.states[j].toEnd = path[path.Count - 1].states[j].toEnd;
                                for (int j = 0; j < verifier.agents.Count; j++)
                                    p2Ptr.messages[j].toEnd = path[path.Count - 1].messages[j].toEnd;
                                double lowerTime = ptr.actions[ptr.chAct].action.lowerTime;
                                double upperTime = ptr.actions[ptr.chAct].action.upperTime;
                                double newToEnd = 0;
                                if (lowerTime < upperTime)
                                {
                                    int res = rand.Next(0, 10001);
                                    if (!ptr.actions[ptr.chAct].action.lowerTimeEQ && res == 0)
                                        res = 1;
                                    if (!ptr.actions[ptr.chAct].action.upperTimeEQ && res == 10000)
                                        res = 9999;
                                    if (res == 10000)
                                        newToEnd = Convert.ToDouble(upperTime);
                                    else
                                        newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                                }
                                else
                                    newToEnd = Convert.ToDouble(lowerTime);
                                p2Ptr.states[ptr.actions[ptr.chAct].servInd].toEnd = newToEnd;
                                if (p2Ptr.messages[ptr.actions[ptr.chAct].agInd].serv != null)
                                {
                                    p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd = newToEnd;
                                    bool lowerBoundEQ = false;
                                    bool upperBoundEQ = false;
                                    Model_S.ChannelToFrom channelBounds =
                                        FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                            verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                            verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                            verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                                    if (channelBounds != null)
                                    {
                                        lowerTime = channelBounds.lowerBound;
                                        lowerBoundEQ = channelBounds.lowerBounfEQ;
                                        upperTime = channelBounds.upperBound;
                                        upperBoundEQ = channelBounds.upperBoundEQ;
                                    }
                                    else
                                    {
                                        channelBounds = FindChannelInList(
                                                verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                verifier.servers[ptr.actions[ptr.chAct].newServInd].servInst.servInd,
                                                verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name, 0);
                                        if (channelBounds != null)
                                        {
                                            lowerTime = channelBounds.lowerBound;
                                            lowerBoundEQ = channelBounds.lowerBounfEQ;
                                            upperTime = channelBounds.upperBound;
                                            upperBoundEQ = channelBounds.upperBoundEQ;
                                        }
                                        else
                                        {
                                            channelBounds =
                                                FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                    0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                                    verifier.servers[ptr.actions[ptr.chAct].servInd].servInst.servInd);
                                            if (channelBounds != null)
                                            {
                                                lowerTime = channelBounds.lowerBound;
                                                lowerBoundEQ = channelBounds.lowerBounfEQ;
                                                upperTime = channelBounds.upperBound;
                                                upperBoundEQ = channelBounds.upperBoundEQ;
                                            }
                                            else
                                            {
                                                channelBounds =
                                                    FindChannelInList(verifier.servers[ptr.actions[ptr.chAct].newServInd].servVar.name,
                                                        0, verifier.servers[ptr.actions[ptr.chAct].servInd].servVar.name,
                                                        0);
                                                if (channelBounds != null)
                                                {
                                                    lowerTime = channelBounds.lowerBound;
                                                    lowerBoundEQ = channelBounds.lowerBounfEQ;
                                                    upperTime = channelBounds.upperBound;
                                                    upperBoundEQ = channelBounds.upperBoundEQ;
                                                }
                                                else
                                                {
                                                    lowerTime = 0;
                                                    lowerBoundEQ = true;
                                                    upperTime = 0;
                                                    upperBoundEQ = true;
                                                }
                                            }
                                        }
                                    }
                                    newToEnd = 0;
                                    if (lowerTime < upperTime)
                                    {
                                        int res = rand.Next(0, 10001);
                                        if (!lowerBoundEQ && res == 0)
                                            res = 1;
                                        if (!upperBoundEQ && res == 10000)
                                            res = 9999;
                                        if (res == 10000)
                                            newToEnd = Convert.ToDouble(upperTime);
                                        else
                                            newToEnd = lowerTime + ((upperTime - lowerTime) * res) / 10000;
                                    }
                                    else
                                        newToEnd = Convert.ToDouble(lowerTime);
                                    p2Ptr.messages[ptr.actions[ptr.chAct].agInd].toEnd += newToEnd;
                                }
                            }

                            // The successor becomes the new top; this walk keeps no usedCount.
                            path.Add(p2Ptr);
                            prAct = -1;
                            ptr = path[path.Count - 1];
                        }
                    }
                }
                // The steps ran out with no watched agent active or terminated: the prefix plus
                // this path is published.
                if (!agentTerminate)                                 // terminate in non-terminate path
                {
                    for (int j = 0; j < path.Count - 1; j++)
                        secStartPath.Add(path[j]);
                    if (!ptr.Equals(path[path.Count - 1]))
                        secStartPath.Add(ptr);
                    secVagabTrail = secStartPath;
                    secVagabStarted = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Termination check: looks for a run on which the watched agents fail to terminate. A dead
        /// end where some watched agent is not terminated is a witness at once. A state where every
        /// watched agent is terminated sends the walk back to the initial configuration and extends
        /// its budget. Configurations with no watched agent active go to secondVagabondAg as in
        /// agDeadlock. With no witness, the path as it stood at the first back-off is reported once
        /// the budget is spent.
        /// </summary>
        public void agTermination()
        {
            // The histograms are recreated as in servDeadlock.
            if (Model_S.countDepth)
            {
                stepsDepth1 = new List<long>();
                partLimit1 = new List<long>();

                stepsDepth2r = new List<long>();
                partLimit2r = new List<long>();

                stepsDepth2a = new List<long>();
                partLimit2a = new List<long>();
            }

            agList = new List<int>();
            double stat = 1;
            foreach (Kripke.Kripke_agent agent in verifier.agents)
                agent.actCount = 0;
            // usedCount is left as it is; this walk neither reads nor changes it.
            foreach (Model_S.Action action in model_S.globalActions)
            {
                string agentStr = action.agentVarNotParam;
                if (action.agentVarNotParamInd != "")
                    agentStr = agentStr + "[" + action.agentVarNotParamInd + "]";
                foreach (Kripke.Kripke_agent agent in verifier.agents)
                    if (agent.name == agentStr)
                        agent.actCount++;
            }
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                if (names.Contains(verifier.agents[i].name))
                    agList.Add(i);
                stat *= verifier.agents[i].actCount;
            }
            // With no watched agent there is nothing to search; the flags are set so the dialog
            // can close.
            if (agList.Count == 0)
            {
                trail = null;
                stopSecVagab = true;
                firstVagabStarted = false;
                return;
            }

            // Same budget formula as agDeadlock.
            maxSteps = Convert.ToInt32(model_S.globalActions.Count
                * Math.Ceiling(Math.Log(stat, 2)) * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.servers.Count), 2), 2))
                * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.agents.Count), 2), 2)) * Convert.ToDouble(factorD));

            // Hand-over state is reset; the second thread starts at the first hand-over.
            secStartPath = new List<Kripke.Configuration>();
            secVagabTrail = null;

            secVagabQ = new List<Kripke.Configuration>();
            secVagabStartPaths = new List<List<Kripke.Configuration>>();
            secVagabStarted = false;

            Random rand = new Random();
            Kripke.Configuration ptr = verifier.iniConf.Clone();
            List<Kripke.Configuration> path = new List<Kripke.Configuration>();
            // trailBeforeTerm keeps the path as it stood before the first back-off, as the
            // fallback result.
            List<Kripke.Configuration> trailBeforeTerm = null;
            path.Add(ptr);
            // termAct is the step of the latest restart; the loop runs while firstll < maxSteps +
            // termAct, so each restart moves the end.
            long termAct = 0;
            bool ag = false;

            vagab1Steps = 0;
            vagab2Steps = 0;

            verifier.Check_action(ref ptr, ptr.level, ref verifier.maxLevel,
                                  ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            int prAct = -1;
            // trail stays null unless a witness or the fallback fills it.
            trail = null;
            for (firstll = 0; firstll < maxSteps + termAct && !stopFisrtVagab; firstll++)
            {                
                // Histogram step as in servDeadlock.
                if (Model_S.countDepth)
                {
                    int n = -1;
                    if (stepsDepth1.Count == 0)
                    {
                        stepsDepth1.Add(0);
                        partLimit1.Add(1);
                    }
                    for (int j = 0; j < partLimit1.Count; j++)
                        if (path.Count <= partLimit1[j])
                        {
                            n = j;
                            break;
                        }
                    if (n < 0) 
                    {
                        stepsDepth1.Add(0);
                        partLimit1.Add(partLimit1[partLimit1.Count - 1] * 2);
                        n = partLimit1.Count - 1;
                    }
                    stepsDepth1[n]++;
                }                

                // A finished second walk with a witness ends the loop.
                if (!secVagabStarted && secVagabTrail != null)
                {
                    // Ended in 2nd vagabond path
                    break;
                }

                vagab1Steps++;
                vagab1Length = path.Count;

                ag = false;
                // Dead end: ag stays true only if every watched agent is terminated; otherwise the
                // dead end is the witness.
                if (ptr.actions.Count == 0)
                {
                    ag = true;
                    foreach (int j in agList)
	                {
		                if (!ptr.agTerm[j])
                            ag = false;
	                }
                    // Some watched agent never terminated at this dead end, so the path becomes
                    // trail, as in the other walks.
                    if (!ag)
                    {
                        stopSecVagab = true;
                        trail = new List<Kripke.Configuration>();
                        for (int i = path.Count - 1; i >= 0; i--)
                        {
                            Kripke.Configuration c = path[i];
                            trail.Add(c);
                            if (i < path.Count - 1)
                            {
                                int act = c.chAct;
                                verifier.Check_action(ref c, c.level, ref verifier.maxLevel, ref verifier.maxStates,
                                    ref verifier.configurations, ref verifier.toCheck);
                                c.chAct = act;
                                Kripke.Configuration.ConfAction confAct = c.actions[c.chAct];
                                confAct.newConf = path[i + 1];
                            }
                        }
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                        firstVagabStarted = false;
                        return;
                    }
                }

                // All watched agents terminated means this run terminated, so the walk starts
                // over. Example with maxSteps 100: a restart at step 30 sets termAct 30 and lets
                // the loop run to 130; once termAct exceeds 100, the next restart ends the walk
                // with no trail.
                bool agVagabFails = true;
                foreach (int j in agList)
                    if (!ptr.agTerm[j])
                        agVagabFails = false;
                if (agVagabFails)
                {
                    trail = null;
                    ptr = verifier.iniConf.Clone();
                    path = new List<Kripke.Configuration>();
                    path.Add(ptr);
                    verifier.Check_action(ref ptr, ptr.level, ref verifier.maxLevel,
                                          ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();
                    // The bound moves forward only while termAct is at most maxSteps.
                    if (termAct <= maxSteps)
                        termAct = firstll;
                    else
                        if (firstll >= maxSteps)
                        {
                            stopSecVagab = true;
                            firstVagabStarted = false;
                            return;
                        }
                }
                else
                {
                    agVagabFails = false;
                    bool agentDeadlock = false;
                    foreach (int j in agList)
                        if (ptr.agAct[j])
                            agentDeadlock = true;
                    // No watched agent active: hand-over to the second walk, queued and throttled
                    // as in agDeadlock.
                    if (!agentDeadlock)
                    {
                        lock (secVagabQ)
                        {
                            secVagabQ.Add(ptr.Clone());
                            secVagabStartPaths.Add(new List<Kripke.Configuration>());
                            for (int i = 0; i < path.Count - 1; i++)
                                secVagabStartPaths[secVagabStartPaths.Count - 1].Add(path[i].Clone());
                            secVagabQ[secVagabQ.Count - 1].chAct = -1;
                        }
                        if (!secVagabStarted)
                        {
                            secVagabStarted = true;
                            Thread th = new Thread(secondVagabondAg, 32000000);  	// 32 Mb stack size
                            th.Start();
                        }

                        // Same back-pressure as in servDeadlock.
                        int secVagabQLength = 0;
                        int maxPathInSecVagabQ = 0;
                        do
                        {
                            lock (secVagabQ)
                            {
                                secVagabQLength = secVagabQ.Count;
                                if (secVagabStartPaths.Count == 0)
                                    maxPathInSecVagabQ = 0;
                                else
                                {
                                    foreach (List<Kripke.Configuration> path2 in secVagabStartPaths)
                                    {
                                        if (path2.Count > maxPathInSecVagabQ)
                                            maxPathInSecVagabQ = path2.Count;
                                    }
                                }
                            }
                            if (secVagabQLength > 10 || maxPathInSecVagabQ > 10000)
                                System.Threading.Thread.Sleep(500);
                        }
                        while ((secVagabQLength > 10 || maxPathInSecVagabQ > 10000) && secVagabTrail == null && !stopFisrtVagab);


                    }

                    Kripke.Configuration mediaRet = null;
                    Kripke.Configuration p2Ptr = null;
                    // ag is false here, since an all-terminated dead end takes the restart branch
                    // above.
                    if (!ag)
                    {
                        int[] qttyChoice = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            qttyChoice[i] = 0;
                        int[] serversReacting = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            serversReacting[i] = 0;
                        int[] agentsReacting = new int[ptr.actions.Count];
                        for (int i = 0; i < ptr.actions.Count; i++)
                            agentsReacting[i] = 0;

                        int sum = 0;
                        // Weights only when the choice is random.
                        if (prAct < 0 && ptr.actions.Count > 1 || prAct >= 0 && ptr.actions.Count > 2)
                        {
                            for (int i = 0; i < ptr.actions.Count; i++)
                            {
                                // No timing and no test for enabled actions: every action but
                                // prAct gets base weight 1.
                                if (i != prAct)
                                {
                                    qttyChoice[i] = 1;
                                    Kripke.Configuration tmpConf = ptr.actions[i].newConf;
                                    if (tmpConf.Equals(ptr))
                                        tmpConf = ptr.Clone();
                                    verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                                        ref verifier.configurations, ref verifier.toCheck);
                                    // Weight parts: agList.Count for each agent terminated in the
                                    // successor and the agent count for each watched agent
                                    // terminated there. Example: 3 agents with agent 0 watched and
                                    // agents 0 and 1 terminated in the successor give 1 + 2 + 3 =
                                    // 6.
                                    for (int j = 0; j < verifier.agents.Count; j++)
                                        if (tmpConf.agTerm[j])
                                            agentsReacting[i] += agList.Count;
                                    foreach (int j in agList)
                                        if (tmpConf.agTerm[j])
                                            serversReacting[i] += verifier.agents.Count;
                                    if (!tmpConf.Equals(ptr))
                                        tmpConf.actions = new List<Kripke.Configuration.ConfAction>();
                                }
                            }
                            for (int i = 0; i < qttyChoice.Length; i++)
                            {
                                qttyChoice[i] += serversReacting[i] + agentsReacting[i];
                                sum += qttyChoice[i];
                            }
                            verifier.toCheck = new List<Kripke.Configuration>();
                            verifier.configurations = new List<Kripke.Configuration>();
                        }

                        // Same choice rule as the other walks.
                        if (ptr.actions.Count == 1)
                            ptr.chAct = 0;
                        else
                        {
                            if (prAct >= 0 && ptr.actions.Count == 2)
                                if (prAct == 0)
                                    ptr.chAct = 1;
                                else
                                    ptr.chAct = 0;
                            else
                            {
                                int rndEl = rand.Next(0, sum);
                                int s = 0;
                                for (int i = 0; i < ptr.actions.Count; i++)
                                {
                                    if (i != prAct && s <= rndEl && s + qttyChoice[i] > rndEl)
                                        ptr.chAct = i;
                                    s += qttyChoice[i];
                                }
                            }
                        }

                        // The cycle check scans from the start with Equals only.
                        p2Ptr = ptr.actions[ptr.chAct].newConf;
                        for (int n2 = 0; n2 < path.Count && mediaRet == null; n2++)
                            if (path[n2].Equals(p2Ptr))
                                mediaRet = path[n2];
                    }
                    // Back-off on a cycle.
                    if (mediaRet != null || ag)
                    {
                        // Only the first back-off fills the fallback; later ones leave it alone.
                        if (trailBeforeTerm == null)
                        {
                            trailBeforeTerm = new List<Kripke.Configuration>();
                            for (int i = 0; i < path.Count; i++)
                                trailBeforeTerm.Add(path[i]);
                        }
                        // The path is cut as in the other walks, without usedCount changes.
                        int arrived = 0;
                        if (!toRoot)
                            arrived = rand.Next(0, path.Count - 1);
                        int count = path.Count;
                        for (int i = arrived + 1; i < count; i++)
                        {
                            path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                            path.RemoveAt(path.Count - 1);
                        }
                        // Entries passed over for having a single action are removed without
                        // clearing their actions.
                        while (arrived > 0 && path[path.Count - 1].actions.Count == 1)
                        {
                            arrived--;
                            path.RemoveAt(path.Count - 1);
                        }
                        // prAct always comes from the new top here, since this walk has no timed
                        // mode.
                        prAct = path[path.Count - 1].chAct;
                        ptr = path[path.Count - 1];
                        ptr.actions = new List<Kripke.Configuration.ConfAction>();
                        verifier.Check_action(ref ptr, ptr.level, ref verifier.maxLevel, ref verifier.maxStates,
                            ref verifier.configurations, ref verifier.toCheck);
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                    }
                    else
                    {
                        // Forward step: the successor is expanded before the reduction step.
                        verifier.Check_action(ref p2Ptr, p2Ptr.level, ref verifier.maxLevel, ref verifier.maxStates,
                            ref verifier.configurations, ref verifier.toCheck);

                        // Reduction as in agDeadlock, comparing with Equals only.
                        if (reduction && p2Ptr.actions.Count > 1)
                        {
                            bool containPath = false;
                            for (int n2 = 0; n2 < path.Count && !containPath; n2++)
                            {
                                for (int k = 0; k < p2Ptr.actions.Count && !containPath; k++)
                                {
                                    if (p2Ptr.actions[k].newConf.Equals(path[n2]))
                                        containPath = true;
                                }
                            }
                            if (!containPath)
                            {
                                for (int k = 0; k < p2Ptr.actions.Count; k++)
                                {
                                    for (int k2 = k + 1; k2 < p2Ptr.actions.Count; k2++)
                                        if (p2Ptr.actions[k].servInd != p2Ptr.actions[k2].servInd && p2Ptr.actions[k].newServInd != p2Ptr.actions[k2].newServInd)
                                        {
                                            if (!agList.Contains(p2Ptr.actions[k].agInd) && agList.Contains(p2Ptr.actions[k2].agInd))
                                            {
                                                p2Ptr.actions.RemoveAt(k);
                                                k2 = -1;
                                                if (k >= p2Ptr.actions.Count)
                                                    break;
                                            }
                                            else
                                            {
                                                p2Ptr.actions.RemoveAt(k2);
                                                k2--;
                                            }
                                        }
                                }
                            }
                        }
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();

                        // The successor becomes the new top, with no durations or use counts.
                        path.Add(p2Ptr);
                        prAct = -1;
                        ptr = path[path.Count - 1];
                    }
                }
            }

            // Wait for the second thread to drain the queue or stop.
            while (secVagabStarted && !stopFisrtVagab)
            {
                System.Threading.Thread.Sleep(200);
            }
            // With no second-walk witness, a loop that stopped before spending its budget, fewer
            // than maxSteps - 1 steps after the last restart, gives no result. Example: maxSteps
            // 100 and termAct 30 with the loop ending normally at firstll 130 give 100, so the
            // fallback applies.
            if (secVagabTrail == null) 
            {
                if (firstll - termAct < maxSteps - 1)
                {
                    stopSecVagab = true;
                    trail = null;
                    firstVagabStarted = false;
                }
                else
                {
                    // The budget was spent without a witness, so the path saved at the first
                    // back-off, if any, becomes trail, last configuration first.
                    stopSecVagab = true;
                    if (trailBeforeTerm == null)
                        trail = null;
                    else
                    {
                        trail = new List<Kripke.Configuration>();
                        for (int i = trailBeforeTerm.Count - 1; i >= 0; i--)
                        {
                            Kripke.Configuration tmpConf = trailBeforeTerm[i];
                            trail.Add(tmpConf);
                            if (i < trailBeforeTerm.Count - 1)
                            {
                                int act = tmpConf.chAct;
                                verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                                    ref verifier.configurations, ref verifier.toCheck);
                                tmpConf.chAct = act;
                                Kripke.Configuration.ConfAction confAct = tmpConf.actions[tmpConf.chAct];
                                confAct.newConf = trailBeforeTerm[i + 1];
                            }
                        }
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                    }
                    firstVagabStarted = false;
                }
            }
            else
            {
                // The second walk's witness becomes trail, last configuration first.
                trail = new List<Kripke.Configuration>();
                for (int i = secVagabTrail.Count - 1; i >= 0; i--)
                {
                    Kripke.Configuration tmpConf = secVagabTrail[i];
                    trail.Add(tmpConf);
                    if (i < secVagabTrail.Count - 1)
                    {
                        int act = tmpConf.chAct;
                        verifier.Check_action(ref tmpConf, tmpConf.level, ref verifier.maxLevel, ref verifier.maxStates,
                            ref verifier.configurations, ref verifier.toCheck);
                        tmpConf.chAct = act;
                        Kripke.Configuration.ConfAction confAct = tmpConf.actions[tmpConf.chAct];
                        confAct.newConf = secVagabTrail[i + 1];
                    }
                }
                verifier.toCheck = new List<Kripke.Configuration>();
                verifier.configurations = new List<Kripke.Configuration>();
                firstVagabStarted = false;
            }

        }

        /// <summary>
        /// Starts the walk for the selected check on its own thread and lets timer1 poll the
        /// progress. The stop flags are cleared first, so a stop from an earlier run does not end
        /// the new one.
        /// </summary>
        private void RunVagab_Shown(object sender, EventArgs e)
        {
            stopFisrtVagab = false;
            stopSecVagab = false;
            Thread vagab;
            // check_dd_a and check_poss_term share agDeadlock and differ only in find_ag_deadlock,
            // which is set before the thread starts.
            switch (check)
            {
			    case Check.check_dd_s:
                    firstVagabStarted = true;
                    vagab = new Thread(servDeadlock, 32000000);      // 32 Mb stack size
                    vagab.Start();
                    break;
			    case Check.check_dd_a:
                    firstVagabStarted = true;
				    find_ag_deadlock = true;
                    vagab = new Thread(agDeadlock, 32000000);      // 32 Mb stack size
                    vagab.Start();
				    break;
			    case Check.check_term:
                    firstVagabStarted = true;
				    vagab = new Thread(agTermination, 32000000);      // 32 Mb stack size
				    vagab.Start();
				    break;
			    case Check.check_poss_term:
                    firstVagabStarted = true;
				    find_ag_deadlock = false;
                    vagab = new Thread(agDeadlock, 32000000);      // 32 Mb stack size
                    vagab.Start();
                    break;
            }
            // timer1 polls every 100 ms; its tick is where the dialog closes once the walks are
            // done.
            timer1.Interval = 100;
            timer1.Enabled = true;
        }

        /// <summary>
        /// Runs the selected walk on the caller's thread and returns when it ends. The second walk
        /// still gets its own thread, except in distributed mode, where it runs in jobs.
        /// </summary>
        public void RunFirstVagab_CL()
        {
            stopFisrtVagab = false;
            stopSecVagab = false;
            switch (check)
            {
                case Check.check_dd_s:
                    firstVagabStarted = true;
                    servDeadlock();
                    break;
                case Check.check_dd_a:
                    firstVagabStarted = true;
                    find_ag_deadlock = true;
                    agDeadlock();
                    break;
                case Check.check_term:
                    firstVagabStarted = true;
                    agTermination();
                    break;
                case Check.check_poss_term:
                    firstVagabStarted = true;
                    find_ag_deadlock = false;
                    agDeadlock();
                    break;
            }
        }

        /// <summary>
        /// Runs only the second walk on the caller's thread over a queue the caller filled, as
        /// RunJob_CL does.
        /// </summary>
        public void RunSecondVagab_CL()
        {
            stopSecVagab = false;
            switch (check)
            {
                // The server case rebuilds servList and maxSteps as servDeadlock does, since no
                // first walk ran in this process.
                case Check.check_dd_s:
                    servList = new List<int>();
                    double stat = 1;
                    foreach (Kripke.Kripke_server server in verifier.servers)
                        server.actCount = 0;
                    foreach (Model_S.Action action in model_S.globalActions)
                    {
                        string serverStr = action.serverVarNotParam;
                        if (action.serverVarNotParamInd != "")
                            serverStr = serverStr + "[" + action.serverVarNotParamInd + "]";
                        foreach (Kripke.Kripke_server server in verifier.servers)
                            if (server.name == serverStr)
                                server.actCount++;
                    }
                    for (int i = 0; i < verifier.servers.Count; i++)
                    {
                        if (names.Contains(verifier.servers[i].name))
                            servList.Add(i);
                        stat *= verifier.servers[i].actCount;
                    }
                    if (servList.Count == 0)
                    {
                        trail = null;
                        stopSecVagab = true;
                        firstVagabStarted = false;
                    }
                    else
                    {
                        // Same budget formula as servDeadlock.
                        maxSteps = Convert.ToInt32(model_S.globalActions.Count
                            * Math.Ceiling(Math.Log(stat, 2)) * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.servers.Count), 2), 2))
                            * Math.Ceiling(Math.Log(Math.Max(Convert.ToDouble(verifier.agents.Count), 2), 2)) * Convert.ToDouble(factorD));
                        secVagabStarted = true;
                        secondVagabondServ();
                    }
                    break;
                // The agent cases call secondVagabondAg directly with find_ag_deadlock set for the
                // check.
                case Check.check_dd_a:
                    secVagabStarted = true;
                    find_ag_deadlock = true;
                    secondVagabondAg();
                    break;
                case Check.check_term:
                    secVagabStarted = true;
                    secondVagabondAg();
                    break;
                case Check.check_poss_term:
                    secVagabStarted = true;
                    find_ag_deadlock = false;
                    secondVagabondAg();
                    break;
            }
        }

        /// <summary>
        /// The job of a distributed servDeadlock (Program.Main with arguments): -C console mode,
        /// -M:model file, -S:watched servers, -V2:saved path, -N:job number, -D and -T as README.md
        /// says. The second walk starts from the path's last configuration; exit_code&lt;N&gt;.txt
        /// gets the reason (2 a path found, 0 none), the path file, the out file and the trace file.
        /// </summary>
        public static int RunJob_CL(string[] args)
        {
            string modelFile = "", pathFile = "", nr = "";
            bool report = false, trace = false;
            List<string> names = new List<string>();
            // Unknown arguments are ignored, and -S may list several names separated by commas.
            foreach (string a in args)
                if (a == "-C") Model_S.comLine = true;
                else if (a == "-D") report = true;
                else if (a == "-T") trace = true;
                else if (a.StartsWith("-M:")) modelFile = a.Substring(3);
                else if (a.StartsWith("-S:")) names.AddRange(a.Substring(3).Split(','));
                else if (a.StartsWith("-V2:")) pathFile = a.Substring(4);
                else if (a.StartsWith("-N:")) nr = a.Substring(3);
            // The model is loaded from the -M file; return code 97 means it could not be read.
            Model_S model_S = new Model_S();
            model_S.modelFile = modelFile;
            model_S.serverView = true;
            ReadWrite.loadTXT_Server(ref model_S);
            if (!ReadWrite.rdOk)
                return 97;
            Kripke verifier = new Kripke(model_S);
            new Vagabonds(null, model_S, verifier, false);
            List<Kripke.Configuration> path = null;
            List<string> servList = null, agList = null;
            string feature = "";
            // The saved path is loaded against this model; an empty or missing result gives return
            // code 99.
            ReadWrite.loadPathFromXML(model_S, verifier, ref servList, ref agList, ref path, ref feature, false, pathFile);
            if (path == null || path.Count == 0)
            {
                Console.WriteLine("The path does not fit the model: " + pathFile);
                return 99;
            }
            // Clones drop the loaded actions, which name no action and could not be saved again.
            path = path.Select(c => c.Clone()).ToList();
            // The walker is untimed, with factorD 4, no reduction, random back-off points and no
            // channel bounds, whatever settings the parent used.
            RunVagab run = new RunVagab(model_S, verifier, Check.check_dd_s, false, names, 4, false, false, null);
            // The last configuration becomes the only queue entry and the rest of the path its
            // prefix, which matches what the parent's path file holds.
            run.secVagabQ = new List<Kripke.Configuration> { path[path.Count - 1] };
            path.RemoveAt(path.Count - 1);
            run.secVagabStartPaths = new List<List<Kripke.Configuration>> { path };
            run.RunSecondVagab_CL();
            int reason = run.secVagabTrail == null ? 0 : 2;
            List<string> lines = new List<string> { reason.ToString(), pathFile, "out" + nr + ".txt" };
            // The trace is saved only with -T and a witness, in path order, under the name the
            // parent will load.
            if (trace && reason == 2)
            {
                lines.Add("trace" + nr + ".XML");
                ReadWrite.savePathAsXML(model_S, verifier, names, null, run.secVagabTrail, "Server_Deadlock", false, lines[3]);
            }
            string result = reason == 2 ? "Server deadlock" : "No server deadlock";
            Console.WriteLine(result);
            // Without -D no exit file is written, so a parent waiting on exit files would not see
            // this result.
            if (report)
            {
                // Written whole under another name first, so the parent never reads half a file.
                File.WriteAllText(lines[2], result);
                File.WriteAllLines("exit_code" + nr + ".tmp", lines);
                File.Delete("exit_code" + nr + ".txt");
                File.Move("exit_code" + nr + ".tmp", "exit_code" + nr + ".txt");
            }
            return reason;
        }

        /// <summary>
        /// Both walks poll these flags; the dialog closes once the threads have cleared their
        /// running flags.
        /// </summary>
        private void stopButton_Click(object sender, EventArgs e)
	    {
            stopFisrtVagab = true;
            stopSecVagab = true;
	    }

	    /// <summary>
	    /// Each tick shows the loop counters, path lengths, budget and queue length, and closes the
	    /// dialog with OK once neither walk is running.
	    /// </summary>
	    private void timer1_Tick(object sender, EventArgs e)
	    {
            vagab1actLabel.Text = firstll.ToString();
            vagab1lenLabel.Text = vagab1Length.ToString();
            vagab2actLabel.Text = secll.ToString();
            vagab2lenLabel.Text = vagab2Length.ToString();
            vagab1maxLabel.Text = maxSteps.ToString();
            // The queue exists only after a walk has started.
            if (secVagabQ == null)
                vagab2maxLabel.Text = "0";
            else
                vagab2maxLabel.Text = secVagabQ.Count.ToString();
            // A search that finds nothing closes the dialog the same way, with trail left null.
            bool wasFinished = !firstVagabStarted && !secVagabStarted;
            if (wasFinished)
            {
                timer1.Enabled = false;
                DialogResult = DialogResult.OK;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// vagab1maxLabel shows maxSteps and vagab2maxLabel the queue length; the act and len
        /// labels show the loop counters and path lengths.
        /// </summary>
        public Label vagab2actLabel;
        public Label vagab2maxLabel;
        private Label vagab2Label;
        public Label vagab1actLabel;
        public Label vagab1maxLabel;
        private Label vagab1Label;
        private Button stopButton;
        /// <summary>
        /// Ticks only after RunVagab_Shown enables it, and stops itself when the walks are done.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        public Label vagab2lenLabel;
        public Label vagab1lenLabel;
        private Label label5;
        private Label label6;
        private IContainer components = null;

	    /// <summary>
	    /// Disposes the designer's components, which include timer1.
	    /// </summary>
	    protected override void Dispose( bool disposing )
	    {
		    if( disposing && components != null )
		    {
			    components.Dispose();
		    }
		    base.Dispose( disposing );
	    }

	    /// <summary>
	    /// Designer layout: two rows of counters, the stop button and timer1. Shown is wired to
	    /// RunVagab_Shown, which sets the timer's interval.
	    /// </summary>
	    private void InitializeComponent()
	    {
            this.components = new System.ComponentModel.Container();
            this.vagab2actLabel = new System.Windows.Forms.Label();
            this.vagab2maxLabel = new System.Windows.Forms.Label();
            this.vagab2Label = new System.Windows.Forms.Label();
            this.vagab1actLabel = new System.Windows.Forms.Label();
            this.vagab1maxLabel = new System.Windows.Forms.Label();
            this.vagab1Label = new System.Windows.Forms.Label();
            this.stopButton = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.vagab2lenLabel = new System.Windows.Forms.Label();
            this.vagab1lenLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // vagab2actLabel
            // 
            this.vagab2actLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab2actLabel.AutoSize = true;
            this.vagab2actLabel.Location = new System.Drawing.Point(350, 30);
            this.vagab2actLabel.Name = "vagab2actLabel";
            this.vagab2actLabel.Size = new System.Drawing.Size(13, 13);
            this.vagab2actLabel.TabIndex = 184;
            this.vagab2actLabel.Text = "0";
            // 
            // vagab2maxLabel
            // 
            this.vagab2maxLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab2maxLabel.AutoSize = true;
            this.vagab2maxLabel.Location = new System.Drawing.Point(163, 30);
            this.vagab2maxLabel.Name = "vagab2maxLabel";
            this.vagab2maxLabel.Size = new System.Drawing.Size(13, 13);
            this.vagab2maxLabel.TabIndex = 183;
            this.vagab2maxLabel.Text = "0";
            // 
            // vagab2Label
            // 
            this.vagab2Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab2Label.AutoSize = true;
            this.vagab2Label.Location = new System.Drawing.Point(12, 30);
            this.vagab2Label.Name = "vagab2Label";
            this.vagab2Label.Size = new System.Drawing.Size(79, 13);
            this.vagab2Label.TabIndex = 182;
            this.vagab2Label.Text = "2nd vagabond:";
            // 
            // vagab1actLabel
            // 
            this.vagab1actLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab1actLabel.AutoSize = true;
            this.vagab1actLabel.Location = new System.Drawing.Point(350, 9);
            this.vagab1actLabel.Name = "vagab1actLabel";
            this.vagab1actLabel.Size = new System.Drawing.Size(13, 13);
            this.vagab1actLabel.TabIndex = 181;
            this.vagab1actLabel.Text = "0";
            // 
            // vagab1maxLabel
            // 
            this.vagab1maxLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab1maxLabel.AutoSize = true;
            this.vagab1maxLabel.Location = new System.Drawing.Point(163, 9);
            this.vagab1maxLabel.Name = "vagab1maxLabel";
            this.vagab1maxLabel.Size = new System.Drawing.Size(13, 13);
            this.vagab1maxLabel.TabIndex = 180;
            this.vagab1maxLabel.Text = "0";
            // 
            // vagab1Label
            // 
            this.vagab1Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab1Label.AutoSize = true;
            this.vagab1Label.Location = new System.Drawing.Point(12, 9);
            this.vagab1Label.Name = "vagab1Label";
            this.vagab1Label.Size = new System.Drawing.Size(75, 13);
            this.vagab1Label.TabIndex = 179;
            this.vagab1Label.Text = "1st vagabond:";
            // 
            // stopButton
            // 
            this.stopButton.Image = global::DedAn.Properties.Resources.Stop;
            this.stopButton.Location = new System.Drawing.Point(290, 116);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(41, 41);
            this.stopButton.TabIndex = 185;
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(91, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 186;
            this.label1.Text = "max steps";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(287, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 187;
            this.label2.Text = "act steps";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(91, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 188;
            this.label3.Text = "queue length";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(287, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 13);
            this.label4.TabIndex = 189;
            this.label4.Text = "act steps";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(460, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 13);
            this.label5.TabIndex = 193;
            this.label5.Text = "path lebgth";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(460, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(60, 13);
            this.label6.TabIndex = 192;
            this.label6.Text = "path length";
            // 
            // vagab2lenLabel
            // 
            this.vagab2lenLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab2lenLabel.AutoSize = true;
            this.vagab2lenLabel.Location = new System.Drawing.Point(523, 30);
            this.vagab2lenLabel.Name = "vagab2lenLabel";
            this.vagab2lenLabel.Size = new System.Drawing.Size(13, 13);
            this.vagab2lenLabel.TabIndex = 191;
            this.vagab2lenLabel.Text = "0";
            // 
            // vagab1lenLabel
            // 
            this.vagab1lenLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vagab1lenLabel.AutoSize = true;
            this.vagab1lenLabel.Location = new System.Drawing.Point(523, 9);
            this.vagab1lenLabel.Name = "vagab1lenLabel";
            this.vagab1lenLabel.Size = new System.Drawing.Size(13, 13);
            this.vagab1lenLabel.TabIndex = 190;
            this.vagab1lenLabel.Text = "0";
            // 
            // RunVagab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 169);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.vagab2lenLabel);
            this.Controls.Add(this.vagab1lenLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.vagab2actLabel);
            this.Controls.Add(this.vagab2maxLabel);
            this.Controls.Add(this.vagab2Label);
            this.Controls.Add(this.vagab1actLabel);
            this.Controls.Add(this.vagab1maxLabel);
            this.Controls.Add(this.vagab1Label);
            this.Name = "RunVagab";
            this.Text = "2 vagabonds verifivcation";
            this.Shown += new System.EventHandler(this.RunVagab_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

	    }

        #endregion
    }
}
