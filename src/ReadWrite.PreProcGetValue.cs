/*
 * Parses one value of the preprocessor language at the current position of the shared symbol
 * stream and returns it as a PreProcValue. The value can be a number, negated number, text or bit
 * string, variable reference ("@name"), function call ("$name") or parenthesised sequence. A
 * sequence can be numbers, texts, ranges or nested tuples. Tokens are advanced through getSymbol,
 * and each successful path leaves symbol on the token after the value so the caller can keep
 * parsing. Failures come in two forms: a message passed to startWriting followed by a null return,
 * or a returned value whose type is pptNoType, often with no message.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Shapp;
using System.Windows.Forms;
using System.Linq;

namespace DedAn
{
	static partial class ReadWrite
	{
		// Preprocessor to DDD in text form - elements of the preprocessor language are used with {\tt deddau.moo} dedaux facet files.
		// Programs written in this language can define variables, start loops and write expressions to text form DDD.

		// Reads current value from text stream and advances getSymbol
		// Possible values: empty list of type pptNoType (error), or list of one value of pptNumScalar, pptTextScalar, pptBits or pptSequence
		public static PreProcValue GetValue(Model_S model_S,  preProcVars list) {
			// Starts empty. If a line-scope variable has no matching iterator, no branch assigns
			// it, and this empty value is what gets returned.
			PreProcValue newPpvVal=new PreProcValue();
			PreProcValue result;
			int i;


			// A plain number literal becomes a numeric scalar. Like every branch, it calls
			// getSymbol afterwards so the literal is consumed.
			if (symbol.kind==SymbolType.STnumber) {
				newPpvVal.type=preProcType.pptNumScalar;
				newPpvVal.numValue=symbol.value;
				getSymbol(model_S);
				
			} else if (symbol.kind==SymbolType.STminus) {
				// A unary minus is accepted only directly before a number literal. Forms such as
				// "-@x" or "-$f" are reported and give null.
				getSymbol(model_S);
				if (symbol.kind!=SymbolType.STnumber) {
					startWriting(" *** number exoacted ",(lastSymbolStart-spacesBefore));
					return null;
				}
				newPpvVal.type=preProcType.pptNumScalar;
				newPpvVal.numValue=(int)(-symbol.value);
				getSymbol(model_S);
				
			} else if (symbol.kind==SymbolType.STtext) {
				// The same textBitValue field holds both kinds. Only the result of bits() on the
				// literal decides whether it is tagged pptBits or pptTextScalar.
				if (bits(symbol.text)) newPpvVal.type=preProcType.pptBits; else newPpvVal.type=preProcType.pptTextScalar;
				newPpvVal.textBitValue=symbol.text;
				getSymbol(model_S);
				
			} else if (symbol.kind==SymbolType.STat) {
				getSymbol(model_S);
				if (symbol.kind!=SymbolType.STident) {
					startWriting(" *** variable name expected ",(lastSymbolStart-spacesBefore));
					return null;
				}
				// findName gives a negative index for a name that is not in the list, which is
				// reported here as an invalid name.
				i=list.findName(symbol.text);
				if (i < 0) {
					startWriting(" *** invalid variable name ",(lastSymbolStart-spacesBefore));
					return null;
				}
				// For a line-scope variable, the value comes from the iterator with the same name
				// in iterators.iterList, not from the variable list. The scope test reads the
				// entry at index i of ppVarList.
				if (ppVarList.preProcVarList[i].scope==preProcVars.preProcVar.PreProcScope.ppsLine) {
					for (int iter=0; iter < iterators.iterList.Count; iter++) {
						if (iterators.iterList [iter].variable.name == ppVarList.preProcVarList [i].name) {
							// An iterator that has no value yet yields a text value "NOVALUE" here
							// instead of failing; as a sequence element below it is reported as
							// an error.
							newPpvVal = iterators.iterList [iter].value == null ? new PreProcValue ("NOVALUE") : iterators.iterList [iter].value.copyValue ();
							break;
						}
					}
				} else newPpvVal=list.preProcVarList[i].value.copyValue();
				getSymbol(model_S);
				
			} else if (symbol.kind==SymbolType.STdollar) {
				getSymbol(model_S);
				if (symbol.kind!=SymbolType.STident) {
					startWriting(" *** function name expected ",(lastSymbolStart-spacesBefore));
					return null;
				}
				// The function's result becomes the return value as it stands, including null or
				// pptNoType. The token that follows is then consumed.
				newPpvVal=evaluateFunction(model_S, list,symbol.text);
				getSymbol(model_S);
				
			} else if (symbol.kind==SymbolType.STparOpen) {newPpvVal.type=preProcType.pptSequence; // Start reading sequence
				getSymbol(model_S);
				if (symbol.kind==SymbolType.STnumber) {
					newPpvVal.numValues=new List<int>();
					newPpvVal.numValues.Add(symbol.value);
					getSymbol(model_S);
				}
				if (symbol.kind==SymbolType.STminus) {
					getSymbol(model_S);
					// A "-" not followed by a number gives pptNoType with no message.
					if (symbol.kind!=SymbolType.STnumber) {newPpvVal.type=preProcType.pptNoType; return newPpvVal; }
					newPpvVal.numValues=new List<int>();
					newPpvVal.numValues.Add(-symbol.value);
					getSymbol(model_S);
				} else if (symbol.kind==SymbolType.STtext) {
					newPpvVal.textValues=new List<string>();
					newPpvVal.textValues.Add(symbol.text);
					getSymbol(model_S);
				} else if (symbol.kind==SymbolType.STdollar) {
					getSymbol(model_S);
					if (symbol.kind!=SymbolType.STident) {newPpvVal.type=preProcType.pptNoType; return newPpvVal; }
					// A scalar function result seeds the matching list. Any other result type,
					// such as a sequence, gives pptNoType with no message.
					result=evaluateFunction(model_S, list,symbol.text);
					if (result == null) return null;
					if (result.type==preProcType.pptNumScalar) {
						newPpvVal.numValues=new List<int>();
						newPpvVal.numValues.Add(result.numValue);
					} else if ((result.type==preProcType.pptTextScalar) || (result.type==preProcType.pptBits)) {
						newPpvVal.textValues=new List<string>();
						newPpvVal.textValues.Add(result.textBitValue);
					} else {
						newPpvVal.type=preProcType.pptNoType;
						return newPpvVal;
					}
					getSymbol(model_S);
				} else if (symbol.kind==SymbolType.STat) {
					// A variable as the first element replaces newPpvVal entirely with the
					// variable's value. Elements read after it are therefore added to whatever
					// lists that value carries. An iterator that has no value yet is reported
					// here, unlike the scalar case above.
					getSymbol(model_S);
					if (symbol.kind!=SymbolType.STident) {newPpvVal.type=preProcType.pptNoType; return newPpvVal; }
					i=list.findName(symbol.text);
					if (i < 0) {
						startWriting(" *** variable name expected ",(lastSymbolStart-spacesBefore));
						return null;
					}
					if (ppVarList.preProcVarList[i].scope==preProcVars.preProcVar.PreProcScope.ppsLine) {
						for (int iter=0; iter < iterators.iterList.Count; iter++) {
							if (iterators.iterList [iter].variable.name == ppVarList.preProcVarList [i].name) {
								if (iterators.iterList [iter].value == null) {
									startWriting(" *** invalid iterator value ",(lastSymbolStart-spacesBefore));
									return null;
								}
								newPpvVal = iterators.iterList [iter].value.copyValue ();
								break;
							}
						}
					} else newPpvVal=list.preProcVarList[i].value.copyValue();
					getSymbol(model_S);
				} else if (symbol.kind==SymbolType.STparOpen) {newPpvVal.type=preProcType.pptTupleSequence;
					newPpvVal.listValues=new List<PreProcValue>();
					newPpvVal.addToList(GetValue(model_S, list));
					// The Count check covers the case where nothing was added to listValues. The
					// next check rejects an inner group that came back as pptNoType.
					if (newPpvVal.listValues.Count == 0) {newPpvVal.type=preProcType.pptNoType; return newPpvVal; }
					if (newPpvVal.listValues[newPpvVal.listValues.Count-1].type==preProcType.pptNoType) {
						startWriting(" *** invalid sequence element ",(lastSymbolStart-spacesBefore));
						return null;
					}
				}
				// Elements after the first are each introduced by a comma or a range "..". Type
				// consistency is enforced by which list is already non-null; for example, ("a",1)
				// fails because numValues was never created.
				while (symbol.kind!=SymbolType.STparClose) {
					if (symbol.kind==SymbolType.STcomma) {
						getSymbol(model_S);
						if (symbol.kind==SymbolType.STnumber) {
							if (newPpvVal.numValues == null){
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							newPpvVal.numValues.Add(symbol.value);
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STminus) {
							getSymbol(model_S);
							if (newPpvVal.numValues == null){
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							if (symbol.kind!=SymbolType.STnumber) {
								startWriting(" *** number expected ",(lastSymbolStart-spacesBefore));
								return null;
							}
							newPpvVal.numValues.Add(-symbol.value);
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STtext) {
							if (newPpvVal.textValues == null){
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							newPpvVal.textValues.Add(symbol.text);
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STdollar) {
							getSymbol(model_S);
							if (symbol.kind!=SymbolType.STident) {
								startWriting(" *** function name expected ",(lastSymbolStart-spacesBefore));
								return null;
							}
							result=evaluateFunction(model_S, list,symbol.text);
							// A function that fails, whether null or pptNoType, makes the whole
							// sequence fail. No message is written here, on the assumption that
							// evaluateFunction has already reported.
							if ((result == null) || (result.type==preProcType.pptNoType)) return null;
							if (result.type==preProcType.pptTupleSequence) {
								startWriting(" *** tuple sequence allowed only in iterator ",(lastSymbolStart-spacesBefore));
								return null;
							}
							// Rejects mixing, e.g. a number sequence followed by a function
							// returning text; a scalar result's type is compared with the list
							// already started, and the result is then sorted by its type.
							if ((newPpvVal.numValues != null && result.textValues != null) ||
								(newPpvVal.textValues != null && result.numValues != null) ||
								(newPpvVal.numValues == null && result.type==preProcType.pptNumScalar) ||
								(newPpvVal.textValues == null && ((result.type==preProcType.pptTextScalar) || (result.type==preProcType.pptBits)))) {
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							// At this point a scalar result always has a matching list. Only
							// non-scalar results that passed the mismatch test reach the error
							// branch.
							if (result.type==preProcType.pptNumScalar) {
								newPpvVal.numValues.Add(result.numValue);
							} else if ((result.type==preProcType.pptTextScalar) || (result.type==preProcType.pptBits)) {
								newPpvVal.textValues.Add(result.textBitValue);
							} else {
								startWriting(" *** set sequence and tuple sequence not supported ",(lastSymbolStart-spacesBefore));
								return null;
							}
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STat) {
							// After a comma, a variable's value is appended through addToList
							// instead of numValues or textValues. An unknown name here gives
							// pptNoType rather than null.
							getSymbol(model_S);
							if (symbol.kind!=SymbolType.STident) {
								startWriting(" *** variable name expected ",(lastSymbolStart-spacesBefore));
								return null;
							}
							i=list.findName(symbol.text);
							if (i < 0) {newPpvVal.type=preProcType.pptNoType; return newPpvVal; }
							if (ppVarList.preProcVarList[i].scope==preProcVars.preProcVar.PreProcScope.ppsLine) {
								for (int iter=0; iter < iterators.iterList.Count; iter++) {
									if (iterators.iterList [iter].variable.name == ppVarList.preProcVarList [i].name) {
										if (iterators.iterList [iter].value == null) {
											startWriting(" *** invalid iterator value ",(lastSymbolStart-spacesBefore));
											return null;
										}
										newPpvVal.addToList (iterators.iterList [iter].value.copyValue ());
										break;
									}
								}
							} else newPpvVal.addToList(list.preProcVarList[i].value.copyValue());
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STparOpen) {
							// A nested group is allowed only when the first element was itself a
							// group. For example, "(1,(2,3))" is rejected, while "((1),(2,3))" is
							// accepted.
							if (newPpvVal.type != preProcType.pptTupleSequence) {
								startWriting(" *** tuple sequence allowed only in iterator ",(lastSymbolStart-spacesBefore));
								return null;
							}
							newPpvVal.addToList(GetValue(model_S, list));
							if ((newPpvVal.listValues[newPpvVal.listValues.Count-1] == null) || (newPpvVal.listValues[newPpvVal.listValues.Count-1].type==preProcType.pptNoType)) return null;
						}
						
					} else if (symbol.kind==SymbolType.STrange) {
						// A range extends numValues from its last entry up to the bound,
						// inclusive. For example, (2..5) holds 2, then 3, 4 and 5 are added. The
						// bound may equal the last entry, so (3..3) adds nothing, but a smaller
						// bound is reported.
						getSymbol(model_S);
						if (symbol.kind==SymbolType.STnumber) {
							if (newPpvVal.numValues == null){
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							if (symbol.value < newPpvVal.numValues[newPpvVal.numValues.Count-1]) {
								startWriting(" *** upper range bound must not exceed lower bound ",(lastSymbolStart-spacesBefore));
								return null;
							}
							for (int j=(newPpvVal.numValues[newPpvVal.numValues.Count-1] + 1); j <= symbol.value; j=(j + 1))
								newPpvVal.numValues.Add(j);
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STminus) {
							// A negative bound works the same way: (-5..-2) starts with -5 and
							// then adds -4, -3 and -2.
							getSymbol(model_S);
							if (newPpvVal.numValues == null){
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							if (symbol.kind!=SymbolType.STnumber) {
								startWriting(" *** number expected ",(lastSymbolStart-spacesBefore));
								return null;
							}
							if ((-symbol.value) < newPpvVal.numValues[newPpvVal.numValues.Count-1]) {
								startWriting(" *** upper range bound must not exceed lower bound ",(lastSymbolStart-spacesBefore));
								return null;
							}
							for (int j=(newPpvVal.numValues[newPpvVal.numValues.Count-1] + 1); j <= (-symbol.value); j=(j + 1))
								newPpvVal.numValues.Add(j);
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STdollar) {
							getSymbol(model_S);
							if (symbol.kind!=SymbolType.STident) {
								startWriting(" *** function name expected ",(lastSymbolStart-spacesBefore));
								return null;
							}
							result=evaluateFunction(model_S, list,symbol.text);
							if ((result == null) || (result.type==preProcType.pptNoType)) return null;
							// A function used as a range bound must return a numeric scalar. Any
							// other scalar gives pptNoType with no message.
							if (result.type!=preProcType.pptNumScalar) {newPpvVal.type=preProcType.pptNoType; return newPpvVal; }
							if (newPpvVal.numValues == null){
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							if (result.numValue < newPpvVal.numValues[newPpvVal.numValues.Count-1]) {
								startWriting(" *** upper range bound must not exceed lower bound ",(lastSymbolStart-spacesBefore));
								return null;
							}
							for (int j=(newPpvVal.numValues[newPpvVal.numValues.Count-1] + 1); j <= result.numValue; j=(j + 1))
								newPpvVal.numValues.Add(j);
							getSymbol(model_S);
							
						} else if (symbol.kind==SymbolType.STat) {
							getSymbol(model_S);
							if (symbol.kind!=SymbolType.STident) {
								startWriting(" *** variable name expected ",(lastSymbolStart-spacesBefore));
								return null;
							}
							i=list.findName(symbol.text);
							if (i < 0) {
								startWriting(" *** invalid variable name ",(lastSymbolStart-spacesBefore));
								return null;
							}
							if (newPpvVal.numValues == null){
								startWriting(" *** sequence elements types mismatch ",(lastSymbolStart-spacesBefore));
								return null;
							}
							// ppv stays null both when no iterator carries this name and when the
							// matching iterator has no value yet. Both cases are reported as an
							// invalid iterator value.
							if (ppVarList.preProcVarList[i].scope==preProcVars.preProcVar.PreProcScope.ppsLine) {
								PreProcValue ppv=null;
								for (int iter=0; iter < iterators.iterList.Count; iter++) {
									if (iterators.iterList [iter].variable.name == ppVarList.preProcVarList [i].name) {
										ppv = iterators.iterList [iter].value;
										break;
									}
								}
								if (ppv == null){
									startWriting(" *** invalid iterator value ",(lastSymbolStart-spacesBefore));
									return null;
								}
								if (ppv.type != preProcType.pptNumScalar){
									startWriting(" *** numeric value expected ",(lastSymbolStart-spacesBefore));
									return null;
								}
								if (ppv.numValue < newPpvVal.numValues[newPpvVal.numValues.Count-1]) {
									startWriting(" *** upper range bound must not exceed lower bound ",(lastSymbolStart-spacesBefore));
									return null;
								}
								for (int j=(newPpvVal.numValues[newPpvVal.numValues.Count-1] + 1); j <= ppv.numValue; j=(j + 1))
									newPpvVal.numValues.Add(j);
							} else {
								// A list-scope variable used as a bound must hold a numeric
								// scalar. Its number is then used exactly like a literal bound.
								if (list.preProcVarList[i].value.type !=preProcType.pptNumScalar){
									startWriting(" *** numeric value expected ",(lastSymbolStart-spacesBefore));
									return null;
								}
								if (list.preProcVarList[i].value.numValue < newPpvVal.numValues[newPpvVal.numValues.Count-1]) {
									startWriting(" *** upper range bound must not exceed lower bound ",(lastSymbolStart-spacesBefore));
									return null;
								}
								for (int j=(newPpvVal.numValues[newPpvVal.numValues.Count-1] + 1); j <= list.preProcVarList[i].value.numValue; j=(j + 1))
									newPpvVal.numValues.Add(j);
							}
							getSymbol(model_S);
						} else {
							// After "..", only a number, a minus, a function or a variable may
							// follow. Anything else ends parsing with a message.
							startWriting(" *** unexpected symbol ",(lastSymbolStart-spacesBefore));
							return null;
						}
						
					} else if (symbol.kind!=SymbolType.STparClose) {
						// After an element, only a comma, ".." or the closing ")" may follow.
						startWriting(" *** unexpected symbol ",(lastSymbolStart-spacesBefore));
						return null;
					}
				}	// of reading a list
				// Consumes the closing ")" so the caller sees the token after the sequence.
				getSymbol(model_S);
			}	// of reading a sequence

			return newPpvVal;
		}
	}
}
