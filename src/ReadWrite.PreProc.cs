/*
 * Expands the #INCLUDE lines of a model file. CompleteFile copies the model line by line into
 * tmp_f.txt; for each include it parses the argument values from that line, runs preProc on the
 * named file and splices that file's tmp_p.txt output in place of the line. preProc reads the
 * included file's parameter header through GetParameters, which matches the declared names and
 * types to the passed values by position. It then scans the rest of the file, resolving @ and $
 * references and handing actions, states and services sections to PreProcActions and
 * PreProcStatesServices. Those two expand iterator blocks of the form '<@name = argument>': the
 * text after each block is recorded and replayed once per iteration step, with ParseIterator and
 * ParseIterArg building the ParsedIter tree for each definition. All of these share the static
 * tokenizer state (symbol, sr, sw, writing, the copy buffer, copyEnd) and ppVarList, so the calls
 * must run in this order.
 */
using System;
using System.Collections.Generic;
using System.IO;

// Syntax:
// #INCLUDE file-name parameters
// parameters = (parameter, parameter, ...);
// parameter = data-name = data-value, data-value is data-name or CopyValue
// ? instead of parameter or data-value means all possible values
// data types:
// number :  number
// text   :  text, enclosed in double-quotes
// sequence of numbers: list of numbers separated by commas, enclosed in parenthesis
// sequence of numbers or text: list of numbers or text separated by commas, enclosed in parenthesis
// sequence of equal-length sequences: list of sequences within parenthesis separated by commas (this pattern can be nested)

namespace DedAn
{
    static partial class ReadWrite
    {
        /// <summary>
        /// Parses one iterator argument starting at the current symbol and leaves the symbol just
        /// after it. It returns a ParsedIter tree, or null after writing a note to sw and clearing
        /// inIterator. Accepted forms are a reference to an existing variable, a function call, a
        /// number, a negated number, a text, or a parenthesised sequence. Items of a sequence may
        /// be any of these, or ranges.
        /// </summary>
        static ParsedIter ParseIterArg (Model_S model_S)
        {
            ParsedIter arg = null;

            if (symbol.kind == SymbolType.STat)
            {
                // A reference after '@' must name a variable already in ppVarList. This method
                // only looks names up and never adds a variable.
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STident)
                {
                    inIterator = false;
                    sw.WriteLine(" *** variable name expected after '@' in iterator definition");
                    return null;
                }
                int V = ppVarList.findName(symbol.text);
                if (V < 0)
                {
                    inIterator = false;
                    sw.WriteLine(" *** variable not found in iterator definition");
                    return null;
                }
                getSymbol(model_S);
                // An '=' here would start a definition, and only ParseIterator accepts one.
                if (symbol.kind == SymbolType.STequals)
                {
                    inIterator = false;
                    sw.WriteLine(" *** varable definition not allowed in iterator definition: " + ppVarList.preProcVarList[V].name);
                    return null;
                }
                // A line-scoped variable is an iterator variable. The reference is linked through
                // usedIter to the entry of the same name in iterators.iterList, so that iterator
                // must already have been defined.
                int indexInIterators = -1;
                if (ppVarList.preProcVarList[V].scope == preProcVars.preProcVar.PreProcScope.ppsLine)
                {
                    for (int p = 0; p < iterators.iterList.Count; p++)
                        if (iterators.iterList[p].variable.name == ppVarList.preProcVarList[V].name)
                        {
                            indexInIterators = p;
                            break;
                        }
                    if (indexInIterators < 0)
                    {
                        inIterator = false;
                        sw.WriteLine(" *** internal error - referenced iterator not found: " + ppVarList.preProcVarList[V].name);
                        return null;
                    }
                }
                arg = new ParsedIter(ParsedIter.argKind.piVar, ppVarList.preProcVarList[V].name);
                arg.usedVar = ppVarList.preProcVarList[V];
                if (indexInIterators >= 0) arg.usedIter = iterators.iterList[indexInIterators];

                return arg;               
            }
            // Function call: '$name(' followed by comma-separated arguments up to ')'. An empty
            // '()' gives a piFun node with no arguments.
            if (symbol.kind == SymbolType.STdollar)
            {
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STident)
                {
                    inIterator = false;
                    sw.WriteLine(" *** function identifier expected ");
                    return null;
                }
                string fun = symbol.text;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STparOpen)
                {
                    inIterator = false;
                    sw.WriteLine(" *** opening panthesis expeted for a function parameters: " + fun);
                    return null;
                }
                getSymbol(model_S);
                arg = new ParsedIter(ParsedIter.argKind.piFun, fun);
                arg.args = new List<ParsedIter>();
                // Function arguments are parsed recursively, so nested calls and sequences are
                // allowed as arguments. A failed nested parse has written its note and ends this
                // one.
                while (symbol.kind != SymbolType.STparClose)
                {
                    arg.args.Add(ParseIterArg(model_S));
                    if (arg.args[arg.args.Count - 1] == null) return null;
                    if (symbol.kind != SymbolType.STcomma && symbol.kind != SymbolType.STparClose)
                    {
                        inIterator = false;
                        sw.WriteLine(" *** closing panthesis or comma expeted for a function parameters: " + fun);
                        return null;
                    }
                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                }
                // Consumes the closing parenthesis of the call.
                getSymbol(model_S);
                return arg;
            }
            // A number becomes a piConst node with an empty name.
            if (symbol.kind == SymbolType.STnumber)
            {
                arg = new ParsedIter(ParsedIter.argKind.piConst, "");
                arg.value = new PreProcValue(symbol.value);
                getSymbol(model_S);
                return arg;
            }
            // A minus is accepted only directly before a number and is folded into the constant,
            // so minus 3 is stored as the value -3. A minus before a variable or a function is
            // rejected.
            if (symbol.kind == SymbolType.STminus)
            {
                arg = new ParsedIter(ParsedIter.argKind.piConst, "");
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)
                {
                    inIterator = false;
                    sw.WriteLine(" *** there must be a number after minus");
                    return null;
                }
                arg.value = new PreProcValue(-symbol.value);
                getSymbol(model_S);
                return arg;
            }
            if (symbol.kind == SymbolType.STtext)
            {
                arg = new ParsedIter(ParsedIter.argKind.piConst, "");
                arg.value = new PreProcValue(symbol.text);
                getSymbol(model_S);
                return arg;
            }
            // Parenthesised sequence. Items are parsed recursively, an item followed by the range
            // symbol is turned into a range node, and the kind of the whole node depends only on
            // its first item.
            if (symbol.kind == SymbolType.STparOpen)
            {
                arg = new ParsedIter(ParsedIter.argKind.piSequence, "");
                arg.args = new List<ParsedIter>();
                getSymbol(model_S);
                while (symbol.kind != SymbolType.STparClose)
                {
                    arg.args.Add(ParseIterArg(model_S));
                    if (arg.args[arg.args.Count - 1] == null) return null;
                    // Only the first item is examined. A sequence as first item makes the node a
                    // tuple sequence, and a set makes it a set sequence. A first item that is
                    // already a tuple or set sequence makes the parse return null, so nesting
                    // stops at two levels. For ((1,2),(3,4)) the outer node becomes
                    // piTupleSequence holding two piSequence items.
                    if (arg.args.Count == 1 && arg.kind == ParsedIter.argKind.piSequence && arg.args[0].kind == ParsedIter.argKind.piSequence)
                        arg.kind = ParsedIter.argKind.piTupleSequence;
                    else
                        if (arg.args.Count == 1 && arg.kind == ParsedIter.argKind.piSequence && arg.args[0].kind == ParsedIter.argKind.piSet)
                        arg.kind = ParsedIter.argKind.piSetSequence;
                    else
                        if (arg.args.Count == 1 && arg.kind == ParsedIter.argKind.piSequence &&
                        (arg.args[0].kind == ParsedIter.argKind.piTupleSequence || arg.args[0].kind == ParsedIter.argKind.piSetSequence))
                        return null;

                    if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                    else
                    if (symbol.kind == SymbolType.STrange)
                    {
                        // Range: the last item is rebuilt in place as a piRange node. Its old
                        // kind, name, value, used variable and arguments move into a new first
                        // child, the value after the range symbol is parsed as the second child,
                        // and the item's own value is cleared. For a range from 1 to 5 the item
                        // becomes piRange with children const 1 and const 5.
                        getSymbol(model_S);
                        List<ParsedIter> lowArgs = arg.args[arg.args.Count - 1].args; // a function's arguments
                        arg.args[arg.args.Count - 1].args = new List<ParsedIter>();
                        arg.args[arg.args.Count - 1].args.Add(new ParsedIter(arg.args[arg.args.Count - 1].kind, arg.args[arg.args.Count - 1].name));
                        arg.args[arg.args.Count - 1].args[0].value = arg.args[arg.args.Count - 1].value;
                        arg.args[arg.args.Count - 1].args[0].usedVar = arg.args[arg.args.Count - 1].usedVar;
                        arg.args[arg.args.Count - 1].args[0].args = lowArgs;
                        arg.args[arg.args.Count - 1].value = null;
                        arg.args[arg.args.Count - 1].args.Add(ParseIterArg(model_S));
                        arg.args[arg.args.Count - 1].kind = ParsedIter.argKind.piRange;
                        // A comma after the high end is consumed here, because the comma check
                        // above has already run for this item.
                        if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                    }
                    else if (symbol.kind != SymbolType.STparClose)
                    {
                        inIterator = false;
                        sw.WriteLine(" *** closing panthesis expeted");
                        return null;
                    }
                }
                // Consumes the closing parenthesis of the sequence.
                getSymbol(model_S);
                return arg;
            }
            // No other symbol can begin an argument.
            inIterator = false;
            sw.WriteLine(" *** other error in iterator definition");
            return null;
        }

        static ParsedIter ParseIterator (Model_S model_S, int pos)
        {
            ParsedIter iter = null;
            if (symbol.kind != SymbolType.STat)
            {
                inIterator = false;
                sw.WriteLine(" *** '@' character expected in iterator definition ");
                return null;
            }
            stopWriting(pos);
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STident)
            {
                inIterator = false;
                sw.WriteLine(" *** variable identifier expected in iterator definition ");
                return null;
            }
            // A name that already exists, including a parameter, is refused.
            int V = ppVarList.findName(symbol.text);
            int Vv;
            if (V < 0)
            {
                Vv = ppVarList.addVar(symbol.text);
            }
            else
            {
                inIterator = false;
                sw.WriteLine(" *** variable redefined in iterator definition: " + ppVarList.preProcVarList[V].name);
                return null;
            }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STequals) return iter;
            getSymbol(model_S);
            ppVarList.preProcVarList[Vv].value = null;
            // The ppsLine scope is what ParseIterArg checks when it links later references to this
            // iterator.
            ppVarList.preProcVarList[Vv].scope = preProcVars.preProcVar.PreProcScope.ppsLine;
            iter = new ParsedIter(ParsedIter.argKind.piVar, ppVarList.preProcVarList[Vv].name);
            iter.usedVar = ppVarList.preProcVarList[Vv];
            iter.args = new List<ParsedIter>();
            iter.args.Add(ParseIterArg(model_S));
            if (iter.args[iter.args.Count - 1] == null) return null;
            // Output resumes at the symbol following the argument, including the spaces before
            // that symbol.
            startWriting("", lastSymbolStart - spacesBefore);
            return iter;
        }

        /// <summary>
        /// Processes an actions section from the current symbol up to its ';'. Outside iterator
        /// blocks, @ and $ references are resolved as they come. A '&lt;' directly followed by '@'
        /// opens an iterator block: its definition is parsed, output from '&lt;' to '&gt;' is
        /// suppressed, and the text after '&gt;' is recorded. The second '}' after that ends the
        /// recorded action. The recording is then replayed once per iteration step with references
        /// resolved on each pass, and afterwards the iterators are dropped and the line variables
        /// cleared.
        /// </summary>
        static void PreProcActions (Model_S model_S)
        {
            // Set while an iterated action is being recorded. During that time @ and $ are not
            // resolved here, so each replay resolves them with that step's values.
            bool startText = false;
            iterators = null;
            int posOld;
            // Counts the '}' symbols seen since the last '<': it becomes 1 at the first, and at
            // the second the action is closed and replayed.
            int brClose = 0;
            while (symbol.kind != SymbolType.STsemicolon && symbol.kind != SymbolType.STerror)
            {
                if (symbol.kind == SymbolType.STangleOpen)
                {
                    brClose = 0;
                    posOld = lastSymbolStart;
                    brClose = 0;
                    getSymbol(model_S);
                    // Only '<' immediately followed by '@' opens an iterator block. Any other '<'
                    // is skipped like ordinary text.
                    if (symbol.kind == SymbolType.STat)
                    {
                        inIterator = true;
                        stopWriting(posOld);
                        startText = true;
                        if (iterators == null) iterators = new Iterators();
                        ParsedIter T = null;
                        T = ParseIterator(model_S, lastSymbolStart);
                        if (T == null)
                        {
                            inIterator = false;
                            startWriting("", lastSymbolStart - spacesBefore);
                            return;
                        }
                        // The new iterator receives its position in iterList, and its variable is
                        // the one ParseIterator has just appended to ppVarList.
                        iterators.iterList.Add(new Iterators.Iterator(iterators.iterList.Count));
                        iterators.iterList[iterators.iterList.Count - 1].variable = ppVarList.preProcVarList[ppVarList.preProcVarList.Count - 1];
                        iterators.iterList[iterators.iterList.Count - 1].parsedIter = T;
                        // A block holds one definition, so the next symbol must be '>'. Several
                        // iterators come from several '<...>' blocks before the same action.
                        if (symbol.kind != SymbolType.STangleClose)
                        {
                            inIterator = false;
                            startWriting("*** iterator incorectly closed " , lastSymbolStart - spacesBefore);
                            return;
                        }
                        getSymbol(model_S);
                        inIterator = false;
                        string semicolon = "";
                        // When the symbol after '>' is the first read on its line, its text is
                        // handed to startWriting as it restarts output.
                        if (symbolsInLine == 1) semicolon += symbol.text;
                        startWriting(semicolon, lastSymbolStart - spacesBefore);
                        // Recording of the action text starts at the symbol after '>'.
                        CopyActionStart(model_S, lastSymbolStart);
                    }
                    else
                    {
                        getSymbol(model_S);
                    }
                }
                else
                if (symbol.kind == SymbolType.STbraceClose)
                {
                    if (brClose == 0)
                    {
                        brClose = 1;
                        getSymbol(model_S);
                    }
                    else
                    if (brClose == 1)
                    {
                        // Recording stops at the symbol after the second '}', or after the comma
                        // that follows it, so both braces and that comma are part of the replayed
                        // text.
                        getSymbol(model_S);
                        if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                        brClose = 2;
                        if (iterators != null)
                            if (iterators.iterList != null)
                                if (iterators.iterList.Count > 0)
                                {
                                    CopyActionStop(lastSymbolStart);
                                    startText = false;
                                    // StartIteration begins the steps. Each step replays the
                                    // recorded text from the copy buffer until copyEnd, resolving
                                    // @ and $ references, and NextIteration then advances. The
                                    // loop ends once the first iterator's currentIter passes its
                                    // maxIter.
                                    iterators.StartIteration();
                                    bool semicolon = false;
                                    do
                                    {
                                        // A step for which NotEmpty is false produces no output.
                                        if (iterators.NotEmpty())
                                        {
                                            semicolon = true;
                                            StartFromCopy();
                                            getSymbol(model_S);
                                            while (!copyEnd && symbol.kind != SymbolType.STerror)
                                            {
                                                if (symbol.kind == SymbolType.STat || symbol.kind == SymbolType.STdollar)
                                                {
                                                    DefineOrReference(model_S, preProcPhase.phaseActions, preProcActivity.ppOnlyReference, lastSymbolStart);
                                                }
                                                else getSymbol(model_S);
                                            }
                                        }
                                        iterators.NextIteration();
                                    } while (iterators.iterList[0].currentIter <= iterators.iterList[0].maxIter);
                                    iterators = null;
                                    // Only when at least one pass has read from the copy buffer is
                                    // input switched back to the file and the next symbol read.
                                    if(semicolon)
                                    {
                                        switchToNormalInput();
                                        getSymbol(model_S);
                                    }
                                    // Line-scoped variables, which include the iterator variables,
                                    // are cleared before the next block.
                                    ClearPreprocLineVariables();
                                    brClose = 0;
                                }
                    }
                    else
                    getSymbol(model_S);
                }
                else
                if ((symbol.kind == SymbolType.STat || symbol.kind == SymbolType.STdollar) && !startText)
                {
                    DefineOrReference(model_S, preProcPhase.phaseActions, preProcActivity.ppOnlyReference, lastSymbolStart);
                }
                else
                    getSymbol(model_S);
            }
            // Ends any recording still open when ';' or an error closes the section, and returns
            // input to the file.
            CopyActionStop(lastSymbolStart);
            switchToNormalInput();
        }

        /// <summary>
        /// Performs the same iterator expansion as PreProcActions, but for a states or services
        /// section, which ends at '}'. Here a comma, rather than a pair of closing braces, ends the
        /// recorded item that follows an iterator block. When no iterator is pending, a comma is
        /// simply skipped.
        /// </summary>
        static void PreProcStatesServices(Model_S model_S)
        {
            bool startText = false;
            iterators = null;
            while (symbol.kind != SymbolType.STbraceClose && symbol.kind != SymbolType.STerror)
            {
                if (symbol.kind == SymbolType.STangleOpen)
                {
                    int posOld = lastSymbolStart;
                    getSymbol(model_S);
                    if (symbol.kind == SymbolType.STat)
                    {
                        inIterator = true;
                        stopWriting(posOld);
                        startText = true;
                        if (iterators == null) iterators = new Iterators();
                        ParsedIter T = null;
                        T = ParseIterator(model_S, lastSymbolStart);
                        if (T == null)
                        {
                            inIterator = false;
                            startWriting("", lastSymbolStart - spacesBefore);
                            return;
                        }
                        iterators.iterList.Add(new Iterators.Iterator(iterators.iterList.Count));
                        iterators.iterList[iterators.iterList.Count - 1].variable = ppVarList.preProcVarList[ppVarList.preProcVarList.Count - 1];
                        iterators.iterList[iterators.iterList.Count - 1].parsedIter = T;
                        if (symbol.kind != SymbolType.STangleClose)
                        {
                            inIterator = false;
                            startWriting("*** iterator incorectly closed ", lastSymbolStart - spacesBefore);
                            return;
                        }
                        getSymbol(model_S);
                        inIterator = false;
                        // Unlike in actions, no text is handed to startWriting when output
                        // restarts.
                        startWriting("", lastSymbolStart - spacesBefore);
                        CopyActionStart(model_S, lastSymbolStart);
                    }
                    else getSymbol(model_S);
                }
                else
                if (symbol.kind == SymbolType.STcomma)
                {
                    if (iterators != null && iterators.iterList != null && iterators.iterList.Count > 0)
                    {
                        CopyActionStop(lastSymbolStart);
                        startText = false;
                        iterators.StartIteration();
                        bool semicolon = false;
                        do
                        {
                            if (iterators.NotEmpty())
                            {
                                semicolon = true;
                                StartFromCopy();
                                getSymbol(model_S);
                                while (!copyEnd && symbol.kind != SymbolType.STerror)
                                {
                                    if (symbol.kind == SymbolType.STat || symbol.kind == SymbolType.STdollar)
                                    {
                                        DefineOrReference(model_S, preProcPhase.phaseActions, preProcActivity.ppOnlyReference, lastSymbolStart);
                                    }
                                    else getSymbol(model_S);
                                }
                            }
                            iterators.NextIteration();
                        } while (iterators.iterList[0].currentIter <= iterators.iterList[0].maxIter);
                        iterators = null;
                        if (semicolon)
                        {
                            switchToNormalInput();
                            getSymbol(model_S);
                        }
                        ClearPreprocLineVariables();
                    }
                    else getSymbol(model_S);
                }
                else  
                if ((symbol.kind == SymbolType.STat || symbol.kind == SymbolType.STdollar) && !startText)
                {
                    DefineOrReference(model_S, preProcPhase.phaseActions, preProcActivity.ppOnlyReference, lastSymbolStart);
                }
                else getSymbol(model_S);
            }
            getSymbol(model_S); /* skip the closing brace */
            CopyActionStop(lastSymbolStart);
            switchToNormalInput();
        }

        static bool GetParameters (Model_S model_S)
        {
            if (preProcParameters == null)
                return false; // error - mismatch between the .txt file and parameters in the main program
            if (symbol.kind != SymbolType.STparams)
            {
                sw.WriteLine(" *** parameters expected ");
                return false;
            }
            getSymbol(model_S);
            if (symbol.kind != SymbolType.STparOpen)
            {
                sw.WriteLine(" *** opening parenthesis expected ");
                return false;
            }
            getSymbol(model_S);
            while (symbol.kind != SymbolType.STparClose && symbol.kind != SymbolType.STerror)
            {
                if (symbol.kind != SymbolType.STat)
                {
                    sw.WriteLine(" *** parameters must be variables ");
                    return false;
                }
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STident)
                {
                    sw.WriteLine(" *** variable name expected ");
                    return false;
                }
                // This check runs before the variable is added. With two values passed, a third
                // declared parameter finds two variables already present and fails.
                if (ppVarList.preProcVarList.Count == preProcParameters.Count)
                {
                    sw.WriteLine(" *** parameters number mismatch ");
                    return false;
                }
                string name = symbol.text;
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STequals)
                {
                    sw.WriteLine(" *** '=' character expected after parameter name: " + name + " ");
                    return false;
                }
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STident)
                {
                    sw.WriteLine(" *** parameter type expected ");
                    return false;
                }
                int V = ppVarList.findName(name);
                string type = symbol.text;
                if (V >= 0)
                {
                    sw.WriteLine(" *** parameter redefined: " + name + " ");
                    return false;
                }
                V = ppVarList.addVar(name);
                ppVarList.preProcVarList[V].value = new PreProcValue();
                ppVarList.preProcVarList[V].scope = preProcVars.preProcVar.PreProcScope.ppsGlobal;

                // num, text and bits map to their own types, seqnum and seqtext both map to
                // pptSequence, and seqnum2 and seqtext2 both map to pptTupleSequence. The type
                // comparison alone therefore cannot tell numbers from texts in a sequence.
                if (type == "num" || type == "text" || type == "bits" || type == "seqnum" || type == "seqtext" || type == "seqnum2" || type == "seqtext2")
                {
                    if (type == "num") ppVarList.preProcVarList[V].value.type = preProcType.pptNumScalar;
                    else
                    if (type == "text") ppVarList.preProcVarList[V].value.type = preProcType.pptTextScalar;
                    else
                    if (type == "bits") ppVarList.preProcVarList[V].value.type = preProcType.pptBits;
                    else
                    if (type == "seqnum") ppVarList.preProcVarList[V].value.type = preProcType.pptSequence;
                    else
                    if (type == "seqtext") ppVarList.preProcVarList[V].value.type = preProcType.pptSequence;
                    else
                        ppVarList.preProcVarList[V].value.type = preProcType.pptTupleSequence;
                }
                else
                {
                    sw.WriteLine(" *** invalid parameter type: " + type + " ");
                    return false;
                }
                // Compared with the type of the value passed at the same position.
                if (ppVarList.preProcVarList[V].value.type != preProcParameters[V].value.type)
                {
                    sw.WriteLine(" *** parameter type mismatch: " + type + " ");
                    return false;
                }
                ppVarList.preProcVarList[V].value = preProcParameters[V].value.copyValue();
                // For two-level sequences, the first inner list must hold numbers for seqnum2 or
                // texts for seqtext2. Only that first inner list is checked.
                if ((type == "seqnum2" && preProcParameters[V].value.listValues[0].numValues == null) ||
                    (type == "seqtext2" && preProcParameters[V].value.listValues[0].textValues == null))
                {
                    sw.WriteLine(" *** parameter type mismatch: " + type + " ");
                    return false;
                }

                getSymbol(model_S);
                if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
            }           
            getSymbol(model_S); // preskoci )

            return true;
        }
        
        /// <summary>
        /// Preprocesses one included file into tmp_p.txt in the same directory, using the static sr
        /// and sw as reader and writer and a freshly created ppVarList. Output is held back while
        /// the parameter header is read and starts at the first symbol after it. The main loop
        /// tracks a phase: server or agent switches to phaseServAg, and actions, states and
        /// services sections go to their expanders. A ';' in the actions phase returns to the
        /// global phase and clears the local variables. @ and $ elsewhere are resolved for the
        /// current phase.
        /// </summary>
        static void preProc(Model_S model_S, string fname)
        {
            preProcPhase phase = preProcPhase.phaseGlobal;
            ppVarList = new preProcVars();
            using (sr = File.OpenText(fname))
            using (sw = File.CreateText(Path.GetDirectoryName(fname) + Path.DirectorySeparatorChar + "tmp_p.txt"))
            {
                InitReading(sr);
                stopWriting(0);
                getSymbol(model_S);
                // On a header error, tmp_p.txt holds only the notes written by GetParameters.
                if (!GetParameters(model_S))
                {
                    sw.Close();                    
                    return;
                }
                startWriting("", lastSymbolStart);
                while (!sr.EndOfStream)
                {
                    if (symbol.kind == SymbolType.STat || symbol.kind == SymbolType.STdollar)
                        DefineOrReference(model_S, phase, preProcActivity.ppAny, lastSymbolStart);
                    else
                    if (symbol.kind == SymbolType.STserver || symbol.kind == SymbolType.STagent)
                    {
                        phase = preProcPhase.phaseServAg;
                        getSymbol(model_S);
                    }
                    else
                    if (symbol.kind == SymbolType.STactions)
                    {
                        phase = preProcPhase.phaseActions;
                        PreProcActions(model_S);                       
                        getSymbol(model_S);
                    }
                    else
                    if (symbol.kind == SymbolType.STstates || symbol.kind == SymbolType.STservices)
                    {
                        // States and services sections also set phaseActions, so a later ';'
                        // returns to the global phase.
                        phase = preProcPhase.phaseActions;
                        PreProcStatesServices(model_S);
                        getSymbol(model_S);
                    }
                    else
                    if (symbol.kind == SymbolType.STsemicolon && phase == preProcPhase.phaseActions)
                    {
                        phase = preProcPhase.phaseGlobal;
                        ClearPreprocLocalVariables();
                        getSymbol(model_S);
                    }
                    else getSymbol(model_S);
                }
                // Pending output is flushed before the writer is closed.
                flushLine();
                sw.Close();
                writing = false;
            }
        }

        /// <summary>
        /// Expands the #INCLUDE lines of the model file into tmp_f.txt in the same directory and
        /// copies every other line unchanged. The local sr and sw hide the static fields of the
        /// same names, so this copy loop keeps its own reader and writer apart from the
        /// preprocessor's.
        /// </summary>
        public static void CompleteFile(Model_S model_S, string fname)
        {
            using (StreamReader sr = File.OpenText(fname))
            using (StreamWriter sw = File.CreateText(Path.GetDirectoryName(fname) + Path.DirectorySeparatorChar + "tmp_f.txt"))
            {
                string line;
                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();
                    // Only a line that begins with '#INCLUDE' in its first eight characters is
                    // expanded.
                    if (line.Length >= 8 && line.Substring(0, 8) == "#INCLUDE")
                    {
                        // The line is split on single spaces: part 0 is the directive, part 1 the
                        // file name, and the rest is the parameter list.
                        string[] ih = line.Split(' ');
                        if (ih.Length < 3)
                            sw.WriteLine(line + " *** At least 3 parts of #INCLUDE are needed (second should be a file name)");
                        else
                        {
                            string fname1 = ih[1];
                            // A relative name is taken relative to the directory of the model file.
                            string file1 = Path.Combine(Path.GetDirectoryName(fname), fname1);
                            if (!File.Exists(file1))
                                sw.WriteLine(ih[0] + " " + ih[1] + " *** No such file:  " + file1);
                            else
                            {
                                // The remaining parts are joined without separators and handed to
                                // the tokenizer as a one-line copy buffer. For the line #INCLUDE
                                // f.txt a (1, 2) there are five parts and the buffer holds a(1,2).
                                string par = "";
                                for (int a = 2; a < ih.Length; a++) par += ih[a];
                                linesCopy = new List<string>();
                                linesCopy.Add(par);
                                // Nothing is written while the argument line is tokenized.
                                writing = false;
                                copyEnd = false;
                                StartFromCopy();
                                // Every branch below sets copyEnd, so this body runs once per
                                // directive.
                                while (!copyEnd)
                                {
                                    getSymbol(model_S);
                                    if (symbol.kind != SymbolType.STparams)
                                    {
                                        sw.WriteLine(ih[0] + " " + ih[1] + " parameters expected");
                                        copyEnd = true;
                                    }
                                    else
                                    {
                                        getSymbol(model_S);
                                        if (symbol.kind != SymbolType.STparOpen)
                                        {
                                            sw.WriteLine(ih[0] + " " + ih[1] + " opening parenthesis expected");
                                            copyEnd = true;
                                        }
                                        else
                                        {
                                            getSymbol(model_S);
                                            // Values are parsed by GetValue in order into
                                            // preProcParameters, each with its own empty variable
                                            // list. GetParameters later matches them by position.
                                            preProcParameters = new List<PreProcParameter>();
                                            while (symbol.kind != SymbolType.STparClose && symbol.kind != SymbolType.STerror)
                                            {
                                                PreProcParameter pp = new PreProcParameter();
                                                preProcVars vv = new preProcVars();
                                                pp.value = GetValue(model_S, vv);
                                                preProcParameters.Add(pp);
                                                if (symbol.kind == SymbolType.STcomma) getSymbol(model_S);
                                            }
                                            switchToNormalInput();

                                            // preProc writes through the static writer.
                                            // idUnderscore is off while the included file is
                                            // processed and is turned back on afterwards.
                                            writing = true;
                                            idUnderscore = false;
                                            preProc(model_S, file1);
                                            // preProc's output stream is closed: later readers write nowhere.
                                            ReadWrite.sw = null;
                                            idUnderscore = true;
                                            // The included file's preprocessed output replaces the
                                            // directive line in tmp_f.txt.
                                            using (StreamReader sr1 = File.OpenText(Path.GetDirectoryName(file1) + Path.DirectorySeparatorChar + "tmp_p.txt"))
                                            {
                                                while (!sr1.EndOfStream)
                                                {
                                                    line = sr1.ReadLine();
                                                    sw.WriteLine(line);
                                                }
                                                sr1.Close();
                                                copyEnd = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        sw.WriteLine(line);
                }
                sw.Close();
            }
        }
    }
}
