/*
 * Reads a line-based trace file into a fixed-size simulator state (a location vector, integer
 * variables and a matrix of clock difference bounds) and shows each state and transition as text
 * in a ViewText dialog. read_trace drives the parse. It calls getState once, then alternates
 * getState and getTransition until the stream ends, so each block in the file must end with a '.'
 * line for the readers to stay in step. getState overwrites the shared locations, integers and dbm
 * arrays in place and renders them into a string. Separately, read_model loads an XML file and
 * walks the children of its nta root element.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
namespace DedAn
{
    /// <summary>
    /// Holds one simulator state at a time; its arrays are sized by the constants below and reused
    /// for every state read from a trace.
    /// </summary>
    class Tracer
    {
        const int processCount = 20;
        const int variableCount = 20;
        const int clockCount = 10;
        /// <summary>
        /// Marks an unbounded clock difference; getState leaves entries with this value out of the
        /// CLOCKS listing.
        /// </summary>
        const int INFINITY = 0x3fffffff;
        /// <summary>
        /// One entry of the clock bound matrix: a bound value and whether the comparison is strict
        /// (&lt;) or not (&lt;=).
        /// </summary>
        class bound_t{
            public int value;
            public bool strict;
            public bound_t()
            {
                value = 31;
                strict = true;
            }
            public bound_t(int value, bool strict)
            {
                this.value = value;
                this.strict = strict;
            }
            /// <summary>
            /// Builds an unbounded entry; the caller chooses only the strictness.
            /// </summary>
            public bound_t(bool strict)
            {
                this.value = INFINITY;
                this.strict = strict;
            }
        }
        /*
         basic global data for simulator
         locations - current location vector
         integers - current values of integer variables
         dbm - current clock valuation	 
         */
        int[] locations;
        int[] integers;
        bound_t[] dbm;
        /// <summary>
        /// Used only for its value, which getState compares against to skip unbounded entries.
        /// </summary>
        static bound_t infinity = new bound_t(INFINITY, true);
        static bound_t zero = new bound_t(0, false);

        //default constructor initalizes locations and integers to zero, all clock bounds to infinity
        public Tracer()
        {
            int p, c, l, v;
            locations = new int[processCount];
            for (p = 0; p < processCount; p++)
                locations[p] = 0;
            integers = new int[variableCount];
            for (v = 0; v < variableCount; v++)
                integers[v] = 0;
            // The matrix is stored flat, row by row: the bound for clock i minus clock j sits at i
            // * clockCount + j, so with 10 clocks the pair (2,3) is entry 23. Every entry,
            // including the diagonal, starts unbounded.
            dbm = new bound_t[clockCount*clockCount];
            for (l = 0; l < clockCount; l++)
                for (c = 0; c < clockCount; c++)
                    dbm[l * clockCount + c] = new bound_t(true);
        }
        private void loadIF(string file)
        {
        }
        /// <summary>
        /// Reads one state block from lsr into locations, dbm and integers, and returns its text
        /// form through state. The expected layout is one location number per line up to a '.'
        /// line, then clock triples (row index, column index, encoded bound) each followed by a '.'
        /// line, with a second '.' closing the clock section, then variable values up to a '.'
        /// line. If the stream is already at its end, state is left unchanged.
        /// </summary>
        void getState(StreamReader lsr,ref string state)
        {
            if (lsr.EndOfStream) return;
            string s = lsr.ReadLine();
            // Every line is indexed at position 0, so an empty line throws
            // IndexOutOfRangeException.
            char c = s[0];
            int l;
            int def;
            int location, index, value;
            state = "State loc(";
            l = 0;
            // Collects location numbers in file order into locations[0], locations[1] and onward;
            // the loop ends at the '.' line or at end of stream, and locations has room for
            // processCount entries.
            while (c != '.')
            {
                def = 0;
                c = s[0];
                if (c != '.')
                {
                    def = int.Parse(s);
                    locations[l] = def;
                    l++;
                    state = state + " " + def.ToString();
                }
                if (!lsr.EndOfStream)
                {
                    s = lsr.ReadLine();
                    c = s[0];
                }
                else break;
            }
            state = state + ") ";
            // Reads the first line after the location terminator; a '.' here means the state has
            // no clock entries.
            if (!lsr.EndOfStream)
            {
                s = lsr.ReadLine();
                c = s[0];
            }
            while (!lsr.EndOfStream && c != '.')
            {
                value = 0;
                index=0;
                location=0;
                index = int.Parse(s);
                if (!lsr.EndOfStream)
                {
                    s = lsr.ReadLine();
                    location = int.Parse(s);
                    if (!lsr.EndOfStream)
                    {
                        s = lsr.ReadLine();
                        value = int.Parse(s);
                        // The file stores the bound shifted left by one with the strictness in the
                        // low bit: 5 becomes value 2, strict; 4 becomes value 2, non-strict. The
                        // shift is arithmetic, so -3 gives value -2, strict.
                        dbm[index * clockCount + location].value = value >> 1;
                        dbm[index * clockCount + location].strict = (value & 1) == 1;
                    }
                    if (!lsr.EndOfStream)
                    {
                        s = lsr.ReadLine();
                        c = s[0];
                    }
                    // A '.' after a triple is a separator; reading past it yields either the next
                    // triple's row index or a second '.', which ends the clock section.
                    if (!lsr.EndOfStream && c == '.')
                    {
                        s = lsr.ReadLine();
                        c = s[0];
                    }
                }
                // Echoes the raw entry as just read, e.g. row 0, column 1, encoded 5 gives
                // c[0,1]=(2.True).
                state = state + "c["+index.ToString()+","+location.ToString()+"]=("+(value>>1).ToString()+"."+((value&1)==1).ToString()+") ";
             }
             state = state+"CLOCKS( ";
             // Lists every off-diagonal bound that is not unbounded, e.g. row 0, column 1 holding
             // (2, strict) prints c[0]-c[1]<2. Because dbm is never reset between states, entries
             // set while reading earlier states also appear here.
             for (int i1=0;i1<clockCount;i1++)
                 for (int j1 = 0; j1 < clockCount; j1++)
                 {
                     if (i1 != j1)
                     {
                         bound_t b = dbm[i1 * clockCount + j1];
                         if (b.value != infinity.value)
                         {
                             state = state + "c[" + i1.ToString() + "]-" + "c[" + j1.ToString() + "]";
                             state = state + (b.strict ? "<" : "<=") + (b.value).ToString()+" ";
                         }
                     }
                 }
                 state = state + ") ";  
                         
             // Reads past the line that closed the clock section; if the next line is not '.', it
             // starts the variable values.
             if(!lsr.EndOfStream)
             {
                s = lsr.ReadLine();
                c = s[0];
              }
             if (!lsr.EndOfStream && c != '.')
             {
                 state = state + " vars(";
                 int v1 = 0;
                 // Values fill integers from index 0 in file order, each prefixed by a comma, so
                 // the values 3 and 7 render as vars(,3,7).
                 while (!lsr.EndOfStream && c != '.')
                 {
                     def = 0;
                     c = s[0];
                     if (c != '.')
                     {
                         def = int.Parse(s);
                         integers[v1] = def;
                         v1++;
                         state = state + ","+def.ToString();
                     }
                     if (!lsr.EndOfStream)
                     {
                         s = lsr.ReadLine();
                         c = s[0];
                     }
                 }
                 state = state + ") ";
                 
             }
        }
        /*
         *  Config input 
         */
        public void read_model(string path)
        {
            // Parses the file into a fresh XMLmodel; nothing from it is kept in this Tracer's
            // arrays.
            XMLmodel inputModel = new XMLmodel();
            inputModel.read(path);
        }
        /// <summary>
        /// Walks an XML model file: the nta root's declaration, template and system children, and
        /// inside each template its name, parameter, declaration, location and init elements,
        /// reading each value into a local.
        /// </summary>
        class XMLmodel
        {
            private bool newxta;
            private bool nta;
            private int bottomPrechart;
            private string currentType;
            private string currentMode;
            /// <summary>
            /// Shows a warning box with an OK button; err is passed as the box's caption, after the
            /// fixed message text.
            /// </summary>
            private void DispErr(string err)
            {
                MessageBox.Show("XML error !",err,MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }
            public void read(string path)
            {
                XmlDocument doc=new XmlDocument();
                // XmlDocument.Load throws on a missing file or malformed XML; nothing here catches
                // it, so the exception reaches the caller.
                doc.Load(path);
                // Only a root element named nta is accepted; any other root is reported through
                // DispErr and the rest of the file is ignored.
                XmlNode aux=doc.SelectSingleNode("/nta");
                if(aux==null) {
                    DispErr("brak /nta");
                } else {
                         XmlNodeList l=aux.ChildNodes;
                         foreach(XmlNode n in l) {
                                 string s=n.Name;
                                 switch( s) {
                                         case "declaration":
                                             {
                                                 break;
                                             }
                                         case "template":
                                             {
                                                 XmlNodeList ll = n.ChildNodes;
                                                 foreach (XmlNode nn in ll)
                                                 {
                                                     string ss = nn.Name;
                                            switch (ss) {
                                                case "name":
                                                {
                                                    string name=  nn.InnerText;
                                                    break;
                                                }
                                                case "parameter":
                                                {
                                                    string parameter= nn.InnerText;
                                                    break;
                                                }
                                                case "declaration":
                                                {
                                                    string declaration= nn.InnerText;
                                                    break;
                                                }
                                                case "location":
                                                {
                                                    // Attributes[...] yields null when the attribute is
                                                    // absent, so a location without an id, like a label
                                                    // without kind or an init, source or target without
                                                    // ref, throws NullReferenceException.
                                                    string id= nn.Attributes["id"].Value;
                                                    XmlNodeList lll = nn.ChildNodes;
                                                    foreach( XmlNode nnn in lll) {
                                                            string sss=nnn.Name;
                                                            switch (sss) {
                                                                    case "name": {
                                                                            string location_name = nnn.InnerText;
                                                                            break;
                                                                    }
                                                                    case "label":
                                                                    {
                                                                            string kind=nnn.Attributes["kind"].Value;
                                                                            string invariant=nnn.InnerText;
                                                                            break;
                                                                    }
                                                            }   
                                                    }//foreach
                                                    break;
                                                }
                                                case "init": {
                                                        string initID= nn.Attributes["ref"].Value;
                                                        break;
                                                }
                                                case "tarnsition": {
                                                        XmlNodeList llll=nn.ChildNodes;
                                                        // Reads the source and target ref attributes and any
                                                        // label kind and text among this element's children.
                                                        foreach( XmlNode nnnn in llll) {
                                                                string ssss=nnnn.Name;
                                                                switch(ssss) {
                                                                    case "source": {
                                                                            string srcID=nnnn.Attributes["ref"].Value;
                                                                            break;
                                                                    }
                                                                    case "target": {
                                                                            string targetID=nnnn.Attributes["ref"].Value;
                                                                            break;     
                                     
                                                                    }
                                                                    case "label": {
                                                                            string labelKind=nnnn.Attributes["kind"].Value;
                                                                            string labelText=nnnn.InnerText;
                                                                            break;
                                                                    }
                                                                }
                                                        }
                                                        break;
                                    }//case transition
                                                }
                                                  }
                                                 break;
                                        }
                                        case "system": {
                                            // The system element's whole text content is read as
                                            // one string.
                                            string declaration=n.InnerText;
                                            break;
                                        }
                                 }//s
                         }//foreach   
                 }//else
            }
        }
        /// <summary>
        /// Reads one transition block of lines up to a '.' line. Each line of exactly two
        /// space-separated integers P Q is rendered as procP-&gt;(Q-1), so "3 5" becomes
        /// proc3-&gt;4. Lines with any other field count add nothing. If the stream is already at
        /// its end, the method returns at once and leaves trans unchanged.
        /// </summary>
        void getTransition(StreamReader lsr,ref string trans)
        {
            if (lsr.EndOfStream) return;
            string s = lsr.ReadLine();
            char c = s[0];
            trans = "Transition ";
            while (!lsr.EndOfStream && c != '.')
            {
                
                string[] ss = s.Split(' ');
                if (ss.Length == 2)
                {
                    trans = trans + "proc" + int.Parse(ss[0]) + "->" + (int.Parse(ss[1]) - 1)+" ";
                }
                if (!lsr.EndOfStream)
                {
                    s = lsr.ReadLine();
                    c = s[0];
                }
            }
        }
        /// <summary>
        /// Opens the trace, renders the first state, then repeatedly reads a state followed by a
        /// transition until end of file. Each piece is appended to a new ViewText window, which is
        /// then shown modally with the path in its title.
        /// </summary>
        public void read_trace(string path)
        {
            string state = "";
            ViewText views;
            state = "";
            views = new DedAn.ViewText();
            views.ClearText();
            using (StreamReader file = File.OpenText(path))
            {
                // The first state has no preceding transition, so it is read alone before the loop
                // pairs each later state with the transition block that follows it.
                getState(file, ref state);
                views.AddText(state);
                while (!file.EndOfStream)
                {
                    state = "";
                    string trans = "";
                    getState(file, ref state);
                    getTransition(file, ref trans);
                    // These exact strings are what getState and getTransition produce when a block
                    // held no locations or no two-field move lines, so such empty blocks are not
                    // shown.
                    if(state!="State loc() ")  views.AddText(state);
                    if(trans!="Transition ") views.AddText(trans);
                }
            }
            views.Text = "Trace " + path;
            // ShowDialog blocks until the window is closed; the file was already closed when the
            // using block ended.
            views.ShowDialog();

        }
    }
}
