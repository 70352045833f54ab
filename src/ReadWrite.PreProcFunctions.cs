/*
 * Evaluates preprocessor functions written as $name(arguments) and expands @variable definitions
 * and references into the text being written. DefineOrReference is the entry point: it reads the
 * current symbol, calls stopWriting to cut the directive out of the output, and then calls
 * startWriting with the text that replaces it. For '$' it calls evaluateFunction, which reads the
 * arguments through GetValue and dispatches first on the argument count and then on the name. All
 * methods share the reader state (symbol, lastSymbolStart, spacesBefore, symbolsInLine) with
 * getSymbol, and they share ppVarList and iterators with the rest of the class. The two Clear
 * methods remove local-scope and line-scope variables from ppVarList, and DefineOrReference
 * assigns those scopes according to the phase.
 */
using Microsoft.Win32;
using DecisionDiagrams;
using Shapp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DedAn
{
    static partial class ReadWrite
    {
        /// <summary>
        /// Parses a parenthesised, comma-separated argument list after a $name and dispatches on
        /// argument count, then on name. Returns null after writing an inline error, or a value;
        /// some functions return a value of type pptNoType instead of an error.
        /// </summary>
        public static PreProcValue evaluateFunction(Model_S model_S, preProcVars list, string name)
        {
            // The caller leaves the function name as the current symbol, so this call reads the
            // next one, which must be the opening parenthesis.
            getSymbol(model_S);
            // The result object is filled in only by the branch that succeeds. Each error path
            // returns null and drops it.
            PreProcValue value = new PreProcValue();
            if (symbol.kind != SymbolType.STparOpen)
            {
                startWriting(" *** opening parethesis expected ", lastSymbolStart - spacesBefore);
                return null;
            }
            // This moves past '('. The loop then sees either ')' for an empty list, which becomes
            // the zero-argument case, or the first symbol of the first argument.
            getSymbol(model_S);
            List<PreProcValue> backgroundValues = new List<PreProcValue>();
            // Each pass reads one argument and then expects ',' or ')'. GetValue has to leave the
            // symbol right after the argument it parsed for this check to work. A comma followed
            // directly by ')' ends the loop like a plain ')'.
            while (symbol.kind != SymbolType.STparClose)
            {
                // Arguments are evaluated in order with the same variable list, so an argument can
                // itself be a variable reference or a nested function call.
                PreProcValue preProcValue = GetValue(model_S, list);
                // Nothing is written here on this path, so any message comes from GetValue or from
                // a nested evaluateFunction call.
                if (preProcValue == null || preProcValue.type == preProcType.pptNoType)
                    return null;
                if (symbol.kind != SymbolType.STparClose && symbol.kind != SymbolType.STcomma)
                {
                    startWriting(" *** unexpected symbol ", lastSymbolStart - spacesBefore);
                    return null;
                }
                if (symbol.kind == SymbolType.STcomma)
                    getSymbol(model_S);
                // The value is stored only after the separator check succeeds, so
                // backgroundValues[0..3] match the written argument order exactly.
                backgroundValues.Add(preProcValue);
            }
            // After the loop the current symbol is still ')'. This method never consumes it, so
            // the caller has to advance past it. Dispatch is on the count first, so the same name
            // can mean different functions, as $elseq does with two and three arguments.
            switch (backgroundValues.Count)
            {
                case 0:
                    // A call with an empty argument list, such as $f(), always ends here whatever
                    // its name.
                    startWriting(" *** no function reeines 0 parameters ", lastSymbolStart - spacesBefore);
                    return null;
                case 1:
                    // Names are compared exactly and case-sensitively against the identifier text
                    // without the '$'.
                    if (name == "newel")
                    {
                        if (backgroundValues[0].type != preProcType.pptSet)
                        {
                            startWriting(" *** parameter should be set in $newel ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        value.type = preProcType.pptSet;
                        // The argument must come with the collection it was drawn from. In this
                        // file only $subsets and $subset set baseValue.
                        if (backgroundValues[0].baseValue == null)
                        {
                            startWriting(" *** parameter should come from $subsets or $subset in $newel ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // Whether the argument holds numValues decides between the numeric and the
                        // text complement. For example, a subset {2} whose baseValue is {1,2,3}
                        // yields 1,3, in the order of the baseValue.
                        if (backgroundValues[0].numValues != null)
                        {
                            value.numValues = new List<int>();
                            // $newel gives the elements of the argument's baseValue that the
                            // argument does not contain, i.e. the complement within the set it
                            // came from, such as a subset made by $subsets or $subset. The
                            // argument needs a baseValue with the same kind of list, numbers or
                            // text.
                            for (int i = 0; i < backgroundValues[0].baseValue.numValues.Count; i++)
                                if (!backgroundValues[0].numValues.Contains(backgroundValues[0].baseValue.numValues[i]))
                                    value.numValues.Add(backgroundValues[0].baseValue.numValues[i]);
                        }
                        else
                        {
                            // This path reads the argument's textValues and the baseValue's
                            // textValues, so both lists must be present when numValues is null.
                            value.textValues = new List<string>();
                            for (int i = 0; i < backgroundValues[0].baseValue.textValues.Count; i++)
                                if (!backgroundValues[0].textValues.Contains(backgroundValues[0].baseValue.textValues[i]))
                                    value.textValues.Add(backgroundValues[0].baseValue.textValues[i]);
                        }
                        return value;
                    }
                    else if (name == "zeros")
                    {
                        // $zeros takes a single bit value, such as one produced by $bits or
                        // $nbits, and returns where its zeros are.
                        if (backgroundValues[0].type != preProcType.pptBits)
                        {
                            startWriting(" *** parameter should be bitsequence in $zeros ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // Any character other than '0' is skipped, so an empty bit string or one
                        // with no zeros gives an empty sequence, not an error.
                        value.type = preProcType.pptSequence;
                        value.numValues = new List<int>();
                        // Positions are 1-based: "0110" gives the sequence 1,4 here and 2,3 from
                        // $ones.
                        for (int i = 0; i < backgroundValues[0].textBitValue.Length; i++)
                            if (backgroundValues[0].textBitValue[i] == '0')
                                value.numValues.Add(i + 1);
                        return value;
                    }
                    else if (name == "ones")
                    {
                        // $ones mirrors $zeros and collects the 1-based positions of the '1'
                        // characters.
                        if (backgroundValues[0].type != preProcType.pptBits)
                        {
                            startWriting(" *** parameter should be bitsequence in $ones ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        value.type = preProcType.pptSequence;
                        value.numValues = new List<int>();
                        for (int i = 0; i < backgroundValues[0].textBitValue.Length; i++)
                            if (backgroundValues[0].textBitValue[i] == '1')
                                value.numValues.Add(i + 1);
                        return value;
                    }
                    else if (name == "number")
                    {
                        // A text scalar, a numeric scalar or a set is accepted. A set is converted
                        // by joining its elements, as shown further down.
                        if (backgroundValues[0].type != preProcType.pptTextScalar && backgroundValues[0].type != preProcType.pptNumScalar &&
                            backgroundValues[0].type != preProcType.pptSet)
                        {
                            startWriting(" *** parameter should be scalar of set in $number ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // All three accepted inputs produce a numeric scalar, so the type is set
                        // once before the branches.
                        value.type = preProcType.pptNumScalar;
                        if (backgroundValues[0].type == preProcType.pptNumScalar)
                        {
                            // A number passes through unchanged.
                            value.numValue = backgroundValues[0].numValue;
                            return value;
                        }
                        else if (backgroundValues[0].type == preProcType.pptTextScalar || backgroundValues[0].type == preProcType.pptBits)
                        {
                            // The string must be non-empty and made only of the ASCII digits 0 to
                            // 9, so "42" converts while "-5", " 7" and "" are reported. A leading
                            // zero is kept through the check, so "007" becomes 7.
                            bool isNumber = backgroundValues[0].textBitValue.Length > 0;
                            for (int i = 0; i < backgroundValues[0].textBitValue.Length; i++)
                                if (backgroundValues[0].textBitValue[i] < '0' || backgroundValues[0].textBitValue[i] > '9')
                                    isNumber = false;
                            if (!isNumber)
                            {
                                startWriting(" *** parameter cannot be converted to $number ", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            // Convert.ToInt32 throws on digit strings beyond the int range.
                            value.numValue = Convert.ToInt32(backgroundValues[0].textBitValue);
                            return value;
                        }
                        else
                        {
                            // The elements are joined as decimal digits, so {1,23} becomes 123. An
                            // empty set gives "", which is reported as an error.
                            string z = "";
                            // Elements are added to z in their stored order using int.ToString.
                            for (int i = 0; i < backgroundValues[0].numValues.Count; i++)
                                z += backgroundValues[0].numValues[i].ToString();
                            if (z == "")
                            {
                                startWriting(" *** parameter cannot be converted to $number ", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            value.numValue = Convert.ToInt32(z);
                            return value;
                        }
                    }
                    // Reached for any one-argument call whose name is not newel, zeros, ones or
                    // number.
                    startWriting(" *** invalid 1-parameter function ", lastSymbolStart - spacesBefore);
                    return null;
                case 2:
                    // $add and $mul each require two numeric scalars and return one numeric
                    // scalar.
                    if (name == "add")
                    {
                        if (backgroundValues[0].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** first parameter should be numeric in $add ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter should be numeric in $add ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        value.type = preProcType.pptNumScalar;
                        // For example, $add(2,3) gives 5.
                        value.numValue = backgroundValues[0].numValue + backgroundValues[1].numValue;
                        return value;
                    }
                    else if (name == "mul")
                    {
                        if (backgroundValues[0].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** first parameter should be numeric in $mul ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter should be numeric in $mul ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        value.type = preProcType.pptNumScalar;
                        // For example, $mul(4,5) gives 20.
                        value.numValue = backgroundValues[0].numValue * backgroundValues[1].numValue;
                        return value;
                    }
                    else if (name == "elseq")
                    {
                        // The two-argument $elseq picks one element from a sequence or set by its
                        // position.
                        if (backgroundValues[0].type != preProcType.pptSequence && backgroundValues[0].type != preProcType.pptSet)
                        {
                            startWriting(" *** first parameter should be sequence or set in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The index is checked for type here, but its range is checked only after
                        // the numeric or text branch is chosen, because the limit is the count of
                        // that branch's list.
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter should be numeric in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // A non-positive index gives pptNoType instead of an error, which the
                        // caller then treats as a failure.
                        if (backgroundValues[1].numValue <= 0)
                        {
                            value.type = preProcType.pptNoType;
                            return value;
                        }
                        // The element kind decides the result type: numeric lists give a numeric
                        // scalar and text lists give a text scalar.
                        if (backgroundValues[0].numValues != null)
                        {
                            value.type = preProcType.pptNumScalar;
                            // An index above the count is an error. For a three-element list,
                            // index 4 is reported, while indexes 1 to 3 succeed.
                            if (backgroundValues[1].numValue > backgroundValues[0].numValues.Count)
                            {
                                startWriting(" *** second parameter should not exceed sequence or set size in $elseq", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            // The index is 1-based: elseq(S,1) is the first element.
                            value.numValue = backgroundValues[0].numValues[backgroundValues[1].numValue - 1];
                        }
                        else if (backgroundValues[0].textValues != null)
                        {
                            value.type = preProcType.pptTextScalar;
                            if (backgroundValues[1].numValue > backgroundValues[0].textValues.Count)
                            {
                                startWriting(" *** second parameter should not exceed sequence or set size in $elseq ", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            // The text element is stored in textBitValue, where text scalars keep
                            // their content.
                            value.textBitValue = backgroundValues[0].textValues[backgroundValues[1].numValue - 1];
                        }
                        else
                        {
                            // Reached when the first argument has neither a numeric nor a text
                            // list.
                            startWriting(" *** parameter should be sequence in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        return value;
                    }
                    else if (name == "union")
                    {
                        // Each side of $union may be a set, a sequence or a single number, so
                        // $union(S,5) adds one element to S.
                        if (backgroundValues[0].type != preProcType.pptSet && backgroundValues[0].type != preProcType.pptSequence &&
                            backgroundValues[0].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** first parameter should be sequence, set or numeric in $union ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptSet && backgroundValues[1].type != preProcType.pptSequence &&
                            backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter should be sequence, set or numeric in $union ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // Only numeric sequences are allowed, because the merge below reads
                        // numValues.
                        if (backgroundValues[0].type == preProcType.pptSequence && backgroundValues[0].textValues != null)
                        {
                            startWriting(" *** first parameter as sequence must contain elements in $union ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type == preProcType.pptSequence && backgroundValues[1].textValues != null)
                        {
                            startWriting(" *** second parameter as sequence must contain elements in $union ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The result is always a numeric set, even when both inputs are sequences.
                        value.type = preProcType.pptSet;
                        value.numValues = new List<int>();
                        // A scalar is added directly, while list elements go through addValue.
                        // Sorting and removing adjacent duplicates afterwards turns the result
                        // into a sorted set with no repeats.
                        if (backgroundValues[0].type == preProcType.pptNumScalar)
                            value.numValues.Add(backgroundValues[0].numValue);
                        else
                        {
                            for (int i = 0; i < backgroundValues[0].numValues.Count; i++)
                                value.addValue(backgroundValues[0].numValues[i]);
                        }
                        if (backgroundValues[1].type == preProcType.pptNumScalar)
                            value.numValues.Add(backgroundValues[1].numValue);
                        else
                        {
                            for (int i = 0; i < backgroundValues[1].numValues.Count; i++)
                                value.addValue(backgroundValues[1].numValues[i]);
                        }
                        // For example, union({3,1},2) gives 1,2,3.
                        value.numValues.Sort();
                        // Scanning from index 1 compares each element with the one before it.
                        // After RemoveAt the same index is checked again, so runs of three or more
                        // equal values collapse to one.
                        int pos = 1;
                        while (pos < value.numValues.Count)
                            if (value.numValues[pos] == value.numValues[pos - 1])
                                value.numValues.RemoveAt(pos);
                            else pos++;
                        return value;
                    }
                    else if (name == "bits")
                    {
                        // $bits(n, b) builds a bit string of length n that holds only the digit b.
                        if (backgroundValues[0].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** first parameter must be numeric in $bits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** seond parameter must be numeric in $bits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // Length 0 and negative lengths are rejected, so the result always has at
                        // least one bit.
                        if (backgroundValues[0].numValue <= 0)
                        {
                            startWriting(" *** first parameter must be greater than 0 in $bits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].numValue != 0 && backgroundValues[1].numValue != 1)
                        {
                            startWriting(" *** second parameter must be 0 or 1 in $bits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // For example, $bits(4,1) gives "1111" and $bits(3,0) gives "000".
                        value.type = preProcType.pptBits;
                        if (backgroundValues[1].numValue == 0)
                            value.textBitValue = new string('0', backgroundValues[0].numValue);
                        else
                            value.textBitValue = new string('1', backgroundValues[0].numValue);
                        return value;
                    }
                    else if (name == "bitpos")
                    {
                        // $bitpos compares two bit strings position by position and returns a
                        // number.
                        if (backgroundValues[0].type != preProcType.pptBits)
                        {
                            startWriting(" *** first parameter must be bitsequence in $bits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptBits)
                        {
                            startWriting(" *** second parameter must be bitsequence in $bits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The comparison only covers the shorter length. The result is the 1-based
                        // position of the first differing bit, or 0 when the common prefix is
                        // equal, even if the lengths differ.
                        int len = backgroundValues[0].textBitValue.Length;
                        if (backgroundValues[1].textBitValue.Length < len)
                            len = backgroundValues[1].textBitValue.Length;
                        // The result starts at 0 and keeps it when no difference is found in the
                        // compared prefix.
                        value.type = preProcType.pptNumScalar;
                        value.numValue = 0;
                        for (int i = 0; i < len; i++)
                            if (backgroundValues[0].textBitValue[i] != backgroundValues[1].textBitValue[i])
                            {
                                // For example, "0110" and "0100" first differ at index 2, so the
                                // result is 3.
                                value.numValue = i + 1;
                                break;
                            }
                        return value;
                    }
                    else if (name == "bitsmore")
                    {
                        // $bitsmore(bits, b) lists the neighbours of a bit string that have one
                        // more bit of value b.
                        if (backgroundValues[0].type != preProcType.pptBits)
                        {
                            startWriting(" *** first parameter must be bitsequence in $bitsmore ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter must be numeric in $bitsmore ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].numValue != 0 && backgroundValues[1].numValue != 1)
                        {
                            startWriting(" *** second parameter must be 0 or 1 in $bitsmore ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The result is a text sequence with one entry per bit of the opposite
                        // value, so it is empty when the string already holds only b.
                        value.type = preProcType.pptSequence;
                        value.textValues = new List<string>();
                        // Each result is the input with exactly one bit flipped, in order of
                        // position. $bitsmore("101",0) gives "001","100", and with 1 it gives
                        // "111".
                        if (backgroundValues[1].numValue == 0)
                        {
                            for (int i = 0; i < backgroundValues[0].textBitValue.Length; i++)
                                if (backgroundValues[0].textBitValue[i] == '1')
                                    value.textValues.Add(backgroundValues[0].textBitValue.Substring(0, i) + "0" +
                                        backgroundValues[0].textBitValue.Substring(i + 1));
                        }
                        else
                        {
                            for (int i = 0; i < backgroundValues[0].textBitValue.Length; i++)
                                if (backgroundValues[0].textBitValue[i] == '0')
                                    value.textValues.Add(backgroundValues[0].textBitValue.Substring(0, i) + "1" +
                                        backgroundValues[0].textBitValue.Substring(i + 1));
                        }
                        return value;
                    }
                    startWriting(" *** invalid 2-parameter function ", lastSymbolStart - spacesBefore);
                    return null;
                case 3:
                    // $subseq(S, from, to) copies a contiguous 1-based range of a sequence and
                    // keeps the element kind of S.
                    if (name == "subseq")
                    {
                        if (backgroundValues[0].type != preProcType.pptSequence)
                        {
                            startWriting(" *** first parameter must be sequence in $subseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter must be numeric in $subseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[2].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** third parameter must be numeric in $subseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // Both positions must be positive before they are compared with the
                        // sequence size.
                        if (backgroundValues[1].numValue <= 0 || backgroundValues[2].numValue <= 0)
                        {
                            startWriting(" *** third parameter must be 0 or 1 in $subseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // A sequence with numValues is sliced numerically. Otherwise its
                        // textValues are sliced.
                        if (backgroundValues[0].numValues != null)
                        {
                            // Both positions must lie within the sequence. For 5,6,7 the call
                            // $subseq(S,2,3) gives 6,7, and $subseq(S,3,2) gives an empty
                            // sequence.
                            if (backgroundValues[1].numValue > backgroundValues[0].numValues.Count ||
                                backgroundValues[2].numValue > backgroundValues[0].numValues.Count)
                            {
                                startWriting(" *** second parameter must not exceed sequence size in $subseq ", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            value.type = preProcType.pptSequence;
                            value.numValues = new List<int>();
                            // The range from the second to the third parameter is inclusive and
                            // 1-based. If the end comes before the start, the result is an empty
                            // sequence, not an error.
                            if (backgroundValues[2].numValue >= backgroundValues[1].numValue)
                                for (int i = backgroundValues[1].numValue - 1; i < backgroundValues[2].numValue; i++)
                                    value.numValues.Add(backgroundValues[0].numValues[i]);
                        }
                        else
                        {
                            // This path relies on textValues being present when numValues is null.
                            if (backgroundValues[1].numValue > backgroundValues[0].textValues.Count ||
                                backgroundValues[2].numValue > backgroundValues[0].textValues.Count)
                            {
                                startWriting(" *** second parameter must not exceed sequence size in $subseq ", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            value.type = preProcType.pptSequence;
                            value.textValues = new List<string>();
                            // The same inclusive range rule as the numeric branch applies here,
                            // only to the text elements.
                            if (backgroundValues[2].numValue >= backgroundValues[1].numValue)
                                for (int i = backgroundValues[1].numValue - 1; i < backgroundValues[2].numValue; i++)
                                    value.textValues.Add(backgroundValues[0].textValues[i]);
                        }
                        return value;
                    }
                    else if (name == "elseq")
                    {
                        // The three-argument $elseq(T, row, column) reads one element of a tuple
                        // sequence, both indexes 1-based.
                        if (backgroundValues[0].type != preProcType.pptTupleSequence)
                        {
                            startWriting(" *** first parameter must be tuple sequence in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter must be numeric in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[2].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** third parameter must be numeric in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].numValue <= 0 || backgroundValues[2].numValue <= 0)
                        {
                            startWriting(" *** second and thirs parameter must greater than 0 in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // An empty tuple sequence is rejected before the row check. This is also
                        // needed because listValues[0] is read below to decide the element kind.
                        if (backgroundValues[0].listValues.Count == 0)
                        {
                            startWriting(" *** tuple sequence must not be empty in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The row index is checked against the number of tuples. The column index
                        // is checked later against the chosen tuple only.
                        if (backgroundValues[1].numValue > backgroundValues[0].listValues.Count)
                        {
                            startWriting(" *** second parameter must not exceed sequence size in $elseq ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The first tuple decides between numeric and text lookup, so all tuples
                        // are expected to be of the same kind.
                        if (backgroundValues[0].listValues[0].numValues != null)
                        {
                            // The column limit is the size of the selected tuple, so tuples of
                            // different lengths each get their own bound.
                            if (backgroundValues[2].numValue > backgroundValues[0].listValues[backgroundValues[1].numValue - 1].numValues.Count)
                            {
                                startWriting(" *** third parameter must not exceed tuple size in $elseq ", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            value.type = preProcType.pptNumScalar;
                            // For example, with tuples (1,2) and (3,4), $elseq(T,2,1) gives 3.
                            value.numValue = backgroundValues[0].listValues[backgroundValues[1].numValue - 1].numValues[backgroundValues[2].numValue - 1];
                        }
                        else
                        {
                            if (backgroundValues[2].numValue > backgroundValues[0].listValues[backgroundValues[1].numValue - 1].textValues.Count)
                            {
                                startWriting(" *** third parameter must not exceed tuple size in $elseq ", lastSymbolStart - spacesBefore);
                                return null;
                            }
                            value.type = preProcType.pptTextScalar;
                            // A text element becomes a text scalar held in textBitValue.
                            value.textBitValue = backgroundValues[0].listValues[backgroundValues[1].numValue - 1].textValues[backgroundValues[2].numValue - 1];
                        }
                        return value;
                    }
                    else if (name == "subsets")
                    {
                        // $subsets(S, min, max) lists every subset of S whose size lies between
                        // min and max, as a sequence of sets.
                        if (backgroundValues[0].type != preProcType.pptSet && backgroundValues[0].type != preProcType.pptSequence)
                        {
                            startWriting(" *** first parameter must be set or sequence in $subsets ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The set is sorted and deduplicated on a copy so the caller's sequence
                        // keeps its order and duplicates.
                        PreProcValue preProcValue1 = backgroundValues[0].copyValue();
                        preProcValue1.type = preProcType.pptSet;
                        preProcValue1.numValues.Sort();
                        // The same in-place duplicate removal as in $union: an equal neighbour is
                        // removed and the index stays put.
                        int i = 1;
                        while (i < preProcValue1.numValues.Count)
                            if (preProcValue1.numValues[i] == preProcValue1.numValues[i - 1])
                                preProcValue1.numValues.RemoveAt(i);
                            else i++;
                        int num1, num2;
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter must be numeric in $subsets ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[2].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** third parameter must be numeric in $subsets ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // A non-positive bound gives a pptNoType value rather than an error.
                        // GetValue callers treat that as failure.
                        if (backgroundValues[1].numValue <= 0 || backgroundValues[2].numValue <= 0)
                        {
                            value.type = preProcType.pptNoType;
                            return value;
                        }
                        // The bounds are checked against the original count, not against the
                        // deduplicated one.
                        if (backgroundValues[1].numValue > backgroundValues[0].numValues.Count ||
                            backgroundValues[2].numValue > backgroundValues[0].numValues.Count)
                        {
                            startWriting(" *** second and third parameter must not exceed set or sequence size in $subsets ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The result is a set sequence whose members are sets, each linked to its
                        // source by baseValue.
                        value.type = preProcType.pptSetSequence;
                        value.listValues = new List<PreProcValue>();
                        // num2 starts at 1 for the one-element case and gains one bit per further
                        // element.
                        num2 = 1;
                        // num2 becomes 2^n - 1 for n distinct elements, e.g. n = 3 gives 1, 3, 7.
                        // Every k from 1 to num2 is a bit mask choosing elements, so the empty
                        // subset is never produced.
                        for (int j = 0; j < preProcValue1.numValues.Count - 1; j++)
                            num2 = num2 * 2 + 1;
                        // Work grows as 2^n, and n above 31 overflows the int mask.
                        for (int k = 1; k <= num2; k++)
                        {
                            // cto counts the set bits of k over the deduplicated element count,
                            // which gives the size of the candidate subset.
                            int cto = 0;
                            num1 = 1;
                            for (int l = 0; l < preProcValue1.numValues.Count; l++)
                            {
                                if ((num1 & k) != 0)
                                    cto++;
                                num1 <<= 1;
                            }
                            // Only masks whose popcount lies between the second and third
                            // parameters become subsets. With {1,2,3} and bounds 2,2 the results
                            // are {1,2}, {1,3} and {2,3}.
                            if (cto >= backgroundValues[1].numValue && cto <= backgroundValues[2].numValue)
                            {
                                // Each matching mask produces a new set value, so the subsets
                                // share no lists with each other.
                                PreProcValue preProcValue = new PreProcValue();
                                preProcValue.type = preProcType.pptSet;
                                // baseValue keeps the source set so that $newel can later return
                                // its elements that are missing from this subset.
                                preProcValue.baseValue = backgroundValues[0];
                                preProcValue.numValues = new List<int>();
                                num1 = 1;
                                // Bit l of k selects the l-th element of the sorted, deduplicated
                                // copy. The loop runs over the original count, so the copy and the
                                // original must have the same length.
                                for (int l = 0; l < backgroundValues[0].numValues.Count; l++)
                                {
                                    if ((num1 & k) != 0)
                                        preProcValue.addValue(preProcValue1.numValues[l]);
                                    num1 <<= 1;
                                }
                                // Subsets are added in increasing mask order, so subsets that
                                // include lower-sorted elements through low bits come first among
                                // equal sizes.
                                value.listValues.Add(preProcValue);
                            }
                        }
                        return value;
                    }
                    else if (name == "subset")
                    {
                        // $subset(S, from, to) takes one contiguous range of S as a set and links
                        // it to S for later use by $newel.
                        if (backgroundValues[0].type != preProcType.pptSet && backgroundValues[0].type != preProcType.pptSequence)
                        {
                            startWriting(" *** first parameter must be set or sequence in $subset ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        PreProcValue preProcValue1 = backgroundValues[0].copyValue();
                        preProcValue1.type = preProcType.pptSet;
                        preProcValue1.numValues.Sort();
                        int i = 1;
                        while (i < preProcValue1.numValues.Count)
                            if (preProcValue1.numValues[i] == preProcValue1.numValues[i - 1])
                                preProcValue1.numValues.RemoveAt(i);
                            else i++;
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter must be numeric in $subset ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[2].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** third parameter must be numeric in $subset ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // Unlike $subsets, a non-positive bound is reported here as an error
                        // instead of producing pptNoType.
                        if (backgroundValues[1].numValue <= 0 || backgroundValues[2].numValue <= 0)
                        {
                            startWriting(" *** second and third parameter must be greater than 0 in $subset ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The bounds may not exceed the size: a three-element set accepts indexes
                        // 1 to 3.
                        if (backgroundValues[1].numValue > backgroundValues[0].numValues.Count ||
                            backgroundValues[2].numValue > backgroundValues[0].numValues.Count)
                        {
                            startWriting(" *** second and third parameter must not exceed set or sequence size in $subsets ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The result is marked as a set, but its order follows the source
                        // positions from the range.
                        value.type = preProcType.pptSet;
                        value.numValues = new List<int>();
                        // Takes elements in the original order, from position second to position
                        // third inclusive. addValue builds the set, and baseValue records the
                        // source for $newel.
                        for (int j = backgroundValues[1].numValue; j <= backgroundValues[2].numValue; j++)
                            value.addValue(backgroundValues[0].numValues[j - 1]);
                        // baseValue is a reference to the argument value itself, so $newel
                        // compares against S as it stands at that time.
                        value.baseValue = backgroundValues[0];
                        return value;
                    }
                    startWriting(" *** invalid 3-parameter function ", lastSymbolStart - spacesBefore);
                    return null;
                case 4:
                    // $nbits(n, invert, min, max) builds every n-bit string whose count of mask
                    // bits lies between min and max.
                    if (name == "nbits")
                    {
                        if (backgroundValues[0].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** first parameter must be numeric in $nbits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[1].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** second parameter must be numeric in $nbits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The second parameter only chooses between plain and inverted output, so
                        // it must be 0 or 1.
                        if (backgroundValues[1].numValue != 0 && backgroundValues[1].numValue != 1)
                        {
                            startWriting(" *** second parameter must be 0 or 1 in $nbits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        if (backgroundValues[2].type != preProcType.pptNumScalar)
                        {
                            startWriting(" *** third parameter must be numeric in $nbits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // Bit counts can range from 0 to n, so the lower bound has to lie in that
                        // range.
                        if (backgroundValues[2].numValue < 0 || backgroundValues[2].numValue > backgroundValues[0].numValue)
                        {
                            startWriting(" *** third parameter must be in parameter 1 range in $nbits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The fourth parameter's type is never checked; only its numValue is
                        // range-tested.
                        if (backgroundValues[3].numValue < 0 || backgroundValues[3].numValue > backgroundValues[0].numValue)
                        {
                            startWriting(" *** fourth parameter must be in parameter 1 range in $nbits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The bounds must form a non-empty range. For example, min 2 with max 1 is
                        // rejected.
                        if (backgroundValues[3].numValue < backgroundValues[2].numValue)
                        {
                            startWriting(" *** fourth parameter must be greater or equal to third parameter in $nbits ", lastSymbolStart - spacesBefore);
                            return null;
                        }
                        // The strings are collected as a text sequence through addValue.
                        value.type = preProcType.pptSequence;
                        value.textValues = new List<string>();
                        // num2 becomes 2^n - 1 for n bits, e.g. n = 4 gives 15. Mask 0 is skipped,
                        // so with a third parameter of 0 the all-zero pattern never appears.
                        int num2 = 1;
                        // n - 1 doublings plus one make num2 equal to 2^n - 1 with all n low bits
                        // set. For n = 1 the loop does not run and num2 stays 1.
                        for (int i = 0; i < backgroundValues[0].numValue - 1; i++)
                            num2 = num2 * 2 + 1;
                        // Masks run upward from 1, so patterns come out in numeric mask order and
                        // not in string order.
                        for (int i = 1; i <= num2; i++)
                        {
                            // num counts the mask bits among the low n bits, which is the count
                            // filtered by the third and fourth parameters.
                            int num = 0;
                            int num1 = 1;
                            for (int j = 0; j < backgroundValues[0].numValue; j++)
                            {
                                if ((num1 & i) != 0)
                                    num++;
                                num1 <<= 1;
                            }
                            // Keeps masks whose count of set bits lies in [third, fourth]. For n =
                            // 3 and bounds 1,1 the masks are 1, 2 and 4.
                            if (num >= backgroundValues[2].numValue && num <= backgroundValues[3].numValue)
                            {
                                // Each kept mask is written out one character per bit position,
                                // lowest bit first.
                                string z = "";
                                num1 = 1;
                                for (int j = 0; j < backgroundValues[0].numValue; j++)
                                {
                                    // Bit j of the mask becomes character j, so the lowest bit is
                                    // written first. When the second parameter is 1 each bit is
                                    // inverted: mask 1 with n = 3 gives "100" for 0 and "011" for
                                    // 1.
                                    if (((num1 & i) != 0) != (backgroundValues[1].numValue == 1))
                                        z += "1";
                                    else z += "0";
                                    // The bit probe moves up one position for each character
                                    // written.
                                    num1 <<= 1;
                                }
                                // Each mask yields a distinct string, so addValue is given no
                                // repeated strings here.
                                value.addValue(z);
                            }
                        }
                        return value;
                    }
                    // Reached for any four-argument call not named nbits.
                    startWriting(" *** invalid 4-parameter function ", lastSymbolStart - spacesBefore);
                    return null;
            }
            // Reached only when five or more arguments were read, since the counts 0 to 4 all
            // return inside the switch.
            startWriting(" *** function must have up to 4 parameters ", lastSymbolStart - spacesBefore);
            return null;
        }

        /// <summary>
        /// Drops component-scope variables when a component ends, so names defined there can be
        /// defined again in the next one. Removal is done in place, without advancing i after a
        /// removal.
        /// </summary>
        static void ClearPreprocLocalVariables()
        {
            // The method does nothing when no variable list exists yet. Global variables and
            // line-scope variables are kept.
            if (ppVarList != null && ppVarList.preProcVarList != null)
            {
                int i = 0;
                while (i < ppVarList.preProcVarList.Count)
                    if (ppVarList.preProcVarList[i].scope == preProcVars.preProcVar.PreProcScope.ppsLocal)
                        ppVarList.preProcVarList.RemoveAt(i);
                    else i++;
            }
        }

        /// <summary>
        /// Same as above, for line-scope variables, which must not live past their line.
        /// </summary>
        static void ClearPreprocLineVariables()
        {
            // This is called with the same guard, and it leaves global and local variables in
            // place.
            if (ppVarList != null && ppVarList.preProcVarList != null)
            {
                int i = 0;
                while (i < ppVarList.preProcVarList.Count)
                    if (ppVarList.preProcVarList[i].scope == preProcVars.preProcVar.PreProcScope.ppsLine)
                        ppVarList.preProcVarList.RemoveAt(i);
                    else i++;
            }
        }

        static void DefineOrReference(Model_S model_S, preProcPhase phase, preProcActivity actKind, int pos)
        {
            if (symbol.kind == SymbolType.STat)
            {
                // Output is cut at the caller's position before any further symbols are read, so
                // the '@' directive text does not reach the output.
                stopWriting(pos);
                getSymbol(model_S);
                // Only an identifier may follow '@'. Anything else ends the directive here.
                if (symbol.kind != SymbolType.STident)
                    return;
                string name = symbol.text;
                int type;
                // A negative result means the name is undefined. A definition is only possible
                // then, so a second definition of the same name is read as a reference.
                type = ppVarList.findName(name);
                // findName returns the variable's index in preProcVarList, which the reference
                // branch below uses directly.
                if (type < 0)
                {
                    if (actKind == preProcActivity.ppOnlyReference)
                    {
                        startWriting(" *** variable not defined: " + name + " ", lastSymbolStart - spacesBefore);
                        return;
                    }
                    // The symbol after the name must be '=' for a definition, so a bare '@name'
                    // that is not yet defined is reported here.
                    getSymbol(model_S);
                    if (symbol.kind != SymbolType.STequals)
                    {
                        startWriting(" *** variable definition not allowed here: " + name + " ", lastSymbolStart - spacesBefore);
                        return;
                    }
                    // The variable is added before its value is parsed, and the value is stored at
                    // the returned index.
                    int newPos = ppVarList.addVar(name);
                    getSymbol(model_S);
                    // GetValue leaves the symbol after the value, and the code below may write
                    // that symbol out.
                    ppVarList.preProcVarList[newPos].value = GetValue(model_S, ppVarList);
                    // The definition phase sets the scope: global, per component (local), or per
                    // line. The Clear methods above remove the latter two by scope.
                    switch (phase)
                    {
                        case preProcPhase.phaseGlobal:
                            ppVarList.preProcVarList[newPos].scope = preProcVars.preProcVar.PreProcScope.ppsGlobal;
                            break;
                        case preProcPhase.phaseServAg:
                            ppVarList.preProcVarList[newPos].scope = preProcVars.preProcVar.PreProcScope.ppsLocal;
                            break;
                        case preProcPhase.phaseActions:
                            ppVarList.preProcVarList[newPos].scope = preProcVars.preProcVar.PreProcScope.ppsLine;
                            break;
                    }
                    // A definition writes nothing of its own into the output. Only the error text
                    // or the following symbol can appear.
                    string text2 = "";
                    // When the expansion is the line's only symbol, the symbol after it is written
                    // out too, so it is not lost once writing resumes.
                    if (symbolsInLine == 1)
                        text2 += symbol.text;
                    startWriting(text2, lastSymbolStart - spacesBefore);
                }
                else
                {
                    // The name already exists, so in a context that allows only definitions this
                    // is an error rather than a redefinition.
                    if (actKind == preProcActivity.ppOnlyDefine)
                    {
                        startWriting(" *** variable definition expected here: " + name + " ", lastSymbolStart - spacesBefore);
                        return;
                    }
                    // The symbol after the name is read here and is the one appended to the output
                    // below when it is the line's only symbol.
                    getSymbol(model_S);
                    if (symbol.kind == SymbolType.STequals)
                    {
                        startWriting(" *** '=' character not expected in variable reference: " + name + " ", lastSymbolStart - spacesBefore);
                        return;
                    }
                    string text2 = "";
                    // A line-scope variable takes its current value from the matching iterator,
                    // not from its stored definition value.
                    if (ppVarList.preProcVarList[type].scope == preProcVars.preProcVar.PreProcScope.ppsLine)
                    {
                        // The iterator list is searched by the variable's name, and the first
                        // match is used.
                        for (int i = 0; i < iterators.iterList.Count; i++)
                            if (iterators.iterList[i].variable.name == ppVarList.preProcVarList[type].name)
                            {
                                // An iterator that has no value yet expands to "", which is then
                                // reported below.
                                if (iterators.iterList[i].value == null)
                                    text2 = "";
                                else if (iterators.iterList[i].value.type == preProcType.pptNumScalar)
                                    text2 = iterators.iterList[i].value.numValue.ToString();
                                else if (iterators.iterList[i].value.type == preProcType.pptTextScalar ||
                                    iterators.iterList[i].value.type == preProcType.pptBits)
                                    text2 = iterators.iterList[i].value.textBitValue;
                                else if (iterators.iterList[i].value.type == preProcType.pptSet ||
                                    iterators.iterList[i].value.type == preProcType.pptSequence)
                                {
                                    // A set or sequence is written as its elements joined with no
                                    // separator, such as 1,2,3 giving "123".
                                    if (iterators.iterList[i].value.numValues != null)
                                    {
                                        for (int j = 0; j < iterators.iterList[i].value.numValues.Count; j++)
                                            text2 += iterators.iterList[i].value.numValues[j].ToString();
                                    }
                                    else
                                    {
                                        for (int j = 0; j < iterators.iterList[i].value.textValues.Count; j++)
                                            text2 += iterators.iterList[i].value.textValues[j];
                                    }
                                }
                                break;
                            }
                        // An empty expansion is reported as an error, so a value that really
                        // expands to "" cannot be written.
                        if (text2 == "")
                        {
                            startWriting(" *** incorrect variable value: " + name + " ", lastSymbolStart - spacesBefore);
                            return;
                        }
                    }
                    else
                    {
                        // Global and local variables expand from their stored value. Only numeric
                        // scalars, text scalars, bits and numeric sets produce text here. Other
                        // types leave text2 empty, which is reported below.
                        if (ppVarList.preProcVarList[type].value.type == preProcType.pptNumScalar)
                            text2 = ppVarList.preProcVarList[type].value.numValue.ToString();
                        else if (ppVarList.preProcVarList[type].value.type == preProcType.pptTextScalar ||
                                   ppVarList.preProcVarList[type].value.type == preProcType.pptBits)
                            text2 = ppVarList.preProcVarList[type].value.textBitValue;
                        else if (ppVarList.preProcVarList[type].value.type == preProcType.pptSet)
                        {
                            for (int j = 0; j < ppVarList.preProcVarList[type].value.numValues.Count; j++)
                                text2 += ppVarList.preProcVarList[type].value.numValues[j].ToString();
                        }
                        if (text2 == "")
                        {
                            startWriting(" *** incorrect variable value: " + name + " ", lastSymbolStart - spacesBefore);
                            return;
                        }
                    }
                    // As with definitions, the following symbol is written with the expansion when
                    // it is the only symbol in the line.
                    if (symbolsInLine == 1)
                        text2 += symbol.text;
                    startWriting(text2, lastSymbolStart - spacesBefore);
                }
            }
            else if (symbol.kind == SymbolType.STdollar)
            {
                // A '$' call counts as a use, not a definition, so it is refused where only
                // definitions are allowed.
                if (actKind == preProcActivity.ppOnlyDefine)
                {
                    startWriting(" *** variable definition expected", lastSymbolStart - spacesBefore);
                    return;
                }
                // Output is cut at the '$', so the function text is replaced by its result.
                stopWriting(lastSymbolStart);
                // Reads the function name. evaluateFunction then reads from '(' through the
                // matching ')'.
                getSymbol(model_S);
                if (symbol.kind != SymbolType.STident)
                {
                    startWriting(" *** funtion name expected", lastSymbolStart - spacesBefore);
                    return;
                }
                PreProcValue val = evaluateFunction(model_S, ppVarList, symbol.text);
                if (val == null)
                {
                    // Writing resumes with no text of its own. Any error message has already been
                    // written by evaluateFunction or by GetValue.
                    startWriting("", lastSymbolStart - spacesBefore);
                    return;
                }
                // Results with other types, such as tuple or set sequences, are skipped silently
                // and writing is not resumed.
                if (val.type != preProcType.pptNumScalar && val.type != preProcType.pptTextScalar
                      && val.type != preProcType.pptBits && val.type != preProcType.pptSet && val.type != preProcType.pptSequence)
                    return;
                // Text is built as in a variable reference: numbers through ToString, text and
                // bits as stored, and lists as their elements joined with no separator.
                string result = "";
                if (val.type == preProcType.pptNumScalar)
                    result = val.numValue.ToString();
                else if (val.type == preProcType.pptTextScalar || val.type == preProcType.pptBits)
                    result = val.textBitValue;
                else if (val.numValues != null)
                {
                    for (int i = 0; i < val.numValues.Count; i++)
                        result += val.numValues[i].ToString();
                }
                else if (val.textValues != null)
                {
                    for (int i = 0; i < val.textValues.Count; i++)
                        result += val.textValues[i];
                }
                // evaluateFunction stops on the closing parenthesis, so this moves past it to the
                // symbol that may be written below.
                getSymbol(model_S);
                if (symbolsInLine == 1)
                    result += symbol.text;
                startWriting(result, lastSymbolStart - spacesBefore);
            }
        }
    }
}
