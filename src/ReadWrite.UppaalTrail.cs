/*
 * Reads a text trace of a run, made of "State:" blocks and optional "Transition:" blocks, into a
 * list of Kripke configurations, one per state block. It drives the shared static scanner of
 * ReadWrite (reader, line buffer, position, current symbol) through getSymbol and skipLine, and
 * reports any syntax or lookup failure through DispError before returning. Each state entry is
 * matched to a server or an agent by rewriting list names such as "X[k]" to "X_k". Each call
 * statement in a transition becomes an action on the current configuration, and the previous
 * configuration's first action is relinked to point at it. A small helper tests whether a string
 * holds only the characters '0' and '1'.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace DedAn
{
    static partial class ReadWrite
    {
        // file read to get compositional path
        public static void loadPathFromUppaal
            (Model_S model_S, Kripke verifier, ref List<string> servList, ref List<string> agList,
            ref List<Kripke.Configuration> conf_list, bool reverse, string fname)
        {
            // The list is replaced, not appended to, so a caller's previous path is discarded even
            // when parsing stops early on an error. It stays null until a configuration is read.
            conf_list = null;

            // File.OpenText opens the file for text reading, and the using block disposes the
            // reader on every exit, including each early return after DispError.
            using (StreamReader sr = File.OpenText(fname))
            {
                // The scanner works on static fields of ReadWrite, so the reader and position must
                // be set here, before the first getSymbol, or scanning would go on from wherever
                // an earlier read left these fields.
                ReadWrite.sr = sr;
                // Empties the line buffer so the scanner starts on the file's first line.
                line = "";
                // Line counting restarts for this file.
                lineNr = 0;
                // Resets the current character of the scanner.
                currChar = ' ';
                // Resets the character position within the line.
                chPos = 1;

                // Primes the one-symbol lookahead: every check below tests the current symbol and
                // then calls getSymbol to move on.
                getSymbol(model_S);

                // Each pass reads one "State:" block, optionally followed by one "Transition:"
                // block. Any error is reported through DispError and ends loading, keeping the
                // configurations read so far. The scanner has read the last line before its symbols
                // are parsed, so at the end of the stream the loop goes on to the end-of-input symbol.
                while (!sr.EndOfStream || symbol.kind != SymbolType.STerror)
                {
                    // A block must open with the identifier State; anything else, including a
                    // Transition block with no State before it, ends loading with error 1001.
                    if (symbol.kind != SymbolType.STident || symbol.text != "State")
                    {
                        DispError(1001); return;
                    }

                    // A colon must follow State, otherwise error 1002.
                    getSymbol(model_S);
                    if (symbol.kind != SymbolType.STcolon) { DispError(1002); return; }

                    getSymbol(model_S);
                    // The configuration gets one state slot per server and one message slot per
                    // agent; slots whose entries don't appear in the block stay unset.
                    Kripke.Configuration currConf = new Kripke.Configuration(servList.Count, agList.Count);

                    // State entries are consumed until the identifier t comes up; the text on that
                    // line is later dropped by skipLine.
                    while (symbol.kind != SymbolType.STident || symbol.text != "t")
                    {
                        if (symbol.kind == SymbolType.STident)
                        {
                            // Keeps the entry's identifier text; only the agent branch overwrites
                            // it.
                            string collector = symbol.text;

                            // Index and name of the server type, found from the server variable
                            // and filled for whichever branch runs.
                            int servTypeInd = -1;
                            string servType = "";
                            // Index into servList of the matched server; -1 while unmatched.
                            int servInd = -1;
                            string servInst = "";
                            // Base name before any '[' of the server last examined; after a match
                            // it belongs to the matched server.
                            string servNameOnly = "";

                            // The loop stops at the first match, so servNameOnly keeps the matched
                            // entry's base name. Example: "Buf[2]" gives s1 = 3, base "Buf",
                            // Remove drops ']' to leave "Buf[2", Substring(4) is "2", so the
                            // compared form is "Buf_2".
                            for (int i = 0; i < servList.Count && servInd < 0; i++)
                            {
                                string servString = servList[i];
                                if (servString.IndexOf('[') > 0)
                                {
                                    int s1 = servString.IndexOf('[');
                                    string[] x78 = servString.Split(new char[] { '[' });
                                    servNameOnly = x78[0];
                                    servString = servString.Substring(0, s1) + "_" +
                                        servString.Remove(servString.Length - 1).Substring(s1 + 1);
                                }
                                else servNameOnly = servString;
                                // The identifier must equal the rewritten name exactly; servInst
                                // keeps the original bracketed form from servList.
                                if (symbol.text == servString)
                                {
                                    servInd = i;
                                    servInst = servList[i];
                                }
                            }
                            // An identifier that names no server is taken to be an agent entry in
                            // the else branch.
                            if (servInst != "")
                            {
                                // servers end with '.state/mynum'
                                int servVarInd = -1;
                                // Finds the server variable by base name and takes its server
                                // type. Error 1003 means no variable has that name.
                                for (int i = 0; i < model_S.serverVars.Count && servType == ""; i++)
                                {
                                    if (model_S.serverVars[i].name == servNameOnly)
                                    {
                                        servVarInd = i;
                                        servType = model_S.serverVars[i].serverType;
                                    }
                                }
                                if (servVarInd < 0) { DispError(1003); return; }
                                // Resolves the type name to its index in serverTypes; error 1004
                                // if no type has that name.
                                for (int i = 0; i < model_S.serverTypes.Count && servTypeInd < 0; i++)
                                {
                                    if (servType == model_S.serverTypes[i].name) servTypeInd = i;
                                }
                                if (servTypeInd < 0) { DispError(1004); return; }

                                // A server entry continues with '.' (error 1005 otherwise) and
                                // then an identifier (error 1006 otherwise).
                                getSymbol(model_S);
                                if (symbol.kind != SymbolType.STpoint)
                                { DispError(1005); return; }

                                getSymbol(model_S);
                                if (symbol.kind != SymbolType.STident)
                                { DispError(1006); return; }

                                string stateColl = symbol.text;
                                // Every identifier after the point other than myNum is taken as a
                                // state name; myNum instead carries "= number", which is checked
                                // and skipped.
                                if (stateColl != "myNum")
                                {
                                    // find state in the list
                                    //   see whether index after '_'; remove that for
                                    //   storing the state, but add to state later
                                    int stateInd = -1;
                                    int stateCount = -1;
                                    // States with count n > 0 appear as "name_j" for j from 1 to
                                    // n, while states with count 0 must match the name exactly.
                                    // Example: state "busy" with count 2 and identifier "busy_2"
                                    // give stateInd = i and stateCount = 2.
                                    for (int i = 0; i < model_S.serverTypes[servTypeInd].states.Count && stateInd < 0; i++)
                                    {
                                        string stateString = model_S.serverTypes[servTypeInd].states[i].name;
                                        if (model_S.serverTypes[servTypeInd].states[i].count > 0)
                                        {
                                            for (int j = 1; j <= model_S.serverTypes[servTypeInd].states[i].count; j++)
                                                if (stateColl == model_S.serverTypes[servTypeInd].states[i].name + "_" + j.ToString())
                                                { stateInd = i; stateCount = j; }
                                        }
                                        else if (stateString == stateColl)
                                        {
                                            stateInd = i;
                                            stateCount = 0;
                                        }
                                    }
                                    // No state of this server type matches the identifier, so
                                    // error 1007.
                                    if (stateInd < 0)
                                    {
                                        DispError(1007); return;
                                    }

                                    // A fresh ServState replaces any value already in this
                                    // server's slot.
                                    currConf.states[servInd] = new Kripke.Configuration.ServState();
                                    currConf.states[servInd].serv = verifier.servers[servInd];
                                    // An indexed state is stored in bracket form, so "busy_2"
                                    // becomes "busy[2]"; the transition check further down
                                    // converts it back for comparison.
                                    currConf.states[servInd].state = model_S.serverTypes[servTypeInd].states[stateInd].name;
                                    if (stateCount > 0) currConf.states[servInd].state += "[" + stateCount.ToString() + "]";
                                    // toEnd starts at 0.0 for every state read from the trace.
                                    currConf.states[servInd].toEnd = 0.0;
                                }
                                else
                                {
                                    getSymbol(model_S);
                                    // myNum must be followed by '=' (error 1007) and a number
                                    // (error 1008); the number itself is not stored.
                                    if (symbol.kind != SymbolType.STequals) { DispError(1007); return; }
                                    getSymbol(model_S);
                                    if (symbol.kind != SymbolType.STnumber) { DispError(1008); return; }
                                }

                                // Moves past the state name or myNum value to the next entry.
                                getSymbol(model_S);
                            }
                            else
                            {
                                // agents end with '.serv_number!'
                                int agInd = -1;
                                // Rewritten name of the matched agent, used to cut the server part
                                // out of the identifier.
                                string agName = "";
                                // Agent names in agList are rewritten from "A[k]" to "A_k", just
                                // as server names are, before the prefix test.
                                for (int i = 0; i < agList.Count && agInd < 0; i++)
                                {
                                    string a = agList[i];
                                    if (a.IndexOf('[') > 0)
                                    {
                                        int s1 = a.IndexOf('[');
                                        string[] x78 = a.Split(new char[] { '[' });
                                        a = a.Substring(0, s1) + "_" + a.Remove(a.Length - 1).Substring(s1 + 1);
                                    }
                                    // The identifier must start with the rewritten agent name
                                    // followed by '_', and the first such agent is taken.
                                    // The text after that name and its separating '_' is the
                                    // server instance.
                                    if (symbol.text.IndexOf(a + "_") == 0) { agInd = i; agName = a; }
                                }
                                // No agent name prefixes the identifier, so error 1008.
                                if (agInd < 0) { DispError(1008); return; }
                                // Example: agent "Cl[1]" is rewritten to "Cl_1", so the identifier
                                // "Cl_1_Buf_2" leaves "Buf_2" as the server instance after the
                                // name and its '_'.
                                servInst = symbol.text.Substring(agName.Length + 1);
                                servInd = -1;
                                // The server part must exactly equal a rewritten servList entry;
                                // on a match servInst switches to the bracketed form, such as
                                // "Buf[2]".
                                for (int i = 0; i < servList.Count && servInd < 0; i++)
                                {
                                    string servString = servList[i];
                                    if (servString.IndexOf('[') > 0)
                                    {
                                        int s1 = servString.IndexOf('[');
                                        string[] x78 = servString.Split(new char[] { '[' });
                                        servNameOnly = x78[0];
                                        servString = servString.Substring(0, s1) + "_" +
                                            servString.Remove(servString.Length - 1).Substring(s1 + 1);
                                    }
                                    else servNameOnly = servString;
                                    if (servInst == servString)
                                    {
                                        servInd = i;
                                        collector = servString;
                                        servInst = servList[i];
                                    }
                                }
                                // The server part names no server in servList, so error 1004.
                                if (servInd < 0) { DispError(1004); return; }

                                // The same variable-to-type lookup as for server entries, keyed on
                                // the matched server's base name.
                                int servVarInd = -1;
                                for (int i = 0; i < model_S.serverVars.Count && servType == ""; i++)
                                {
                                    if (model_S.serverVars[i].name == servNameOnly)
                                    {
                                        servVarInd = i;
                                        servType = model_S.serverVars[i].serverType;
                                    }
                                }
                                if (servVarInd < 0) { DispError(1003); return; }
                                for (int i = 0; i < model_S.serverTypes.Count && servTypeInd < 0; i++)
                                {
                                    if (servType == model_S.serverTypes[i].name) servTypeInd = i;
                                }
                                if (servTypeInd < 0) { DispError(1004); return; }

                                // An agent entry continues with '=' (error 1007) and a number
                                // (error 1008).
                                getSymbol(model_S);
                                if (symbol.kind != SymbolType.STequals)
                                { DispError(1007); return; }

                                getSymbol(model_S);
                                if (symbol.kind != SymbolType.STnumber)
                                { DispError(1008); return; }

                                // messages send by converter try to send;
                                // only record value if it is not a try, i.e., > 0
                                if (symbol.value > 0)
                                {
                                    int servTyInd = servTypeInd;        // i am lazy, rather than changing everything below ..
                                    // The message slot for this agent is replaced, and both the
                                    // agent and the server are taken from the verifier lists by
                                    // index.
                                    currConf.messages[agInd] = new Kripke.Configuration.Message();
                                    currConf.messages[agInd].ag = verifier.agents[agInd];
                                    currConf.messages[agInd].serv = verifier.servers[servInd];
                                    // Turns the 1-based message number into a 0-based position in
                                    // the flattened service list. A service with count 0 fills one
                                    // position, and a service with count n fills n positions, for
                                    // indices 1 to n.
                                    int cnt = symbol.value - 1;
                                    // .. some transitions may span multiple states
                                    //    so more states in Kripke need to be merged
                                    int tot = -1;
                                    int servNameInd = -1;
                                    int stateInd = 0;
                                    // Example: services s0 (count 0), s1 (count 3), s2 (count 0)
                                    // with value 3 give cnt = 2. The first pass takes s0 and sets
                                    // tot to 0. The second pass takes s1, since 3 >= 2 - 0, and
                                    // sets stateInd to 2 and tot to 3, so the message is "s1[2]".
                                    // Value 5 gives cnt = 4 and ends on s2.
                                    while (tot < cnt)
                                    {
                                        servNameInd++;
                                        if (model_S.serverTypes[servTyInd].services[servNameInd].count == 0)
                                        {
                                            stateInd = 0;
                                            tot++;
                                        }
                                        else if (model_S.serverTypes[servTyInd].services[servNameInd].count >= cnt - tot)
                                        {
                                            stateInd = cnt - tot;
                                            tot += model_S.serverTypes[servTypeInd].services[servNameInd].count;
                                        }
                                        else
                                        {
                                            stateInd = 0;
                                            tot += model_S.serverTypes[servTyInd].services[servNameInd].count;
                                        }
                                    }
                                    // The service name plus, for indexed services, its bracketed
                                    // index makes the message text.
                                    currConf.messages[agInd].mess = model_S.serverTypes[servTyInd].services[servNameInd].name;
                                    if (model_S.serverTypes[servTyInd].services[servNameInd].count > 0)
                                        currConf.messages[agInd].mess += "[" + stateInd.ToString() + "]";
                                }
                                // Moves past the number to the next entry.
                                getSymbol(model_S);
                            }
                        }
                    }
                    // The list is created only once a full state block has been read, so a file
                    // that fails before then leaves conf_list null.
                    if (conf_list == null) conf_list = new List<Kripke.Configuration>();
                    // The configuration is appended before its transition is parsed, so actions
                    // added below land on the last entry of conf_list.
                    conf_list.Add(currConf);

                    // Drops the rest of the line holding t, so the scanner resumes on the next
                    // line.
                    skipLine(model_S);
                    getSymbol(model_S);

                    // The Transition block is optional; when it is absent, the symbol just read is
                    // checked as the next State at the top of the outer loop.
                    if (symbol.kind == SymbolType.STident && symbol.text == "Transition")
                    {
                        // One action record per transition, filled partly from its header and
                        // partly from its call statement.
                        Kripke.Configuration.ConfAction conf = new Kripke.Configuration.ConfAction();

                        getSymbol(model_S);
                        if (symbol.kind != SymbolType.STcolon) { DispError(1002); return; }

                        getSymbol(model_S);
                        // first is true while the source side of the header is read; on the target
                        // side it is false.
                        bool first = true;
                        string currType = "";
                        string servVar = "";
                        // Type and variable indices of the source side, compared against the
                        // target side.
                        int lastType = -1;
                        int lastVar = -1;
                        // Instance number from the bracket of the matched server entry, or 0 when
                        // it has none.
                        int currCount = -1;
                        while (symbol.kind != SymbolType.STbraceOpen)
                        {
                            if (symbol.kind == SymbolType.STident)
                            {
                                // state can have multipy instances in model_S.serverTypes
                                // but it can have multiple instances in the variables as well
                                string servString = symbol.text;
                                int servInd = -1;
                                string servNameOnly = "";
                                // Example: "Buf[2]" gives x78[1] = "2]", so currCount is 2;
                                // entries without a bracket set it to 0. The loop stops on a
                                // match, so these values come from the matched entry.
                                for (int i = 0; i < servList.Count && servInd < 0; i++)
                                {
                                    string serv = servList[i];
                                    if (serv.IndexOf('[') > 0)
                                    {
                                        int s1 = serv.IndexOf('[');
                                        string[] x78 = serv.Split(new char[] { '[' });
                                        servNameOnly = x78[0];
                                        currCount = Convert.ToInt32(x78[1].Remove(x78[1].Length - 1));
                                        serv = serv.Substring(0, s1) + "_" + serv.Remove(serv.Length - 1).Substring(s1 + 1);
                                    }
                                    else
                                    {
                                        servNameOnly = serv;
                                        currCount = 0;
                                    }
                                    if (symbol.text == serv)
                                    {
                                        servInd = i;
                                        currType = servList[i];
                                    }
                                }
                                // currType is still empty when no server matched, which gives
                                // error 1010.
                                if (currType == "") { DispError(1010); return; }

                                int servVarInd = -1;
                                // Finds the server variable and its type name; this loop stops on
                                // the index, not on the type name.
                                for (int i = 0; i < model_S.serverVars.Count && servVarInd < 0; i++)
                                {
                                    if (model_S.serverVars[i].name == servNameOnly)
                                    {
                                        servVarInd = i;
                                        servVar = model_S.serverVars[i].serverType;
                                    }
                                }
                                if (servVarInd < 0) { DispError(1003); return; }
                                // The target must use the same server variable as the source,
                                // otherwise error 1017.
                                if (first == false)
                                {
                                    if (servVarInd != lastVar)
                                    {
                                        DispError(1017); return;
                                    }
                                }

                                lastVar = servVarInd;
                                int servTypeInd = -1;
                                // Resolves the type name to its index in serverTypes; error 1004
                                // if no type has that name.
                                for (int i = 0; i < model_S.serverTypes.Count && servTypeInd < 0; i++)
                                {
                                    if (servVar == model_S.serverTypes[i].name) servTypeInd = i;
                                }
                                if (servTypeInd < 0) { DispError(1004); return; }

                                // The target must also resolve to the same server type as the
                                // source, otherwise error 1016.
                                if (first == false)
                                {
                                    if (servTypeInd != lastType)
                                    {
                                        DispError(1016); return;
                                    }
                                }

                                lastType = servTypeInd;

                                // The header entry continues with '.' (error 1005) and an
                                // identifier (error 1006), just as a state entry does.
                                getSymbol(model_S);
                                if (symbol.kind != SymbolType.STpoint)
                                { DispError(1005); return; }

                                getSymbol(model_S);
                                if (symbol.kind != SymbolType.STident)
                                { DispError(1006); return; }

                                string stateColl = symbol.text;
                                int stateInd = -1;
                                int stateCount = 0;
                                // The same state matching as in the state block: "name_j" for
                                // indexed states and the plain name otherwise.
                                for (int i = 0; i < model_S.serverTypes[lastType].states.Count && stateInd < 0; i++)
                                {
                                    string stateString = model_S.serverTypes[lastType].states[i].name;

                                    if (model_S.serverTypes[lastType].states[i].count > 0)
                                    {
                                        for (int j = 1; j <= model_S.serverTypes[lastType].states[i].count; j++)
                                            if (stateString + "_" + j.ToString() == stateColl)
                                            { stateInd = i; stateCount = j; }
                                    }
                                    else if (stateString == stateColl) { stateInd = i; stateCount = 0; }
                                }
                                if (stateInd < 0)
                                {
                                    DispError(1007); return;
                                }

                                // The source state in the header must match the state this server
                                // has in the current configuration. Example: the stored "busy[2]"
                                // splits into "busy" and "2]", which rebuild to "busy_2" for the
                                // comparison; a mismatch gives error 1011.
                                if (first == true)
                                {
                                    string[] x3 = currConf.states[servInd].state.Split(new char[] { '[' });
                                    if (x3.Length == 1)
                                    {
                                        if (x3[0] != stateColl) { DispError(1011); return; }
                                    }
                                    else if (x3[0] + "_" + x3[1].Substring(0, x3[1].Length - 1) != stateColl)
                                    { DispError(1011); return; }
                                }
                                else
                                {
                                    // On the target side the action is tied to this server and its
                                    // state in the current configuration; the agent, service and
                                    // new server are filled from the call statement.
                                    conf.servInd = servInd;
                                    conf.agInd = -1;        // assumed
                                    conf.state = currConf.states[servInd].state;
                                    conf.service = "";      // to be filled
                                    conf.newServInd = -1;   // to be filled
                                    conf.action = null;
                                    conf.newConf = null;
                                }

                                getSymbol(model_S);
                            }
                            // After the source entry the arrow must follow, scanned as a minus
                            // (error 1011) and a closing angle (error 1012).
                            if (first == true)
                            {
                                if (symbol.kind != SymbolType.STminus)
                                { DispError(1011); return; }

                                getSymbol(model_S);
                                if (symbol.kind != SymbolType.STangleClose)
                                { DispError(1012); return; }

                                getSymbol(model_S);
                            }
                            // After the target entry only the opening brace may follow, so a
                            // header holds exactly a source, the arrow and a target.
                            if (first == false && symbol.kind != SymbolType.STbraceOpen)
                            { DispError(1013); return; }
                            first = false;
                        }

                        // Moves past '{' into the statement list.
                        getSymbol(model_S);

                        // skip to statements before service call
                        while (symbol.kind != SymbolType.STbraceClose)
                        {
                            if (symbol.kind == SymbolType.STident)
                            {
                                string collector = symbol.text;
                                getSymbol(model_S);
                                if (symbol.kind == SymbolType.STequals)
                                {
                                    getSymbol(model_S);
                                    if (symbol.kind == SymbolType.STident && symbol.text != "none")
                                    {
                                        // statements in server automata are checks/sync/assignments!

                                        int servIndex = lastType;

                                        // The left side must begin with the server type name of
                                        // the transition (servVar), otherwise error 1014.
                                        if (collector.IndexOf(servVar) != 0)
                                        { DispError(1014); return; }

                                        // now, collector starts with formal parameter of server
                                        string checkColl = collector.Substring(servVar.Length + 1);
                                        // Finds the first agent parameter of the server type that
                                        // is a prefix of the remaining text.
                                        int formalInd = -1;
                                        for (int i = 0; i <
                                            model_S.serverTypes[servIndex].usesAgents.Count && formalInd < 0; i++)
                                            if (checkColl.IndexOf(model_S.serverTypes[servIndex].usesAgents[i].formalActualParam) == 0) formalInd = i;
                                        string servForm = model_S.serverTypes[servIndex].usesAgents[formalInd].formalActualParam;

                                        Model_S.ServerInstance test3 = null;
                                        // Instance k of the server variable is at position k - 1,
                                        // and a server without an index uses position 0. currCount
                                        // here comes from the target entry of the header.
                                        if (currCount == 0) test3 = model_S.serverVars[lastVar].servInstances[0];
                                        else test3 = model_S.serverVars[lastVar].servInstances[currCount - 1];
                                        // This call runs before the searches of
                                        // model_S.formalActualPairs below and gets the server
                                        // type, the server variable and the chosen instance.
                                        model_S.findFormalActualPairs_Server(model_S.serverTypes[servIndex],
                                            model_S.serverVars[lastVar], test3);

                                        // fix formal1
                                        int formalPairInd = -1;
                                        // The first pair whose formal name is a prefix of the
                                        // remaining text is taken.
                                        for (int i = 0; i < model_S.formalActualPairs.Count && formalPairInd < 0; i++)
                                            if (checkColl.IndexOf(model_S.formalActualPairs[i].formalParam) == 0) formalPairInd = i;
                                        // When nothing matched and the text begins with a number
                                        // and '_', that number is appended to the text as "_n" and
                                        // the prefix search is run again.
                                        if (formalPairInd < 0)
                                        {
                                            // safeguard: extract without _#
                                            if (checkColl.IndexOf('_') > 0)
                                            {
                                                string coll = checkColl.Substring(0, checkColl.IndexOf('_'));
                                                int tmp = 0;
                                                if (int.TryParse(coll, out tmp))
                                                {
                                                    for (int i = 0; i < model_S.formalActualPairs.Count && formalPairInd < 0; i++)
                                                        if ((checkColl + "_" + coll).IndexOf(model_S.formalActualPairs[i].formalParam) == 0) formalPairInd = i;
                                                }
                                            }
                                        }
                                        if (formalPairInd < 0)
                                        { DispError(1018); return; }
                                        // formal1 takes the length of the matched formal name, and
                                        // one separator is dropped after it. Example: "cl_2_srv"
                                        // leaves "2_srv".
                                        string formal1 = checkColl.Substring(0, model_S.formalActualPairs[formalPairInd].formalParam.Length);
                                        checkColl = checkColl.Substring(formal1.Length + 1);
                                        // see whether there is an '_#' in the first formal parameter
                                        if (checkColl.IndexOf('_') > 0)
                                        {
                                            string coll = checkColl.Substring(0, checkColl.IndexOf('_'));
                                            int tmp = 0;
                                            if (int.TryParse(coll, out tmp))
                                            {
                                                if (tmp > 0) formalPairInd += tmp - 1;  // 0 goes with no _#
                                                checkColl = checkColl.Substring(coll.Length + 1);
                                                formal1 = formal1 + "_" + coll;
                                            }
                                        }
                                        // The actual parameter of the selected pair names the
                                        // agent, and actualParamInd is its instance index.
                                        string actual1 = model_S.formalActualPairs[formalPairInd].actualParam;      // the agent, implying expectation from it
                                        int aIndex = model_S.formalActualPairs[formalPairInd].actualParamInd;

                                        // fix formal2
                                        int formalPairInd2 = -1;
                                        // Searches the rest of the text for the second formal
                                        // name, in the same way as for the first.
                                        for (int i = 0; i < model_S.formalActualPairs.Count && formalPairInd2 < 0; i++)
                                            if (checkColl.IndexOf(model_S.formalActualPairs[i].formalParam) == 0) formalPairInd2 = i;

                                        if (formalPairInd2 < 0)
                                        {
                                            // safeguard: extract without _#
                                            if (checkColl.IndexOf('_') > 0)
                                            {
                                                string coll = checkColl.Substring(0, checkColl.IndexOf('_'));
                                                int tmp = 0;
                                                if (int.TryParse(coll, out tmp))
                                                {
                                                    for (int i = 0; i < model_S.formalActualPairs.Count && formalPairInd2 < 0; i++)
                                                        if ((checkColl + "_" + coll).IndexOf(model_S.formalActualPairs[i].formalParam) == 0) formalPairInd2 = i;
                                                }
                                            }
                                        }
                                        // No pair matches the second part, so error 1019.
                                        if (formalPairInd2 < 0)
                                        { DispError(1019); return; }

                                        string formal2 = checkColl.Substring(0, model_S.formalActualPairs[formalPairInd2].formalParam.Length);
                                        // With nothing after the second formal the rest is empty;
                                        // otherwise one separator is dropped. Example: "srv" gives
                                        // "", and "srv_3" gives "3".
                                        checkColl = checkColl.Length > formal2.Length ? checkColl.Substring(formal2.Length + 1) : "";
                                        if (checkColl != "")
                                        {
                                            int tmp = 0;
                                            // A trailing number moves the pair index forward by n
                                            // - 1, and 0 leaves it unchanged.
                                            if (int.TryParse(checkColl, out tmp))
                                            {
                                                if (tmp > 0) formalPairInd2 += tmp - 1;  // 0 goes with no _#
                                                formal2 = formal2 + "_" + checkColl;
                                            }
                                        }
                                        string formalName = model_S.formalActualPairs[formalPairInd2].formalParam;
                                        int formalParamInd = model_S.formalActualPairs[formalPairInd2].formalParamInd;
                                        string actual2 = "";
                                        int agInstRef = 0;
                                        int formalStInd = 0;
                                        string serverTyp = "";
                                        // Gives back through its ref parameters the actual name
                                        // and instance index for the second formal; only actual2
                                        // and agInstRef are read below.
                                        model_S.findActualforFormal(false, formalName, formalParamInd,
                                            ref actual2, ref agInstRef, ref formalStInd, ref serverTyp);  // test whether actual (server) passed by varible or instance

                                        // find reffered server
                                        int servReffed = -1;
                                        // The referenced server matches either the plain name or
                                        // "name[index]", and the first match wins.
                                        for (int i = 0; i < servList.Count && servReffed < 0; i++)
                                            if (actual2 == servList[i] || actual2 + "[" + agInstRef.ToString() + "]" == servList[i]) servReffed = i;

                                        // The right side has the form "Type_service"; the first
                                        // server type whose name is a prefix of it is used,
                                        // otherwise error 1020.
                                        int newServerTypeInd = -1;
                                        for (int i = 0; i < model_S.serverTypes.Count && newServerTypeInd < 0; i++)
                                        {
                                            if (symbol.text.IndexOf(model_S.serverTypes[i].name) == 0) newServerTypeInd = i;
                                        }
                                        if (newServerTypeInd < 0)
                                        { DispError(1020); return; }

                                        // Removes the server type name and its '_' to leave the service
                                        // name. Services with count n > 0 appear as "service_j".
                                        string service = symbol.text.Substring(model_S.serverTypes[newServerTypeInd].name.Length + 1);
                                        int newServerInd = -1;
                                        int serviceInd = -1;
                                        int serviceCount = 0;
                                        // Example: with type "Buf" and right side "Buf_put_2",
                                        // service is "put_2". It matches service "put" with count
                                        // 3 when j is 2, and a service with count 0 must match by
                                        // its plain name; no match gives error 1021.
                                        for (int i = 0; i < model_S.serverTypes[newServerTypeInd].services.Count && serviceInd < 0; i++)
                                        {
                                            string serviceString = model_S.serverTypes[newServerTypeInd].services[i].name;

                                            if (model_S.serverTypes[newServerTypeInd].services[i].count > 0)
                                            {
                                                for (int j = 1; j <= model_S.serverTypes[newServerTypeInd].services[i].count; j++)
                                                    if (serviceString + "_" + j.ToString() == service)
                                                    { serviceInd = i; serviceCount = j; }
                                            }
                                            else if (serviceString == service) { serviceInd = i; serviceCount = 0; }
                                        }
                                        if (serviceInd < 0)
                                        {
                                            DispError(1021); return;
                                        }

                                        int agReffed = -1;
                                        // This loop has no early stop, so the last agList entry
                                        // that matches, plain or "name[index]", wins.
                                        for (int i = 0; i < agList.Count; i++)
                                            if (actual1 == agList[i] || actual1 + "[" + aIndex.ToString() + "]" == agList[i]) agReffed = i;

                                        // !!only store!! when the service matches agent expectantion
                                        conf.agInd = agReffed;
                                        // The service stored is the message recorded for this
                                        // agent in the state block, not the service name parsed
                                        // from this statement, which only has to exist.
                                        conf.service = currConf.messages[agReffed].mess;
                                        // conf.service can end in a index, to deal with multi
                                        // access to the same state; agent Labelled transitions do not,
                                        // since we do not handle those here yet
                                        conf.newServInd = servReffed;
                                        conf.action = null;
                                        conf.newConf = null;
                                        // The action goes on the current configuration, which is
                                        // the last entry of conf_list.
                                        currConf.actions.Add(conf);

                                        // if not the first configuration, share info on the
                                        // resulting configuration with the action in the previous one
                                        if (conf_list.Count > 1 && conf_list[conf_list.Count - 2].actions.Count > 0)
                                        {
                                            Kripke.Configuration.ConfAction transf = new Kripke.Configuration.ConfAction();
                                            transf.servInd = conf_list[conf_list.Count - 2].actions[0].servInd;
                                            transf.agInd = conf_list[conf_list.Count - 2].actions[0].agInd;
                                            transf.state = conf_list[conf_list.Count - 2].actions[0].state;
                                            transf.service = conf_list[conf_list.Count - 2].actions[0].service;
                                            transf.newServInd = conf_list[conf_list.Count - 2].actions[0].newServInd;
                                            transf.action = null;
                                            transf.newConf = currConf;
                                            conf_list[conf_list.Count - 2].actions[0] = transf;
                                        }
                                        // Moves past the right-side identifier to the separator.
                                        getSymbol(model_S);
                                    }
                                    else if (symbol.kind == SymbolType.STident && symbol.text == "none") getSymbol(model_S);
                                    else if (symbol.kind == SymbolType.STnumber) getSymbol(model_S);
                                }
                                else if (symbol.kind == SymbolType.STcompare)
                                {
                                    // For a comparison, the operator and one identifier operand on
                                    // the right are skipped.
                                    getSymbol(model_S);
                                    if (symbol.kind == SymbolType.STident) getSymbol(model_S);
                                }
                            }
                            else if (symbol.kind == SymbolType.STnumber)
                            {
                                // A bare number statement is skipped.
                                getSymbol(model_S);
                            }
                            // Each statement must be followed by a comma or semicolon, otherwise
                            // error 1013.
                            if (symbol.kind == SymbolType.STcomma || symbol.kind == SymbolType.STsemicolon) getSymbol(model_S);
                            else { DispError(1013); return; }
                        }
                        // Moves past '}' so the outer loop sees the next State.
                        getSymbol(model_S);
                    }
                }
            }
        }


        /// <summary>
        /// Returns true when every character is '0' or '1', and so also for an empty string; a null
        /// string would throw on s.Length.
        /// </summary>
        static bool bits(string s)
        {
            for (int i = 0; i < s.Length; i++)
                if (s[i] != '0' && s[i] != '1') return false;
            return true;
        }
    }
}
