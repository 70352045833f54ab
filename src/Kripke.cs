/*
 * Builds and analyses the state space of a model made of servers and agents. A Configuration holds
 * each server's state and, for each agent, its message text and the server it is addressed to;
 * each ConfAction links one configuration to its successor. prepare_strutures turns the model's
 * variables into indexed Kripke_server and Kripke_agent lists, prepare_model builds the initial
 * configuration, and Check_action expands one configuration at a time, merging successors with
 * equal content and queuing new ones in toCheck. The create_ methods run that expansion
 * breadth-first: into a full model, into one of three pruned variants, or sphere by sphere for a
 * bounded search. The deadlock and termination checks then read the flags and predecessor links,
 * overwrite the shared marker fields, and return a counterexample configuration or null, so a
 * model must exist before any check runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DedAn
{
	public class Kripke
    {
        // model iz katerega naredimo Kripkejeve gradnike
        private Model_S model_S;
        // struct - maksimalna globina Kripkejevega modela; uporabimo pri vizualizaciji
        public int maxLevel;
        //struct - stevilo stanj Kripkejevega modela
        public long maxStates;
        // ali je model pripravljen
        public bool modelReady;
        // ukaz za prekinitev priprave konfiguracij (v d. niti)
        public bool stopped;
        // ali najdemo vse konfiguracije pri preverjanju deadlock-a in termination
        public bool allConf;
        // ce allConf hranimo tu
        public List<Configuration> allConfigurations;
        // struct - se hrani seznam strukturnih enote - servers
        public List<Kripke_server> servers;
        // struct - se hrani seznam strukturnih enote - agents
        public List<Kripke_agent> agents;
        // List konfiguracij modela
        public List<Configuration> configurations;
        // zacetna konfiguracija
        public Configuration iniConf;
        // seznam konfiguracij za test
        public List<Configuration> toCheck;
        // seznam PAS
        private List<Configuration> PAS;
        // seznam FUT
        private List<Configuration> FUT;
        // seznam Diff
        private List<Configuration> Diff;
        // pomozna ...
        private bool termInFinal;
        // ce obstaja primer terminacije (vraca-mo to)
        public Configuration exampleTerm;
        // primer neterminacije - vraca se to
        public List<Configuration> noTermLoop;
        /// <summary>
        /// Set to true only while create_Kripke_reduced runs Build_reduecd; every other create_
        /// method sets it to false.
        /// </summary>
        private bool reduction = false;
        /// <summary>
        /// Spheres of a bounded search: index 0 holds iniConf, and each add_Bounded_shpere call
        /// appends the configurations first created while the previous sphere was expanded. It
        /// stays null until create_Bouded_model runs.
        /// </summary>
        public List<List<Configuration>> bounded_Model = null;

        /// <summary>
        /// Only stores the model and resets the counters; servers, agents, configurations and
        /// iniConf stay unset until a prepare_ or create_ method builds them.
        /// </summary>
        public Kripke(Model_S model_S)
        {
            this.model_S = model_S;
            this.maxLevel = 0;
            this.maxStates = 0;
            this.allConf = false;
            this.allConfigurations = null;
            this.modelReady = false;
        }

        // vse akcije streznikov in vsi agentje
        public void Check_action(ref Configuration conf, int level, ref int maxLevel, ref long maxStates, ref List<Configuration> configurations, ref List<Configuration> toCheck)
        // pomozna za create_Kripke_model
        {

            // Expands conf: every global action is tried against it, a ConfAction is recorded for
            // each one that fires, and the servAct, agAct and agTerm flags are recomputed.
            // maxLevel, maxStates, configurations and toCheck here are the ref parameters, which
            // hide the fields of the same names. maxLevel only follows the levels passed in for
            // expanded configurations, not those of the successors created here.
            if (level > maxLevel) maxLevel = level;
            // The flags are cleared first, so a configuration expanded a second time gets fresh
            // flags; its actions list is not cleared, so a second expansion appends the same
            // actions again.
            for (int i = 0; i < conf.servAct.Length; i++) conf.servAct[i] = false;
            for (int i = 0; i < conf.agAct.Length; i++) conf.agAct[i] = false;
            for (int i = 0; i < conf.agTerm.Length; i++) conf.agTerm[i] = false;
            Model_S.Action pAct = null;
            for (int pAkc = 0; pAkc < model_S.globalActions.Count; pAkc++)
            {
                pAct = model_S.globalActions[pAkc];
                // serv is built from the action's agent fields and looked up among agents; ag is
                // built from its server fields and looked up among servers. With agentVarNotParam
                // "A" and index "1" the text is "A[1]", the name a Kripke_agent gets for instance
                // index 1. Each lookup stops at the first name that matches and leaves -1 when
                // none matches.
                string serv = pAct.agentVarNotParam;
                if (pAct.agentVarNotParamInd != "") serv = serv + "[" + pAct.agentVarNotParamInd + "]";
                int iniAg = -1;
                for (int i = 0; i < agents.Count && iniAg < 0; i++)
                    if (agents[i].name == serv) iniAg = i;
                string ag = pAct.serverVarNotParam;
                if (pAct.serverVarNotParamInd != "") ag = ag + "[" + pAct.serverVarNotParamInd + "]";
                int iniServ = -1;
                for (int i = 0; i < servers.Count && iniServ < 0; i++)
                    if (servers[i].name == ag) iniServ = i;
                // iniServ1 is the service text the agent's message must carry, and iniState is the
                // state the server must be in, for the action to fire.
                string iniServ1 = pAct.serverService;
                if (pAct.serverServiceInd != "") iniServ1 = iniServ1 + "[" + pAct.serverServiceInd + "]";
                string iniState = pAct.serverState;
                if (pAct.serverStateInd != "") iniState = iniState + "[" + pAct.serverStateInd + "]";
                // The action fires only when the agent's current message is addressed to the found
                // server, carries exactly the required service text, and that server is in the
                // required state. An agent whose message has no server never matches. Several
                // actions can fire for the same agent in one configuration, and each one gives its
                // own successor.
                if ((conf.messages[iniAg].serv != null) && (iniServ == conf.messages[iniAg].serv.ind) &&
                   (serv == agents[iniAg].name) && (ag == servers[iniServ].name) &&
                   (iniServ1 == conf.messages[iniAg].mess) && (iniState == conf.states[iniServ].state))
                {
                    // nasli smo ustrezno akcijo
                    conf.servAct[iniServ] = true;
                    conf.agAct[iniAg] = true;
                    // agTerm becomes true here only when the matched service text is empty.
                    conf.agTerm[iniAg] = (conf.messages[iniAg].mess == "");
                    Configuration.ConfAction ca = new Configuration.ConfAction();
                    ca.agInd = iniAg;
                    ca.servInd = iniServ;
                    ca.action = pAct;
                    ca.state = pAct.serverState;
                    if (pAct.serverStateInd != "") ca.state = ca.state + "[" + pAct.serverStateInd + "]";
                    ca.service = pAct.serverService;
                    if (pAct.serverServiceInd != "") ca.service = ca.service + "[" + pAct.serverServiceInd + "]";
                    // newConfiguration copies the states and messages arrays element by element;
                    // ServState and Message are structs, so the edits below change only the
                    // successor and leave conf untouched.
                    ca.newConf = conf.newConfiguration();
                    // The level is one more than the level argument, not conf.level, so a caller
                    // can set levels by passing its own numbers, as add_Bounded_shpere does.
                    ca.newConf.level = level + 1;
                    // doloci se novo konfiguracijo
                    // na streznik
                    string service = pAct.continServNotParam;
                    // newServ is the index of the server the agent's message moves to, found by
                    // name in the same way as above.
                    if (pAct.continServIndNotParam != "") service = service + "[" + pAct.continServIndNotParam + "]";
                    int newServ = -1;
                    for (int i = 0; i < servers.Count && newServ < 0; i++)
                        if (servers[i].name == service) newServ = i;
                    // The server that served the action takes the continuation state, with its
                    // index suffix when there is one.
                    ca.newConf.states[iniServ].state = pAct.continState;
                    if (pAct.continStateInd != "") ca.newConf.states[iniServ].state = ca.newConf.states[iniServ].state + "[" + pAct.continStateInd + "]";
                    // With a continuation server, the agent's message moves to that server with
                    // the continuation service. Without one, the agent is left with no server and
                    // an empty message and is marked terminated in the successor; that mark is
                    // recomputed when the successor is expanded.
                    if (pAct.continServNotParam != "")
                    {
                        ca.newServInd = newServ;
                        ca.newConf.messages[iniAg].serv = servers[newServ];
                        ca.newConf.messages[iniAg].mess = pAct.continService;
                        if (pAct.continServiceInd != "") ca.newConf.messages[iniAg].mess = ca.newConf.messages[iniAg].mess + "[" + pAct.continServiceInd + "]";
                    }
                    else
                    {
                        ca.newServInd = -1;
                        ca.newConf.messages[iniAg].serv = null;
                        ca.newConf.messages[iniAg].mess = "";
                        ca.newConf.agTerm[iniAg] = true;
                    }
                    // Once stopped is set, the method returns before storing this successor or
                    // filling the flags below, so loops that drain toCheck run out without
                    // creating new configurations.
                    if (stopped) return;
                    // preverimo, ce nova konf. morda ze obstaja
                    Configuration newConf1 = null;
                    // Duplicates are found by content through Configuration.Equals in a linear
                    // scan, so each successor costs one pass over all stored configurations. A
                    // match reuses the stored object, so one object stands for each distinct
                    // content kept in configurations.
                    for (int conInd = 0; conInd < configurations.Count && newConf1 == null; conInd++)
                        if (configurations[conInd].Equals(ca.newConf)) newConf1 = configurations[conInd];
                    if (newConf1 != null)
                    {
                        ca.newConf = newConf1;
                    }
                    else
                    {
                        // maxStates counts every configuration ever created and also gives the
                        // next number: with iniConf numbered 1 and maxStates 1, the first new
                        // successor gets nrConf 2. nrConf therefore follows creation order, which
                        // Build_reduecd uses to tell successors created later from older ones.
                        configurations.Add(ca.newConf); maxStates++;
                        ca.newConf.nrConf = maxStates;
                        toCheck.Add(ca.newConf);
                    }
                    // Edges are kept in both directions: the action on conf, and conf in the
                    // successor's prevConfs. Two actions from conf to the same successor put conf
                    // in its prevConfs twice.
                    conf.actions.Add(ca);
                    ca.newConf.prevConfs.Add(conf);
                }
            }
            // napolnimo prazne - servAct
            // strezniki, na katerih ni nobenega sporocila, so aktivni
            for (int i = 0; i < conf.states.Length; i++)
                if (!conf.servAct[i])
                {
                    bool yes = false;
                    for (int j = 0; j < conf.messages.Length && !yes; j++)
                        if (conf.messages[j].serv != null && conf.messages[j].serv.ind == i) yes = true;
                    if (!yes) conf.servAct[i] = true;
                }
            // napolnimo prazne - agTerm
            // agent brez akcije in brez sporocila je terminiran
            for (int i = 0; i < conf.messages.Length; i++)
                if (!conf.agAct[i] && conf.messages[i].mess == "") conf.agTerm[i] = true;
        }

        public void Check_action_separate(ref Configuration conf, int level, ref int maxLevel, ref long maxStates, ref List<Configuration> configurations, ref List<Configuration> toCheck)
        {
            // Expands conf on its own: toCheck and configurations are replaced with empty lists
            // before the call, so successors are neither matched against nor added to the caller's
            // lists, and they are replaced again afterwards. Because the parameters are ref, the
            // caller's variables end up pointing to fresh empty lists, while maxStates and
            // maxLevel still advance.
            toCheck = new List<Configuration>();
            configurations = new List<Configuration>();
            Check_action(ref conf, level, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
            toCheck = new List<Configuration>();
            configurations = new List<Configuration>();
        }

        public void removeActions(Configuration startConf, Configuration endConf, ref int maxLevel, ref List<Configuration> configurations, ref List<Configuration> toCheck)
        // starConf chAct >=0
        {
            // Follows the chosen path from startConf through actions[chAct] until it reaches
            // endConf or a configuration whose chAct is below zero. At each step, every action on
            // a server other than the chosen one is dropped and its target is removed from
            // configurations and toCheck; actions on the same server stay. maxLevel ends as the
            // highest level seen on the walk, endConf excluded.
            Configuration curConf = startConf;
            maxLevel = curConf.level;
            while (curConf != endConf)
            {
                if (curConf.level > maxLevel) maxLevel = curConf.level;
                // A configuration with no chosen action ends the walk as if endConf had been
                // reached.
                if (curConf.chAct < 0) curConf = endConf;
                else
                {
                    int servInd = curConf.actions[curConf.chAct].servInd;
                    // The chosen action is copied out before pruning, because removals shift the
                    // indices in actions and actions[chAct] may then point elsewhere.
                    Configuration.ConfAction curCA = curConf.actions[curConf.chAct];
                    // stiskanje
                    for (int i = 0; i < curConf.actions.Count; i++)
                        if (curConf.actions[i].servInd != servInd)
                        {
                            configurations.Remove(curConf.actions[i].newConf);
                            toCheck.Remove(curConf.actions[i].newConf);
                            // i-- keeps the scan on the action that slid into the removed slot.
                            curConf.actions.RemoveAt(i);
                            i--;
                        }
                    // The walked configuration is also taken off toCheck, so it is not expanded
                    // again later.
                    toCheck.Remove(curConf);
                    curConf = curCA.newConf;
                }
            }
        }

        private static int CompareActionsNr(Model_S.Action x, Model_S.Action y)
        {
            // Orders actions by actionNr and puts null before any action. Build_reduecd sorts each
            // incoming path with it, so two paths holding the same actions in a different order
            // compare equal element by element.
            if (x == null)
            {
                if (y == null) return 0; else return -1;
            }
            else if (y == null) return 1;
            else return x.actionNr.CompareTo(y.actionNr);
        }

        private class testConf
        {
            /// <summary>
            /// Pairs a configuration ahead of the one being expanded with the paths that reach it;
            /// each inner list holds one path's actions, one entry for a one-step path and one or
            /// two entries for a two-step path.
            /// </summary>
            public Configuration conf;
            // akcije, po katerih pridemo v conf
            public List<List<Model_S.Action>> incommingAtions;

            public testConf(Configuration conf)
            {
                this.conf = conf;
                this.incommingAtions = new List<List<Model_S.Action>>();
            }
        }

        private void Build_reduecd() // global parametres from the outside
        {
            // Breadth-first build that also cuts converging interleavings. For each expanded
            // configuration it also expands the successors still waiting, records every two-step
            // path into configurations still waiting in toCheck, and, when all paths into such a
            // configuration use the same actions, removes one of the converging edges. It works on
            // the shared fields toCheck, configurations, maxLevel and maxStates, so prepare_model
            // must run first.
            while (toCheck.Count > 0)
            {
                Configuration testedConf = toCheck[0];
                toCheck.RemoveAt(0);
                List<testConf> testNext = new List<testConf>();
                List<testConf> notTestNext = new List<testConf>();
                Check_action(ref testedConf, testedConf.level, ref
                maxLevel, ref maxStates, ref configurations, ref toCheck);
                if (testedConf.actions.Count > 0)
                {
                    foreach (Configuration.ConfAction ca in testedConf.actions)
                    {
                        // ni testirana
                        if (ca.newConf.nrConf > testedConf.nrConf)
                        {
                            // A successor with a higher nrConf was created after testedConf, so
                            // only such successors can still be waiting in toCheck; each starts a
                            // testConf seeded with the single action that reaches it.
                            testConf testNew = new testConf(ca.newConf);
                            testNew.incommingAtions.Add(new List<Model_S.Action>());
                            testNew.incommingAtions[0].Add(ca.action);
                            testNext.Add(testNew);
                        }
                    }
                    foreach (testConf conForTest in testNext)
                    {
                        // Only successors still in toCheck are expanded here; they leave the
                        // queue, so the outer loop does not expand them a second time.
                        if (toCheck.Contains(conForTest.conf))
                        {
                            toCheck.Remove(conForTest.conf);
                            Check_action(ref conForTest.conf, conForTest.conf.level, ref
                            maxLevel, ref maxStates, ref configurations, ref toCheck);
                            foreach (Configuration.ConfAction am in conForTest.conf.actions)
                            {
                                if (toCheck.Contains(am.newConf))
                                {
                                    // A target still waiting is two steps from testedConf;
                                    // notTestNext keeps one testConf per target, so every path
                                    // into the same target lands in the same entry.
                                    testConf inserted = null;
                                    int notTestInd = -1;
                                    for (int i = 0; i < notTestNext.Count && notTestInd < 0; i++)
                                        if (notTestNext[i].conf == am.newConf)
                                            notTestInd = i;
                                    if (notTestInd >= 0) inserted = notTestNext[notTestInd];
                                    else inserted = new testConf(am.newConf);
                                    inserted.incommingAtions.Add(new List<Model_S.Action>());
                                    inserted.incommingAtions[inserted.incommingAtions.Count - 1].Add(am.action);
                                    // When both steps use the same action, the path keeps a single
                                    // entry.
                                    if (am.action != conForTest.incommingAtions[0][0])
                                        inserted.incommingAtions[inserted.incommingAtions.Count - 1].Add(conForTest.incommingAtions[0][0]);
                                    if (notTestInd < 0)
                                        notTestNext.Add(inserted);
                                }
                            }
                        }
                    }
                    foreach (testConf test in notTestNext)
                    {
                        // Only targets reached by more than one path are candidates. After
                        // sorting, same stays true only if every path has the same length and the
                        // same actions in the same positions; for example, paths [a, b] and [b, a]
                        // both sort to [a, b].
                        if (test.incommingAtions.Count > 1)
                        {
                            foreach (List<Model_S.Action> acts in test.incommingAtions)
                                acts.Sort(CompareActionsNr);
                            bool same = true;
                            List<Model_S.Action> acts1 = test.incommingAtions[0];
                            for (int i = 1; i < test.incommingAtions.Count; i++)
                            {
                                if (test.incommingAtions[i].Count != test.incommingAtions[0].Count) same = false;
                                else for (int j = 0; j < test.incommingAtions[0].Count; j++)
                                        if (test.incommingAtions[i][j] != test.incommingAtions[0][j]) same = false;
                            }
                            if (same == true)
                            {
                                // The predecessor with the fewest actions is chosen, the first one
                                // met on ties, and caInd is the index of its action into the
                                // target. That edge is removed in both directions.
                                int prInd = 0;
                                Configuration prevConf = null;
                                int caInd = -1;
                                foreach (Configuration am in test.conf.prevConfs)
                                {
                                    if (prInd == 0 || am.actions.Count < prInd)
                                    {
                                        prInd = am.actions.Count;
                                        prevConf = am;
                                        for (int i = 0; i < am.actions.Count; i++)
                                            if (am.actions[i].newConf == test.conf)
                                                caInd = i;
                                    }
                                }
                                prevConf.actions.RemoveAt(caInd);
                                test.conf.prevConfs.Remove(prevConf);
                                // When the chosen predecessor had only this one action, the action
                                // in testedConf that leads to it is dropped and the predecessor is
                                // removed from configurations.
                                if (prInd == 1)
                                {
                                    caInd = -1;
                                    for (int i = 0; i < testedConf.actions.Count; i++)
                                        if (testedConf.actions[i].newConf == prevConf)
                                            caInd = i;
                                    testedConf.actions.RemoveAt(caInd);
                                    prevConf.prevConfs.Remove(prevConf);
                                    configurations.Remove(prevConf);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void prepare_strutures()
        {
            // Resets stopped and rebuilds servers and agents with one entry for each instance of
            // each variable. ind is the entry's position, so it is also the slot of that server or
            // agent in every Configuration's states or messages array. Types are found by name,
            // and a variable whose type name matches none gets a null type.
            stopped = false;
            servers = new List<Kripke_server>();
            for (int i = 0; i < model_S.serverVars.Count; i++)
            {
                Model_S.ServerVar serVar = model_S.serverVars[i];
                Model_S.ServerType serType = null;
                for (int j = 0; j < model_S.serverTypes.Count && serType == null; j++)
                    if (model_S.serverTypes[j].name == serVar.serverType) serType = model_S.serverTypes[j];
                for (int j = 0; j < serVar.servInstances.Count; j++)
                {
                    Kripke_server ks = new Kripke_server(serType, serVar, serVar.servInstances[j], servers.Count);
                    servers.Add(ks);
                }
            }
            agents = new List<Kripke_agent>();
            for (int i = 0; i < model_S.agentVars.Count; i++)
            {
                Model_S.AgentVar agVar = model_S.agentVars[i];
                Model_S.AgentType agType = null;
                for (int j = 0; j < model_S.agentTypes.Count && agType == null; j++)
                    if (model_S.agentTypes[j].name == agVar.agentType) agType = model_S.agentTypes[j];
                for (int j = 0; j < agVar.agInstances.Count; j++)
                {
                    Kripke_agent ka = new Kripke_agent(agType, agVar, agVar.agInstances[j], agents.Count);
                    agents.Add(ka);
                }
            }
            // globalActions starts empty here; Check_action tries exactly what this list holds
            // when expansion runs.
            model_S.globalActions = new List<Model_S.Action>();
        }
        public void prepare_iniConf()
        {
            // Each server starts in its instance's initial state. Each agent starts with its
            // initial service addressed to the server whose name equals iniServer, or to no server
            // when no name matches; Check_action never fires an action for an agent without a
            // server.
            iniConf = new Configuration(servers.Count, agents.Count);
            for (int i = 0; i < servers.Count; i++)
            {
                iniConf.states[i].serv = servers[i];
                iniConf.states[i].state = servers[i].servInst.iniState;
            }
            for (int i = 0; i < agents.Count; i++)
            {
                iniConf.messages[i].ag = agents[i];
                iniConf.messages[i].mess = agents[i].agInst.iniService;
                iniConf.messages[i].serv = null;
                for (int j = 0; j < servers.Count && iniConf.messages[i].serv == null; j++)
                    if (servers[j].name == agents[i].agInst.iniServer) iniConf.messages[i].serv = servers[j];
            }
            // iniConf is numbered 1 at level 0; later numbers come from maxStates, which this
            // method leaves unchanged.
            iniConf.nrConf = 1;
            iniConf.level = 0;
        }
        public void prepare_iniState()
        {
            // Builds only the starting point: actions are converted for the server or the agent
            // view, iniConf is made, and configurations holds iniConf alone. servers and agents
            // must already exist, for example from create_Kripke_structures; toCheck and maxStates
            // keep their previous values.
            if (model_S.serverView) Conversion.allPlainActionsServ(model_S);
            else Conversion.allPlainActionsAg(model_S);
            prepare_iniConf();
            configurations = new List<Configuration>();
            configurations.Add(iniConf);

        }



        private void prepare_model()
        {
            // Full reset before a build: the structures, the action conversion, the initial
            // configuration, configurations and toCheck each holding iniConf, and maxStates at 1
            // so the next configuration is numbered 2. maxLevel is not reset.
            prepare_strutures();
            if (model_S.serverView) Conversion.allPlainActionsServ(model_S);
            else Conversion.allPlainActionsAg(model_S);
            // default konfiguracija
            iniConf = new Configuration(servers.Count, agents.Count);
            // Builds the initial configuration in the same way as prepare_iniConf.
            for (int i = 0; i < servers.Count; i++)
            {
                iniConf.states[i].serv = servers[i];
                iniConf.states[i].state = servers[i].servInst.iniState;
            }
            for (int i = 0; i < agents.Count; i++)
            {
                iniConf.messages[i].ag = agents[i];
                iniConf.messages[i].mess = agents[i].agInst.iniService;
                iniConf.messages[i].serv = null;
                for (int j = 0; j < servers.Count && iniConf.messages[i].serv == null; j++)
                    if (servers[j].name == agents[i].agInst.iniServer) iniConf.messages[i].serv = servers[j];
            }
            configurations = new List<Configuration>();
            configurations.Add(iniConf);
            iniConf.nrConf = 1;
            iniConf.level = 0;
            maxStates = 1;
            // traversing through all configurations
            toCheck = new List<Configuration>();
            toCheck.Add(iniConf);
        }

        public void create_Kripke_model()   // creates a full Kripke model 
        {
            // Builds the full reachable state space breadth-first. toCheck is used as a FIFO
            // queue, so configurations are expanded in order of discovery, and each level is the
            // length of a shortest action path from iniConf. The loop ends when an expansion pass
            // finds no new configuration.
            prepare_model();
            reduction = false;
            Configuration testedConf = null;
            while (toCheck.Count > 0)
            {
                testedConf = toCheck[0];
                toCheck.RemoveAt(0);
                Check_action(ref testedConf, testedConf.level, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
            }

            // toCheck is set to null after the build, so any later expansion needs a new list.
            toCheck = null;
            modelReady = true;
        }

        public void create_Kripke_structures()
        {
            // Prepares only servers and agents and builds no configuration, so modelReady is
            // false.
            prepare_strutures();
            reduction = false;
            toCheck = null;
            modelReady = false;

        }
        public void create_Kripke_reduced()   // minimal Kripke model - reductes of tests
        {
            // Builds the model through Build_reduecd; reduction is true only for the length of
            // that call.
            prepare_model();
            reduction = true;
            Build_reduecd();
            toCheck = null;
            modelReady = true;
            reduction = false;
        }

        public void create_Kripke_reduced2()   // minimal Kripke model - reductes of tests
        {
            // Breadth-first build that keeps every configuration reachable while pruning forward
            // edges. When a configuration leads somewhere other than itself, each of its actions
            // into a deeper configuration that already has another predecessor is removed, and
            // configurations left without actions are removed backwards along chains of single
            // predecessors.
            prepare_model();
            reduction = false;
            Configuration testedConf = null;
            while (toCheck.Count > 0)
            {
                testedConf = toCheck[0];
                toCheck.RemoveAt(0);
                Check_action(ref testedConf, testedConf.level, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
                // testedOK stays true only when every action is a self loop, including when there
                // are none; such configurations are left as they are.
                bool testedOK = true;
                for (int i = 0; i < testedConf.actions.Count; i++)
                    if (testedConf.actions[i].newConf != testedConf) testedOK = false;
                if (!testedOK)
                {
                    // remove extra connections
                    for (int i = 0; i < testedConf.actions.Count; i++)
                        if (testedConf.actions[i].newConf.prevConfs.Count > 1 &&
                            testedConf.actions[i].newConf.level > testedConf.level)
                        {
                            // The target keeps another predecessor, so it stays reachable; only
                            // edges to a higher level are cut, so links to the same or an earlier
                            // level remain. testedConf is taken out of the target's prevConfs
                            // before the action itself is removed.
                            for (int j = 0; j < testedConf.actions[i].newConf.prevConfs.Count; j++)
                                if (testedConf.actions[i].newConf.prevConfs[j] == testedConf)
                                    testedConf.actions[i].newConf.prevConfs.RemoveAt(j);
                            // i-- rescans the slot the next action moved into.
                            testedConf.actions.RemoveAt(i); i--;
                            // remove isolated configurations
                            Configuration curConf = testedConf;
                            // Walks back through configurations left with no actions and a single
                            // predecessor that are no longer waiting in toCheck, removing each one and its
                            // incoming edge. The walk stops at the initial configuration or at a
                            // fork.
                            while (curConf != iniConf && curConf.prevConfs.Count == 1 && curConf.actions.Count == 0 && !toCheck.Contains(curConf))
                            {
                                // curConf starts at testedConf, so an expanded configuration that
                                // has just lost its last action is removed too. Each step also
                                // removes the predecessor's action into the removed configuration
                                // and moves on to that predecessor.
                                Configuration prevConf = curConf.prevConfs[0];

                                configurations.Remove(curConf);
                                for (int j = 0; j < prevConf.actions.Count; j++)
                                    if (prevConf.actions[j].newConf == curConf)
                                        prevConf.actions.RemoveAt(j);
                                curConf = prevConf;
                            }
                        }

                }

            }
            toCheck = null;
            modelReady = true;
        }


        private void findSCC(ref List<Configuration> potSCC, ref List<List<Configuration>> lisSCC, List<Configuration.ConfAction> thist)
        {
            // Iterative form of Tarjan's strongly connected component search, limited to potSCC:
            // only actions whose target is in potSCC count as edges. dfs holds the discovery order
            // and low the smallest discovery index reached among configurations still on S.
            // visited is -1 before a configuration is reached, then counts how many of its in-set
            // successors have been handled.
            int n = potSCC.Count;
            int[] dfs = new int[n];
            int[] low = new int[n];
            bool[] inS = new bool[n];
            int[] visited = new int[n];
            for (int i = 0; i < n; i++)
            {
                dfs[i] = -1;
                low[i] = Int32.MaxValue;
                inS[i] = false;
                visited[i] = -1;
            }
            List<Configuration> S = new List<Configuration>();
            // lisSCC is replaced with a new list, so the list the caller passed is discarded.
            lisSCC = new List<List<Configuration>>();
            int indeks = 0;
            for (int i = 0; i < potSCC.Count; i++)
            {
                Configuration v1 = potSCC[i];
                if (visited[i] == -1)
                {
                    visited[i] = 0;
                    List<Configuration> stack = new List<Configuration>();
                    stack.Add(v1);
                    while (stack.Count > 0)
                    {
                        Configuration v = stack[stack.Count - 1];
                        int ind = potSCC.IndexOf(v);
                        // visited 0 means v has just been pushed: it takes the next discovery
                        // index and goes onto S.
                        if (visited[ind] == 0)
                        {
                            dfs[ind] = indeks; low[ind] = indeks;
                            indeks++;
                            S.Add(v); inS[ind] = true;
                        }
                        // popraSkup counts v's actions into potSCC, duplicates included, and v is
                        // finished once all of them have been handled. Example: actions to A (in
                        // the set), B (outside) and C (in the set) give 2, so after A and then C
                        // have been taken, the third visit finishes v.
                        int popraSkup = 0;
                        foreach (Configuration.ConfAction ca in v.actions)
                            if (potSCC.Contains(ca.newConf)) popraSkup++;
                        if (popraSkup == visited[ind])
                        {
                            stack.RemoveAt(stack.Count - 1);
                            // When v finishes, low is recomputed from dfs[ind] and from its
                            // successors that are still on S.
                            low[ind] = dfs[ind];
                            foreach (Configuration.ConfAction ca in v.actions)
                                if (potSCC.Contains(ca.newConf))
                                {
                                    int n1 = potSCC.IndexOf(ca.newConf);
                                    if (inS[n1])
                                        if (low[n1] < low[ind]) low[ind] = low[n1];
                                }
                            // v is the root of a component, so everything above it on S is popped
                            // as one component. Single-configuration components are not reported;
                            // larger ones go into lisSCC, and their members are removed from
                            // potSCC, which is the caller's list.
                            if (low[ind] == dfs[ind])
                            {
                                List<Configuration> toLis = new List<Configuration>();
                                Configuration w;
                                do
                                {
                                    w = S[S.Count - 1];
                                    S.RemoveAt(S.Count - 1);
                                    inS[potSCC.IndexOf(w)] = false;
                                    toLis.Add(w);
                                } while (w != v);
                                if (toLis.Count > 1)
                                {
                                    lisSCC.Add(toLis);
                                    foreach (Configuration conf in toLis)
                                        potSCC.Remove(conf);
                                }
                            }
                        }
                        else
                        {
                            // Picks the visited[ind]-th action of v whose target is in potSCC;
                            // popra starts at -1, so the first such action is number 0. The
                            // counter advances either way, but the target is pushed only if it was
                            // never reached.
                            int popra = -1;
                            Configuration.ConfAction popraca = v.actions[0];
                            foreach (Configuration.ConfAction ca in v.actions)
                                if (potSCC.Contains(ca.newConf))
                                {
                                    popra++;
                                    if (popra == visited[ind])
                                        popraca = ca;
                                }
                            if (potSCC.Contains(popraca.newConf))
                            {
                                visited[ind]++;
                                int yet = potSCC.IndexOf(popraca.newConf);
                                if (visited[yet] == -1)
                                {
                                    visited[yet] = 0;
                                    stack.Add(popraca.newConf);

                                }
                            }
                        }
                    }
                }
            }
        }

        private HashSet<(Configuration, Configuration)> BuildSpanningForwardTree(List<Configuration> nSCC)
        {
            // Depth-first walk from nSCC[0] over actions whose target lies in nSCC. It returns the
            // tree edges as (from, to) pairs; in a strongly connected set every member is reached,
            // so there is one edge for each member other than the root.
            HashSet<(Configuration, Configuration)> potTree = new HashSet<(Configuration, Configuration)>();
            List<Configuration> visited = new List<Configuration>();
            Stack<Configuration> stack = new Stack<Configuration>();
            stack.Push(nSCC[0]);
            visited.Add(nSCC[0]);
            while (stack.Count > 0)
            {
                Configuration pop = stack.Pop();
                foreach (Configuration.ConfAction ca in pop.actions)
                {
                    if (nSCC.Contains(ca.newConf) && !visited.Contains(ca.newConf))
                    {
                        potTree.Add((pop, ca.newConf));
                        visited.Add(ca.newConf);
                        stack.Push(ca.newConf);
                    }
                }
            }
            return potTree;
        }

        private HashSet<(Configuration, Configuration)> BuildSpanningBackTree(List<Configuration> nSCC)
        {
            // Same walk over prevConfs, giving how each member reaches nSCC[0]. Pairs are stored
            // as (predecessor, configuration), in the direction of the actions, so they can be
            // matched against the forward edges.
            HashSet<(Configuration, Configuration)> potTree = new HashSet<(Configuration, Configuration)>();
            List<Configuration> visited = new List<Configuration>();
            Stack<Configuration> stack = new Stack<Configuration>();
            stack.Push(nSCC[0]);
            visited.Add(nSCC[0]);
            while (stack.Count > 0)
            {
                Configuration pop = stack.Pop();
                foreach (Configuration ca in pop.prevConfs)
                {
                    if (nSCC.Contains(ca) && !visited.Contains(ca))
                    {
                        potTree.Add((ca, pop));
                        visited.Add(ca);
                        stack.Push(ca);
                    }
                }
            }
            return potTree;
        }


        public void create_Kripke_reduced3()
        {
            // Builds the model level by level and prunes as it goes. pronext is the current level.
            // Each pass expands it, sorts the resulting actions into edges inside the level, edges
            // back to an earlier level and edges forward, thins cycles inside the level, removes
            // extra incoming edges, and cascades the removal of configurations left without
            // actions. tested4 marks the configurations that must be kept.
            prepare_model();
            reduction = false;

            // notToRemove collects configurations that are the target of an edge back to an
            // earlier level; each is expanded forward again after the level loop. removedFromPrev
            // holds every configuration of the levels already processed.
            List<Configuration> notToRemove = new List<Configuration>();
            List<Configuration> removedFromPrev = new List<Configuration>();

            List<Configuration> toRemove = new List<Configuration>();
            toRemove.Add(iniConf);
            removedFromPrev.Add(iniConf);


            // iniConf is expanded outside the loop with level 0, and its distinct successors other
            // than itself form the first level.
            Check_action(ref iniConf, 0, ref maxLevel, ref maxStates, ref configurations, ref toCheck);

            List<Configuration> pronext = new List<Configuration>();
            foreach (Configuration.ConfAction ca in iniConf.actions)
                if (ca.newConf != iniConf && !pronext.Contains(ca.newConf)) pronext.Add(ca.newConf);

            List<Configuration> pronnext = new List<Configuration>();
            List<Configuration> tobigSCC = null;

            List<List<Configuration>> listSCC = null;

            // test level
            int lev = 1;
            while (pronext.Count > 0)
            {
                tobigSCC = new List<Configuration>();
                foreach (Configuration nexConf in pronext)
                {
                    Configuration testthis = nexConf;
                    // Each configuration of the level is expanded with the current level number.
                    // Check_action adds new successors to configurations and toCheck, and this
                    // method never drains toCheck.
                    Check_action(ref testthis, lev, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
                }

                List<Configuration.ConfAction> mtestremove = new List<Configuration.ConfAction>();
                List<Configuration.ConfAction> normRDup = new List<Configuration.ConfAction>();
                List<Configuration.ConfAction> thisactionsToRemove = new List<Configuration.ConfAction>();
                foreach (Configuration nexConf in pronext)
                {
                    // Only configurations without actions start with tested4 set; the
                    // classification below also sets it for both ends of back edges and for
                    // members of cycles.
                    nexConf.tested4 = nexConf.actions.Count == 0;
                    if (nexConf.actions.Count == 0) nexConf.tested4 = true;
                    // odstranimo zanke dolzine 1
                    for (int j = 0; j < nexConf.actions.Count; j++)
                        if (nexConf.actions[j].newConf == nexConf && nexConf.actions.Count > 1)
                        {
                            // A self loop is removed only when the configuration has another
                            // action, so a configuration whose only action loops on itself keeps
                            // it. The first matching prevConfs entry is dropped together with the
                            // action.
                            for (int ind = 0; ind < nexConf.actions[j].newConf.prevConfs.Count; ind++)
                            {
                                if (nexConf.actions[j].newConf.prevConfs[ind] == nexConf)
                                {
                                    nexConf.actions[j].newConf.prevConfs.RemoveAt(ind);
                                    break;
                                }
                            }
                            nexConf.actions.RemoveAt(j);
                            j--;
                        }

                    foreach (Configuration.ConfAction ca in nexConf.actions)
                        if (pronext.Contains(ca.newConf))
                        {
                            // Actions are sorted by target. Edges inside the current level go to
                            // normRDup, with both ends added to tobigSCC. Edges into an earlier
                            // level go to mtestremove, with both ends kept through tested4 and the
                            // target queued in notToRemove. All other edges lead to the next level
                            // and go to thisactionsToRemove.
                            normRDup.Add(ca);
                            if (!tobigSCC.Contains(nexConf)) tobigSCC.Add(nexConf);
                            if (!tobigSCC.Contains(ca.newConf)) tobigSCC.Add(ca.newConf);
                        }
                        else if (removedFromPrev.Contains(ca.newConf))
                        {
                            mtestremove.Add(ca);
                            nexConf.tested4 = true;
                            ca.newConf.tested4 = true;
                            notToRemove.Add(ca.newConf);
                        }
                        else thisactionsToRemove.Add(ca);


                }

                List<Configuration> prevToRemove = new List<Configuration>();
                listSCC = new List<List<Configuration>>();
                // A cycle needs at least two configurations, since self loops were handled above.
                if (tobigSCC.Count >= 2) findSCC(ref tobigSCC, ref listSCC, normRDup);

                foreach (List<Configuration> lis in listSCC)
                {
                    // Every member of a cycle inside the level is kept.
                    foreach (Configuration sccest in lis)
                        sccest.tested4 = true;
                }

                foreach (List<Configuration> lis in listSCC)
                {
                    // Inside each cycle, only edges on the forward tree from its first member or
                    // on the backward tree to it are kept. Every member can still reach that first
                    // member and be reached from it, so the set stays strongly connected with at
                    // most 2(n-1) edges; a cycle of three with six internal edges keeps at most
                    // four.
                    List<(Configuration, Configuration)> SccController = new List<(Configuration, Configuration)>();
                    HashSet<(Configuration, Configuration)> testtForwards = BuildSpanningForwardTree(lis);
                    HashSet<(Configuration, Configuration)> testtBacks = BuildSpanningBackTree(lis);
                    SccController.AddRange(testtForwards);
                    SccController.AddRange(testtBacks);
                    for (int i = 0; i < lis.Count; i++)
                    {
                        for (int j = 0; j < lis[i].actions.Count; j++)
                            if (lis.Contains(lis[i].actions[j].newConf))
                                if (!SccController.Contains((lis[i], lis[i].actions[j].newConf)))
                                    for (int k = 0; k < lis[i].actions[j].newConf.prevConfs.Count; k++)
                                        if (lis[i].actions[j].newConf.prevConfs[k] == lis[i])
                                        {
                                            // The prevConfs entry and the action are removed
                                            // together, and j-- rescans the shifted slot; an edge
                                            // whose backlink is not found stays in place.
                                            lis[i].actions[j].newConf.prevConfs.RemoveAt(k);
                                            lis[i].actions.RemoveAt(j);
                                            j--;
                                            break;
                                        }
                    }
                }

                // odstranimo povezave znotraj istega nivoja
                foreach (Configuration conz in tobigSCC)
                    for (int i = 0; i < conz.actions.Count; i++)
                        if (normRDup.Contains(conz.actions[i]))
                        {
                            // ConfAction is a struct, so normRDup.Contains matches actions by
                            // their field values rather than by identity. This pass takes every
                            // recorded same-level edge out of each configuration in tobigSCC. A
                            // configuration that loses its last action detaches its predecessors
                            // not marked tested4, queuing those left without actions, and is
                            // itself dropped from pronext, configurations and toCheck unless it is
                            // marked tested4.
                            for (int j = 0; j < conz.actions[i].newConf.prevConfs.Count; j++)
                                if (conz.actions[i].newConf.prevConfs[j] == conz)
                                    conz.actions[i].newConf.prevConfs.RemoveAt(j);
                            conz.actions.RemoveAt(i);
                            i--;
                            if (conz.actions.Count == 0)
                            {
                                for (int k = 0; k < conz.prevConfs.Count; k++)
                                    if (!conz.prevConfs[k].tested4)
                                    {
                                        for (int l = 0; l < conz.prevConfs[k].actions.Count; l++)
                                            if (conz.prevConfs[k].actions[l].newConf == conz)
                                            {
                                                conz.prevConfs[k].actions.RemoveAt(l); l--;
                                                if (conz.prevConfs[k].actions.Count == 0 && !prevToRemove.Contains(conz.prevConfs[k]))
                                                    prevToRemove.Add(conz.prevConfs[k]);
                                                break;
                                            }
                                        conz.prevConfs.RemoveAt(k);
                                        k--;
                                    }
                                if (!conz.tested4)
                                {
                                    pronext.Remove(conz);
                                    configurations.Remove(conz);
                                    toCheck.Remove(conz);
                                }
                            }
                        }

                foreach (Configuration prevConf in pronext)
                    if (prevConf.prevConfs.Count > 1)
                    {
                        // For a configuration of this level with several predecessors, store is
                        // the last predecessor after the first that is not marked tested4, or the
                        // first predecessor when no later one qualifies; edges from every other
                        // predecessor not marked tested4 are removed. Example: predecessors [P, Q,
                        // R], none marked, keep only R.
                        Configuration store = prevConf.prevConfs[0];
                        for (int i = 1; i < prevConf.prevConfs.Count; i++)
                            if (!prevConf.prevConfs[i].tested4) store = prevConf.prevConfs[i];
                        for (int i = 0; i < prevConf.prevConfs.Count; i++)
                            if (prevConf.prevConfs[i] != store && !prevConf.prevConfs[i].tested4)
                            {
                                for (int j = 0; j < prevConf.prevConfs[i].actions.Count; j++)
                                    if (prevConf.prevConfs[i].actions[j].newConf == prevConf)
                                    {
                                        prevConf.prevConfs[i].actions.RemoveAt(j); j--;
                                        if (prevConf.prevConfs[i].actions.Count == 0 && !prevToRemove.Contains(prevConf.prevConfs[i]))
                                            prevToRemove.Add(prevConf.prevConfs[i]);
                                        break;
                                    }
                                prevConf.prevConfs.RemoveAt(i);
                                i--;
                            }

                    }

                foreach (List<Configuration> lis in listSCC)
                {
                    // For each cycle, the first edge met from an earlier-level predecessor not
                    // marked tested4 is kept and later ones are removed, so the cycle keeps a
                    // single entry from above; predecessors left without actions are queued.
                    bool brn = false;
                    foreach (Configuration sta in lis)
                    {
                        for (int i = 0; i < sta.prevConfs.Count; i++)
                            if (removedFromPrev.Contains(sta.prevConfs[i]) && !sta.prevConfs[i].tested4)
                                if (!brn) brn = true;
                                else
                                {
                                    for (int j = 0; j < sta.prevConfs[i].actions.Count; j++)
                                        if (sta.prevConfs[i].actions[j].newConf == sta)
                                        {
                                            sta.prevConfs[i].actions.RemoveAt(j); j--;
                                            if (sta.prevConfs[i].actions.Count == 0 && !prevToRemove.Contains(sta.prevConfs[i]))
                                                prevToRemove.Add(sta.prevConfs[i]);
                                            break;
                                        }
                                    sta.prevConfs.RemoveAt(i);
                                    i--;
                                }
                    }
                }
                foreach (List<Configuration> lis in listSCC)
                {
                    // For each cycle, the first edge to each next-level target is kept and
                    // sccPrevR records that target. The else belongs to the nearest if, so it runs
                    // for a later edge from the cycle to a target already recorded, and that edge
                    // is removed; a member left without actions is queued in prevToRemove.
                    List<Configuration> sccPrevR = new List<Configuration>();
                    foreach (Configuration conz in lis)
                        // redundantne povezave iz SCC v naslednji nivo
                        for (int i = 0; i < conz.actions.Count; i++)
                            if (thisactionsToRemove.Contains(conz.actions[i]))
                                if (!sccPrevR.Contains(conz.actions[i].newConf)) sccPrevR.Add(conz.actions[i].newConf);

                            else
                            {
                                for (int j = 0; j < conz.actions[i].newConf.prevConfs.Count; j++)
                                    if (conz.actions[i].newConf.prevConfs[j] == conz)
                                    {
                                        conz.actions[i].newConf.prevConfs.RemoveAt(j);
                                        conz.actions.RemoveAt(i); i--;
                                        if (conz.actions.Count == 0) prevToRemove.Add(conz);
                                        break;
                                    }
                            }
                }

                // The distinct targets of the forward edges recorded in this pass form the next
                // level.
                pronnext = new List<Configuration>();
                foreach (Configuration.ConfAction conzd in thisactionsToRemove)
                    if (!pronnext.Contains(conzd.newConf)) pronnext.Add(conzd.newConf);

                // The processed level joins removedFromPrev before the loop moves on, and lev
                // becomes the number of the level expanded next.
                foreach (Configuration conf in pronext)
                    removedFromPrev.Add(conf);
                toRemove = pronext;
                pronext = pronnext;
                pronnext = new List<Configuration>();
                lev++;

                // Cascade: each queued configuration detaches its predecessors not marked tested4
                // and queues any predecessor that loses its last action. A configuration left with
                // neither actions nor predecessors is removed from every level list and from
                // configurations.
                while (prevToRemove.Count > 0)
                {
                    Configuration pr = prevToRemove[0];
                    prevToRemove.RemoveAt(0);
                    for (int i = 0; i < pr.prevConfs.Count; i++)
                        if (!pr.prevConfs[i].tested4)
                        {
                            for (int j = 0; j < pr.prevConfs[i].actions.Count; j++)
                                if (pr.prevConfs[i].actions[j].newConf == pr)
                                {
                                    pr.prevConfs[i].actions.RemoveAt(j); j--;
                                    if (pr.prevConfs[i].actions.Count == 0 && !prevToRemove.Contains(pr.prevConfs[i]))
                                        prevToRemove.Add(pr.prevConfs[i]);
                                    break;
                                }
                            pr.prevConfs.RemoveAt(i);
                            i--;
                        }
                    if (pr.actions.Count == 0 && pr.prevConfs.Count == 0)
                    {
                        if (pronext.Contains(pr)) pronext.Remove(pr);
                        if (toRemove.Contains(pr)) toRemove.Remove(pr);
                        if (removedFromPrev.Contains(pr)) removedFromPrev.Remove(pr);
                        configurations.Remove(pr);
                    }

                }
            }

            // Each target of a back edge is expanded again in a breadth-first walk forward.
            // Check_action appends actions to a configuration that was already expanded, and the j
            // loop drops an action when a later one in the list has the same target, so one edge
            // per target remains. Configurations met on the way are taken out of notToRemove.
            while (notToRemove.Count > 0)
            {
                pronext = new List<Configuration>();
                pronnext = new List<Configuration>();
                removedFromPrev = new List<Configuration>();
                pronnext.Add(notToRemove[0]); notToRemove.RemoveAt(0);
                while (pronnext.Count > 0)
                {
                    foreach (Configuration nexConf in pronnext)
                    {
                        Configuration testthis = nexConf;
                        Check_action(ref testthis, nexConf.level, ref maxLevel, ref maxStates, ref configurations, ref toCheck);
                        for (int i = 0; i < nexConf.actions.Count; i++)
                        {
                            Configuration.ConfAction ca = nexConf.actions[i];
                            // pronnext is the layer being expanded, pronext collects the next
                            // layer, and removedFromPrev holds the layers already expanded in this
                            // walk.
                            if (!removedFromPrev.Contains(ca.newConf) && !pronnext.Contains(ca.newConf) && !pronext.Contains(ca.newConf))
                                pronext.Add(ca.newConf);
                            for (int j = i + 1; j < nexConf.actions.Count; j++)
                                if (nexConf.actions[j].newConf == ca.newConf)
                                {
                                    nexConf.actions.RemoveAt(i); i--;
                                    break;
                                }
                            if (notToRemove.Contains(ca.newConf)) notToRemove.Remove(ca.newConf);
                        }
                    }
                    foreach (Configuration n in pronnext) removedFromPrev.Add(n);
                    pronnext = pronext;
                    pronext = new List<Configuration>();
                }
            }
            toCheck = null;
            modelReady = true;
        }



        public Configuration servDeadlock(List<string> names)   // server deadlock - prvi protiprimer
        {
            // Finds configurations from which none of the named servers can become active again. A
            // configuration is a candidate when every named server has servAct false. Candidates
            // that lead, directly or through other candidates, to a configuration where a named
            // server is active are cleared layer by layer backwards through prevConfs. The
            // candidates left in poTDoA cannot reach such activity.
            allConfigurations = null;
            List<int> serInd = new List<int>();
            for (int i = 0; i < servers.Count; i++)
                if (names.Contains(servers[i].name)) serInd.Add(i);
            // When no server has any of the given names the result is null, the same as when no
            // deadlock is found.
            if (serInd.Count == 0) return null;
            List<Configuration> potDoA = new List<Configuration>();//dosegljive
            List<Configuration> poTDoA = new List<Configuration>(); // nedoseglijve
            bool possible;
            foreach (Configuration someConf in configurations)
            {
                possible = true;
                foreach (int ind in serInd)
                    if (someConf.servAct[ind]) possible = false;
                // possDeadlock and tested are written on every configuration, so marks left by
                // another check are overwritten.
                someConf.possDeadlock = possible;
                someConf.tested = !possible;
                if (!someConf.possDeadlock) potDoA.Add(someConf);
                else poTDoA.Add(someConf);
            }

            // Example: in a chain A → B → C where the named server is active only in A, neither B
            // nor C leads back to A, so both stay in poTDoA and B, the one with the lower level,
            // is returned. An extra action C → A would clear C and then B.
            List<Configuration> postblizu = new List<Configuration>();
            foreach (Configuration star in potDoA)
                foreach (Configuration pred in star.prevConfs)
                    if (!pred.tested && pred.possDeadlock)
                    {
                        pred.tested = true;
                        postblizu.Add(pred);
                    }
            while (postblizu.Count > 0)
            {
                List<Configuration> postblizuu = new List<Configuration>();
                foreach (Configuration star in postblizu)
                    foreach (Configuration pred in star.prevConfs)
                        if (!pred.tested && pred.possDeadlock)
                        {
                            pred.tested = true;
                            postblizuu.Add(pred);
                        }
                foreach (Configuration prenese in postblizu)
                {
                    poTDoA.Remove(prenese);
                    potDoA.Add(prenese);
                    prenese.possDeadlock = false;
                }
                postblizu = postblizuu;
            }
            // The result is the lowest-level configuration left, the first found on ties; with
            // allConf set, allConfigurations also lists every configuration left.
            if (poTDoA.Count > 0)
            {
                if (allConf) allConfigurations = new List<Configuration>();
                int min = -1;
                Configuration exConf = null;
                foreach (Configuration poe in poTDoA)
                {
                    if (min < 0 || (min >= 0 && poe.level < min))
                    {
                        min = poe.level; exConf = poe;
                    }
                    if (allConf) allConfigurations.Add(poe);
                }
                return exConf;
            }
            else return null;
        }

        public Configuration agDeadlock(List<string> names)   // agent deadlock - prvi protiprimer
        {
            // Uses the same backward clearing as servDeadlock, but a configuration is a candidate
            // only when every named agent has no firing action and still holds a message. A named
            // agent whose message is empty rules the configuration out.
            allConfigurations = null;
            List<int> serInd = new List<int>();
            for (int i = 0; i < agents.Count; i++)
                if (names.Contains(agents[i].name)) serInd.Add(i);
            if (serInd.Count == 0) return null;
            List<Configuration> potDoA = new List<Configuration>();//dosegljive
            List<Configuration> poTDoA = new List<Configuration>(); // nedoseglijve
            bool possible;
            foreach (Configuration someConf in configurations)
            {
                possible = true;
                foreach (int ind in serInd)
                    if (someConf.agAct[ind] || someConf.messages[ind].mess == "") possible = false;
                someConf.possDeadlock = possible;
                someConf.tested = !possible;
                if (!someConf.possDeadlock) potDoA.Add(someConf);
                else poTDoA.Add(someConf);
            }

            List<Configuration> postblizu = new List<Configuration>();
            foreach (Configuration star in potDoA)
                foreach (Configuration pred in star.prevConfs)
                    if (!pred.tested && pred.possDeadlock)
                    {
                        pred.tested = true;
                        postblizu.Add(pred);
                    }
            while (postblizu.Count > 0)
            {
                List<Configuration> postblizuu = new List<Configuration>();
                foreach (Configuration star in postblizu)
                    foreach (Configuration pred in star.prevConfs)
                        if (!pred.tested && pred.possDeadlock)
                        {
                            pred.tested = true;
                            postblizuu.Add(pred);
                        }
                foreach (Configuration prenese in postblizu)
                {
                    poTDoA.Remove(prenese);
                    potDoA.Add(prenese);
                    prenese.possDeadlock = false;
                }
                postblizu = postblizuu;
            }
            if (poTDoA.Count > 0)
            {
                if (allConf) allConfigurations = new List<Configuration>();
                int min = -1;
                Configuration exConf = null;
                foreach (Configuration poe in poTDoA)
                {
                    if (min < 0 || (min >= 0 && poe.level < min))
                    {
                        min = poe.level; exConf = poe;
                    }
                    if (allConf) allConfigurations.Add(poe);
                }
                return exConf;
            }
            else return null;
        }




        public void Find_PAS(Configuration conf)
        {
            // Collects into PAS, and also into Diff, every configuration from which conf can be
            // reached, walking predecessors layer by layer. Configurations marked inCycle or
            // tested2 are neither collected nor passed through. conf itself is added only if it
            // precedes itself on such a path, and each collected configuration gets tested3.
            PAS = new List<Configuration>();
            Diff = new List<Configuration>();
            List<Configuration> cinPrev;
            List<Configuration> prevPrev = new List<Configuration>();
            prevPrev.Add(conf);
            while (prevPrev.Count > 0)
            {
                cinPrev = new List<Configuration>();
                foreach (Configuration prev in prevPrev)
                {
                    foreach (Configuration preprev in prev.prevConfs)
                        if (!PAS.Contains(preprev) && !cinPrev.Contains(preprev) && !preprev.inCycle && !preprev.tested2)
                        {
                            preprev.tested3 = true;
                            PAS.Add(preprev);
                            Diff.Add(preprev);
                            cinPrev.Add(preprev);
                        }
                }
                prevPrev = cinPrev;
            }
        }

        public Configuration agPossTerm(List<string> names)   // check - possible termination - 
        {
            /* Velja: vsi agenti - za katere se pregleda
             * - ko je aktivni nimajo vec sporocil
             * "" - tako je narejen
             */
            allConfigurations = null;
            // Finds configurations in which every named agent has terminated and from which no
            // configuration with an unterminated named agent can be reached. It uses the same
            // backward clearing as servDeadlock with agTerm as the test, and keeps its marks in
            // possDeadlock and tested.
            List<int> serInd = new List<int>();
            for (int i = 0; i < agents.Count; i++)
                if (names.Contains(agents[i].name)) serInd.Add(i);
            if (serInd.Count == 0) return null;
            List<Configuration> potDoA = new List<Configuration>();//dosegljive
            List<Configuration> poTDoA = new List<Configuration>(); // nedoseglijve
            bool possible;
            foreach (Configuration someConf in configurations)
            {
                possible = true;
                foreach (int ind in serInd)
                    if (!someConf.agTerm[ind]) possible = false;
                someConf.possDeadlock = possible;
                someConf.tested = !possible;
                if (!someConf.possDeadlock) potDoA.Add(someConf);
                else poTDoA.Add(someConf);
            }

            List<Configuration> postblizu = new List<Configuration>();
            foreach (Configuration star in potDoA)
                foreach (Configuration pred in star.prevConfs)
                    if (!pred.tested && pred.possDeadlock)
                    {
                        pred.tested = true;
                        postblizu.Add(pred);
                    }
            while (postblizu.Count > 0)
            {
                List<Configuration> postblizuu = new List<Configuration>();
                foreach (Configuration star in postblizu)
                    foreach (Configuration pred in star.prevConfs)
                        if (!pred.tested && pred.possDeadlock)
                        {
                            pred.tested = true;
                            postblizuu.Add(pred);
                        }
                foreach (Configuration prenese in postblizu)
                {
                    poTDoA.Remove(prenese);
                    potDoA.Add(prenese);
                    prenese.possDeadlock = false;
                }
                postblizu = postblizuu;
            }
            if (poTDoA.Count > 0)
            {
                if (allConf) allConfigurations = new List<Configuration>();
                int min = -1;
                Configuration exConf = null;
                foreach (Configuration poe in poTDoA)
                {
                    if (min < 0 || (min >= 0 && poe.level < min))
                    {
                        min = poe.level; exConf = poe;
                    }
                    if (allConf) allConfigurations.Add(poe);
                }
                return exConf;
            }
            else return null;
        }



        public void Find_FUT(Configuration conf)
        {
            // Forward counterpart of Find_PAS: FUT and Diff both receive every configuration
            // reachable from conf through actions, skipping, and not passing through, those marked
            // inCycle or tested2. termInFinal ends true when conf or any collected configuration
            // has term set.
            FUT = new List<Configuration>();
            Diff = new List<Configuration>();
            termInFinal = conf.term;
            List<Configuration> cinNext;
            List<Configuration> nextNext = new List<Configuration>();
            nextNext.Add(conf);
            while (nextNext.Count > 0)
            {
                cinNext = new List<Configuration>();
                foreach (Configuration nex in nextNext)
                {
                    foreach (Configuration.ConfAction ca in nex.actions)
                        if (!FUT.Contains(ca.newConf) && !cinNext.Contains(ca.newConf)
                            && !ca.newConf.inCycle && !ca.newConf.tested2)
                        {
                            if (ca.newConf.term) termInFinal = true;
                            ca.newConf.tested3 = true;
                            FUT.Add(ca.newConf);
                            Diff.Add(ca.newConf);
                            cinNext.Add(ca.newConf);
                        }
                }
                nextNext = cinNext;
            }
        }

        public void Find_Diff_FUT(Configuration conf)
        {
            // Walks forward from conf, adds every successor it meets to FUT and removes it from
            // Diff, which must already have been built by Find_PAS or Find_FUT. The walk continues
            // only through configurations not marked inFinal and marks those tested4; termInFinal
            // is set from conf alone.
            FUT = new List<Configuration>();
            termInFinal = conf.term;
            List<Configuration> cinNext;
            List<Configuration> nextNext = new List<Configuration>();
            conf.tested4 = true;
            nextNext.Add(conf);
            while (nextNext.Count > 0)
            {
                cinNext = new List<Configuration>();
                foreach (Configuration nex in nextNext)
                {
                    foreach (Configuration.ConfAction ca in nex.actions)
                    {
                        if (Diff.Contains(ca.newConf))
                        {
                            Diff.Remove(ca.newConf);
                        }
                        if (!FUT.Contains(ca.newConf) && !cinNext.Contains(ca.newConf) &&
                            !nextNext.Contains(ca.newConf) && !ca.newConf.inFinal)
                        {
                            ca.newConf.tested4 = true;
                            cinNext.Add(ca.newConf);
                        }
                        if (!FUT.Contains(ca.newConf)) FUT.Add(ca.newConf);
                    }
                }
                nextNext = cinNext;
            }
        }


        public void Find_Diff_PAS(Configuration conf)
        {
            // Walks backward from conf, adds every predecessor it meets to PAS and removes it from
            // Diff; the walk continues only through configurations not marked inCycle.
            // agTermination calls it right after Find_FUT on the same configuration, so Diff then
            // keeps the members of the forward region that this backward walk did not meet.
            PAS = new List<Configuration>();
            termInFinal = conf.term;
            List<Configuration> cinPrev;
            List<Configuration> prevPrev = new List<Configuration>();
            conf.tested4 = true;
            prevPrev.Add(conf);
            while (prevPrev.Count > 0)
            {
                cinPrev = new List<Configuration>();
                foreach (Configuration prev in prevPrev)
                {
                    foreach (Configuration prevPre in prev.prevConfs)
                    {
                        if (Diff.Contains(prevPre))
                        {
                            Diff.Remove(prevPre);
                        }
                        if (!PAS.Contains(prevPre) && !cinPrev.Contains(prevPre) &&
                            !prevPrev.Contains(prevPre) && !prevPre.inCycle)
                        {
                            prevPre.tested4 = true;
                            cinPrev.Add(prevPre);
                        }
                        if (!PAS.Contains(prevPre)) PAS.Add(prevPre);
                    }
                }
                prevPrev = cinPrev;
            }
        }

        public Configuration agTermination(List<string> names)   // check termination
        {
            // Returns null when no agent has any of the names, when iniConf already has every
            // named agent terminated (exampleTerm is then iniConf), or when no counterexample is
            // found. Otherwise it returns the configuration where a non-terminating part starts,
            // and noTermLoop may hold a loop through it, listed against the direction of the
            // actions and ending with that configuration.
            allConfigurations = null;
            List<int> serInd = new List<int>();
            for (int i = 0; i < agents.Count; i++)
                if (names.Contains(agents[i].name)) serInd.Add(i);
            if (serInd.Count == 0) return null;

            exampleTerm = null;
            noTermLoop = new List<Configuration>();
            bool atterm = true;
            foreach (int ind in serInd)
                if (!iniConf.agTerm[ind]) atterm = false;
            if (atterm)
            {
                exampleTerm = iniConf;
                return null;
            }
            // With a single configuration, iniConf is returned because it is not terminated; it
            // goes into noTermLoop only when it has an action, which can then only be a self loop.
            if (configurations.Count == 1)
            {
                if (iniConf.actions.Count > 0)
                    noTermLoop.Add(iniConf);
                return iniConf;
            }
            // Termination
            // search in backwards from the initial configuration
            List<Configuration> potDoA = new List<Configuration>();// terminacija
            List<Configuration> poTDoA = new List<Configuration>(); // ni terminacije
            List<Configuration> notInCycle = new List<Configuration>(); // niso na poti nazaj v zacetno
            // All marker flags used by the search are cleared and term is recomputed for the named
            // agents; exampleTerm becomes the lowest-level terminated configuration, the first on
            // ties.
            foreach (Configuration someConf in configurations)
            {
                someConf.tested = false;
                someConf.tested2 = false;
                someConf.tested3 = false;
                someConf.tested4 = false;
                atterm = true;
                foreach (int ind in serInd)
                    if (!someConf.agTerm[ind]) atterm = false;
                someConf.term = atterm;
                someConf.inFinal = false;
                someConf.inCycle = false;
                if (atterm)
                {
                    potDoA.Add(someConf);
                    if (exampleTerm == null || someConf.level < exampleTerm.level) exampleTerm = someConf;
                }
                else poTDoA.Add(someConf);
                notInCycle.Add(someConf);
            }

            // A backward walk from iniConf marks inCycle on every configuration that can reach
            // iniConf; iniConf gets the mark once it appears as a predecessor. pathToTerm records
            // whether any of these has term set, and notInCycle keeps those that cannot return to
            // iniConf.
            List<Configuration> lisAct = new List<Configuration>();
            iniConf.tested = true;
            lisAct.Add(iniConf);
            List<Configuration> newAct = new List<Configuration>();

            bool pathToTerm = false;

            while (lisAct.Count > 0)
            {
                List<Configuration> nextAct = new List<Configuration>();
                foreach (Configuration po in lisAct)
                    foreach (Configuration prev in po.prevConfs)
                    {
                        if (!prev.tested)
                        {
                            prev.tested = true;
                            prev.inCycle = true;
                            if (prev.term) pathToTerm = true;
                            newAct.Add(prev);
                            nextAct.Add(prev);
                            notInCycle.Remove(prev);
                        }
                        if (prev == iniConf && !iniConf.inCycle)
                        {
                            iniConf.inCycle = true;
                            newAct.Add(iniConf);
                            notInCycle.Remove(iniConf);
                        }
                    }

                lisAct = nextAct;
            }
            // When every configuration can return to iniConf, a terminated one on those paths
            // gives null. Otherwise the loop is built backwards from iniConf by always taking the
            // lowest-level predecessor; in a model built breadth-first, each other configuration
            // has a predecessor one level lower, so the walk reaches iniConf at level 0.
            if (notInCycle.Count == 0)
            {
                if (pathToTerm) return null;
                Configuration curOne = iniConf;
                int minLev = -1;
                Configuration nextOne = null;
                foreach (Configuration fin in curOne.prevConfs)
                    if (minLev < 0 || fin.level < minLev)
                    {
                        nextOne = fin; minLev = fin.level;
                    }
                curOne = nextOne;
                while (curOne != iniConf)
                {
                    noTermLoop.Add(curOne);
                    minLev = -1;
                    nextOne = null;
                    foreach (Configuration fin in curOne.prevConfs)
                        if (minLev < 0 || fin.level < minLev)
                        {
                            nextOne = fin; minLev = fin.level;
                        }
                    curOne = nextOne;
                }
                noTermLoop.Add(iniConf);
                lisAct.Add(iniConf);
                return iniConf;
            }

            // iskanje koncnih podgrafov brez terminacije
            lisAct = new List<Configuration>();
            // Otherwise a forward walk from iniConf looks for a closed region without termination.
            // Unterminated targets that can return to iniConf are simply followed. Other
            // unterminated targets are followed on first arrival and analysed when reached again,
            // that is, when they are already marked tested2.
            iniConf.tested2 = true;
            lisAct.Add(iniConf);
            List<Configuration> finals = new List<Configuration>();
            List<Configuration> lisAct1;
            while (lisAct.Count > 0)
            {
                lisAct1 = new List<Configuration>();
                foreach (Configuration trans in lisAct)
                {
                    foreach (Configuration.ConfAction ca in trans.actions)
                        if (ca.newConf.inCycle)
                        {
                            if (!ca.newConf.term && !ca.newConf.tested2)
                            {
                                ca.newConf.tested2 = true;
                                lisAct1.Add(ca.newConf);
                            }
                        }
                        else if (!ca.newConf.term && !ca.newConf.inFinal)
                        {
                            if (ca.newConf.tested2)
                            {
                                // Find_FUT gathers the target's forward region; a target without
                                // actions is an end state with unterminated named agents, so it is
                                // returned at once.
                                Find_FUT(ca.newConf);
                                if (ca.newConf.actions.Count == 0)
                                {
                                    if (!ca.newConf.term) return ca.newConf;
                                    ca.newConf.inFinal = true;
                                    ca.newConf.tested2 = true;
                                    finals.Add(ca.newConf);
                                }
                                else
                                {
                                    // Find_Diff_PAS strips from Diff the members of that region
                                    // that lead back to the target. An empty Diff with a non-empty
                                    // FUT means the region closes around the target: with no
                                    // terminated configuration in it, the target starts a
                                    // non-terminating loop; with one, the whole region is marked
                                    // inFinal and is not analysed again.
                                    Find_Diff_PAS(ca.newConf);
                                    if (Diff.Count == 0 && FUT.Count > 0)
                                    {
                                        if (!termInFinal)
                                        {
                                            // konkretni primer zanke brez terminacije
                                            if (ca.newConf.actions.Count > 0)
                                            {
                                                // The loop example first follows, from the target,
                                                // the successor with the highest level above the
                                                // current one until no successor is deeper; lastConf
                                                // is the end of that path.
                                                List<Configuration> path = new List<Configuration>();
                                                path.Add(ca.newConf);
                                                Configuration curConf = ca.newConf;
                                                Configuration nextConf = null;
                                                Configuration lastConf;
                                                do
                                                {
                                                    nextConf = null;
                                                    int maxLev = curConf.level;
                                                    foreach (Configuration.ConfAction deeper in curConf.actions)
                                                        if (deeper.newConf.level > maxLev)
                                                        {
                                                            nextConf = deeper.newConf;
                                                            maxLev = deeper.newConf.level;
                                                        }
                                                    if (nextConf != null) path.Add(nextConf);
                                                    curConf = nextConf;
                                                } while (nextConf != null);
                                                lastConf = path[path.Count - 1];
                                                if (lastConf.actions.Count > 0)
                                                {
                                                    // From the target the loop is closed backwards. Each
                                                    // round searches forward from lastConf, layer by
                                                    // layer, for a configuration with an action into
                                                    // nextConf, records it and steps to it, until
                                                    // lastConf is reached. noTermLoop therefore starts
                                                    // with the target, followed by its predecessors on
                                                    // the way back to lastConf.
                                                    nextConf = ca.newConf;
                                                    noTermLoop.Add(ca.newConf);
                                                    List<Configuration> startList = new List<Configuration>();
                                                    startList.Add(lastConf);
                                                    Configuration predConf;
                                                    while (nextConf != path[path.Count - 1])
                                                    {
                                                        predConf = null;
                                                        List<Configuration> search = startList;
                                                        if (!search.Contains(ca.newConf))
                                                        {
                                                            do
                                                            {
                                                                List<Configuration> searchNext = new List<Configuration>();
                                                                foreach (Configuration srch in search)
                                                                    foreach (Configuration.ConfAction sa in srch.actions)
                                                                        if (!searchNext.Contains(sa.newConf) && !search.Contains(sa.newConf))
                                                                        {
                                                                            searchNext.Add(sa.newConf);
                                                                            if (sa.newConf == nextConf) predConf = srch;
                                                                        }
                                                                search = searchNext;
                                                            } while (predConf == null);
                                                        }
                                                        if (predConf != null && predConf != path[path.Count - 1]) noTermLoop.Add(predConf);
                                                        nextConf = predConf;
                                                    }
                                                }
                                                // path is appended in reverse, from lastConf down to
                                                // the target's first successor, skipping the target
                                                // already at the front.
                                                for (int i = path.Count - 1; i >= 0; i--)
                                                    if (path[i] != noTermLoop[0]) noTermLoop.Add(path[i]);
                                            }
                                            // The target moves from the front to the end, so the
                                            // list gives the loop against the direction of the
                                            // actions and ends with the returned configuration.
                                            // Example: with target T, path T, U, V and actions V →
                                            // W → T, the list becomes W, V, U, T.
                                            noTermLoop.Add(noTermLoop[0]);
                                            noTermLoop.RemoveAt(0);
                                            return ca.newConf;
                                        }
                                        foreach (Configuration fin in FUT)
                                        {
                                            fin.inFinal = true;
                                            fin.tested2 = true;
                                            finals.Add(fin);
                                        }
                                    }
                                }
                            }
                            else if (!ca.newConf.tested2)
                            {
                                ca.newConf.tested2 = true;
                                lisAct1.Add(ca.newConf);
                            }
                        }
                }
                // Targets already marked inFinal are dropped from the next layer, so closed
                // regions found earlier are not walked again.
                for (int i = 0; i < lisAct1.Count; i++)
                {
                    Configuration nirMs = lisAct1[i];
                    nirMs.tested2 = true;
                    if (nirMs.inFinal)
                    {
                        lisAct1.RemoveAt(i); i--;
                    }
                }
                lisAct = lisAct1;
            }
            // No unterminated end state and no closed region without termination was found.
            return null;
        }

        public Configuration agTermination2(List<string> names)   // check termination
        {
            // Termination check without a loop example. A backward walk marks every configuration
            // that can reach one where all named agents have terminated, and the first
            // configuration in configurations order that cannot is returned; null then means every
            // configuration can reach termination. Predecessors of iniConf are not followed.
            allConfigurations = null;
            noTermLoop = new List<Configuration>();   // no loop is searched here
            List<Configuration> allFinals = null;
            List<int> serInd = new List<int>();
            for (int i = 0; i < agents.Count; i++)
                if (names.Contains(agents[i].name)) serInd.Add(i);
            if (serInd.Count == 0) return null;
            exampleTerm = null;
            List<Configuration> potDoA = new List<Configuration>();// terminacija
            int minLev = -1;
            Configuration firLev = null;
            foreach (Configuration conf in configurations)
            {
                // atterm is true here when some named agent has not terminated, so tested starts
                // true exactly on the configurations where all named agents have terminated.
                bool atterm = false;
                foreach (int ind in serInd)
                    if (!conf.agTerm[ind]) atterm = true;
                conf.tested = !atterm;
                if (!atterm)
                {
                    potDoA.Add(conf);
                    if (firLev == null || conf.level < firLev.level)
                    {
                        firLev = conf; minLev = firLev.level;
                    }
                }
            }
            if (allConf) allFinals = potDoA;
            // With no terminated configuration at all the result is null and exampleTerm stays
            // null, whereas a null result after the full check leaves exampleTerm set to the
            // lowest-level terminated configuration.
            if (potDoA.Count == 0) return null;
            while (potDoA.Count > 0)
            {
                List<Configuration> dodaj1 = new List<Configuration>();
                foreach (Configuration po in potDoA)
                    if (po != iniConf)
                        foreach (Configuration pred in po.prevConfs)
                            if (!pred.tested)
                            {
                                bool isindd = false;
                                foreach (Configuration si in dodaj1)
                                    if (si == pred) isindd = true;
                                if (!isindd) dodaj1.Add(pred);
                            }
                foreach (Configuration po in dodaj1)
                    po.tested = true;
                potDoA = dodaj1;
            }
            foreach (Configuration noconf in configurations)
            {
                if (!noconf.tested)
                {
                    // With allConf set, allConfigurations lists every configuration that cannot
                    // reach termination; when the check succeeds it holds the terminated
                    // configurations instead.
                    if (allConf)
                    {
                        allConfigurations = new List<Configuration>();
                        foreach (Configuration posconf in configurations)
                        {
                            if (!posconf.tested) allConfigurations.Add(posconf);
                        }
                    }
                    return noconf;
                }
            }

            exampleTerm = firLev;
            if (allConf) allConfigurations = allFinals;
            return null;
        }

        public void create_Bouded_model()   // creates a Kripke models to a given bounded level
        {
            // Starts a bounded search: bounded_Model gets sphere 0 holding iniConf, and nothing is
            // expanded yet, since add_Bounded_shpere grows the model by one sphere per call.
            // prepare_model has already put iniConf in configurations and toCheck, and the next
            // two lines add it to each list once more.
            prepare_model();
            reduction = false;
            bounded_Model = new List<List<Configuration>>();
            bounded_Model.Add(new List<Configuration>());
            bounded_Model[0].Add(iniConf);
            configurations.Add(iniConf);
            toCheck.Add(iniConf);
            modelReady = false;

        }

        /// <summary>
        /// Expands every configuration of the last sphere and collects the newly created successors
        /// into a new sphere. Nothing happens when the last sphere is empty, because the model is
        /// then complete.
        /// </summary>
        public void add_Bounded_shpere(ref List<List<Configuration>> spheres, ref List<Configuration> configurations, ref List<Configuration> toCheck)
        {
            if (spheres[spheres.Count - 1].Count == 0) return;
            spheres.Add(new List<Configuration>());
            // toCheck is refilled with the previous sphere in order. Check_action appends new
            // successors at the end, so removing the front element each time leaves exactly the
            // newly created configurations once the loop ends.
            toCheck = new List<Configuration>();
            foreach (Configuration testedConf in spheres[spheres.Count - 2])
                toCheck.Add(testedConf);
            for (int i = 0; i < spheres[spheres.Count - 2].Count; i++)
            {
                Configuration testedConf = spheres[spheres.Count - 2][i];
                toCheck.RemoveAt(0);
                // Every configuration of the sphere is expanded with the same level, the new
                // sphere's index, so its new successors get that index plus one. Starting from
                // spheres holding only sphere 0, the new sphere has index 1 and its configurations
                // get level 2.
                Check_action(ref testedConf, spheres.Count - 1,
                ref maxLevel, ref maxStates, ref configurations, ref toCheck);
            }
            foreach (Configuration conf in toCheck)
                spheres[spheres.Count - 1].Add(conf);
        }
        public void check_past_crawlers(List<Configuration> space, List<Configuration> crawlers, ref List<Configuration> fallers)
        {
            // Walks backward from the crawlers, through predecessors that lie in space, layer by
            // layer, and removes from fallers every configuration equal in content to one met on
            // the walk. It stops once fallers is empty or a layer adds nothing new. Matching uses
            // Configuration.Equals, so a faller from another search counts as found when it holds
            // the same states and messages.
            if (crawlers.Count == 0) return;
            List<List<Configuration>> past_Crawlers = new List<List<Configuration>>();
            past_Crawlers.Add(new List<Configuration>());
            // pasteds keeps every configuration already placed in a layer, so each one enters the
            // walk only once.
            List<Configuration> pasteds = new List<Configuration>(); // ze preverjeni
            foreach (Configuration conf in crawlers)
            {
                past_Crawlers[0].Add(conf);
                pasteds.Add(conf);
            }
            while (past_Crawlers[past_Crawlers.Count - 1].Count > 0)
            {
                for (int i = 0; i < fallers.Count; i++)
                {
                    bool yes = false;
                    for (int j = 0; j < past_Crawlers[past_Crawlers.Count - 1].Count && !yes; j++)
                        if (past_Crawlers[past_Crawlers.Count - 1][j].Equals(fallers[i]))
                        {
                            fallers.RemoveAt(i); i--; yes = true;
                            break;
                        }
                }
                if (fallers.Count == 0) { past_Crawlers = null; return; }

                past_Crawlers.Add(new List<Configuration>());

                foreach (Configuration crawler in past_Crawlers[past_Crawlers.Count - 2])
                    foreach (Configuration crawl in crawler.prevConfs)
                        if (!past_Crawlers[past_Crawlers.Count - 1].Contains(crawl) && space.Contains(crawl) && !pasteds.Contains(crawl))
                        {
                            past_Crawlers[past_Crawlers.Count - 1].Add(crawl);
                            pasteds.Add(crawl);
                        }
            }
            past_Crawlers = null;
        }

        public void find_Fallers(bool serv, List<string> names, ref List<Configuration> fallers, ref List<Configuration> dead)
        /* 
         * true servers
         * false Agents
         * fallers - konfiguracije z akcijami, v katerih noben od izbranih ni aktiven
         * dead - konfiguracije brez akcij, v katerih noben od izbranih ni aktiven
         */
        {
            // Sorts the configurations of every sphere except the last, which add_Bounded_shpere
            // leaves unexpanded, with no actions or flags yet. Configurations where none of the
            // named servers or agents is active go to dead when they have no actions and to
            // fallers otherwise. For agents, a terminated agent counts as active, so a
            // configuration where a named agent has finished lands in neither list.
            fallers = new List<Configuration>();
            dead = new List<Configuration>();
            List<int> serInd = null;
            List<int> agInd = null;

            if (serv)
            {
                serInd = new List<int>();
                for (int i = 0; i < servers.Count; i++)
                    if (names.Contains(servers[i].name)) serInd.Add(i);
                // When no name matches, both lists stay empty.
                if (serInd.Count == 0) return;
            }
            else
            {
                agInd = new List<int>();
                for (int i = 0; i < agents.Count; i++)
                    if (names.Contains(agents[i].name)) agInd.Add(i);
                if (agInd.Count == 0) return;
            }

            for (int j = 0; j < bounded_Model.Count - 1; j++)
            {
                foreach (Configuration morcAn in bounded_Model[j])
                {
                    if (morcAn.actions.Count == 0)
                    {
                        bool smrtan = false;
                        if (serv)
                        {
                            foreach (int ind in serInd)
                                if (morcAn.servAct[ind]) smrtan = true;
                        }
                        else
                        {
                            foreach (int ind in agInd)
                                if (morcAn.agAct[ind] || morcAn.agTerm[ind]) smrtan = true;
                        }
                        if (!smrtan) dead.Add(morcAn);
                    }
                    else
                    {
                        bool smrtan = false;
                        if (serv)
                        {
                            foreach (int ind in serInd)
                                if (morcAn.servAct[ind]) smrtan = true;
                        }
                        else
                        {
                            foreach (int ind in agInd)
                                if (morcAn.agAct[ind] || morcAn.agTerm[ind]) smrtan = true;
                        }
                        if (!smrtan) fallers.Add(morcAn);
                    }
                }
            }

        }
        public void find_Crawlers(bool serv, List<string> names, List<List<Configuration>> spheres, ref List<Configuration> crawlers, ref List<Configuration> dead)
        /* 
         * true servers
         * false Agents
         * crawlers - konfiguracije z akcijami, v katerih je kateri od izbranih aktiven
         * dead - konfiguracije brez akcij, v katerih noben od izbranih ni aktiven
         */
        {
            // Same scan over the given spheres except the last, but the configurations with
            // actions kept here are those where at least one named server, or named agent, is
            // active or, for agents, terminated. dead is filled as in find_Fallers.
            crawlers = new List<Configuration>();
            dead = new List<Configuration>();
            List<int> serInd = null;
            List<int> agInd = null;

            if (serv)
            {
                serInd = new List<int>();
                for (int i = 0; i < servers.Count; i++)
                    if (names.Contains(servers[i].name)) serInd.Add(i);
                if (serInd.Count == 0) return;
            }
            else
            {
                agInd = new List<int>();
                for (int i = 0; i < agents.Count; i++)
                    if (names.Contains(agents[i].name)) agInd.Add(i);
                if (agInd.Count == 0) return;
            }

            for (int j = 0; j < spheres.Count - 1; j++)
            {
                foreach (Configuration morcAn in spheres[j])
                {
                    if (morcAn.actions.Count == 0)
                    {
                        bool smrtan = false;
                        if (serv)
                        {
                            foreach (int ind in serInd)
                                if (morcAn.servAct[ind]) smrtan = true;
                        }
                        else
                        {
                            foreach (int ind in agInd)
                                if (morcAn.agAct[ind] || morcAn.agTerm[ind]) smrtan = true;
                        }
                        if (!smrtan) dead.Add(morcAn);
                    }
                    else
                    {
                        bool smrtan = false;
                        if (serv)
                        {
                            foreach (int ind in serInd)
                                if (morcAn.servAct[ind]) smrtan = true;
                        }
                        else
                        {
                            foreach (int ind in agInd)
                                if (morcAn.agAct[ind] || morcAn.agTerm[ind]) smrtan = true;
                        }
                        if (smrtan) crawlers.Add(morcAn);
                    }
                }
            }

        }
        public void find_Fallers_lastSph(bool serv, List<string> names, ref List<Configuration> fallers, ref List<Configuration> dead)
        /* 
         * true servers
         * false Agents
         * fallers - konfiguracije z akcijami, v katerih noben od izbranih ni aktiven
         * dead - konfiguracije brez akcij, v katerih noben od izbranih ni aktiven
         */
        {
            // Applies the same test as find_Fallers, but only to the second-to-last sphere of
            // bounded_Model, which after add_Bounded_shpere is the sphere expanded most recently;
            // bounded_Model must hold at least two spheres.
            fallers = new List<Configuration>();
            dead = new List<Configuration>();
            List<int> serInd = null;
            List<int> agInd = null;

            if (serv)
            {
                serInd = new List<int>();
                for (int i = 0; i < servers.Count; i++)
                    if (names.Contains(servers[i].name)) serInd.Add(i);
                if (serInd.Count == 0) return;
            }
            else
            {
                agInd = new List<int>();
                for (int i = 0; i < agents.Count; i++)
                    if (names.Contains(agents[i].name)) agInd.Add(i);
                if (agInd.Count == 0) return;
            }

            foreach (Configuration morcAn in bounded_Model[bounded_Model.Count - 2])
            {
                if (morcAn.actions.Count == 0)
                {
                    bool smrtan = false;
                    if (serv)
                    {
                        foreach (int ind in serInd)
                            if (morcAn.servAct[ind]) smrtan = true;
                    }
                    else
                    {
                        foreach (int ind in agInd)
                            if (morcAn.agAct[ind] || morcAn.agTerm[ind]) smrtan = true;
                    }
                    if (!smrtan) dead.Add(morcAn);
                }
                else
                {
                    bool smrtan = false;
                    if (serv)
                    {
                        foreach (int ind in serInd)
                            if (morcAn.servAct[ind]) smrtan = true;
                    }
                    else
                    {
                        foreach (int ind in agInd)
                            if (morcAn.agAct[ind] || morcAn.agTerm[ind]) smrtan = true;
                    }
                    if (!smrtan) fallers.Add(morcAn);
                }
            }
        }

        /// <summary>
        /// Begins a new bounded search from the given fallers. Sphere 0, configurations and toCheck
        /// hold clones, which have empty actions and prevConfs lists, so the search links its own
        /// configurations and can walk back to the fallers.
        /// </summary>
        public void create_Bouded_initialSph(List<Configuration> fallers, ref List<List<Configuration>> crawler_spheres, ref List<Configuration> configurations, ref List<Configuration> toCheck)
        {
            // Inside this method, configurations and toCheck name the ref parameters, which hide
            // the fields of the same names; prepare_model fills the fields, while the clones go
            // only into the lists passed in.
            prepare_model();
            configurations = new List<Configuration>();
            toCheck = new List<Configuration>();
            crawler_spheres = new List<List<Configuration>>();
            crawler_spheres.Add(new List<Configuration>());
            foreach (Configuration faller in fallers)
            {
                Configuration clone = faller.Clone();
                crawler_spheres[0].Add(clone);
                configurations.Add(clone);
                toCheck.Add(clone);
            }
        }

        public class Kripke_server  // strukturna enota - streznik
        {
            public Model_S.ServerType servType;
            public Model_S.ServerVar servVar;
            public Model_S.ServerInstance servInst;
            public string name;     // serVar.name + [ind]
            /// <summary>
            /// ind equals the server's position in Kripke.servers and its slot in every
            /// Configuration.states array.
            /// </summary>
            public int ind;  // index
            public List<Configuration> servAct;
            public List<Configuration> servNotAct;
            public int actCount;


            public Kripke_server(Model_S.ServerType servType, Model_S.ServerVar servVar, Model_S.ServerInstance servInst, int ind)
            {
                this.servType = servType;
                this.servVar = servVar;
                this.servInst = servInst;
                // The name gets an index suffix only when servInd is above 0: variable S gives "S"
                // for index 0 and "S[2]" for index 2. Check_action and the iniServer lookup
                // compare against exactly this text.
                this.name = servVar.name;
                if (servInst.servInd > 0) this.name = this.name + "[" + servInst.servInd.ToString() + "]";
                this.ind = ind;
                this.servAct = null;
                this.servNotAct = null;
                this.actCount = 0;

            }
        }
        public class Kripke_agent    // strukturna enota - agent
        {
            public Model_S.AgentType agType;
            public Model_S.AgentVar agVar;
            public Model_S.AgentInstance agInst;
            public string name;     // agVar.name + [ind]
            /// <summary>
            /// ind equals the agent's position in Kripke.agents and its slot in every
            /// Configuration.messages array.
            /// </summary>
            public int ind;  // index
            public List<Configuration> agAct;
            public List<Configuration> agNotAct;
            public List<Configuration> agTerm;
            public int actCount;

            public Kripke_agent(Model_S.AgentType agType, Model_S.AgentVar agVar, Model_S.AgentInstance agInst, int ind)
            {
                this.agType = agType;
                this.agVar = agVar;
                this.agInst = agInst;
                // The name is built the same way as a server's: the suffix appears only when agInd
                // is above 0.
                this.name = agVar.name;
                if (agInst.agInd > 0) this.name = this.name + "[" + agInst.agInd.ToString() + "]";
                this.ind = ind;
                this.actCount = 0;
            }
        }
        public class Arrow
        {
            /// <summary>
            /// Drawing coordinates of an arrow leaving fromConf; the end point stays at 0,0 until
            /// setTo sets it.
            /// </summary>
            public Configuration fromConf;
            public int fromX;
            public int fromY;
            public int toX;
            public int toY;
            public Arrow(Configuration fromConf, int fromX, int fromY)
            {
                this.fromConf = fromConf;
                this.fromX = fromX;
                this.fromY = fromY;
                toX = 0; toY = 0;
            }

            public Arrow CopyFrom()
            {
                // Copies only the start point, so the copy's end point is back at 0,0.
                return new Arrow(this.fromConf, this.fromX, this.fromY);
            }

            public void setTo(int toX, int toY)
            {
                this.toX = toX;
                this.toY = toY;
            }
        }
        public class Configuration
        {
            /// <summary>
            /// nrConf is the creation number taken from Kripke.maxStates; iniConf is 1, and a
            /// configuration made by newConfiguration stays 0 until Check_action finds it new.
            /// </summary>
            public long nrConf;
            public ServState[] states;
            public Message[] messages;
            public bool[] servAct;
            public bool[] agAct;
            public bool[] agTerm;
            public bool possDeadlock;
            public bool tested;
            public bool tested2;
            public bool tested3;
            public bool tested4;
            public bool inCycle;
            public bool term;
            public bool inFinal;
            public long dfs;
            public long low;
            public List<ConfAction> actions;
            public List<Configuration> prevConfs;
            public Arrow tag;
            /// <summary>
            /// Set by Check_action to the level of the configuration being expanded plus one, and
            /// kept when the same content is reached again later.
            /// </summary>
            public int level;
            public int chAct;             // za stiskanje akcij - forward in simulacija
            public double wasShift;

            public Configuration(int servCnt, int agCnt)
            {
                // The struct elements of states and messages start with null references, null
                // strings and toEnd 0 until the caller fills them.
                this.nrConf = 0;
                this.states = new ServState[servCnt];
                this.messages = new Message[agCnt];
                this.actions = new List<ConfAction>();
                this.prevConfs = new List<Configuration>();
                this.servAct = new bool[servCnt];
                for (int i = 0; i < servCnt; i++) this.servAct[i] = false;
                this.agAct = new bool[agCnt];
                for (int i = 0; i < agCnt; i++) this.agAct[i] = false;
                this.agTerm = new bool[agCnt];
                for (int i = 0; i < agCnt; i++) this.agTerm[i] = false;
                this.possDeadlock = false;
                this.tested = false;
                this.tested2 = false;
                this.tested3 = false;
                this.tested4 = false;
                this.level = 0;
                this.chAct = -1;
                this.wasShift = 0.0;
            }

            /// <summary>
            /// Equality by content: for every agent the same message text and the same target
            /// server object, and for every server the same state text; agent references, toEnd,
            /// flags, level and links are ignored, and conf must have arrays at least as long as
            /// this one. This overload does not override object.Equals, so List Contains, Remove
            /// and IndexOf on configurations still match by reference.
            /// </summary>
            public bool Equals(Configuration conf)
            {
                // sporocila
                for (int i = 0; i < this.messages.Length; i++)
                    if (conf.messages[i].mess != this.messages[i].mess ||
                       conf.messages[i].serv != this.messages[i].serv)
                        return false;
                // stanja streznikov
                for (int i = 0; i < this.states.Length; i++)
                    if (conf.states[i].state != this.states[i].state) return false;
                return true;
            }

            /// <summary>
            /// Orders points by remaining time, then messages (false) before server states (true),
            /// then by index, so two lists with the same times always sort the same way.
            /// </summary>
            private static int CompareShifts(Tuple<double, bool, int> shift1, Tuple<double, bool, int> shift2)
            {
                if (shift1.Item1 < shift2.Item1)
                {
                    return -1;
                }
                else if (shift1.Item1 > shift2.Item1)
                {
                    return 1;
                }
                else if (Convert.ToInt16(shift1.Item2) < Convert.ToInt16(shift2.Item2))
                {
                    return -1;
                }
                else if (Convert.ToInt16(shift1.Item2) > Convert.ToInt16(shift2.Item2))
                {
                    return 1;
                }
                else return shift1.Item3.CompareTo(shift2.Item3);

            }

            /// <summary>
            /// Besides Equals, requires the remaining times toEnd of all states and messages to be
            /// ordered alike. After sorting both point lists, each position must name the same kind
            /// and index, and ties between neighbours must fall at the same positions; the time
            /// values themselves may differ. Example: state 0 at 1.0 and message 0 at 2.0 matches
            /// state 0 at 3.0 and message 0 at 5.0, but not message 0 at 3.0 and state 0 at 5.0.
            /// </summary>
            public bool EqualsTimed(Configuration conf)
            {
                if (!this.Equals(conf)) return false;
                var points = new List<Tuple<double, bool, int>>();
                var points2 = new List<Tuple<double, bool, int>>();
                for (int i = 0; i < states.Length; i++)
                    points.Add(new Tuple<double, bool, int>(states[i].toEnd, true, i));
                for (int i = 0; i < messages.Length; i++)
                    points.Add(new Tuple<double, bool, int>(messages[i].toEnd, false, i));
                for (int i = 0; i < conf.states.Length; i++)
                    points2.Add(new Tuple<double, bool, int>(conf.states[i].toEnd, true, i));
                for (int i = 0; i < conf.messages.Length; i++)
                    points2.Add(new Tuple<double, bool, int>(conf.messages[i].toEnd, false, i));
                points.Sort(CompareShifts);
                points2.Sort(CompareShifts);
                for (int i = 0; i < points.Count; i++)
                {
                    if (points[i].Item2 != points2[i].Item2 || points[i].Item3 != points2[i].Item3) return false;
                    if (i < points.Count - 1)
                    {
                        if ((points[i].Item1 == points[i + 1].Item1 && points2[i].Item1 != points2[i + 1].Item1) ||
                            (points[i].Item1 != points[i + 1].Item1 && points2[i].Item1 == points2[i + 1].Item1)) return false;
                    }
                }
                return true;
            }

            public struct Message
            {
                /// <summary>
                /// serv is the server the agent's text is addressed to, or null when there is none;
                /// Check_action sets mess to empty and serv to null when an action ends the agent.
                /// </summary>
                public Kripke_agent ag;
                public Kripke_server serv;
                public string mess;
                public double toEnd;

                public Message clone()
                {
                    // Field-by-field copy that shares the agent and server references; assigning
                    // the struct copies the same fields.
                    Message newMess = new Message();
                    newMess.ag = this.ag;
                    newMess.serv = this.serv;
                    newMess.mess = this.mess;
                    newMess.toEnd = this.toEnd;
                    

                    return newMess;
                }
            }
            public struct ServState
            {
                public Kripke_server serv;
                public string state;
                public double toEnd;
                public ServState clone()
                {
                    // Field-by-field copy that shares the server reference, like Message.clone.
                    ServState newSer = new ServState();
                    newSer.serv = this.serv;
                    newSer.state = this.state;
                    newSer.toEnd = this.toEnd;
                    return newSer;
                }
            }
            public struct ConfAction
            {
                /// <summary>
                /// One edge of the state space: the agent and server that fired, the matched state
                /// and service text, the server the message moves to (newServInd is -1 when the
                /// agent ends), and the target configuration. As a struct, a ConfAction read from a
                /// list is a copy.
                /// </summary>
                public int agInd;
                public int servInd;
                public string state;
                public string service;
                public int newServInd;  // -1 za terminacijo
                public Model_S.Action action;
                public Configuration newConf;

                public ConfAction clone(Configuration inConf, Configuration inClonedConf)
                {
                    // Copies an edge for a cloned configuration. The action is copied through
                    // Model_S.Action's copy constructor, a self loop (newConf equal to inConf)
                    // points at inClonedConf, and any other target becomes a new configuration
                    // holding copies of the target's states and messages, with no actions, links
                    // or flags.
                    ConfAction newAct = new ConfAction();
                    newAct.agInd = this.agInd;
                    newAct.servInd = this.servInd;
                    newAct.state = this.state;
                    newAct.service = this.service;
                    newAct.newServInd = this.newServInd;
                    if (this.action == null)
                        newAct.action = null;
                    else
                        newAct.action = new Model_S.Action(this.action);
                    if (this.newConf == null) newAct.newConf = null;
                    else
                    {
                        if (this.newConf == inConf) newAct.newConf = inClonedConf;
                        else newAct.newConf = new Configuration(this.newConf.states.Length, this.newConf.messages.Length);

                        // For a self loop, this also writes the target's states and messages into
                        // inClonedConf.
                        for (int i = 0; i < this.newConf.states.Length; i++)
                            newAct.newConf.states[i] = this.newConf.states[i].clone();
                        for (int i = 0; i < this.newConf.messages.Length; i++)
                            newAct.newConf.messages[i] = this.newConf.messages[i].clone();
                    }
                    return newAct;
                }
            }

            public Configuration newConfiguration()  // brez koncnih nastavitev za preverjane
            {
                // Prepares a successor: states and messages are copied by value, nrConf and level
                // are 0, and every flag and link list starts empty, so Check_action sets the level
                // and numbers the successor only once it proves new.
                Configuration newConf = new Configuration(this.states.Length, this.messages.Length);
                newConf.nrConf = 0;
                for(int i = 0; i < this.states.Length; i++ )
                    newConf.states[i] = this.states[i];
                for(int i = 0; i < this.messages.Length; i++)
                    newConf.messages[i] = this.messages[i];
                newConf.actions = new List<ConfAction>();
                newConf.prevConfs = new List<Configuration>();
                newConf.servAct = new bool[this.servAct.Length];
                for (int i = 0; i < this.servAct.Length; i++)
                    newConf.servAct[i] = false;
                newConf.agAct = new bool[this.agAct.Length];
                for (int i = 0; i < this.agAct.Length; i++)
                    newConf.agAct[i] = false;
                newConf.agTerm = new bool[this.agTerm.Length];
                for (int i = 0; i < this.agTerm.Length; i++)
                    newConf.agTerm[i] = false;
                newConf.possDeadlock = false;
                newConf.tested = false;
                newConf.tested2 = false;
                newConf.tested3 = false;
                newConf.tested4 = false;
                newConf.inCycle = false;
                newConf.term = false;
                newConf.inFinal = false;
                newConf.level = 0;
                newConf.chAct = -1;
                newConf.wasShift = 0;
                return newConf;
            }

            public Configuration Clone()
            {
                // Copies content, flags, number and level but starts with empty actions and
                // prevConfs, so the clone has no edges; tag and the dfs and low fields keep their
                // defaults.
                Configuration newConf = new Configuration(this.states.Length, this.messages.Length);
                newConf.nrConf = this.nrConf;
                for (int i = 0; i < this.states.Length; i++)
                    newConf.states[i] = this.states[i];
                for (int i = 0; i < this.messages.Length; i++)
                    newConf.messages[i] = this.messages[i];
                newConf.actions = new List<ConfAction>();
                newConf.prevConfs = new List<Configuration>();
                newConf.servAct = new bool[this.servAct.Length];
                for (int i = 0; i < this.servAct.Length; i++)
                    newConf.servAct[i] = this.servAct[i];
                newConf.agAct = new bool[this.agAct.Length];
                for (int i = 0; i < this.agAct.Length; i++)
                    newConf.agAct[i] = this.agAct[i];
                newConf.agTerm = new bool[this.agTerm.Length];
                for (int i = 0; i < this.agTerm.Length; i++)
                    newConf.agTerm[i] = this.agTerm[i];
                newConf.possDeadlock = this.possDeadlock;
                newConf.tested = this.tested;
                newConf.tested2 = this.tested2;
                newConf.tested3 = this.tested3;
                newConf.tested4 = this.tested4;
                newConf.inCycle = this.inCycle;
                newConf.term = this.term;
                newConf.inFinal = this.inFinal;
                newConf.level = this.level;
                newConf.chAct = this.chAct;
                newConf.wasShift = this.wasShift;
                return newConf;
            }
        }

    }
}
