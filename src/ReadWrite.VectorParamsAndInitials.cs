/*
 * Reads the parts of a model description that bind agents and servers to their actual servers,
 * initial server and service, and initial state, writing the results into the Model_S instances.
 * All methods share the partial class's cursor: `symbol` is the current token, `getSymbol`
 * advances it, and on any syntax or name error a method sets `rdOk` to false, reports a numbered
 * error through `DispError` and returns with the cursor where it stopped. Each method expects the
 * cursor on its first token and leaves it on the first token after what it read. The vector
 * variants apply each value to every instance whose index lies in the range from..to, and an
 * identifier equal to `rep` stands for each instance's own index. Indices are stored by appending
 * "[n]" to the stored name.
 */
using System;
using System.Collections.Generic;

namespace DedAn
{
    internal static partial class ReadWrite
    {
        // Read the effective vector parameters sent to an agent vector
        // At the end of the process the summary of the servers used by each individual agent is completed
        private static void ReadAgVectActualParams(Model_S model_S, string rep, int from, int to,
                         Model_S.AgentType agType, Model_S.AgentVar agVar)
        {
            // One default pair per server slot, built in the same order as the blank UsedServer
            // entries added below; it is read only when filling a range, to supply the slot's
            // type.
            List<Model_S.UsedElemParamPair> paramPairs = new List<Model_S.UsedElemParamPair>();

            // The caller must already have advanced to '(' because no getSymbol is called before
            // this check.
            if (symbol.kind != SymbolType.STparOpen)
            { rdOk = false; DispError(215); return; }

            // Fill with formal params and default types
            for (int p = 0; p < agType.usesServers.Count; p++)
            {
                // An iterated used server with count 3 yields three slots with indices 1, 2 and 3,
                // while a count of 0 yields a single slot.
                int k = agType.usesServers[p].count;
                if (k == 0) k = 1;      // Not iterated: only one instance, count = 0
                for (int i = 1; i <= k; i++)
                {
                    // The default pair records the formal name, the element index i and the
                    // declared server type, so slot positions match the order of usesServers.
                    Model_S.UsedServer us = agType.usesServers[p];
                    Model_S.UsedElemParamPair up =
                                     new Model_S.UsedElemParamPair(false, us.formalActualParam, i,
                                                                    us.serverType);
                    paramPairs.Add(up);             // Create default pair
                    // Create empty used servers to store info
                    for (int j = 0; j < agVar.agInstances.Count; j++)
                        if (agVar.agInstances[j].agInd >= from && agVar.agInstances[j].agInd <= to)
                        {
                            // Every agent instance in range gets one blank UsedServer per slot;
                            // the actual parameters below overwrite these entries by position.
                            Model_S.UsedServer instServer = new Model_S.UsedServer();
                            agVar.agInstances[j].usedServers.Add(instServer);
                        }
                }
            }
            // Skips the '(' so the loop starts on the first actual parameter.
            getSymbol(model_S);
            // Position of the next slot to fill, shared by all instances in range. It advances
            // only after the instance whose agInd equals `to` has written the slot. With from=1
            // and to=3, instances 1, 2 and 3 each write slot 0, and instance 3 then moves it to 1.
            int parInd = 0;
            // Each actual parameter starts with an identifier that must name a server variable.
            while (symbol.kind == SymbolType.STident)
            {
                // The name is kept because the cursor moves on before it is stored.
                string fse = symbol.text;
                Model_S.ServerVar serVar = null;               // Find server
                // The loop stops at the first server variable with this name.
                for (int i = 0; i < model_S.serverVars.Count && serVar == null; i++)
                    if (model_S.serverVars[i].name == symbol.text) serVar = model_S.serverVars[i];
                if (serVar == null)
                { rdOk = false; DispError(216); return; }

                // Identifier found, so a formal param or a server has come
                getSymbol(model_S);                                    // Next symbol
                // A '[' after the name starts a list of indices selecting elements of a server
                // vector; each index fills its own slot.
                if (symbol.kind == SymbolType.STbrackOpen)               // vector
                {
                    getSymbol(model_S);
                    while (symbol.kind != SymbolType.STbrackClose)
                    {
                        // Each item is either a fixed number or the iteration variable.
                        if ((symbol.kind != SymbolType.STident) &&  // May be 'i' or a number
                                (symbol.kind != SymbolType.STnumber))
                        { rdOk = false; DispError(217); return; }

                        // n holds the index just written; a following range starts after it.
                        int n = 0;
                        // Set when the iteration variable was used, so that a comma or a range
                        // after it is rejected with errors 228 or 229.
                        bool anIndexed = false;
                        if (symbol.kind == SymbolType.STnumber)
                        {        // Numerical value of the iterator - The same for all the agents
                            // A fixed index gives every instance in range the same element in the
                            // current slot.
                            n = symbol.value;
                            for (int i = 0; i < agVar.agInstances.Count; i++)
                                if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                                {       // Index on the vector: first element
                                    Model_S.AgentInstance agInstance = agVar.agInstances[i];
                                    // A slot position past the blank entries means the actual list
                                    // holds more elements than the declared slots, which is
                                    // reported as error 309.
                                    if (parInd > agInstance.usedServers.Count - 1)
                                    {
                                        rdOk = false; DispError(309);
                                        return;
                                    }   // At least one server has more instances than declared
                                    agInstance.usedServers[parInd].formalActualParam = fse;
                                    agInstance.usedServers[parInd].serverType = serVar.serverType;
                                    agInstance.usedServers[parInd].count = n;
                                    // Only the last instance of the range moves to the next slot,
                                    // so every instance fills the same position.
                                    if (agVar.agInstances[i].agInd == to) parInd++;
                                }
                        }
                        else
                        {      // Indexed vector - star this process with the index value
                            anIndexed = true;
                            // The only identifier allowed as an index is the iteration variable
                            // named by rep.
                            if (symbol.text != rep)
                            { rdOk = false; DispError(227); return; }
                            for (int i = 0; i < agVar.agInstances.Count; i++)
                                if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                                {       // Index on the vector: first element
                                    Model_S.AgentInstance agInstance = agVar.agInstances[i];
                                    // Each instance takes its own agInd as the element index: with
                                    // agents 1..3, "s[i]" binds s[1], s[2] and s[3] into the same
                                    // slot of agents 1, 2 and 3.
                                    n = agVar.agInstances[i].agInd;
                                    if (parInd > agInstance.usedServers.Count - 1)
                                    {
                                        rdOk = false; DispError(309);
                                        return;
                                    }   // At least one server has more instances than declared
                                    agInstance.usedServers[parInd].formalActualParam = fse;
                                    agInstance.usedServers[parInd].serverType = serVar.serverType;
                                    agInstance.usedServers[parInd].count = n;
                                    if (agVar.agInstances[i].agInd == to) parInd++;
                                }
                        }
                        // Reads the symbol after the index: a comma, a range operator, ']' or
                        // another index.
                        getSymbol(model_S);
                        if (symbol.kind == SymbolType.STcomma)   // If comma, jump
                        {
                            // The iteration variable must stand alone inside the brackets, so a
                            // comma after it is rejected.
                            if (anIndexed) { rdOk = false; DispError(228); return; }
                            // Skips the comma so the loop resumes on the next index.
                            getSymbol(model_S);
                        }
                        else if (symbol.kind == SymbolType.STrange)    // If range, number ..number
                        {
                            // A range needs fixed numbers at both ends, so it cannot follow the
                            // iteration variable.
                            if (anIndexed) { rdOk = false; DispError(229); return; }
                            getSymbol(model_S);
                            if (symbol.kind != SymbolType.STnumber)
                            { rdOk = false; DispError(218); return; }
                            int lastNum = symbol.value;
                            // A range must not descend; an equal end is allowed and adds no slots.
                            if (lastNum < n) { rdOk = false; DispError(219); return; }
                            // Starts at n+1 because n was written above. For "2..5", index 2 is
                            // already stored and this loop fills 3, 4 and 5, each in a new slot.
                            for (int i = n + 1; i <= lastNum; i++)
                            {
                                for (int j = 0; j < agVar.agInstances.Count; j++)
                                    if (agVar.agInstances[j].agInd >= from && agVar.agInstances[j].agInd <= to)
                                    {
                                        Model_S.AgentInstance agInstance = agVar.agInstances[j];
                                        if (parInd > agInstance.usedServers.Count - 1)
                                        {
                                            rdOk = false; DispError(309);
                                            return;
                                        }   // At least one server has more instances than declared
                                        agInstance.usedServers[parInd].formalActualParam = fse;
                                        // In a range the slot type comes from the default formal
                                        // pair, not from the server variable as in the other
                                        // branches.
                                        agInstance.usedServers[parInd].serverType = paramPairs[parInd].paramType;  // Formal param = actual param
                                        agInstance.usedServers[parInd].count = i;
                                        if (agVar.agInstances[j].agInd == to) parInd++;
                                    }
                            }
                            // No comma is consumed after the range end, so the next symbol must be
                            // ']' or directly another index, otherwise error 217 follows.
                            getSymbol(model_S);
                        }
                    }
                    if (symbol.kind != SymbolType.STbrackClose)
                    { rdOk = false; DispError(220); return; }
                    getSymbol(model_S);
                    // A comma between actual parameters is optional and skipped.
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);  // Ignored end
                }
                else         // No vector
                {
                    // A plain server name with no brackets is stored with count 0, meaning it is
                    // not a vector element.
                    for (int i = 0; i < agVar.agInstances.Count; i++)
                        if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                        {   // All at 0
                            Model_S.AgentInstance agInstance = agVar.agInstances[i];
                            if (parInd > agInstance.usedServers.Count - 1)
                            {
                                rdOk = false; DispError(309);
                                return;
                            }   // At least one server has more instances than declared
                            agInstance.usedServers[parInd].formalActualParam = fse;
                            agInstance.usedServers[parInd].serverType = serVar.serverType;
                            agInstance.usedServers[parInd].count = 0;
                            if (agVar.agInstances[i].agInd == to) parInd++;
                        }
                    // Without a comma, the loop continues only if the next symbol is an
                    // identifier.
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
            }
            // The parameter list must end with ')'.
            if (symbol.kind != SymbolType.STparClose)
            { rdOk = false; DispError(221); return; }
            getSymbol(model_S);
            // After the list comes '.', then the name of the initial server variable.
            if (symbol.kind != SymbolType.STpoint)
            { rdOk = false; DispError(222); return; }

            // Reading '.element'
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STident)        // Must be a server var
            { rdOk = false; DispError(290); return; }

            Model_S.ServerVar servVar = null;       // Check if server var exists
            // This foreach keeps the last matching server variable, whereas the lookup above kept
            // the first.
            foreach (Model_S.ServerVar sv in model_S.serverVars) if (sv.name == symbol.text) servVar = sv;
            if (servVar == null) { rdOk = false; DispError(291); return; }

            // Read additional constraint
            int index = 0;
            // Reads the symbol after the server name, which may open an optional index.
            getSymbol(model_S);
            // The index may be a number or any identifier. The identifier is not compared with rep
            // here, and any identifier means each agent's own index.
            if (symbol.kind == SymbolType.STbrackOpen)          // Index on servVar
            {
                getSymbol(model_S);
                if ((symbol.kind != SymbolType.STident) && (symbol.kind != SymbolType.STnumber))
                { rdOk = false; DispError(298); return; }
                // -1 marks the identifier case for the loop below.
                if (symbol.kind == SymbolType.STnumber) index = symbol.value;
                else index = -1;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(232); return; }
                getSymbol(model_S);
            }
            // Stores the initial server for every agent in range.
            for (int i = 0; i < agVar.agInstances.Count; i++)
                if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                {
                    Model_S.AgentInstance agInstance = agVar.agInstances[i];
                    agInstance.iniServer = servVar.name;       // Ini server
                    // A negative index stands for the iteration variable: each agent's own agInd.
                    int ind = index < 0 ? agVar.agInstances[i].agInd : index; // Variable index: Index of the server taken from the agent
                    // An index of 0 adds no suffix, so "[0]" and no brackets give the same name.
                    // Index -1 with agInd 2 gives "srv[2]".
                    if (ind != 0)
                        agInstance.iniServer = agInstance.iniServer + "[" + ind + "]";
                }

            // A '.' must separate the server from the service.
            if (symbol.kind != SymbolType.STpoint)
            { rdOk = false; DispError(293); return; }

            // Reading '.service'
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STident)
            { rdOk = false; DispError(294); return; }

            // The server type is found through the server variable's type name, and the last match
            // is kept.
            Model_S.ServerType serType = null;              // Find server type
            for (int i = 0; i < model_S.serverTypes.Count; i++)
                if (model_S.serverTypes[i].name == servVar.serverType) serType = model_S.serverTypes[i];
            if (serType == null) { rdOk = false; DispError(295); return; }

            bool servOk = false;
            // The service must be declared by that server type.
            foreach (Model_S.Service serv in serType.services)         // Check service
                if (serv.name == symbol.text) servOk = true;
            if (!servOk) { rdOk = false; DispError(296); return; }

            // The service name is kept before the cursor moves on.
            string servName = symbol.text;
            // Resets the index so a server index cannot carry over to the service.
            index = 0;
            // Moves past the service name so an optional '[' can be seen.
            getSymbol(model_S);

            // Read additional constraint
            if (symbol.kind == SymbolType.STbrackOpen)          // Index on service
            {
                // The service index follows the same rules as the server index: a number, or an
                // identifier meaning each agent's index.
                getSymbol(model_S);
                if ((symbol.kind != SymbolType.STident) && (symbol.kind != SymbolType.STnumber))
                { rdOk = false; DispError(299); return; }
                if (symbol.kind == SymbolType.STnumber) index = symbol.value;
                else index = -1;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(233); return; }

                getSymbol(model_S);                   // New symbol
            }

            // Stores the initial service for every agent in range, with the same suffix rule as
            // the server: index 4 gives "name[4]" and 0 gives the bare name.
            for (int i = 0; i < agVar.agInstances.Count; i++)
                if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                {
                    Model_S.AgentInstance agInstance = agVar.agInstances[i];
                    agInstance.iniService = servName;             // ini service
                    int ind = index < 0 ? agVar.agInstances[i].agInd : index;    // Variable index
                    if (ind != 0)
                        agInstance.iniService = agInstance.iniService + "[" + ind + "]";
                }
        }

        // Read agent initial server and service for a non-vector agent
        private static void ReadAgIniService(Model_S model_S,
                        Model_S.AgentType agType, Model_S.AgentVar agVar,
                                    Model_S.AgentInstance instance)
        {
            // The cursor must be on the name of the initial server variable.
            if (symbol.kind != SymbolType.STident) { rdOk = false; DispError(244); return; }

            bool servVarOk = false;     // Check server
            string serverTpName = "";
            // Keeps the type name of the last server variable with a matching name; it is needed
            // later to check the service.
            foreach (Model_S.ServerVar servVar in model_S.serverVars)
                if (servVar.name == symbol.text)
                { servVarOk = true; serverTpName = servVar.serverType; }

            if (!servVarOk) { rdOk = false; DispError(245); return; }

            // The bare name is stored first, and any index is appended below.
            instance.iniServer = symbol.text;

            int ind = 0;
            getSymbol(model_S);
            // Only a numeric index is accepted (error 246 otherwise), since a single instance has
            // no iteration variable.
            if (symbol.kind == SymbolType.STbrackOpen)          // Index on service instance
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)
                { rdOk = false; DispError(246); return; }
                ind = symbol.value;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(232); return; }

                // Unlike the vector readers, the suffix is added even for 0, giving "srv[0]".
                instance.iniServer = instance.iniServer + "[" + ind + "]";

                getSymbol(model_S);                                   // New symbol
            }

            // A '.' must follow the server and its optional index.
            if (symbol.kind != SymbolType.STpoint) { rdOk = false; DispError(248); return; }

            // The type is looked up only after the index is read, so an unknown type is reported
            // after any index error.
            Model_S.ServerType servType = null;              // Check server type
            for (int i = 0; i < model_S.serverTypes.Count && servType == null; i++)
                if (model_S.serverTypes[i].name == serverTpName) servType = model_S.serverTypes[i];
            if (servType == null) { rdOk = false; DispError(249); return; }

            getSymbol(model_S);
            // The token after '.' must be the service identifier.
            if (symbol.kind != SymbolType.STident) { rdOk = false; DispError(247); return; }

            servVarOk = false;    // Check service
            // The service must be declared by the server variable's type.
            foreach (Model_S.Service serv in servType.services)
                if (serv.name == symbol.text) servVarOk = true;

            if (!servVarOk) { rdOk = false; DispError(250); return; }

            // The service is stored bare and gets a suffix only if an index follows.
            instance.iniService = symbol.text;

            getSymbol(model_S);                                   // Next symbol
            // An optional numeric service index is appended the same way as the server index,
            // including for 0.
            if (symbol.kind == SymbolType.STbrackOpen)          // Index on service
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)
                { rdOk = false; DispError(251); return; }
                ind = symbol.value;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(233); return; }

                instance.iniService = instance.iniService + "[" + ind + "]";

                // Leaves the cursor on the token after ']' for the caller.
                getSymbol(model_S);                                   // New symbol
            }
        }

        // Read server initial state for a non-vector server
        private static void ReadServIniState(Model_S model_S,
                        Model_S.ServerType servType,
                        Model_S.ServerVar servVar,
                                    Model_S.ServerInstance instance)
        {
            // The cursor must be on the name of a state of this server type.
            if (symbol.kind != SymbolType.STident)
            { rdOk = false; DispError(300); return; }

            bool stateOk = false;                      // Check state
            // The name is valid only if the server type declares a state with this name.
            foreach (Model_S.State state in servType.states)
                if (state.name == symbol.text) stateOk = true;

            if (!stateOk) { rdOk = false; DispError(301); return; }

            // The bare state name is stored first, and an optional index is appended below.
            instance.iniState = symbol.text;
            int index = 0;
            getSymbol(model_S);
            // An optional numeric index follows; the suffix is appended even when it is 0.
            if (symbol.kind == SymbolType.STbrackOpen)          // Index on state
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)
                { rdOk = false; DispError(302); return; }
                index = symbol.value;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(231); return; }

                // For example, state "idle" with index 2 is stored as "idle[2]".
                instance.iniState = instance.iniState + "[" + (index) + "]";

                getSymbol(model_S);                                   // New symbol
            }
        }

        // Read vector initial configuration according to 'idente'
        private static void ReadAgVectIniServices(Model_S model_S,
            string rep, int from, int to, Model_S.AgentType agType, Model_S.AgentVar agVar)
        {
            // The cursor must be on the name of the initial server variable.
            if (symbol.kind != SymbolType.STident)
            { rdOk = false; DispError(244); return; }

            Model_S.ServerVar servVar = null;   // Check server
            string serverTpName = "";
            // The first server variable with this name is used, and its type is kept to check the
            // service.
            for (int i = 0; i < model_S.serverVars.Count && servVar == null; i++)
                if (model_S.serverVars[i].name == symbol.text)
                { servVar = model_S.serverVars[i]; serverTpName = servVar.serverType; }
            if (servVar == null) { rdOk = false; DispError(245); return; }

            // Every agent in range gets the bare server name first; an index suffix is appended
            // below.
            for (int i = 0; i < agVar.agInstances.Count; i++)
                if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                {
                    Model_S.AgentInstance agInstance = agVar.agInstances[i];
                    agInstance.iniServer = symbol.text;
                }

            int ind = 0;
            getSymbol(model_S);
            if (symbol.kind == SymbolType.STbrackOpen)     // Index on server instance
            {
                getSymbol(model_S);
                // The server index may be a number or the iteration variable.
                if ((symbol.kind != SymbolType.STident) && (symbol.kind != SymbolType.STnumber))
                { rdOk = false; DispError(256); return; }

                // The value is read before the kind is known; the identifier branch replaces it
                // with each agent's agInd.
                ind = symbol.value;
                if (symbol.kind == SymbolType.STnumber)    // Numerical ind
                {
                    for (int i = 0; i < agVar.agInstances.Count; i++)
                        if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                        {
                            Model_S.AgentInstance agInstance = agVar.agInstances[i];
                            // The numeric suffix is appended even for 0, unlike
                            // ReadAgVectActualParams.
                            agInstance.iniServer = agInstance.iniServer + "[" + ind + "]";
                        }
                }
                else
                {
                    // An identifier index must be the iteration variable rep.
                    if (symbol.text != rep)
                    { rdOk = false; DispError(257); return; }
                    for (int i = 0; i < agVar.agInstances.Count; i++)
                        if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                        {
                            Model_S.AgentInstance agInstance = agVar.agInstances[i];
                            // Each agent gets its own index: agents 1..3 with "srv[i]" store
                            // srv[1], srv[2] and srv[3].
                            ind = agInstance.agInd;
                            agInstance.iniServer = agInstance.iniServer + "[" + ind + "]";
                        }
                }
                getSymbol(model_S);
                // The index must be closed by ']'.
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(233); return; }

                getSymbol(model_S);                                    // New symbol
            }

            // A '.' must separate the server from the service.
            if (symbol.kind != SymbolType.STpoint)          // Selector
            { rdOk = false; DispError(248); return; }


            // The last server type whose name matches the variable's type is used.
            Model_S.ServerType servType = null;          // Check server type
            for (int i = 0; i < model_S.serverTypes.Count; i++)
                if (model_S.serverTypes[i].name == serverTpName) servType = model_S.serverTypes[i];
            if (servType == null) { rdOk = false; DispError(249); return; }

            // The token kind is not checked; any token whose text is not a service of the type
            // fails the name match with error 250.
            getSymbol(model_S);
            bool servVarOk = false;                                   // Check service
            foreach (Model_S.Service serv in servType.services)
                if (serv.name == symbol.text) servVarOk = true;
            if (!servVarOk) { rdOk = false; DispError(250); return; }


            // Every agent in range gets the bare service name; the suffix is appended below.
            for (int i = 0; i < agVar.agInstances.Count; i++)
                if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                {
                    Model_S.AgentInstance agInstance = agVar.agInstances[i];
                    agInstance.iniService = symbol.text;
                }

            getSymbol(model_S);                                   // Next symbol
            // An optional service index follows the same rules as the server index, with its own
            // error codes.
            if (symbol.kind == SymbolType.STbrackOpen)          // Index on service
            {
                getSymbol(model_S);
                if ((symbol.kind != SymbolType.STident) && (symbol.kind != SymbolType.STnumber))
                { rdOk = false; DispError(261); return; }

                // As with the server index, the value is replaced per agent in the identifier
                // branch.
                ind = symbol.value;
                if (symbol.kind == SymbolType.STnumber)    // Numerical ind
                {
                    for (int i = 0; i < agVar.agInstances.Count; i++)
                        if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                        {
                            Model_S.AgentInstance agInstance = agVar.agInstances[i];
                            agInstance.iniService = agInstance.iniService + "[" + ind + "]";
                        }
                }
                else
                {
                    // An identifier index must be the iteration variable rep.
                    if (symbol.text != rep)
                    { rdOk = false; DispError(262); return; }
                    for (int i = 0; i < agVar.agInstances.Count; i++)
                        if (agVar.agInstances[i].agInd >= from && agVar.agInstances[i].agInd <= to)
                        {
                            Model_S.AgentInstance agInstance = agVar.agInstances[i];
                            // Each agent's own agInd becomes its service index.
                            ind = agInstance.agInd;
                            agInstance.iniService = agInstance.iniService + "[" + ind + "]";
                        }
                }
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(233); return; }
                // Leaves the cursor on the token after ']' for the caller.
                getSymbol(model_S);                                    // New symbol
            }
        }

        // Read vector initial configuration of servers according to 'idente'
        private static void ReadServVectIniStates(Model_S model_S,
            string rep, int from, int to, Model_S.ServerType servType, Model_S.ServerVar servVar)
        {
            // The cursor must be on a state name of the server type.
            if (symbol.kind != SymbolType.STident)
            { rdOk = false; DispError(300); return; }

            // indSt keeps the state's position so its declared count can be checked when an index
            // follows.
            Model_S.State state = null;              // Find identifier: should be a state
            int indSt = 0;
            for (int i = 0; i < servType.states.Count && state == null; i++)
                if (servType.states[i].name == symbol.text)
                { state = servType.states[i]; indSt = i; }
            if (state == null) { rdOk = false; DispError(305); return; }

            // Every server instance in range gets the bare state name first, and an optional index
            // is appended below.
            for (int i = 0; i < servVar.servInstances.Count; i++)
                if (servVar.servInstances[i].servInd >= from && servVar.servInstances[i].servInd <= to)
                {
                    Model_S.ServerInstance servInst = servVar.servInstances[i];
                    servInst.iniState = symbol.text;              // iniState is not indexed
                }

            int ind = 0;
            getSymbol(model_S);
            if (symbol.kind == SymbolType.STbrackOpen)
            {
                // An index is allowed only when the state is declared with a count of at least 1.
                if (servType.states[indSt].count < 1)
                { rdOk = false; DispError(306); return; }

                getSymbol(model_S);

                // The state index may be a number or the iteration variable.
                if ((symbol.kind != SymbolType.STident) && (symbol.kind != SymbolType.STnumber))
                { rdOk = false; DispError(307); return; }

                // Only the numeric branch uses this value; the identifier branch replaces it with
                // each instance's servInd.
                ind = symbol.value;
                if (symbol.kind == SymbolType.STnumber)    // Numerical ind
                {
                    for (int i = 0; i < servVar.servInstances.Count; i++)
                        if (servVar.servInstances[i].servInd >= from && servVar.servInstances[i].servInd <= to)
                        {
                            Model_S.ServerInstance servInst = servVar.servInstances[i];
                            // The same numbered state is given to all instances in range, with a
                            // suffix even for 0.
                            servInst.iniState = servInst.iniState + "[" + ind + "]";
                        }
                }
                else
                {
                    // The identifier must be rep, and the error code 257 is the same one used for
                    // agent server indices.
                    if (symbol.text != rep)
                    { rdOk = false; DispError(257); return; }
                    for (int i = 0; i < servVar.servInstances.Count; i++)
                        if (servVar.servInstances[i].servInd >= from && servVar.servInstances[i].servInd <= to)
                        {
                            Model_S.ServerInstance servInst = servVar.servInstances[i];
                            // Each server instance takes its own servInd: servers 1..2 with
                            // "st[i]" store st[1] and st[2].
                            ind = servInst.servInd;
                            servInst.iniState = servInst.iniState + "[" + ind + "]";
                        }
                }

                getSymbol(model_S);                                    // End ']'
                // The state index must be closed by ']'.
                if (symbol.kind != SymbolType.STbrackClose)
                { rdOk = false; DispError(231); return; }

                getSymbol(model_S);                                    // New symbol
            }
        }
    }
}
