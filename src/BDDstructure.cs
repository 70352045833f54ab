/*
 * Encodes a model of server and agent instances as binary decision diagrams, explores every
 * configuration reachable from the start, and answers deadlock and termination queries by
 * searching backward over the resulting transition relation. Each server instance gets boolean
 * variables holding a state code, and each agent gets variables holding its current message as a
 * server code plus a service code, each with a primed copy for the next configuration.
 * CreateBDDstructure must run once after construction: it builds the variables, the quantification
 * sets, each action's transition, the start configuration and the reachable set. The four public
 * query methods read those results, share the sphere and allChecked fields through PrevSphere, and
 * return configurations as text lines or an empty string.
 */
using DecisionDiagrams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DedAn
{
    class BDDstructure
    {
        /// <summary>
        /// Parsed model whose server variables, server types, agent variables and global actions
        /// drive everything CreateBDDstructure builds.
        /// </summary>
        private Model_S model_S;
        /// <summary>
        /// All variables, variable sets, variable maps and DDs in this class and its nested classes
        /// are created through this one manager and combined only with its operations.
        /// </summary>
        private DDManager<BDDNode> bdd;
        private List<BDDserver> bddServers;
        /// <summary>
        /// Keyed by the server variable's name, or name[i] with a 1-based i when the variable
        /// declares a count; action and start-message strings are assembled in the same form so
        /// they can look servers up here.
        /// </summary>
        public Dictionary<string, BDDserver> serverMap;
        private List<BDDagent> bddAgents;
        /// <summary>
        /// Keyed like serverMap: the agent variable's name, or name[i] with a 1-based i when a
        /// count is declared.
        /// </summary>
        private Dictionary<string, BDDagent> agentMap;
        /// <summary>
        /// Transition relation: pairs of a reachable configuration over regular variables and one
        /// of its successors over primed variables, gathered during the reachability search;
        /// PrevSphere takes predecessors from it.
        /// </summary>
        private DD bddConfSpace;
        /// <summary>
        /// Start configuration: one cube fixing each server's initial state and each agent's start
        /// message.
        /// </summary>
        private DD bddConf0;
        /// <summary>
        /// Every configuration the search has reached, over regular variables; the Select methods
        /// intersect with it so queries only report reachable configurations.
        /// </summary>
        private DD bddAllConf;
        /// <summary>
        /// Union of every action's transition cube, built alongside the per-action data.
        /// </summary>
        private DD bddAllActions;
        /// <summary>
        /// First-in, first-out queue of configurations still to expand; the search ends when it is
        /// empty.
        /// </summary>
        private List<DD> bddToCheck;
        /// <summary>
        /// Renames primed variables to their regular twins; built from mapToPrim, whose keys are
        /// the primed variables.
        /// </summary>
        private VariableMap<BDDNode> replaceToReg;
        /// <summary>
        /// Renames regular variables to their primed twins; built from mapToReg, whose keys are the
        /// regular variables.
        /// </summary>
        private VariableMap<BDDNode> replaceToPrim;
        /// <summary>
        /// Configurations already produced by the backward search; PrevSphere removes them from
        /// each new step and adds the step to them.
        /// </summary>
        private DD allChecked;
        /// <summary>
        /// Current frontier of the backward search; each query seeds it and then replaces it with
        /// prevSphere each round.
        /// </summary>
        private DD sphere;
        private DD prevSphere;
        /// <summary>
        /// Every primed variable; PrevSphere quantifies these out to return from next-state to
        /// current-state form.
        /// </summary>
        private VariableSet<BDDNode> primVars;

        public BDDstructure(Model_S model_S)
        {
            this.model_S = model_S;
            // Only the manager is created here; no variables exist until CreateBDDstructure runs,
            // so every other public method needs that call first.
            this.bdd = new DDManager<BDDNode>(new BDDNodeFactory(), (uint)Math.Pow(2,19), 16, true, (Int32)Math.Pow(2,20), false);
        }
        /// <summary>
        /// Splits code into n bits, least significant first, with bit i = (code &gt;&gt; i) &amp;
        /// 1. For code 6 and n = 3 the table is [false, true, true]; bits above n are dropped.
        /// </summary>
        bool[] getCodeTable(int code, int n)
        {
            bool[] codeTable = new bool[n];
            for(int i = 0; i < n; i++)
            {
                codeTable[i] = (code & 1) ==  1;
                code = code >> 1;
            }
                return codeTable;
        }

        /// <summary>
        /// Builds the cube that fixes each variable to the matching bit of code, variable 0 taking
        /// the lowest bit. Code 6 on (v0, v1, v2) gives ¬v0 ∧ v1 ∧ v2. The array must hold at least
        /// one variable, since the first literal seeds the conjunction, and code 8 on three
        /// variables gives the same cube as code 0; callers size the arrays so their codes fit.
        /// </summary>
        DD getBDDcode(int code, VarBool<BDDNode>[] bddVariables)
        {
            bool[] codeTable = getCodeTable(code, bddVariables.Length);
            DD codeBDD;
            if (codeTable[0]) codeBDD = bddVariables[0].Id();
            else codeBDD = bdd.Not(bddVariables[0].Id());
            for (int i = 1; i < bddVariables.Length; i++)
                if (codeTable[i]) codeBDD = bdd.And(codeBDD, bddVariables[i].Id());
                else codeBDD = bdd.And(codeBDD, bdd.Not(bddVariables[i].Id()));
            return codeBDD;
        }

        /// <summary>
        /// True when some assignment in value sets the variable to true, i.e. value ∧ variable is
        /// not the empty set.
        /// </summary>
        bool CheckBDD(DD value, VarBool<BDDNode> bddVariable)
        {
            return !(bdd.And(value, bddVariable.Id()).Equals(bdd.False()));
        }
        /// <summary>
        /// Renders the bits as text, highest-index variable first, so the cube for code 6 on three
        /// variables prints "110". A set holding several codes prints 1 for each bit that is true
        /// in any of them.
        /// </summary>
        public string DispValue(DD value, VarBool<BDDNode>[] bddStateVariables)
        {
            string result = "";
            for (int i = bddStateVariables.Length - 1; i >= 0; i--)
                if (CheckBDD(value, bddStateVariables[i])) result += "1";
                else result += "0";
            return result;
        }

        /// <summary>
        /// Number of boolean variables to hold codes 0..n-1, ceil(log2 n), but at least 2 once that
        /// is 1. Traces: n = 5 gives 3, n = 4 gives 2, n = 2 gives 1 and is raised to 2, n = 1
        /// gives 0.
        /// </summary>
        private int variablesCount(int n)
        {
            double bddVars = Math.Ceiling(Math.Log(n, 2));
            int k = Convert.ToInt32(bddVars);
            if (k == 1) return 2; 
            return k;
        }

        /// <summary>
        /// Creates variablesCount(n) new boolean variables in the manager, in index order. Each
        /// call yields fresh variables, which is how the regular and primed copies of the same
        /// field stay distinct.
        /// </summary>
        public VarBool<BDDNode>[] createBDDvariables(int n)
        {
            double bddVars = Math.Ceiling(Math.Log(n, 2));
            n = variablesCount(n);
            VarBool<BDDNode>[] bddVariables = new VarBool<BDDNode>[n];
            for (int i = 0; i < n; i++)
            {
                bddVariables[i] = bdd.CreateBool();
            }
            return bddVariables;
        }

        /// <summary>
        /// Text of one configuration: for each server "|name[index]state" and for each agent
        /// "|name[index]server.service", with names resolved by the nested classes' lookup methods;
        /// an index of 0 marks an instance without a declared count.
        /// </summary>
        string ShowConf(DD conf) 
        {
            string names = ""; 
            foreach (BDDserver servV in bddServers)
            {
                names += "|"+ servV.servVar.name + "[" + servV.servInd.ToString() + "]" + servV.StateName(conf, this);
            }
            foreach (BDDagent agentV in bddAgents)
            {
                names += "|" + agentV.agVar.name + "[" + agentV.agInd.ToString() + "]" + agentV.ShowMessage(conf, this);
            }
            return names;
        }
        /// <summary>
        /// Same layout as ShowConf, but reads the servers' states and the agents' messages from
        /// primed variables by renaming them through replaceToReg first.
        /// </summary>
        string ShowConfP(DD conf, VariableMap<BDDNode> replaceToReg)
        {
            string names = "";
            foreach (BDDserver servV in bddServers)
            {
                names += "|" + servV.servVar.name + "[" + servV.servInd.ToString() + "]" + servV.StateNameP(conf, this, replaceToReg);
            }
            foreach (BDDagent agentV in bddAgents)
            {
                names += "|" + agentV.agVar.name + "[" + agentV.agInd.ToString() + "]" + agentV.ShowMessageP(conf, conf, this, replaceToReg);
            }
            return names;
        }
        /// <summary>
        /// Builds everything in a fixed order: server instances and their variables, agent
        /// instances and theirs, the rename maps and quantification sets, each action's data and
        /// transition cube, start messages, the start configuration, and finally the breadth-first
        /// reachability search that fills bddAllConf and bddConfSpace. The quantification sets must
        /// exist before the action loop, because each message added to an agent's bddMessages is
        /// projected with selMessage.
        /// </summary>
        public void CreateBDDstructure()
        {
            Dictionary<Variable<BDDNode>, Variable<BDDNode>> mapToReg = new Dictionary<Variable<BDDNode>, Variable<BDDNode>>();
            Dictionary<Variable<BDDNode>, Variable<BDDNode>> mapToPrim = new Dictionary<Variable<BDDNode>, Variable<BDDNode>>();
            // Total number of server instances across all server variables; agents size their
            // server-code variables from it.
            int servNr = 0;
            for (int i = 0; i < model_S.serverVars.Count; i++)
                servNr += model_S.serverVars[i].servInstances.Count;
            int ban = variablesCount(servNr + 1);
            // Largest number of service codes in any server type; agents size their service-code
            // variables from it, because service codes are only unique within one server type.
            int maxStateNr = 0;
            // An indexed service takes one code per index.
            for (int i = 0; i < model_S.serverTypes.Count; i++)
            {
                int codes = 0;
                foreach (Model_S.Service service in model_S.serverTypes[i].services) codes += service.count == 0 ? 1 : service.count;
                if (codes > maxStateNr) maxStateNr = codes;
            }
            int stan = variablesCount(maxStateNr + 1);
            // Agent-side server codes start at 1; code 0 on an agent's server variables is the "-"
            // entry of BDDagent, meaning no message.
            int servCounter = 1;

            bddServers = new List<BDDserver>();
            serverMap = new Dictionary<string, BDDserver>();

            for (int i = 0; i < model_S.serverVars.Count; i++)
            {
                for (int k = 0; k < model_S.serverVars[i].servInstances.Count; k++)
                {
                    // Picks the server type by name; with several matches the last wins, and
                    // without a match serverType stays null and the BDDserver constructor cannot
                    // read its states.
                    Model_S.ServerType serverType = null;
                    foreach (Model_S.ServerType st in model_S.serverTypes)
                        if (st.name == model_S.serverVars[i].serverType) serverType = st;
                    BDDserver newBDDserver = null;
                    // Index 0 marks a server variable without a declared count; otherwise
                    // instances are numbered from 1, matching the name[i] key added to serverMap.
                    if (model_S.serverVars[i].count == 0)
                        newBDDserver = new BDDserver(model_S.serverVars[i], 0, serverType, servCounter++, this);
                    else newBDDserver = new BDDserver(model_S.serverVars[i], k+1, serverType, servCounter++, this);
                    bddServers.Add(newBDDserver);
                    if (model_S.serverVars[i].count == 0)
                        serverMap.Add(model_S.serverVars[i].name, newBDDserver);
                    else 
                        serverMap.Add(model_S.serverVars[i].name + "[" + (k+1).ToString() + "]", newBDDserver);
                    // Records each regular state variable with its primed twin in both directions;
                    // the rename maps and primVars are built from these dictionaries once every
                    // instance is in.
                    for (int j = 0; j < newBDDserver.bddStateVariables.Length; j++)
                    {
                        mapToReg[newBDDserver.bddStateVariables[j]] = newBDDserver.bddStateVariablesP[j];
                        mapToPrim[newBDDserver.bddStateVariablesP[j]] = newBDDserver.bddStateVariables[j];
                    }
                }
            }
            int agentNr = 0;
            for (int i = 0; i < model_S.agentVars.Count; i++)
                agentNr += model_S.agentVars[i].agInstances.Count;
            int agentCounter = 1;

            bddAgents = new List<BDDagent>();
            agentMap = new Dictionary<string, BDDagent>();
            for (int i = 0; i < model_S.agentVars.Count; i++)
            {
                for (int k = 0; k < model_S.agentVars[i].agInstances.Count; k++)
                {
                    BDDagent newBDDagent = null;
                    // Agents get room for servNr + 1 server values and maxStateNr + 1 service
                    // values; the BDDagent constructor adds one more to each before sizing.
                    if (model_S.agentVars[i].count == 0)
                        newBDDagent = new BDDagent(model_S.agentVars[i], 0, agentCounter, servNr + 1, maxStateNr + 1, this, bdd);
                    else newBDDagent = new BDDagent(model_S.agentVars[i], k+1, agentCounter, servNr + 1, maxStateNr + 1, this, bdd);
                    bddAgents.Add(newBDDagent);
                    if (model_S.agentVars[i].count == 0)
                        agentMap.Add(model_S.agentVars[i].name, newBDDagent);
                    else 
                        agentMap.Add(model_S.agentVars[i].name + "[" + (k+1).ToString() + "]", newBDDagent);

                    for (int j = 0; j < newBDDagent.bddServVariables.Length; j++)
                    {
                        mapToReg[newBDDagent.bddServVariables[j]] = newBDDagent.bddServVariablesP[j];
                        mapToPrim[newBDDagent.bddServVariablesP[j]] = newBDDagent.bddServVariables[j];
                    }
                    for (int j = 0; j < newBDDagent.bddServiceVariables.Length; j++)
                    {
                        mapToReg[newBDDagent.bddServiceVariables[j]] = newBDDagent.bddServiceVariablesP[j];
                        mapToPrim[newBDDagent.bddServiceVariablesP[j]] = newBDDagent.bddServiceVariables[j];
                    }
                }
            }
            // Named for the direction of the renaming: mapToReg goes from regular keys to primed
            // values, so its map renames into primed variables.
            replaceToPrim = bdd.CreateVariableMap(mapToReg);
            replaceToReg= bdd.CreateVariableMap(mapToPrim);
            primVars = bdd.CreateVariableSet(mapToPrim.Keys.ToArray());
            // For each server, selState holds every variable except its own regular state
            // variables, so Exists over selState projects a configuration onto that server's
            // current state alone; excludeState holds exactly those variables and quantifies the
            // current state away.
            foreach (BDDserver newBDDserver in bddServers)
            {
                List<Variable<BDDNode>> selVarsList = new List<Variable<BDDNode>>();
                foreach (BDDserver oldBDDserver in bddServers)
                {
                    if (oldBDDserver  != newBDDserver)
                    {
                        selVarsList.AddRange(oldBDDserver.bddStateVariables);
                        selVarsList.AddRange(oldBDDserver.bddStateVariablesP);
                    }
                }
                foreach (BDDagent agentVar in bddAgents)
                {
                    selVarsList.AddRange(agentVar.bddServVariables);
                    selVarsList.AddRange(agentVar.bddServVariablesP);
                    selVarsList.AddRange(agentVar.bddServiceVariables);
                    selVarsList.AddRange(agentVar.bddServiceVariablesP);

                }
                selVarsList.AddRange(newBDDserver.bddStateVariablesP);
                newBDDserver.selState = bdd.CreateVariableSet(selVarsList.ToArray());
                newBDDserver.excludeState = bdd.CreateVariableSet(newBDDserver.bddStateVariables);
            }
            // For each agent, the three sets hold every server variable, every variable of the
            // other agents and its own primed variables, so quantifying over them keeps only this
            // agent's regular variables.
            foreach (BDDagent agentVar in bddAgents)
            {
                string s = ShowConf(agentVar.bddMessages);

                List<Variable<BDDNode>> selMessageList = new List<Variable<BDDNode>>();
                List<Variable<BDDNode>> selServList = new List<Variable<BDDNode>>();
                List<Variable<BDDNode>> selServiceList = new List<Variable<BDDNode>>();
                foreach (BDDserver servVar in bddServers)
                {
                    selMessageList.AddRange(servVar.bddStateVariables);
                    selMessageList.AddRange(servVar.bddStateVariablesP);
                    selServList.AddRange(servVar.bddStateVariables);
                    selServList.AddRange(servVar.bddStateVariablesP);
                    selServiceList.AddRange(servVar.bddStateVariables);
                    selServiceList.AddRange(servVar.bddStateVariablesP);
                }
                foreach (BDDagent oldBDDagent in bddAgents)
                {
                    if (oldBDDagent != agentVar)
                    {

                        selMessageList.AddRange(oldBDDagent.bddServVariables);
                        selMessageList.AddRange(oldBDDagent.bddServVariablesP);
                        selMessageList.AddRange(oldBDDagent.bddServiceVariables);
                        selMessageList.AddRange(oldBDDagent.bddServiceVariablesP);

                        selServList.AddRange(oldBDDagent.bddServVariables);
                        selServList.AddRange(oldBDDagent.bddServVariablesP);
                        selServList.AddRange(oldBDDagent.bddServiceVariables);
                        selServList.AddRange(oldBDDagent.bddServiceVariablesP);

                        selServiceList.AddRange(oldBDDagent.bddServVariables);
                        selServiceList.AddRange(oldBDDagent.bddServVariablesP);
                        selServiceList.AddRange(oldBDDagent.bddServiceVariables);
                        selServiceList.AddRange(oldBDDagent.bddServiceVariablesP);
                    }
                }
                selMessageList.AddRange(agentVar.bddServVariablesP);
                selMessageList.AddRange(agentVar.bddServiceVariablesP);

                selServList.AddRange(agentVar.bddServVariablesP);
                selServList.AddRange(agentVar.bddServiceVariablesP);

                selServiceList.AddRange(agentVar.bddServVariablesP);
                selServiceList.AddRange(agentVar.bddServiceVariablesP);

                // Exists over selMessage leaves the agent's server and service variables, i.e. its
                // current message.
                agentVar.selMessage = bdd.CreateVariableSet(selMessageList.ToArray());
                
                // Adding the agent's own service variables makes selServ project onto its server
                // variables alone.
                selServList.AddRange(agentVar.bddServiceVariables);
                agentVar.selServ = bdd.CreateVariableSet(selServList.ToArray());

                // Adding the agent's own server variables makes selService project onto its
                // service variables alone.
                selServiceList.AddRange(agentVar.bddServVariables);
                agentVar.selService = bdd.CreateVariableSet(selServiceList.ToArray());

                // Exists over excludeMessage removes the agent's current message so the
                // reachability search can put the next one in its place.
                List<Variable<BDDNode>> messExcludeList = new List<Variable<BDDNode>>();
                messExcludeList.AddRange(agentVar.bddServVariables);
                messExcludeList.AddRange(agentVar.bddServiceVariables);

                agentVar.excludeMessage = bdd.CreateVariableSet(messExcludeList.ToArray());
                agentVar.excludeServ = bdd.CreateVariableSet(agentVar.bddServVariables);
                agentVar.excludeService = bdd.CreateVariableSet(agentVar.bddServiceVariables);
            }
            // For each action, ensures the sending agent has entries for the server, service and
            // message the action consumes and, when present, for its continuation message; widens
            // the server's bddMatch; and builds a BDDaction with the transition cube.
            bddAllActions = bdd.False();
            foreach (Model_S.Action action in model_S.globalActions)
            {
                // Names are assembled as name or name[index], the same form used for serverMap,
                // agentMap and the state and service dictionaries; each lookup below throws
                // KeyNotFoundException if the model names something that was not created.
                string serverVarName = action.serverVarNotParam;
                if (action.serverVarNotParamInd != "")
                    serverVarName += "[" + action.serverVarNotParamInd + "]";
                string agentVarName = action.agentVarNotParam;
                if (action.agentVarNotParamInd != "")
                    agentVarName += "[" + action.agentVarNotParamInd + "]";
                agentMap[agentVarName].agentActions.Add(action);
                String msgService = action.serverService;
                if (action.serverServiceInd != "")
                    msgService += "[" + action.serverServiceInd + "]";

                string msgState = action.serverState;
                if (action.serverStateInd != "")
                    msgState += "[" + action.serverStateInd + "]";

                string continServNotParam = action.continServNotParam;
                if (action.continServInd != "")
                    continServNotParam += "[" + action.continServInd + "]";

                string continService = action.continService;
                if (action.continServiceInd != "")
                    continService += "[" + action.continServiceInd + "]";

                string continState = action.continState;
                if (action.continStateInd != "")
                    continState += "[" + action.continStateInd + "]";

                string ss;

                // First use of this server by this agent creates a BDDserv that encodes the
                // server's agent-side code on the agent's server variables and their primed twins.
                if(!agentMap[agentVarName].servMap.ContainsKey(serverVarName))
                {
                    int ind = 0;
                    if (action.serverVarNotParamInd != "") ind = Convert.ToInt32( action.serverVarNotParamInd);
                    BDDagent.BDDserv newBDDserv = new BDDagent.BDDserv(action.serverVarNotParam, ind, serverMap[serverVarName].code, serverMap[serverVarName], this, 
                        agentMap[agentVarName].bddServVariables, agentMap[agentVarName].bddServVariablesP);
                    agentMap[agentVarName].servMap[serverVarName] = newBDDserv;
                    agentMap[agentVarName].servList.Add(newBDDserv);
                }
                ss = ShowConf(agentMap[agentVarName].servMap[serverVarName].bddServ);
                // The service code comes from the target server's servicesMap, so the same name on
                // servers of different types can carry different codes.
                if (!agentMap[agentVarName].serviceMap.ContainsKey(msgService))
                {
                    int ind = 0;
                    if (action.serverServiceInd != "") ind = Convert.ToInt32(action.serverServiceInd);

                    BDDagent.BDDservice newBDDservice = new BDDagent.BDDservice(action.serverService, ind, 
                        serverMap[serverVarName].servicesMap[msgService].code, this, agentMap[agentVarName].bddServiceVariables, agentMap[agentVarName].bddServiceVariablesP);
                    agentMap[agentVarName].serviceMap[msgService] = newBDDservice;
                    agentMap[agentVarName].serviceList.Add(newBDDservice);
                }
                ss = ShowConf(agentMap[agentVarName].serviceMap[msgService].bddService);
                // Message keys are "server+service"; the message cube joins the server and service
                // cubes, and its projection onto the agent's own variables is added to
                // bddMessages, the set of messages this agent can hold.
                if (!agentMap[agentVarName].messageMap.ContainsKey(serverVarName + "+" + msgService))
                    { 
                        BDDagent.BDDmess newBDDmessage = new BDDagent.BDDmess(agentMap[agentVarName].servMap[serverVarName], 
                            agentMap[agentVarName].serviceMap[msgService], this, bdd);
                    agentMap[agentVarName].messageMap[serverVarName + "+" + msgService] = newBDDmessage;
                    agentMap[agentVarName].bddMessages = bdd.Or(agentMap[agentVarName].bddMessages, bdd.Exists(newBDDmessage.bddMessage, agentMap[agentVarName].selMessage));
                }
                ss = ShowConf(agentMap[agentVarName].messageMap[serverVarName + "+" + msgService].bddMessage);
                ss = ShowConf(agentMap[agentVarName].bddMessages);
                ss = GiveState(agentMap[agentVarName].bddMessages);
                // The continuation message, if any, is the message the agent holds after the
                // action fires; its server and service entries are created here so the next-state
                // cubes below can be looked up.
                if ((continServNotParam != "") && (!agentMap[agentVarName].servMap.ContainsKey(continServNotParam)))
                {
                    int ind = 0;
                    if (action.continServIndNotParam != "") ind = Convert.ToInt32(action.continServIndNotParam);
                    BDDagent.BDDserv newBDDserv = new BDDagent.BDDserv(action.continServNotParam, ind, serverMap[continServNotParam].code, serverMap[continServNotParam], 
                        this, agentMap[agentVarName].bddServVariables, agentMap[agentVarName].bddServVariablesP);
                    agentMap[agentVarName].servMap[continServNotParam] = newBDDserv;
                    agentMap[agentVarName].servList.Add(newBDDserv);
                    ss = ShowConf(agentMap[agentVarName].servMap[continServNotParam].bddServ);
                    ss = ShowConfP(agentMap[agentVarName].servMap[continServNotParam].bddServP, replaceToReg);
                    ss = DispValue(agentMap[agentVarName].servMap[continServNotParam].bddServ, agentMap[agentVarName].bddServVariables);
                    ss = DispValue(agentMap[agentVarName].servMap[continServNotParam].bddServP, agentMap[agentVarName].bddServVariablesP);
                    ss = DispValue(bdd.Replace(agentMap[agentVarName].servMap[continServNotParam].bddServP, replaceToReg), agentMap[agentVarName].bddServVariables);
                }
                // The continuation service's code is read from the continuation server's
                // servicesMap, so a continuation service is only looked up together with a
                // continuation server.
                if ((continService != "") && (!agentMap[agentVarName].serviceMap.ContainsKey(continService)))
                {
                    int ind = 0;
                    if (action.serverServiceInd != "") ind = Convert.ToInt32(action.serverServiceInd);
                    BDDagent.BDDservice newBDDservice = new BDDagent.BDDservice(action.continService, ind, serverMap[continServNotParam].servicesMap[continService].code, this, 
                        agentMap[agentVarName].bddServiceVariables, agentMap[agentVarName].bddServiceVariablesP);
                    agentMap[agentVarName].serviceMap[continService] = newBDDservice;
                    agentMap[agentVarName].serviceList.Add(newBDDservice);
                    ss = ShowConf(agentMap[agentVarName].serviceMap[continService].bddService);
                    ss = agentMap[agentVarName].DispService(agentMap[agentVarName].serviceMap[continService].bddService, this);

                    ss = ShowConfP(agentMap[agentVarName].serviceMap[continService].bddServiceP, replaceToReg);
                    ss = DispValue(agentMap[agentVarName].serviceMap[continService].bddService, agentMap[agentVarName].bddServiceVariables);
                    ss = agentMap[agentVarName].DispServiceP(agentMap[agentVarName].servMap[continServNotParam].bddServP, agentMap[agentVarName].serviceMap[continService].bddServiceP, this, replaceToReg);

                    ss = ShowConf(bdd.Replace(bdd.Replace(agentMap[agentVarName].serviceMap[continService].bddService, replaceToPrim), replaceToReg));
                    ss = DispValue(agentMap[agentVarName].serviceMap[continService].bddServiceP, agentMap[agentVarName].bddServiceVariablesP);
                    ss = ShowConfP(newBDDservice.bddServiceP, replaceToReg);
                }
                if ((continServNotParam != "") && (continService != "") && (!agentMap[agentVarName].messageMap.ContainsKey(continServNotParam + "+" + continService)))
                {
                    BDDagent.BDDmess newBDDmessage = new BDDagent.BDDmess(agentMap[agentVarName].servMap[continServNotParam], 
                        agentMap[agentVarName].serviceMap[continService], this, bdd);
                    agentMap[agentVarName].messageMap[continServNotParam + "+" + continService] = newBDDmessage;
                    agentMap[agentVarName].bddMessages = bdd.Or(agentMap[agentVarName].bddMessages, bdd.Exists(newBDDmessage.bddMessage, agentMap[agentVarName].selMessage));

                    ss = ShowConf(agentMap[agentVarName].messageMap[continServNotParam + "+" + continService].bddMessage);
                    ss = ShowConfP(agentMap[agentVarName].messageMap[continServNotParam + "+" + continService].bddMessageP, replaceToReg);

                    ss = DispValue(agentMap[agentVarName].servMap[continServNotParam].bddServP, agentMap[agentVarName].bddServiceVariablesP);
                    ss = DispValue(agentMap[agentVarName].messageMap[continServNotParam + "+" + continService].bddMessageP, agentMap[agentVarName].bddServiceVariablesP);
                    ss = ShowConfP(newBDDmessage.bddMessageP, replaceToReg);
                    ss = GiveState(agentMap[agentVarName].bddMessages);
                }

                BDDagent.BDDmess bddMess = agentMap[agentVarName].messageMap[serverVarName + "+" + msgService];
                DD serverState = serverMap[serverVarName].statesMap[msgState].bddState;

                // Configurations where the server is in the action's state and the agent holds the
                // action's message; bddMatch accumulates these over all the server's actions, so
                // it marks every configuration in which this server has some action it can take.
                DD bddMatch = bdd.And(serverState, bddMess.bddMessage);
                ss = ShowConf(bddMatch);
                serverMap[serverVarName].bddMatch = bdd.Or(serverMap[serverVarName].bddMatch, bddMatch);
                ss = ShowConf(serverMap[serverVarName].bddMatch);
                // Collects the action's current-state and next-state cubes so the search can test
                // and apply it without rebuilding names.
                BDDaction bddAction = new BDDaction(action);
                
                string servarName = action.serverVarNotParam;
                if (action.serverVarNotParamInd != "")
                    servarName += "[" + action.serverVarNotParamInd + "]";

                bddAction.actServ = serverMap[servarName];
                string agentName = action.agentVarNotParam;
                if (action.agentVarNotParamInd != "")
                    agentName += "[" + action.agentVarNotParamInd + "]";
                string service = action.serverService;
                if (action.serverServiceInd != "")
                    service += "[" + action.serverServiceInd + "]";
                bddAction.actMessServ = agentMap[agentName].messageMap[servarName + "+" + service].bddServ.bddServ;
                ss = ShowConf(bddAction.actMessServ);

                string stname = action.serverState;
                if (action.serverStateInd != "")
                    stname += "[" + action.serverStateInd + "]";
                bddAction.actState = serverMap[servarName].statesMap[stname];
                ss = ShowConf(bddAction.actState.bddState);

                bddAction.actAgent = agentMap[agentName];
                bddAction.actMessService = agentMap[agentName].messageMap[servarName + "+" + service].bddService.bddService;
                ss = ShowConf(bddAction.actMessService);
                bddAction.actMessage = bdd.And(bddAction.actMessServ, bddAction.actMessService);
                ss = ShowConf(bddAction.actMessage);

                string stContinName = action.continState;
                if (action.continStateInd != "")
                    stContinName += "[" + action.continStateInd + "]";
                // Only the primed cube of this state is used: it is the server's state after the
                // action.
                bddAction.actNextStateP = serverMap[servarName].statesMap[stContinName];
                ss = ShowConfP(bddAction.actNextStateP.bddStateP, replaceToReg);

                string contServarName = action.continServ;
                if (action.continServInd != "")
                    contServarName += "[" + action.continServInd + "]";
                if (contServarName != "")
                    bddAction.actNextServ = serverMap[contServarName];

                string contService = action.continService;
                if (action.continServiceInd != "")
                    contService += "[" + action.continServiceInd + "]";

                // With a continuation, the next message is the continuation's server and service
                // codes on the primed agent variables.
                if ((contServarName != "") && (contService != ""))
                {
                    bddAction.actNextMessServP = agentMap[agentName].messageMap[contServarName + "+" + contService].bddServ.bddServP;
                    ss = ShowConfP(bddAction.actNextMessServP, replaceToReg);
                    bddAction.actNextMessServiceP = agentMap[agentName].messageMap[contServarName + "+" + contService].bddService.bddServiceP;
                    ss = ShowConfP(bddAction.actNextMessServiceP, replaceToReg);
                    bddAction.actNextMessageP = bdd.And(bddAction.actNextMessServP, bddAction.actNextMessServiceP);
                    ss = ShowConfP(bddAction.actNextMessageP, replaceToReg);
                }
                else
                {
                    // Without a continuation, code 0 on both primed agent variables is the "-"
                    // message, so after this action the agent holds no message.
                    bddAction.actNextMessServP = getBDDcode(0, agentMap[agentName].bddServVariablesP);
                    bddAction.actNextMessServiceP = getBDDcode(0, agentMap[agentName].bddServiceVariablesP);
                    bddAction.actNextMessageP = bdd.And(bddAction.actNextMessServP, bddAction.actNextMessServiceP);
                }
                serverMap[servarName].servActions.Add(bddAction);
                // Full transition cube: current state and message over regular variables, next
                // state and message over primed variables.
                bddAction.actAction = bdd.And(bdd.And(bddAction.actState.bddState,bdd.And(bddAction.actMessServ, bddAction.actMessService)),
                    bdd.And(bddAction.actNextStateP.bddStateP, bdd.And(bddAction.actNextMessServP, bddAction.actNextMessServiceP)));
                ss = ShowConf(bddAction.actAction);
                ss = ShowConfP(bddAction.actAction, replaceToReg);
                ss = ShowConfP(bddAction.actNextMessServP, replaceToReg);
                bddAllActions = bdd.Or(bddAllActions, bddAction.actAction);
            }

            // A start message that no action names gets its codes here, as the actions' messages
            // get them above.
            foreach (BDDagent agentVar in bddAgents)
            {
                // Agents without a declared count use instance 0; indexed agents use instance
                // agInd - 1, since agInd starts at 1.
                Model_S.AgentInstance ini = agentVar.agVar.agInstances[agentVar.agInd == 0 ? 0 : agentVar.agInd - 1];
                string iniKey = ini.iniServer + "+" + ini.iniService;
                if (agentVar.messageMap.ContainsKey(iniKey)) continue;
                string serv = ini.iniServer, service = ini.iniService;
                int servInd = 0, serviceInd = 0;
                // Splits the names into the name and index form that BDDserv and BDDservice take;
                // BDDserv rebuilds name[index] from these to find the server in serverMap, so the
                // split has to give back the same key.
                Model_S.ExtractNameInd(ref serv, ref servInd);
                Model_S.ExtractNameInd(ref service, ref serviceInd);
                if (!agentVar.servMap.ContainsKey(ini.iniServer))
                {
                    agentVar.servMap[ini.iniServer] = new BDDagent.BDDserv(serv, servInd, serverMap[ini.iniServer].code, serverMap[ini.iniServer], this,
                        agentVar.bddServVariables, agentVar.bddServVariablesP);
                    agentVar.servList.Add(agentVar.servMap[ini.iniServer]);
                }
                if (!agentVar.serviceMap.ContainsKey(ini.iniService))
                {
                    agentVar.serviceMap[ini.iniService] = new BDDagent.BDDservice(service, serviceInd, serverMap[ini.iniServer].servicesMap[ini.iniService].code, this,
                        agentVar.bddServiceVariables, agentVar.bddServiceVariablesP);
                    agentVar.serviceList.Add(agentVar.serviceMap[ini.iniService]);
                }
                // The start message is built from the agent's server and service entries like any
                // other message, and its projection joins bddMessages.
                BDDagent.BDDmess iniMessage = new BDDagent.BDDmess(agentVar.servMap[ini.iniServer], agentVar.serviceMap[ini.iniService], this, bdd);
                agentVar.messageMap[iniKey] = iniMessage;
                agentVar.bddMessages = bdd.Or(agentVar.bddMessages, bdd.Exists(iniMessage.bddMessage, agentVar.selMessage));
            }
            // Every agent's start-message key is in messageMap by now, either from an action or
            // from the loop above, so these lookups succeed.
            foreach (BDDagent agentVar in bddAgents)
            {
                if (agentVar.agInd == 0)
                    agentVar.bddStartMessage = agentVar.messageMap[agentVar.agVar.agInstances[0].iniServer + "+" + agentVar.agVar.agInstances[0].iniService];
                else
                    agentVar.bddStartMessage = agentVar.messageMap[agentVar.agVar.agInstances[agentVar.agInd - 1].iniServer + "+" + agentVar.agVar.agInstances[agentVar.agInd - 1].iniService];
            }

            // Conjunction of every server's initial state cube and every agent's start server and
            // service cubes; primed variables are left free.
            bddConf0 = bdd.True();
            foreach(BDDserver servVar in bddServers)
            {
               bddConf0 = bdd.And(bddConf0, servVar.bddIniState.bddState);
            }
            foreach (BDDagent agentVar in bddAgents)
            {
                bddConf0 = bdd.And(bddConf0, agentVar.bddStartMessage.bddServ.bddServ);
                bddConf0 = bdd.And(bddConf0, agentVar.bddStartMessage.bddService.bddService);
            }
            string s4 = GiveStateList(bddConf0);
            // Breadth-first search: the queue starts with the start configuration, which is also
            // the first member of bddAllConf.
            bddConfSpace = bdd.False();
            bddAllConf = bdd.False();
            bddToCheck = new List<DD>();
            bddToCheck.Add(bdd.And(bddConf0, bdd.True()));
            bddAllConf = bdd.Or(bddAllConf, bddConf0);
            // Each queue entry is one configuration over regular variables: the start cube, or a
            // successor made from one configuration by replacing one server's state and one
            // agent's message with cubes, so every projection below yields a single code.
            while (bddToCheck.Count > 0)
            {
                DD conf1 = bdd.And(bddToCheck[0], bdd.True());
                bddToCheck.RemoveAt(0);
                foreach (BDDserver servVar in bddServers)
                {
                    // Skips servers with no action possible in conf1 before testing their actions
                    // one by one.
                    if(!(bdd.And(conf1, servVar.bddMatch).Equals(bdd.False())))
                    {
                        foreach (BDDaction bddAction in servVar.servActions)
                        {
                            // Fires the action only if conf1's projection onto this server's state
                            // equals the action's state and its projection onto the agent's
                            // message equals the action's message. Example: with the server at
                            // code 2, Exists over selState leaves the code-2 cube on its state
                            // variables, which equals an action state whose code is also 2.
                            if (((bdd.Exists(conf1, servVar.selState)).Equals(bdd.Exists(bddAction.actState.bddState, servVar.selState))) &&
                                ((bdd.Exists(conf1, bddAction.actAgent.selMessage)).Equals(bdd.Exists(bddAction.actMessage, bddAction.actAgent.selMessage))))
                            {
                                DD newConf = bdd.And(conf1, bdd.True());

                                // Builds the successor: drop the server's current state and add
                                // the next state in primed form, drop the agent's current message
                                // and add the next message in primed form, then rename all primed
                                // variables to regular, leaving a configuration over regular
                                // variables.
                                newConf = bdd.Exists(newConf, servVar.excludeState);
                                newConf = bdd.And(newConf, bddAction.actNextStateP.bddStateP);
                                newConf = bdd.Exists(newConf, bddAction.actAgent.excludeMessage);
                                newConf = bdd.And(newConf, bdd.And(bddAction.actNextMessServP, bddAction.actNextMessServiceP));
                                newConf = bdd.Replace(newConf, replaceToReg);
                                // Same successor over primed variables, used as the second half of
                                // the transition pair.
                                DD confPrim = bdd.Replace(newConf, replaceToPrim);
                                // union is computed before bddAllConf grows, so it equals newConf
                                // only when the successor was already reached; only new successors
                                // are queued, which ends the search once no new configuration
                                // appears.
                                DD union = bdd.And(bddAllConf, newConf);
                                bddAllConf = bdd.Or(bddAllConf, newConf);
                                if (!union.Equals(newConf)) 
                                    bddToCheck.Add(newConf);
                                

                                // Records the transition from conf1 to this successor as one
                                // current/next pair for PrevSphere.
                                bddConfSpace = bdd.Or(bddConfSpace, bdd.And(conf1, confPrim));
                                string s2 = GiveStateList(bddAllConf);

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picks one configuration from a set and renders it with ShowConf. For each server in turn
        /// it takes the first state in bddStateList that some configuration consistent with the
        /// choices so far has, then does the same for each agent's messages. A null argument gives
        /// an empty string; an empty set matches nothing and renders from True.
        /// </summary>
        public string GiveState(DD bddConfs)
        {
            string names = "";
            DD orConfs = bdd.True();
            if (bddConfs != null)
            {
                foreach (BDDserver servVar in bddServers)
                {
                    BDDserver.BDDstate valueName = null;
                    foreach (BDDserver.BDDstate value in servVar.bddStateList)
                    {
                        DD andBdd = bdd.And(orConfs, value.bddState);
                        // Exists over selState keeps only this server's state, so the result
                        // equals the state's cube exactly when bddConfs together with the earlier
                        // choices and this state is not empty.
                        if (bdd.Exists(bdd.And(bddConfs, andBdd), servVar.selState).Equals(value.bddState))
                        {
                            valueName = value;
                            orConfs = andBdd;
                            break;
                        }
                    }
                }
                foreach (BDDagent agentVar in bddAgents)
                {
                    BDDagent.BDDmess messageName = null;
                    foreach (var bddMessage in agentVar.messageMap)
                    {
                        // The "-" entry is never chosen here, so an agent with no message stays
                        // unconstrained in orConfs.
                        if (bddMessage.Key != "-")
                        {
                            DD andBdd = bdd.And(orConfs, bddMessage.Value.bddMessage);
                            if (bdd.Exists(bdd.And(bddConfs, andBdd), agentVar.selMessage).Equals(bddMessage.Value.bddMessage))
                            {
                                messageName = bddMessage.Value;
                                orConfs = andBdd;
                                break;
                            }
                        }
                    }
                }
                // orConfs now fixes each server and agent for which a value was found; ShowConf
                // turns it into names.
                names = ShowConf(orConfs);
            }
            return names;
        }
        /// <summary>
        /// Lists every combination of server states and agent messages that occurs in bddConfs, one
        /// line each, by depth-first search. Each line holds the servers' state names, with [index]
        /// when valInd &gt; 0, each followed by '|', then the agents' messageMap keys separated by
        /// '|', such as "idle|busy[2]|Srv+get|-". A null argument gives an empty string.
        /// </summary>
        public string GiveStateList(DD bddConfs)
        {
            var allStates = new StringBuilder();
            DD orConfs = bdd.True();

            if (bddConfs != null)
            {

                // Positions 0..maxIndex-1 choose a server state from bddStateList and the rest
                // choose an agent message by messageMap enumeration position, including "-"; nr is
                // the position being chosen and -1 means not yet started.
                int maxIndex = bddServers.Count;
                int[] indexes = new int[bddServers.Count + bddAgents.Count];
                DD[] valuesBdd = new DD[bddServers.Count + bddAgents.Count];

                DD andConfs = bdd.True();
                int nr = 0;
                for (int i = 0; i < indexes.Length; i++)
                    indexes[i] = -1;
                // The search ends when backtracking moves nr below 0.
                while (nr >= 0)
                {
                    // All positions are chosen and consistent: the line is written and nr steps
                    // back to try the next choice at the last position.
                    if (nr >= indexes.Length) // Wyświetlenie
                    {
                        for(int i = 0; i < bddServers.Count; i++)
                        {
                            allStates.Append(bddServers[i].bddStateList[indexes[i]].value);
                            if (bddServers[i].bddStateList[indexes[i]].valInd > 0)
                                allStates.Append('[' + bddServers[i].bddStateList[indexes[i]].valInd.ToString() + ']');
                            allStates.Append('|');
                        }
                        for (int i = 0; i < bddAgents.Count; i++)
                        {
                            allStates.Append(bddAgents[i].messageMap.ElementAt(indexes[i + maxIndex]).Key);
                            if (i < bddAgents.Count - 1)
                            allStates.Append('|');
                        }
                        allStates.Append('\n');
                        nr--;
                    }
                    // Advances the choice at position nr; running past the last state or message
                    // backtracks one position.
                    indexes[nr]++;
                    if(nr < maxIndex && bddServers[nr].bddStateList.Count <= indexes[nr] || nr >= maxIndex && bddAgents[nr - maxIndex].messageMap.Count <= indexes[nr])
                        nr--;
                    else
                    {
                        if (0 <= nr && nr < bddServers.Count) valuesBdd[nr] = bddServers[nr].bddStateList[indexes[nr]].bddState;
                        else if (maxIndex <= nr && nr < indexes.Length ) valuesBdd[nr] = bddAgents[nr - maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage;
                        // Conjunction of bddConfs with every choice made so far, including the one
                        // at nr.
                        DD andConfs0 = bdd.And(bddConfs, valuesBdd[0]);
                        for (int i = 1; i <= nr; i++)
                            andConfs0 = bdd.And(andConfs0, valuesBdd[i]);
                        string s = ShowConf(andConfs0);
                        // The choice is kept only if that conjunction is not empty, tested by
                        // projecting onto the server's state or the agent's message and comparing
                        // with the chosen cube.
                        if ((nr < bddServers.Count && (bdd.Exists(bdd.And(andConfs0, bddServers[nr].bddStateList[indexes[nr]].bddState), bddServers[nr].selState)).Equals(bddServers[nr].bddStateList[indexes[nr]].bddState)) 
                         || (nr >= bddServers.Count && (bdd.Exists(bdd.And(andConfs0, bddAgents[nr- maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage), 
                         bddAgents[nr - maxIndex].selMessage).Equals(bdd.Exists(bddAgents[nr - maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage, bddAgents[nr - maxIndex].selMessage))))
                            )
                        {
                            if (nr >= bddServers.Count && nr < indexes.Length && (indexes[nr]) >= 0)
                            {
                                string ss = bdd.Exists(bdd.And(andConfs0, bddAgents[nr - maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage),
                                    bddAgents[nr - maxIndex].selMessage).Equals(bdd.Exists(bddAgents[nr - maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage,
                                 bddAgents[nr - maxIndex].selMessage)).ToString();

                                string s1 = bdd.Exists(bdd.And(andConfs0, bddAgents[nr - maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage),
                                    bddAgents[nr - maxIndex].selMessage).Equals(bdd.Exists(bddAgents[nr - maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage, bddAgents[nr - maxIndex].selMessage)).ToString();


                                s1 = bddAgents[nr - maxIndex].ShowMessage(bddAgents[nr - maxIndex].messageMap.ElementAt(indexes[nr]).Value.bddMessage, this);
                            }
                            // Moves to the next position and resets it so its first candidate is
                            // tried.
                            nr++;
                            if (nr < indexes.Length)
                                indexes[nr] = -1;
                        }
                    }
                }
            }
            return allStates.ToString();
        }

        /// <summary>
        /// Reachable configurations in which some agent's current message is addressed to one of
        /// the listed servers while none of those servers has an action it can take, i.e. the
        /// configurations outside the union of their bddMatch sets. Server names must be serverMap
        /// keys.
        /// </summary>
        private DD SelectDisabledServ(List<string> servers)
        {
            DD serverCond = bdd.False();
            string s = GiveState(serverCond);
            foreach (string server in servers)
                serverCond = bdd.Or(serverCond, serverMap[server].bddMatch);

            s = GiveState(serverCond);
            s = GiveState(bddAllConf);
            DD agentConf = bdd.False();
            foreach (var agent in bddAgents)
                foreach (string server in servers)
                    if (agent.servMap.ContainsKey(server))
                    {
                        agentConf = bdd.Or(agentConf, bdd.And(bddAllConf, agent.servMap[server].bddServ));
                        s = GiveStateList(bdd.And(bddAllConf, agent.servMap[server].bddServ));
                        s = GiveState(agentConf);
                    }
            s = GiveStateList(agentConf);
            s = GiveStateList(bdd.And(bdd.Not(serverCond), agentConf));
            return bdd.And(bdd.Not(serverCond), agentConf);
        }
        /// <summary>
        /// Reachable configurations in which some agent's current message is addressed to one of
        /// the listed servers and at least one listed server has an action it can take; the
        /// deadlock search starts its backward sphere here.
        /// </summary>
        private DD SelectEnabledServ(List<string> servers)
        {
            DD serverCond = bdd.False();
            foreach (string server in servers)
                serverCond = bdd.Or(serverCond, serverMap[server].bddMatch);
            DD agentConf = bdd.False();
            foreach (var agent in bddAgents)
                foreach (string server in servers)
                    if (agent.servMap.ContainsKey(server)) agentConf = bdd.Or(agentConf, bdd.And(bddAllConf, agent.servMap[server].bddServ));
            string s = GiveState(serverCond);
            s = GiveState(agentConf);
            s = GiveState(bdd.And(serverCond, agentConf));
            return bdd.And(serverCond, agentConf);
        }
        /// <summary>
        /// agentCond holds the reachable configurations in which a listed agent holds one of its
        /// messages from bddMessages, which does not include "-". The result keeps those of them in
        /// which at least one server of serverMap has no action it can take.
        /// </summary>
        private DD SelectDisabledAg(List<string> agents)
        {
            DD agentCond = bdd.False();
            foreach (string agent in agents)
               {
                    string s = ShowConf(agentMap[agent].bddMessages);
                    agentCond = bdd.Or(agentCond, bdd.And(bddAllConf, agentMap[agent].bddMessages));
                }
            DD serverConf = bdd.False();
            foreach (var serverCondEl in serverMap)
                {
                    string s = ShowConf(serverMap[serverCondEl.Key].bddMatch);
                    s = ShowConf(bdd.Not(serverMap[serverCondEl.Key].bddMatch));
                    s = ShowConf(bdd.And(bddAllConf, bdd.And(bdd.Not(serverMap[serverCondEl.Key].bddMatch), agentCond)));
                    serverConf = bdd.Or(serverConf, bdd.And(bddAllConf, bdd.And(bdd.Not(serverMap[serverCondEl.Key].bddMatch), agentCond)));
                }
            string s2 = GiveState(serverConf);
            return serverConf;
        }

        /// <summary>
        /// Reachable configurations in which a listed agent holds one of its messages and some
        /// server, any of serverMap, has an action it can take.
        /// </summary>
        private DD SelectEnabledAg(List<string> agents)
        {
            DD serverCond = bdd.False();
            string s = GiveState(serverCond);
            foreach (var serverCondEl in serverMap)
                serverCond = bdd.Or(serverCond, serverMap[serverCondEl.Key].bddMatch);
            s = GiveState(serverCond);
            s = GiveState(bddAllConf);
            DD agentCond = bdd.False();
            foreach (string agent in agents)
                agentCond = bdd.Or(agentCond, bdd.And(bddAllConf, agentMap[agent].bddMessages));
            s = GiveState(agentCond);
            return bdd.And(serverCond, agentCond);
        }

        /// <summary>
        /// Reachable configurations in which at least one listed agent holds the "-" message, code
        /// 0 on both its server and service variables.
        /// </summary>
        private DD SelectTerminatedAg(List<string> agents)
        {
            DD agentCond = bdd.False();
            string s = GiveState(agentCond);
            foreach (string agent in agents)
                agentCond = bdd.Or(agentCond, agentMap[agent].messageMap["-"].bddMessage);
            s = GiveState(agentCond);

            s = GiveState(bddAllConf);
            return (bdd.And(agentCond, bddAllConf));
        }

        /// <summary>
        /// One backward step. The sphere is moved to next-state variables, combined with the
        /// transitions of the reachable space, and the next-state variables are quantified out,
        /// leaving the predecessors. Configurations already in allChecked are removed, so
        /// repeated calls stop once nothing new appears.
        /// </summary>
        private void PrevSphere()
        {

            prevSphere = bdd.And(
                bdd.Exists(
                    bdd.And(
                        bdd.Replace(sphere, replaceToPrim), bddConfSpace), primVars), bdd.Not(allChecked));
            // Adding the step here is what makes later steps return only configurations not seen
            // before; callers set allChecked before the first call.
            allChecked = bdd.Or(allChecked, prevSphere);
        }

        /// <summary>
        /// Starts from the configurations where a listed server is addressed but cannot act, and
        /// removes those with a path in bddConfSpace to a configuration where a listed server is
        /// addressed and can act. Returns the rest as GiveStateList text, or an empty string when
        /// none remain.
        /// </summary>
        public string ServDeadlock(List<string> servers)
        {
            allChecked = bdd.False();
            DD serverBad = SelectDisabledServ(servers);
            string result = GiveStateList(serverBad);
            sphere = SelectEnabledServ(servers); 
            result = GiveStateList(sphere);
            while (!(sphere).Equals(bdd.False()))
            {
                // Each pass drops bad configurations lying in the current sphere; across passes
                // the spheres cover every configuration with a path to an enabled one.
                serverBad = bdd.And(serverBad, bdd.Not(sphere));
                result = GiveStateList(serverBad);
                if ((serverBad).Equals(bdd.False()))
                    return "";
                
                // The loop ends when a step finds no new predecessors, which PrevSphere guarantees
                // by excluding allChecked.
                PrevSphere();
                sphere = prevSphere;
                result = GiveStateList(sphere);
            }
            result = GiveStateList(serverBad);
            if ((serverBad).Equals(bdd.False()))
                return "";
            else
                return GiveStateList(serverBad);
        }

        /// <summary>
        /// Same backward search as ServDeadlock, starting from configurations where a listed agent
        /// holds a message and some server cannot act, and removing those with a path to a
        /// configuration where a listed agent holds a message and some server can act.
        /// </summary>
        public string AgDeadlock(List<string> agents)
        {
            allChecked = bdd.False();
            DD agentBad = SelectDisabledAg(agents);
            string result = GiveStateList(agentBad);
            sphere = SelectEnabledAg(agents);
            result = GiveStateList(sphere);
            while (!(sphere.Equals(bdd.False())))
            {
                agentBad = bdd.And(agentBad, bdd.Not(sphere));
                result = GiveStateList(agentBad);
                if ((agentBad.Equals(bdd.False()))) return "";
                
                PrevSphere();
                sphere = prevSphere;
                result = GiveStateList(sphere);
            }
            result = GiveStateList(agentBad);
            if ((agentBad.Equals(bdd.False()))) return "";
            else return GiveStateList(agentBad);
        }

        /// <summary>
        /// Lists the reachable configurations in which a listed agent holds the "-" message; no
        /// backward search is run.
        /// </summary>
        public string AgPossibleTermination(List<string> agents)
        {
            allChecked = bdd.False();
            DD reachableTermination = SelectTerminatedAg(agents);
            return GiveStateList(reachableTermination);
        }


        /// <summary>
        /// Collects, by backward search from the configurations where a listed agent holds "-",
        /// every configuration with a path to one of them, and returns the reachable configurations
        /// outside that collection, or an empty string when there are none.
        /// </summary>
        public string AgInevitableTermination(List<string> agents)
        {
            DD agentBad = SelectTerminatedAg(agents);
            string result = GiveStateList(agentBad);
            sphere = bdd.And(agentBad, bdd.True());
            result = GiveStateList(sphere);
            // Seeding allChecked with the target set keeps those configurations out of the
            // predecessors, so after the loop allChecked holds the targets plus every
            // configuration with a path to them.
            allChecked = sphere;
            while (!(sphere.Equals(bdd.False())))
            {
                PrevSphere();
                sphere = prevSphere;
                result = GiveStateList(sphere);
            }
            result = GiveStateList(allChecked);
            // Reachable configurations from which no path in bddConfSpace leads to a configuration
            // where a listed agent holds "-".
            DD reachable = bdd.And(bddAllConf, bdd.Not(allChecked));
            result = GiveStateList(reachable);
            if ((reachable.Equals(bdd.False()))) return "";
            else return GiveStateList(reachable);
        }
        /// <summary>
        /// Per-action data used by the reachability search: the server and agent involved, the
        /// state and message the action needs over regular variables, the next state and message
        /// over primed variables, and actAction, their full conjunction.
        /// </summary>
        public class BDDaction
        {
            private Model_S.Action action;
            public DD actAction;
            public BDDserver actServ;
            public DD actMessage;
            public DD actMessServ;
            public BDDserver.BDDstate actState;
            public BDDagent actAgent;
            public DD actMessService;
            public BDDserver.BDDstate actNextStateP;
            public BDDserver actNextServ;
            public DD actNextMessageP;
            public DD actNextMessServP;
            public DD actNextMessServiceP;
            public BDDaction(Model_S.Action action)
            {
                this.action = action;
            }
        }
        /// <summary>
        /// One server instance: its regular and primed state variables, the state and service codes
        /// of its type, the set of configurations in which it can act, and the actions it takes.
        /// State code 0 is the "-" entry of statesMap; declared states take codes from 1.
        /// </summary>
        public class BDDserver
        {
            public Model_S.ServerVar servVar;
            public int servInd;
            private Model_S.ServerType servType;
            private int servNr;
            public int code;
            private int codeLen;

            public VarBool<BDDNode>[] bddStateVariables;
            public VarBool<BDDNode>[] bddStateVariablesP;
            
            public VariableSet<BDDNode> selState;
            public VariableSet<BDDNode> excludeState;

            public DD bddStates;
            private DD bddStatesP;
            private List<DD> matchList;
            public DD bddMatch;
            public List<BDDstate> bddStateList;

            public BDDstate bddIniState;

            public Dictionary<string, BDDstate> statesMap;

            public List<BDDservice> bddServiceList;
            public Dictionary<string, BDDservice> servicesMap;
            
            public List<BDDaction> servActions;

            public BDDserver(Model_S.ServerVar servVar, int ind, Model_S.ServerType servType, int code, BDDstructure model)
            {
                this.servVar = servVar;
                this.servInd = ind;
                this.servNr = code;
                this.servType = servType;
                // Counts state codes: a state with count 0 takes one code, an indexed state one
                // per index.
                int maxServerInstance = 0;
                foreach (Model_S.State servState in servType.states)
                    if (servState.count == 0) maxServerInstance++;
                    else maxServerInstance += servState.count;
                // Sized for the state codes plus code 0. Example: idle (count 0) and busy (count
                // 2) give 3 codes, variablesCount(4) = 2 variables each for the regular and primed
                // copies.
                bddStateVariables = model.createBDDvariables(maxServerInstance + 1);
                bddStateVariablesP = model.createBDDvariables(maxServerInstance + 1);
                bddStates = model.bdd.False();
                bddStatesP = model.bdd.False();
                bddStateList = new List<BDDstate>();
                statesMap = new Dictionary<string, BDDstate>();
                // The "-" entry holds code 0 and is kept out of bddStateList, so it is never
                // listed or matched by name there.
                statesMap["-"] = new BDDstate(model, bddStateVariables, bddStateVariablesP);
                // Codes are given in declaration order, indexes consecutively: idle = 1, busy[1] =
                // 2, busy[2] = 3; bddStateList therefore runs in code order.
                int stateCounter = 1;
                foreach (Model_S.State servState in servType.states)
                {
                    BDDstate servBDD = null;
                    if (servState.count == 0)
                    {
                        servBDD = new BDDstate(servState.name, 0, stateCounter++, model, bddStateVariables, bddStateVariablesP);
                        bddStates = model.bdd.Or(bddStates, servBDD.bddState);
                        bddStatesP = model.bdd.Or(bddStatesP, servBDD.bddStateP);
                        bddStateList.Add(servBDD);
                        statesMap.Add(servState.name, servBDD);
                    }
                    else
                    {
                        for (int i = 1; i <= servState.count; i++)
                        {
                            servBDD = new BDDstate(servState.name, i, stateCounter++, model, bddStateVariables, bddStateVariablesP);
                            bddStates = model.bdd.Or(bddStates, servBDD.bddState);
                            bddStatesP = model.bdd.Or(bddStatesP, servBDD.bddStateP);
                            bddStateList.Add(servBDD);
                            statesMap.Add(servState.name + '[' + i.ToString() + ']', servBDD);
                        }
                    }
                }
                // The initial state name from the matching instance must be a statesMap key, in
                // name or name[i] form, or KeyNotFoundException is thrown.
                string initState = "";
                if (ind == 0) initState = servVar.servInstances[0].iniState;
                else initState = servVar.servInstances[ind-1].iniState;
                bddIniState = statesMap[initState];

                int maxServInstances = 0;
                foreach (Model_S.Service service in servType.services)
                    if (service.count == 0) maxServInstances++;
                    else maxServInstances += service.count;
                bddServiceList = new List<BDDservice>();
                servicesMap = new Dictionary<string, BDDservice>();
                // Service codes start at 1 and run in declaration order, indexes consecutively;
                // agents' BDDservice entries copy these codes.
                int serviceCount = 1;
                foreach (Model_S.Service service in servType.services)
                {
                    BDDservice serviceBDD = null;
                    if (service.count == 0)
                    {
                        serviceBDD = new BDDservice(service.name, 0, serviceCount++);
                        bddServiceList.Add(serviceBDD);
                        servicesMap.Add(service.name, serviceBDD);
                    }
                    else
                    {
                        for (int i = 1; i <= service.count; i++)
                        {
                            serviceBDD = new BDDservice(service.name, i, serviceCount++);
                            bddServiceList.Add(serviceBDD);
                            servicesMap.Add(service.name + '[' + i.ToString() + ']', serviceBDD);
                        }
                    }
                }
                // code is this server's agent-side code from servCounter; codeLen equals the
                // number of state variables.
                this.code = code;
                codeLen = model.variablesCount(maxServerInstance + 1);

                matchList = new List<DD>();
                bddMatch = model.bdd.False();
                servActions = new List<BDDaction>();
                selState = null;
                excludeState = null;
            }

            /// <summary>
            /// Projects value onto this server's regular state variables and prints their bits,
            /// highest index first, as DispValue does.
            /// </summary>
            public string DispState(DD value, BDDstructure model)
            {
                DD valExists = model.bdd.Exists(value, selState);
                string result = "";
                for (int i = bddStateVariables.Length - 1; i >= 0; i--)
                    if (model.CheckBDD(valExists, bddStateVariables[i])) result += "1";
                    else result += "0";
                return result;
            }

            /// <summary>
            /// Finds the state whose bit string equals value's projection; if several match, the
            /// last in bddStateList wins, and code 0 or a code with no state gives an empty string.
            /// </summary>
            public string StateName(DD value, BDDstructure model)
            {
                DD valExists = model.bdd.Exists(value, selState);
                string disp = DispState(valExists, model);
                string result = "";
                for (int i = 0; i < bddStateList.Count; i++)
                    if (disp == DispState(bddStateList[i].bddState, model))
                    {
                        result = bddStateList[i].value;
                        if (bddStateList[i].valInd > 0)
                            result = result + "[" + bddStateList[i].valInd.ToString() + "]";
                    }

                return result;
            }

            /// <summary>
            /// Shows a state held in primed variables by renaming them with replaceToReg and
            /// printing as DispState does.
            /// </summary>
            public string DispStateP(DD value, BDDstructure model, VariableMap<BDDNode> replaceToReg)
            {
                DD valExists = model.bdd.Exists(value, excludeState);
                valExists = model.bdd.Replace(value, replaceToReg);
                return DispState(valExists, model);
            }

            /// <summary>
            /// Name of a state held in primed variables, renamed with replaceToReg and looked up as
            /// StateName does.
            /// </summary>
            public string StateNameP(DD value, BDDstructure model, VariableMap<BDDNode> replaceToReg)
            {
                DD valExists = model.bdd.Exists(value, excludeState);
                valExists = model.bdd.Replace(value, replaceToReg);
                return StateName(valExists, model);

            }


            /// <summary>
            /// One state code of a server, held as a cube over both the regular and the primed
            /// state variables.
            /// </summary>
            public class BDDstate
            {
                public string value;
                public int valInd;
                public int code;
                private int codeLen;
                public DD bddState;
                public DD bddStateP;
                public BDDstate(string value, int ind, int code, BDDstructure model, VarBool<BDDNode>[] bddStateVariables, VarBool<BDDNode>[] bddStateVariablesP)
                {
                    this.value = value;
                    this.valInd = ind;
                    this.code = code;
                    codeLen = bddStateVariables.Length;
                    bddState = model.getBDDcode(code, bddStateVariables);
                    bddStateP = model.getBDDcode(code, bddStateVariablesP);
                }
                /// <summary>
                /// The "-" state, code 0 on both variable sets.
                /// </summary>
                public BDDstate(BDDstructure model, VarBool<BDDNode>[] bddStateVariables, VarBool<BDDNode>[] bddStateVariablesP)
                {
                    this.value = "-";
                    this.valInd = 0;
                    this.code = 0;
                    codeLen = bddStateVariables.Length;
                    bddState = model.getBDDcode(0, bddStateVariables);
                    bddStateP = model.getBDDcode(0, bddStateVariablesP);
                }

            }
            /// <summary>
            /// A service of the server type: name, index, and the code that agents encode on their
            /// service variables.
            /// </summary>
            public class BDDservice
            {
                private string service;
                private int serviceInd;
                public int code;
                public BDDservice(string service, int ind, int code)
                {
                    this.service = service;
                    this.serviceInd = ind;
                    this.code = code;
                }

            }
        }
        /// <summary>
        /// One agent instance: its current message is a server code and a service code on its own
        /// variables, with primed twins for the next message. Messages are registered per
        /// "server+service" key as actions and start messages mention them; the "-" entries with
        /// code 0 mean no message.
        /// </summary>
        public class BDDagent
        {
            public Model_S.AgentVar agVar;
            public int agInd;
            private int agNr;
            public VarBool<BDDNode>[] bddServVariables;
            public VarBool<BDDNode>[] bddServVariablesP;

            public VarBool<BDDNode>[] bddServiceVariables;
            public VarBool<BDDNode>[] bddServiceVariablesP;

            public VariableSet<BDDNode> selMessage;
            public VariableSet<BDDNode> selServ;
            public VariableSet<BDDNode> selService;

            public VariableSet<BDDNode> excludeMessage;
            public VariableSet<BDDNode> excludeServ;
            public VariableSet<BDDNode> excludeService;

            public List<BDDserv> servList;
            public Dictionary<string, BDDserv> servMap;

            public List<BDDservice> serviceList;
            public Dictionary<string, BDDservice> serviceMap;

            public DD bddMessages;
            public BDDmess bddStartMessage;

            public Dictionary<string, BDDmess> messageMap;

            public DD bddServers;
            public List<Model_S.Action> agentActions;
            public BDDagent(Model_S.AgentVar agVar, int ind, int code, int servCount, int serviceCount, BDDstructure model, DDManager<BDDNode> bdd)
            {
                this.agVar = agVar;
                this.agInd = ind;
                this.agNr = code;
                bddMessages = bdd.False();
                bddServers = bdd.False();
                servList = new List<BDDserv>();
                servMap = new Dictionary<string, BDDserv>();

                serviceList = new List<BDDservice>();
                serviceMap = new Dictionary<string, BDDservice>();

                messageMap = new Dictionary<string, BDDmess>();

                // servCount arrives as servNr + 1 and one more is added, e.g. three servers give
                // variablesCount(5) = 3 variables, enough for code 0 and codes 1 to 3.
                bddServVariables = model.createBDDvariables(servCount + 1);
                bddServVariablesP = model.createBDDvariables(servCount + 1);

                // serviceCount arrives as maxStateNr + 1 and one more is added, e.g. two service
                // codes at most give variablesCount(4) = 2 variables.
                bddServiceVariables = model.createBDDvariables(serviceCount + 1);
                bddServiceVariablesP = model.createBDDvariables(serviceCount + 1);

                agentActions = new List<Model_S.Action>();
                // The selection and exclusion sets start empty and are filled by
                // CreateBDDstructure once every server and agent exists.
                this.selMessage = bdd.CreateVariableSet(new Variable<BDDNode>[0]);
                this.selServ = bdd.CreateVariableSet(new Variable<BDDNode>[0]);
                this.selService = bdd.CreateVariableSet(new Variable<BDDNode>[0]);

                this.excludeMessage = bdd.CreateVariableSet(new Variable<BDDNode>[0]);
                this.excludeServ = bdd.CreateVariableSet(new Variable<BDDNode>[0]);
                this.excludeService = bdd.CreateVariableSet(new Variable<BDDNode>[0]);

                // The "-" entries carry code 0 on both regular and primed variables and are placed
                // in the dictionaries but not in servList or serviceList.
                serviceMap["-"] = new BDDservice(bddServiceVariables.Length, model.getBDDcode(0, bddServiceVariables), model.getBDDcode(0, bddServiceVariablesP));
                servMap["-"] = new BDDserv(bddServVariables.Length, model.getBDDcode(0, bddServVariables), model.getBDDcode(0, bddServVariablesP));
                messageMap["-"] = new BDDmess(servMap["-"].bddServ, serviceMap["-"].bddService, servMap["-"].bddServP, serviceMap["-"].bddServiceP, bdd);
            }


            /// <summary>
            /// Projects value onto this agent's server variables and prints their bits, highest
            /// index first.
            /// </summary>
            public string DispServ(DD value, BDDstructure model)
            {
                DD valExists = model.bdd.Exists(value, selServ);
                string result = "";
                for (int i = bddServVariables.Length - 1; i >= 0; i--)
                    if (model.CheckBDD(valExists, bddServVariables[i])) result += "1";
                    else result += "0";
                return result;
            }

            /// <summary>
            /// Server name whose code matches value's projection, last match in servList wins; code
            /// 0 gives an empty string because "-" is not in servList.
            /// </summary>
            public string ServName(DD value, BDDstructure model)
            {
                DD valExists = model.bdd.Exists(value, selServ);
                string disp = DispServ(valExists, model);
                string result = "";
                for (int i = 0; i < servList.Count; i++)
                    if (disp == DispServ(servList[i].bddServ, model))
                    {
                        result = servList[i].server;
                        if (servList[i].servInd > 0)
                            result = result + '[' + servList[i].servInd.ToString() + ']';
                    }
                return result;
            }

            /// <summary>
            /// Server part of a primed message, renamed with replaceToReg and printed as DispServ
            /// does.
            /// </summary>
            public string DispServP(DD value, BDDstructure model, VariableMap<BDDNode> replaceToReg)
            {
                DD valExists = model.bdd.Exists(value, excludeServ);
                valExists = model.bdd.Replace(value, replaceToReg);
                return DispServ(valExists, model);
            }

            /// <summary>
            /// Server name of a primed message, renamed with replaceToReg and looked up as ServName
            /// does.
            /// </summary>
            public string ServNameP(DD value, BDDstructure model, VariableMap<BDDNode> replaceToReg)
            {
                DD valExists = model.bdd.Exists(value, excludeServ);
                valExists = model.bdd.Replace(value, replaceToReg);
                return ServName(valExists, model);

            }

            /// <summary>
            /// Projects value onto this agent's service variables and prints their bits, highest
            /// index first.
            /// </summary>
            public string DispService(DD value, BDDstructure model)
            {
                DD valExists = model.bdd.Exists(value, selService);
                string result = "";
                for (int i = bddServiceVariables.Length - 1; i >= 0; i--)
                    if (model.CheckBDD(valExists, bddServiceVariables[i])) result += "1";
                    else result += "0";
                return result;
            }

            /// <summary>
            /// Resolves a service code to its name through messageMap, since service codes repeat
            /// across server types and only the server code tells them apart. The last message
            /// whose server and service projections both match gives its key, and the part after
            /// '+' is returned; with no match the server bit string from DispServ is returned.
            /// </summary>
            public string ServiceName(DD serv, DD value, BDDstructure model)
            {
                DD servExist = model.bdd.Exists(serv, selServ);
                DD valExists = model.bdd.Exists(value, selService);
                string dispServ = DispServ(servExist, model);
                string dispService = DispService(valExists, model);
                string result0 = "";
                foreach (var messVar in messageMap)
                    if ((messVar.Key != "-") && (model.bdd.Exists(messVar.Value.bddServ.bddServ, selServ).Equals(servExist)) && (model.bdd.Exists(messVar.Value.bddMessage, selService).Equals(valExists)))
                        result0 = messVar.Key;
                if (result0 != "")
                {
                    // Message keys have the form "server+service", so the second part is the
                    // service name.
                    string[] resultP = result0.Split('+');
                    if (resultP.Length > 1)
                        result0 = resultP[1];
                    else result0 = "";
                }
                if (result0 == "") result0 = dispServ;
                return result0;
            }
            /// <summary>
            /// Service bits of a primed message, renamed with replaceToReg and printed as
            /// DispService does.
            /// </summary>
            public string DispServiceP(DD serv, DD value, BDDstructure model, VariableMap<BDDNode> replaceToReg)
            {
                DD valExists = model.bdd.Exists(value, excludeService);
                valExists = model.bdd.Replace(value, replaceToReg);
                return DispService(valExists, model);
            }

            /// <summary>
            /// Both arguments are renamed from primed to regular with replaceToReg before the
            /// lookup in ServiceName.
            /// </summary>
            public string ServiceNameP(DD serv, DD value, BDDstructure model, VariableMap<BDDNode> replaceToReg)
            {
                DD valExists = model.bdd.Exists(value, excludeService);
                valExists = model.bdd.Replace(value, replaceToReg);
                DD servExists = model.bdd.Exists(serv, excludeServ);
                servExists = model.bdd.Replace(serv, replaceToReg);
                return ServiceName(servExists, valExists, model);
            }

            /// <summary>
            /// Raw form "serverbits/servicebits".
            /// </summary>
            public string DispMessage(DD value, BDDstructure model)
            {
                return DispServ(value, model) + "/" + DispService(value, model);
            }

            /// <summary>
            /// Readable form "server.service"; the same DD serves as both server and service
            /// argument because it holds both parts.
            /// </summary>
            public string ShowMessage(DD value, BDDstructure model)
            {
                return ServName(value, model) + '.' + ServiceName(value, value, model);
            }

            /// <summary>
            /// Readable form of a message held in primed variables.
            /// </summary>
            public string ShowMessageP(DD serv, DD value, BDDstructure model, VariableMap<BDDNode> replaceToReg)
            {
                return ServNameP(value, model, replaceToReg) + '.' + ServiceNameP(serv, value, model, replaceToReg);
            }

            /// <summary>
            /// One server as this agent sees it: the server's agent-side code as cubes over the
            /// agent's regular and primed server variables.
            /// </summary>
            public class BDDserv
            {
                public string server;
                public int servInd;
                private BDDstructure.BDDserver servVar;
                private int codeServ;
                public DD bddServ;
                public DD bddServP;
                public BDDserv(string server, int servInd, int codeServ, BDDstructure.BDDserver servVar, BDDstructure model, VarBool<BDDNode>[] bddServVariables, VarBool<BDDNode>[] bddServVariablesP)
                {
                    this.server = server;
                    this.servInd = servInd;
                    this.servVar = servVar;
                    String servarName = server;
                    if (servInd > 0)
                        servarName = servarName + "[" + servInd.ToString() + "]";
                    // Rebuilds name or name[servInd] to find the server, so the pair must form a
                    // serverMap key or KeyNotFoundException is thrown.
                    servVar = model.serverMap[servarName];
                    this.codeServ = codeServ;
                    bddServ = model.getBDDcode(codeServ, bddServVariables);
                    bddServP = model.getBDDcode(codeServ, bddServVariablesP);
                }
                /// <summary>
                /// The "-" server, holding cubes for code 0 supplied by the caller.
                /// </summary>
                public BDDserv(int len, DD bddServ, DD bddServP)
                {
                    this.server = "-";
                    this.servInd = 0;
                    this.servVar = null;
                    this.codeServ = 0;
                    this.bddServ = bddServ;
                    this.bddServP = bddServP;
                }
            }
            /// <summary>
            /// One service as this agent sees it: the service code as cubes over the agent's
            /// regular and primed service variables.
            /// </summary>
            public class BDDservice
            {
                public string service;
                public int serviceInd;
                private int codeService;
                public DD bddService;
                public DD bddServiceP;

                public BDDservice(string service, int serviceInd, int codeService, BDDstructure model, VarBool<BDDNode>[] bddServiceVariables, VarBool<BDDNode>[] bddServiceVariablesP)
                {
                    this.service = service;
                    this.serviceInd = serviceInd;
                    this.codeService = codeService;
                    bddService = model.getBDDcode(codeService, bddServiceVariables);
                    bddServiceP = model.getBDDcode(codeService, bddServiceVariablesP);
                }

                public BDDservice(int len, DD bddService, DD bddServiceP)
                {
                    this.service = "-";
                    this.serviceInd = 0;
                    this.codeService = 0;
                    this.bddService = bddService;
                    this.bddServiceP = bddServiceP;
                }
            }

            /// <summary>
            /// One message an agent can hold: the conjunction of a server cube and a service cube,
            /// in regular and in primed form.
            /// </summary>
            public class BDDmess
            {
                public BDDserv bddServ;
                public BDDservice bddService;
                public DD bddMessage;
                public DD bddMessageP;
                public BDDmess(BDDstructure.BDDagent.BDDserv server, BDDstructure.BDDagent.BDDservice service, BDDstructure model, DDManager<BDDNode> bdd)
                {
                    this.bddServ = server;
                    this.bddService = service;
                    this.bddMessage = bdd.And(server.bddServ, service.bddService);
                    this.bddMessageP = bdd.And(server.bddServP, service.bddServiceP);
                }

            /// <summary>
            /// The "-" message from code-0 cubes; it has no BDDserv or BDDservice, so readers must
            /// check for the "-" key before following bddServ or bddService.
            /// </summary>
            public BDDmess(DD bddNoServ, DD bddNoService, DD bddNoServP, DD bddNoServiceP, DDManager<BDDNode> bdd)
                {
                    this.bddServ = null;
                    this.bddService = null;
                    this.bddMessage = bdd.And(bddNoServ, bddNoService);
                    this.bddMessageP = bdd.And(bddNoServP, bddNoServiceP);
                }
            }
        }
    }
}
