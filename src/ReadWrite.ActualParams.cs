/*
 * Parses the actual-parameter part of server and agent instance declarations and binds each actual
 * to a formal-parameter slot of the instance. All three methods follow the same steps. They check
 * for "(", make one empty slot per formal position from the type's usesServers (and, for servers,
 * usesAgents), then walk the actual identifiers with optional bracketed numbers, lists and ranges,
 * filling the slots in order through a pointer. Last they read ")" and the trailing initial state,
 * or server and service. They advance the shared scanner with getSymbol and read the current token
 * from symbol. On a failure they set rdOk to false and call DispError before returning early. The
 * vector form applies one parameter list to every instance whose servInd lies from from to to.
 */
using System.Collections;

namespace DedAn
{
    static partial class ReadWrite
    {
        /// <summary>
        /// Binds the actual parameters of one server instance to the formal servers and agents its
        /// type uses, then reads ".state" with an optional "[n]" as the initial state. On any
        /// syntax error it sets rdOk to false, reports the error by number and returns, leaving the
        /// instance partly filled.
        /// </summary>
        static private void ReadServActualParams(Model_S                model_S,
                                                 Model_S.ServerType     servType,
                                                 Model_S.ServerVar      servVar,
                                                 Model_S.ServerInstance instance)
        {
            // allParameters holds one UsedElemParamPair per server slot, with the formal's name,
            // its element position and its type. Only paramType is read later, when a range fills
            // the slots after its first entry.
            ArrayList allParameters = new ArrayList();
            // A separate list for agent slots, because agent slots are counted by their own
            // pointer and so have their own positions starting at 0.
            ArrayList allParametersAgent = new ArrayList();
            // The current symbol must already be "(" when this method is called. Otherwise error
            // 215 ends the method before any slot is made.
            if (symbol.kind != SymbolType.STparOpen)
               { rdOk = false; DispError(215); return; }

            // Step past "(" so that the loop below starts on the first actual parameter.
            getSymbol(model_S);

            // One empty slot is made per formal position. A formal with count 0 is a single,
            // non-vector use and still takes one slot, while a count of n takes n slots. Actuals
            // are then written into these slots in order.
            for (int index = 0; index < servType.usesServers.Count; index++)
            {
                // The formal list is built in the same order as the slots, so a slot's position
                // also finds its formal type when a range is expanded.
                int count = servType.usesServers[index].count;
                if (count == 0) count = 1;
                for (int index2 = 1; index2 <= count; index2++)
                {
                    // The pair records index2 as the element position, running from 1 to count. A
                    // formal vector of count 3 gives pairs at positions 1, 2 and 3, all with that
                    // formal's name and type.
                    Model_S.UsedServer usedServer = servType.usesServers[index];
                    Model_S.UsedElemParamPair pair = new Model_S.UsedElemParamPair(
                        false, usedServer.formalActualParam, index2, usedServer.serverType);
                    allParameters.Add(pair);
                    // Adding a slot here for every pair keeps instance.usedServers and
                    // allParameters the same length and order, which the range expansion relies on
                    // when it reads allParameters[ptrActual].
                    Model_S.UsedServer servInstance = new Model_S.UsedServer();
                    instance.usedServers.Add(servInstance);
                }
            }

            // Agent formals get slots in the same way, in a second list. For example, agent
            // formals with counts 0 and 2 give three agent slots, at positions 0, 1 and 2.
            for (int index = 0; index < servType.usesAgents.Count; index++)
            {
                int count = servType.usesAgents[index].count;
                if (count == 0) count = 1;
                for (int ind = 1; ind <= count; ind++)
                {
                    Model_S.UsedAgent usedAgent = servType.usesAgents[index];
                    Model_S.UsedElemParamPair pair = new Model_S.UsedElemParamPair(
                        true, usedAgent.formalActualParam, ind, usedAgent.agentType);
                    allParametersAgent.Add(pair);
                    Model_S.UsedAgent newAgent = new Model_S.UsedAgent();
                    instance.usedAgents.Add(newAgent);
                }
            }

            // ptrActual is the next unfilled server slot and ptrActualAgent the next unfilled
            // agent slot. Each actual advances only the pointer of its own kind, so server and
            // agent actuals may be mixed in the text and still fill their own lists in order.
            int ptrActual = 0;
            int ptrActualAgent = 0;

            // Server variables are looked up before agent variables, so a name used for both binds
            // as a server.
            while (symbol.kind == SymbolType.STident)
            {
                // The name is saved before getSymbol moves on, because every slot this actual
                // fills stores it as formalActualParam.
                string          actualParam    = symbol.text;
                Model_S.ServerVar actualServVar  = null;
                Model_S.AgentVar  actualAgentVar = null;
                // A linear search by name. The loop condition stops at the first matching server
                // variable.
                for (int index = 0; index < model_S.serverVars.Count && actualServVar == null; index++)
                    if (model_S.serverVars[index].name == symbol.text)
                        actualServVar = model_S.serverVars[index];

                if (actualServVar == null)
                {
                    for (int index = 0; index < model_S.agentVars.Count && actualAgentVar == null; index++)
                        if (model_S.agentVars[index].name == symbol.text)
                            actualAgentVar = model_S.agentVars[index];

                    // A name found among neither the server nor the agent variables is error 216.
                    if (actualAgentVar == null)
                       { rdOk = false; DispError(216); return; }
                }

                getSymbol(model_S);
                // An actual followed by "[" is an indexed use. The brackets may hold a list of
                // numbers and ranges, such as "[1, 3..5]", and each resulting index takes one
                // slot.
                if (symbol.kind == SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);
                    // The loop runs until "]". A token that is neither an identifier nor a number
                    // gives error 217. An identifier passes that test but falls into the else
                    // branch below with error 207, so only numbers are accepted here.
                    while (symbol.kind != SymbolType.STbrackClose)
                    {
                        if (symbol.kind != SymbolType.STident &&
                            symbol.kind != SymbolType.STnumber)
                           { rdOk = false; DispError(217); return; }
                        int actualParamIndex = 0;

                        if (symbol.kind == SymbolType.STnumber)
                        {
                           // The number becomes the slot's count. For "A[2]" the slot gets
                           // formalActualParam "A", A's server or agent type, and count 2.
                           actualParamIndex = symbol.value;
                           if (actualServVar != null)
                           {
                               // More actuals than formal slots is an error. Fewer is not checked,
                               // and the slots left over keep their default values.
                               if (ptrActual > instance.usedServers.Count - 1)
                                  { rdOk = false; DispError(309); return; }
                               ((Model_S.UsedServer)instance.usedServers[ptrActual]).formalActualParam = actualParam;
                               ((Model_S.UsedServer)instance.usedServers[ptrActual]).serverType = actualServVar.serverType;
                               ((Model_S.UsedServer)instance.usedServers[ptrActual]).count = actualParamIndex;
                               ptrActual++;
                           }
                           else
                           {
                               if (ptrActualAgent > instance.usedAgents.Count - 1)
                                  { rdOk = false; DispError(310); return; }
                               ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).formalActualParam = actualParam;
                               ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).agentType = actualAgentVar.agentType;
                               ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).count = actualParamIndex;
                               ptrActualAgent++;
                           }
                        }
                        else { rdOk = false; DispError(207); return; }
                        // After an entry, a comma skips to the next entry and ".." starts a range.
                        // Any other token is left for the while test, so two numbers with no comma
                        // between them are read as two separate entries.
                        getSymbol(model_S);
                        if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                        else if (symbol.kind == SymbolType.STrange)
                        {
                            getSymbol(model_S);
                            if (symbol.kind != SymbolType.STnumber)
                               { rdOk = false; DispError(218); return;}
                            // numberEnd is the upper end of the range, and actualParamIndex still
                            // holds the start that was just written.
                            int numberEnd = symbol.value;
                            // A descending range such as 5..3 is rejected, but an equal-ends range
                            // like 3..3 is accepted.
                            if (numberEnd < actualParamIndex)
                               { rdOk = false; DispError(219); return;}
                            // The loop starts one past the start, which is already filled.
                            // "[1..3]" fills three slots in a row, with counts 1, 2 and 3. These
                            // extra slots take their type from allParameters at the same position,
                            // which is the formal's declared type, and not from actualServVar.
                            for (int ind = actualParamIndex + 1; ind <= numberEnd; ind++)
                            {
                                if (actualServVar != null)
                                {
                                    if (ptrActual > instance.usedServers.Count - 1)
                                       { rdOk = false; DispError(309); return; }
                                    ((Model_S.UsedServer)instance.usedServers[ptrActual]).formalActualParam = actualParam;
                                    ((Model_S.UsedServer)instance.usedServers[ptrActual]).serverType =
                                        ((Model_S.UsedElemParamPair)allParameters[ptrActual]).paramType;
                                    ((Model_S.UsedServer)instance.usedServers[ptrActual]).count = ind;
                                    ptrActual++;
                                }
                                else
                                {
                                    if (ptrActualAgent > instance.usedAgents.Count - 1)
                                       { rdOk = false; DispError(310); return; }
                                    ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).formalActualParam = actualParam;
                                    ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).agentType =
                                        ((Model_S.UsedElemParamPair)allParametersAgent[ptrActualAgent]).paramType;
                                    ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).count = ind;
                                    ptrActualAgent++;
                                }
                            }
                            // Step past the range's end number. The while loop then decides
                            // whether a comma, another entry or "]" follows.
                            getSymbol(model_S);
                        }
                    }
                    if (symbol.kind != SymbolType.STbrackClose)
                       { rdOk = false; DispError(220); return; }
                    // Step past "]".
                    getSymbol(model_S);
                    // Commas between actuals are optional, because the loop goes on for as long as
                    // another identifier follows.
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
                else
                {
                    // A bare name with no brackets binds one unindexed actual. It is stored with
                    // count 0 and takes exactly one slot of its kind.
                    if (actualServVar != null)
                    {
                        if (ptrActual > instance.usedServers.Count - 1)
                           { rdOk = false; DispError(309); return; }
                        ((Model_S.UsedServer)instance.usedServers[ptrActual]).formalActualParam = actualParam;
                        ((Model_S.UsedServer)instance.usedServers[ptrActual]).serverType = actualServVar.serverType;
                        ((Model_S.UsedServer)instance.usedServers[ptrActual]).count = 0;
                        ptrActual++;
                    }
                    else
                    {
                        if (ptrActualAgent > instance.usedAgents.Count - 1)
                           { rdOk = false; DispError(310); return; }
                        ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).formalActualParam = actualParam;
                        ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).agentType = actualAgentVar.agentType;
                        ((Model_S.UsedAgent)instance.usedAgents[ptrActualAgent]).count = 0;
                        ptrActualAgent++;
                    }
                    // The comma is optional here too. The outer loop stops at the first token that
                    // is not an identifier, which must then be ")".
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
            }

            // After the last actual the list must close with ")", followed by "." and the initial
            // state name. These give errors 221, 222 and 223 in that order.
            if (symbol.kind != SymbolType.STparClose)
               { rdOk = false; DispError(221); return; }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STpoint)
               { rdOk = false; DispError(222); return; }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STident)
               { rdOk = false; DispError(223); return; }
            // The scan has no break, because it only needs to know whether some state of servType
            // has this name.
            bool find = false;
            // The state must be declared by the server type. The optional index is not checked
            // against anything.
            foreach (Model_S.State state in servType.states)
                if (state.name == symbol.text) find = true;
            if (!find)
               { rdOk = false; DispError(224); return; }
            // The bare name is stored first. An index, if one follows, is appended below.
            instance.iniState = symbol.text;

            // stateIndex stays 0 when no brackets follow, and then the state name is left without
            // a suffix.
            int stateIndex = 0;
            getSymbol(model_S);
            // The optional "[n]" must hold a number (error 235) and close with "]" (error 231).
            if (symbol.kind == SymbolType.STbrackOpen)
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)
                   { rdOk = false; DispError(235); return; }
                stateIndex = symbol.value;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                   { rdOk = false; DispError(231); return; }
                // The initial state is stored as text, for example "Idle[2]" for an index of 2.
                instance.iniState = instance.iniState + "[" + stateIndex.ToString() + "]";
                // Step past "]", so the caller sees the token after the declaration.
                getSymbol(model_S);
            }
        }

        /// <summary>
        /// Agent form: the actuals are servers only. After the list comes ".server", with an
        /// optional "[n]", then ".service", with an optional "[n]". The service must belong to the
        /// type of the named server variable.
        /// </summary>
        static private void ReadAgActualParams(Model_S                model_S,
                                               Model_S.AgentType      agType,
                                               Model_S.AgentVar       agVar,
                                               Model_S.AgentInstance  instance)
        {
            // Only server slots are built here. The list has the same purpose as in the server
            // form.
            ArrayList allParameters = new ArrayList();

            // Same opening check and error 215 as the server form.
            if (symbol.kind != SymbolType.STparOpen)
               { rdOk = false; DispError(215); return; }
            getSymbol(model_S);

            // Agent types only use servers here, so no agent slots are made.
            for (int index = 0; index < agType.usesServers.Count; index++)
            {
                // As in the server form, count 0 still takes one slot, and each formal adds its
                // own slots to the agent instance's usedServers in declaration order.
                int count = agType.usesServers[index].count;
                if (count == 0) count = 1;
                for (int ind = 1; ind <= count; ind++)
                {
                    Model_S.UsedServer usedServ = agType.usesServers[index];
                    Model_S.UsedElemParamPair pair = new Model_S.UsedElemParamPair(
                        false, usedServ.formalActualParam, ind, usedServ.serverType);
                    allParameters.Add(pair);
                    Model_S.UsedServer servInstance = new Model_S.UsedServer();
                    instance.usedServers.Add(servInstance);
                }
            }

            // actual is the single pointer to the next unfilled slot in the agent's server list.
            int actual = 0;

            // Each identifier is one actual. It may be followed by a bracketed index list or by
            // nothing, with optional commas between actuals.
            while (symbol.kind == SymbolType.STident)
            {
                string actualParam = symbol.text;
                Model_S.ServerVar actualServVar = null;
                for (int index = 0; index < model_S.serverVars.Count && actualServVar == null; index++)
                    if (model_S.serverVars[index].name == symbol.text)
                        actualServVar = model_S.serverVars[index];

                // Agents may only take server variables as actuals, so there is no lookup among
                // the agent variables.
                if (actualServVar == null)
                   { rdOk = false; DispError(216); return; }

                getSymbol(model_S);
                // The bracket syntax matches the server form: numbers, comma lists and ".."
                // ranges. Identifiers are rejected with error 207.
                if (symbol.kind == SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);
                    while (symbol.kind != SymbolType.STbrackClose)
                    {
                        if (symbol.kind != SymbolType.STident &&
                            symbol.kind != SymbolType.STnumber)
                           { rdOk = false; DispError(217); return; }
                        int actualParamIndex = 0;

                        if (symbol.kind == SymbolType.STnumber)
                        {
                           actualParamIndex = symbol.value;
                           // More actuals than slots gives error 309. Slots left unfilled keep the
                           // defaults of a new UsedServer.
                           if (actual > instance.usedServers.Count - 1)
                              { rdOk = false; DispError(309); return; }
                           instance.usedServers[actual].formalActualParam = actualParam;
                           instance.usedServers[actual].serverType = actualServVar.serverType;
                           instance.usedServers[actual].count = actualParamIndex;
                           actual++;
                        }
                        else { rdOk = false; DispError(207); return; }
                        // A comma moves to the next entry and ".." starts a range. Any other token
                        // goes back to the while test.
                        getSymbol(model_S);
                        if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                        else if (symbol.kind == SymbolType.STrange)
                        {
                            getSymbol(model_S);
                            if (symbol.kind != SymbolType.STnumber)
                               { rdOk = false; DispError(218); return; }
                            // The range end must not be below its start (error 219). Equal ends
                            // write only the entry already stored.
                            int numberEnd = symbol.value;
                            if (numberEnd < actualParamIndex)
                               { rdOk = false; DispError(219); return; }
                            // The extra slots of a range take their type from allParameters at the
                            // same position. "[2..4]" fills three slots, with counts 2, 3 and 4.
                            for (int ind = actualParamIndex + 1; ind <= numberEnd; ind++)
                            {
                                if (actual > instance.usedServers.Count - 1)
                                   { rdOk = false; DispError(309); return; }
                                instance.usedServers[actual].formalActualParam = actualParam;
                                instance.usedServers[actual].serverType =
                                    ((Model_S.UsedElemParamPair)allParameters[actual]).paramType;
                                instance.usedServers[actual].count = ind;
                                actual++;
                            }
                            // Step past the range end number.
                            getSymbol(model_S);
                        }
                    }
                    if (symbol.kind != SymbolType.STbrackClose)
                       { rdOk = false; DispError(220); return; }
                    getSymbol(model_S);
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
                else
                {
                    // A bare server name fills one slot with count 0.
                    if (actual > instance.usedServers.Count - 1)
                       { rdOk = false; DispError(309); return; }
                    instance.usedServers[actual].formalActualParam = actualParam;
                    instance.usedServers[actual].serverType = actualServVar.serverType;
                    instance.usedServers[actual].count = 0;
                    actual++;
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
            }
            // The list must end with ")" and be followed by "." and the name of the initial server
            // variable. These give errors 221, 222 and 290.
            if (symbol.kind != SymbolType.STparClose)
               { rdOk = false; DispError(221); return; }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STpoint)
               { rdOk = false; DispError(222); return; }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STident)
               { rdOk = false; DispError(290); return; }
            // servVarInt is the named server variable. Its serverType is used below to find which
            // services are valid for the initial service.
            Model_S.ServerVar servVarInt = null;
            // No break is used, so if names repeat, the last matching server variable wins.
            foreach (Model_S.ServerVar servVar in model_S.serverVars)
                if (servVar.name == symbol.text) servVarInt = servVar;
            if (servVarInt == null)
               { rdOk = false; DispError(291); return; }
            // iniServer holds the variable name, plus "[n]" if an index follows.
            instance.iniServer = symbol.text;

            // index2 is reused for both optional indices, the server's and then the service's.
            int index2 = 0;
            getSymbol(model_S);
            if (symbol.kind == SymbolType.STbrackOpen)
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)
                   { rdOk = false; DispError(292); return; }
                index2 = symbol.value;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                   { rdOk = false; DispError(232); return; }
                // The initial server is stored as text such as "Srv[3]". The index is not
                // range-checked.
                instance.iniServer = instance.iniServer + "[" + index2.ToString() + "]";
                getSymbol(model_S);
            }
            // After the server part, "." must come before the service name (error 293), and an
            // identifier must follow (error 294).
            if (symbol.kind != SymbolType.STpoint)
               { rdOk = false; DispError(293); return; }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STident)
               { rdOk = false; DispError(294); return; }
            // Finds the server type whose name equals servVarInt.serverType, stopping at the first
            // match. If there is none, it gives error 295.
            Model_S.ServerType servTypeInt = null;
            for (int index = 0; index < model_S.serverTypes.Count && servTypeInt == null; index++)
                if (model_S.serverTypes[index].name == servVarInt.serverType)
                    servTypeInt = model_S.serverTypes[index];
            if (servTypeInt == null)
               { rdOk = false; DispError(295); return; }
            // The service name must be one of servTypeInt.services, or else error 296.
            bool find = false;
            foreach (Model_S.Service service in servTypeInt.services)
                if (service.name == symbol.text) find = true;
            if (!find)
               { rdOk = false; DispError(296); return; }
            instance.iniService = symbol.text;

            // Reset so that a missing service index does not carry over the server's index.
            index2 = 0;
            getSymbol(model_S);
            if (symbol.kind == SymbolType.STbrackOpen)
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)
                   { rdOk = false; DispError(234); return; }
                index2 = symbol.value;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                   { rdOk = false; DispError(233); return; }
                // The service index is added to the name in the same way, for example "svc[1]".
                instance.iniService = instance.iniService + "[" + index2.ToString() + "]";
                getSymbol(model_S);
            }
        }

        /// <summary>
        /// Vector form of ReadServActualParams for the server instances of servVar whose servInd is
        /// in from..to. rep names the repetition variable, which may be used as an index to mean
        /// "this instance's own number". All instances in the range get the same parameter list. If
        /// no instance matches the range, nothing is written and the text is still parsed.
        /// </summary>
        static private void ReadServVectActualParams(Model_S                model_S,
                                                     string                 rep,
                                                     int                    from,
                                                     int                    to,
                                                     Model_S.ServerType     servType,
                                                     Model_S.ServerVar      servVar)
        {
            // These lists play the same role as in ReadServActualParams. They are built once and
            // shared by every instance in the range.
            ArrayList allParameters      = new ArrayList();
            ArrayList allParametersAgent = new ArrayList();

            // Same "(" check as the single-instance form.
            if (symbol.kind != SymbolType.STparOpen)
               { rdOk = false; DispError(215); return; }
            getSymbol(model_S);

            // Slots are made per formal position, as in the single form, but here they are added
            // to every instance with from <= servInd <= to.
            for (int index = 0; index < servType.usesServers.Count; index++)
            {
                int count = servType.usesServers[index].count;
                if (count == 0) count = 1;
                for (int index2 = 1; index2 <= count; index2++)
                {
                    Model_S.UsedServer usedServer = servType.usesServers[index];
                    Model_S.UsedElemParamPair pair = new Model_S.UsedElemParamPair(
                        false, usedServer.formalActualParam, index2, usedServer.serverType);
                    allParameters.Add(pair);
                    // Every instance in from..to gets its own empty slot per formal position. The
                    // slots are filled later by shared position, so all of them must get the same
                    // number of slots in the same order.
                    for (int index3 = 0; index3 < servVar.servInstances.Count; index3++)
                        if (servVar.servInstances[index3].servInd >= from && !(servVar.servInstances[index3].servInd > to))
                        {
                            Model_S.UsedServer servInstance = new Model_S.UsedServer();
                            servVar.servInstances[index3].usedServers.Add(servInstance);
                        }
                }
            }

            // Agent slots are added the same way to each matching instance.
            for (int index = 0; index < servType.usesAgents.Count; index++)
            {
                int count = servType.usesAgents[index].count;
                if (count == 0) count = 1;
                for (int ind = 1; ind <= count; ind++)
                {
                    Model_S.UsedAgent usedAgent = servType.usesAgents[index];
                    Model_S.UsedElemParamPair pair = new Model_S.UsedElemParamPair(
                        true, usedAgent.formalActualParam, ind, usedAgent.agentType);
                    allParametersAgent.Add(pair);
                    for (int index3 = 0; index3 < servVar.servInstances.Count; index3++)
                        if (servVar.servInstances[index3].servInd >= from && !(servVar.servInstances[index3].servInd > to))
                        {
                            Model_S.UsedAgent newAgent = new Model_S.UsedAgent();
                            servVar.servInstances[index3].usedAgents.Add(newAgent);
                        }
                }
            }

            // Two pointers shared by all instances in the range. Each moves at most once per index
            // written, after the instance with servInd == to has been filled.
            int ptrActual      = 0;
            int ptrActualAgent = 0;

            // ptrActual and ptrActualAgent are shared by every instance in the range, and they
            // work only because each instance got the same slots above.
            while (symbol.kind == SymbolType.STident)
            {
                // Looking up server variables first, then agent variables, follows the same rule
                // as the single form. An unknown name gives error 216.
                string actualParam = symbol.text;
                Model_S.ServerVar actualServVar  = null;
                Model_S.AgentVar  actualAgentVar = null;
                for (int index = 0; index < model_S.serverVars.Count && actualServVar == null; index++)
                    if (model_S.serverVars[index].name == symbol.text)
                        actualServVar = model_S.serverVars[index];
                if (actualServVar == null)
                {
                    for (int index = 0; index < model_S.agentVars.Count && actualAgentVar == null; index++)
                        if (model_S.agentVars[index].name == symbol.text)
                            actualAgentVar = model_S.agentVars[index];

                    if (actualAgentVar == null)
                       { rdOk = false; DispError(216); return; }
                }

                getSymbol(model_S);
                if (symbol.kind == SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);
                    while (symbol.kind != SymbolType.STbrackClose)
                    {
                        if (symbol.kind != SymbolType.STident &&
                            symbol.kind != SymbolType.STnumber)
                           { rdOk = false; DispError(217); return; }
                        int actualParamIndex = 0;
                        // rep2 marks that the current bracket entry was the repetition variable.
                        // The checks after the entry use it to reject a comma or range after that
                        // entry.
                        bool rep2 = false;

                        if (symbol.kind == SymbolType.STnumber)
                        {
                            // A number gives every instance in the range the same index. With
                            // from=1 and to=3, each of instances 1, 2 and 3 gets count 5 for
                            // "X[5]".
                            actualParamIndex = symbol.value;
                            for (int index = 0; index < servVar.servInstances.Count; index++)
                                if (servVar.servInstances[index].servInd >= from &&
                                    !(servVar.servInstances[index].servInd > to))
                                {
                                    Model_S.ServerInstance servInst = servVar.servInstances[index];
                                    if (actualServVar != null)
                                    {
                                        // The bounds check runs per instance. If it fails partway,
                                        // instances already visited in this pass keep what was
                                        // written to them.
                                        if (ptrActual > servInst.usedServers.Count - 1)
                                           { rdOk = false; DispError(309); return; }
                                        ((Model_S.UsedServer)servInst.usedServers[ptrActual]).formalActualParam = actualParam;
                                        ((Model_S.UsedServer)servInst.usedServers[ptrActual]).serverType = actualServVar.serverType;
                                        ((Model_S.UsedServer)servInst.usedServers[ptrActual]).count = actualParamIndex;
                                        // ptrActual advances only after the instance with servInd
                                        // == to, so every instance in from..to fills the same slot
                                        // for this actual parameter. If no instance in the range
                                        // has servInd == to, the pointer never moves and the next
                                        // parameter overwrites this slot.
                                        if (servVar.servInstances[index].servInd == to)
                                            ptrActual++;
                                    }
                                    else
                                    {
                                        if (ptrActualAgent > servInst.usedAgents.Count - 1)
                                           { rdOk = false; DispError(310); return; }
                                        ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).formalActualParam = actualParam;
                                        ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).agentType = actualAgentVar.agentType;
                                        ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).count = actualParamIndex;
                                        if (servVar.servInstances[index].servInd == to)
                                            ptrActualAgent++;
                                    }
                                }
                        }
                        else
                        {
                            // An identifier inside the brackets must be the repetition variable.
                            // Each instance then uses its own servInd as the index, so for from=1,
                            // to=3 instances 1, 2 and 3 get indices 1, 2 and 3.
                            rep2 = true;
                            // Any identifier other than rep gives error 227.
                            if (symbol.text != rep)
                               { rdOk = false; DispError(227); return; }
                            for (int index = 0; index < servVar.servInstances.Count; index++)
                                if (servVar.servInstances[index].servInd >= from &&
                                    !(servVar.servInstances[index].servInd > to))
                                {
                                    Model_S.ServerInstance servInst = servVar.servInstances[index];
                                    // actualParamIndex is overwritten on each pass. It is not used
                                    // afterwards in this case, because a range after rep is
                                    // rejected.
                                    actualParamIndex = servVar.servInstances[index].servInd;
                                    if (actualServVar != null)
                                    {
                                        if (ptrActual > servInst.usedServers.Count - 1)
                                           { rdOk = false; DispError(309); return; }
                                        ((Model_S.UsedServer)servInst.usedServers[ptrActual]).formalActualParam = actualParam;
                                        ((Model_S.UsedServer)servInst.usedServers[ptrActual]).serverType = actualServVar.serverType;
                                        ((Model_S.UsedServer)servInst.usedServers[ptrActual]).count = actualParamIndex;
                                        // Same rule as the number case: each instance in the range
                                        // gets its own servInd as the index, and the shared slot
                                        // pointer moves once, after the last instance.
                                        if (servVar.servInstances[index].servInd == to)
                                            ptrActual++;
                                    }
                                    else
                                    {
                                        if (ptrActualAgent > servInst.usedAgents.Count - 1)
                                           { rdOk = false; DispError(310); return; }
                                        ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).formalActualParam = actualParam;
                                        ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).agentType = actualAgentVar.agentType;
                                        ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).count = actualParamIndex;
                                        if (servVar.servInstances[index].servInd == to)
                                            ptrActualAgent++;
                                    }
                                }
                        }
                        // Step past the entry, either the number or rep.
                        getSymbol(model_S);
                        if (symbol.kind == SymbolType.STcomma)
                        {
                            // A repetition-variable index must stand alone in its brackets. A
                            // comma after it is rejected, because a list would need more slots
                            // than one per-instance value.
                            if (rep2) { rdOk = false; DispError(228); return; }
                            getSymbol(model_S);
                        }
                        else if (symbol.kind == SymbolType.STrange)
                        {
                            // A range cannot start at the repetition variable, since
                            // actualParamIndex then differs per instance and has no single start
                            // value.
                            if (rep2) { rdOk = false; DispError(229); return; }
                            getSymbol(model_S);
                            if (symbol.kind != SymbolType.STnumber)
                               { rdOk = false; DispError(218); return; }
                            // The range end must be a number (error 218). For a number start,
                            // actualParamIndex is that start value.
                            int numberEnd = symbol.value;
                            // This compares against the actualParamIndex set by the number case.
                            // Equal ends are allowed and add nothing beyond the single entry
                            // already written.
                            if (numberEnd < actualParamIndex)
                               { rdOk = false; DispError(219); return; }
                            // The start value is already written, so the range loop begins one
                            // past it. For 2..4 the entries are 2, then 3 and 4 here, taking three
                            // slots in all.
                            for (int ind = actualParamIndex + 1; ind <= numberEnd; ind++)
                            {
                                // Each index of the range is written to every instance in from..to
                                // before the shared pointer moves on. All instances therefore end
                                // up with the same sequence of counts.
                                for (int index = 0; index < servVar.servInstances.Count; index++)
                                    if (servVar.servInstances[index].servInd >= from &&
                                        !(servVar.servInstances[index].servInd > to))
                                    {
                                        Model_S.ServerInstance servInst = servVar.servInstances[index];
                                        if (actualServVar != null)
                                        {
                                            if (ptrActual > servInst.usedServers.Count - 1)
                                               { rdOk = false; DispError(309); return; }
                                            ((Model_S.UsedServer)servInst.usedServers[ptrActual]).formalActualParam = actualParam;
                                            ((Model_S.UsedServer)servInst.usedServers[ptrActual]).serverType = 
                                                ((Model_S.UsedElemParamPair)allParameters[ptrActual]).paramType;
                                            ((Model_S.UsedServer)servInst.usedServers[ptrActual]).count = ind;
                                            if (servVar.servInstances[index].servInd == to)
                                                ptrActual++;
                                        }
                                        else
                                        {
                                            if (ptrActualAgent > servInst.usedAgents.Count - 1)
                                               { rdOk = false; DispError(310); return; }
                                            ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).formalActualParam = actualParam;
                                            ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).agentType =
                                                ((Model_S.UsedElemParamPair)allParametersAgent[ptrActualAgent]).paramType;
                                            ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).count = ind;
                                            if (servVar.servInstances[index].servInd == to)
                                                ptrActualAgent++;
                                        }
                                    }
                            }
                            // Step past the range end number.
                            getSymbol(model_S);
                        }
                    }
                    // Only "]" may close the bracket list (error 220). Then an optional comma
                    // comes before the next actual.
                    if (symbol.kind != SymbolType.STbrackClose)
                       { rdOk = false; DispError(220); return; }
                    getSymbol(model_S);
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
                else
                {
                    // Each instance in the range gets one slot with this actual and count 0, and
                    // the pointer moves after the instance with servInd == to.
                    for (int index = 0; index < servVar.servInstances.Count; index++)
                        if (servVar.servInstances[index].servInd >= from &&
                            !(servVar.servInstances[index].servInd > to))
                        {
                            Model_S.ServerInstance servInst = servVar.servInstances[index];
                            if (actualServVar != null)
                            {
                                if (ptrActual > servInst.usedServers.Count - 1)
                                   { rdOk = false; DispError(309); return; }
                                ((Model_S.UsedServer)servInst.usedServers[ptrActual]).formalActualParam = actualParam;
                                ((Model_S.UsedServer)servInst.usedServers[ptrActual]).serverType = actualServVar.serverType;
                                ((Model_S.UsedServer)servInst.usedServers[ptrActual]).count = 0;
                                if (servVar.servInstances[index].servInd == to)
                                    ptrActual++;
                            }
                            else
                            {
                                if (ptrActualAgent > servInst.usedAgents.Count - 1)
                                   { rdOk = false; DispError(310); return; }
                                ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).formalActualParam = actualParam;
                                ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).agentType = actualAgentVar.agentType;
                                ((Model_S.UsedAgent)servInst.usedAgents[ptrActualAgent]).count = 0;
                                if (servVar.servInstances[index].servInd == to)
                                    ptrActualAgent++;
                            }
                        }
                    // A plain name binds the same unindexed actual, with count 0, to every
                    // instance in the range.
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
            }

            // Closing ")", ".", and the state name give errors 221, 222 and 223, as in the single
            // form.
            if (symbol.kind != SymbolType.STparClose)
               { rdOk = false; DispError(221); return; }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STpoint)
               { rdOk = false; DispError(222); return; }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STident)
               { rdOk = false; DispError(223); return; }
            // The state must exist in servType.states, or else error 224.
            bool find = false;
            foreach (Model_S.State state in servType.states)
                if (state.name == symbol.text) find = true;
            if (!find)
               { rdOk = false; DispError(224); return; }
            // The name is kept in iniS and only written to the instances after the whole
            // declaration has parsed.
            string iniS = symbol.text;
            // number stays 0 when no brackets follow. It becomes -1 to mark that each instance
            // should use its own servInd.
            int number = 0;
            getSymbol(model_S);
            if (symbol.kind == SymbolType.STbrackOpen)
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STident &&
                    symbol.kind != SymbolType.STnumber)
                   { rdOk = false; DispError(230); return; }
                // Any identifier sets -1 here. Its text is not compared with rep, unlike the check
                // inside the parameter brackets.
                if (symbol.kind == SymbolType.STnumber)
                    number = symbol.value;
                else number = -1;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STbrackClose)
                   { rdOk = false; DispError(231); return; }
                // Step past "]". A missing "]" gives error 231 before this point.
                getSymbol(model_S);
            }
            // The initial state is assigned only after parsing succeeds, and it goes to every
            // instance in the range.
            for (int index = 0; index < servVar.servInstances.Count; index++)
                if (servVar.servInstances[index].servInd >= from && !(servVar.servInstances[index].servInd > to))
                {
                   // Every instance in from..to gets the same base state name. Instances outside
                   // the range are left as they were.
                   Model_S.ServerInstance servInst = servVar.servInstances[index];
                   servInst.iniState = iniS;
                   // A copy is made per instance, because the -1 marker must be resolved
                   // separately for each servInd.
                   int stateNumber = number;
                   // For from=2, to=4 with a repetition variable, instances 2, 3 and 4 start in
                   // S[2], S[3] and S[4].
                   if (stateNumber < 0) stateNumber = servVar.servInstances[index].servInd;
                   // Index 0, explicit or by default, leaves the state name bare. So "S[0]" and
                   // "S" give the same initial state.
                   if (stateNumber != 0)
                      servInst.iniState = servInst.iniState + "[" + stateNumber.ToString() + "]";
                }
        }
    }
}
