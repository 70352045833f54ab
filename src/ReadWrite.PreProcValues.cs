/*
 * Holds the shared static state of the ReadWrite reader and preprocessor: the current source line
 * with its read position and token counters, switches that stop the writing or compiling of state
 * sequence symbols, buffers for copied lines, the preprocessor variable table, the iterator list
 * and the numbered error message tables. PreProcValue is the value held by each preProcVar and
 * PreProcParameter. A type tag selects which of its fields matter: a number, a text or bit string,
 * flat int or string lists, or a list of nested values. Its add methods grow a list only when the
 * tag and the list agree, and addToList sets the tag to pptNoType when nothing matches.
 * preProcVars maps names to positions in a list by linear search. Every field here is static, so
 * its state lasts between calls until some code resets it.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;

namespace DedAn {
    static partial class ReadWrite {
        /// <summary>
        /// Plain token record with no behaviour of its own: kind classifies the token, text holds
        /// its characters and value holds an int. Each field keeps its default value until it is
        /// assigned.
        /// </summary>
        public class Symbol {
            public SymbolType kind;
            public string text;
            public int value;
        }
        /// <summary>
        /// One Symbol shared by the whole partial class. It starts null, so an instance must be
        /// assigned before its fields are read. Every method that reads it sees the instance stored
        /// most recently, not a private copy.
        /// </summary>
        public static Symbol symbol;





        /// <summary>
        /// Starts null and is public and static, so any code can assign or replace it. Each write
        /// through it goes to whichever writer was assigned last.
        /// </summary>
        public static StreamWriter sw = null;        // all output goes to this stream


        /// <summary>
        /// Starts true, so symbols are written until something sets this to false.
        /// </summary>
        static bool writing = true;
        // switch which inhibits (false) writing symbols to state sequence files
        // in case iterators are used, symbols repeated for each iteration step are not needed

        static int stopFromLine = -1; // switch off writing state sequence symbols from this line in the source
        /// <summary>
        /// -1 serves as "not set". Being negative, it lies below lineNr's starting value of 0, so
        /// it cannot be mistaken for a real line.
        /// </summary>
        static int startIgnoring = -1; // switch off compiling state sequence symbols from this line in the source
        /// <summary>
        /// Starts at -1, which is below any real character count, so a non-negative value shows
        /// that a count has been set.
        /// </summary>
        static int ignoredChars = -1; // number of characters of this line that are ignored
        /// <summary>
        /// Starts false, meaning reading begins outside any iterator block.
        /// </summary>
        static bool inIterator = false; // true if within @IT/@ENDIT

        static string line = ""; // source line from the editor
        static string lineWr = ""; // copy of source line for writing
        static int lineNr = 0;  // current input line
        static char currChar = ' '; // current input char
        static int chPos = 0; // position where to read next char from line
        /// <summary>
        /// lastSymbolStart and lastSymbolStop both start at 0, so before any token is read the
        /// previous token's span is empty.
        /// </summary>
        static int lastSymbolStart = 0; // position where previous token started
        static int lastSymbolStop = 0; // position where preceding token stopped
        static int spacesBefore = 0; // number of space chars from the last source line char copied to output or macro buffer
                                 //  and the first char of the last identified symbol
        static int symbolsAfterStart = 0; // number of symbols in this source line after symbol start line (only used for mapping str to/from code editor lines)
        /// <summary>
        /// Starts at 0. Because it is static, it keeps counting across lines unless some code
        /// resets it.
        /// </summary>
        static int symbolsInLine = 0; // number of symbols read from this line (compiled)

        /// <summary>
        /// A tagged value. numValue belongs to pptNumScalar, and textBitValue serves both
        /// pptTextScalar and pptBits. numValues feeds pptSequence and pptSet, textValues feeds
        /// pptSequence, and listValues feeds pptTupleSequence. The lists start null, and every add
        /// path checks that the matching list is non-null. A sequence, set or tuple sequence
        /// therefore needs its list created before any element can be added.
        /// </summary>
        public class PreProcValue {
            /// <summary>
            /// pptNoType is both the state of a new empty value and the marker that addToList
            /// leaves when a value cannot be added.
            /// </summary>
            public preProcType type = preProcType.pptNoType;
            public int numValue = 0;
            /// <summary>
            /// Holds either plain text or a bit string. Only type tells the two apart, because both
            /// constructors paths store into this one field.
            /// </summary>
            public string textBitValue = "";
            /// <summary>
            /// Which of these three lists is non-null decides which branch addToList takes. A null
            /// list means the value is not of that kind, and copyValue keeps it null.
            /// </summary>
            public System.Collections.Generic.List<int> numValues = null;
            public System.Collections.Generic.List<string> textValues = null;
            public System.Collections.Generic.List<PreProcValue> listValues = null;
            /// <summary>
            /// copyValue duplicates this recursively, so a copy never shares its base with the
            /// original.
            /// </summary>
            public PreProcValue baseValue = null; // used for sets with inherited base

            /// <summary>
            /// Leaves type pptNoType, the scalars at 0 and "", and every list null. copyValue
            /// starts from this and then fills in each field.
            /// </summary>
            public PreProcValue() {
            }

            /// <summary>
            /// Builds a numeric scalar; the lists stay null, so addToList treats it as an element
            /// to add, not as a container.
            /// </summary>
            public PreProcValue(int numValue) {
                this.type = preProcType.pptNumScalar;
                this.numValue = numValue;
            }

            /// <summary>
            /// The tag becomes pptBits when bits(textValue) returns true, otherwise pptTextScalar.
            /// In both cases the string goes into textBitValue, so the two kinds share storage and
            /// differ only in the tag.
            /// </summary>
            public PreProcValue(string textValue) {
                if (bits(textValue))
                    type = preProcType.pptBits;
                else
                    type = preProcType.pptTextScalar;
                textBitValue = textValue;
            }

            /// <summary>
            /// Deep copy. The scalars and tag are copied as they are. Each non-null list is rebuilt
            /// as a new List, and nested PreProcValue elements and baseValue are copied
            /// recursively. Adding to or removing from the copy's lists therefore never changes the
            /// original, and the original's changes never reach the copy.
            /// </summary>
            public PreProcValue copyValue() {
                PreProcValue ppVal = new PreProcValue();
                ppVal.type = type;
                ppVal.numValue = numValue;
                ppVal.textBitValue = textBitValue;
                // A null base stays null. Otherwise the whole base chain is copied through
                // recursive calls, not shared.
                if (baseValue == null)
                    ppVal.baseValue = null;
                else
                    ppVal.baseValue = baseValue.copyValue();
                // Only a list that exists in the source is created in the copy. This keeps the
                // null and non-null pattern that addToList relies on.
                if (numValues != null) {
                    ppVal.numValues = new System.Collections.Generic.List<int>();
                    foreach (int num in numValues) ppVal.numValues.Add(num);
                }
                if (textValues != null) {
                    ppVal.textValues = new System.Collections.Generic.List<string>();
                    foreach (string txt in textValues) ppVal.textValues.Add(txt);
                }
                if (listValues != null) {
                    ppVal.listValues = new System.Collections.Generic.List<PreProcValue>();
                    // Each element goes through copyValue instead of being added by reference, so
                    // nested tuples are independent as well.
                    foreach (PreProcValue pptVal in listValues) ppVal.listValues.Add(pptVal.copyValue());
                }
                return ppVal;
            }

            /// <summary>
            /// Appends every string in order and keeps duplicates. It does nothing unless this is a
            /// pptSequence whose textValues already exists. Failure is silent: no exception and no
            /// type change. A null toAdd throws only when both checks pass, at toAdd.Count.
            /// </summary>
            public void addList(System.Collections.Generic.List<string> toAdd) {
                if (type == preProcType.pptSequence && textValues != null) {
                    for (int i = 0; i < toAdd.Count; i++) textValues.Add(toAdd[i]);
                }
            }

            /// <summary>
            /// Same rule for ints. Unlike addValue(int), this accepts only pptSequence: on a pptSet
            /// it adds nothing, so set uniqueness is never bypassed here.
            /// </summary>
            public void addList(System.Collections.Generic.List<int> toAdd) {
                if (type == preProcType.pptSequence && numValues != null) {
                    for (int i = 0; i < toAdd.Count; i++) numValues.Add(toAdd[i]);
                }
            }

            /// <summary>
            /// Elements are appended by reference, not copied. A later change to an added
            /// PreProcValue therefore also shows inside this tuple sequence.
            /// </summary>
            public void addList(System.Collections.Generic.List<PreProcValue> toAdd) {
                if (type == preProcType.pptTupleSequence && listValues != null) {
                    for (int i = 0; i < toAdd.Count; i++) listValues.Add(toAdd[i]);
                }
            }

            /// <summary>
            /// A pptSequence appends every int, duplicates included. A pptSet appends only ints not
            /// yet present, so the set keeps unique elements in insertion order. For example, a set
            /// holding 3 and 5 stays unchanged when 5 is added, and becomes 3, 5, 7 when 7 is
            /// added. Any other type, or a null list, is left unchanged.
            /// </summary>
            public void addValue(int toAdd) {
                if (type == preProcType.pptSequence && numValues != null) 
                    numValues.Add(toAdd);
                else if (type == preProcType.pptSet && numValues != null && !numValues.Contains(toAdd))
                    numValues.Add(toAdd);
            }
            /// <summary>
            /// Only a pptSequence with textValues accepts a string. A string added to a pptSet is
            /// dropped, because sets are only handled for ints.
            /// </summary>
            public void addValue(string toAdd) {
                if (type == preProcType.pptSequence && textValues != null)
                    textValues.Add(toAdd);
            }

            /// <summary>
            /// Adds toAdd itself, not a copy, so the tuple list and the caller share that value.
            /// </summary>
            public void addValue(PreProcValue toAdd) {
                if (type == preProcType.pptTupleSequence && listValues != null)
                    listValues.Add(toAdd);
            }

            /// <summary>
            /// Merges toAdd into this value. The first matching branch wins, so order matters.
            /// Scalars are added as one element and sequences are spliced in element by element,
            /// not nested. For example, a pptSequence holding 1 and 2 becomes 1, 2, 4 after
            /// PreProcValue(4), then 1, 2, 4, 5, 6 after a sequence holding 5 and 6. A pptSet toAdd
            /// with numValues matches no int branch. On a value that has only numValues it reaches
            /// the final else and turns this value into pptNoType.
            /// </summary>
            public void addToList(PreProcValue toAdd) {
                // These checks look only at which list of this value exists. The addValue and
                // addList called next also check this value's type. A matching branch can
                // therefore still add nothing, and type is not reset in that case.
                if (numValues != null && toAdd.type == preProcType.pptNumScalar)
                    addValue(toAdd.numValue);
                else if (numValues != null && toAdd.type == preProcType.pptSequence && toAdd.numValues != null)
                    addList(toAdd.numValues);
                else if (textValues != null && toAdd.type == preProcType.pptTextScalar)
                    addValue(toAdd.textBitValue);
                else if (textValues != null && toAdd.type == preProcType.pptSequence && toAdd.textValues != null)
                    addList(toAdd.textValues);
                else if (listValues != null && listValues.Count == 0 && toAdd.numValues != null)
                    addValue(toAdd);
                else if (listValues != null && listValues.Count > 0 && listValues[0].numValues != null && toAdd.numValues != null)
                    addValue(toAdd);
                else if (listValues != null && listValues.Count == 0 && toAdd.textValues != null)
                    addValue(toAdd);
                else if (listValues != null && listValues.Count > 0 && listValues[0].textValues != null && toAdd.textValues != null)
                    addValue(toAdd);
                else
                    type = preProcType.pptNoType;
            }
        }

        /// <summary>
        /// Wraps one passed parameter. value starts null until it is filled, so readers must expect
        /// null.
        /// </summary>
        public class PreProcParameter { 
            public PreProcValue value = null; // feteched passed value from ppVarList[parameter.screenPpVar]
        }

        /// <summary>
        /// Starts false. linesCopy starts null and copyLineNo at 0, so no copied lines exist until
        /// the buffer is created.
        /// </summary>
        static bool linesFromCopy = false;
        static int copyLineNo = 0; // number of line copy to write out
        static System.Collections.Generic.List<string> linesCopy = null; // buffer containing copied lines in copied macro executed
        /// <summary>
        /// Starts false.
        /// </summary>
        static bool copyEnd = false;

        static string saveLine = ""; // temporarily keeps source code line copy
        static bool copying = false; // true if copying macros or @COPY ciode is active


        /// <summary>
        /// Starts true, so '_' is accepted in identifiers until this is switched off.
        /// </summary>
        static bool idUnderscore = true;
        // can include '_' in id

        public static System.Collections.Generic.List<PreProcParameter> preProcParameters = null; // transfers pre-processor parameters from function call in source code to macro execution

        /// <summary>
        /// A name table backed by a public list. Lookups scan in insertion order, and the positions
        /// returned by addVar and findName stay valid only while nothing removes or reorders
        /// entries in preProcVarList.
        /// </summary>
        public class preProcVars {
            /// <summary>
            /// One named preprocessor variable. Its scope and value are set separately from its
            /// creation.
            /// </summary>
            public class preProcVar {
                public string name;
                /// <summary>
                /// ppsNoScope is the starting scope every new variable gets from the constructor.
                /// </summary>
                public enum PreProcScope { ppsNoScope, ppsGlobal, ppsLocal, ppsLine }
                public PreProcScope scope;
                public PreProcValue value;

                /// <summary>
                /// Starts with no scope and an empty pptNoType value, never null. value's fields
                /// can therefore be read at once, but a sequence still needs its list created
                /// before elements can be added.
                /// </summary>
                public preProcVar(string name) {
                    this.name = name;
                    scope = PreProcScope.ppsNoScope;
                    value = new PreProcValue();
                }
            }

            /// <summary>
            /// Public so that callers index it directly with the positions returned by findName and
            /// addVar.
            /// </summary>
            public System.Collections.Generic.List<preProcVar> preProcVarList;

            public preProcVars() {
                preProcVarList = new System.Collections.Generic.List<preProcVar>();
            }
            /// <summary>
            /// Case-sensitive ordinal comparison with string ==. It returns the first match, so
            /// with names a, b, a in the list, findName("a") gives 0. The scan is linear in the
            /// number of variables.
            /// </summary>
            public int findName(string name) {
                for (int i = 0; i < preProcVarList.Count; ++i)
                    if (preProcVarList[i].name == name)
                        return i;
                // -1 is never a valid list index, so callers can test for it before indexing
                // preProcVarList.
                return (-1); // not found
            }
            /// <summary>
            /// Appends without checking for an existing name, so calling this twice with one name
            /// creates two entries, and findName will only ever return the first. A caller that
            /// wants unique names must call findName first. The returned index is the new last
            /// position, for example 2 when two variables already exist.
            /// </summary>
            public int addVar(string name) {
                preProcVarList.Add(new preProcVar(name));
                return preProcVarList.Count - 1;
            }
        }

        /// <summary>
        /// Stays null until a preProcVars is created, so findName or addVar on it would throw until
        /// then.
        /// </summary>
        static preProcVars ppVarList = null; // preprocessor variables

        private partial class Iterators {
            /// <summary>
            /// Creates an empty iterList, so a new Iterators starts with no iterators.
            /// </summary>
            public Iterators() {
                iterList = new System.Collections.Generic.List<Iterator>();
            }
        }

        /// <summary>
        /// Stays null until an Iterators instance is assigned.
        /// </summary>
        static Iterators iterators = null; // state sequence/channel lists iterators



        /// <summary>
        /// DispError shows errTxt[nr - 100] for error nr, so the labels below are nr - 99 up to 99
        /// and nr - 98 from 101 on. A removed message keeps its slot as an empty string so that
        /// every later number still maps to its own text. Deleting an entry instead of blanking it
        /// would shift all following messages.
        /// </summary>
        static string[] errTxt = new string[] {
        // first 100 errors are source code syntax/semantic check errors
        "System identifier expected",                                                      //  1
        "Server type identifier expected in server type definition",                       //  2
        "Opening parenthesis of formal parameter list expected in server type definition", // 3
        "States redeclared in server type definition",                                     //  4
        "Parameter name expected in server type deinition",                                //  5
        "Parameter vector size expected (number)",                                         //  6
        "Parameter vector size should be at least 1",                                      //  7
        "Closing bracket expected in formal parameter vector size",                         //  8
        "Unexpected symbol in formal parameter list",                                       //  9
        "Closing parenthesis of formal parameter list expected in server type definition", // 10
        "Opening brace expected in state list",                                             // 11
        "", // 12 was removed
        "State identifier expected",                                                        // 13
        "State vector size expected",                                                       // 14
        "Fixed number expected in state vector size expression",                            // 15
        "Closing bracket expected in state vector size",                                    // 16
        "Unexpected symbol in state list",                                                  // 17
        "Services redeclared in server type definition",                                    // 18
        "Opening brace expected in services list",                                          // 19
        "", // 20 was removed
        "Service identifier expected",                                                      // 21
        "Service vector size expected",                                                     // 22
        "Fixed number expected in service vector size expression",                          // 23
        "Closing bracket expected in service vector size",                                  // 24
        "Unexpected symbol in service list",                                                // 25
        "State list missing in server type definition",                                     // 26
        "Service list missing in server type definition",                                   // 27
        "Actions expected in server or agent definition",                                   // 28
        "Opening brace expected in action list",                                            // 29
        "Opening brace expected in action input definition",                                // 30
        "Agent identifier expected in action input definition",                             // 31
        "Number or Repeater identifier expected in agent index in action input definition", // 32
        "Closing bracket expected in agent index in action input definition",               // 33
        "Dot expected between agent and server in action input definition",                 // 34
        "Server identifier expected in action input definition",                            // 35
        "Dot expected between server and service in action input definition",              // 36
        "Service identifier expected in action input definition",                           // 37
        "Number or repeater identifier expected in state or service index in action definition", // 38
        "", // 39 was removed
        "", // 40 was removed
        "Plus of minus operator expected in state or service index in action definition",   // 41
        "Number or repeater name expected as second argument in state or service index in action definition", // 42
        "Only one argument may be repeater name in state or service index in action definition", // 43
        "", // 44 was removed
        "Closing bracket expected in state or service index in action definition",          // 45
        "Comma expected between input message and server state in action input definition", // 46
        "Server identifier expected in action input definition",                            // 47
        "Dot expected between server and state in action input definition",                 // 48
        "State identifier expected in action input definition",                             // 49
        "Closing brace expected in action input definition",                                // 50
        "Arrow expected between input and output of action definition",                     // 51
        "",  // 52 was removed
        "Opening brace expected in action output definition",                               // 53
        "Agent or server identifier expected in action output definition",                  // 54
        "Number or repeater identifier expected in agent or server index in action output definition", // 55
        "Closing bracket expected in agent index in action output definition", // 56
        "Dot expected between agent and server in action output definition", // 57
        "Continuation server identifier expected in action output definition", // 58
        "Dot expected between continuation server and continuation service in action output definition", // 59
        "Continuation service identifier expected in action output definition", // 60
        "Comma expected between output message and server state in action output definition", // 61
        "Server identifier expected in action output definition", // 62
        "Dot expected between server and output state in action output definition", // 63
        "Output state identifier expected in action output definition", // 64
        "Closing brace expected in action input definition", // 65
        "Repeater identifier expected in action definition", // 66
        "Equal sign expected after repeater identifier", // 67
        "Repeater lower limit number expected", // 68   
        "Repeater lower limit should be at least 1", // 69
        "Range symbol (double dot) expected between lower and upper limits of repeater", // 70
        "Number expected as upper limit of range", // 71
        "", // 72 was removed
        "Closing angle bracket expected in repeater", // 73
        "", // 74 was removed
        "Server variable redeclared", // 75
        "Server vector size should be a number", // 76
        "Closing bracket expected in server vector size definition", // 77
        "Server type identifier expected", // 78
        "Server type redefined", // 79
        "Repeater upper limit number expected", // 80
        "Agent variable redeclared", // 81
        "Agent vector size should be a number", // 82
        "Agent vector size should be at least 1", // 83
        "Closing bracket expected in agent vector size definition", // 84
        "Agent type identifier expected", // 85
        "Semicolon expected at the end of agent variables declaration", // 86
        "Server vector size should be at least 1", // 87
        "Arrow expected after \"init\" phrase", // 88
        "No such server type", // 89
        "Opening brace expected at the beginning of variables initialization", // 90
        "Only one repeater allowed in variable vector initialization", // 91
        "Repeater identifier expected", // 92
        "Repeater redeclared", // 93
        "", // 94 was removed
        "", // 95 was removed
        "", // 96 was removed
        "", // 97 was removed
        "", // 98 was removed
        "", // 99 was removed
        "Repeater identifier not allowed as server or agent index if no repeater defined for the variable", // 101
        "Server or agent variable identifier expected in intialization part",   // 102
        "Number or repeater identifier expected in server or agent variable index in intialization part", // 103
        "Repeater identifier expected as server or agent variable index in initialzation part", // 104
        "Server or agent variable index should be at least 1", // 105
        "Server or agent variable index greater than vector size", // 106
        "Closing bracket expected in server or agent variable index", // 107
        "Repeater identifier required as server or agent index if repeater is defined for the variable", // 108
        "Repeater not allowed in actual parameter index for variable not being a vector", // 109
        "Repeater cannot be used for variable not being a vector", // 110
        "Server or agent variable vector smaller than repeater upper range", // 111
        "Server of agent index should be used for vector variable", // 112
        "Unexpected symbol in initialization part", // 113
        "Initalized server or agent variable not declared", // 114
        "Server type not defined", // 115
        "Agent type not defined", // 116
        "Opening parenthesis of actual parameter list expected in server or agent initialization", // 117
        "Actual parameter (server or agent) not declared", // 118
        "Number or repeater identifier expected in actual parameter (server or agent) variable index in actual parameter list of variable initialization", // 119
        "Upper limit of a range should be a number in actual parameter list of the server or agent variable initialization", // 120
        "Upper limit of the range should not br less than lower limit", // 121
        "Closing bracket expected in actual parameter (server or agent) variable index in server or agent variable initialization", // 122
        "Closing parenthesis of actual parameter list expected in server or agent variable initialization", // 123
        "Dot expected after closing parenthesis in server or agent variable initialization", // 124
        "Iniatal state of the server variable expected after actual parameter list in server variable initialization", // 125
        "Undefined initial state identifier after actual parameter list in server variable initialization", // 126
        "Identifier expected as formal parameter (server) type", // 127
        "Identifier expected as formal parameter (agent) type", // 128
        "Repeater identifier not defined in formal parameter index in server or agent variable initialization", // 129
        "Colon not allowed after repeater identifier in formal parameter index in server or agent variable initialization", // 130
        "Range symbol (double dot) not allowed after repeater identifier in formal parameter index in server or agent variable initialization", // 131
        "Number or repeater identifier expected in initial state index of server variable initialization", // 132
        "Closing bracket expected in initial state index of server variable initialization", // 133
        "Closing bracket expected in initial server index of agent variable initialization", // 134
        "Closing bracket expected in initial service index of agent variable initialization", // 135
        "Number expected in initial service index of agent variable initialization", // 136
        "Number expected in initial state index of server variable initialization", // 137
        "", // 138 was removed
        "Unexpected symbol in server variables list", // 139
        "Colon expected in \"agent\" phrase", // 140
        "Unexpected symbol in agent types list", // 141
        "Agent type identifier redeclared", // 142
        "", // 143 was removed
        "", // 144 was removed
        "Dot expected before initial server definition in agent variable initialization", // 145
        "Initial server identifier expected in agent variable initialization", // 146
        "Undefined initial server identifier in agent variable initialization", // 147
        "Number expected in initial server index in agent variable initialization", // 148
        "Initial service identifier expected in agent variable initialization", // 149
        "Dot expected after initial server definition in agent variable initialization", // 150
        "Undefined type of initial server in agent variable initialization", // 151
        "Undefined initial service identifier in agent variable initialization", // 152
        "Number expected in initial service index in agent variable initialization", // 153
        "", // 154 was removed
        "", // 155 was removed
        "", // 156 was removed
        "", // 157 was removed
        "Number or repeater identifier expected in initial server index of agent variable initialization", // 158
        "Repeater identifier not defined in initial server index in agent variable initialization", // 159
        "", // 160 was removed
        "", // 161 was removed
        "", // 162 was removed
        "Number or repeater identifier expected in initial service index of agent variable initialization", // 163
        "Repeater identifier not defined in initial service index in agent variable initialization", // 164
        "", // 165 was removed
        "", // 166 was removed
        "State vector size should be at least 1 in server type definition", // 167
        "Service vector size should be at least 1 in server type definition", // 168
        "Number or repeater identifier expected in server index in action input definition", // 169
        "Closing bracket expected in server index in action input definition", // 170
        "Number or repeater identifier expected in continuation server index in action output definition", // 171 
        "Closing bracket expected in continuation server index in action output definition", // 172
        "Identifier of agent type expected in agent type definition", // 173
        "Agent type identifier redeclared in agent type definition", // 174
        "Opening parenthesis of formal parameter list expected in agent type definition", // 175
        "", // 176 was removed
        "Formal parameter identifier expected in parameter list of agent type identifier", // 177
        "Formal parameter vector size should be at least 1", // 178
        "Closing bracket expected in formal parameter size in agent type definition", // 179
        "Parameter type identifier expected in formal parameter size in agent type definition", // 180
        "Unexpected symbol in formal parameter list of agent type definition", // 181
        "Closing parenthesis of formal parameter list expected in agent type definition", // 182
        "Colon expected after \"agent\" phrase in agent type definition", // 183
        "Undefined agent type in agent variable initialization", // 184
        "", // 185 was removed
        "", // 186 was removed
        "", // 187 was removed
        "", // 188 was removed
        "Dot expected before initial server difinition in server variable initialization", // 189
        "Undefined server type in server variable initialization", // 190
        "Undeclared server variable identifier in server variable initialization", // 191
        "Initial server identifier expected in agent variable initialization", // 192
        "Undefined initial server idenfifier in agent variable initialization", // 193
        "Number expected in initial server index in agent varianle initialization", // 194
        "Dot expected after initial server definition in agent variable initialization", // 195
        "Identifier on initial service expected in agent variable initialization", // 196
        "Undefined initial server type in agent variable initialization", // 197
        "Undefined initial service in agent variable initialization", // 198
        "", // 199 was removed
        "Number or repeater identifier expected in initial server index in agent variable initialization", // 200
        "Number or repeater identifier expected in initial service index in agent variable initialization", // 201
        "Identifier of initial state expected in server variable initialization", // 202
        "Undeclared initial server variable indentifier in server variable initialization", // 203
        "Number expected in initial state index in server variable initialization", // 204
        "", // 205 was removed
        "", // 206 was removed
        "Undefined initial state identifier in server variable initialization", // 207
        "Indexed initial server state is not a vector", // 208
        "Number or repeater identifier expected in initial state index in server variable initialization", // 209 
        "", // 210 was removed
        "More actual sever parameters than formal server parameters in server or agent variable initialization", // 211
        "More actual agent parameters than formal agent parameters in server variable initialization", // 212 
        "", // 213 was removed
        "", // 214 was removed
        "", // 215 was removed
        "", // 216 was removed
        "No server types in model", // 217
        "No server variables in model", // 218
        "No agent types in model", // 219
        "No agent variables in model", // 220
        "", // 221 was removed
        "", // 222 was removed
        "Server types definition expected", // 223
        "Server variables not declared", // 224
        "Agent variables not declared", // 225
        "Variables not initialized", // 226
        "",                          // 227 was left empty       
        "Agent types definition expected",                     // 228
        // from here on there are errors in all channel/clock constraints in DedAn and/or BCSys
        "Number expected as action time",                      // 229    
        "Number expected as action time upper bound",          // 230 
        "Action time must be closed by right parenthesis or right angle bracket", // 231
        "Action time upper bound must be greater than lower bound", // 232
        "clock condition or reset repeated",                                  // 233    
        "clock condition opening parenthesis or reset expected",              // 234                 
        "lower or upper bound (number) expected in clock condition",         // 235
        "closing parenthesis expected in clock condition",                   // 236
        "instance number or clock condition expected after question mark",   // 237
        "number expected as modulo",                                        // 238
        //from here on there are errors in state/channel constraint lists
        "instance condition repeated",                                  // 239  
        "upper clock condition less than lower clock condition",        // 240  
        "opening brace expected in bounds definition",                  // 241
        "question mark expected in bounds definition",                  // 242  
        "question mark expected in bounds definition after instance number",      // 243   
        "clock symbol missing in bounds definition",                   // 244    
        "opening parenthesis expectd in bounds definition",            // 245  
        "number expectd as modulo value",                              // 246
        "modulo value cannot be 0",                                    // 247
        "lower time bound expected (number)",                          // 248
        "comma expected between lower anf upper time bound",           // 249 
        "upper time bound expected (number)",                          // 250
        "state name expected in bounds definition",                       // 251 
        "state not found in bounds definition",                           // 252
        "number expected as state index",                                 // 253
        "state index cannot be 0",                                        // 254
        "state is not a vector in bounds definition",                     // 255 
        "state index greater than vector size",                           // 256
        "closing bracket missing in state index in bounds definition",   // 257 
        "state name expected in bounds definition",                      // 258  
        "opening brace expected in channel time bounds definition", // 259
        "closing brace expected in channel time bounds definition", // 260
        "number expected as channel time bound",                // 261   
        "closing parenthesis expected in channel time bound"   ,// 262
        "arrow expected in channel time bound",                // 263   
        "server identifier expected in channel time bound",    //  264 
        "unknown server name in channel time bound",           // 265   
        "target server is not a vector (in channel time bound)",      // 266 
        "source server is not a vector (in channel time bound)",      // 267 
        "number expected as server index (in channel time bound)", // 268   
        "number expected after modulo operator (in channel time bound)", // 269   
        "0 cannot be used in modulo expression (in channel time bound)", // 270   
        "opening parethesis expected in channel time bound",     // 271  
        "closing bracket expected in server index (in channel time bound)", // 272  
        ""                                                  // 273  was removed         
        };


        // semantic check errors must be last, in proper order , 
        // the value  of the semErrMax parameter detemines if the following error message is taken to be a semantic check error
        static string[] semErrTxt = new string[] {
            // semantic check errors are appended to the end of error list
            "Server variable has no type", // 1
            "Server variable redeclared",  // 2
            "Server variable id equal to agent type",  // 3
            "Server variable id equal to agent variable", // 4
            "Server variable is a vector, index expected", // 5
            "Server variable is not a vector, index not expected", // 6
            "Lack of server variable actual server parameter", // 7
            "Server variable actual server parameter is identical to server variable id", // 8
            "Server actual parameter server type missing", // 9
            "Server actual parameter server type not defined", // 10
            "Lack of server variable actual agent parameter", // 11
            "Server variable actual agent-parameter is identical to server variable id", // 12
            "Server actual parameter agent type missing",  // 13
            "Server actual parameter agent type not defined", // 14
            "Initial state of server variable missing", // 15
            "Initial state index greater than state vector size", // 16
            "Initial state not defined for server variable", // 17
            "Server variable type missing", // 18
            "Actual server-parameter of server variable redeclared", // 19
            "Actual agent-parameter of server variable redeclared", // 20
            "Agent variable type missing", // 21
            "Agent variable id redeclared", // 22
            "Agent variable id equal to server type", // 23
            "Number of server-parameters does not match", // 24
            "Agent variable is a vector, index expected", // 25
            "Agent variable is not a vector, index not expected", // 26
            "Number of agent-parameters does not match", // 27
            "", // 28 was removed
            "", // 29 was removed
            "", // 30 was removed
            "", // 31 was removed
            "", // 32 was removed
            "", // 33 was removed
            "", // 34 was removed
            "Initial service not defined for agent variable", // 35
            "Initial service index greater than service vector size", // 36
            "Agent variable id equal to server variable", // 37
            "Agent variable type undefined", // 38
            "Initial server of agent variable is not a vector, index not expected", // 39
            "Agent variable is a vector, index expected", // 40
            "", // 41 was removed
            "Agent variable formal server parameter index greater than vector size", // 42
            "Agent variable initial service index greater than vector size", // 43
            "Agent variable initial server type not defined", // 44
            "Agent variable initial server is not a formal parameter", // 45
            "Agent variable initial service not defined in initial server type", // 46
            "Agent variable inistal server undeclared", // 47
            "", // 48 was removed
            "Agent variable actual server parameter is identical to agent variable id", // 49
            "", // 50 was removed
            "Server type id redefined", // 51
            "Server type id equal to agent type", // 52
            "Server type id equal to agent variable", // 53
            "Server type formal server parameter missing", // 54   
            "Server type formal server parameter redefined", // 55
            "Server type formal server parameter type undefined", // 56
            "Server type formal agent parameter undefined", // 57 
            "Server type formal agent parameter redefined", // 58 
            "Server type formal agent parameter type undefined", // 59
            "", // 60
            "Agent type id redefined", // 61
            "Agent type id equal to server type", // 62
            "Agent type id equal to server variable", // 63
            "Agent type formal server parameter missing", // 64
            "Agent type formal server parameter redefined", // 65
            "Agent type formal server parameter type undefined", // 66
            "Number of server variable actual server parameters does not mach number of formal server type server parameters", // 67
            "Number of server variable actual agent parameters does not mach number of formal server type agent parameters", // 68
            "Number of agent variable actual server parameters does not mach number of formal agent type server parameters", // 69
            "Server missing in action", // 70
            "Server index forbiden in action", // 71
            "Third repeater declared while first or second one missing in action", // 72
            "Third repeater id redeclared in action", // 73
            "", // 74
            "Second repeater declared while first one missing in action", // 75 
            "Second repeater id redeclared in action", // 76
            "", // 77
            "", // 78
            "Continuation service or continuation service index forbidden while continuation server not defined in action", // 79   
            "Continuation server index forbidden while continuation server not defined in action", // 80
            "Continuation server index should be at least 1 in action",  // 81  
            "Continuation server or continuation server index forbidden while continuation service not defined in action", //  82
            "Continuation service index forbidden while continuation service not defined in action",                       //  83
            "Continuation service index should be at least 1 in action",                                                  // 84
            "Agent missing in action",                                                                                 // 85
            "Agent index should be at least 1 in action",                                                              // 86
            "Service missing in action",                                                                              // 87
            "Service index should be at least 1 in action",                                                            // 88
            "State missing in action",                                                                         // 89
            "State index should be at least 1 in action",                                                      // 90
            "Continuation state missing in action",                                                            // 91
            "Continuation state index should be at least 1 in action",                                         // 92
            "Service is not a vector, index not expected",                                                     // 93
            "Service index greater than service vector size",                                                  // 94
            "Undefined sevice in action",                                                                      // 95
            "No continuation server defined, continuation service index forbidden in action",                  // 96
            "Continuation service is not a vector, index not expected in action",                              // 97
            "Continuation service index in action greater than service vector size",                           // 98
            "Undefined continuation sevice in action",                                                         // 99
            "Continuation service is a vector, index expected in action",                                      // 100
            "Continuation server is a vector, index expected in action",                                       // 101
            "State is a vector, index expected in action",                                                     // 102
            "State index in action greater than state vector size",                                            // 103
            "Undefined state in action",                                                                        // 104
            "Continuation state is a vector, index expected in action",                                        // 105
            "Continuation state index in action greater than state vector size",                               // 106
            "Undefined continuation state in action",                                                           // 107
            "Formal agent parameter is a vector, index expected in action",                                      // 108
            "Agent index in action greater than formal agent parameter vector size",                             // 109
            "Server index should be at lest 1 in action",                                                       // 110
            "Expression not allowed in server or agent index in action",                                         // 111
            "Second argument forbidden without operator in index",                                                // 112
            "Operator forbidden without second argument in index",                                              // 113
            "Both arguments cannot be repeaters in index",                                                       // 114
            "Undefined repeater id used in index",                                                               // 115 
            "Index value should be at least 1 in action",                                                        // 116
            "Agent index forbidden in action",                                                                    // 117
            "Server missing in action",                                                                           // 118
            "Formal server parameter is a vector, index expected in action",                                      // 119
            "Server index in action greater than formal server parameter vector size",                              // 120
            "Expression in index suspected to have value at least 1",                                            // 121
            "Wrong agent id in action",                                                                           // 122
            "Server vector size does not match number of sever instances",                                        // 123
            "Continuation server not in parameters"    // 124
            };
    }
}
