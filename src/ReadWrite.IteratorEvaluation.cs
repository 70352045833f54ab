/*
 * Evaluates a parsed iterator expression into a PreProcValue. The expression can be a constant, a
 * variable, a sequence, a set sequence, a tuple sequence or one of the built-in $ functions such
 * as $union, $subsets and $nbits. The method calls itself on nested elements and on every function
 * argument, so the expression tree is reduced bottom-up before any function is chosen. It only
 * reads shared state: ppVarList for variable scopes, iterators.iterList for the current values of
 * line-scope iterators, and ReadWrite.lastSymbolStart and spacesBefore to place messages written
 * through ReadWrite.startWriting. A failure is signalled by returning null, and branches that
 * check a nested result for null return null at once without a message of their own. A value's
 * kind is carried by which of numValues, textValues or listValues is non-null, and later checks
 * test those lists rather than only the type field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Shapp;
using PdfFileWriter;

namespace DedAn
{
    internal static partial class ReadWrite
    {
        private partial class Iterators
        {
            // evaluates iterator value
            private PreProcValue EvaluateIterator(ParsedIter parsedIter)
            {
                // A constant needs no evaluation. Its stored value is returned through copyValue,
                // the same call used below for variables that are not line-scope.
                if (parsedIter.kind == ParsedIter.argKind.piConst)
                    return parsedIter.value.copyValue();

                // A line-scope variable is read from the active iterator list and its live value
                // is returned, not a copy. Any other scope returns a copy of the variable's value.
                // A line-scope variable with no active iterator gives null, and no message is
                // written.
                if (parsedIter.kind == ParsedIter.argKind.piVar) // it can be iterator variable or structure variable
                {
                    // findName turns the parsed name into an index into preProcVarList, and that
                    // index is used directly, so the name must already be registered. An index
                    // outside the list would make the List indexer throw
                    // ArgumentOutOfRangeException rather than write a message.
                    int ind = ppVarList.findName(parsedIter.name);
                    // Only ppsLine variables are looked up among the iterators. The lookup matches
                    // by name against the iterator's variable.
                    if (ppVarList.preProcVarList[ind].scope == preProcVars.preProcVar.PreProcScope.ppsLine)
                    {
                        // The scan runs in iterList order and stops at the first name match, so if
                        // two active iterators carried the same name, the earlier one in the list
                        // would supply the value.
                        for (int i = 0; i < iterators.iterList.Count; i++)
                        {
                            if (iterators.iterList[i].variable.name == ppVarList.preProcVarList[ind].name)
                                return iterators.iterList[i].value;
                        }
                        return null;
                    }
                    else
                        return parsedIter.usedVar.value.copyValue();
                }

                // A sequence stores numbers or texts. The list that gets created for the first
                // element decides which kind it holds. Bit strings go into the text list alongside
                // plain text.
                if (parsedIter.kind == ParsedIter.argKind.piSequence)
                {
                    // seq starts with both numValues and textValues null. A sequence with no
                    // elements is returned in that state, so consumers see neither list, and
                    // $elseq reports such a value as an invalid first parameter.
                    PreProcValue seq = new PreProcValue();
                    seq.type = preProcType.pptSequence;
                    // Each element may be a constant, a variable, a range or a function. An
                    // element of any other kind is skipped.
                    for (int in_seq = 0; in_seq < parsedIter.args.Count; in_seq++)
                        if (parsedIter.args[in_seq].kind == ParsedIter.argKind.piConst)
                        {
                            // Any constant whose type is not pptNumScalar goes to the text branch.
                            // As the first element it creates textValues without a further type
                            // check and its textBitValue is stored; only later elements are tested
                            // for text or bits.
                            if (parsedIter.args[in_seq].value.type == preProcType.pptNumScalar)
                            {
                                // Only the first element creates the list. Later elements append
                                // to it.
                                if (in_seq == 0)
                                    seq.numValues = new List<int>();
                                else if (seq.numValues == null)
                                {
                                    // Reached when a number follows elements that made a text
                                    // list, because the first element created textValues and left
                                    // numValues null. For example, the elements "a", 5 fail here.
                                    // The position given to startWriting, lastSymbolStart minus
                                    // spacesBefore, is the same expression every message in this
                                    // method uses.
                                    ReadWrite.startWriting(" *** sequence elements types mismatch ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                seq.numValues.Add(parsedIter.args[in_seq].value.numValue);
                            }
                            else
                            {
                                if (in_seq == 0)
                                    seq.textValues = new List<string>();
                                else if (seq.textValues == null || parsedIter.args[in_seq].value.type != preProcType.pptTextScalar && parsedIter.args[in_seq].value.type != preProcType.pptBits)
                                {
                                    // Two cases end here. One is text after a numeric first
                                    // element, where textValues is still null. The other is a
                                    // later constant whose type is neither text nor bits, such as
                                    // a set constant after texts.
                                    ReadWrite.startWriting(" *** sequence elements types mismatch ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // textBitValue carries the characters of both texts and bit
                                // strings, so both go into the same textValues list and the
                                // sequence does not record which element was which.
                                seq.textValues.Add(parsedIter.args[in_seq].value.textBitValue);
                            }
                        }
                        else if (parsedIter.args[in_seq].kind == ParsedIter.argKind.piVar)
                        {
                            // The same scope test as for a lone variable decides where the value
                            // comes from: line-scope names are looked up among the active
                            // iterators, and others are read through usedVar on the parsed node.
                            int ind = ppVarList.findName(parsedIter.args[in_seq].name);
                            if (ppVarList.preProcVarList[ind].scope == preProcVars.preProcVar.PreProcScope.ppsLine)
                            {
                                // The iterator value is copied, so later changes to the sequence
                                // cannot touch the running iterator.
                                PreProcValue seqVal = null;
                                for (int i = 0; i < iterators.iterList.Count; i++)
                                {
                                    if (iterators.iterList[i].variable.name == ppVarList.preProcVarList[ind].name)
                                    {
                                        seqVal = iterators.iterList[i].value.copyValue();
                                        break;
                                    }
                                }
                                // An iterator variable that is not active ends the whole sequence
                                // with null, and no message is written.
                                if (seqVal == null)
                                    return null;

                                // The copied iterator value's type chooses the list, with the same
                                // first-element rule as for constants: element 0 creates the list,
                                // and a later element must match it. A non-number as first element
                                // is stored as text without a type check.
                                if (seqVal.type == preProcType.pptNumScalar)
                                {
                                    if (in_seq == 0)
                                        seq.numValues = new List<int>();
                                    else if (seq.numValues == null)
                                    {
                                        // A numeric iterator value after text elements fails here,
                                        // because numValues was never created.
                                        ReadWrite.startWriting(" *** numeric variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    seq.numValues.Add(seqVal.numValue);
                                }
                                else
                                {
                                    if (in_seq == 0)
                                        seq.textValues = new List<string>();
                                    else if (seq.textValues == null || seqVal.type != preProcType.pptTextScalar && seqVal.type != preProcType.pptBits)
                                    {
                                        // Fails for a text value after numbers, or for a later
                                        // value that is neither text nor bits, such as a
                                        // set-valued iterator.
                                        ReadWrite.startWriting(" *** text variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    seq.textValues.Add(seqVal.textBitValue);
                                }
                            }
                            else
                            {
                                // usedVar is the variable object attached to the parsed element,
                                // and its value is read at the moment the sequence is evaluated.
                                // The same first-element rules as above then pick the list.
                                if (parsedIter.args[in_seq].usedVar.value.type == preProcType.pptNumScalar)
                                {
                                    if (in_seq == 0)
                                        seq.numValues = new List<int>();
                                    else if (seq.numValues == null)
                                    {
                                        ReadWrite.startWriting(" *** numeric variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    seq.numValues.Add(parsedIter.args[in_seq].usedVar.value.numValue);
                                }
                                else
                                {
                                    if (in_seq == 0)
                                        seq.textValues = new List<string>();
                                    else if (seq.textValues == null || parsedIter.args[in_seq].usedVar.value.type != preProcType.pptTextScalar && parsedIter.args[in_seq].usedVar.value.type != preProcType.pptBits)
                                    {
                                        ReadWrite.startWriting(" *** text variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    seq.textValues.Add(parsedIter.args[in_seq].usedVar.value.textBitValue);
                                }
                            }
                        }
                        else if (parsedIter.args[in_seq].kind == ParsedIter.argKind.piRange)
                        {
                            // A range always fills numValues. It adds its start value first and
                            // then extends from it.
                            if (seq.numValues == null) seq.numValues = new List<int>();
                            // The range start is resolved first, from a constant, a variable or a
                            // function result, and it must be a numeric scalar. A start of any
                            // other kind returns null without a message.
                            if (parsedIter.args[in_seq].args[0].kind == ParsedIter.argKind.piConst)
                            {
                                // A text constant as a range bound is refused; for example, "a" to
                                // 5 fails here.
                                if (parsedIter.args[in_seq].args[0].value.type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** numeric value expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (in_seq == 0)
                                    seq.numValues = new List<int>();
                                seq.numValues.Add(parsedIter.args[in_seq].args[0].value.numValue);
                            }
                            else if (parsedIter.args[in_seq].args[0].kind == ParsedIter.argKind.piVar)
                            {
                                // A variable start bound is read through usedVar and must hold a
                                // numeric scalar.
                                if (parsedIter.args[in_seq].args[0].usedVar.value.type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** numeric variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (in_seq == 0)
                                    seq.numValues = new List<int>();
                                seq.numValues.Add(parsedIter.args[in_seq].args[0].usedVar.value.numValue);
                            }
                            else if (parsedIter.args[in_seq].args[0].kind == ParsedIter.argKind.piFun)
                            {
                                // A function start is evaluated by a recursive call. A null from
                                // it is passed on as null, and a result that is not a number, such
                                // as a text, is reported.
                                PreProcValue value = EvaluateIterator(parsedIter.args[in_seq].args[0]);
                                if (value == null)
                                    return null;
                                if (value.type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** numeric variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (in_seq == 0)
                                    seq.numValues = new List<int>();
                                seq.numValues.Add(value.numValue);
                            }
                            else return null;

                            // The end bound is resolved from the same three kinds, and a bound of
                            // any other kind returns null without a message. It is compared
                            // against the last element of numValues, which is the start that was
                            // just appended.
                            if (parsedIter.args[in_seq].args[1].kind == ParsedIter.argKind.piConst)
                            {
                                if (parsedIter.args[in_seq].args[1].value.type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** numeric value expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // Three outcomes follow. An end above the start appends every
                                // integer after it, an equal end leaves the single start value,
                                // and an end below the start removes that start again so the range
                                // contributes nothing. For example, 6 to 3 appends 6 and then
                                // removes it.
                                if (parsedIter.args[in_seq].args[1].value.numValue > seq.numValues[seq.numValues.Count - 1])
                                {
                                    // The expansion counts up from the value just appended, so a
                                    // range of 3 to 6 adds 3, 4, 5, 6. An equal start and end
                                    // leaves only the start.
                                    int last = seq.numValues[seq.numValues.Count - 1];
                                    // The loop bound is inclusive, so the end value itself is
                                    // appended, and the number of values added here is end minus
                                    // start: 3 to 6 adds three values after the 3.
                                    for (int val = last + 1; val <= parsedIter.args[in_seq].args[1].value.numValue; val++)
                                        seq.numValues.Add(val);
                                }
                                else if (parsedIter.args[in_seq].args[1].value.numValue < seq.numValues[seq.numValues.Count - 1])
                                    seq.numValues.RemoveAt(seq.numValues.Count - 1);
                            }
                            else if (parsedIter.args[in_seq].args[1].kind == ParsedIter.argKind.piVar)
                            {
                                // A variable end bound is read through usedVar and follows the
                                // same three outcomes as a constant end.
                                if (parsedIter.args[in_seq].args[1].usedVar.value.type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** numeric variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (parsedIter.args[in_seq].args[1].usedVar.value.numValue > seq.numValues[seq.numValues.Count - 1])
                                {
                                    // last is captured before the loop because the loop keeps
                                    // appending, which moves the list's final element.
                                    int last = seq.numValues[seq.numValues.Count - 1];
                                    for (int val = last + 1; val <= parsedIter.args[in_seq].args[1].usedVar.value.numValue; val++)
                                        seq.numValues.Add(val);
                                }
                                else if (parsedIter.args[in_seq].args[1].usedVar.value.numValue < seq.numValues[seq.numValues.Count - 1])
                                    seq.numValues.RemoveAt(seq.numValues.Count - 1);
                            }
                            else if (parsedIter.args[in_seq].args[1].kind == ParsedIter.argKind.piFun)
                            {
                                // A function end bound is evaluated recursively after the start
                                // has been appended. If it fails, the partly built sequence is
                                // dropped because null is returned for the whole sequence.
                                PreProcValue value = EvaluateIterator(parsedIter.args[in_seq].args[1]);
                                if (value == null)
                                    return null;
                                if (value.type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** numeric variable expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (value.numValue > seq.numValues[seq.numValues.Count - 1])
                                {
                                    int last = seq.numValues[seq.numValues.Count - 1];
                                    for (int val = last + 1; val <= value.numValue; val++)
                                        seq.numValues.Add(val);
                                }
                                else if (value.numValue < seq.numValues[seq.numValues.Count - 1])
                                    seq.numValues.RemoveAt(seq.numValues.Count - 1);
                            }
                            else return null;
                        }
                        else if (parsedIter.args[in_seq].kind == ParsedIter.argKind.piFun)
                        {
                            // A function element contributes one scalar. Its type, number versus
                            // text or bits, picks the list it goes into.
                            PreProcValue value = EvaluateIterator(parsedIter.args[in_seq]);
                            // A null result means the nested call has already written its message,
                            // so it is passed on silently.
                            if (value == null)
                                return null;
                            // A number result follows the usual first-element rule. A result that
                            // is neither a number nor text or bits, such as a sequence returned by
                            // $zeros or a set from $union, falls to the final else and returns
                            // null without a message.
                            if (value.type == preProcType.pptNumScalar)
                            {
                                if (in_seq == 0)
                                    seq.numValues = new List<int>();
                                else if (seq.numValues == null)
                                {
                                    // The message names the kind the sequence already holds:
                                    // numValues is null here because earlier elements filled
                                    // textValues.
                                    ReadWrite.startWriting(" *** text function expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                seq.numValues.Add(value.numValue);
                            }
                            else if (value.type == preProcType.pptTextScalar || value.type == preProcType.pptBits)
                            {
                                if (in_seq == 0)
                                    seq.textValues = new List<string>();
                                else if (seq.textValues == null)
                                {
                                    // Here textValues is null because earlier elements were
                                    // numbers, so the message asks for a numeric function.
                                    ReadWrite.startWriting(" *** numeric function expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                seq.textValues.Add(value.textBitValue);
                            }
                            else return null;
                        }
                    // Elements appear in source order and repeated values are kept. Unlike $union,
                    // nothing is sorted or removed.
                    return seq;
                }

                // A set sequence holds one evaluated set per argument. Any argument that is not a
                // set is reported.
                if (parsedIter.kind == ParsedIter.argKind.piSetSequence)
                {
                    // seqSq collects one PreProcValue per argument in listValues, so the list
                    // index matches the argument index and index 0 is always the first set.
                    PreProcValue seqSq = new PreProcValue();
                    seqSq.type = preProcType.pptSetSequence;
                    for (int in_seq = 0; in_seq < parsedIter.args.Count; in_seq++)
                        if (parsedIter.args[in_seq].kind == ParsedIter.argKind.piSet)
                        {
                            if (in_seq == 0)
                                seqSq.listValues = new List<PreProcValue>();
                            seqSq.listValues.Add(EvaluateIterator(parsedIter.args[in_seq]));
                            // A set whose kind, number or text, differs from the first set ends
                            // the evaluation with null and no message.
                            if (in_seq > 0 && ((seqSq.listValues[in_seq].numValues != null && seqSq.listValues[0].textValues != null)
                                    || (seqSq.listValues[in_seq].textValues != null && seqSq.listValues[0].numValues != null)))
                                return null;
                        }
                        else
                        {
                            // A single argument that is not a set stops the whole set sequence,
                            // even after earlier sets were evaluated.
                            ReadWrite.startWriting(" *** set argument expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;
                        }
                    return seqSq;
                }

                // A tuple sequence holds one evaluated sequence per tuple. Each tuple must have
                // the same element kind as the first one.
                if (parsedIter.kind == ParsedIter.argKind.piTupleSequence)
                {
                    // A tuple sequence is built the same way as a set sequence. Each tuple is
                    // evaluated as an ordinary sequence by the piSequence branch above, so it
                    // obeys that branch's element rules.
                    PreProcValue seqSq = new PreProcValue();
                    seqSq.type = preProcType.pptTupleSequence;
                    for (int in_seq = 0; in_seq < parsedIter.args.Count; in_seq++)
                        if (parsedIter.args[in_seq].kind == ParsedIter.argKind.piSequence)
                        {
                            if (in_seq == 0)
                                seqSq.listValues = new List<PreProcValue>();
                            seqSq.listValues.Add(EvaluateIterator(parsedIter.args[in_seq]));
                            // A failed tuple returns null. Whether a message was written depends
                            // on where the nested evaluation failed.
                            if (seqSq.listValues[in_seq] == null)
                                return null;
                            // Only the kind is compared, with the first tuple as reference. For
                            // example, (1,2),("a","b") returns null here, while (1,2),(3) is
                            // accepted because tuple lengths are not compared.
                            if (in_seq > 0 && ((seqSq.listValues[in_seq].numValues != null && seqSq.listValues[0].textValues != null)
                                    || (seqSq.listValues[in_seq].textValues != null && seqSq.listValues[0].numValues != null)))
                                return null;
                        }
                        else
                        {
                            // Each argument must itself be a sequence; any other kind stops the
                            // tuple sequence with a message.
                            ReadWrite.startWriting(" *** sequnce argument expeted ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;
                        }
                    // The three-argument $elseq later reads the first tuple to pick the result
                    // kind, so a tuple sequence of one kind keeps its lookups on the right list.
                    return seqSq;
                }

                // Arguments are evaluated before dispatch. The function is then chosen by argument
                // count first and name second, so "elseq" means different things with 2 and with 3
                // arguments.
                if (parsedIter.kind == ParsedIter.argKind.piFun)
                {
                    // funVal is a fresh value with no type set. Each function below fills in the
                    // type and the matching list before returning it, and every error path returns
                    // null instead.
                    PreProcValue funVal = new PreProcValue();

                    List<PreProcValue> arguments = new List<PreProcValue>();
                    // Arguments are evaluated left to right, and the first null stops the loop, so
                    // later arguments are not evaluated at all.
                    for (int ag = 0; ag < parsedIter.args.Count; ag++)
                    {
                        PreProcValue val = EvaluateIterator(parsedIter.args[ag]);
                        // A failed argument has already been reported by its own evaluation, so
                        // null is returned without another message.
                        if (val == null) return null;
                        arguments.Add(val);
                    }

                    // Dispatch is by argument count first, then by name inside each case. An
                    // unknown name reaches the message at the end of its case, which states the
                    // count it was looked up with.
                    switch (arguments.Count)
                    {
                        case 0:
                            // A call with no arguments always fails here, whatever its name.
                            ReadWrite.startWriting(" *** 0-parameter function does not exist ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;

                        case 1:
                            // $newel returns the elements of the set's baseValue that are not in
                            // the set, keeping the order of the base. For example, base {1,2,3,4}
                            // and set {2,4} give {1,3}. The argument must be a set whose baseValue
                            // was filled in, as $subset and $subsets do.
                            if (parsedIter.name == "newel")
                            {
                                // $newel needs a set; a sequence is refused even when it holds the
                                // same numbers.
                                if (arguments[0].type != preProcType.pptSet)
                                {
                                    ReadWrite.startWriting(" *** set argument expeted in $newel ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                funVal.type = preProcType.pptSet;
                                // Of the functions in this method, only $subsets and $subset fill
                                // baseValue, so a set made by $union is refused at this point.
                                if (arguments[0].baseValue == null)
                                {
                                    ReadWrite.startWriting(" *** parameter should come from $subsets or $subset in $newel ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The kind of the set, number or text, picks which base list is
                                // scanned.
                                if (arguments[0].numValues != null)
                                {
                                    funVal.numValues = new List<int>();
                                    // The scan follows the base list, so the result keeps the base
                                    // order, and a base value repeated outside the set appears as
                                    // often as it does in the base. Contains is a linear search,
                                    // so the work grows with the base size times the set size.
                                    for (int a = 0; a < arguments[0].baseValue.numValues.Count; a++)
                                        if (!arguments[0].numValues.Contains(arguments[0].baseValue.numValues[a]))
                                            funVal.numValues.Add(arguments[0].baseValue.numValues[a]);
                                }
                                else
                                {
                                    // A text set is compared against baseValue.textValues in the
                                    // same way, using string equality.
                                    funVal.textValues = new List<string>();
                                    for (int a = 0; a < arguments[0].baseValue.textValues.Count; a++)
                                        if (!arguments[0].textValues.Contains(arguments[0].baseValue.textValues[a]))
                                            funVal.textValues.Add(arguments[0].baseValue.textValues[a]);
                                }
                                // The result is a new set with no baseValue of its own, so $newel
                                // refuses it if applied again.
                                return funVal;
                            }
                            // $zeros lists the 1-based positions of '0' characters. For example,
                            // "0110" gives 1, 4.
                            if (parsedIter.name == "zeros")
                            {
                                // Only pptBits is accepted; a text value holding the same 0 and 1
                                // characters is refused.
                                if (arguments[0].type != preProcType.pptBits)
                                {
                                    ReadWrite.startWriting(" *** bitsequence argument expeted in $zeros ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The result is a numeric sequence rather than a set, and its
                                // positions are in ascending order. A string with no '0', such as
                                // "111", gives an empty sequence.
                                funVal.type = preProcType.pptSequence;
                                funVal.numValues = new List<int>();
                                for (int b = 0; b < arguments[0].textBitValue.Length; b++)
                                    if (arguments[0].textBitValue[b] == '0')
                                        funVal.numValues.Add(b + 1);
                                return funVal;
                            }
                            // $ones lists the 1-based positions of '1' characters. For example,
                            // "0110" gives 2, 3.
                            if (parsedIter.name == "ones")
                            {
                                if (arguments[0].type != preProcType.pptBits)
                                {
                                    ReadWrite.startWriting(" *** bitsequence argument expeted in $ones ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // Same scan as $zeros with the digit '1', so "000" gives an empty
                                // sequence.
                                funVal.type = preProcType.pptSequence;
                                funVal.numValues = new List<int>();
                                for (int b = 0; b < arguments[0].textBitValue.Length; b++)
                                    if (arguments[0].textBitValue[b] == '1')
                                        funVal.numValues.Add(b + 1);
                                return funVal;
                            }
                            // $number turns a number, a digit-only text or a numeric set into one
                            // integer.
                            if (parsedIter.name == "number")
                            {
                                // Three input kinds pass this check: a text, a number and a set. A
                                // sequence is refused even if it holds numbers.
                                if (arguments[0].type != preProcType.pptTextScalar && arguments[0].type != preProcType.pptNumScalar && arguments[0].type != preProcType.pptSet)
                                {
                                    ReadWrite.startWriting(" *** invalid argument in $number ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                funVal.type = preProcType.pptNumScalar;
                                // A numeric argument is passed through unchanged.
                                if (arguments[0].type == preProcType.pptNumScalar)
                                {
                                    funVal.numValue = arguments[0].numValue;
                                }
                                else if (arguments[0].type == preProcType.pptTextScalar || arguments[0].type == preProcType.pptBits)
                                {
                                    // Only the characters 0 to 9 are accepted. A sign or a space
                                    // makes the text fail with a message.
                                    bool onlyDig = arguments[0].textBitValue.Length > 0;
                                    // onlyDig starts as false for an empty text, so "" fails.
                                    // "12a" fails when its last character is checked.
                                    for (int ch = 0; ch < arguments[0].textBitValue.Length; ch++)
                                        if (arguments[0].textBitValue[ch] < '0' || arguments[0].textBitValue[ch] > '9') onlyDig = false;
                                    if (!onlyDig)
                                    {
                                        ReadWrite.startWriting(" *** text cannot be converted to $number ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    // The digits are parsed with Convert.ToInt32. Leading zeros
                                    // are accepted, so "007" gives 7. A digit string above
                                    // 2147483647 makes Convert.ToInt32 throw an OverflowException
                                    // instead of returning null.
                                    funVal.numValue = Convert.ToInt32(arguments[0].textBitValue);
                                }
                                else
                                {
                                    // Set elements are joined as decimal digits and then parsed.
                                    // For example, {1,23} gives "123", which becomes 123.
                                    string n = "";
                                    // Elements are joined in the set's stored order, so {23,1}
                                    // gives "231" and then 231, which differs from the result for
                                    // {1,23}.
                                    for (int a = 0; a < arguments[0].numValues.Count; a++)
                                        n = n + arguments[0].numValues[a].ToString();
                                    // An empty set gives an empty string, which is reported rather
                                    // than parsed.
                                    if (n == "")
                                    {
                                        ReadWrite.startWriting(" *** set cannot be converted to $number ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    // A joined string larger than Int32 allows, such as the one
                                    // from {99999,99999}, makes Convert.ToInt32 throw an
                                    // OverflowException.
                                    funVal.numValue = Convert.ToInt32(n);
                                }
                                return funVal;
                            }
                            // Reached when a one-argument call has a name other than newel, zeros,
                            // ones or number.
                            ReadWrite.startWriting(" *** no such function with 1 parameter ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;

                        case 2:
                            // $add and $mul take two numeric scalars and give a numeric scalar.
                            if (parsedIter.name == "add")
                            {
                                // $add checks each argument separately, so the message says
                                // whether the first or the second one was wrong.
                                if (arguments[0].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be numeric in $add ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $add ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                funVal.type = preProcType.pptNumScalar;
                                funVal.numValue = arguments[0].numValue + arguments[1].numValue;
                                return funVal;
                            }
                            if (parsedIter.name == "mul")
                            {
                                if (arguments[0].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be numeric in $mul ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $mul ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                funVal.type = preProcType.pptNumScalar;
                                funVal.numValue = arguments[0].numValue * arguments[1].numValue;
                                return funVal;
                            }
                            // The two-argument form of $elseq picks the 1-based element of a
                            // sequence. The result is a number or a text, following the sequence's
                            // kind.
                            if (parsedIter.name == "elseq")
                            {
                                // Only a plain sequence is accepted here. A tuple sequence must
                                // use the three-argument $elseq, and a set is refused.
                                if (arguments[0].type != preProcType.pptSequence && arguments[0].type != preProcType.pptSequence)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be sequence in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // A position of zero or below returns null without a message.
                                if (arguments[1].numValue <= 0) return null;
                                // The non-null list decides the result kind: numValues gives a
                                // number and textValues gives a text. Bit strings stored in a
                                // sequence come back as text, since they share textValues.
                                if (arguments[0].numValues != null)
                                {
                                    funVal.type = preProcType.pptNumScalar;
                                    // Positions above the element count are reported; for {7,8,9},
                                    // position 4 fails.
                                    if (arguments[1].numValue > arguments[0].numValues.Count)
                                    {
                                        ReadWrite.startWriting(" *** element number greater than sequence size in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    // Position 1 is index 0, so {7,8,9} with position 2 gives 8.
                                    funVal.numValue = arguments[0].numValues[arguments[1].numValue - 1];
                                }
                                else if (arguments[0].textValues != null)
                                {
                                    funVal.type = preProcType.pptTextScalar;
                                    if (arguments[1].numValue > arguments[0].textValues.Count)
                                    {
                                        ReadWrite.startWriting(" *** element number greater than sequence size in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    funVal.textBitValue = arguments[0].textValues[arguments[1].numValue - 1];
                                }
                                else
                                {
                                    // Reached by a sequence whose lists are both null, such as a
                                    // sequence written with no elements.
                                    ReadWrite.startWriting(" *** invalid first parameter in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                return funVal;
                            }
                            // $union accepts sets, numeric sequences or single numbers. A scalar
                            // counts as a one-element set.
                            if (parsedIter.name == "union")
                            {
                                // Each argument must be a set, a sequence or a number. A bit
                                // string or a text scalar is refused with a message naming which
                                // argument failed.
                                if (arguments[0].type != preProcType.pptSet && arguments[0].type != preProcType.pptSequence && arguments[0].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** invalid first parameter in $union ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptSet && arguments[1].type != preProcType.pptSequence && arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** invalid second parameter in $union ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // Text sequences are rejected because the result is always a
                                // numeric set.
                                if (arguments[0].type == preProcType.pptSequence && arguments[0].textValues != null)
                                {
                                    ReadWrite.startWriting(" *** first parameter cannot contain texts in $union ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type == preProcType.pptSequence && arguments[1].textValues != null)
                                {
                                    ReadWrite.startWriting(" *** first parameter cannot contain texts in $union ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The result is always a new numeric set, built without writing to
                                // either argument.
                                funVal.type = preProcType.pptSet;
                                funVal.numValues = new List<int>();
                                // A scalar is added straight to the list, while the elements of a
                                // set or sequence go through addValue. The sort and duplicate pass
                                // below then normalise all of them together.
                                if (arguments[0].type == preProcType.pptNumScalar)
                                    funVal.numValues.Add(arguments[0].numValue);
                                else
                                {
                                    foreach (int val in arguments[0].numValues)
                                        funVal.addValue(val);
                                }
                                if (arguments[1].type == preProcType.pptNumScalar)
                                    funVal.numValues.Add(arguments[1].numValue);
                                else
                                {
                                    foreach (int val in arguments[1].numValues)
                                        funVal.addValue(val);
                                }
                                // Sorting first lets duplicates be removed by comparing
                                // neighbours. For example, {3,1} and {2,3} give {1,2,3}.
                                funVal.numValues.Sort();
                                // Duplicates are removed in one pass over the sorted list. i only
                                // advances when neighbours differ, so a run such as 3,3,3
                                // collapses to a single 3.
                                int i = 1;
                                while (i < funVal.numValues.Count)
                                    if (funVal.numValues[i] == funVal.numValues[i - 1])
                                        funVal.numValues.RemoveAt(i);
                                    else i++;
                                // The result is sorted ascending with each value once. It has no
                                // baseValue, so $newel refuses it.
                                return funVal;
                            }
                            // $bits builds a bit string of the given length made entirely of the
                            // given digit. For example, 4 and 1 give "1111".
                            if (parsedIter.name == "bits")
                            {
                                // $bits checks types before ranges, so a text argument is reported
                                // as non-numeric before any range test.
                                if (arguments[0].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be numeric in $bits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $bits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The length must be at least 1, and the digit must be 0 or 1.
                                if (arguments[0].numValue <= 0)
                                {
                                    // A length of 0 is refused; for example, 0 and 1 fail here
                                    // instead of giving an empty bit string.
                                    ReadWrite.startWriting(" *** first parameter must be greater than 0 in $bits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].numValue != 0 && arguments[1].numValue != 1)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be 0 or 1 in $bits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                funVal.type = preProcType.pptBits;
                                // new string(char, count) repeats the digit count times, so 3 and
                                // 0 give "000".
                                if (arguments[1].numValue == 0) funVal.textBitValue = new string('0', arguments[0].numValue);
                                else funVal.textBitValue = new string('1', arguments[0].numValue);
                                return funVal;
                            }
                            // $bitpos gives the 1-based position of the first difference between
                            // two bit strings, comparing only up to the shorter length. It gives 0
                            // when there is no difference in that range. For example, "0110" and
                            // "0100" give 3.
                            if (parsedIter.name == "bitpos")
                            {
                                // Both arguments must be bit strings; a text holding 0 and 1
                                // characters is refused.
                                if (arguments[0].type != preProcType.pptBits)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be bitsequence in $bitpos ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptBits)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be bitsequence in $bitpos ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // len is the shorter length, so characters past the end of the
                                // shorter string are never compared. For example, "01" and "0110"
                                // give 0 because their first two characters agree.
                                int len = arguments[0].textBitValue.Length;
                                if (arguments[1].textBitValue.Length < len) len = arguments[1].textBitValue.Length;
                                funVal.type = preProcType.pptNumScalar;
                                funVal.numValue = 0;
                                // The first mismatch sets the result and stops the loop. The
                                // starting 0 cannot be confused with a found position, because
                                // found positions start at 1.
                                for (int in_bit = 0; in_bit < len; in_bit++)
                                    if (arguments[0].textBitValue[in_bit] != arguments[1].textBitValue[in_bit])
                                    {
                                        funVal.numValue = in_bit + 1;
                                        break;
                                    }
                                return funVal;
                            }
                            // $bitsmore gives every string that has exactly one more of the
                            // requested digit than the input. Each result flips one bit of the
                            // opposite value. For example, "0101" with 1 gives "1101" and "0111".
                            if (parsedIter.name == "bitsmore")
                            {
                                if (arguments[0].type != preProcType.pptBits)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be bitsequence in $bitsmore ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $bitsmore ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The digit must be 0 or 1; 2, for example, is refused with a
                                // message.
                                if (arguments[1].numValue != 0 && arguments[1].numValue != 1)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be 0 or 1 in $bitsmore ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The result is a sequence of bit strings in textValues. If there
                                // is no digit to flip, such as "1111" with 1, the sequence is
                                // empty.
                                funVal.type = preProcType.pptSequence;
                                funVal.textValues = new List<string>();
                                // For "0101" with 0, the '1' characters at positions 2 and 4 are
                                // flipped in turn, giving "0001" and then "0100".
                                if (arguments[1].numValue == 0)
                                {
                                    // Asking for more zeros flips each '1' in turn, and the
                                    // results follow the order of the flipped positions.
                                    for (int in_bit = 0; in_bit < arguments[0].textBitValue.Length; in_bit++)
                                        if (arguments[0].textBitValue[in_bit] == '1')
                                            funVal.textValues.Add(arguments[0].textBitValue.Substring(0, in_bit) + "0" + arguments[0].textBitValue.Substring(in_bit + 1));
                                }
                                else
                                {
                                    // Each splice keeps the string length: Substring(0, in_bit) is
                                    // the prefix, and Substring(in_bit + 1) is the rest after the
                                    // flipped character.
                                    for (int in_bit = 0; in_bit < arguments[0].textBitValue.Length; in_bit++)
                                        if (arguments[0].textBitValue[in_bit] == '0')
                                            funVal.textValues.Add(arguments[0].textBitValue.Substring(0, in_bit) + "1" + arguments[0].textBitValue.Substring(in_bit + 1));
                                }
                                return funVal;
                            }
                            // Reached for two-argument names other than add, mul, elseq, union,
                            // bits, bitpos and bitsmore.
                            ReadWrite.startWriting(" *** no such function with 2 parameters ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;

                        case 3:
                            // $subseq takes the elements from position "from" to position "to",
                            // both 1-based and inclusive. Both must be within the sequence. For
                            // example, {5,6,7,8} with 2 and 3 gives {6,7}. A "from" greater than
                            // "to" gives an empty sequence without a message.
                            if (parsedIter.name == "subseq")
                            {
                                // $subseq accepts only a plain sequence, numeric or text; a set is
                                // refused.
                                if (arguments[0].type != preProcType.pptSequence)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be sequence in $subseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $subseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[2].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** third parameter must be numeric in $subseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // Both positions are checked before the sequence kind, so 0 as
                                // either position is reported even for an empty sequence.
                                if (arguments[1].numValue <= 0 || arguments[2].numValue <= 0)
                                {
                                    ReadWrite.startWriting(" *** second and third parameter must be greater than 0 $subseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }

                                if (arguments[0].numValues != null)
                                {
                                    // Both positions must fit in the sequence: {5,6,7,8} with 2
                                    // and 5 fails, because 5 exceeds the four elements.
                                    if (arguments[1].numValue > arguments[0].numValues.Count || arguments[2].numValue > arguments[0].numValues.Count)
                                    {
                                        ReadWrite.startWriting(" *** second parameter cannot be graetr than sequence size in $subseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    funVal.type = preProcType.pptSequence;
                                    funVal.numValues = new List<int>();
                                    if (arguments[2].numValue >= arguments[1].numValue)
                                    {
                                        // ind runs from from - 1 to to - 1, turning the 1-based
                                        // inclusive positions into 0-based indexes; positions 2
                                        // and 3 read indexes 1 and 2.
                                        for (int ind = arguments[1].numValue - 1; ind < arguments[2].numValue; ind++)
                                            funVal.numValues.Add(arguments[0].numValues[ind]);
                                    }
                                }
                                else
                                {
                                    // A sequence without numValues is handled as text and checked
                                    // against textValues in the same way.
                                    if (arguments[1].numValue > arguments[0].textValues.Count || arguments[2].numValue > arguments[0].textValues.Count)
                                    {
                                        ReadWrite.startWriting(" *** second parameter cannot be graetr than sequence size in $subseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    funVal.type = preProcType.pptSequence;
                                    funVal.textValues = new List<string>();
                                    if (arguments[2].numValue >= arguments[1].numValue)
                                    {
                                        for (int ind = arguments[1].numValue - 1; ind < arguments[2].numValue; ind++)
                                            funVal.textValues.Add(arguments[0].textValues[ind]);
                                    }
                                }
                                // When from exceeds to, the list stays empty but the result is
                                // still typed pptSequence.
                                return funVal;
                            }
                            // The three-argument form of $elseq takes element "col" of tuple
                            // "row", both 1-based. For example, tuples (1,2),(3,4) with 2 and 1
                            // give 3.
                            if (parsedIter.name == "elseq")
                            {
                                // This form requires a tuple sequence; a plain sequence belongs to
                                // the two-argument form.
                                if (arguments[0].type != preProcType.pptTupleSequence)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be tuple sequence in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[2].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** third parameter must be numeric in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // Row and column are both 1-based, so 0 for either is refused.
                                if (arguments[1].numValue <= 0 || arguments[2].numValue <= 0)
                                {
                                    ReadWrite.startWriting(" *** second and third parameter must be greater than 0 in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // An empty tuple sequence is reported before the first tuple is
                                // used to pick the element kind.
                                if (arguments[0].listValues.Count == 0)
                                {
                                    ReadWrite.startWriting(" *** sequence cannot be empty in elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The row is checked against the number of tuples; with two
                                // tuples, row 3 fails.
                                if (arguments[1].numValue > arguments[0].listValues.Count)
                                {
                                    ReadWrite.startWriting(" *** second parameter cannot be greater than sequence size in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The first tuple decides whether a number or a text is returned.
                                if (arguments[0].listValues[0].numValues != null)
                                {
                                    // Tuples may have different lengths, so the column is checked
                                    // against the chosen row's own count. For (1,2),(3), row 2
                                    // column 2 fails, while row 1 column 2 gives 2.
                                    if (arguments[2].numValue > arguments[0].listValues[arguments[1].numValue - 1].numValues.Count)
                                    {
                                        ReadWrite.startWriting(" *** third parameter cannot be greater than tuple size in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    funVal.type = preProcType.pptNumScalar;
                                    funVal.numValue = arguments[0].listValues[arguments[1].numValue - 1].numValues[arguments[2].numValue - 1];
                                }
                                else
                                {
                                    // Text tuples are handled the same way through textValues, and
                                    // the result is a text scalar even when the tuple held bit
                                    // strings.
                                    if (arguments[2].numValue > arguments[0].listValues[arguments[1].numValue - 1].textValues.Count)
                                    {
                                        ReadWrite.startWriting(" *** third parameter cannot be greater than tuple size in $elseq ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                        return null;
                                    }
                                    funVal.type = preProcType.pptTextScalar;
                                    funVal.textBitValue = arguments[0].listValues[arguments[1].numValue - 1].textValues[arguments[2].numValue - 1];
                                }
                                return funVal;
                            }
                            // $subsets lists the non-empty subsets whose size lies between the
                            // second and third arguments, inclusive. The result is a set sequence.
                            if (parsedIter.name == "subsets")
                            {
                                // A set or a sequence is accepted as the source of elements.
                                if (arguments[0].type != preProcType.pptSet && arguments[0].type != preProcType.pptSequence)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be set or sequence in $subsets ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // Sorting and removing duplicates happens on a copy, so the
                                // argument keeps its order. The same value then cannot occur twice
                                // in a subset.
                                PreProcValue set = arguments[0].copyValue();
                                set.type = preProcType.pptSet;
                                set.numValues.Sort();
                                int i = 1;
                                while (i < set.numValues.Count)
                                    if (set.numValues[i] == set.numValues[i - 1])
                                        set.numValues.RemoveAt(i);
                                    else i++;

                                // The size bounds are checked only after the set has been
                                // prepared. A non-numeric bound stops with a message.
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $subsets ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[2].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** third parameter must be numeric in $subsets ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The result is a set sequence whose entries are sets, each one a
                                // subset picked by a bit mask below.
                                funVal.type = preProcType.pptSetSequence;
                                funVal.listValues = new List<PreProcValue>();

                                // allSets becomes 2^n - 1 by repeated doubling plus one. With 3
                                // elements it goes 1, 3, 7.
                                int allSets = 1;
                                // The loop runs n - 1 times for n elements. With no elements it
                                // never runs and allSets stays 1; mask 1 then counts size 0, so a
                                // minimum of 0 yields one empty subset.
                                for (int ind = 0; ind < set.numValues.Count - 1; ind++)
                                    allSets = allSets * 2 + 1;
                                // Every mask from 1 to allSets picks a subset. Bit k selects
                                // element k+1 of the sorted set, and mask 0, the empty set, is
                                // never produced. For example, with {2,5,9}, mask 5 (binary 101)
                                // has size 2 and picks {2,9}.
                                for (int ind = 1; ind <= allSets; ind++)
                                {
                                    // siz counts the mask bits among the low n positions, which is
                                    // the size of the subset the mask selects.
                                    int siz = 0;
                                    int bit = 1;
                                    for (int ind1 = 0; ind1 < set.numValues.Count; ind1++)
                                    {
                                        if ((bit & ind) != 0) siz++;
                                        bit *= 2;
                                    }
                                    // The bounds are inclusive. A minimum above the maximum, such
                                    // as 3 and 1, matches no mask and gives an empty set sequence
                                    // without a message.
                                    if (siz >= arguments[1].numValue && siz <= arguments[2].numValue)
                                    {
                                        PreProcValue val = new PreProcValue();
                                        val.type = preProcType.pptSet;
                                        // Each subset points back to the original argument, so
                                        // $newel can later form its complement.
                                        val.baseValue = arguments[0];
                                        val.numValues = new List<int>();
                                        bit = 1;
                                        for (int ind1 = 0; ind1 < arguments[0].numValues.Count; ind1++)
                                        {
                                            // Elements come from the sorted, de-duplicated copy,
                                            // so each subset lists its values in ascending order.
                                            if ((bit & ind) != 0) val.addValue(set.numValues[ind1]);
                                            bit *= 2;
                                        }
                                        // Subsets are added in increasing mask order. For {2,5,9}
                                        // with sizes 1 to 2 this gives {2}, {5}, {2,5}, {9},
                                        // {2,9}, {5,9}; mask 7 has size 3 and is left out.
                                        funVal.listValues.Add(val);
                                    }
                                }
                                return funVal;
                            }
                            // $subset keeps the elements whose 1-based positions run from the
                            // second argument to the third, and sets baseValue so $newel can be
                            // used on the result. Positions that fail the checks give an empty
                            // set, not a message.
                            if (parsedIter.name == "subset")
                            {
                                // $subset also accepts either a set or a sequence as its source.
                                if (arguments[0].type != preProcType.pptSet && arguments[0].type != preProcType.pptSequence)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be set or sequence in $subset ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                PreProcValue set = arguments[0].copyValue();
                                set.type = preProcType.pptSet;
                                set.numValues.Sort();
                                int i = 1;
                                while (i < set.numValues.Count)
                                    if (set.numValues[i] == set.numValues[i - 1])
                                        set.numValues.RemoveAt(i);
                                    else i++;
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $subset ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[2].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** third parameter must be numeric in $subset ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }

                                // A range that fails the checks leaves an empty set, not a
                                // message.
                                funVal.type = preProcType.pptSet;
                                funVal.numValues = new List<int>();
                                // The loop skips positions below 1 or above the element count, and
                                // the positions index the argument's own list in its original
                                // order. For {5,6,7,8}, 0 and 2 give {5,6}, and 3 and 9 give
                                // {7,8}. The entry test only refuses a start past the end, an end
                                // below 1, or a start after the end.
                                if (arguments[1].numValue <= arguments[0].numValues.Count && arguments[2].numValue > 0 && arguments[1].numValue <= arguments[2].numValue)
                                {
                                    for (int ind = arguments[1].numValue; ind <= arguments[2].numValue; ind++)
                                        if (ind > 0 && ind <= arguments[0].numValues.Count)
                                            funVal.addValue(arguments[0].numValues[ind - 1]);
                                }
                                // baseValue is set to the original argument, so $newel on the
                                // result returns the argument's other elements in their original
                                // order.
                                funVal.baseValue = arguments[0];
                                return funVal;
                            }
                            ReadWrite.startWriting(" *** no such function with 3 parameters ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;

                        case 4:
                            // $nbits(n, flag, min, max) lists bit strings of length n. With flag
                            // 0, the count of '1' characters lies in min..max. With flag 1, the
                            // count of '0' characters lies in that range.
                            if (parsedIter.name == "nbits")
                            {
                                // $nbits checks that the first three arguments are numeric and
                                // that the flag is 0 or 1 before any range test.
                                if (arguments[0].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** first parameter must be numeric in $nbits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be numeric in $nbits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[1].numValue != 0 && arguments[1].numValue != 1)
                                {
                                    ReadWrite.startWriting(" *** second parameter must be 0 or 1 in $nbits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                if (arguments[2].type != preProcType.pptNumScalar)
                                {
                                    ReadWrite.startWriting(" *** third parameter must be numeric in $nbits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // max must lie between 0 and n.
                                if (arguments[3].numValue < 0 || arguments[3].numValue > arguments[0].numValue)
                                {
                                    ReadWrite.startWriting(" *** fourth parameter must be >0 and cannot be grater than first in $nbits ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                                    return null;
                                }
                                // The result is a sequence of bit strings held in textValues.
                                funVal.type = preProcType.pptSequence;
                                funVal.textValues = new List<string>();
                                // A min above max, or a min outside 0..n, gives an empty sequence
                                // without a message.
                                if (arguments[3].numValue < arguments[2].numValue) return funVal;
                                // A minimum outside 0 to n also returns the empty sequence without
                                // a message.
                                if (arguments[2].numValue < 0 || arguments[2].numValue > arguments[0].numValue)
                                    return funVal;
                                // This is the same 2^n - 1 count as in $subsets. Here mask 0 is
                                // included, so the all-zero (or all-one) string can appear.
                                int allSets = 1;
                                for (int ind = 0; ind < arguments[0].numValue - 1; ind++)
                                    allSets = allSets * 2 + 1;
                                // Unlike in $subsets, the mask starts at 0, so for n=3 all eight
                                // masks from 0 to 7 are tried.
                                for (int ind = 0; ind <= allSets; ind++)
                                {
                                    int siz = 0;
                                    int bit = 1;
                                    // siz counts the set bits of the mask, which is the number of
                                    // selected positions.
                                    for (int ind1 = 0; ind1 < arguments[0].numValue; ind1++)
                                    {
                                        if ((bit & ind) != 0) siz++;
                                        bit *= 2;
                                    }
                                    // Only the mask's bit count is tested. With flag 0 the range
                                    // therefore bounds the number of '1' characters, and the
                                    // inversion below makes the same masks bound the '0' count
                                    // with flag 1. For n=3 with min and max 1, flag 0 gives "100",
                                    // "010" and "001" from masks 1, 2 and 4.
                                    if (siz >= arguments[2].numValue && siz <= arguments[3].numValue)
                                    {
                                        // str is built one character per position, lowest mask bit
                                        // first, so it always has exactly n characters.
                                        string str = "";
                                        bit = 1;
                                        for (int ind1 = 0; ind1 < arguments[0].numValue; ind1++)
                                        {
                                            // The first character comes from the lowest bit of the
                                            // mask. Flag 1 inverts every character. For example,
                                            // with n=3 and mask 6 (binary 110), the string is
                                            // "011", or "100" with flag 1.
                                            if (((bit & ind) != 0) ^ (arguments[1].numValue == 1)) str = str + '1';
                                            else str = str + '0';
                                            bit *= 2;
                                        }
                                        // Results come out in mask order, from 0 up to allSets.
                                        funVal.addValue(str);
                                    }
                                }

                                // With flag 1, the example above gives "011", "101" and "110": the
                                // same masks with every character inverted.
                                return funVal;
                            }

                            // Reached for four-argument names other than nbits.
                            ReadWrite.startWriting(" *** no such function with 4 parameters ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;

                        default:
                            // Any call with five or more evaluated arguments ends here, whatever
                            // its name.
                            ReadWrite.startWriting(" *** no function with 5 or more parameters ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                            return null;
                    }
                }

                // Any other kind, including a bare range or set reaching this point, is reported
                // as invalid.
                ReadWrite.startWriting(" *** invalid function in iterator ", ReadWrite.lastSymbolStart - ReadWrite.spacesBefore);
                return null;
            }
        }
    }
}
