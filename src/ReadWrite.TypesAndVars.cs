/*
 * Parses the declaration sections of a textual model into a Model_S, one token at a time. All
 * routines share static reader state: the current token in `symbol`, advanced by getSymbol, and
 * the flag rdOk, which every check clears before reporting a numbered error through DispError and
 * returning. Each routine starts at a token its caller has already read, such as a leading colon
 * or keyword, and leaves the token after its construct in `symbol`, so calls can be chained
 * without re-reading. ReadServerType_Server and ReadAgentType read a header and then an "Actions {
 * ... }" block, whose rules ReadActions builds and appends to the owning type. The variable
 * readers create one instance per index and, when no type is named, a type named after the
 * variable. Callers must test rdOk after every call, because an error stops parsing in the middle
 * of a construct.
 */
using System;
using System.Windows.Forms;

namespace DedAn
{
    static partial class ReadWrite
    {
        /// <summary>
        /// Reads a whole actions block, one rule per loop pass, and returns with `symbol` on the
        /// token after the closing brace; an empty block adds no rules. agentDef picks the owner:
        /// false appends each rule to servType.actions, true appends it to agType.actions, so the
        /// matching type argument must not be null. The same flag decides where a bracketed index
        /// is accepted: after the agent name in server definitions, and after the server name in
        /// agent definitions. "this" and "thisag" are replaced by the owning type's name only when
        /// that type was passed in.
        /// </summary>
        private static void ReadActions (Model_S model_S, bool agentDef,
           Model_S.ServerType servType, Model_S.AgentType agType)
        {
            #region check "Actions {" and initial symbol of standard action:
            // On entry the caller must have left the Actions keyword in `symbol`; the routine does
            // not read it itself.
            if (symbol.kind != ReadWrite.SymbolType.STactions)
            { rdOk = false; DispError(127); return; }

            getSymbol(model_S);

            if (symbol.kind != ReadWrite.SymbolType.STbraceOpen)
            { rdOk = false; DispError(128); return; }

            getSymbol(model_S);
            #endregion

            // Each pass reads one rule from its optional prefixes up to its closing brace, so the
            // loop ends only when a rule would start with "}".
            while (symbol.kind != ReadWrite.SymbolType.STbraceClose)
            {
                // The rule is attached to its owner only at the end of the pass, so an early
                // return on error leaves it out of the model.
                Model_S.Action entry = new Model_S.Action();

                #region read optional timer parameters of action:
                // Any number of STrec-led prefixes may come before a rule. Each is either a clock
                // condition or an instance selector, and each kind is accepted once, which is
                // checked through the fields the first one filled.
                while (symbol.kind == ReadWrite.SymbolType.STrec)
                {
                    getSymbol(model_S);

                    if (symbol.kind == ReadWrite.SymbolType.STclk)
                    {
                        // A repeated clock prefix is recognised by a bound already stored above
                        // zero.
                        if (entry.lowerTimerCond > 0 || entry.upperTimerCond > 0)
                        { rdOk = false; DispError(331); return; }

                        getSymbol(model_S);

                        // After the clock keyword there must be an interval, the send token alone
                        // (a reset without a condition), or an interval followed by the send
                        // token.
                        if (symbol.kind != ReadWrite.SymbolType.STparOpen &&
                           symbol.kind != ReadWrite.SymbolType.STangleOpen &&
                           symbol.kind != ReadWrite.SymbolType.STsend)
                        { rdOk = false; DispError(332); return; }
                        
                        if (symbol.kind == ReadWrite.SymbolType.STparOpen ||
                           symbol.kind == ReadWrite.SymbolType.STangleOpen)
                        {
                            // The opening bracket sets lower inclusiveness: "<" includes the bound
                            // and "(" excludes it.
                            entry.lowerTimerCondEQ =
                              symbol.kind == ReadWrite.SymbolType.STangleOpen;

                            getSymbol(model_S);

                            if (symbol.kind != ReadWrite.SymbolType.STnumber)
                            { rdOk = false; DispError(333); return; }

                            entry.lowerTimerCond = symbol.value;

                            getSymbol(model_S);

                            // With a comma, two numbers give the lower and upper bounds, for
                            // example "<3,5)" gives 3 and 5.
                            if (symbol.kind == ReadWrite.SymbolType.STcomma)
                            {
                                getSymbol(model_S);

                                if (symbol.kind != ReadWrite.SymbolType.STnumber)
                                { rdOk = false; DispError(333); return; }

                                entry.upperTimerCond = symbol.value;

                                getSymbol(model_S);
                            }
                            else
                            {
                                // A single number is an exact time: "(4)" and "<4>" both become
                                // the closed range 4 to 4, whatever brackets were used.
                                entry.upperTimerCond = entry.lowerTimerCond;
                                entry.lowerTimerCondEQ = true;
                                entry.upperTimerCondEQ = true;
                            }

                            if (symbol.kind != ReadWrite.SymbolType.STparClose &&
                                symbol.kind != ReadWrite.SymbolType.STangleClose)
                            { rdOk = false; DispError(334); return; }
                            // The closing bracket decides whether the upper bound is inclusive,
                            // as for the delay: "<3,5>" includes 5 and "<3,5)" does not. Equal
                            // bounds, as a single value gives them, stay inclusive.
                            entry.upperTimerCondEQ =
                                symbol.kind == ReadWrite.SymbolType.STangleClose ||
                                entry.lowerTimerCond == entry.upperTimerCond;

                            getSymbol(model_S);

                            // Only reversed bounds are rejected. "<5,3>" fails with error 338,
                            // while "(3,3)" passes and has both ends made inclusive by the step
                            // above.
                            if (entry.lowerTimerCond > entry.upperTimerCond)
                            { rdOk = false; DispError(338); return; }
                        }

                        // A trailing send token marks the timer for reset. It can follow an
                        // interval or stand in place of one.
                        if (symbol.kind == ReadWrite.SymbolType.STsend)
                        {
                            entry.timerReset = true;
                            getSymbol(model_S);
                        }
                    }
                    else
                    {
                        // Any other prefix is an instance selector: a number, optionally preceded
                        // by a minus and optionally followed by "% modulus".
                        if (symbol.kind != ReadWrite.SymbolType.STnumber &&
                           symbol.kind != ReadWrite.SymbolType.STminus)
                        { rdOk = false; DispError(335); return; }

                        entry.except = false;
                        // A leading minus only sets `except`; the number after it is read as
                        // usual.
                        if (symbol.kind == ReadWrite.SymbolType.STminus)
                        { entry.except = true; getSymbol(model_S); }

                        // A second selector is detected by a nonzero instance number or modulus
                        // already stored.
                        if (entry.instNr > 0 || entry.modulo > 0)
                        { rdOk = false; DispError(337); return; }

                        // Traced: "-2 % 3" sets except to true, instNr to 2 and modulo to 3, while
                        // a plain "2" leaves modulo at its default.
                        entry.instNr = symbol.value;
                        getSymbol(model_S);

                        if (symbol.kind == ReadWrite.SymbolType.STpercent)
                        {
                            getSymbol(model_S);

                            if (symbol.kind != ReadWrite.SymbolType.STnumber)
                            { rdOk = false; DispError(336); return; }

                            // A modulus of zero is rejected with its own error, 345.
                            if (symbol.value == 0)
                            { rdOk = false; DispError(345); return; }

                            entry.modulo = symbol.value;
                            getSymbol(model_S);
                        }
                    }
                }
                #endregion

                #region read optional repeaters of action:
                // Repeaters have the form "<name = from[+k|-k] .. to[+k|-k]>". Any number may
                // follow the prefixes, and they are appended in the order written.
                while (symbol.kind == ReadWrite.SymbolType.STangleOpen)
                {
                    int rErrPos = lastSymbolStart;

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(165); return; }

                    Model_S.Repeater r = new Model_S.Repeater(symbol.text);

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STequals)
                    { rdOk = false; DispError(166); return; }

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber)
                    { rdOk = false; DispError(167); return; }

                    // The start value must not be zero. The check is made before any offset is
                    // applied.
                    if (symbol.value == 0)
                    { rdOk = false; DispError(168); return; }

                    r.from = symbol.value;

                    getSymbol(model_S);

                    // An optional offset is added to or subtracted from the start. For example,
                    // "<i = 2+1 .. 5-1>" gives from 3 and to 4.
                    if (symbol.kind == ReadWrite.SymbolType.STplus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STnumber)
                        { rdOk = false; DispError(170); return; }

                        r.from += symbol.value;
                        getSymbol(model_S);
                    }
                    else if (symbol.kind == ReadWrite.SymbolType.STminus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STnumber)
                        { rdOk = false; DispError(170); return; }

                        r.from -= symbol.value;
                        getSymbol(model_S);
                    }

                    // The range token must separate the two ends. A bare "<i = 2>" fails here with
                    // error 169.
                    if (symbol.kind != ReadWrite.SymbolType.STrange)
                    { rdOk = false; DispError(169); return; }

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber)
                    { rdOk = false; DispError(179); return; }

                    r.to = symbol.value;

                    getSymbol(model_S);

                    if (symbol.kind == ReadWrite.SymbolType.STplus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STnumber)
                        { rdOk = false; DispError(170); return; }

                        r.to += symbol.value;
                        getSymbol(model_S);
                    }
                    else if (symbol.kind == ReadWrite.SymbolType.STminus)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STnumber)
                        { rdOk = false; DispError(170); return; }

                        r.to -= symbol.value;
                        getSymbol(model_S);
                    }

                    // The repeater is stored before its closing ">" is checked. An error there
                    // still clears rdOk, so the rule is never attached.
                    entry.repeaters.Add(r);


                    if (symbol.kind != ReadWrite.SymbolType.STangleClose)
                    { rdOk = false; DispError(172); return; }

                    getSymbol(model_S);
                }
                #endregion

                #region check "{" and read agent type name:
                // The first part of a rule is the brace group "{agent.server.service,
                // server.state}".
                if (symbol.kind != ReadWrite.SymbolType.STbraceOpen)
                { rdOk = false; DispError(129); return; }
                
                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(130); return; }

                // "thisag" stands for the name of the agent type being defined.
                if (symbol.text == "thisag" && agType != null)
                    symbol.text = agType.name;
                entry.agentTypeOrParam = symbol.text;
                #endregion

                #region read optional index or agent parameter name:
                getSymbol(model_S);

                // Only server definitions allow the agent to carry "[n]" or "[param]". A number is
                // stored as its decimal text, so "[2]" gives "2", and a name is stored as written.
                if (!agentDef && symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber && 
                                   symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(131); return; }

                    if (symbol.kind == ReadWrite.SymbolType.STident)
                        entry.agentParamInd = symbol.text;
                    else entry.agentParamInd = symbol.value.ToString();
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                    { rdOk = false; DispError(132); return; } 
                    getSymbol(model_S);
                }
                #endregion

                #region read and check server name:
                // The agent segment must be followed by a dot and the server type or parameter
                // name.
                if (symbol.kind != ReadWrite.SymbolType.STpoint)
                { rdOk = false; DispError(133); return; }

                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(134); return; }

                // "this" stands for the server type being defined, just as "thisag" stands for the
                // agent type.
                if (symbol.text == "this" && servType != null)
                    symbol.text = servType.name;
                entry.serverTypeOrParam = symbol.text;
                #endregion

                #region read optional index or server parameter name
                getSymbol(model_S);

                // Only agent definitions allow the server name to carry an index or parameter. It
                // is stored in serverParamInd in the same text form as the agent index.
                if (agentDef && symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber && 
                                   symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(267); return; }

                    if (symbol.kind == ReadWrite.SymbolType.STident)
                        entry.serverParamInd = symbol.text;
                    else entry.serverParamInd = symbol.value.ToString();
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                    { rdOk = false; DispError(268); return; }
                    getSymbol(model_S);
                }
                #endregion

                #region read + check service name and optional service index:
                if (symbol.kind != ReadWrite.SymbolType.STpoint)
                { rdOk = false; DispError(135); return; }

                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(136); return; }
                entry.serverService = symbol.text;

                getSymbol(model_S);

                // getIndex reads the whole bracketed index, returns it as text and reports its own
                // errors through rdOk, so rdOk is tested before the result is used.
                if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    String ind = "";

                    getIndex(model_S, ref ind);

                    if (!rdOk)
                        return;

                    entry.serverServiceInd = ind;
                }
                #endregion

                #region check "," and read server type name:
                // After the comma, the second half of the first part names a server type and its
                // state.
                if (symbol.kind != ReadWrite.SymbolType.STcomma)
                { rdOk = false; DispError(145); return; }

                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(146); return; }

                if (symbol.text == "this" && servType != null)
                    symbol.text = servType.name;
                entry.serverTypeOrParam = symbol.text;
                #endregion

                #region read optional index or server parameter name:
                getSymbol(model_S);

                if (agentDef && symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber &&
                                   symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(267); return; }

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                    { rdOk = false; DispError(268); return; }
                    getSymbol(model_S);
                }
                #endregion

                #region check and read server state
                if (symbol.kind != ReadWrite.SymbolType.STpoint)
                { rdOk = false; DispError(147); return; }

                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(148); return; }
                entry.serverState = symbol.text;

                getSymbol(model_S);

                if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    String ind = "";

                    getIndex(model_S, ref ind);

                    if (!rdOk)
                        return;

                    entry.serverStateInd = ind;
                }

                // The state, with its optional index, must close the first brace group.
                if (symbol.kind != ReadWrite.SymbolType.STbraceClose)
                { rdOk = false; DispError(149); return; }
                #endregion

                #region check "-" ">" and read optional action delay time:
                getSymbol(model_S);

                // The arrow is read as two tokens, a minus followed by ">", so "- >" is accepted
                // as well.
                if (symbol.kind != ReadWrite.SymbolType.STminus)
                { rdOk = false; DispError(150); return; }

                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STangleClose)
                { rdOk = false; DispError(150); return; }
                getSymbol(model_S);

                // An optional delay interval follows the arrow. Traced: "(2,5>" gives lower 2
                // exclusive and upper 5 inclusive; "(0)" makes the rule urgent; with no interval
                // the entry keeps its default timing fields.
                if (symbol.kind == ReadWrite.SymbolType.STparOpen ||
                   symbol.kind == ReadWrite.SymbolType.STangleOpen)
                {
                    int tl = 0, tu = 0;
                    // Upper inclusiveness defaults to true, so the single-value form needs no
                    // closing-bracket test.
                    bool left = symbol.kind == ReadWrite.SymbolType.STangleOpen,
                        right = true, urgent = false;
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber)
                    { rdOk = false; DispError(327); return; }

                    tl = symbol.value;

                    getSymbol(model_S);

                    if (symbol.kind == ReadWrite.SymbolType.STcomma)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STnumber)
                        { rdOk = false; DispError(328); return; }

                        tu = symbol.value;

                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STparClose && 
                            symbol.kind != ReadWrite.SymbolType.STangleClose)
                        { rdOk = false; DispError(329); return; }
                        // In the two-value form the closing bracket decides upper inclusiveness,
                        // ">" meaning included.
                        right =
                            symbol.kind == ReadWrite.SymbolType.STangleClose;

                        getSymbol(model_S);

                        // The two-value form needs a strictly increasing range, so "<3,3>" fails
                        // with error 330 even though "(3)" is accepted.
                        if (tl >= tu)
                        { rdOk = false; DispError(330); return; }
                    }
                    else
                    {
                        // A single value is treated as an exact, closed delay of that length.
                        tu = tl;
                        left = true; right = true;

                        if (symbol.kind != ReadWrite.SymbolType.STparClose &&
                            symbol.kind != ReadWrite.SymbolType.STangleClose)
                        { rdOk = false; DispError(329); return; }

                        getSymbol(model_S);

                        // Only the exact delay zero makes the rule urgent.
                        if (tl == 0)
                            urgent = true;
                    }
                    // A non-urgent delay is stored as bounded only when its upper limit is above
                    // zero. An urgent rule is marked bounded without storing any limits.
                    entry.urgentTime = urgent;
                    if (!urgent)
                    {
                        if (tu > 0)
                        {
                            entry.boundedTime = true;
                            entry.lowerTime = tl;
                            entry.lowerTimeEQ = left;
                            entry.upperTime = tu;
                            entry.upperTimeEQ = right;
                        }
                    }
                    else entry.boundedTime = true;
                }
                #endregion

                #region check "{" and read possible second part of activity:
                // The second part is a brace group. It begins either with an agent segment or
                // directly with the server type of the resulting state.
                if (symbol.kind != ReadWrite.SymbolType.STbraceOpen)
                { rdOk = false; DispError(152); return; }
                 
                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(153); return; }

                // Both substitutions are applied here, since this identifier may name either the
                // server or the agent type.
                if (symbol.text == "this" && servType != null)
                    symbol.text = servType.name;
                if (symbol.text == "thisag" && agType != null)
                    symbol.text = agType.name;

                // This test decides whether an agent segment comes first. In a server definition,
                // any name other than the server's own starts one; in an agent definition, only
                // the agent's own name does. Short-circuiting means servType.name is read only
                // when agentDef is false, and agType.name only when it is true.
                if ((!agentDef && symbol.text != servType.name) ||
                   (agentDef && symbol.text == agType.name))
                {
                    #region read agent type name and optional index:
                    getSymbol(model_S);

                    // In server definitions the agent may be followed by a bracketed number or
                    // name, which is checked for form and consumed.
                    if (!agentDef && symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                    {
                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STnumber && 
                                       symbol.kind != ReadWrite.SymbolType.STident)
                        { rdOk = false; DispError(154); return; }

                        getSymbol(model_S);

                        if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                        { rdOk = false; DispError(155); return; }
                        getSymbol(model_S);
                    }
                    #endregion

                    #region check "." and read continuous server state:
                    // The dot after the agent segment introduces the server of the continuation,
                    // stored with "this" already replaced.
                    if (symbol.kind != ReadWrite.SymbolType.STpoint)
                    { rdOk = false; DispError(156); return; }

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(157); return; }

                    if (symbol.text == "this" && servType != null)
                        symbol.text = servType.name;
                    entry.continServ = symbol.text;
                    #endregion


                    #region read optional index of continuous server state:
                    getSymbol(model_S);

                    if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                    {
                        String ind = "";

                        getIndex(model_S, ref ind);

                        if (!rdOk)
                            return;

                        entry.continServInd = ind;
                    }
                    #endregion

                    #region read and check continuous service name + optional index:
                    // The continuation must name a service after a dot, with an optional index
                    // read by getIndex.
                    if (symbol.kind != ReadWrite.SymbolType.STpoint)
                    { rdOk = false; DispError(158); return; }

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(159); return; }
                    entry.continService = symbol.text;

                    getSymbol(model_S);

                    if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                    {
                        String ind = "";

                        getIndex(model_S, ref ind);

                        if (!rdOk)
                            return;

                        entry.continServiceInd = ind;
                    }
                    #endregion

                    #region check "," and read continuous state name:
                    // A comma ends the agent segment and moves to the server type of the resulting
                    // state, which the common path below reads.
                    if (symbol.kind != ReadWrite.SymbolType.STcomma)
                    { rdOk = false; DispError(160); return; }

                    getSymbol(model_S);
                    #endregion
                }

                // This point is reached with the server type name either after the agent segment's
                // comma or as the first identifier of the group.
                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(161); return; }

                if (symbol.text == "this" && servType != null)
                    symbol.text = servType.name;
                #endregion

                #region read optional index of continuous state:
                getSymbol(model_S);

                // As in the first part, only agent definitions accept a bracketed index or
                // parameter after this server name.
                if (agentDef && symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber && 
                                   symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(269); return; }

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                    { rdOk = false; DispError(270); return; }
                    getSymbol(model_S);
                }
                #endregion

                #region check "." and read continuous state:
                // A dot and the name of the resulting state must follow, optionally with an index
                // read by getIndex.
                if (symbol.kind != ReadWrite.SymbolType.STpoint)
                { rdOk = false; DispError(162); return; }

                getSymbol(model_S);

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(163); return; }
                entry.continState = symbol.text;
                #endregion

                #region read optional index of continuous state name:
                getSymbol(model_S);

                if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    String ind = "";

                    getIndex(model_S, ref ind);

                    if (!rdOk)
                        return;

                    entry.continStateInd = ind;
                }
                #endregion

                #region check closing "}" and ignore optional "," or ";":
                // The second brace group must close here. A comma or semicolon after it is
                // optional and is skipped, so rules may be written with or without separators.
                if (symbol.kind != ReadWrite.SymbolType.STbraceClose)
                { rdOk = false; DispError(164); return; }

                getSymbol(model_S);

                if (symbol.kind == ReadWrite.SymbolType.STcomma ||
                   symbol.kind == ReadWrite.SymbolType.STsemicolon)
                    getSymbol(model_S);
                #endregion

                // The finished rule goes to the type selected by agentDef.
                if (!agentDef) servType.actions.Add(entry);
                else agType.actions.Add(entry);
            }

            // This consumes the "}" that ended the loop and closes the actions block.
            getSymbol(model_S);
        }


        /// <summary>
        /// Reads a server type definition: ReadServerHeader with false is expected to supply the
        /// type through its ref argument, then its actions follow, then an optional semicolon. If
        /// the header fails, no actions are read.
        /// </summary>
        private static void ReadServerType_Server(Model_S model_S)
        {
            Model_S.ServerType serverType = null;

            ReadServerHeader (model_S, false, ref serverType);

            if (!rdOk)
                return;

            ReadActions (model_S, false, serverType, null);

            if (symbol.kind == ReadWrite.SymbolType.STsemicolon)
                getSymbol(model_S);
        }


        /// <summary>
        /// The agent-view form of a server type reads only the header, passing true, and an
        /// optional semicolon. It reads no actions block.
        /// </summary>
        private static void ReadServerType_Agent(Model_S model_S)
        {
            Model_S.ServerType serverType = null;

            ReadServerHeader (model_S, true, ref serverType);

            if (!rdOk)
                return;

            if (symbol.kind == ReadWrite.SymbolType.STsemicolon)
                getSymbol(model_S);
        }


        /// <summary>
        /// Reads an agent type header: the new type's name, then a parenthesised list of used
        /// servers. On entry `symbol` is still on the token before the name, which the caller has
        /// checked. The type is added to model_S before its list is read, so it stays registered
        /// even if the list is malformed.
        /// </summary>
        private static void ReadAgentHeader(Model_S model_S, ref Model_S.AgentType agType)
        {
            int i;

            agType = null;

            getSymbol(model_S);


            if (symbol.kind != ReadWrite.SymbolType.STident)
            { rdOk = false; DispError(271); return; }

            bool found = false;
            // The loop scans every existing agent type. Any match makes the new name a duplicate
            // and raises error 272.
            for (i = 0; i < model_S.agentTypes.Count; i++)
                if (model_S.agentTypes[i].name == symbol.text)
                    found = true;

            if (found)
            { rdOk = false; DispError(272); return; }

            agType = new Model_S.AgentType(true, symbol.text);
            model_S.agentTypes.Add(agType);

            getSymbol(model_S);

            #region read used server variables + types (if not unstructured):
            // The used-server list must open with "(".
            if (symbol.kind != ReadWrite.SymbolType.STparOpen)
            { rdOk = false; DispError(273); return; }


            getSymbol(model_S);


            bool another = true, end = false;
            // Any number of leading STservers keywords are skipped, since `another` is still true
            // at this point.
            while (symbol.kind == ReadWrite.SymbolType.STservers &&
                           another)
            {
                getSymbol(model_S);
            }


            // Each pass reads one entry of the form "name[count] : type" and the separator after
            // it. A comma allows another entry to follow, a semicolon sets another, ")" sets end,
            // and any other token is error 279.
            bool oneMore;
            do
            {
                oneMore = false;
                another = false;
                end = false;

                if (symbol.kind != ReadWrite.SymbolType.STident)
                { rdOk = false; DispError(275); return; }

                // Each used server starts with an empty type and a count of 0. It is added to the
                // agent type at once, so it is kept even if later parts of the entry fail.
                Model_S.UsedServer usServ =
                     new Model_S.UsedServer(symbol.text, "", 0);
                agType.usesServers.Add(usServ);

                getSymbol(model_S);

                if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber)
                    { rdOk = false; DispError(105); return; }

                    // An explicit count must be at least 1. For example, "s[3]" stores a count of
                    // 3, and "s[0]" fails with error 276.
                    if (symbol.value < 1)
                    { rdOk = false; DispError(276); return; }

                    usServ.count = symbol.value;

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                    { rdOk = false; DispError(277); return; }

                    getSymbol(model_S);
                }

                // ": type" sets the server type explicitly. Without it, the type is copied from
                // the entry's formalActualParam.
                if (symbol.kind == ReadWrite.SymbolType.STcolon)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(278); return; }

                    usServ.serverType = symbol.text;

                    getSymbol(model_S);
                }
                else usServ.serverType = usServ.formalActualParam;

                if (symbol.kind == ReadWrite.SymbolType.STcomma)
                {
                    oneMore = true;
                    getSymbol(model_S);
                }
                else
                    if (symbol.kind == ReadWrite.SymbolType.STsemicolon)
                {
                    another = true;
                    getSymbol(model_S);
                }
                else
                    if (symbol.kind == ReadWrite.SymbolType.STparClose)
                {
                    end = true;
                    getSymbol(model_S);
                }
                else { rdOk = false; DispError(279); return; }
            }
            while (symbol.kind == ReadWrite.SymbolType.STident && oneMore);

            // Only a closing parenthesis sets end, so if the loop stops after any other separator,
            // error 280 is reported. A comma after the list is skipped.
            if (!end)
            { rdOk = false; DispError(280); }
            else if (symbol.kind == ReadWrite.SymbolType.STcomma)
                getSymbol(model_S);


            #endregion
        }


        /// <summary>
        /// Reads one agent type definition: on entry `symbol` must be the colon, then come the
        /// header and the actions block. Because servType is passed as null, "this" is never
        /// replaced inside these actions, and the header's agent type receives them.
        /// </summary>
        private static void ReadAgentType(Model_S model_S)
        {
            Model_S.AgentType agType = null;

            if (symbol.kind != ReadWrite.SymbolType.STcolon)
            { rdOk = false; DispError(281); return; }

            ReadAgentHeader(model_S, ref agType);

            if (!rdOk)
                return;

            ReadActions(model_S, true, null, agType);

            if (symbol.kind == ReadWrite.SymbolType.STsemicolon)
                getSymbol(model_S);
        }


        /// <summary>
        /// Reads a declaration list of agent type names after a colon, for example ": A, B;". Each
        /// name creates a new type, and any name already present in model_S.agentTypes fails with
        /// error 240.
        /// </summary>
        private static void ReadAgentTypes(Model_S model_S)
        {
            int i;

            if (symbol.kind != ReadWrite.SymbolType.STcolon)
            { rdOk = false; DispError(238); return; }

            getSymbol(model_S);

            while (symbol.kind == ReadWrite.SymbolType.STident)
            {
                bool found = false;

                for (i = 0; i < model_S.agentTypes.Count; i++)
                    if (model_S.agentTypes[i].name == symbol.text)
                        found = true;

                if (found)
                { rdOk = false; DispError(240); return; }

                Model_S.AgentType agType =
                      new Model_S.AgentType(symbol.text);
                model_S.agentTypes.Add(agType);

                getSymbol(model_S);

                // Each name must be followed by a comma or a semicolon. The semicolon is not
                // consumed inside the loop, so it ends the loop and is consumed afterwards.
                if (symbol.kind != ReadWrite.SymbolType.STcomma && 
                             symbol.kind != ReadWrite.SymbolType.STsemicolon)
                { rdOk = false; DispError(239); return; }

                if (symbol.kind == ReadWrite.SymbolType.STcomma)
                    getSymbol(model_S);
            }

            if (symbol.kind == ReadWrite.SymbolType.STsemicolon)
                getSymbol(model_S);
        }


        /// <summary>
        /// Reads server variable declarations "name[count] : type", each followed by a comma or
        /// semicolon, after an optional colon. Every variable receives one ServerInstance per
        /// index; agentView selects the two-argument constructor for all of them. A named type must
        /// already exist, while an omitted type creates a type named after the variable if none
        /// exists.
        /// </summary>
        private static void ReadServerVars(Model_S model_S, bool agentView)
        {
            int i;

            if (symbol.kind == ReadWrite.SymbolType.STcolon)
                getSymbol(model_S);

            while (symbol.kind == ReadWrite.SymbolType.STident)
            {
                bool found = false;
                // Variable names must be unique across all server variables declared so far.
                for (i = 0; i < model_S.serverVars.Count; i++)
                    if (model_S.serverVars[i].name == symbol.text)
                        found = true;

                if (found)
                { rdOk = false; DispError(174); return; }

                found = false;
                Model_S.ServerVar servVar = new
                  Model_S.ServerVar(symbol.text, symbol.text, 0);
                // The variable is registered before its count and type are read, and it starts
                // with a count of 0 and a single instance with index 0.
                model_S.serverVars.Add(servVar);

                getSymbol(model_S);

                Model_S.ServerInstance servInstance;

                if (!agentView)
                    servInstance = new Model_S.ServerInstance(0);
                else servInstance = new Model_S.ServerInstance(true, 0);
                servVar.servInstances.Add(servInstance);

                if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber)
                    { rdOk = false; DispError(175); return; }

                    // A count must be at least 1, otherwise error 186 is raised.
                    if (symbol.value < 1)
                    { rdOk = false; DispError(186); return; }

                    servVar.count = symbol.value;

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                    { rdOk = false; DispError(176); return; }

                    getSymbol(model_S);

                    // With a count, the indices run from 1. For example, "s[3]" renumbers the
                    // first instance to 1 and adds instances 2 and 3, while an undeclared count
                    // keeps the single index 0.
                    servVar.servInstances[0].servInd = 1;

                    for (i = 2; i <= servVar.count; i++)
                    {
                        if (!agentView)
                            servInstance = new Model_S.ServerInstance(i);
                        else servInstance = new Model_S.ServerInstance(true, i);
                        servVar.servInstances.Add(servInstance);
                    }
                }

                // An explicit type must name a server type that is already defined, otherwise
                // error 188 is raised.
                if (symbol.kind == ReadWrite.SymbolType.STcolon)
                {
                    getSymbol(model_S);
                    if (symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(177); return; }

                    found = false;
                    for (i = 0; i < model_S.serverTypes.Count; i++)
                        if (model_S.serverTypes[i].name == symbol.text)
                            found = true;

                    if (!found)
                    { rdOk = false; DispError(188); return; }

                    servVar.serverType = symbol.text;

                    getSymbol(model_S);
                }
                else
                {
                    // found is still false here from the reset above. A type matching the
                    // variable's own name is reused, and otherwise one is created with that name.
                    for (i = 0; i < model_S.serverTypes.Count; i++)
                        if (model_S.serverTypes[i].name == servVar.name)
                            found = true;

                    if (!found)
                    {
                        Model_S.ServerType serverType =
                          new Model_S.ServerType(servVar.name);
                        model_S.serverTypes.Add(serverType);
                    }

                    servVar.serverType = servVar.name;
                }

                // A comma or semicolon must follow each declaration. A semicolon ends the loop
                // because it is not an identifier, and it is consumed after the loop.
                if (symbol.kind != ReadWrite.SymbolType.STcomma && 
                               symbol.kind != ReadWrite.SymbolType.STsemicolon)
                { rdOk = false; DispError(237); return; }

                if (symbol.kind == ReadWrite.SymbolType.STcomma)
                    getSymbol(model_S);
            }

            if (symbol.kind == ReadWrite.SymbolType.STsemicolon)
                getSymbol(model_S);
        }


        /// <summary>
        /// Reads agent variable declarations the same way as server variables, with one
        /// AgentInstance per index. There are three differences: a named agent type is created if
        /// it does not exist yet, commas between declarations are optional, and the list must end
        /// with a semicolon (error 185).
        /// </summary>
        private static void ReadAgentVars(Model_S model_S, bool agentView)
        {
            int i;

            if (symbol.kind == ReadWrite.SymbolType.STcolon)
                getSymbol(model_S);

            while (symbol.kind == ReadWrite.SymbolType.STident)
            {
                bool found = false;

                // Agent variable names must be unique among the agent variables already read.
                for (i = 0; i < model_S.agentVars.Count; i++)
                    if (model_S.agentVars[i].name == symbol.text)
                        found = true;

                if (found)
                { rdOk = false; DispError(180); return; }

                Model_S.AgentVar agVar = new
                  Model_S.AgentVar(symbol.text, symbol.text, 0);
                model_S.agentVars.Add(agVar);

                getSymbol(model_S);

                Model_S.AgentInstance agEntry;

                if (!agentView)
                    agEntry = new Model_S.AgentInstance(0);
                else agEntry = new Model_S.AgentInstance(true, 0);

                agVar.agInstances.Add(agEntry);

                if (symbol.kind == ReadWrite.SymbolType.STbrackOpen)
                {
                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STnumber)
                    { rdOk = false; DispError(181); return; }

                    // A count must be at least 1. As with server variables, "a[2]" yields
                    // instances indexed 1 and 2.
                    if (symbol.value < 1)
                    { rdOk = false; DispError(182); return; }

                    agVar.count = symbol.value;

                    getSymbol(model_S);

                    if (symbol.kind != ReadWrite.SymbolType.STbrackClose)
                    { rdOk = false; DispError(183); return; }

                    getSymbol(model_S);

                    // Vektor der Indizes initialisieren:
                    agVar.agInstances[0].agInd = 1;

                    // Anzahl ungleich 1:
                    for (i = 2; i <= agVar.count; i++)
                    {
                        if (!agentView)
                            agEntry = new Model_S.AgentInstance(i);
                        else agEntry = new Model_S.AgentInstance(true, i);

                        agVar.agInstances.Add(agEntry);
                    }
                }

                if (symbol.kind == ReadWrite.SymbolType.STcolon)
                {
                    getSymbol(model_S);
                    if (symbol.kind != ReadWrite.SymbolType.STident)
                    { rdOk = false; DispError(184); return; }

                    // An explicit type that is not yet known is added to model_S.agentTypes
                    // instead of being rejected.
                    found = false;
                    for (i = 0; i < model_S.agentTypes.Count; i++)
                        if (model_S.agentTypes[i].name == symbol.text)
                            found = true;

                    if (!found)
                    {
                        Model_S.AgentType agType =
                             new Model_S.AgentType(symbol.text);
                        model_S.agentTypes.Add(agType);
                    }

                    agVar.agentType = symbol.text;

                    getSymbol(model_S);
                }
                else
                {
                    // found is still false from the start of this pass, so this scan alone decides
                    // whether a type named after the variable must be created.
                    for (i = 0; i < model_S.agentTypes.Count; i++)
                        if (model_S.agentTypes[i].name == agVar.name)
                            found = true;

                    if (!found)
                    {
                        Model_S.AgentType serverType =
                             new Model_S.AgentType(agVar.name);
                        model_S.agentTypes.Add(serverType);
                    }

                    agVar.agentType = agVar.name;
                }

                if (symbol.kind == ReadWrite.SymbolType.STcomma)
                    getSymbol(model_S);
            }

            // The list must end with a semicolon even when it has no declarations, so an immediate
            // non-identifier other than ";" fails with error 185.
            if (symbol.kind != ReadWrite.SymbolType.STsemicolon)
            { rdOk = false; DispError(185); return; }
            else getSymbol(model_S);
        }
    }
}
