/*
 * Runs the preprocessor's nested iteration over a list of iterators, working like an odometer in
 * which the last iterator in iterList turns fastest and the first turns slowest. StartIteration
 * evaluates each iterator's expression in list order and selects element 0. NotEmpty reports
 * whether any index has passed its maximum. NextIteration advances the rightmost index that still
 * has room, resets the indexes after it to zero and re-evaluates those iterators. StartIteration
 * must run before the other two, since it sets every maxIter and currentIter they compare;
 * ParsedIter holds the expression each iterator evaluates.
 */
using System.Collections.Generic;
using DecisionDiagrams;
using Shapp;
using Microsoft.Win32;
using System.Windows.Forms;
using PdfFileWriter;



namespace DedAn
{
    internal static partial class ReadWrite
    {
        /**iterator for preprocessor*/
        private partial class Iterators
        {
            /// <summary>
            /// Ordered outermost first: index 0 changes slowest and the last entry fastest, because
            /// NextIteration advances from the end.
            /// </summary>
            public List<Iterator> iterList;

            /**start an iteration*/
            public void StartIteration()
            {
                int c;
                // The first pass resets every maxIter to -1. Any iterator the second pass never
                // reaches, because it stops early, therefore reads as exhausted to NotEmpty.
                for (c = 0; c < this.iterList.Count; c++)
                {
                    this.iterList[c].currentIter = 0;
                    this.iterList[c].maxIter = -1;

                }
                // The second pass evaluates each expression in order. variable.value receives the
                // whole evaluated collection, while the iterator's own value receives its element
                // at index 0.
                for (c = 0; c < this.iterList.Count; c++)
                {
                    this.iterList[c].currentIter = 0;
                    this.iterList[c].variable.value = EvaluateIterator(this.iterList[c].parsedIter.args[0]);
                    if (this.iterList[c].variable.value == null) /*variables not defined*/
                    {
                        // When evaluation yields null the pass stops. This iterator's maxIter is
                        // still -1 from the reset, so currentIter 0 exceeds it and NotEmpty
                        // returns false.
                        int cc;
                        for (cc = c + 1; cc < this.iterList.Count; cc++)
                            this.iterList[c].currentIter = this.iterList[c].maxIter + 1;
                        return;
                    }
                    // Scalars and bit values are iterated once: maxIter 0 gives exactly one pass,
                    // with a copy of the value as the element.
                    if ((this.iterList[c].variable.value.type == preProcType.pptNumScalar) || (this.iterList[c].variable.value.type == preProcType.pptTextScalar) || (this.iterList[c].variable.value.type == preProcType.pptBits))
                    {
                        this.iterList[c].maxIter = 0;
                        this.iterList[c].value = this.iterList[c].variable.value.copyValue();
                    }
                    else
                    {
                        if ((this.iterList[c].variable.value.type == preProcType.pptSequence) || (this.iterList[c].variable.value.type == preProcType.pptSet))
                        {
                            // A sequence or set holds either numbers or texts; a non-null
                            // numValues selects the numeric list, otherwise textValues is read.
                            if (this.iterList[c].variable.value.numValues != null)
                            {
                                // Example: three numbers give maxIter 2 and value numValues[0]. An
                                // empty list gives maxIter -1 and a placeholder value, and setting
                                // c to Count skips the rest, so later iterators also stay at -1.
                                this.iterList[c].maxIter = this.iterList[c].variable.value.numValues.Count - 1;
                                if (this.iterList[c].maxIter >= 0)
                                    this.iterList[c].value = new PreProcValue(this.iterList[c].variable.value.numValues[0]);
                                else
                                {
                                    this.iterList[c].value = new PreProcValue(0);
                                    c = this.iterList.Count; /**end all enclosing loops*/
                                }
                            }
                            else
                            {
                                this.iterList[c].maxIter = this.iterList[c].variable.value.textValues.Count - 1;
                                if (this.iterList[c].maxIter >= 0)
                                    this.iterList[c].value = new PreProcValue(this.iterList[c].variable.value.textValues[0]);
                                else
                                {
                                    this.iterList[c].value = new PreProcValue("");
                                    c = this.iterList.Count; /**end all enclosing loops*/
                                }
                            }
                        }
                        else
                        {
                            // A sequence of sets or tuples steps through inner collections. An
                            // element with numbers becomes a pptSet for a set sequence (taking its
                            // baseValue too) or a pptSequence for a tuple sequence. An element
                            // with texts is typed pptSequence in both cases.
                            if ((this.iterList[c].variable.value.type == preProcType.pptSetSequence) || (this.iterList[c].variable.value.type == preProcType.pptTupleSequence))
                            {
                                this.iterList[c].maxIter = this.iterList[c].variable.value.listValues.Count - 1;
                                // value is created before the emptiness check, so it is not left
                                // null even when the list has no elements.
                                this.iterList[c].value = new PreProcValue();
                                if (this.iterList[c].maxIter >= 0)
                                {
                                    if (this.iterList[c].variable.value.type == preProcType.pptSetSequence)
                                        this.iterList[c].value.baseValue = this.iterList[c].variable.value.listValues[0].baseValue;
                                    if (this.iterList[c].variable.value.listValues[0].numValues != null)
                                    {
                                        if (this.iterList[c].variable.value.type == preProcType.pptSetSequence)
                                            this.iterList[c].value.type = preProcType.pptSet;
                                        else
                                            this.iterList[c].value.type = preProcType.pptSequence;
                                        this.iterList[c].value.numValues = this.iterList[c].variable.value.listValues[0].numValues;
                                    }
                                    else
                                    {
                                        this.iterList[c].value.type = preProcType.pptSequence;
                                        this.iterList[c].value.textValues = this.iterList[c].variable.value.listValues[0].textValues;
                                    }
                                }
                                else
                                    c = this.iterList.Count; /**end all enclosing loops*/
                            }
                        }
                    }
                }
            }


            /**returns true if iteration not ended*/
            public bool NotEmpty()
            {
                int c;
                // Iteration has ended as soon as any single index is past its maximum, for example
                // currentIter 0 against maxIter -1 after an empty collection.
                for (c = 0; c < this.iterList.Count; c++)
                {
                    if (this.iterList[c].currentIter > this.iterList[c].maxIter)
                        return false;
                }
                return true;
            }

            /**increment iteration*/
            public void NextIteration()
            {
                /**increment indexes*/
                int c, cc;
                // Scans from the last iterator backwards, incrementing each index in turn until
                // one stays within its maxIter. Example with maxIter 1 and 2: from (0,2) the inner
                // index becomes 3 and fails, then the outer becomes 1 and succeeds, and the inner
                // is reset, giving (1,0). If the scan runs past index 0, every index including the
                // first has been pushed beyond its maximum, so NotEmpty returns false.
                for (c = this.iterList.Count - 1; c >= 0; c--)
                {
                    this.iterList[c].currentIter = this.iterList[c].currentIter + 1;
                    if (this.iterList[c].currentIter <= this.iterList[c].maxIter)
                    {
                        // Later iterators restart from 0 only when an earlier index actually
                        // advances.
                        for (cc = c + 1; cc < this.iterList.Count; cc++)
                            this.iterList[cc].currentIter = 0;
                        // The advanced iterator c and every later one are re-evaluated. Each gets
                        // a fresh maxIter from its current collection and the element at its own
                        // currentIter.
                        for (cc = c; cc < this.iterList.Count; cc++)
                        {
                            this.iterList[cc].variable.value = EvaluateIterator(this.iterList[cc].parsedIter.args[0]);
                            // A null result has been noted; it ends the whole iteration.
                            if (this.iterList[cc].variable.value == null)
                            {
                                // Pushing the outermost index past its maximum makes NotEmpty
                                // false whatever the other iterators hold.
                                this.iterList[0].currentIter = this.iterList[0].maxIter + 1;
                                return;
                            }
                            if ((this.iterList[cc].variable.value.type == preProcType.pptNumScalar) || (this.iterList[cc].variable.value.type == preProcType.pptTextScalar) || (this.iterList[cc].variable.value.type == preProcType.pptBits))
                            {
                                // As in StartIteration, a scalar allows a single pass; for
                                // iterator c itself, whose index is already at least 1, that makes
                                // NotEmpty false.
                                this.iterList[cc].maxIter = 0;
                                this.iterList[cc].value = this.iterList[cc].variable.value.copyValue();
                            }
                            else
                            {
                                if ((this.iterList[cc].variable.value.type == preProcType.pptSequence) || (this.iterList[cc].variable.value.type == preProcType.pptSet))
                                {
                                    if (this.iterList[cc].variable.value.numValues != null)
                                    {
                                        // An empty collection sets maxIter -1. Because every
                                        // currentIter here is at least 0, NotEmpty then returns
                                        // false.
                                        if (this.iterList[cc].variable.value.numValues.Count == 0)
                                        {
                                            this.iterList[cc].maxIter = -1;
                                            this.iterList[cc].value = new PreProcValue(0);
                                            c -= 1;
                                        }
                                        else
                                        {
                                            this.iterList[cc].maxIter = this.iterList[cc].variable.value.numValues.Count - 1;
                                            // Unlike StartIteration, the element is read at
                                            // currentIter: 0 for reset iterators, and the newly
                                            // advanced index for iterator c.
                                            this.iterList[cc].value = new PreProcValue(this.iterList[cc].variable.value.numValues[this.iterList[cc].currentIter]);
                                        }
                                    }
                                    else
                                    {
                                        // The text branch follows the same rules as the numeric
                                        // one, with an empty string as the placeholder.
                                        if (this.iterList[cc].variable.value.textValues.Count == 0)
                                        {
                                            this.iterList[cc].maxIter = -1;
                                            this.iterList[cc].value = new PreProcValue("");
                                            c -= 1;
                                        }
                                        else
                                        {
                                            this.iterList[cc].maxIter = this.iterList[cc].variable.value.textValues.Count - 1;
                                            this.iterList[cc].value = new PreProcValue(this.iterList[cc].variable.value.textValues[this.iterList[cc].currentIter]);
                                        }
                                    }
                                }
                                else
                                {
                                    if ((this.iterList[cc].variable.value.type == preProcType.pptSetSequence) || (this.iterList[cc].variable.value.type == preProcType.pptTupleSequence))
                                    {
                                        // For a loop whose index was reset to 0, an empty list
                                        // leaves maxIter -1 and no element is read.
                                        this.iterList[cc].maxIter = this.iterList[cc].variable.value.listValues.Count - 1;
                                        this.iterList[cc].value = new PreProcValue();
                                        if (this.iterList[cc].maxIter < 0)
                                            continue;
                                        // The inner collection is taken at currentIter, typed as
                                        // in StartIteration: pptSet or pptSequence for numbers,
                                        // pptSequence for texts.
                                        if (this.iterList[cc].variable.value.type == preProcType.pptSetSequence)
                                            this.iterList[cc].value.baseValue = this.iterList[cc].variable.value.listValues[this.iterList[cc].currentIter].baseValue;
                                        if (this.iterList[cc].variable.value.listValues[this.iterList[cc].currentIter].numValues != null)
                                        {
                                            if (this.iterList[cc].variable.value.type == preProcType.pptSetSequence)
                                                this.iterList[cc].value.type = preProcType.pptSet;
                                            else
                                                this.iterList[cc].value.type = preProcType.pptSequence;
                                            this.iterList[cc].value.numValues = this.iterList[cc].variable.value.listValues[this.iterList[cc].currentIter].numValues;
                                        }
                                        else
                                        {
                                            this.iterList[cc].value.type = preProcType.pptSequence;
                                            this.iterList[cc].value.textValues = this.iterList[cc].variable.value.listValues[this.iterList[cc].currentIter].textValues;
                                        }
                                    }
                                }
                            }
                        }
                        // Only one index advances per call, so the method returns after the first
                        // successful increment and its re-evaluation.
                        return;
                    }
                }
            }


            /// <summary>
            /// One loop level. variable receives the evaluated collection and value the current
            /// element, while currentIter and maxIter bound the position, with maxIter -1 meaning
            /// no elements.
            /// </summary>
            public class Iterator
            {
                public preProcVars.preProcVar variable;
                public int level;
                public ParsedIter parsedIter;
                public int maxIter;
                public int currentIter;
                public PreProcValue value;

                /// <summary>
                /// Both counters start at -1; StartIteration overwrites them before any comparison
                /// is made.
                /// </summary>
                public Iterator(int level)
                {
                    this.level = level;
                    this.variable = null;
                    this.maxIter = -1;
                    this.currentIter = -1;
                    this.value = null;
                }
            }

        }

        /// <summary>
        /// Node of a parsed iterator expression, with args holding its child nodes. Iterators
        /// passes args[0] of each iterator's node to EvaluateIterator as the collection to step
        /// through.
        /// </summary>
        private class ParsedIter
        {
            public argKind kind;
            public string name;
            public preProcVars.preProcVar usedVar;
            public Iterators.Iterator usedIter;
            public PreProcValue value;
            public List<ParsedIter> args;

            public ParsedIter(argKind kind, string name)
            {
                this.kind = kind;
                this.name = name;
                this.usedVar = null;
                this.usedIter = null;
                this.value = null;
                // args stays null until children are assigned, so args[0] can be read only after
                // that.
                this.args = null;
            }

            public enum argKind
            {
                piVar,
                piFun,
                piConst,
                piRange,
                piSequence,
                piTupleSequence,
                piSet,
                piSetSequence
            }
        }


        /// <summary>
        /// Symbol kinds: the block up to STchannels is marked as keywords, and the rest cover
        /// identifiers, numbers, punctuation, text, parameters and an error symbol.
        /// </summary>
        public enum SymbolType
        {
            /**keywords*/
            STsystem,
            STserver,
            STagent,
            STservers,
            STagents,
            STstates,
            STservices,
            STactions,
            STinit,
            STclk,
            STbounds,
            STchannels,
            /**others*/
            STident,
            STnumber,
            STbraceOpen,
            STbraceClose,
            STparOpen,
            STparClose,
            STangleOpen,
            STangleClose,
            STbrackOpen,
            STbrackClose,
            STpoint,
            STrange,
            STsemicolon,
            STcolon,
            STminus,
            STplus,
            STequals,
            STcompare,
            STcomma,
            STpercent,
            SThash,
            STsend,
            STrec,
            STbar,
            STamp,
            STdollar,
            STat,
            STtext,
            STundersc,
            STparams,
            STerror
        }


        enum preProcActivity
        {
            ppOnlyDefine,
            ppOnlyReference,
            ppAny
        }


        enum preProcPhase
        {
            phaseGlobal,
            phaseServAg,
            phaseActions
        }


        /// <summary>
        /// In StartIteration, pptNumScalar, pptTextScalar and pptBits give a single pass.
        /// pptSequence and pptSet step through numbers or texts, while pptSetSequence and
        /// pptTupleSequence step through inner collections. Any other type, such as pptNoType,
        /// matches no branch and keeps maxIter -1, which ends the iteration.
        /// </summary>
        public enum preProcType
        {
            pptNoType,
            pptTextScalar,
            pptNumScalar,
            pptSequence,
            pptTupleSequence,
            pptSet,
            pptSetSequence,
            pptBits
        }
    }
}
