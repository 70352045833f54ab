/*
 * Lets a user view and edit a server type's automaton as a drawing. Each state instance is a
 * circle on workPanel with a floating name label, and each expanded action is an arc from its
 * server state to its continuation state. The constructor copies the chosen server type, or starts
 * an empty one, and then calls BuildAutomaton. BuildAutomaton copies the states once into
 * stateList, places unplaced instances on a grid of unitUpDown pixels, rebuilds the name labels
 * and derives the arcs from plainAct. workPanel_Paint draws each arc through a bend point from
 * PlaceNail, and FindOb maps a click to a state or arc. workPanel_MouseClick acts by the checked
 * mode button, and every rebuild clears selState and selActArc, so DispSelState is called again
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace DedAn
{
    public partial class AutoShape : Form
    {
        /// <summary>
        /// Taken once in the constructor from workPanel's display rectangle, after the far-off
        /// placeholder label has been added.
        /// </summary>
        public Size workPanelSize;
        public Size workPanelArea;

        //states, actions and arcs of displayed automaton
        public List<State> states = null;
        /// <summary>
        /// Working copies of the server type's states. They are made only when BuildAutomaton finds
        /// this list null, and later rebuilds keep it. Moved positions in each entry's where and
        /// namePos lists therefore survive until okButton_Click stores the list in
        /// serverType.states.
        /// </summary>
        public List<Model_S.State> stateList = null;
        /// <summary>
        /// Recreated by every BuildAutomaton, with one Arc per action in plainAct, in the same
        /// order.
        /// </summary>
        public List<Arc> arcs = null;
        /// <summary>
        /// The expanded action list the arcs come from. TransitionAdded replaces it with
        /// model_S.globalActions after rerunning the expansion.
        /// </summary>
        protected List<Model_S.Action> plainAct;

        /// <summary>
        /// The selected drawn instance, painted blue and listed in statePanel; null when no state
        /// is selected.
        /// </summary>
        protected State selState = null;
        private Model_S.Action selAction = null;
        /// <summary>
        /// The selected arc. workPanel_Paint highlights every arc with the same end names and
        /// indices, while PlaceNail and DispSelState compare by reference.
        /// </summary>
        protected Arc selActArc = null;

        private double oscale = 100;
        private long iscale = 100;
        private long len = 100;
        private double newlen_ = 100;
        private long newlen = 100;
        private long vscale = 100;

        private Graphics wGraph;
        /// <summary>
        /// Pen for unselected arcs: dark grey, 2 pixels wide, with round caps at both ends.
        /// </summary>
        private Pen penArc;
        /// <summary>
        /// Same shape as penArc but black, used for arcs drawn in the selected style.
        /// </summary>
        private Pen penSelArc;

        /// <summary>
        /// Set after an edit is accepted. While it is true, closing without OK asks before
        /// discarding.
        /// </summary>
        private bool change;
        public bool lewy, prawy, popLewy, popPrawy;

        /// <summary>
        /// Drawing surface of workPanel kept for the form's lifetime. workPanel_Paint clears
        /// through e.Graphics but draws arcs and states through this object, in client coordinates.
        /// </summary>
        private Graphics graphicsObj;
        /// <summary>
        /// Graphics of calePolePanel, created in the constructor after that panel is sized.
        /// </summary>
        private Graphics graphicsAll;
        private Image backImg;
        private Image backImgAll;

        private long whereX, whereY;

        private int ile;
        private int maxCap, maxSta, maxFork, maxJoin, maxJunct, maxSeg;

        private string[] paramOg;

        private int forceId;
        private int forceSect;
        private long forceNum;
        private string forceName;
        private long forceXname, forceYname;
        private bool moving, movingName;
        /// <summary>
        /// The model being edited. okButton_Click stores the server type in its serverTypes, and
        /// TransitionAdded reads the dialog's action from modAction and the expanded list from
        /// globalActions.
        /// </summary>
        protected Model_S model_S;
        /// <summary>
        /// The working server type: a copy of the matched entry or a new one. The transition dialog
        /// refers to it, and okButton_Click puts it into the model.
        /// </summary>
        protected Model_S.ServerType serverType;
        /// <summary>
        /// Index of the edited type in model_S.serverTypes, or -1 for a new type. The -1 makes
        /// okButton_Click append instead of replace.
        /// </summary>
        private int servTypInd;
        private double showWalkDist;

        private Label[] simCounters;
        private Label[] dispNamesSt;
        private Label[] simNamesCap;

        /// <summary>
        /// Endpoints of one straight half of an arc, used by FindOb for hit testing.
        /// </summary>
        private class Segment
        {
            public int X1, X2, Y1, Y2;
        }

        /// <summary>
        /// One drawn instance of a model state. ind is 0 for a state whose count is 0, and 1 to
        /// count otherwise. The instance's position is therefore where[0] or where[ind - 1].
        /// </summary>
        public class State
        {
            /// <summary>
            /// The stateList entry. All instances of one indexed state share it, together with its
            /// where and namePos lists.
            /// </summary>
            public Model_S.State state;
            public int ind;
            /// <summary>
            /// Centre of the circle in panel content coordinates; AutoScrollPosition is added only
            /// when drawing or placing labels.
            /// </summary>
            public System.Drawing.Point statePos;
        }

        public class Arc
        {
            public Model_S.Action action;

            /// <summary>
            /// Names and indices are copied from the matched State; they stay null and 0 when no
            /// state matched.
            /// </summary>
            public string nameFrom;
            public int indFrom;
            public State stateFrom;
            /// <summary>
            /// The source state's centre, moved half a state size towards the target on each axis
            /// where the two differ, so the line starts at the edge of the circle's box.
            /// </summary>
            public System.Drawing.Point from;

            public string nameTo;
            public int indTo;
            public State stateTo;
            public System.Drawing.Point to;

            /// <summary>
            /// Number of arcs built earlier with the same source and target instances. PlaceNail
            /// moves the bend (nailTag + 0.5) nail sizes sideways, so such arcs are drawn apart.
            /// </summary>
            public int nailTag;

            public System.Drawing.Point middle;
        }

        /// <summary>
        /// Result of FindOb: what lies under a click, plus the State or Arc found in obj.
        /// </summary>
        private class Ob
        {
            public enum Kind { nothing_, state_, arc_ }
            ;
            public Kind kind;
            public string name;
            public int ind;
            public object obj;
        }

        /// <summary>
        /// A label drawn over the panel's drawing. WS_EX_TRANSPARENT is set; Mono ignores it, so
        /// the background is painted. The text is drawn again after every WM_PAINT.
        /// </summary>
        public class TransparentLabel : Control
        {
            /// <summary>
            /// Read by DrawText to place the text; changing it through TextAlign recreates the
            /// handle.
            /// </summary>
            private ContentAlignment textAlign = ContentAlignment.TopLeft;

            public TransparentLabel ()
            {
                // The label only displays text, so it is left out of the Tab order.
                this.TabStop = false;
            }

            /// <summary>
            /// The extended style is read only when the window handle is created. This is why the
            /// Text, Font, RightToLeft and TextAlign setters all recreate the handle.
            /// </summary>
            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    cp.ExStyle |= 0x00000020; //WS_EX_TRANSPARENT
                    return cp;
                }
            }

            /// <summary>
            /// Erased in the parent's colour: unerased, Mono keeps the old text under the new.
            /// </summary>
            protected override void OnPaintBackground(PaintEventArgs e)
            {
                base.OnPaintBackground(e);
            }

            /// <summary>
            /// Control draws no text of its own, so the text appears only through DrawText.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                DrawText();
            }

            protected override void WndProc(ref Message m)
            {

                base.WndProc(ref m);
                if (m.Msg == 0x000F) //WM_PAINT
                {
                    DrawText();
                }
            }

            /// <summary>
            /// Uses its own Graphics from CreateGraphics rather than paint arguments, so WndProc
            /// can call it after the message has been handled. It measures the text in the current
            /// font and picks the top-left corner from textAlign. For a control 100 wide with text
            /// 40 wide, centred alignments give left 30 and right alignments give 60.
            /// </summary>
            private void DrawText()
            {
                using (Graphics graphics = CreateGraphics())
                {
                    using ( SolidBrush brush = new SolidBrush(this.ForeColor) )
                    {
                        SizeF sizeOfText = graphics.MeasureString(this.Text, this.Font);
                        // Top alignments keep 0. Middle alignments centre the text vertically, and
                        // bottom alignments put its bottom on the control's bottom.
                        float top = 0;
                        switch (textAlign)
                        {
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.MiddleRight:
                                top = (Height - sizeOfText.Height) / 2;
                                break;
                            case ContentAlignment.BottomLeft:
                            case ContentAlignment.BottomCenter:
                            case ContentAlignment.BottomRight:
                                top = Height - sizeOfText.Height;
                                break;
                        }
                        // -1 puts left-aligned text one pixel left of the edge. With RightToLeft
                        // set to Yes, left and right alignments swap sides.
                        float left = -1;
                        switch (textAlign)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.BottomLeft:
                                if (this.RightToLeft == RightToLeft.Yes) left = Width - sizeOfText.Width; else left = -1;
                                break;
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.BottomCenter:
                                left = (Width - sizeOfText.Width) / 2;
                                break;
                            case ContentAlignment.TopRight:
                            case ContentAlignment.MiddleRight:
                            case ContentAlignment.BottomRight:
                                if (this.RightToLeft == RightToLeft.Yes) left = -1; else left = Width - sizeOfText.Width;
                                break;
                        }
                        graphics.DrawString(
                            this.Text, this.Font, brush,
                            left,
                            top);
                    }
                }
            }

            /// <summary>
            /// Each new text recreates the handle, so the control is created anew and drawn with
            /// the new value.
            /// </summary>
            public override string Text
            {
                get
                {
                    return base.Text;
                }

                set
                {
                    base.Text = value;
                    this.RecreateHandle();
                }
            }

            public override RightToLeft RightToLeft
            {
                get
                {
                    return base.RightToLeft;
                }
                set
                {
                    base.RightToLeft = value;
                    this.RecreateHandle();
                }
            }

            public override Font Font
            {
                get
                {
                    return base.Font;
                }

                set
                {
                    base.Font = value;
                    this.RecreateHandle();
                }
            }

            public ContentAlignment TextAlign
            {
                get 
                { 
                    return textAlign; 
                }

                set
                {
                    textAlign = value;
                    this.RecreateHandle();
                }

            }
        }

        /// <summary>
        /// servType names the server type to edit; an empty string starts a new one. plainAct is
        /// the already expanded action list the arcs are drawn from.
        /// </summary>
        public AutoShape (Model_S model_S, string servType, List<Model_S.Action> plainAct )
        {
            // Must come first, because everything below uses the designer's controls.
            this.InitializeComponent ();

            this.wGraph = this.workPanel.CreateGraphics ();
            this.penArc = new Pen ( Color.DarkGray, 2 );
            this.penArc.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            this.penArc.EndCap = System.Drawing.Drawing2D.LineCap.Round;

            this.penSelArc = new Pen ( Color.Black, 2 );
            this.penSelArc.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            this.penSelArc.EndCap = System.Drawing.Drawing2D.LineCap.Round;

            // The form starts in plain select mode, which is handled by the last branch of
            // workPanel_MouseClick.
            selectRadioButton.Checked = true;

            this.model_S = model_S;

            serverType = null;
            //szukanie serwera
            if ( servType != "" )
            {
                this.Text = "Automaton definition of '" + servType + "' server type";
                // The working object is a copy made by the ServerType copy constructor from the
                // entry with this name; if several entries match, the last one is used. If none
                // matches, serverType stays null and servTypInd keeps its default 0.
                for ( int i = 0; i < model_S.serverTypes.Count; i++ )
                    if ( model_S.serverTypes[i].name == servType )
                    {
                        serverType = new Model_S.ServerType ( model_S.serverTypes[i] );

                        servTypInd = i;
                    }
            }
            else
            {
                this.Text = "Automaton definition of new server type";
                // servTypInd -1 tells okButton_Click to add the new type to the model instead of
                // replacing an entry.
                serverType = new Model_S.ServerType ();
                servTypInd = -1;
            }

            forceId = -1;
            forceSect = -1;
            forceNum = -1;
            moving = false;
            movingName = false;

            // A freshly opened form has nothing to lose, so closing it asks nothing until an edit
            // sets this flag.
            change = false;

            // Page scrolling moves 200 pixels in each direction.
            this.workPanel.HorizontalScroll.LargeChange = 200;
            this.workPanel.VerticalScroll.LargeChange = 200;

            showWalkDist = 0;

            graphicsObj = workPanel.CreateGraphics ();
            // A one-space label at (9990, 9990) makes the AutoScroll panel's scrollable area reach
            // at least that far. It takes the panel's colour so it does not show. BuildAutomaton
            // removes only TransparentLabel controls, so this label stays.
            Label dummyLabel = new Label ();
            dummyLabel.Location = new System.Drawing.Point ( 9990, 9990 );
            dummyLabel.Size = new Size ( 10, 10 );
            dummyLabel.Text = " ";
            dummyLabel.BackColor = workPanel.BackColor;
            workPanel.Controls.Add ( dummyLabel );

            workPanelSize = workPanel.DisplayRectangle.Size;
            workPanelArea.Width = workPanel.DisplayRectangle.Width;
            workPanelArea.Height = workPanel.DisplayRectangle.Height;
            calePolePanel.Left = 0;
            calePolePanel.Width = areaTabPage.Width;
            // Gives the panel the work area's height-to-width ratio at the panel's own width,
            // keeping the ratio in thousandths because the sums are integer. Example: a 2000 by
            // 1000 area and width 312 give 1000 * 1000 / 2000 = 500, then 500 * 312 / 1000 = 156.
            calePolePanel.Height = workPanel.DisplayRectangle.Height * 1000 / workPanel.DisplayRectangle.Width * calePolePanel.Width / 1000;
            // Centres the panel vertically on the tab page, then raises it by 100 pixels.
            calePolePanel.Top = areaTabPage.Height / 2 - calePolePanel.Height / 2 - 100;
            calePolePanel.Visible = true;

            graphicsAll = calePolePanel.CreateGraphics ();

            this.plainAct = plainAct;
            // A null stateList makes BuildAutomaton copy serverType.states. Once the list is
            // filled, later rebuilds reuse it.
            stateList = null;
            BuildAutomaton ( serverType, plainAct, workPanel );

        }

        /// <summary>
        /// Drops the selection and all lists. A BuildAutomaton after this copies the states from
        /// the server type again, since stateList is null.
        /// </summary>
        public void Clear ()
        {
            selState = null;
            selAction = null;
            selActArc = null;

            arcs = null;
            states = null;
            stateList = null;
            arcs = null;

        }

        /// <summary>
        /// Rebuilds the whole drawing from stateList and plainAct. It removes old name labels,
        /// copies the states if needed, gives every unplaced instance a grid position, adds one
        /// name label per instance and builds one arc per action. Name labels are removed from
        /// workPanel but added to panel; every call shown passes workPanel. Positions written to
        /// where[] persist in stateList, so each rebuild starts from the previous layout.
        /// </summary>
        public void BuildAutomaton ( Model_S.ServerType serverType, List<Model_S.Action> plainAct, Panel panel )
        {
            //usuwanie etykiet - nazw stanów

            for ( int i = workPanel.Controls.Count - 1; i >= 0; i-- )
            {
                // Walking backwards keeps RemoveAt from shifting controls not yet visited. Only
                // TransparentLabel controls are removed and disposed.
                Control ctr = workPanel.Controls[i];
                if ( ctr is TransparentLabel )
                {
                    workPanel.Controls.RemoveAt ( i );
                    ctr.Tag = null;
                    ctr.Dispose ();

                }
            }

            //kasowanie prototypowych połączeń stanów
            statePanel.Invalidate ();

            // Every rebuild leaves nothing selected, so callers show the details panel again
            // afterwards.
            selState = null;
            selAction = null;
            selActArc = null;

            arcs = new List<Arc> ();

            // For each grid column n, the lowest row number used so far. A new instance in that
            // column goes one row lower.
            List<int> curX = new List<int> (); 

            if(stateList== null)
            {
                states = new List<State> ();
                stateList = new List<Model_S.State> ();


                foreach ( Model_S.State state in serverType.states )
                {
                    Model_S.State s = new Model_S.State ( state );
                    string sName = s.name;
                    // A count of 0 marks a state without an index, which is drawn as a single
                    // instance.
                    int NS = s.count;
                    if ( NS == 0 ) NS = 1;

                    // Pads where with (-1, -1) and namePos with (10, -30) until both have one
                    // entry per instance. (-1, -1) marks an instance not placed yet, and (10, -30)
                    // is the default label offset right of and above the circle.
                    if ( s.where == null ) s.where = new List<System.Drawing.Point> ();
                    while ( s.where.Count < NS ) s.where.Add ( new System.Drawing.Point ( -1, -1 ) );

                    if ( s.namePos == null ) s.namePos = new List<Point> ();
                    while ( s.namePos.Count < NS ) s.namePos.Add ( new Point ( 10, -30 ) );

                    stateList.Add ( s );

                    for ( int i = 0; i < NS; i++ )
                    {
                        State st = new State ();
                        st.state = s;
                        // Unindexed states get ind 0 and indexed ones get 1 to count, matching the
                        // [n] shown in their names.
                        if ( s.count == 0 ) st.ind = 0; else st.ind = i + 1;

                        states.Add ( st );

                    }
                }
            }

            // Before auto-placing, record for each grid column n the lowest row already used by a
            // placed instance, so new instances go below it. Column n is placed at (n+1)*unit, so
            // it covers X from (n+0.5)*unit up to but not including (n+1.5)*unit. Example with
            // unit 100: X=340, Y=300 lands in column 2 and sets curX[2] to 3. Only columns 0 to
            // stateList.Count-1 are checked.
            foreach(Model_S.State state in stateList )
            {
                string sName = state.name;
                int NS = state.count;
                if ( NS == 0 ) NS = 1;

                for ( int j = 0; j < NS; j++ )
                    if(state.where[j] != new System.Drawing.Point ( -1, -1 ) )
                    {
                        for ( int n = 0; n < stateList.Count; n++ )
                            if ( state.where[j].X >= (n+0.5)* (double)unitUpDown.Value && state.where[j].X < (n + 1.5) * (double)unitUpDown.Value )
                            {
                                while ( curX.Count < n + 1 ) curX.Add ( 0 );
                                // The comparison uses decimal division, while the stored row uses
                                // integer division. Example with unit 100: Y 350 gives 3.5 > 0, so
                                // curX becomes 3, and the next instance auto-placed in that column
                                // goes to row 4.
                                if ( curX[n] < state.where[j].Y / unitUpDown.Value ) curX[n] = state.where[j].Y / (int)unitUpDown.Value;
                            }
                    }

            }

            //dodanie rozrzuconych pozycji ostatnim po lewej
            for ( int k = 0; k < 3; k++ )
            {
                // Column used by the last instance placed in this pass; each unplaced instance
                // takes the next column. After the first pass every instance is placed. In the
                // second and third passes actX therefore stays -1, and only the straightening
                // steps below can move states.
                int actX = -1;

                foreach ( Model_S.State state in stateList )
                {
                    string sName = state.name;
                    int NS = state.count;
                    if ( NS == 0 ) NS = 1;

                    for ( int j = 0; j < NS; j++ )
                    {
                        if ( state.where[j] == new System.Drawing.Point ( -1, -1 ) )
                        {
                            actX++;
                            while ( curX.Count < actX + 1 ) curX.Add ( 0 );
                            curX[actX]++;
                            // Grid position: column actX + 1 and that column's next free row, both
                            // multiplied by the unit. Example with unit 100 and empty columns: the
                            // first two unplaced instances land at (100, 100) and (200, 100).
                            state.where[j] = new System.Drawing.Point ( (actX + 1) * (int)unitUpDown.Value, curX[actX] * (int)unitUpDown.Value );
                        }

                        // statePos values set inside these loops are interim; all of them are
                        // recomputed from where[] after the placing passes.
                        foreach(State st in states)
                            if(st.state == state && st.ind == 0)
                                st.statePos = state.where[0];
                            else if ( st.state == state && st.ind == j+1 )
                                st.statePos = state.where[j];


                        //przyciągnięcie kolejnych stanów ogólnego server'a
                        for ( int i = plainAct.Count - 1; i >= 0; i-- )
                        {
                            Model_S.Action a = plainAct[i];

                            // An empty server-state index counts as 1. An unindexed state "Idle"
                            // is therefore written "Idle[1]" and matches the first instance, j =
                            // 0.
                            string s = a.serverStateInd;
                            if ( s == "" ) s = "1";

                            if ( a.serverState + "[" + s + "]" == sName + "[" + (j+1)+ "]" )
                            {
                                // Target instance of the action. It stays null, and the steps
                                // below do nothing, when no state of that name and index exists.
                                Model_S.State state2 = null;
                                int j1 = -1;
                                foreach ( Model_S.State s1 in stateList )
                                {
                                    string sName1 = s1.name;
                                    int NS1 = s1.count;

                                    // Unindexed targets match by name alone and use where[0].
                                    if ( NS1 == 0 )
                                    {
                                        if ( a.continState == sName1 )
                                        {
                                            state2 = s1;
                                            j1 = 0;
                                        }
                                    }
                                    else for ( int n = 0; n < NS1; n++ )
                                        {
                                            int iii;
                                            // An empty target index becomes 0, which no indexed
                                            // instance matches, since those are numbered from 1.
                                            // int.Parse throws on an index that is not a plain
                                            // integer.
                                            if ( a.continStateInd == "" ) iii = 0; else { iii = int.Parse ( a.continStateInd ); }
                                            if ( a.continState == sName1 && iii == n + 1 )
                                            {
                                                state2 = s1;
                                                j1 = n;
                                            }
                                        }
                                }


                                // An unplaced target is put one column right of the current source
                                // column, in that column's next row, so successors follow their
                                // predecessor to the right.
                                if ( state2 != null && ( state2 ).where[j1] == new System.Drawing.Point ( -1, -1 ) )
                                {
                                    while ( curX.Count < actX + 2 ) curX.Add ( 0 );
                                    curX[actX + 1]++;
                                    ( state2 ).where[j1] = new System.Drawing.Point ( ( actX + 2 )* (int)unitUpDown.Value, curX[actX + 1] * (int)unitUpDown.Value);

                                }

                                if ( state2 != null )
                                {
                                    // Keeps the target's position before the vertical adjustment,
                                    // so the gap it leaves can be closed.
                                    System.Drawing.Point p = state2.where[j1];

                                    //poziomy krótki przed stanem
                                    if ( (state2).where[j1].X == state.where[j].X && (state2).where[j1].Y - state.where[j].Y > (int)( (float)unitUpDown.Value * 1.5 ) )
                                    {
                                        while ( curX.Count < actX + 3 ) curX.Add ( 0 );
                                        // Applies when the target is in the same column and more
                                        // than one and a half units below the source. The target
                                        // moves to column actX + 3, and positions in its old
                                        // column at least one unit below the old spot move up one
                                        // unit. Example with unit 100: source (100, 100), target
                                        // (100, 300): 200 > 150, so the target moves.
                                        curX[actX + 2]++;
                                        ( state2 ).where[j1] = new System.Drawing.Point ( (actX + 3) * (int)unitUpDown.Value, curX[actX + 2] * (int)unitUpDown.Value);

                                        for ( int n = states.Count - 1; n >= 0; n-- )
                                        {
                                            for ( int n1 = states[n].state.where.Count - 1; n1 >= 0; n1-- )
                                                if ( states[n].state.where[n1].X ==  p.X && states[n].state.where[n1].Y - p.Y >= (int)unitUpDown.Value )
                                                {
                                                    states[n].state.where[n1] = new System.Drawing.Point ( states[n].state.where[n1].X, states[n].state.where[n1].Y - (int)unitUpDown.Value );
                                                }
                                        }
                                    }


                                    p = state2.where[j1];

                                    //poziomy krótki za stanem
                                    if ( (state2).where[j1].Y == state.where[j].Y && Math.Abs ( (state2).where[j1].X - state.where[j].X ) > (int)( (float)unitUpDown.Value * 1.5 ) )
                                    {
                                        while ( curX.Count < actX + 3 ) curX.Add ( 0 );
                                        // Applies when the target is on the same row and more than
                                        // one and a half units away to either side. The target
                                        // moves to column actX + 3, in that column's next free
                                        // row.
                                        curX[actX + 2]++;
                                        ( state2 ).where[j1] = new System.Drawing.Point ( ( actX + 3 )* (int)unitUpDown.Value, curX[actX + 2] * (int)unitUpDown.Value );
                                    }


                                    p = state2.where[j1];

                                    //prostopadły
                                    if ( Math.Abs ( (state2).where[j1].Y - state.where[j].Y ) == Math.Abs ( (state2).where[j1].X - state.where[j].X ) && Math.Abs ( (state2).where[j1].Y - state.where[j].Y ) > (int)( (float)unitUpDown.Value * 1.5 ) )
                                    {
                                        while ( curX.Count < actX + 3 ) curX.Add ( 0 );
                                        // Applies when the target is exactly diagonal, with equal
                                        // X and Y distances, and more than one and a half units
                                        // away. The target moves to column actX + 3 as well. With
                                        // unit 100 the threshold is (int)150.0 = 150.
                                        curX[actX + 2]++;
                                        ( state2 ).where[j1] = new System.Drawing.Point ( ( actX + 3 )* (int)unitUpDown.Value, curX[actX + 2] * (int)unitUpDown.Value );
                                    }
                                }

                                foreach(State ss in states)
                                    if(ss.state == state2 && ss.ind == j1)
                                        if(j1==0)
                                            ss.statePos = state2.where[0];
                                        else
                                            ss.statePos = state2.where[j1-1];

                            }                   
                        }
                    }
                }
            }
      
            // Smallest instance X, but never more than two units, since min starts there.
            int min = (int)unitUpDown.Value*2;
            foreach ( State s in states )
            {
                if ( s.ind == 0 )
                    s.statePos = new System.Drawing.Point ( s.state.where[0].X, s.state.where[0].Y );
                else
                    s.statePos = new System.Drawing.Point ( s.state.where[s.ind - 1].X, s.state.where[s.ind - 1].Y );
                if ( s.statePos.X < min )
                    min = s.statePos.X;
            }

            foreach ( State s in states )
            {
                string sName = s.state.name;
                int NS = s.state.count;
                int tmpNS = NS;
                if ( NS == 0 ) NS = 1;
                if ( s.ind == 0 )
                {
                    // When every instance is at least two units from the left edge, all of them
                    // move one unit left. Example with unit 100: a leftmost X of 350 becomes 250
                    // on this rebuild and 150 on the next, where the shift stops. An instance
                    // auto-placed in the first column sits at X = unit, which prevents the shift.
                    if ( min >= (int)unitUpDown.Value * 2 )
                        s.state.where[0] = new System.Drawing.Point ( s.state.where[0].X - (int)unitUpDown.Value, s.state.where[0].Y );
                    s.statePos = new System.Drawing.Point ( s.state.where[0].X, s.state.where[0].Y );
                }
                else
                {
                    if ( min >= (int)unitUpDown.Value * 2 )
                        s.state.where[s.ind - 1] = new System.Drawing.Point ( s.state.where[s.ind - 1].X - (int)unitUpDown.Value, s.state.where[s.ind - 1].Y );
                    s.statePos = new System.Drawing.Point ( s.state.where[s.ind - 1].X, s.state.where[s.ind - 1].Y );
                }

                // One name label per instance, placed at the state's position plus its namePos
                // offset. AutoScrollPosition is added so the label lands correctly in the
                // currently scrolled view.
                TransparentLabel lab = new TransparentLabel ();
                if ( s.ind == 0 )
                    lab.Location = new System.Drawing.Point ( s.statePos.X + s.state.namePos[0].X + workPanel.AutoScrollPosition.X, s.statePos.Y + s.state.namePos[0].Y + workPanel.AutoScrollPosition.Y );
                else
                    lab.Location = new System.Drawing.Point ( s.statePos.X + s.state.namePos[s.ind - 1].X + workPanel.AutoScrollPosition.X, s.statePos.Y + s.state.namePos[s.ind - 1].Y + workPanel.AutoScrollPosition.Y );

                lab.ForeColor = System.Drawing.Color.Black;
                // Unindexed states show the bare name; indexed ones show name[ind].
                if ( tmpNS == 0 )
                    lab.Text = sName;
                else
                    lab.Text = sName + "[" + s.ind.ToString () + "]";
                lab.Size = new Size ( 100, 20 );



                // The width is the measured text width plus a 5 pixel margin; the height stays 20.
                lab.Width = System.Windows.Forms.TextRenderer.MeasureText ( lab.Text, lab.Font ).Width + 5;
                panel.Controls.Add ( lab );
            }

            // One arc per action, including several actions between the same two instances.
            foreach(Model_S.Action a in plainAct )
            {
                Arc arc = new Arc ();
                arc.nailTag = 0;

                arc.action = a;

                string serverState = a.serverState;
                int serverStateInd = 0;
                // An empty index means 0, the ind of an unindexed state; int.Parse throws on text
                // that is not an integer.
                if ( a.serverStateInd != "" )
                    serverStateInd = int.Parse ( a.serverStateInd );

                string contServState = a.continState;
                int contServStateInd = 0;
                if ( a.continStateInd != "" )
                    contServStateInd = int.Parse ( a.continStateInd );



                // Arcs are matched to states by name and index (0 for a state without count). If
                // none matches, the endpoint stays at (0,0) and stateFrom or stateTo stays null.
                foreach(State s in states)
                {
                    if ( s.state.name == serverState && s.ind == serverStateInd )
                    {
                            arc.nameFrom = serverState;
                            arc.indFrom = serverStateInd;

                            if ( serverStateInd == 0 )
                                arc.from = new System.Drawing.Point ( s.state.where[0].X, s.state.where[0].Y );
                            else
                                arc.from = new System.Drawing.Point ( s.state.where[serverStateInd - 1].X, s.state.where[serverStateInd - 1].Y );

                            arc.stateFrom = s;

                    }

                    if ( s.state.name == contServState && s.ind == contServStateInd )
                    {

                            arc.nameTo = contServState;
                            arc.indTo = contServStateInd;
                            if ( contServStateInd == 0 )
                                arc.to = new System.Drawing.Point ( s.state.where[0].X, s.state.where[0].Y );
                            else
                                arc.to = new System.Drawing.Point ( s.state.where[contServStateInd - 1].X, s.state.where[contServStateInd - 1].Y );

                            arc.stateTo = s;
                    }

                }

                // Pulls both ends inward by half the state size, on each axis where the ends
                // differ. Example with state size 9: 9 / 2 = 4, so (100, 100) to (200, 100)
                // becomes (104, 100) to (196, 100) and Y stays unchanged. Diagonal arcs shrink on
                // both axes.
                if ( arc.from.X<arc.to.X )
                {
                    arc.from.X += (int)stateSizeUpDown.Value / 2;
                    arc.to.X -= (int)stateSizeUpDown.Value / 2;
                }
                else if ( arc.from.X > arc.to.X )
                {
                    arc.from.X -= (int)stateSizeUpDown.Value / 2;
                    arc.to.X += (int)stateSizeUpDown.Value / 2;
                }
                if ( arc.from.Y < arc.to.Y )
                {
                    arc.from.Y += (int)stateSizeUpDown.Value / 2;
                    arc.to.Y -= (int)stateSizeUpDown.Value / 2;
                }
                else if ( arc.from.Y > arc.to.Y )
                {
                    arc.from.Y -= (int)stateSizeUpDown.Value / 2;
                    arc.to.Y += (int)stateSizeUpDown.Value / 2;
                }

                // Each earlier arc with the same instances sets the tag to its own tag plus one.
                // Since earlier tags already count upwards, the third parallel arc gets 2. Arcs in
                // the opposite direction do not count.
                foreach ( Arc arc1 in arcs )
                    if ( arc.stateFrom == arc1.stateFrom && arc.indFrom == arc1.indFrom && arc.stateTo == arc1.stateTo && arc.indTo == arc1.indTo )
                        arc.nailTag = arc1.nailTag + 1;

                arcs.Add ( arc );
            }
        }

        private void stateRepaint ( object sender, PaintEventArgs e )
        {
            ( (Graphics)( (System.Windows.Forms.Label)sender ).Tag ).FillEllipse ( Brushes.Blue, new System.Drawing.Rectangle ( 0, 0, 9, 9 ) );
        }

        //zwraca punkt poziomy obok koo, w którym przechodzi nail
        public static System.Drawing.Point PlaceNail ( Arc arc, Arc selActArc, int nailSize )
        {
            long minDelta, minDelta1;
            // The selected arc uses the larger steps, matching the arrowheads drawn in
            // workPanel_Paint.
            if ( arc != selActArc )
            {
                minDelta = 2;
                minDelta1 = 4;
            }
            else
            {
                minDelta = 4;
                minDelta1 = 6;
            }


            long minX, maxX;
            if ( arc.from.X > arc.to.X )
            {
                minX = arc.to.X;
                maxX = arc.from.X;
            }
            else
            {
                minX = arc.from.X;
                maxX = arc.to.X;
            }
            long minY, maxY;
            if ( arc.from.Y > arc.to.Y )
            {
                minY = arc.to.Y;
                maxY = arc.from.Y;
            }
            else
            {
                minY = arc.from.Y;
                maxY = arc.to.Y;
            }

            long x1, x2, y1, y2;
            float b, a;

            x1 = arc.from.X;
            x2 = arc.to.X;
            y1 = arc.from.Y;
            y2 = arc.to.Y;

            a = ( y1 - y2 );
            b = ( x2 - x1 );

            //prostopadła z przesunięciem
            long x11, y11, x12, y12;
            float b1 = ( x1 - x2 );
            float a1 = ( y2 - y1 );

            int stepX, stepY;
            // The sign depends on direction. A vertical arc going up bends left and one going down
            // bends right; a horizontal arc going right bends up and one going left bends down.
            // Two arcs in opposite directions between the same instances therefore bend to
            // opposite sides.
            if ( a == 0 ) stepX = 0; else if ( a > 0 ) stepX = -1; else stepX = 1;
            if ( b == 0 ) stepY = 0; else if ( b > 0 ) stepY = -1; else stepY = 1;

            if ( a == 0 && b == 0 )
                return new Point ( (int)x1, (int)y1 );
            else if ( b == 0 ) //odc pionowy
                return new Point ( Convert.ToInt32 ( arc.from.X + b / 2 + stepX * ( arc.nailTag + 0.5 ) * nailSize ), Convert.ToInt32 ( arc.from.Y + -a / 2 ) );
            else if ( a == 0 ) //odc poziomy
                return new Point ( Convert.ToInt32 ( arc.from.X + b / 2 ), Convert.ToInt32 ( arc.from.Y + -a / 2 + stepY * ( arc.nailTag + 0.5 ) * nailSize ) );
            else //ukośny
            {
                // Midpoint of the arc; c is the intercept of the perpendicular through it, which
                // has slope b / a.
                long mx = Convert.ToInt64 ( x1 + b / 2 );
                long my = Convert.ToInt64 ( y1 + -a / 2 );

                float c = Convert.ToSingle ( -b / a * mx + my );



                long x5, y5, x6, y6;
                float c1;
                // (x11, y11) lies on that perpendicular, minDelta1 from the midpoint. It is
                // stepped in X when the arc is steeper than 45 degrees and in Y otherwise. (x12,
                // y12) then goes a further minDelta1 along a line parallel to the arc.
                if ( Math.Abs ( a ) > Math.Abs ( b ) )
                {
                    if ( b > 0 ) x11 = mx - minDelta1; else x11 = mx + minDelta1;
                    y11 = Convert.ToInt64 ( b / a * x11 + c );

                    if ( a > 0 ) y12 = y11 + minDelta1; else y12 = y11 - minDelta1;
                    c1 = Convert.ToSingle ( a / b * x11 + y11 );



                    x12 = Convert.ToInt64 ( -b / a * ( y12 - c1 ) );


                }
                else
                {
                    if ( a > 0 ) y11 = my - minDelta1; else y11 = my + minDelta1;
                    x11 = Convert.ToInt64 ( a / b * ( y11 - c ) );


                    if ( b < 0 ) x12 = x11 + minDelta1; else x12 = x11 - minDelta1;
                    c1 = Convert.ToSingle ( a / b * x11 + y11 );

                    y12 = Convert.ToInt64 ( -a / b * x12 + c1 );

                }

                // Takes the offset of (x12, y12) from the midpoint, divides it by minDelta1, and
                // multiplies it by (nailTag + 0.5) * nailSize and the sign steps. The result moves
                // the bend off the diagonal arc.
                return new Point ( Convert.ToInt32 ( arc.from.X + b / 2 + stepX * ( arc.nailTag + 0.5 ) * ( x12 - mx ) / minDelta1 * nailSize ), Convert.ToInt32 ( arc.from.Y + -a / 2 + stepY * ( arc.nailTag + 0.5 ) * ( y12 - my ) / minDelta1 * nailSize ) );
            }

        }

        /// <summary>
        /// Clears the panel and redraws each arc as two lines: from its source to the PlaceNail
        /// point, then on to its target. An arrowhead goes at the middle of the second line, and
        /// the state circles are filled over the line ends. All positions are content coordinates
        /// and get AutoScrollPosition added before drawing.
        /// </summary>
        private void workPanel_Paint ( object sender, PaintEventArgs e )
        {
            e.Graphics.Clear ( workPanel.BackColor );

            bool danger = false;

            //wyczyszczenie wszystkich etykiet nazw stanów
            foreach(Control c in workPanel.Controls )
            {
                // Invalidating every child makes the name labels repaint over the freshly cleared
                // background.
                c.Invalidate ();
            }

            //rysowanie łuków
            foreach ( Arc arc in arcs )
            {
                if ( !danger )
                {

                    Pen pen;

                    // minDelta1 sets the arrowhead size: 6 pixels per axis for the selected style,
                    // 4 otherwise.
                    long minDelta, minDelta1;

                    // The match is by end names and indices, not by reference, so all arcs between
                    // the same two instances are drawn in the selected style.
                    if ( selActArc != null )
                        if ( arc.nameFrom == selActArc.nameFrom && arc.indFrom == selActArc.indFrom && arc.nameTo == selActArc.nameTo && arc.indTo == selActArc.indTo )
                        {
                            pen = penSelArc;
                            minDelta = 4;
                            minDelta1 = 6;
                        }
                        else
                        {
                            pen = penArc;
                            minDelta = 2;
                            minDelta1 = 4;
                        }
                    else
                    {
                        pen = penArc;
                        minDelta = 2;
                        minDelta1 = 4;
                    }

                    long minX, maxX;
                    if ( arc.from.X > arc.to.X )
                    {
                        minX = arc.to.X;
                        maxX = arc.from.X;
                    }
                    else
                    {
                        minX = arc.from.X;
                        maxX = arc.to.X;
                    }
                    long minY, maxY;
                    if ( arc.from.Y > arc.to.Y )
                    {
                        minY = arc.to.Y;
                        maxY = arc.from.Y;
                    }
                    else
                    {
                        minY = arc.from.Y;
                        maxY = arc.to.Y;
                    }

                    long x1, x2, y1, y2;
                    float b, a;
                    x1 = arc.from.X;
                    x2 = arc.to.X;
                    y1 = arc.from.Y;
                    y2 = arc.to.Y;
                    float a1 = ( x1 - x2 );
                    float b1 = ( y2 - y1 );


                    // Uses the same nail size as FindOb, so clicks hit the lines where they are
                    // drawn.
                    System.Drawing.Point np = PlaceNail ( arc, selActArc, (int)nailSizeUpDown.Value );


                    long x3, y3, x4, y4;
                    for ( int i = 0; i <= 1; i++ )
                    {
                        if ( i == 0 )
                        {
                            x3 = arc.from.X; x4 = np.X; y3 = arc.from.Y; y4 = np.Y;
                        }
                        else
                        {
                            x3 = np.X; x4 = arc.to.X; y3 = np.Y; y4 = arc.to.Y;
                        }
                        graphicsObj.DrawLine ( pen, x3 + workPanel.AutoScrollPosition.X, y3 + workPanel.AutoScrollPosition.Y, x4 + workPanel.AutoScrollPosition.X, y4 + workPanel.AutoScrollPosition.Y );


                        a = ( y3 - y4 );
                        b = ( x4 - x3 );

                        x1 = x3;
                        x2 = x4;
                        y1 = y3;
                        y2 = y4;

                        // Only the second half, from the bend to the target, gets an arrowhead. It
                        // sits at that half's midpoint and is made of two strokes minDelta1 long
                        // on each axis.
                        if ( i == 1 )
                        {
                            // A zero-length second half, where the bend coincides with the target,
                            // gets no arrowhead.
                            if ( a == 0 && b == 0 )//punkt
                                continue;
                            else if ( b == 0 ) //odc pionowy
                            {
                                long x5 = Convert.ToInt64 ( x1 + b / 2 );
                                long y5 = Convert.ToInt64 ( y1 + -a / 2 );
                                // Strokes start below the tip for an upward line and above it for
                                // a downward one, so the head points towards the target. Example:
                                // from (100, 154) down to (100, 196) with minDelta1 4: the tip is
                                // (100, 175), and the strokes start at (96, 171) and (104, 171).
                                if ( a > 0 )
                                {
                                    graphicsObj.DrawLine ( pen, x5 - minDelta1 + workPanel.AutoScrollPosition.X, y5 + minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                    graphicsObj.DrawLine ( pen, x5 + minDelta1 + workPanel.AutoScrollPosition.X, y5 + minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                }
                                else
                                {
                                    graphicsObj.DrawLine ( pen, x5 - minDelta1 + workPanel.AutoScrollPosition.X, y5 - minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                    graphicsObj.DrawLine ( pen, x5 + minDelta1 + workPanel.AutoScrollPosition.X, y5 - minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                }

                            }
                            else if ( a == 0 ) //odc poziomy
                            {
                                long x5 = Convert.ToInt64 ( x1 + b / 2 );
                                long y5 = Convert.ToInt64 ( y1 + -a / 2 );
                                // Strokes start left of the tip for a line to the right, and right
                                // of it for a line to the left.
                                if ( b > 0 )
                                {
                                    graphicsObj.DrawLine ( pen, x5 - minDelta1 + workPanel.AutoScrollPosition.X, y5 - minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                    graphicsObj.DrawLine ( pen, x5 - minDelta1 + workPanel.AutoScrollPosition.X, y5 + minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                }
                                else
                                {
                                    graphicsObj.DrawLine ( pen, x5 + minDelta1 + workPanel.AutoScrollPosition.X, y5 - minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                    graphicsObj.DrawLine ( pen, x5 + minDelta1 + workPanel.AutoScrollPosition.X, y5 + minDelta1 + workPanel.AutoScrollPosition.Y, x5 + workPanel.AutoScrollPosition.X, y5 + workPanel.AutoScrollPosition.Y );
                                }
                            }


                            else //ukośny
                            {
                                // Uses the same construction as PlaceNail. A point minDelta1 along
                                // the perpendicular on each side of the midpoint is stepped once
                                // parallel to the line, and each result is joined to the midpoint.
                                long mx = Convert.ToInt64 ( x1 + b / 2 );
                                long my = Convert.ToInt64 ( y1 + -a / 2 );

                                float c = Convert.ToSingle ( -b / a * mx + my );



                                long x5, y5, x6, y6;
                                float c1;
                                if ( Math.Abs ( a ) > Math.Abs ( b ) )
                                {
                                    if ( b > 0 ) x5 = mx - minDelta1; else x5 = mx + minDelta1;
                                    y5 = Convert.ToInt64 ( b / a * x5 + c );

                                    if ( a > 0 ) y6 = y5 + minDelta1; else y6 = y5 - minDelta1;
                                    c1 = Convert.ToSingle ( a / b * x5 + y5 );


                                    x6 = Convert.ToInt64 ( -b / a * ( y6 - c1 ) );
                                    graphicsObj.DrawLine ( pen, (int)x6 + workPanel.AutoScrollPosition.X, (int)y6 + workPanel.AutoScrollPosition.Y, mx + workPanel.AutoScrollPosition.X, my + workPanel.AutoScrollPosition.Y );


                                    if ( b > 0 ) x5 = mx + minDelta1; else x5 = mx - minDelta1;
                                    y5 = Convert.ToInt64 ( b / a * x5 + c );

                                    if ( a > 0 ) y6 = y5 + minDelta1; else y6 = y5 - minDelta1;
                                    c1 = Convert.ToSingle ( a / b * x5 + y5 );


                                    x6 = Convert.ToInt64 ( -b / a * ( y6 - c1 ) );
                                    graphicsObj.DrawLine ( pen, (int)x6 + workPanel.AutoScrollPosition.X, (int)y6 + workPanel.AutoScrollPosition.Y, mx + workPanel.AutoScrollPosition.X, my + workPanel.AutoScrollPosition.Y );


                                }
                                else
                                {
                                    if ( a > 0 ) y5 = my - minDelta1; else y5 = my + minDelta1;
                                    x5 = Convert.ToInt64 ( a / b * ( y5 - c ) );


                                    if ( b < 0 ) x6 = x5 + minDelta1; else x6 = x5 - minDelta1;
                                    c1 = Convert.ToSingle ( a / b * x5 + y5 );

                                    y6 = Convert.ToInt64 ( -a / b * x6 + c1 );

                                    graphicsObj.DrawLine ( pen, (int)x6 + workPanel.AutoScrollPosition.X, (int)y6 + workPanel.AutoScrollPosition.Y, mx + workPanel.AutoScrollPosition.X, my + workPanel.AutoScrollPosition.Y );



                                    if ( a > 0 ) y5 = my + minDelta1; else y5 = my - minDelta1;
                                    x5 = Convert.ToInt64 ( a / b * ( y5 - c ) );


                                    if ( b < 0 ) x6 = x5 + minDelta1; else x6 = x5 - minDelta1;
                                    c1 = Convert.ToSingle ( a / b * x5 + y5 );

                                    y6 = Convert.ToInt64 ( -a / b * x6 + c1 );

                                    graphicsObj.DrawLine ( pen, (int)x6 + workPanel.AutoScrollPosition.X, (int)y6 + workPanel.AutoScrollPosition.Y, mx + workPanel.AutoScrollPosition.X, my + workPanel.AutoScrollPosition.Y );

                                }
                            }
                        }

                    }
                }
                else
                {
                }
            }

            //rysowanie stanów
            foreach ( State s in states )
            {
                // Circles are drawn after the arcs so they cover the line ends. The selected
                // instance is blue and the others red, each stateSizeUpDown pixels wide and
                // centred on statePos.
                if ( s == selState )
                    graphicsObj.FillEllipse ( Brushes.Blue, new System.Drawing.Rectangle ( s.statePos.X - (int)stateSizeUpDown.Value / 2 + workPanel.AutoScrollPosition.X, s.statePos.Y - (int)stateSizeUpDown.Value / 2 + workPanel.AutoScrollPosition.Y, (int)stateSizeUpDown.Value, (int)stateSizeUpDown.Value ) );
                else
                    graphicsObj.FillEllipse ( Brushes.Red, new System.Drawing.Rectangle ( s.statePos.X - (int)stateSizeUpDown.Value / 2 + workPanel.AutoScrollPosition.X, s.statePos.Y - (int)stateSizeUpDown.Value / 2 + workPanel.AutoScrollPosition.Y, (int)stateSizeUpDown.Value, (int)stateSizeUpDown.Value ) );

            }

        }

        /// <summary>
        /// Euclidean distance of two integer points, rounded by Convert.ToInt64; (0, 0) to (3, 4)
        /// gives 5.
        /// </summary>
        private long distance ( long X, long Y, long X1, long Y1 )
        { return Convert.ToInt64 ( Math.Sqrt ( ( X - X1 ) * ( X - X1 ) + ( Y - Y1 ) * ( Y - Y1 ) ) ); }

        private void insertNodeToolStripMenuItem_Click ( object sender, EventArgs e )
        {
            // Opens the node menu at the mouse pointer's screen position.
            NodeMenu.Show ( Cursor.Position.X, Cursor.Position.Y );
        }

        private void capacitorToolStripMenuItem_Click ( object sender, EventArgs e )
        {
        }

        private void NodeMenu_Opening ( object sender, System.ComponentModel.CancelEventArgs e )
        {
        }

        private void stationToolStripMenuItem_Click ( object sender, EventArgs e )
        {
        }

        private void forkRightExitFreeToolStripMenuItem_Click ( object sender, EventArgs e )
        {
        }

        private void forkLeftExitFreeToolStripMenuItem_Click ( object sender, EventArgs e )
        {
        }

        private void joinLeftEntryFreeToolStripMenuItem_Click ( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// The part of the child's bounds that lies inside the control's client area;
        /// Rectangle.Intersect leaves an empty rectangle when they do not overlap.
        /// </summary>
        private static Rectangle GetVisibleRectangle ( ScrollableControl sc, Control child )
        {
            Rectangle rc = child.Bounds;
            rc.Intersect ( sc.ClientRectangle );
            return rc;
        }

        private void calePoleCheckBox_Click ( object sender, EventArgs e )
        {
        }


        private void siatkaCheckBox1_CheckedChanged ( object sender, EventArgs e )
        {
            // Keeps the hidden grid box on the state page in step with the visible one on this
            // page.
            siatkaCheckBox.Checked = siatkaCheckBox1.Checked;
        }


        /// <summary>
        /// The question appears only while change is set and the close is not OK's. Any answer but
        /// Yes, including the default button No, cancels the close.
        /// </summary>
        private void Mapa_FormClosing ( object sender, FormClosingEventArgs e )
        {
            if ( change && DialogResult != DialogResult.OK )
            {
                DialogResult dr = MessageBox.Show ( "Changes will be lost, continue ?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 );
                if ( dr != DialogResult.Yes )
                    e.Cancel = true;
            }

        }

        private void nailSizeUpDown_ValueChanged ( object sender, EventArgs e )
        {
            // The bend points depend on the nail size, so the arcs are redrawn.
            workPanel.Invalidate ();
        }


        /// <summary>
        /// Rescales arc ends and statePos by Value over the number in the control's text. While the
        /// text still holds the earlier value, that is new over old: 100 to 110 scales by 1.1, so
        /// 155 becomes (int)170.5 = 170. where[] in stateList is not touched, so the next
        /// BuildAutomaton places instances from where[] again. Int32.Parse throws on text that is
        /// not a number.
        /// </summary>
        private void unitUpDown_ValueChanged ( object sender, EventArgs e )
        {
            int t = Int32.Parse ( ( (UpDownBase)sender ).Text );

            float scale = (float)unitUpDown.Value / t;

            foreach ( Arc arc in arcs )
            {
                arc.from = new System.Drawing.Point ( (int)( arc.from.X * scale ), (int)( arc.from.Y * scale ) );
                arc.to = new System.Drawing.Point ( (int)( arc.to.X * scale ), (int)( arc.to.Y * scale ) );
            }
            foreach(State st in states )
            {
                st.statePos = new System.Drawing.Point ( (int)( st.statePos.X * scale ), (int)( st.statePos.Y * scale ) );
            }

            workPanel.Invalidate ();
        }

        /// <summary>
        /// Recomputes each arc's ends from the current statePos of its two instances and pulls them
        /// in by half the new size, as BuildAutomaton does. nailTag is kept.
        /// </summary>
        private void stateSizeUpDown_ValueChanged ( object sender, EventArgs e )
        {
            foreach ( Arc arc in arcs )
            {
                // Each arc needs both stateFrom and stateTo set here; an arc whose action matched
                // no state has null in that field.
                arc.from = arc.stateFrom.statePos;
                arc.to = arc.stateTo.statePos;


                if ( arc.from.X < arc.to.X )
                {
                    arc.from.X += (int)stateSizeUpDown.Value / 2;
                    arc.to.X -= (int)stateSizeUpDown.Value / 2;
                }
                else if ( arc.from.X > arc.to.X )
                {
                    arc.from.X -= (int)(int)stateSizeUpDown.Value / 2;
                    arc.to.X += (int)stateSizeUpDown.Value / 2;
                }
                if ( arc.from.Y < arc.to.Y )
                {
                    arc.from.Y += (int)stateSizeUpDown.Value / 2;
                    arc.to.Y -= (int)stateSizeUpDown.Value / 2;
                }
                else if ( arc.from.Y > arc.to.Y )
                {
                    arc.from.Y -= (int)stateSizeUpDown.Value / 2;
                    arc.to.Y += (int)stateSizeUpDown.Value / 2;
                }

            }


            workPanel.Invalidate ();
        }


        /// <summary>
        /// Maps a click in workPanel client coordinates to an object, subtracting
        /// AutoScrollPosition to get content coordinates. States are tested first, as squares of
        /// state size around statePos, and the first match in states wins. Then each half of each
        /// arc is tested, in arcs order. The result has kind nothing_ when nothing is hit.
        /// </summary>
        private Ob FindOb ( long whX, long whY, Panel panel )
        {
            Ob ob = new Ob ();
            ob.kind = Ob.Kind.nothing_;
            int j = 0;
            while ( j < states.Count )
            {
                // With state size 9, the half-width is the decimal 4.5, so a click up to 4 pixels
                // from the centre on each axis hits.
                if ( states[j].statePos.X >= whX - stateSizeUpDown.Value / 2 - panel.AutoScrollPosition.X && states[j].statePos.X <= whX + stateSizeUpDown.Value / 2 - panel.AutoScrollPosition.X && states[j].statePos.Y >= whY - stateSizeUpDown.Value / 2 - panel.AutoScrollPosition.Y && states[j].statePos.Y <= whY + stateSizeUpDown.Value / 2 - panel.AutoScrollPosition.Y )
                {
                    ob.kind = Ob.Kind.state_;
                    ob.name = states[j].state.name;
                    ob.ind = states[j].ind;
                    ob.obj = states[j];
                    return ob;
                }
                j++;
            }

            for ( int i = 0; i < arcs.Count; i++ )
            {
                Arc arc = arcs[i];

                System.Drawing.Point np = PlaceNail ( arc, selActArc, (int)nailSizeUpDown.Value );

                for ( int k = 0; k <= 1; k++ )
                {


                    Segment p = new Segment ();
                    //odnalezienie prostej przechodzącej przez środek odcinka
                    if ( k == 0 )
                    {
                        p.X1 = arc.from.X; p.X2 = np.X; p.Y1 = arc.from.Y; p.Y2 = np.Y;
                    }
                    else
                    {
                        p.X1 = np.X; p.X2 = arc.to.X; p.Y1 = np.Y; p.Y2 = arc.to.Y;
                    }
                    long minX, maxX;
                    if ( p.X1 > p.X2 )
                    {
                        minX = p.X2;
                        maxX = p.X1;
                    }
                    else
                    {
                        minX = p.X1;
                        maxX = p.X2;
                    }
                    long minY, maxY;
                    if ( p.Y1 > p.Y2 )
                    {
                        minY = p.Y2;
                        maxY = p.Y1;
                    }
                    else
                    {
                        minY = p.Y1;
                        maxY = p.Y2;
                    }

                    long x1, x2, y1, y2;
                    float a, b;
                    x1 = p.X1;
                    x2 = p.X2;
                    y1 = p.Y1;
                    y2 = p.Y2;
                    a = ( y1 - y2 );
                    // a and b are each pushed one further from zero, and zero stays zero. a*x +
                    // b*y + c is then zero on the line through the first end, and its absolute
                    // value divided by the length of (a, b) gives the distance.
                    if ( a > 0 ) a++;
                    else if ( a < 0 ) a--;
                    b = ( x2 - x1 );
                    if ( b > 0 ) b++;
                    else if ( b < 0 ) b--;
                    float c = x1 * ( -a ) + y1 * ( -b );
                    //liczenie odległości
                    double distance = ( Math.Abs ( a * ( whX - panel.AutoScrollPosition.X ) + b * ( whY - panel.AutoScrollPosition.Y ) + c ) / Math.Sqrt ( Convert.ToDouble ( a * a + b * b ) ) );

                    // A hit needs the click within 2 pixels of the half's bounding box and at most
                    // 4 pixels from its line. Example: for the half (100, 100) to (200, 100), a =
                    // 0, b = 101 and c = -10100. A click at (150, 102) gives |101 * 102 - 10100| /
                    // 101 = 2, a hit.
                    if ( ( a != 0 || b != 0 ) && whX - panel.AutoScrollPosition.X >= minX - 2 && whX - panel.AutoScrollPosition.X <= maxX + 2 && whY - panel.AutoScrollPosition.Y >= minY - 2 && whY - panel.AutoScrollPosition.Y <= maxY + 2 && ( ( Math.Abs ( a * ( whX - panel.AutoScrollPosition.X ) + b * ( whY - panel.AutoScrollPosition.Y ) + c ) / Math.Sqrt ( Convert.ToDouble ( a * a + b * b ) ) ) <= 4 ) )
                    {
                        ob.kind = Ob.Kind.arc_;
                        ob.name = "";
                        ob.ind = 0;
                        ob.obj = arc;
                        return ob;

                    }
                }
            }

            return ob;
        }

        /// <summary>
        /// Rebuilds statePanel from the current selection, removing and disposing the earlier
        /// labels first. With a state selected, it shows a pink header and one green label per arc
        /// leaving that instance. With only an arc selected, it shows one bold label for that arc;
        /// with neither, the panel stays empty.
        /// </summary>
        protected virtual void DispSelState ()
        {
            for ( int j = statePanel.Controls.Count - 1; j >= 0; j-- )
            {
                Control ctr = statePanel.Controls[j];
                statePanel.Controls.RemoveAt ( j );
                ctr.Tag = null;
                ctr.Dispose ();
            }

            statePanel.Invalidate ();

            if ( selState == null )
            {
                if ( selActArc != null )
                {
                    Label labS = new Label ();
                    labS.Location = new Point ( 0, 0 );
                    labS.Size = new Size ( 200, 30 );
                    labS.BackColor = Color.LightGreen;
                    labS.ForeColor = Color.Black;
                    labS.Font = new Font ( labS.Font, FontStyle.Bold );
                    // The text reads agent[i]: service[i] -> server[i].service[i], or -> STOP when
                    // there is no continuation service. The target state follows on a second line.
                    string s = selActArc.action.agentTypeOrParam;
                    if ( selActArc.action.agentParamInd != "" ) s = s + "[" + selActArc.action.agentParamInd + "]";
                    s = s + ": " + selActArc.action.serverService;
                    if ( selActArc.action.serverServiceInd != "" ) s = s + "[" + selActArc.action.serverServiceInd + "]";
                    if ( selActArc.action.continService == "" )
                        s = s + " -> STOP";
                    else
                    {
                        s = s + " -> " + selActArc.action.continServ;
                        if ( selActArc.action.continServInd != "" ) s = s + "[" + selActArc.action.continServInd + "]";
                        s = s + "." + selActArc.action.continService;
                        if ( selActArc.action.continServiceInd != "" ) s = s + "[" + selActArc.action.continServiceInd + "]";
                    }
                    s = s + "\nTarget state: " + selActArc.action.continState;
                    if ( selActArc.action.continStateInd != "" ) s = s + "[" + selActArc.action.continStateInd + "]";
                    labS.Text = s;
                    labS.Tag = selActArc;

                    statePanel.Controls.Add ( labS );
                }
            }
            else
            {

                Label lab = new Label ();
                lab.Location = new Point ( 0, 0 );
                lab.Size = new Size ( 200, 30 );
                lab.BackColor = Color.Pink;
                lab.ForeColor = Color.Black;
                lab.Font = new Font ( lab.Font, FontStyle.Regular );

                // Indexed states show name[ind] in the header.
                if ( selState.state.count == 0 )
                    { lab.Text = "State: " + selState.state.name; }
                else
                    { lab.Text = "State: " + selState.state.name + "[" + selState.ind.ToString () + "]"; }

                statePanel.Controls.Add ( lab );

                int le = 0;
                foreach ( Arc arc in arcs )
                    if ( arc.stateFrom == selState )
                    {
                        // Each arc label sits 40 pixels below the previous one; the first is at
                        // 40, under the header.
                        le += 40;
                        Label labS = new Label ();
                        labS.Location = new Point ( 0, le );
                        labS.Size = new Size ( 200, 30 );
                        labS.BackColor = Color.LightGreen;
                        labS.ForeColor = Color.Black;
                        // The selected arc is matched by reference here, so only that arc's label
                        // is bold.
                        if ( selActArc == arc )
                            labS.Font = new Font ( labS.Font, FontStyle.Bold );
                        else
                            labS.Font = new Font ( labS.Font, FontStyle.Regular );

                        string s = arc.action.agentTypeOrParam;
                        if ( arc.action.agentParamInd != "" ) s = s + "[" + arc.action.agentParamInd + "]";
                        s = s + ": " + arc.action.serverService;
                        if ( arc.action.serverServiceInd != "" ) s = s + "[" + arc.action.serverServiceInd + "]";
                        if ( arc.action.continService == "" )
                            s = s + " -> STOP";
                        else
                        {
                            s = s + " -> " + arc.action.continService;
                            if ( arc.action.continServiceInd != "" ) s = s + "[" + arc.action.continServiceInd + "]";
                        }
                        // Example label text: "A[2]: serve -> wait\nNew state: Idle[1]".
                        s = s + "\nNew state: " + arc.action.continState;
                        if ( arc.action.continStateInd != "" ) s = s + "[" + arc.action.continStateInd + "]";
                        labS.Text = s;

                        labS.Tag = arc;
                        // Double-clicking a transition label selects its arc.
                        labS.MouseDoubleClick += new MouseEventHandler ( SelectByLabelDblCkick );

                        statePanel.Controls.Add ( labS );
                    }

            }
        }

        /// <summary>
        /// The action dialog for a new transition from one drawn state to another, with both
        /// states filled in.
        /// </summary>
        protected virtual Form TransitionDialog ( State from, State to )
        {
            string servInd = from.state.name;
            if ( from.ind > 0 ) servInd = servInd + "[" + from.ind.ToString () + "]";

            string contInd = to.state.name;
            if ( to.ind > 0 ) contInd = contInd + "[" + to.ind.ToString () + "]";

            return new EditAction ( false, new Model_S.Action (), serverType, serverType.name, model_S, servInd, contInd );
        }

        /// <summary>
        /// Takes the dialog's action from model_S.modAction. The expansion replaces
        /// model_S.globalActions, so plainAct follows it and later rebuilds keep the new arc.
        /// </summary>
        protected virtual void TransitionAdded ()
        {
            serverType.actions.Add ( model_S.modAction );
            Conversion.expandActionsServType ( model_S, serverType, true, true, true, true, true );
            plainAct = model_S.globalActions;
            // The rebuild clears the selection, so adding another transition starts again by
            // picking its source.
            BuildAutomaton ( serverType, plainAct, workPanel );
            workPanel.Invalidate ();
        }

        private void SelectByLabelDblCkick ( object sender, EventArgs e )
        {
            // The label's Tag holds its arc, set in DispSelState.
            selActArc = (Arc)( (Label)sender ).Tag;

            DispSelState ();

            statePanel.Invalidate ();
            workPanel.Invalidate ();

        }

        /// <summary>
        /// Grows the label 5 pixels at a time until the text's measured height fits. It then
        /// shrinks the font half a point at a time, switching it to Arial, until the width fits.
        /// Example: height 30 for text 38 high ends at 40.
        /// </summary>
        private void CheckLabSize ( System.Windows.Forms.Label lab )
        {
            while ( lab.Height < TextRenderer.MeasureText ( lab.Text, lab.Font ).Height ) lab.Height += 5;
            while ( lab.Width < TextRenderer.MeasureText ( lab.Text, lab.Font ).Width ) lab.Font = new System.Drawing.Font ( "Arial", lab.Font.Size - 0.5f );
        }


        /// <summary>
        /// Handles only the left button and acts by the checked mode: new states, new transitions,
        /// move states, move names, or plain selection. e.X and e.Y are client coordinates.
        /// Subtracting AutoScrollPosition turns them into the content coordinates stored in where[]
        /// and statePos.
        /// </summary>
        private void workPanel_MouseClick ( object sender, MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Left )
            {
                if(newStatesRadioButton.Checked)
                {
                    Ob ob = FindOb ( e.X, e.Y, workPanel );
                    // A new state can be placed only on empty space. The dialog gets the click's
                    // content coordinates together with stateList and states.
                    if ( ob.kind == Ob.Kind.nothing_ )
                    {
                        NewAutoState myForm = new NewAutoState ( serverType, stateList, states, e.X - workPanel.AutoScrollPosition.X, e.Y - workPanel.AutoScrollPosition.Y );
                        DialogResult dialogResult = myForm.ShowDialog ();

                        if ( dialogResult == DialogResult.OK )
                        {
                            // The rebuild picks up whatever the dialog left in stateList and
                            // places any unplaced instances.
                            BuildAutomaton ( serverType, plainAct, workPanel );
                            workPanel.Invalidate ();
                            change = true;
                        }
                    }


                }
                else if ( newTransRadioButton.Checked )
                {
                    // Takes two clicks. The first click on a state picks the source; the second
                    // click on a state, which may be the same one, opens the transition dialog. A
                    // second click on empty space does nothing.
                    if ( selState != null )
                    {
                        Ob ob = FindOb ( e.X, e.Y, workPanel );
                        if ( ob.kind == Ob.Kind.state_ )
                        {
                            DialogResult dialogResult = TransitionDialog ( selState, (State)ob.obj ).ShowDialog ();
                            if ( dialogResult == DialogResult.OK )
                            {
                                // TransitionAdded rebuilds the drawing and so clears the source.
                                TransitionAdded ();
                                change = true;
                            }
                        }
                    }
                    else
                    {
                        Ob ob = FindOb ( e.X, e.Y, workPanel );
                        if ( ob.kind == Ob.Kind.state_ )
                        {
                            this.selState = (State)ob.obj;
                            DispSelState ();
                            workPanel.Invalidate ();
                        }

                    }

                }
                else if ( moveStatesRadioButton.Checked )
                {
                    // A second click drops the selected instance at the click point and writes it
                    // back to where[]. It then clears the selection and rebuilds the drawing, as
                    // Move names does, so the name label follows.
                    if ( selState != null )
                    {
                        selState.statePos = new System.Drawing.Point ( e.X - workPanel.AutoScrollPosition.X, e.Y - workPanel.AutoScrollPosition.Y );
                        if ( selState.ind == 0 )
                            selState.state.where[0] = selState.statePos;
                        else
                            selState.state.where[selState.ind - 1] = selState.statePos;
                        selState = null;
                        DispSelState ();
                        BuildAutomaton ( serverType, plainAct, workPanel );
                        // Recomputes the arc ends from the rebuilt positions and invalidates the
                        // panel; this branch relies on that call for the repaint.
                        stateSizeUpDown_ValueChanged ( stateSizeUpDown, new EventArgs () );
                        change = true;
                    }
                    else
                    {
                        Ob ob = FindOb ( e.X, e.Y, workPanel );
                        if ( ob.kind == Ob.Kind.state_ )
                        {
                            this.selState = (State)ob.obj;
                            DispSelState ();
                            workPanel.Invalidate ();
                        }
                    }

                }
                else if ( moveNamesRadioButton.Checked )
                {
                    // With a state selected, a click on another state switches the selection. A
                    // click anywhere else moves the selected instance's name label there.
                    if ( selState != null )
                    {
                        Ob ob = FindOb ( e.X, e.Y, workPanel );
                        if ( ob.kind == Ob.Kind.state_ )
                        {
                            this.selState = (State)ob.obj;
                            DispSelState ();
                            workPanel.Invalidate ();
                        }
                        else
                        {
                            int ind;
                            if ( selState.ind == 0 )
                                ind = 0;
                            else ind = selState.ind - 1;
                            // The offset is the click's content position minus the state's
                            // position. Example, unscrolled: a state at (200, 300) and a click at
                            // (230, 260) give offset (30, -40).
                            selState.state.namePos[ind] = new System.Drawing.Point ( e.X - selState.state.where[ind].X - workPanel.AutoScrollPosition.X, e.Y - selState.state.where[ind].Y - workPanel.AutoScrollPosition.Y );
                            BuildAutomaton ( serverType, plainAct, workPanel );
                            workPanel.Invalidate ();
                            change = true;
                        }
                    }
                    else
                    {
                        Ob ob = FindOb ( e.X, e.Y, workPanel );
                        if ( ob.kind == Ob.Kind.state_ )
                        {
                            this.selState = (State)ob.obj;
                            DispSelState ();
                            workPanel.Invalidate ();
                        }
                    }
                }
                else
                {

                    // Select mode toggles: clicking the selected state or arc clears it, and
                    // clicking another selects it. Selecting an arc keeps the selected state,
                    // whose list then shows that arc in bold if it leaves the state.
                    Ob ob = FindOb ( e.X, e.Y, workPanel );
                    if ( ob.kind == Ob.Kind.state_ )
                    {
                        if ( (State)ob.obj == selState )
                            this.selState = null;
                        else
                            this.selState = (State)ob.obj;
                        DispSelState ();
                        workPanel.Invalidate ();
                    }
                    else if ( ob.kind == Ob.Kind.arc_ )
                    {
                        if ( (Arc)ob.obj == selActArc )
                            this.selActArc = null;
                        else
                            this.selActArc = (Arc)ob.obj;

                        DispSelState ();
                        workPanel.Invalidate ();
                    }

                }

                // A rebuild above clears the selection, so the details are shown once more from
                // what is selected now.
                DispSelState ();
            }
        }

        private void expActCheckBox_CheckedChanged ( object sender, EventArgs e )
        {
            // Rebuilds only while a state is selected, and the rebuild then clears that selection.
            if ( selState != null )
            {
                BuildAutomaton ( serverType, plainAct, workPanel );
                workPanel.Invalidate ();
            }
        }

        private void escButton_Click ( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// Stores the edited states and the server type in the model, then closes with OK. The
        /// method is virtual, so a derived form can store them differently.
        /// </summary>
        protected virtual void okButton_Click ( object sender, EventArgs e )
        {
            // stateList holds the moved copies of the states and the new ones.
            serverType.states = stateList;
            // Uses servTypInd from the constructor: -1 appends the new type, and any other index
            // replaces that entry.
            if ( servTypInd < 0 )
                model_S.serverTypes.Add ( serverType );
            else model_S.serverTypes[servTypInd] = serverType;
            model_S.changed = true;

            // DialogResult is set to OK before Close, so Mapa_FormClosing does not ask about
            // losing changes.
            this.DialogResult = DialogResult.OK;
            this.Close ();


        }
    }
}
