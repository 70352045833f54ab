/*
 * Parses one server-type header from the token stream into Model_S. It reads one token at a time
 * with getSymbol into the shared symbol. On failure it clears the shared rdOk flag, calls
 * DispError and returns early. ReadServerHeader checks the type name against model_S.serverTypes
 * and registers a new ServerType. Unless agentView is set, it then reads a parenthesised list of
 * servers and agents sections. Next come the required states and services lists in either order,
 * then an optional bounds list that attaches time bounds to named states. getIndex reads a
 * bracketed one- or two-operand index expression and returns it as text.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace DedAn
{
    static partial class ReadWrite
    {
        #region Read

		/// <summary>
		/// Reads a header starting at the next token, since the first getSymbol discards the
		/// caller's current symbol. servType is set to null first, so an error in the name leaves
		/// the caller with null. Once the name is accepted, servType refers to the new type, which
		/// is already in model_S.serverTypes even if a later error stops the parse partway.
		/// agentView skips the parenthesised parameter list and changes which trailing separator is
		/// swallowed at the end.
		/// </summary>
		private static void ReadServerHeader (Model_S model_S, bool agentView, ref Model_S.ServerType servType)
        {
            servType = null;
            getSymbol(model_S);
            if ((symbol.kind != SymbolType.STident))
            {
                rdOk = false;
                DispError(101);
                return;
            }
            // A name equal to any existing server type name is rejected before anything is added,
            // so this path never adds a duplicate name. The loop does not stop at the first match,
            // but the outcome is the same.
            bool serverTypeDouble = false;
            for (int ix = 0; ix < model_S.serverTypes.Count; ix++)
                if (model_S.serverTypes[ix].name == symbol.text) serverTypeDouble = true;
            if (serverTypeDouble)
            {
                rdOk = false;
                DispError(178);
                return;
            }
            servType = new Model_S.ServerType(symbol.text);
            model_S.serverTypes.Add(servType);
            getSymbol(model_S);
            // Outside agent view the name must be followed by a STparOpen token and at least one
            // servers or agents section.
            if (!agentView)
            {
                if ((symbol.kind != SymbolType.STparOpen))
                {
                    rdOk = false;
                    DispError(102);
                    return;
                }
                getSymbol(model_S);
                // termLoop lets the outer loop start another section only after a section ended
                // with STsemicolon. parClose records that the last entry closed the whole list
                // with STparClose. Both are reset for every entry, so only the final separator
                // counts. For example, STservers a STcomma b STsemicolon STagents c STparClose
                // reads two sections and leaves parClose true.
                bool termLoop = true;
                bool parClose = false;
                while ((symbol.kind == SymbolType.STservers || symbol.kind == SymbolType.STagents) & termLoop)
                {
                    if (symbol.kind == SymbolType.STservers)
                    {
                        getSymbol(model_S);
                        // Each entry is an identifier, then an optional bracketed count, then an
                        // optional STcolon with a type name. Without brackets the count keeps the
                        // 0 passed to the constructor.
                        bool loopActParams = false;
                        do
                        {
                            loopActParams = false;
                            termLoop = false;
                            parClose = false;
                            if ((symbol.kind != SymbolType.STident))
                            {
                                rdOk = false;
                                DispError(104);
                                return;
                            }
                            // The entry is appended before its optional parts are read, so an
                            // error in its count or type still leaves it in servType.usesServers.
                            Model_S.UsedServer usedServer = new Model_S.UsedServer(symbol.text, "", 0);
                            servType.usesServers.Add(usedServer);
                            getSymbol(model_S);
                            if (symbol.kind == SymbolType.STbrackOpen)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STnumber))
                                {
                                    rdOk = false;
                                    DispError(105);
                                    return;
                                }
                                // A bracketed count must be at least 1, so [0] or a negative value
                                // is rejected, while omitting the brackets leaves 0.
                                if (symbol.value < 1)
                                {
                                    rdOk = false;
                                    DispError(106);
                                    return;
                                }
                                usedServer.count = symbol.value;
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STbrackClose))
                                {
                                    rdOk = false;
                                    DispError(107);
                                    return;
                                }
                                getSymbol(model_S);
                            }
                            // Without an explicit type after STcolon, serverType falls back to the
                            // entry's formalActualParam value.
                            if (symbol.kind == SymbolType.STcolon)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STident))
                                {
                                    rdOk = false;
                                    DispError(225);
                                    return;
                                }
                                usedServer.serverType = symbol.text;
                                getSymbol(model_S);
                            }
                            else usedServer.serverType = usedServer.formalActualParam;
                            // STcomma continues the same section only if an identifier follows.
                            // STsemicolon closes the section and allows another one, and
                            // STparClose closes the whole list. A comma followed by anything else
                            // ends the do-loop with parClose false, which is reported after the
                            // outer loop.
                            if (symbol.kind == SymbolType.STcomma)
                            {
                                loopActParams = true;
                                getSymbol(model_S);
                            }
                            else if (symbol.kind == SymbolType.STsemicolon)
                            {
                                termLoop = true;
                                getSymbol(model_S);
                            }
                            else if (symbol.kind == SymbolType.STparClose)
                            {
                                parClose = true;
                                getSymbol(model_S);
                            }
                            else
                            {
                                rdOk = false;
                                DispError(108);
                                return;
                            }
                        }
                        while (symbol.kind == SymbolType.STident & loopActParams);
                    }
                    else
                    {
                        // Agent entries use the same grammar and count rule as server entries
                        // above. They fill servType.usesAgents and report a different error when
                        // the name after STcolon is not an identifier.
                        getSymbol(model_S);
                        bool loopActParams = false;
                        do
                        {
                            loopActParams = false;
                            termLoop = false;
                            parClose = false;
                            if ((symbol.kind != SymbolType.STident))
                            {
                                rdOk = false;
                                DispError(104);
                                return;
                            }
                            Model_S.UsedAgent usedAgent = new Model_S.UsedAgent(symbol.text, "", 0);
                            servType.usesAgents.Add(usedAgent);
                            getSymbol(model_S);
                            if (symbol.kind == SymbolType.STbrackOpen)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STnumber))
                                {
                                    rdOk = false;
                                    DispError(105);
                                    return;
                                }
                                if (symbol.value < 1)
                                {
                                    rdOk = false;
                                    DispError(106);
                                    return;
                                }
                                usedAgent.count = symbol.value;
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STbrackClose))
                                {
                                    rdOk = false;
                                    DispError(107);
                                    return;
                                }
                                getSymbol(model_S);
                            }
                            // As with servers, agentType defaults to formalActualParam when no
                            // explicit type follows STcolon.
                            if (symbol.kind == SymbolType.STcolon)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STident))
                                {
                                    rdOk = false;
                                    DispError(226);
                                    return;
                                }
                                usedAgent.agentType = symbol.text;
                                getSymbol(model_S);
                            }
                            else usedAgent.agentType = usedAgent.formalActualParam;
                            if (symbol.kind == SymbolType.STcomma)
                            {
                                loopActParams = true;
                                getSymbol(model_S);
                            }
                            else if (symbol.kind == SymbolType.STsemicolon)
                            {
                                termLoop = true;
                                getSymbol(model_S);
                            }
                            else if (symbol.kind == SymbolType.STparClose)
                            {
                                parClose = true;
                                getSymbol(model_S);
                            }
                            else
                            {
                                rdOk = false;
                                DispError(108);
                                return;
                            }
                        }
                        while (symbol.kind == SymbolType.STident & loopActParams);
                    }
                }
                // Reached whenever the loop ends other than on STparClose. That happens when the
                // list held no section, when a section ended with STsemicolon and no further
                // section followed, or when a comma was not followed by an identifier.
                if (!parClose)
                {
                    rdOk = false;
                    DispError(109);
                    return;
                }
            }
            // An optional STcomma may separate the parameter list, or the bare name in agent view,
            // from the states and services sections.
            if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
            // termStates and termServs mark that a section has been seen. Each section may
            // therefore appear only once, and both are required after the loop.
            bool termStates = false;
            bool termServs = false;
            bool termActions = false;
            // The two sections may come in either order, each optionally followed by STcomma.
            while (symbol.kind == SymbolType.STstates || symbol.kind == SymbolType.STservices)
            {
                if (symbol.kind == SymbolType.STstates)
                {
                    if (termStates)
                    {
                        rdOk = false;
                        DispError(103);
                        return;
                    }
                    termStates = true;
                    getSymbol(model_S);
                    if ((symbol.kind != SymbolType.STbraceOpen))
                    {
                        rdOk = false;
                        DispError(110);
                        return;
                    }
                    getSymbol(model_S);
                    bool loopStates = false;
                    // Each state is an identifier with an optional bracketed count: a number,
                    // optionally plus or minus a second number. The result must be at least 1, so
                    // [3-1] gives 2 while [2-2] gives 0 and is rejected. Without brackets the
                    // count stays 0.
                    do
                    {
                        loopStates = false;
                        termActions = false;
                        if ((symbol.kind != SymbolType.STident))
                        {
                            rdOk = false;
                            DispError(112);
                            return;
                        }
                        // State names are not checked for duplicates here; the bounds lookup below
                        // takes the last state with a matching name.
                        Model_S.State state = new Model_S.State(symbol.text, 0);
                        servType.states.Add(state);
                        getSymbol(model_S);
                        if (symbol.kind == SymbolType.STbrackOpen)
                        {
                            getSymbol(model_S);
                            if ((symbol.kind != SymbolType.STnumber))
                            {
                                rdOk = false;
                                DispError(113);
                                return;
                            }
                            state.count = symbol.value;
                            getSymbol(model_S);
                            if (symbol.kind == SymbolType.STplus)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STnumber))
                                {
                                    rdOk = false;
                                    DispError(114);
                                    return;
                                }
                                state.count += symbol.value;
                                getSymbol(model_S);
                            }
                            else if (symbol.kind == SymbolType.STminus)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STnumber))
                                {
                                    rdOk = false;
                                    DispError(114);
                                    return;
                                }
                                state.count -= symbol.value;
                                getSymbol(model_S);
                            }
                            if (state.count < 1)
                            {
                                rdOk = false;
                                DispError(265);
                                return;
                            }
                            if ((symbol.kind != SymbolType.STbrackClose))
                            {
                                rdOk = false;
                                DispError(115);
                                return;
                            }
                            getSymbol(model_S);
                        }
                        // STcomma continues only if another identifier follows. A STcomma directly
                        // followed by STbraceClose still closes the list, because the check below
                        // consumes that brace.
                        if (symbol.kind == SymbolType.STcomma)
                        {
                            loopStates = true;
                            getSymbol(model_S);
                        }
                        else if (symbol.kind == SymbolType.STbraceClose)
                        {
                            termActions = true;
                            getSymbol(model_S);
                        }
                        else
                        {
                            rdOk = false;
                            DispError(116);
                            return;
                        }
                        if (symbol.kind == SymbolType.STbraceClose)
                        {
                            termActions = true;
                            getSymbol(model_S);
                        }
                    }
                    while (symbol.kind == SymbolType.STident & loopStates);
                }
                else
                {
                    if (termServs)
                    {
                        rdOk = false;
                        DispError(117);
                        return;
                    }
                    termServs = true;
                    getSymbol(model_S);
                    if ((symbol.kind != SymbolType.STbraceOpen))
                    {
                        rdOk = false;
                        DispError(118);
                        return;
                    }
                    getSymbol(model_S);
                    bool loopServ = false;
                    // Services follow the same grammar and count rule as states, with their own
                    // error codes, and are collected in servType.services.
                    do
                    {
                        loopServ = false;
                        termActions = false;
                        if ((symbol.kind != SymbolType.STident))
                        {
                            rdOk = false;
                            DispError(120);
                            return;
                        }
                        Model_S.Service servi = new Model_S.Service(symbol.text, 0);
                        servType.services.Add(servi);
                        getSymbol(model_S);
                        if (symbol.kind == SymbolType.STbrackOpen)
                        {
                            getSymbol(model_S);
                            if ((symbol.kind != SymbolType.STnumber))
                            {
                                rdOk = false;
                                DispError(121);
                                return;
                            }
                            servi.count = symbol.value;
                            getSymbol(model_S);
                            if (symbol.kind == SymbolType.STplus)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STnumber))
                                {
                                    rdOk = false;
                                    DispError(122);
                                    return;
                                }
                                servi.count += symbol.value;
                                getSymbol(model_S);
                            }
                            else if (symbol.kind == SymbolType.STminus)
                            {
                                getSymbol(model_S);
                                if ((symbol.kind != SymbolType.STnumber))
                                {
                                    rdOk = false;
                                    DispError(122);
                                    return;
                                }
                                servi.count -= symbol.value;
                                getSymbol(model_S);
                            }
                            // As for states, a net count below 1 after applying the plus or minus
                            // is rejected, for example [1-1].
                            if (servi.count < 1)
                            {
                                rdOk = false;
                                DispError(266);
                                return;
                            }
                            if ((symbol.kind != SymbolType.STbrackClose))
                            {
                                rdOk = false;
                                DispError(123);
                                return;
                            }
                            getSymbol(model_S);
                        }
                        if (symbol.kind == SymbolType.STcomma)
                        {
                            loopServ = true;
                            getSymbol(model_S);
                        }
                        else if (symbol.kind == SymbolType.STbraceClose)
                        {
                            termActions = true;
                            getSymbol(model_S);
                        }
                        else
                        {
                            rdOk = false;
                            DispError(124);
                            return;
                        }
                        if (symbol.kind == SymbolType.STbraceClose)
                        {
                            termActions = true;
                            getSymbol(model_S);
                        }
                    }
                    while (symbol.kind == SymbolType.STident & loopServ);
                }
                if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
            }
            // Both sections are mandatory, whichever order they appeared in.
            if (!termStates)
            {
                rdOk = false;
                DispError(125);
                return;
            }
            if (!termServs)
            {
                rdOk = false;
                DispError(126);
                return;
            }
            // A bound entry is STrec, an optional instance selector closed by a second STrec, then
            // STclk and STparOpen. Then come the numeric upper bound, a closing STangleClose or
            // STparClose, and a state name with an optional index.
            if (symbol.kind == SymbolType.STbounds)
            {
                getSymbol(model_S);
                if ((symbol.kind != SymbolType.STbraceOpen))
                {
                    rdOk = false;
                    DispError(339);
                    return;
                }
                getSymbol(model_S);
                bool loopBound = false;
                do
                {
                    loopBound = false;
                    termActions = false;
                    // Every entry must open with STrec, and the list continues only while STcomma
                    // is followed by another STrec.
                    if ((symbol.kind != SymbolType.STrec))
                    {
                        rdOk = false;
                        DispError(340);
                        return;
                    }
                    Model_S.TimeBound timeBound = new Model_S.TimeBound();
                    getSymbol(model_S);
                    // The selector is a number, optionally preceded by STminus, which sets except.
                    // It may be followed by STpercent and a modulo, which must not be 0. Without a
                    // selector, except, servInst and modulo keep whatever the TimeBound
                    // constructor gave them.
                    if (symbol.kind == SymbolType.STnumber || symbol.kind == SymbolType.STminus)
                    {
						timeBound.except = false;
						if (symbol.kind == SymbolType.STminus)
						{
							timeBound.except = true;;
							getSymbol(model_S);
						}
						timeBound.servInst = symbol.value;
						getSymbol(model_S);
						if (symbol.kind == SymbolType.STpercent)
                        {
							getSymbol(model_S);
							if ((symbol.kind != SymbolType.STnumber))
							{
								rdOk = false;
								DispError(344);
								return;
							}
							if (symbol.value == 0)
							{
								rdOk = false;
								DispError(345);
								return;
							}
							timeBound.modulo = symbol.value;
							getSymbol(model_S);
						}
						if ((symbol.kind != SymbolType.STrec))
						{
							rdOk = false;
							DispError(341);
							return;
						}
						getSymbol(model_S);
					}
                    if ((symbol.kind != SymbolType.STclk))
                    {
                        rdOk = false;
                        DispError(342);
                        return;
                    }
                    getSymbol(model_S);
                    if ((symbol.kind != SymbolType.STparOpen))
                    {
                        rdOk = false;
                        DispError(343);
                        return;
                    }
                    getSymbol(model_S);
                    if ((symbol.kind != SymbolType.STnumber))
                    {
                        rdOk = false;
                        DispError(348);
                        return;
                    }
                    timeBound.upperTimeBound = symbol.value;
                    getSymbol(model_S);
                    // STangleClose sets upperTimeBoundEQ and STparClose clears it; any other token
                    // after the upper bound is an error.
                    if (symbol.kind == SymbolType.STangleClose) timeBound.upperTimeBoundEQ = true; else if (symbol.kind == SymbolType.STparClose) timeBound.upperTimeBoundEQ = false;
                    else
                    {
                        rdOk = false;
                        DispError(349);
                        return;
                    }
                    getSymbol(model_S);
                    if ((symbol.kind != SymbolType.STident))
                    {
                        rdOk = false;
                        DispError(356);
                        return;
                    }
                    // The state name must belong to this server type. States have already been
                    // read, because the bounds section is parsed only after the required states
                    // section.
                    bool  found = false;
                    Model_S.State state = null;
                    foreach (Model_S.State st in servType.states)
                        if (st.name == symbol.text)
                        {
                            found = true;
                            state = st;
                        }
                    if (!found)                     {
                        rdOk = false;
                        DispError(350);
                        return;
                    }
                    getSymbol(model_S);
                    // A stateNr of 0 means no index was given. An explicit index is allowed only
                    // if the state was declared with a count, and must lie between 1 and that
                    // count. For a state declared [3], index 3 passes and 4 is rejected.
                    timeBound.stateNr = 0;
                    if (symbol.kind == SymbolType.STbrackOpen)
                    {
                        if (state.count == 0)
                        {
                            rdOk = false;
                            DispError(353);
                            return;
                        }
                        getSymbol(model_S);
                        if ((symbol.kind != SymbolType.STnumber))
                        {
                            rdOk = false;
                            DispError(351);
                            return;
                        }
                        if (symbol.value == 0)
                        {
                            rdOk = false;
                            DispError(352);
                            return;
                        }
                        timeBound.stateNr = symbol.value;
                        if (symbol.value > state.count)
                        {
                            rdOk = false;
                            DispError(354);
                            return;
                        }
                        getSymbol(model_S);
                        if ((symbol.kind != SymbolType.STbrackClose))
                        {
                            rdOk = false;
                            DispError(355);
                            return;
                        }
                        getSymbol(model_S);
                    }
                    // The separator is checked before the bound is attached, so an entry that
                    // fails here is never added to the state.
                    if (symbol.kind == SymbolType.STcomma)
                    {
                        loopBound = true;
                        getSymbol(model_S);
                    }
                    else if (symbol.kind == SymbolType.STbraceClose)
                    {
                        termActions = true;
                        getSymbol(model_S);
                    }
                    else
                    {
                        rdOk = false;
                        DispError(124);
                        return;
                    }
                    // The timeBounds list is created on first use, so states without bounds keep a
                    // null list.
                    if (state.timeBounds == null) state.timeBounds = new List<Model_S.TimeBound>();
                    state.timeBounds.Add(timeBound);
                }
                while (symbol.kind == SymbolType.STrec & loopBound);
                if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
            }
            // In agent view a trailing STsemicolon ends the header, otherwise a trailing STcomma
            // does. Either is optional, and any other token is left as the current symbol for the
            // caller.
            if (agentView && symbol.kind == SymbolType.STsemicolon) getSymbol(model_S);
            else if (!agentView && symbol.kind == SymbolType.STcomma) getSymbol(model_S);
        }

        /// <summary>
        /// Reads an index after the caller has reached STbrackOpen; the first getSymbol moves past
        /// it. It accepts a single number or identifier, or two operands joined by plus or minus of
        /// which at most one is an identifier. The text goes into index and the closing
        /// STbrackClose is consumed. On any error, index is left as the caller passed it.
        /// </summary>
        private static void getIndex(Model_S model_S, ref string index)
        {
            bool isIdent1 = false;
            bool isNumber1 = false;
            string str1 = "";
            string str2 = "";
            char operat = ' ';
            getSymbol(model_S);
            // The first operand decides which combinations may follow: isIdent1 forbids a second
            // identifier, and isNumber1 allows folding with a second number.
            if (symbol.kind != SymbolType.STnumber && symbol.kind != SymbolType.STident)
            {
                rdOk = false;
                DispError(137);
                return;
            }
            if (symbol.kind == SymbolType.STident)
            {
                isIdent1 = true;
                str1 = symbol.text;
                getSymbol(model_S);
            }
            else
            {
                isNumber1 = true;
                str1 = symbol.value.ToString();
                getSymbol(model_S);
            }
            // Single operand: an identifier i yields "i" and the number 4 yields "4".
            if (symbol.kind == SymbolType.STbrackClose)
            {
                index = str1;
                getSymbol(model_S);
                return;
            }
            // After the first operand, only STbrackClose, STplus or STminus may follow.
            if (symbol.kind != SymbolType.STplus && symbol.kind != SymbolType.STminus)
            {
                rdOk = false;
                DispError(140);
                return;
            }
            if (symbol.kind == SymbolType.STminus) operat = '-';
            else operat = '+';
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STnumber && symbol.kind != SymbolType.STident)
            {
                rdOk = false;
                DispError(141);
                return;
            }
            // Two identifiers cannot be combined, so i+j is rejected, while i+1 or 2-i keep both
            // operands as text.
            if (symbol.kind == SymbolType.STident)
            {
                if (isIdent1)
                {
                    rdOk = false;
                    DispError(142);
                    return;
                }
                str2 = symbol.text;
                getSymbol(model_S);
            }
            else
            {
                // Two numbers are folded here, and operat is reset so only the result is returned:
                // 3 plus 2 gives "5", and 1 minus 3 gives "-2".
                if (isNumber1)
                {
                    int i1 = int.Parse(str1);
                    if (operat == '-') i1 -= symbol.value;
                    else i1 += symbol.value;
                    str1 = i1.ToString();
                    operat = ' ';
                }
                else str2 = symbol.value.ToString();
                getSymbol(model_S);
            }
            if (symbol.kind != SymbolType.STbrackClose)
            {
                rdOk = false;
                DispError(144);
                return;
            }
            getSymbol(model_S);
            // Otherwise the expression is rebuilt as text without spaces; for example, identifier
            // i, STminus and 1 give "i-1".
            if (operat == ' ') index = str1;
            else index = str1 + operat + str2;
        }


        #endregion
    }
}
