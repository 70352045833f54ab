/*
 * Parses two comma-separated initialisation lists and runs two semantic checks on the used-server
 * and used-agent lists of single instances. Each list is introduced by a minus and a closing angle
 * bracket and enclosed in braces. Both parsers walk the shared token stream through the static
 * symbol and getSymbol. Every failure clears the static rdOk flag, reports a numbered error and
 * returns at once, so each caller must test rdOk after a call, as these methods do after every
 * nested reader. An entry may start with one range header in angle brackets, then names a declared
 * server or agent variable, optionally indexed by a 1-based number or by the header's range name.
 * ReadInit_Server tries server variables first and ReadInit_Agent agent variables first, and a
 * point token is required before the part read for the fallback kind of variable.
 */
using Shapp;
using System;
using System.Windows.Forms;

namespace DedAn
{
    static partial class ReadWrite
    {
        #region Structure
        
        //------------------ Grammar Structures --------------------        

        static private void ReadInit_Server(Model_S model_S)
        {
            // The current symbol must begin a two-token arrow, a minus followed by a closing angle
            // bracket; a wrong token in either position is error 187. The list then runs from an
            // opening brace to a closing brace. Every failure in this method follows one pattern:
            // clear rdOk, report a numbered error through DispError and return immediately,
            // leaving symbol on the offending token.
            if (symbol.kind != SymbolType.STminus)
            {
                // rdOk is a static flag cleared on every error. This method itself checks it after
                // each nested reader and stops, so a single failure ends the whole list.
                rdOk = false;
                DispError(187);

                return;
            }

            // Each getSymbol call advances the shared symbol by one token. Every check below looks
            // only at that current token, so the order of the getSymbol calls is what defines the
            // accepted grammar.
            getSymbol(model_S);

            if (symbol.kind != SymbolType.STangleClose)
            {
                rdOk = false;
                DispError(187);

                return;
            }

            getSymbol(model_S);

            // The opening brace is error 189 if missing. After it is consumed, the loop below
            // starts on the first token of the first entry.
            if (symbol.kind != SymbolType.STbraceOpen)
            {
                rdOk = false;
                DispError(189);

                return;
            }

            getSymbol(model_S);

            // One iteration per entry. The loop ends when the current symbol is the closing brace,
            // which is left unconsumed for the caller. A list written as an empty pair of braces
            // is accepted with no entries read.
            while (symbol.kind != SymbolType.STbraceClose)
            {
                // Per-entry scratch state, rebuilt on every iteration. Only slot 0 of these
                // three-element arrays is ever written, because the header sets indexCustomType to
                // 0 at most. customType holds the range name, valCustType its start value and
                // valVec its end value.
                string[] customType = { "", "", "" };
                int[] valCustType = new int[3], valVec = new int[3];
                // -1 means the entry has no range header, and a header sets it to 0. The index
                // checks further down use it to decide between the two index forms. Without a
                // header the index may only be a number; with a header it must be the header's
                // range name.
                int indexCustomType = -1;
                Model_S.ServerVar servvar;

                // Optional range header before the variable name. It reads an opening angle
                // bracket, a name, an equals sign, a start value, the scanner's range symbol, an
                // end value and a closing angle bracket. Each value is a number optionally
                // followed by a plus or minus and a second number.
                if (symbol.kind == SymbolType.STangleOpen)
                {
                    indexCustomType++;

                    if (indexCustomType > 0)
                    {
                        rdOk = false;
                        DispError(190);
                        return;
                    }

                    getSymbol(model_S);

                    // The range name must be an identifier (error 191). It is stored as text and
                    // later compared with the identifier written inside the index brackets.
                    if (symbol.kind != SymbolType.STident)
                    {
                        rdOk = false;
                        DispError(191);
                        return;
                    }

                    for (int i = 0; i < indexCustomType; i++)
                        if (customType[i] == symbol.text)
                        {
                            rdOk = false;
                            DispError(192);
                            return;
                        }

                    customType[indexCustomType] = symbol.text;
                    getSymbol(model_S);

                    // An equals sign must follow the range name (error 166), and then a number for
                    // the start value (error 167).
                    if (symbol.kind != SymbolType.STequals)
                    {
                        rdOk = false;
                        DispError(166);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind != SymbolType.STnumber)
                    {
                        rdOk = false;
                        DispError(167);
                        return;
                    }

                    // The start value is one number plus at most one additive term. For example, 4
                    // - 1 gives a start of 3, and 2 + 3 gives 5. A plus or minus without a
                    // following number is error 170.
                    valCustType[indexCustomType] = symbol.value;
                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STplus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valCustType[indexCustomType] += symbol.value;
                        getSymbol(model_S);
                    }
                    else if (symbol.kind == SymbolType.STminus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valCustType[indexCustomType] -= symbol.value;
                        getSymbol(model_S);
                    }

                    // A start that works out to zero is error 168, as with 2 - 2. A negative
                    // result such as 1 - 2 = -1 is not rejected here.
                    if (valCustType[indexCustomType] == 0)
                    {
                        rdOk = false;
                        DispError(168);
                        return;
                    }

                    // The scanner's range symbol must come between the start and the end value
                    // (error 169). A number must follow it (error 179).
                    if (symbol.kind != SymbolType.STrange)
                    {
                        rdOk = false;
                        DispError(169);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind != SymbolType.STnumber)
                    {
                        rdOk = false;
                        DispError(179);
                        return;
                    }

                    // The end value is built the same way as the start; for example, 5 + 1 gives
                    // 6. It is not compared with the start here, only with the variable's count
                    // once the variable is known.
                    valVec[indexCustomType] = symbol.value;
                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STplus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valVec[indexCustomType] += symbol.value;
                        getSymbol(model_S);
                    }
                    else if (symbol.kind == SymbolType.STminus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valVec[indexCustomType] -= symbol.value;
                        getSymbol(model_S);
                    }

                    // The header must end with a closing angle bracket (error 172). The token
                    // after it must then be the variable name.
                    if (symbol.kind != SymbolType.STangleClose)
                    {
                        rdOk = false;
                        DispError(172);
                        return;
                    }

                    getSymbol(model_S);
                }

                // Every entry, with or without a header, continues with an identifier naming a
                // declared variable. Any other token is error 200.
                if (symbol.kind != SymbolType.STident)
                {
                    rdOk = false;
                    DispError(200);
                    return;
                }

                // The search runs through all server variables without stopping, so if two share a
                // name the last one wins. A null result sends the entry to the agent-variable
                // branch instead.
                servvar = null;
                for (int idxs = 0; idxs < model_S.serverVars.Count; idxs++)
                    if (model_S.serverVars[idxs].name == symbol.text)
                        servvar = model_S.serverVars[idxs];

                if (servvar != null)
                {
                    // The variable's declared type is resolved by name through serverTypes, again
                    // keeping the last match. A server variable whose type is not declared is
                    // error 213.
                    Model_S.ServerType actualType = null;
                    for (int idxt = 0; idxt < model_S.serverTypes.Count; idxt++)
                        if (model_S.serverTypes[idxt].name == servvar.serverType)
                            actualType = model_S.serverTypes[idxt];

                    if(actualType == null)
                    {
                        rdOk = false;
                        DispError(213);
                        return;
                    }

                    // Moves past the variable name. The next token decides between the bracketed
                    // index form and the plain form.
                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STbrackOpen)
                    {

                        getSymbol(model_S);

                        // Inside the brackets only a literal instance number or the range name is
                        // allowed. Any other token is error 201.
                        if (symbol.kind != SymbolType.STident && symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(201);
                            return;
                        }

                        if (symbol.kind == SymbolType.STnumber)
                        {
                            // A literal index cannot be combined with a range header, error 202.
                            if (indexCustomType >= 0)
                            {
                                rdOk = false;
                                DispError(202);
                                return;
                            }

                            // Indexes are 1-based: 0 is error 203, and a value above the
                            // variable's count is error 204. For a count of 3, the accepted
                            // indexes are 1, 2 and 3.
                            if (symbol.value == 0)
                            {
                                rdOk = false;
                                DispError(203);
                                return;
                            }

                            if (servvar.count < symbol.value)
                            {
                                rdOk = false;
                                DispError(204);
                                return;
                            }

                            // The index is saved before advancing, because the next getSymbol
                            // overwrites symbol.
                            int servInd = symbol.value;

                            getSymbol(model_S);

                            // A missing closing bracket is error 205. The bracket is then
                            // consumed, so the parameter reader starts on the token after it.
                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            getSymbol(model_S);

                            // The 1-based index is converted to list position servInd - 1. For
                            // example, S[2] selects servInstances[1]. The range check above keeps
                            // servInd between 1 and count.
                            Model_S.ServerInstance servIn = servvar.servInstances[servInd - 1];
                            if (servvar.servInstances[servInd - 1].servInd == symbol.value)
                                servIn = servvar.servInstances[servInd - 1];

                            // Reads the rest of the entry for this single instance. The nested
                            // reader reports its own errors, so this method only tests rdOk and
                            // stops when it is cleared.
                            ReadServActualParams(model_S, actualType, servvar, servIn);

                            if (!rdOk)
                                return;
                        }
                        else
                        {
                            // A name index is valid only after a range header, and only when it
                            // matches the header's range name. Both failures share error 206.
                            if (indexCustomType < 0)
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            if (symbol.text != customType[0])
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            // A range needs an array variable. A count of 0 is error 208, and an
                            // end value above the count is error 209. For example, a variable with
                            // count 4 fails with an end value of 5.
                            if (servvar.count == 0)
                            {
                                rdOk = false;
                                DispError(208);
                                return;
                            }

                            if (servvar.count < valVec[0])
                            {
                                rdOk = false;
                                DispError(209);
                                return;
                            }

                            getSymbol(model_S);

                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            getSymbol(model_S);

                            // Passes the range name, start value and end value to the range
                            // reader, instead of one selected instance.
                            ReadServVectActualParams(model_S, customType[0], valCustType[0], valVec[0], actualType, servvar);
                            if (!rdOk)
                                return;
                        }
                    }
                    else
                    {
                        // Without brackets a range header has nothing to bind to, so it is error
                        // 199.
                        if (indexCustomType >= 0)
                        {
                            rdOk = false;
                            DispError(199);
                            return;
                        }

                        // The plain form is only for variables with a count of 0. A variable with
                        // count > 0 must be indexed (error 210). The single instance of an
                        // unindexed variable is at position 0.
                        if (servvar.count > 0)
                        {
                            rdOk = false;
                            DispError(210);
                            return;
                        }


                        ReadServActualParams(model_S, actualType, servvar, servvar.servInstances[0]);

                        if (!rdOk)
                            return;
                    }
                    // After each entry the reader must have left symbol on a comma or the closing
                    // brace (error 211). A comma is consumed so the next iteration starts on the
                    // next entry. The brace is left for the loop test, so a trailing comma before
                    // the brace is also accepted.
                    if (symbol.kind != SymbolType.STcomma &&
                        symbol.kind != SymbolType.STbraceClose)
                    {
                        rdOk = false;
                        DispError(211);
                        return;
                    }

                    if (symbol.kind == SymbolType.STcomma)
                        getSymbol(model_S);
                }
                else
                {
                    // Fallback for names that are not server variables: they are searched among
                    // agent variables, again keeping the last match. A name found in neither list
                    // is error 212.
                    Model_S.AgentVar agvar = null;
                    for (int idxs = 0; idxs < model_S.agentVars.Count; idxs++)
                        if (model_S.agentVars[idxs].name == symbol.text)
                            agvar = model_S.agentVars[idxs];

                    if(agvar == null)
                    {
                        rdOk = false;
                        DispError(212);
                        return;
                    }

                    // The agent's declared type is resolved by name, keeping the last match. An
                    // undeclared type is error 214.
                    Model_S.AgentType actualType = null;
                    for (int idxt = 0; idxt < model_S.agentTypes.Count; idxt++)
                        if (model_S.agentTypes[idxt].name == agvar.agentType)
                            actualType = model_S.agentTypes[idxt];

                    if(actualType == null)
                    {
                        rdOk = false;
                        DispError(214);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STbrackOpen)
                    {

                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STident && symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(201);
                            return;
                        }

                        // The literal index rules match the server branch: errors 202, 203 and
                        // 204, 1-based and at most count.
                        if (symbol.kind == SymbolType.STnumber)
                        {
                            if (indexCustomType >= 0)
                            {
                                rdOk = false;
                                DispError(202);
                                return;
                            }

                            if (symbol.value == 0)
                            {
                                rdOk = false;
                                DispError(203);
                                return;
                            }

                            if (agvar.count < symbol.value)
                            {
                                rdOk = false;
                                DispError(204);
                                return;
                            }

                            int agInd = symbol.value;

                            getSymbol(model_S);

                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            getSymbol(model_S);

                            // Agent entries in this list need a point after the closing bracket
                            // (error 243). The point is consumed before ReadAgIniService starts
                            // reading.
                            if (symbol.kind != SymbolType.STpoint)
                            {
                                rdOk = false;
                                DispError(243);
                                return;
                            }

                            getSymbol(model_S);

                            // The same 1-based mapping applies as for servers: A[3] selects
                            // agInstances[2].
                            Model_S.AgentInstance agIn = agvar.agInstances[agInd - 1];
                            if (agvar.agInstances[agInd - 1].agInd == symbol.value)
                                agIn = agvar.agInstances[agInd - 1];

                            ReadAgIniService(model_S, actualType, agvar, agIn);

                            if (!rdOk)
                                return;
                        }
                        else
                        {
                            // The range form for agents repeats the server checks: the range name
                            // must match (206), the count must be nonzero (208) and the end value
                            // must not exceed the count (209).
                            if (indexCustomType < 0)
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            if (symbol.text != customType[0])
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            if (agvar.count == 0)
                            {
                                rdOk = false;
                                DispError(208);
                                return;
                            }

                            if (agvar.count < valVec[0])
                            {
                                rdOk = false;
                                DispError(209);
                                return;
                            }

                            getSymbol(model_S);

                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            getSymbol(model_S);

                            // The range form also needs a point after the closing bracket (error
                            // 243). The point is consumed before ReadAgVectIniServices reads the
                            // header values.
                            if (symbol.kind != SymbolType.STpoint)
                            {
                                rdOk = false;
                                DispError(243);
                                return;
                            }

                            getSymbol(model_S);

                            ReadAgVectIniServices(model_S, customType[0], valCustType[0], valVec[0], actualType, agvar);
                            if (!rdOk)
                                return;
                        }
                    }
                    else
                    {
                        // Plain agent entries follow the same rules as plain server entries: no
                        // header (199), count 0 (210), and then a point (243) before the instance
                        // at position 0 is read.
                        if (indexCustomType >= 0)
                        {
                            rdOk = false;
                            DispError(199);
                            return;
                        }

                        if (agvar.count > 0)
                        {
                            rdOk = false;
                            DispError(210);
                            return;
                        }

                        if (symbol.kind != SymbolType.STpoint)
                        {
                            rdOk = false;
                            DispError(243);
                            return;
                        }

                        getSymbol(model_S);

                        ReadAgIniService(model_S, actualType, agvar, agvar.agInstances[0]);

                        if (!rdOk)
                            return;
                    }
                    // The separator rule is the same as in the server branch: a comma is consumed,
                    // and the closing brace ends the loop.
                    if (symbol.kind != SymbolType.STcomma &&
                        symbol.kind != SymbolType.STbraceClose)
                    {
                        rdOk = false;
                        DispError(211);
                        return;
                    }

                    if (symbol.kind == SymbolType.STcomma)
                        getSymbol(model_S);
                }
            }
        }
        /// <summary>
        /// Agent-side counterpart of ReadInit_Server. It uses the same arrow, brace list, range
        /// header and index rules, but tries agent variables first and falls back to server
        /// variables. Agent entries go to ReadAgActualParams or ReadAgVectActualParams with no
        /// point. Server entries need a point and go to ReadServIniState or ReadServVectIniStates.
        /// Its lookups stop at the first name match instead of keeping the last. Several error
        /// codes differ: 282, 287, 288, 289 and 293.
        /// </summary>
        static private void ReadInit_Agent(Model_S model_S)
        {
            // Header and range parsing up to the variable name is the same as in ReadInit_Server,
            // including error codes 187 through 200.
            if (symbol.kind != SymbolType.STminus)
            {
                rdOk = false;
                DispError(187);

                return;
            }

            getSymbol(model_S);

            if (symbol.kind != SymbolType.STangleClose)
            {
                rdOk = false;
                DispError(187);

                return;
            }

            getSymbol(model_S);

            if (symbol.kind != SymbolType.STbraceOpen)
            {
                rdOk = false;
                DispError(189);

                return;
            }

            getSymbol(model_S);

            // One iteration per entry. The closing brace ends the loop and is left for the caller,
            // and an empty list reads nothing.
            while (symbol.kind != SymbolType.STbraceClose)
            {
                // Only slot 0 of these arrays is used. The range name, start value and end value
                // are kept separately for each entry.
                string[] customType = { "", "", "" };
                int[] valCustType = new int[3], valVec = new int[3];
                int indexCustomType = -1;
                Model_S.AgentVar agvar;

                if (symbol.kind == SymbolType.STangleOpen)
                {
                    indexCustomType++;

                    if (indexCustomType > 0)
                    {
                        rdOk = false;
                        DispError(190);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind != SymbolType.STident)
                    {
                        rdOk = false;
                        DispError(191);
                        return;
                    }

                    for (int i = 0; i < indexCustomType; i++)
                        if (customType[i] == symbol.text)
                        {
                            rdOk = false;
                            DispError(192);
                            return;
                        }

                    customType[indexCustomType] = symbol.text;
                    getSymbol(model_S);

                    if (symbol.kind != SymbolType.STequals)
                    {
                        rdOk = false;
                        DispError(166);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind != SymbolType.STnumber)
                    {
                        rdOk = false;
                        DispError(167);
                        return;
                    }

                    // For example, 2 + 3 gives a start of 5. A start of zero is still rejected
                    // below with error 168.
                    valCustType[indexCustomType] = symbol.value;
                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STplus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valCustType[indexCustomType] += symbol.value;
                        getSymbol(model_S);
                    }
                    else if (symbol.kind == SymbolType.STminus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valCustType[indexCustomType] -= symbol.value;
                        getSymbol(model_S);
                    }

                    if (valCustType[indexCustomType] == 0)
                    {
                        rdOk = false;
                        DispError(168);
                        return;
                    }

                    if (symbol.kind != SymbolType.STrange)
                    {
                        rdOk = false;
                        DispError(169);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind != SymbolType.STnumber)
                    {
                        rdOk = false;
                        DispError(179);
                        return;
                    }

                    // The end value accepts the same single plus or minus term as the start. For
                    // example, 6 - 1 gives an end of 5.
                    valVec[indexCustomType] = symbol.value;
                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STplus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valVec[indexCustomType] += symbol.value;
                        getSymbol(model_S);
                    }
                    else if (symbol.kind == SymbolType.STminus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(170);
                            return;
                        }

                        valVec[indexCustomType] -= symbol.value;
                        getSymbol(model_S);
                    }

                    if (symbol.kind != SymbolType.STangleClose)
                    {
                        rdOk = false;
                        DispError(172);
                        return;
                    }

                    getSymbol(model_S);
                }

                if (symbol.kind != SymbolType.STident)
                {
                    rdOk = false;
                    DispError(200);
                    return;
                }

                // Agent variables are searched first in this method. A null result sends the entry
                // to the server-variable branch further down.
                agvar = null;
                for (int idxs = 0; idxs < model_S.agentVars.Count; idxs++)
                    if (model_S.agentVars[idxs].name == symbol.text)
                        agvar = model_S.agentVars[idxs];

                if (agvar != null)
                {
                    Model_S.AgentType actualType = null;
                    // Unlike ReadInit_Server, this search stops at the first type whose name
                    // matches. A missing type is error 282.
                    for (int idxt = 0; (idxt < model_S.agentTypes.Count) && (actualType == null); idxt++)
                        if (model_S.agentTypes[idxt].name == agvar.agentType)
                            actualType = model_S.agentTypes[idxt];

                    if(actualType == null)
                    {
                        rdOk = false;
                        DispError(282);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STbrackOpen)
                    {

                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STident && symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(201);
                            return;
                        }

                        if (symbol.kind == SymbolType.STnumber)
                        {
                            if (indexCustomType >= 0)
                            {
                                rdOk = false;
                                DispError(202);
                                return;
                            }

                            // Indexes are 1-based and bounded by the agent's count (errors 203 and
                            // 204). For a count of 2, only 1 and 2 pass.
                            if (symbol.value == 0)
                            {
                                rdOk = false;
                                DispError(203);
                                return;
                            }

                            if (agvar.count < symbol.value)
                            {
                                rdOk = false;
                                DispError(204);
                                return;
                            }

                            int agInd = symbol.value;

                            getSymbol(model_S);

                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            // Consumes the closing bracket. In this method no point follows an
                            // agent index, so ReadAgActualParams starts on the very next token.
                            getSymbol(model_S);

                            // agInd - 1 turns the 1-based index into a list position; for example,
                            // A[1] selects agInstances[0].
                            Model_S.AgentInstance agIn = agvar.agInstances[agInd - 1];
                            if (agvar.agInstances[agInd - 1].agInd == symbol.value)
                                agIn = agvar.agInstances[agInd - 1];

                            ReadAgActualParams(model_S, actualType, agvar, agIn);

                            if (!rdOk)
                                return;
                        }
                        else
                        {
                            if (indexCustomType < 0)
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            if (symbol.text != customType[0])
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            if (agvar.count == 0)
                            {
                                rdOk = false;
                                DispError(208);
                                return;
                            }

                            if (agvar.count < valVec[0])
                            {
                                rdOk = false;
                                DispError(209);
                                return;
                            }

                            getSymbol(model_S);

                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            getSymbol(model_S);

                            // Passes the range name, start value and end value to
                            // ReadAgVectActualParams, rather than one instance.
                            ReadAgVectActualParams(model_S, customType[0], valCustType[0], valVec[0], actualType, agvar);
                            if (!rdOk)
                                return;
                        }
                    }
                    else
                    {
                        if (indexCustomType >= 0)
                        {
                            rdOk = false;
                            DispError(199);
                            return;
                        }

                        // An unindexed agent name is accepted only when its count is 0, and its
                        // instance is at position 0.
                        if (agvar.count > 0)
                        {
                            rdOk = false;
                            DispError(210);
                            return;
                        }


                        ReadAgActualParams(model_S, actualType, agvar, agvar.agInstances[0]);

                        if (!rdOk)
                            return;
                    }
                    // An entry must end on a comma, which is consumed, or on the closing brace,
                    // which ends the loop. Any other token is error 211.
                    if (symbol.kind != SymbolType.STcomma &&
                        symbol.kind != SymbolType.STbraceClose)
                    {
                        rdOk = false;
                        DispError(211);
                        return;
                    }

                    if (symbol.kind == SymbolType.STcomma)
                        getSymbol(model_S);
                }
                else
                {
                    Model_S.ServerVar servvar = null;
                    // Server variables are searched only when no agent variable matched, stopping
                    // at the first match. An unknown name is error 289.
                    for (int idxs = 0; (idxs < model_S.serverVars.Count) && (servvar == null); idxs++)
                        if (model_S.serverVars[idxs].name == symbol.text)
                            servvar = model_S.serverVars[idxs];

                    if(servvar == null)
                    {
                        rdOk = false;
                        DispError(289);
                        return;
                    }

                    Model_S.ServerType actualType = null;
                    // The first server type with the variable's type name is used. An undeclared
                    // type is error 288.
                    for (int idxt = 0; (idxt < model_S.serverTypes.Count) && (actualType == null); idxt++)
                        if (model_S.serverTypes[idxt].name == servvar.serverType)
                            actualType = model_S.serverTypes[idxt];

                    if(actualType == null)
                    {
                        rdOk = false;
                        DispError(288);
                        return;
                    }

                    getSymbol(model_S);

                    if (symbol.kind == SymbolType.STbrackOpen)
                    {

                        getSymbol(model_S);

                        if (symbol.kind != SymbolType.STident && symbol.kind != SymbolType.STnumber)
                        {
                            rdOk = false;
                            DispError(201);
                            return;
                        }

                        if (symbol.kind == SymbolType.STnumber)
                        {
                            if (indexCustomType >= 0)
                            {
                                rdOk = false;
                                DispError(202);
                                return;
                            }

                            if (symbol.value == 0)
                            {
                                rdOk = false;
                                DispError(203);
                                return;
                            }

                            if (servvar.count < symbol.value)
                            {
                                rdOk = false;
                                DispError(204);
                                return;
                            }

                            int servInd = symbol.value;

                            getSymbol(model_S);

                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            getSymbol(model_S);

                            

                            // An indexed server entry must have a point after the closing bracket.
                            // Here that is error 293, while the range and plain forms use 287.
                            if (symbol.kind != SymbolType.STpoint)
                            {
                                rdOk = false;
                                DispError(293);
                                return;
                            }

                            getSymbol(model_S);

                            // servInd - 1 converts the 1-based index; for example, S[1] selects
                            // servInstances[0].
                            Model_S.ServerInstance servInst = servvar.servInstances[servInd - 1];
                            if (servvar.servInstances[servInd - 1].servInd == symbol.value)
                                servInst = servvar.servInstances[servInd - 1];

                            ReadServIniState(model_S, actualType, servvar, servInst);

                            if (!rdOk)
                                return;
                        }
                        else
                        {
                            if (indexCustomType < 0)
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            if (symbol.text != customType[0])
                            {
                                rdOk = false;
                                DispError(206);
                                return;
                            }

                            if (servvar.count == 0)
                            {
                                rdOk = false;
                                DispError(208);
                                return;
                            }

                            if (servvar.count < valVec[0])
                            {
                                rdOk = false;
                                DispError(209);
                                return;
                            }

                            getSymbol(model_S);

                            if (symbol.kind != SymbolType.STbrackClose)
                            {
                                rdOk = false;
                                DispError(205);
                                return;
                            }

                            getSymbol(model_S);

                            // The range form also needs a point (error 287) before
                            // ReadServVectIniStates receives the header values.
                            if (symbol.kind != SymbolType.STpoint)
                            {
                                rdOk = false;
                                DispError(287);
                                return;
                            }

                            getSymbol(model_S);

                            ReadServVectIniStates(model_S, customType[0], valCustType[0], valVec[0], actualType, servvar);
                            if (!rdOk)
                                return;
                        }
                    }
                    else
                    {
                        if (indexCustomType >= 0)
                        {
                            rdOk = false;
                            DispError(199);
                            return;
                        }

                        if (servvar.count > 0)
                        {
                            rdOk = false;
                            DispError(210);
                            return;
                        }

                        // A plain server name needs count 0 and a point (error 287). Its only
                        // instance is at position 0.
                        if (symbol.kind != SymbolType.STpoint)
                        {
                            rdOk = false;
                            DispError(287);
                            return;
                        }

                        getSymbol(model_S);

                        ReadServIniState(model_S, actualType, servvar, servvar.servInstances[0]);

                        if (!rdOk)
                            return;
                    }
                    // The separator rule is the same as above: a comma is consumed, and the
                    // closing brace is left for the loop test.
                    if (symbol.kind != SymbolType.STcomma &&
                        symbol.kind != SymbolType.STbraceClose)
                    {
                        rdOk = false;
                        DispError(211);
                        return;
                    }

                    if (symbol.kind == SymbolType.STcomma)
                        getSymbol(model_S);
                }
            }
        }
        /// <summary>
        /// Checks the used-server and used-agent lists of one server instance against the model. It
        /// stops at the first problem, clearing rdOk and reporting through DispSemError. The report
        /// names the variable alone when instance.servInd is 0, and as name[servInd] otherwise,
        /// such as S[2]. First the list lengths are compared with what the declared type expects.
        /// Then each entry is checked for an empty actual name, duplicates, self-reference, an
        /// empty type and an undeclared type.
        /// </summary>
        static void CheckServerUsedObjects(Model_S model_S, Model_S.ServerVar servVar, Model_S.ServerInstance instance)
        {
            // This flag is reused by both type-existence searches, and each search resets it
            // first.
            bool itemFound = false;

            // The server type is resolved by name, keeping the last match. If none is found, the
            // length checks are skipped but the per-entry checks still run.
            Model_S.ServerType actualType = null;
            foreach (Model_S.ServerType serv in model_S.serverTypes)
                if (serv.name == servVar.serverType)
                    actualType = serv;

            if (actualType != null)
            {
                // Expected number of used servers. A declaration with count > 0 contributes that
                // many entries, and any other count contributes one. With counts 3 and 0, the
                // total is 3 + 1 = 4, which must equal usedServers.Count for the instance.
                int TotalUsedServers = 0;

                foreach (Model_S.UsedServer usedS in actualType.usesServers)
                    if (usedS.count > 0)
                        TotalUsedServers += usedS.count;
                    else
                        TotalUsedServers += 1;

                // A length mismatch is error 423, the same code later used for an entry with an
                // empty actual name.
                if(TotalUsedServers != instance.usedServers.Count)
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(423, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(423, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }

                // Used agents are counted by the same rule, so counts 2 and 0 expect 3 entries. A
                // mismatch is error 426.
                int TotalUsedAgents = 0;

                foreach (Model_S.UsedAgent usedA in actualType.usesAgents)
                    if (usedA.count > 0)
                        TotalUsedAgents += usedA.count;
                    else
                        TotalUsedAgents += 1;

                if(TotalUsedAgents != instance.usedAgents.Count)
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(426, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(426, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }
            }

            // Per-entry checks on used servers, applied in order. The first check that fails ends
            // the method.
            foreach (Model_S.UsedServer usedItem in instance.usedServers)
            {
                if (usedItem.formalActualParam == "")
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(423, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(423, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }

                // Pairwise scan: two different entries with the same actual name and the same
                // count are error 418. The check usedItem2 != usedItem skips the entry being
                // tested. Two entries naming S with counts 1 and 2 pass; two naming S with count 1
                // fail.
                foreach (Model_S.UsedServer usedItem2 in instance.usedServers)
                    if ((usedItem2 != usedItem) &&
                        (usedItem2.formalActualParam == usedItem.formalActualParam) &&
                        (usedItem2.count == usedItem.count))
                    {
                        if (instance.servInd == 0)
                        {
                            rdOk = false;
                            DispSemError(418, servVar.name);
                            return;
                        }

                        rdOk = false;
                        DispSemError(418, servVar.name + "[" + instance.servInd.ToString() + "]");
                        return;
                    }

                if (usedItem.formalActualParam == "")
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(406, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(406, servVar.name + "[" +instance.servInd.ToString()+ "]");
                    return;
                }

                // Self-reference check: an entry that names this same server variable with the
                // same index as the instance is error 407. For example, S[2] listing S with count
                // 2 fails. The same name with another count passes.
                if (usedItem.formalActualParam == servVar.name && usedItem.count == instance.servInd)
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(407, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(407, servVar.name + "[" +instance.servInd.ToString()+ "]");
                    return;
                }

                // An empty declared server type is error 408. Otherwise the type must exist among
                // serverTypes, or it is error 409.
                if(usedItem.serverType == "")
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(408, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(408, servVar.name + "[" +instance.servInd.ToString()+ "]");
                    return;
                }

                itemFound = false;
                foreach (Model_S.ServerType serv in model_S.serverTypes)
                    if (serv.name == usedItem.serverType)
                        itemFound = true;

                if (!itemFound)
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(409, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(409, servVar.name + "[" +instance.servInd.ToString()+ "]");
                    return;
                }

            }

            // Used agents go through the same sequence, with codes 426, 419, 410, 411, 412 and
            // 413.
            foreach (Model_S.UsedAgent usedItem in instance.usedAgents)
            {
                if (usedItem.formalActualParam == "")
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(426, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(426, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }

                // An agent entry is a duplicate only if both its actual name and its count equal
                // another entry's. That case is error 419.
                foreach (Model_S.UsedAgent usedItem2 in instance.usedAgents)
                    if ((usedItem2 != usedItem) &&
                        (usedItem2.formalActualParam == usedItem.formalActualParam) &&
                        (usedItem2.count == usedItem.count))
                    {
                        if (instance.servInd == 0)
                        {
                            rdOk = false;
                            DispSemError(419, servVar.name);
                            return;
                        }

                        rdOk = false;
                        DispSemError(419, servVar.name + "[" + instance.servInd.ToString() + "]");
                        return;
                    }

                if (usedItem.formalActualParam == "")
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(410, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(410, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }

                // Unlike the server entries, an agent entry whose actual name equals this server
                // variable's name is error 411 whatever its count.
                if (usedItem.formalActualParam == servVar.name)
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(411, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(411, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }

                if(usedItem.agentType == "")
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(412, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(412, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }

                // The agent type must be one of the declared agentTypes, otherwise error 413.
                itemFound = false;
                foreach (Model_S.AgentType ag in model_S.agentTypes)
                    if (ag.name == usedItem.agentType)
                        itemFound = true;

                if (!itemFound)
                {
                    if (instance.servInd == 0)
                    {
                        rdOk = false;
                        DispSemError(413, servVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(413, servVar.name + "[" + instance.servInd.ToString() + "]");
                    return;
                }
            }
        }
        /// <summary>
        /// Checks one agent instance's used-server list against its initial server and service.
        /// iniServer and serverInd give the initial server's name and index, and iniService and
        /// serviceInd the service's name and index. Duplicates are error 448. The entry named
        /// iniServer must have a count of at least serverInd (error 441). Its server type must
        /// offer iniService with a count of at least serviceInd (error 442). Errors name the agent
        /// alone when agInd is 0, and as name[agInd] otherwise.
        /// </summary>
        static void CheckAgentUsedObjects(Model_S model_S, Model_S.AgentVar agVar, Model_S.AgentInstance instance, string iniServer, int serverInd, string iniService, int serviceInd)
        {

            // serverFound records that some used entry is named iniServer. serviceFound records
            // that iniService was found in that entry's server type. Together they decide the
            // final errors 444 and 445.
            bool serverFound = false;
            bool serviceFound = false;
            foreach (Model_S.UsedServer usedItem in instance.usedServers)
            {
                // Two different entries with the same actual name and count are error 448, as in
                // the server-side duplicate check.
                foreach (Model_S.UsedServer usedItem2 in instance.usedServers)
                    if ((usedItem2 != usedItem) &&
                        (usedItem2.formalActualParam == usedItem.formalActualParam) &&
                        (usedItem2.count == usedItem.count))
                    {
                        if (instance.agInd == 0)
                        {
                            rdOk = false;
                            DispSemError(448, agVar.name);
                            return;
                        }

                        rdOk = false;
                        DispSemError(448, agVar.name + "[" + instance.agInd.ToString() + "]");
                        return;
                    }

                // Example: with iniServer S and serverInd 3, an entry S with count 2 fails because
                // 2 < 3. The error message adds the entry's parameter name.
                if (usedItem.formalActualParam == iniServer)
                {
                    serverFound = true;
                    if (usedItem.count < serverInd)
                    {
                        if (instance.agInd == 0)
                        {

                            rdOk = false;
                            DispSemError(441, agVar.name + " parameter: " + usedItem.formalActualParam);
                            return;
                        }

                        rdOk = false;
                        DispSemError(441, agVar.name + "[" + instance.agInd.ToString() + "] parameter: " + usedItem.formalActualParam);
                        return;
                    }
                }

                // Only entries whose actual name is a declared server variable get the type check.
                // For those, a serverType missing from serverTypes is error 443. The message for
                // that error names the initial server, not the entry.
                foreach (Model_S.ServerVar servvar in model_S.serverVars)
                    if (servvar.name == usedItem.formalActualParam)
                    {
                        bool serverTypeFound = false;
                        foreach (Model_S.ServerType servtype in model_S.serverTypes)
                            if (servtype.name == usedItem.serverType)
                            {
                                serverTypeFound = true;
                                // Services are searched only in the type of the entry that is the
                                // initial server. A service with a matching name must have a count
                                // of at least serviceInd; for serviceInd 2, a service with count 1
                                // is error 442.
                                if (usedItem.formalActualParam == iniServer)
                                {
                                    foreach (Model_S.Service serv in servtype.services)
                                    {
                                        if (serv.name == iniService)
                                        {
                                            serviceFound = true;
                                            if (serv.count < serviceInd)
                                            {
                                                if (instance.agInd == 0)
                                                {
                                                    rdOk = false;
                                                    DispSemError(442, agVar.name + " service: " + serv.name);
                                                    return;
                                                }

                                                rdOk = false;
                                                DispSemError(442, agVar.name + "[" + instance.agInd.ToString() + "] service: " + serv.name);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }

                        if (!serverTypeFound)
                        {
                            if (instance.agInd == 0)
                            {
                                rdOk = false;
                                DispSemError(443, agVar.name + " initial server: " + iniServer);
                                return;
                            }

                            rdOk = false;
                            DispSemError(443, agVar.name + "[" + instance.agInd.ToString() + "] initial server: " + iniServer);
                            return;
                        }
                    }
            }

            // Checked after all entries. If no entry is named iniServer, that is error 444;
            // otherwise a service that was never found is error 445. serviceFound also stays false
            // when no server variable is named iniServer, because the service search runs only
            // inside such a match.
            if (!serverFound)
                if (instance.agInd == 0)
                {
                    rdOk = false;
                    DispSemError(444, agVar.name);
                    return;
                }
                else
                {
                    rdOk = false;
                    DispSemError(444, agVar.name + "[" + instance.agInd.ToString() + "]");
                    return;
                }
            else
            {
                if (!serviceFound)
                {
                    if (instance.agInd == 0)
                    {
                        rdOk = false;
                        DispSemError(445, agVar.name);
                        return;
                    }

                    rdOk = false;
                    DispSemError(445, agVar.name + "[" + instance.agInd.ToString() + "]");
                    return;
                }
            }
        }
        #endregion
    }
}
