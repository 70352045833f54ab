/*
 * Searches a model's state space with random walks instead of full enumeration, to find a trail
 * for a server deadlock, an agent deadlock or agent termination. create_Vagab_model must run
 * first: it fills the verifier with servers, agents, the global action list and the initial
 * configuration. Each search walks from a clone of that initial configuration, picks one action at
 * random per step, and steps back a random distance when it revisits a configuration already on
 * its path, within a step budget derived from action counts. The two deadlock searches hand
 * configurations to a second walker thread through a locked queue, and that thread reports back
 * through shared fields (secVagabTrail, secVagabStarted, stopSecVagab). A found trail is returned
 * as one string per configuration.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace DedAn
{
    /// <summary>
    /// Holds the model and verifier it works on, plus the state shared between a deadlock search
    /// and its second walker thread; each search method reassigns that shared state at its start,
    /// so a second search on the same instance overwrites the first one's.
    /// </summary>
    class Vagab
    {
        /// <summary>
        /// Source model: server and agent variables and types, global actions and the serverView
        /// switch.
        /// </summary>
        private Model_S model_S;
        /// <summary>
        /// Holds servers, agents and iniConf, and provides Check_action, which each walk calls on a
        /// configuration before reading that configuration's actions.
        /// </summary>
        private Kripke verifier;
        private bool agentView;
        /// <summary>
        /// True while a second walker thread is running; a search sets it before starting the
        /// thread, the thread clears it on every exit, and the search polls it before returning.
        /// </summary>
        private bool secVagabStarted = false;
        /// <summary>
        /// Configurations handed from the main walk to the second walker and consumed from the
        /// front; every access happens under a lock on this list.
        /// </summary>
        private List<Kripke.Configuration> secVagabQ = null;
        /// <summary>
        /// Configurations written in front of the second walker's own path when it builds its
        /// trail.
        /// </summary>
        private List<Kripke.Configuration> secStartPath = null;
        /// <summary>
        /// Trail published by the second walker; null until then. servDeadlock also ends its loop
        /// once this is set.
        /// </summary>
        private List<string> secVagabTrail = null;
        private Vagabonds vagabonds;
        /// <summary>
        /// Set by a search once it has found its own trail; a running second walker checks it
        /// before each step and exits.
        /// </summary>
        private bool stopSecVagab;
        /// <summary>
        /// Step budget of the current search, also read by the second walker for each queued
        /// configuration.
        /// </summary>
        private long maxSteps;
        /// <summary>
        /// Indices into verifier.servers of the servers named in the servDeadlock request.
        /// </summary>
        private List<int> servList = null;
        /// <summary>
        /// Indices into verifier.agents of the agents named in agDeadlock or agTermination.
        /// </summary>
        private List<int> agList = null;

        /// <summary>
        /// Only stores references; create_Vagab_model must be called before any search.
        /// </summary>
        public Vagab(Model_S model_S, Kripke verifier)
        {
            this.model_S = model_S;
            this.verifier = verifier;
        }

        /// <summary>
        /// Builds the verifier's structure from model_S: one Kripke_server per server instance, one
        /// Kripke_agent per agent instance, the global action list and the initial configuration,
        /// then calls Check_action on that configuration so its actions exist before any search
        /// starts.
        /// </summary>
        public void create_Vagab_model()
        {
            // Both lists are replaced, so calling this again discards any earlier structure.
            verifier.configurations = new List<Kripke.Configuration>();
            verifier.servers = new List<Kripke.Kripke_server>();
            for (int i = 0; i < model_S.serverVars.Count; i++)
            {
                Model_S.ServerVar tmpS = model_S.serverVars[i];
                Model_S.ServerType tmp = null;
                // Takes the first type whose name matches the variable's type; with no match tmp
                // stays null and is passed on as it is.
                for (int j = 0; j < model_S.serverTypes.Count && tmp == null; j++)
                    if (model_S.serverTypes[j].name == tmpS.serverType)
                        tmp = model_S.serverTypes[j];
                for (int j = 0; j < tmpS.servInstances.Count; j++)
                {
                    // The last argument is the current list count, so the index given to each
                    // server equals its position in verifier.servers.
                    Kripke.Kripke_server servTmp = new Kripke.Kripke_server(tmp, tmpS, tmpS.servInstances[j], verifier.servers.Count);
                    verifier.servers.Add(servTmp);
                }
            }

            verifier.agents = new List<Kripke.Kripke_agent>();
            for (int i = 0; i < model_S.agentVars.Count; i++)
            {
                Model_S.AgentVar tmpS = model_S.agentVars[i];
                Model_S.AgentType tmp = null;
                for (int j = 0; j < model_S.agentTypes.Count && tmp == null; j++)
                    if (model_S.agentTypes[j].name == tmpS.agentType)
                        tmp = model_S.agentTypes[j];
                for (int j = 0; j < tmpS.agInstances.Count; j++)
                {
                    // Agents are numbered the same way, so the index given to each agent equals
                    // its position in verifier.agents, which is also its slot in a configuration's
                    // messages.
                    Kripke.Kripke_agent agTmp = new Kripke.Kripke_agent(tmp, tmpS, tmpS.agInstances[j], verifier.agents.Count);
                    verifier.agents.Add(agTmp);
                }
            }

            //all actions
            model_S.globalActions = new List<Model_S.Action>();
            // Global actions are built per server or per agent depending on serverView; the
            // searches later count these actions by the server or agent variable each one names.
            if (model_S.serverView) Conversion.allPlainActionsServ(model_S);
            else Conversion.allPlainActionsAg(model_S);


            // One state slot per server and one message slot per agent, in the same order as
            // verifier.servers and verifier.agents.
            verifier.iniConf = new Kripke.Configuration(verifier.servers.Count, verifier.agents.Count);
            for (int j = 0; j < verifier.servers.Count; j++)
            {
                verifier.iniConf.states[j].serv = verifier.servers[j];
                verifier.iniConf.states[j].state = verifier.servers[j].servInst.iniState;
            }
            for (int j = 0; j < verifier.agents.Count; j++)
            {
                verifier.iniConf.messages[j].ag = verifier.agents[j];
                // Each agent starts with its initial service as its pending message, addressed to
                // the server named by its initial server.
                verifier.iniConf.messages[j].mess = verifier.agents[j].agInst.iniService;
                verifier.iniConf.messages[j].serv = null;
                // Linear search by name; if no server matches, serv stays null.
                for (int s = 0; s < verifier.servers.Count && verifier.iniConf.messages[j].serv == null; s++)
                    if (verifier.servers[s].name == verifier.agents[j].agInst.iniServer)
                        verifier.iniConf.messages[j].serv = verifier.servers[s];
            }
            verifier.configurations.Add(verifier.iniConf);

            // The initial configuration is counted as the first configuration and sits at level 0.
            verifier.iniConf.nrConf = 1;
            verifier.iniConf.level = 0;
            verifier.toCheck = new List<Kripke.Configuration>();
            // Computes the initial configuration's actions; every search later starts from a clone
            // of iniConf.
            verifier.Check_action(ref verifier.iniConf, verifier.iniConf.level, ref verifier.maxLevel, ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
        }

        /// <summary>
        /// Random-walk search for the servers named in names; returns null when none of them
        /// exists. The main walk returns its path when it reaches a configuration without actions
        /// in which every listed server still has a message addressed to it; otherwise the result
        /// is the second walker's trail, or null when none was found.
        /// </summary>
        public List<string> servDeadlock(List<string> names, Vagabonds vagabonds)
        {
            this.vagabonds = vagabonds;

            //for serv-deadlock whether servers in "involved"
            servList = new List<int>();
            double maxAct = 1;
            // Counts global actions per server: an action belongs to the server named
            // serverVarNotParam plus "[index]" when an index is given, so variable S with index 2
            // matches a server named S[2].
            foreach (Kripke.Kripke_server s in verifier.servers) s.actCount = 0;
            foreach (Model_S.Action a in model_S.globalActions)
            {
                String servName = a.serverVarNotParam;
                if (a.serverVarNotParamInd != "") servName += "[" + a.serverVarNotParamInd + "]";
                foreach (Kripke.Kripke_server tmp in verifier.servers)
                    if (tmp.name == servName)
                        tmp.actCount++;
            }
            // maxAct is the product of the action counts of all servers, not only the listed ones;
            // any server with zero actions makes it 0.
            for (int i = 0; i < verifier.servers.Count; i++)
            {
                if (names.Contains(verifier.servers[i].name)) servList.Add(i);
                maxAct *= verifier.servers[i].actCount;
            }
            // Nothing to search when none of the names matches a server.
            if (servList.Count == 0) return null;

            // Budget = actions × ceil(log2 maxAct) × 2 × ceil(log2 servers) × 2 × ceil(log2
            // agents). Example: 12 actions, maxAct 8, 4 servers and 2 agents give 12 × 3 × 2 × 2 ×
            // 2 × 1 = 288 steps. With exactly one server or one agent a log factor is 0, the
            // budget is 0 and the loop does not run.
            maxSteps = Convert.ToInt32(model_S.globalActions.Count
                        * Math.Ceiling(Math.Log(maxAct, 2)) * 2
                        * Math.Ceiling(Math.Log(verifier.servers.Count, 2)) * 2
                        * Math.Ceiling(Math.Log(verifier.agents.Count, 2)));    //log agents

            // Resets the second walker's shared state before any thread can be started for this
            // search.
            secStartPath = new List<Kripke.Configuration>();

            //vagabonds
            secVagabTrail = null;
            secVagabQ = new List<Kripke.Configuration>();
            secVagabStarted = false;

            //deadlock search
            Random random = new Random();

            // The path is the list of configurations from the start to the current tip, beginning
            // with a clone of iniConf.
            Kripke.Configuration actConf = verifier.iniConf.Clone();
            List<Kripke.Configuration> path = new List<Kripke.Configuration>();
            path.Add(actConf);

            // Check_action is given these fresh lists; they are replaced again after every forward
            // step.
            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            stopSecVagab = false;
            bool deadlock = false;
            int lastAct = -1;
            // Runs until the budget is used up or the second walker has published a trail.
            for (long j = 0; j < maxSteps && secVagabTrail == null; j++)
            {
                //terminated ???
                if (actConf.actions.Count == 0)
                {
                    deadlock = false;
                    // At a configuration without actions, deadlock is set when any listed server
                    // has no message addressed to it; deadlock is recomputed only here and keeps
                    // its value through later steps.
                    foreach (int s in servList)
                    {
                        bool hasAct = false;
                        foreach (Kripke.Configuration.Message m in actConf.messages)
                            if (m.serv != null && m.serv.ind == s) 
                                hasAct = true;
                        if (!hasAct) deadlock = true;
                    }
                    if (!deadlock)
                    {
                        // Tells a running second walker to stop before this trail is returned.
                        stopSecVagab = true;
                        // Each configuration becomes one line: "server.state " for every server,
                        // then "agent.server.message " for every agent whose message text is not
                        // empty, e.g. "S1.idle S2.busy A1.S2.req ".
                        List<string> simTrail = new List<string>();
                        for (int i = 0; i < path.Count; i++)
                        {
                            string tmp = "";
                            foreach (Kripke.Configuration.ServState s in path[i].states)
                                tmp += s.serv.name + "." + s.state + " ";
                            foreach (Kripke.Configuration.Message m in path[i].messages)
                                if (m.mess != "")
                                    tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                            simTrail.Add(tmp);
                        }
                        return simTrail;
                    }
                }

                //Actions servers
                bool allAgAct = true;
                // If any listed server has its servAct flag unset here, a clone of this
                // configuration is queued for the second walker with its chAct set to -1.
                foreach (int sInd in servList)
                    if (!actConf.servAct[sInd])
                        allAgAct = false;
                if (!allAgAct) 
                {
                    lock (secVagabQ)
                    {
                        secVagabQ.Add(actConf.Clone());
                        secVagabQ[secVagabQ.Count - 1].chAct = -1;
                    }
                    // Only one second walker runs at a time; it is started with a 32,000,000-byte
                    // stack and keeps taking configurations until the queue is empty.
                    if (!secVagabStarted)
                    {
                        secVagabStarted = true;
                        Thread td = new Thread(secondVagabondServ, 32000000);
                        td.Start();
                    }
                    // While more than 10 configurations are queued and no trail has been
                    // published, the walk sleeps 200 ms per check, so the queue cannot keep
                    // growing faster than the second walker drains it.
                    int queued = 0;
                    bool wait;
                    do
                    {
                        lock (secVagabQ)
                        {
                            queued = secVagabQ.Count;
                        }
                        if (queued > 10) Thread.Sleep(200);
                        wait = queued > 10 && secVagabTrail == null;
                    } while (wait);
                }
                
                Kripke.Configuration prevConf = null;
                Kripke.Configuration newConf = null;
                if (!deadlock)
                {
                    // A single action is simply taken. After a backtrack (lastAct >= 0) the choice
                    // skips lastAct: random.Next(0, n-1), then +1 from lastAct upward; e.g. n = 4
                    // and lastAct = 1 map draws 0, 1, 2 to actions 0, 2, 3. Otherwise all n
                    // actions are equally likely.
                    if (actConf.actions.Count == 1) //only one option - trivial
                        actConf.chAct = 0;
                    else if (lastAct >= 0)             //take one, not previous one
                    {
                        actConf.chAct = random.Next(0, actConf.actions.Count - 1);
                        if (actConf.chAct >= lastAct) actConf.chAct++;
                    }
                    else  //random take one action - beginning (not passed to termination in the firest loop)
                        actConf.chAct = random.Next(0, actConf.actions.Count);
                    // A successor already on the path (by Equals) means a cycle; prevConf records
                    // the match.
                    newConf = actConf.actions[actConf.chAct].newConf;
                    //is the new conf in path???
                    for (int i = 0; i < path.Count && prevConf == null; i++)
                        if (path[i].Equals(newConf))
                            prevConf = path[i];
                }

                //go back????
                if (prevConf != null ||deadlock)
                {
                    // Backtrack: newTrim is drawn from 0 to path.Count-2, and the path is cut to
                    // its first newTrim+1 entries, clearing each dropped entry's actions. Example:
                    // 6 entries and newTrim 2 remove three entries and keep indices 0 to 2. With a
                    // single entry, Next(0, 0) returns 0 and nothing is removed.
                    int newTrim = random.Next(0, path.Count - 1);
                    for (int i = path.Count, j1 = newTrim + 1; j1 < i; j1++) //delete futher part
                    {
                        path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                        path.RemoveAt(path.Count - 1);
                    }
                    // Keeps cutting while the tip has exactly one action, so the walk resumes at a
                    // branch point; it never cuts below the first entry, because the path length
                    // stays newTrim+1 throughout.
                    while (newTrim > 0 && path[path.Count - 1].actions.Count == 1) //delete to last more action
                    {
                        newTrim--;
                        path.RemoveAt(path.Count - 1);
                    }
                    // The tip's earlier choice becomes lastAct, so the next pick avoids the branch
                    // that led into the cycle or deadlock.
                    lastAct = path[path.Count - 1].chAct;
                    actConf = path[path.Count - 1];
                    // The tip's actions are cleared and recomputed by Check_action before the next
                    // step.
                    actConf.actions = new List<Kripke.Configuration.ConfAction>();
                    verifier.Check_action(ref actConf, actConf.level, ref verifier.maxLevel, ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
                }
                else
                {
                    // Forward step: newConf's actions are computed, the verifier's lists are
                    // replaced so nothing gathered there carries into the next step, and newConf
                    // becomes the tip with no branch to avoid.
                    verifier.Check_action(ref newConf, newConf.level, ref verifier.maxLevel, ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();
                    path.Add(newConf);
                    lastAct = -1;
                    actConf = path[path.Count - 1];
                }
            }

            while (secVagabStarted) Thread.Sleep(200);
            // Waits for the second walker to exit; when the main walk did not return earlier, the
            // second walker's trail, or null, is the result.
            return secVagabTrail;
        }


        //second server vagabond to complete the approximation
        private void secondVagabondServ()
        {
            // Second walker for servDeadlock, run on its own thread: takes queued configurations
            // one at a time from the front and walks from each with its own maxLevel, maxStates
            // and lists, never the verifier's. A walk is dropped as soon as any listed server has
            // its servAct flag set, while reaching a configuration without actions, or using all
            // maxSteps steps, publishes secVagabTrail. The thread clears secVagabStarted and exits
            // when the queue is empty, when stopSecVagab is set, or after publishing.
            while (true) /*vagabond toggle*/
            {
                //control
                Kripke.Configuration toCntinue;
                // The emptiness check and the removal of the head happen under one lock, since the
                // main walk keeps adding to the list at the same time.
                lock (secVagabQ)
                {
                    if (secVagabQ.Count == 0)
                    {
                        secVagabStarted = false;
                        return;
                    }
                    toCntinue = secVagabQ[0];
                    secVagabQ.RemoveAt(0);
                }

                //init
                bool deadlock = false;

                //deadlock search
                Random random = new Random();

                Kripke.Configuration actConf = toCntinue;
                List<Kripke.Configuration> path = new List<Kripke.Configuration>();
                path.Add(toCntinue);

                // Local counters and lists for Check_action, kept apart from the ones the main
                // walk passes.
                int maxLevel = 0;
                long maxStates = 0;
                List<Kripke.Configuration> toCheck = new List<Kripke.Configuration>();
                List<Kripke.Configuration> configurations = new List<Kripke.Configuration>();

                int lastAct = -1;
                for (long j = 0; j < maxSteps && !deadlock; j++)
                {
                    // Checked before every step, so a trail found by the main walk ends this
                    // thread within one step.
                    if (stopSecVagab)
                    {
                        secVagabStarted = false;
                        return;
                    }
                    //terminated ???
                    if (actConf.actions.Count == 0)
                    {
                        // The trail is secStartPath's lines followed by this walk's path, in the
                        // same line format as the main walk uses.
                        secVagabTrail = new List<string>();
                        for (int i = 0; i < secStartPath.Count; i++)
                        {
                            string tmp = "";
                            foreach (Kripke.Configuration.ServState s in secStartPath[i].states)
                                tmp += s.serv.name + "." + s.state + " ";
                            foreach (Kripke.Configuration.Message m in secStartPath[i].messages)
                                if (m.mess != "")
                                    tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                            secVagabTrail.Add(tmp);
                        }
                        for (int i = 0; i < path.Count; i++)
                        {
                            string tmp = "";
                            foreach (Kripke.Configuration.ServState s in path[i].states)
                                tmp += s.serv.name + "." + s.state + " ";
                            foreach (Kripke.Configuration.Message m in path[i].messages)
                                if (m.mess != "")
                                    tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                            secVagabTrail.Add(tmp);
                        }
                        secVagabStarted = false;
                        return;
                    }

                    //Actions servers
                    bool anyServAct = false;
                    // A listed server with servAct set ends this walk: deadlock is set, continue
                    // lets the loop condition stop the walk, and the next queued configuration is
                    // taken.
                    foreach (int sInd in servList)
                        if (actConf.servAct[sInd])
                            anyServAct = true;
                    if (anyServAct) { deadlock = true; continue; }

                    Kripke.Configuration prevConf = null;
                    Kripke.Configuration newConf = null;
                        
                    // Same action choice as the main walk, skipping lastAct after a backtrack.
                    if (actConf.actions.Count == 1) //only one option - trivial
                        actConf.chAct = 0;
                    else if (lastAct >= 0)             //take one, not previous one
                    {
                        actConf.chAct = random.Next(0, actConf.actions.Count - 1);
                        if (actConf.chAct >= lastAct) actConf.chAct++;
                    }
                    else  //random take one action - beginning (not passed to termination in the firest loop)
                        actConf.chAct = random.Next(0, actConf.actions.Count);
                    newConf = actConf.actions[actConf.chAct].newConf;
                    //is the new conf in path???
                    for (int i = 0; i < path.Count && prevConf == null; i++)
                        if (path[i].Equals(newConf))
                            prevConf = path[i];

                    //go back????
                    if (prevConf != null)
                    {
                        // Backtracks only on a cycle, with the same random cut and single-action
                        // trimming as the main walk.
                        int newTrim = random.Next(0, path.Count - 1);
                        for (int i = path.Count, j1 = newTrim + 1; j1 < i; j1++) //delete futher part
                        {
                            path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                            path.RemoveAt(path.Count - 1);
                        }
                        while (newTrim > 0 && path[path.Count - 1].actions.Count == 1) //delete to last more action
                        {
                            newTrim--;
                            path.RemoveAt(path.Count - 1);
                        }
                        lastAct = path[path.Count - 1].chAct;
                        actConf = path[path.Count - 1];
                        actConf.actions = new List<Kripke.Configuration.ConfAction>();
                        verifier.Check_action(ref actConf, actConf.level, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
                    }
                    else
                    {
                        // Forward step with this thread's own lists, replaced afterwards.
                        verifier.Check_action(ref newConf, newConf.level, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
                        toCheck = new List<Kripke.Configuration>();
                        configurations = new List<Kripke.Configuration>();
                        path.Add(newConf);
                        lastAct = -1;
                        actConf = path[path.Count - 1];
                    }
                }

                // Reached when the budget ran out without any listed server acting; that walk also
                // yields a trail.
                if (!deadlock)
                {
                    secVagabTrail = new List<string>();
                    for (int i = 0; i < secStartPath.Count; i++)
                    {
                        string tmp = "";
                        foreach (Kripke.Configuration.ServState s in secStartPath[i].states)
                            tmp += s.serv.name + "." + s.state + " ";
                        foreach (Kripke.Configuration.Message m in secStartPath[i].messages)
                            if (m.mess != "")
                                tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                        secVagabTrail.Add(tmp);
                    }
                    for (int i = 0; i < path.Count; i++)
                    {
                        string tmp = "";
                        foreach (Kripke.Configuration.ServState s in path[i].states)
                            tmp += s.serv.name + "." + s.state + " ";
                        foreach (Kripke.Configuration.Message m in path[i].messages)
                            if (m.mess != "")
                                tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                        secVagabTrail.Add(tmp);
                    }
                    secVagabStarted = false;
                    return;
                }
            }
        }


        /// <summary>
        /// Random-walk search for the agents named in names; returns null when none of them exists.
        /// The main walk returns its path when it reaches a configuration without actions in which
        /// every listed agent's message text is empty; otherwise the result is the second walker's
        /// trail, or null.
        /// </summary>
        public List<string> agDeadlock(List<string> names)
        {
            //for ag-deadlock whether agents in "involved"
            agList = new List<int>();
            long maxAct = 1;
            // Counts global actions per agent: an action belongs to the agent named
            // agentVarNotParam plus "[index]" when an index is given.
            foreach (Kripke.Kripke_agent s in verifier.agents) s.actCount = 0;
            foreach (Model_S.Action a in model_S.globalActions)
            {
                String agName = a.agentVarNotParam;
                if (a.agentVarNotParamInd != "") agName += "[" + a.agentVarNotParamInd + "]";
                foreach (Kripke.Kripke_agent tmp in verifier.agents)
                    if (tmp.name == agName)
                        tmp.actCount++;
            }
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                if (names.Contains(verifier.agents[i].name)) agList.Add(i);
                // maxAct is a long product over the action counts of all agents.
                maxAct *= verifier.agents[i].actCount;
            }
            if (agList.Count == 0) return null;

            // Budget = ceil(actions × log2 maxAct × agents). Example: 10 actions, maxAct 16 and 3
            // agents give ceil(10 × 4 × 3) = 120. The logarithm is not rounded on its own here, so
            // maxAct 12 gives ceil(10 × 3.585 × 3) = 108.
            maxSteps = Convert.ToInt32(Math.Ceiling(model_S.globalActions.Count
                        * Math.Log(Convert.ToDouble(maxAct), 2) *1       //log number of ones 
                        * verifier.agents.Count)); //agents

            secStartPath = new List<Kripke.Configuration>();

            //vagabonds
            secVagabTrail = null;
            secVagabQ = new List<Kripke.Configuration>();
            secVagabStarted = false;

            //deadlock search
            Random random = new Random();

            Kripke.Configuration actConf = verifier.iniConf.Clone();
            List<Kripke.Configuration> path = new List<Kripke.Configuration>();
            path.Add(actConf);

            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            stopSecVagab = false;
            bool deadlock = false;
            int lastAct = -1;
            // This loop runs the full budget even after the second walker publishes a trail, and
            // it does not throttle the queue.
            for (long j = 0; j < maxSteps; j++)
            {
                //terminated ???
                if (actConf.actions.Count == 0)
                {
                    // At a configuration without actions, deadlock is set when any listed agent
                    // still has a non-empty message; as in servDeadlock it is recomputed only
                    // here.
                    deadlock = false;
                    foreach (int s in agList)
                    {
                        if (actConf.messages[s].mess != "")
                            deadlock = true;
                    }
                    if (!deadlock)
                    {
                        stopSecVagab = true;
                        List<string> simTrail = new List<string>();
                        for (int i = 0; i < path.Count; i++)
                        {
                            string tmp = "";
                            foreach (Kripke.Configuration.ServState s in path[i].states)
                                tmp += s.serv.name + "." + s.state + " ";
                            foreach (Kripke.Configuration.Message m in path[i].messages)
                                if (m.mess != "")
                                    tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                            simTrail.Add(tmp);
                        }
                        return simTrail;
                    }
                }

                //Actions agents
                bool allAgAct = true;
                // A configuration where some listed agent has its agAct flag unset is queued for
                // secondVagabondAg, which is started if it is not already running.
                foreach (int sInd in agList)
                    if (!actConf.agAct[sInd])
                        allAgAct = false;
                if (!allAgAct)
                {
                    lock (secVagabQ)
                    {
                        secVagabQ.Add(actConf.Clone());
                        secVagabQ[secVagabQ.Count - 1].chAct = -1;
                    }
                    if (!secVagabStarted)
                    {
                        secVagabStarted = true;
                        Thread td = new Thread(secondVagabondAg, 32000000);
                        td.Start();
                    }
                }

                Kripke.Configuration prevConf = null;
                Kripke.Configuration newConf = null;
                if (!deadlock)
                {
                    // Same action choice as servDeadlock: one action is taken directly, lastAct is
                    // skipped after a backtrack, otherwise the choice is uniform.
                    if (actConf.actions.Count == 1) //only one option - trivial
                        actConf.chAct = 0;
                    else if (lastAct >= 0)             //take one, not previous one
                    {
                        actConf.chAct = random.Next(0, actConf.actions.Count - 1);
                        if (actConf.chAct >= lastAct) actConf.chAct++;
                    }
                    else  //random take one action - beginning (not passed to termination in the firest loop)
                        actConf.chAct = random.Next(0, actConf.actions.Count);
                    newConf = actConf.actions[actConf.chAct].newConf;
                    //is the new conf in path???
                    for (int i = 0; i < path.Count && prevConf == null; i++)
                        if (path[i].Equals(newConf))
                            prevConf = path[i];
                }

                //go back????
                if (prevConf != null || deadlock)
                {
                    // Same random cut and single-action trimming as servDeadlock, but the tip's
                    // actions are kept as they are rather than cleared and recomputed.
                    int newTrim = random.Next(0, path.Count - 1);
                    for (int i = path.Count, j1 = newTrim + 1; j1 < i; j1++) //delete futher part
                    {
                        path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                        path.RemoveAt(path.Count - 1);
                    }
                    while (newTrim > 0 && path[path.Count - 1].actions.Count == 1) //delete to last more action
                    {
                        newTrim--;
                        path.RemoveAt(path.Count - 1);
                    }
                    lastAct = path[path.Count - 1].chAct;
                }
                else
                {
                    // Forward step with the verifier's lists, which are then replaced; newConf
                    // becomes the tip.
                    verifier.Check_action(ref newConf, newConf.level, ref verifier.maxLevel, ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();
                    path.Add(newConf);
                    lastAct = -1;
                }
                // Both branches continue from the current tip of the path.
                actConf = path[path.Count - 1];
            }
            while (secVagabStarted) Thread.Sleep(200);
            // Waits for the second walker to finish; its trail, or null, is the result.
            return secVagabTrail;
        }

        //second agent vagabond to complete the approximation
        private void secondVagabondAg()
        {
            // Second walker for agDeadlock; works like secondVagabondServ with agAct in place of
            // servAct: a walk is dropped once any listed agent has agAct set, and a configuration
            // without actions or an exhausted budget publishes the trail. Backtracks keep the
            // tip's actions unchanged, as in agDeadlock.
            while (true) /*vagabond toggle*/
            {
                //control
                Kripke.Configuration toCntinue;
                // The head is checked and removed under the lock shared with the enqueue in
                // agDeadlock.
                lock (secVagabQ)
                {
                    if (secVagabQ.Count == 0)
                    {
                        secVagabStarted = false;
                        return;
                    }
                    toCntinue = secVagabQ[0];
                    secVagabQ.RemoveAt(0);
                }

                //init
                bool deadlock = false;

                //deadlock search
                Random random = new Random();

                Kripke.Configuration actConf = toCntinue;
                List<Kripke.Configuration> path = new List<Kripke.Configuration>();
                path.Add(toCntinue);

                // Local counters and lists so this thread never passes the verifier's lists to
                // Check_action.
                int maxLevel = 0;
                long maxStates = 0;
                List<Kripke.Configuration> toCheck = new List<Kripke.Configuration>();
                List<Kripke.Configuration> configurations = new List<Kripke.Configuration>();

                int lastAct = -1;
                for (long j = 0; j < maxSteps && !deadlock; j++)
                {
                    // Ends the thread once the main walk has found its own trail.
                    if (stopSecVagab)
                    {
                        secVagabStarted = false;
                        return;
                    }
                    //terminated ???
                    if (actConf.actions.Count == 0)
                    {
                        // Publishes secStartPath's lines followed by this walk's path.
                        secVagabTrail = new List<string>();
                        for (int i = 0; i < secStartPath.Count; i++)
                        {
                            string tmp = "";
                            foreach (Kripke.Configuration.ServState s in secStartPath[i].states)
                                tmp += s.serv.name + "." + s.state + " ";
                            foreach (Kripke.Configuration.Message m in secStartPath[i].messages)
                                if (m.mess != "")
                                    tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                            secVagabTrail.Add(tmp);
                        }
                        for (int i = 0; i < path.Count; i++)
                        {
                            string tmp = "";
                            foreach (Kripke.Configuration.ServState s in path[i].states)
                                tmp += s.serv.name + "." + s.state + " ";
                            foreach (Kripke.Configuration.Message m in path[i].messages)
                                if (m.mess != "")
                                    tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                            secVagabTrail.Add(tmp);
                        }
                        secVagabStarted = false;
                        return;
                    }

                    //Actions agents
                    bool anyAgAct = false;
                    // Any listed agent with agAct set ends this walk and moves on to the next
                    // queued configuration.
                    foreach (int sInd in agList)
                        if (actConf.agAct[sInd])
                            anyAgAct = true;
                    if (anyAgAct) { deadlock = true; continue; }

                    Kripke.Configuration prevConf = null;
                    Kripke.Configuration newConf = null;

                    if (actConf.actions.Count == 1) //only one option - trivial
                        actConf.chAct = 0;
                    else if (lastAct >= 0)             //take one, not previous one
                    {
                        actConf.chAct = random.Next(0, actConf.actions.Count - 1);
                        if (actConf.chAct >= lastAct) actConf.chAct++;
                    }
                    else  //random take one action - beginning (not passed to termination in the firest loop)
                        actConf.chAct = random.Next(0, actConf.actions.Count);
                    // A successor already on the path marks a cycle and triggers a backtrack.
                    newConf = actConf.actions[actConf.chAct].newConf;
                    //is the new conf in path???
                    for (int i = 0; i < path.Count && prevConf == null; i++)
                        if (path[i].Equals(newConf))
                            prevConf = path[i];

                    //go back????
                    if (prevConf != null)
                    {
                        int newTrim = random.Next(0, path.Count - 1);
                        for (int i = path.Count, j1 = newTrim + 1; j1 < i; j1++) //delete futher part
                        {
                            path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                            path.RemoveAt(path.Count - 1);
                        }
                        while (newTrim > 0 && path[path.Count - 1].actions.Count == 1) //delete to last more action
                        {
                            newTrim--;
                            path.RemoveAt(path.Count - 1);
                        }
                        // lastAct from the new tip steers the next choice away from the branch
                        // just undone.
                        lastAct = path[path.Count - 1].chAct;
                    }
                    else
                    {
                        verifier.Check_action(ref newConf, newConf.level, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
                        toCheck = new List<Kripke.Configuration>();
                        configurations = new List<Kripke.Configuration>();
                        path.Add(newConf);
                        lastAct = -1;
                    }
                    actConf = path[path.Count - 1];
                }

                // The budget ran out without any listed agent acting; that walk also yields a
                // trail.
                if (!deadlock)
                {
                    secVagabTrail = new List<string>();
                    for (int i = 0; i < secStartPath.Count; i++)
                    {
                        string tmp = "";
                        foreach (Kripke.Configuration.ServState s in secStartPath[i].states)
                            tmp += s.serv.name + "." + s.state + " ";
                        foreach (Kripke.Configuration.Message m in secStartPath[i].messages)
                            if (m.mess != "")
                                tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                        secVagabTrail.Add(tmp);
                    }
                    for (int i = 0; i < path.Count; i++)
                    {
                        string tmp = "";
                        foreach (Kripke.Configuration.ServState s in path[i].states)
                            tmp += s.serv.name + "." + s.state + " ";
                        foreach (Kripke.Configuration.Message m in path[i].messages)
                            if (m.mess != "")
                                tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                        secVagabTrail.Add(tmp);
                    }
                    secVagabStarted = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Random-walk search for a run in which all agents named in names have terminated; it
        /// starts no second walker. Each time a configuration with every listed agent terminated is
        /// reached while actions remain, the path is saved in retVal and the walk restarts from
        /// iniConf. Reaching a configuration without actions where all listed agents have
        /// terminated returns null at once, dropping any saved path. Otherwise the result is the
        /// last saved path, or null.
        /// </summary>
        public List<string> agTermination(List<string> names)
        {
            //for ag-termination whether agents in "involved"
            agList = new List<int>();
            long maxAct = 1;
            // Counts global actions per agent by the agent each action names, as agDeadlock does.
            foreach (Model_S.Action a in model_S.globalActions)
            {
                String agName = a.agentVarNotParam;
                if (a.agentVarNotParamInd != "") agName += "[" + a.agentVarNotParamInd + "]";
                foreach (Kripke.Kripke_agent tmp in verifier.agents)
                    if (tmp.name == agName)
                        tmp.actCount++;
            }
            for (int k = 0; k < verifier.agents.Count; k++)
            {
                if (names.Contains(verifier.agents[k].name)) agList.Add(k);
                maxAct *= verifier.agents[k].actCount;
            }
            if (agList.Count == 0) return null;

            // Same budget formula as agDeadlock: ceil(actions × log2 maxAct × agents).
            maxSteps = Convert.ToInt32(Math.Ceiling(model_S.globalActions.Count
                        * Math.Log(Convert.ToDouble(maxAct), 2) * verifier.agents.Count)); //agents

            //deadlock search
            Random random = new Random();

            Kripke.Configuration actConf = verifier.iniConf.Clone();
            List<Kripke.Configuration> path = new List<Kripke.Configuration>();
            path.Add(actConf);

            verifier.toCheck = new List<Kripke.Configuration>();
            verifier.configurations = new List<Kripke.Configuration>();

            // iter extends the loop bound: the loop runs while i < maxSteps + iter.
            long iter = 0;
            bool deadlock = false;
            int lastAct = -1;
            long i = 0;
            List<string> retVal = null;
            for (i = 0; i < maxSteps + iter; i++)
            {
                //terminated ???
                if (actConf.actions.Count == 0)
                {
                    // At a configuration without actions, deadlock is set when any listed agent
                    // has not terminated.
                    deadlock = false;
                    foreach (int s in agList)
                    {
                        if (!actConf.agTerm[s])
                            deadlock = true;
                    }
                    if (!deadlock)
                    {
                        return null;
                    }
                }

                // Reaching here with every listed agent terminated means the configuration still
                // has actions or is deadlocked, since the case without actions and all terminated
                // has already returned.
                bool allAgTerm = true;
                foreach (int sInd in agList)
                    if (!actConf.agTerm[sInd])
                        allAgTerm = false;
                if (allAgTerm)
                {
                    // Sets the flag that second walkers read, although this method starts none.
                    stopSecVagab = true;
                    // Saves the path in the same line format as the other searches; a later
                    // success overwrites it.
                    retVal = new List<string>();
                    for (int j = 0; j < path.Count; j++)
                    {
                        string tmp = "";
                        foreach (Kripke.Configuration.ServState s in path[j].states)
                            tmp += s.serv.name + "." + s.state + " ";
                        foreach (Kripke.Configuration.Message m in path[j].messages)
                            if (m.mess != "")
                                tmp += m.ag.name + "." + m.serv.name + "." + m.mess + " ";
                        retVal.Add(tmp);
                    }

                    // Restarts from a fresh clone of iniConf with fresh verifier lists; lastAct
                    // and deadlock keep their values.
                    actConf = verifier.iniConf.Clone();
                    path = new List<Kripke.Configuration>();
                    path.Add(actConf);

                    verifier.toCheck = new List<Kripke.Configuration>();
                    verifier.configurations = new List<Kripke.Configuration>();

                    // While iter <= maxAct, the bound moves to maxSteps + i. Example: maxSteps 115
                    // and maxAct 200; a success at i = 50 sets iter to 50 and the bound to 165,
                    // and a later success at i = 140 sets iter to 140 and the bound to 255.
                    if (iter <= maxAct)
                        iter = i;
                }
                else
                {
                    Kripke.Configuration prevConf = null;
                    Kripke.Configuration newConf = null;
                    if (!deadlock)
                    {
                        // Same action choice as the other walks: skips lastAct after a backtrack,
                        // otherwise uniform.
                        if (actConf.actions.Count == 1) //only one option - trivial
                            actConf.chAct = 0;
                        else if (lastAct >= 0)             //take one, not previous one
                        {
                            actConf.chAct = random.Next(0, actConf.actions.Count - 1);
                            if (actConf.chAct >= lastAct) actConf.chAct++;
                        }
                        else  //random take one action - beginning (not passed to termination in the firest loop)
                            actConf.chAct = random.Next(0, actConf.actions.Count);
                        newConf = actConf.actions[actConf.chAct].newConf;
                        //is the new conf in path???
                        for (int j = 0; j < path.Count && prevConf == null; j++)
                            if (path[j].Equals(newConf))
                                prevConf = path[j];
                    }

                    //go back????
                    if (prevConf != null || deadlock)
                    {
                        // Backtracks on a cycle or a deadlock, keeping the tip's actions, as in
                        // agDeadlock.
                        int newTrim = random.Next(0, path.Count - 1);
                        for (int j = path.Count, j1 = newTrim + 1; j1 < j; j1++) //delete futher part
                        {
                            path[path.Count - 1].actions = new List<Kripke.Configuration.ConfAction>();
                            path.RemoveAt(path.Count - 1);
                        }
                        while (newTrim > 0 && path[path.Count - 1].actions.Count == 1) //delete to last more action
                        {
                            newTrim--;
                            path.RemoveAt(path.Count - 1);
                        }
                        lastAct = path[path.Count - 1].chAct;
                    }
                    else
                    {
                        // Forward step: computes newConf's actions, replaces the verifier's lists
                        // and makes newConf the tip.
                        verifier.Check_action(ref newConf, newConf.level, ref verifier.maxLevel, ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
                        verifier.toCheck = new List<Kripke.Configuration>();
                        verifier.configurations = new List<Kripke.Configuration>();
                        path.Add(newConf);
                        lastAct = -1;
                    }
                    // Both branches continue from the current tip of the path.
                    actConf = path[path.Count - 1];
                }
            }

            // If no success was recorded, retVal is still null.
            return retVal;
        }
    }
}
