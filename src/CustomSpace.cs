/*
 * Shows a simulator window that lays out a model's servers as draggable labels over an optional
 * picture and lets the user walk through configurations produced by a Kripke verifier. Each
 * configuration's server states and pending messages are written into labels under each server.
 * Its actions become buttons placed at the end of green arrows between servers, or beside a green
 * circle when an action stays on one server. Clicking a button or Step moves to the chosen
 * successor, Back returns one step, and a dashed blue shape marks the step just taken. Server
 * positions are kept as fractions of the picture size, so they survive resizing and can be saved
 * to and loaded from an XML layout file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace DedAn
{
    /// <summary>
    /// Form that keeps the current, previous and initial configuration; every change of the current
    /// one goes through DispConf, which refreshes the labels, rebuilds the action buttons and
    /// shapes, and repaints.
    /// </summary>
    public class CustomSpace : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds a server label's position as a fraction of the picture box size, plus the server
        /// index. It is stored in each server label's Tag so the label can be placed again after
        /// resizing or after loading a layout.
        /// </summary>
        private struct RelLoc
        {
            public int srv;
            /// <summary>
            /// Left edge divided by picture width, e.g. 399 px in a 798 px wide picture gives 0.5;
            /// y does the same for the top edge and the height.
            /// </summary>
            public float x;
            public float y;

            public RelLoc(int s, float xx, float yy)
            {
                srv = s;
                x = xx;
                y = yy;
            }
        }

        private Model_S model_S;
        private Kripke verifier;
        /// <summary>
        /// One label per entry of the configuration's states array, in the same order; states and
        /// messages are parallel arrays that share this index.
        /// </summary>
        private Label[] servers;
        private Label[] states;
        private Label[] messages;
        /// <summary>
        /// Action buttons; button i shows action i of actConfig.actions, and the array only grows,
        /// in DispConf, when a configuration has more actions than buttons.
        /// </summary>
        private Button[] actions;
        private Kripke.Configuration iniConfig;
        private Kripke.Configuration actConfig;
        /// <summary>
        /// Configuration before the last step; it is null at start, after Start and after one Back,
        /// and in those cases Back does nothing.
        /// </summary>
        private Kripke.Configuration prevConfig;

        private int actConfigNr = -1;

        /// <summary>
        /// Path of the loaded background image, written into saved layouts; empty until a picture
        /// or a layout with an existing image is loaded.
        /// </summary>
        private String imagePath = "";

        /// <summary>
        /// Per-button lines, encoded as start point (X, Y) and end point (Width, Height) rather
        /// than as a true rectangle; all zeros means no line.
        /// </summary>
        private Rectangle[] actArrow;
        /// <summary>
        /// Per-button bounds of the server label that an action stays on; drawn as a circle only
        /// when the matching line is all zeros.
        /// </summary>
        private Rectangle[] actCircle;
        /// <summary>
        /// Same two encodings for the step just taken, drawn dashed.
        /// </summary>
        private Rectangle prevArrow = new Rectangle(0, 0, 0, 0);
        private Rectangle prevCircle = new Rectangle(0, 0, 0, 0);

        private Graphics display;

        private Random rand;

        /// <summary>
        /// Label being dragged, or null; while it is set, mouse moves reported by other controls
        /// are ignored.
        /// </summary>
        private Control activeControl;
        /// <summary>
        /// Mouse position inside the label when the drag started, kept so the grab point stays
        /// under the cursor.
        /// </summary>
        private Point previousLocation;

        /// <summary>
        /// Index and fractional position of the label last released from a drag.
        /// </summary>
        private RelLoc testloc = new RelLoc(-1, 0, 0);

        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Button loadLayButton;
        private System.Windows.Forms.Button saveLayButton;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button stepButton;
        private System.Windows.Forms.PictureBox modelPicture;
        private System.Windows.Forms.Button pictureButton;

        private System.ComponentModel.IContainer components = null;

        #region Initialisation

        /// <summary>
        /// Builds the display for the verifier's initial configuration. It computes the
        /// configuration's actions, creates one server, state and message label per server and a
        /// pool of hidden action buttons inside the picture box, hooks painting and resizing, and
        /// shows the first configuration.
        /// </summary>
        public CustomSpace(Model_S model_S, Kripke verifier)
        {
            Int32 newstate = 0;
            Int64 stacklimit = 0;
            List<Kripke.Configuration> newconfl = new List<Kripke.Configuration>(), repconfl = new List<Kripke.Configuration>();

            this.iniConfig = verifier.iniConf;

            // Clearing first means Check_action starts from an empty action list, so actions are
            // not listed twice.
            this.iniConfig.actions.Clear();

            // iniConfig is passed by ref, so whatever it refers to after the call is what becomes
            // the current configuration; the two lists and counters exist only to satisfy the
            // call's parameters.
            verifier.Check_action(ref iniConfig, 0, ref newstate, ref stacklimit, ref repconfl, ref newconfl);
            newconfl = new List<Kripke.Configuration>();
            repconfl = new List<Kripke.Configuration>();

            this.actConfig = iniConfig;
            this.prevConfig = null;
            this.actConfigNr = 0;

            this.model_S = model_S;
            this.verifier = verifier;

            this.servers = new Label[this.actConfig.states.Count()];
            this.states = new Label[this.actConfig.states.Count()];
            this.messages = new Label[this.actConfig.states.Count()];
            // Starts with two buttons per message; DispConf adds more when a configuration has
            // more actions.
            this.actions = new Button[this.actConfig.messages.Count() * 2];

            // Must run before the loops below, which read modelPicture's size and add controls to
            // it.
            this.InitializeComponent();

            this.nameLabel.Text = model_S.modelName;

            this.rand = new Random();

            Point newlocation = new Point(0, 0);
            // Places server labels in columns top to bottom, 20 px apart; with a picture height of
            // 412 a column holds labels at Y = 0, 20, ..., 400, and the next label starts a new
            // column 20 px to the right.
            for (int index = 0; index < this.servers.Length; index++)
            {
                this.servers[index] = new Label();

                this.servers[index].Text = this.actConfig.states[index].serv.name;
                this.servers[index].Location = newlocation;
                this.servers[index].Size = new Size(75, 23);
                this.servers[index].AutoSize = true;
                this.servers[index].ForeColor = Color.Red;
                this.servers[index].Font = new Font("Arial", 10, FontStyle.Bold);
                this.servers[index].BackColor = Color.Transparent;
                this.servers[index].BorderStyle = BorderStyle.FixedSingle;

                // Dragging a server label moves it together with its state and message labels.
                this.servers[index].MouseDown += new MouseEventHandler(this.label_MouseDown);
                this.servers[index].MouseMove += new MouseEventHandler(this.label_MouseMove);
                this.servers[index].MouseUp += new MouseEventHandler(this.label_MouseUp);

                // Stores the starting position as a fraction; e.g. Y = 40 in a 412 px tall picture
                // gives about 0.097.
                this.servers[index].Tag = new RelLoc(index, (float)this.servers[index].Location.X / (float)this.modelPicture.Width, (float)this.servers[index].Location.Y / (float)this.modelPicture.Height);

                // Starts a new column once the current Y passes the height minus 20, so the next
                // label would not fall below the bottom.
                if (newlocation.Y > this.modelPicture.Height - 20) newlocation = new Point(newlocation.X + 20, 0);
                else newlocation = new Point(newlocation.X, newlocation.Y + 20);

                this.modelPicture.Controls.Add(this.servers[index]);
            }

            for (int index = 0; index < this.states.Length; index++)
            {
                this.states[index] = new Label();

                // State text sits 20 px under its server label and message text 35 px under it;
                // the drag, resize and layout-load code repeat these offsets and must stay in step
                // with them.
                this.states[index].Location = new Point(this.servers[index].Location.X, this.servers[index].Location.Y + 20);
                this.states[index].Size = new Size(75, 23);
                this.states[index].AutoSize = true;
                this.states[index].ForeColor = Color.Black;
                this.states[index].Font = new Font("Arial", 8);
                this.states[index].BackColor = Color.Transparent;

                this.modelPicture.Controls.Add(this.states[index]);
            }

            for (int index = 0; index < this.messages.Length; index++)
            {
                this.messages[index] = new Label();

                this.messages[index].Location = new Point(this.servers[index].Location.X, this.servers[index].Location.Y + 35);
                this.messages[index].Size = new Size(75, 23);
                this.messages[index].AutoSize = true;
                this.messages[index].ForeColor = Color.Green;
                this.messages[index].Font = new Font("Arial", 8);
                this.messages[index].BackColor = Color.Transparent;

                this.modelPicture.Controls.Add(this.messages[index]);
            }

            for (int index = 0; index < this.actions.Length; index++)
            {
                this.actions[index] = new Button();

                this.actions[index].Text = "";
                this.actions[index].Size = new Size(35, 23);
                this.actions[index].AutoSize = true;
                this.actions[index].BackColor = Color.DarkGray;
                this.actions[index].ForeColor = Color.Black;
                this.actions[index].Font = new Font("Arial", 8);
                this.actions[index].Visible = false;

                // The Tag is the button's index, which CustomSpace_MouseClick uses to pick the
                // matching action.
                this.actions[index].Tag = index;

                this.actions[index].MouseClick += new MouseEventHandler(this.CustomSpace_MouseClick);

                this.modelPicture.Controls.Add(this.actions[index]);
            }

            // Zero rectangles mean nothing is drawn for a button until showActions fills them.
            this.actArrow = new Rectangle[this.actions.Length];
            for (int index = 0; index < this.actions.Length; index++) this.actArrow[index] = new Rectangle(0, 0, 0, 0);
            this.actCircle = new Rectangle[this.actions.Length];
            for (int index = 0; index < this.actions.Length; index++) this.actCircle[index] = new Rectangle(0, 0, 0, 0);

            // Shapes are drawn on the picture box itself, over its image, and resizing places the
            // labels again from their fractions.
            this.modelPicture.Paint += new PaintEventHandler(this.arrow_Paint);
            this.modelPicture.Resize += new EventHandler(this.modelPicture_Resize);

            // DispConf writes the labels, may grow the button pool, and lays out the buttons and
            // shapes.
            this.DispConf(this.actConfig);

            PictureBox pb = new PictureBox();
            pb.Size = new Size(300, 400);
            pb.BackColor = System.Drawing.Color.Transparent;
            Graphics interContext = pb.CreateGraphics();
            pb.Location = new Point(100, 0);

            this.showActions();

            this.modelPicture.Invalidate();
        }

        #endregion

        #region Graphics

        /// <summary>
        /// Paints the shapes prepared by showActions: solid green ones for the current
        /// configuration's actions and a dashed blue one for the step just taken. It only reads the
        /// rectangles, so anything that changes them must call Invalidate for the change to appear.
        /// </summary>
        void arrow_Paint(object sender, PaintEventArgs e)
        {
            System.Drawing.Drawing2D.AdjustableArrowCap cap = new System.Drawing.Drawing2D.AdjustableArrowCap(5, 5);
            Pen loadPen = new Pen(Color.Green, 3);
            loadPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            loadPen.CustomEndCap = cap;

            // For each button a non-zero line takes priority; the circle is drawn only when the
            // line is all zeros.
            for (int index = 0; index < this.actArrow.Length; index++)
                if (this.actArrow[index].Width != 0 || this.actArrow[index].Height != 0)
                {
                    e.Graphics.DrawLine(loadPen, this.actArrow[index].X, this.actArrow[index].Y, this.actArrow[index].Width, this.actArrow[index].Height);
                }
                else if (actCircle[index].Width > 0 || actCircle[index].Height > 0)
                {
                    // Enlarges the label bounds by the square root of 2 around their center so the
                    // ellipse passes outside the label's corners; e.g. bounds (100, 100, 60, 20)
                    // give an ellipse at (88, 96) sized 85 by 28.
                    e.Graphics.DrawEllipse(loadPen,
                                           new Rectangle(actCircle[index].X + actCircle[index].Width / 2 - Convert.ToInt32((actCircle[index].Width / 2 * Math.Sqrt(2))),
                                                         actCircle[index].Y + actCircle[index].Height / 2 - Convert.ToInt32((actCircle[index].Height / 2 * Math.Sqrt(2))),
                                                         Convert.ToInt32(actCircle[index].Width * Math.Sqrt(2)),
                                                         Convert.ToInt32(actCircle[index].Height * Math.Sqrt(2))));
                }

            // Second pen: thinner, blue and dashed, so the previous step can be told apart from
            // the green choices.
            float[] dashValues = { 5, 5, 5, 5 };
            loadPen = new Pen(Color.Blue, 2);
            loadPen.DashPattern = dashValues;
            loadPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            loadPen.CustomEndCap = cap;

            if (this.prevArrow.Width != 0 || this.prevArrow.Height != 0)
            {
                e.Graphics.DrawLine(loadPen, this.prevArrow.X, this.prevArrow.Y, this.prevArrow.Width, this.prevArrow.Height);
            }
            else if (this.prevCircle.Width > 0 || this.prevCircle.Height > 0)
            {
                e.Graphics.DrawEllipse(loadPen,
                                       new Rectangle(prevCircle.X + prevCircle.Width / 2 - Convert.ToInt32((prevCircle.Width / 2 * Math.Sqrt(2))),
                                                     prevCircle.Y + prevCircle.Height / 2 - Convert.ToInt32((prevCircle.Height / 2 * Math.Sqrt(2))),
                                                     Convert.ToInt32(prevCircle.Width * Math.Sqrt(2)),
                                                     Convert.ToInt32(prevCircle.Height * Math.Sqrt(2))));
            }
        }

        /// <summary>
        /// Starts a drag; only the server labels have this handler, so sender is always one of
        /// them.
        /// </summary>
        private void label_MouseDown(object sender, MouseEventArgs e)
        {
            activeControl = sender as Control;
            previousLocation = e.Location;
            this.Cursor = Cursors.Hand;
        }

        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            // Ignores moves while no label is pressed and moves reported by a different control.
            if (activeControl == null || activeControl != sender) return;

            Point newLocation = activeControl.Location;
            // e.Location is relative to the label, which has already moved with the cursor, so its
            // offset from the grab point is the distance still to cover.
            newLocation.Offset(e.Location.X - previousLocation.X, e.Location.Y - previousLocation.Y);
            activeControl.Location = newLocation;

            ((Label)sender).Tag = new RelLoc(((RelLoc)((Label)sender).Tag).srv, ((float)((Label)sender).Location.X / (float)this.modelPicture.Width), (float)((Label)sender).Location.Y / (float)this.modelPicture.Height);
            // The Tag now holds the new fractions, so a later resize keeps the dragged position;
            // the state and message labels follow at their fixed offsets.
            this.states[((RelLoc)((Label)sender).Tag).srv].Location = new Point(activeControl.Location.X, activeControl.Location.Y + 20);
            this.messages[((RelLoc)((Label)sender).Tag).srv].Location = new Point(activeControl.Location.X, activeControl.Location.Y + 35);
        }

        /// <summary>
        /// Ends a drag and lays out the buttons and shapes again, because their positions come from
        /// the server labels' bounds.
        /// </summary>
        private void label_MouseUp(object sender, MouseEventArgs e)
        {
            // testloc is recorded only when the release comes from the label being dragged.
            if (activeControl == sender) this.testloc = new RelLoc(((RelLoc)((Label)sender).Tag).srv, ((float)((Label)sender).Location.X / (float)this.modelPicture.Width), (float)((Label)sender).Location.Y / (float)this.modelPicture.Height);
            activeControl = null;
            this.Cursor = Cursors.Default;

            // Arrows and buttons follow the label, as after a resize.
            this.showActions();
            this.modelPicture.Invalidate();
        }

        /// <summary>
        /// Lets the user pick a background image, starting in the model file's folder. The picture
        /// box stretches the image to its own size, so fractional label positions stay on the same
        /// spots of the image whatever the window size.
        /// </summary>
        private void pictureButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.AutoUpgradeEnabled = true;
            fileDialog.CheckFileExists = true;
            fileDialog.CheckPathExists = true;
            fileDialog.DereferenceLinks = true;
            fileDialog.Filter = "Image files | *.BMP; *.bmp; *.JPG; *.JPEG *.jpg; *.jpeg; *.PNG; *.png; *.GIF; *.gif; *.tif; *.tiff; *.ico; *.ICO | PNG | *.PNG; *.png | JPEG | *.JPG; *.JPEG *.jpg; *.jpeg | Bitmap(.BMP,.bmp) | *.BMP; *.bmp | GIF | *.GIF; *.gif | TIF | *.tif; *.tiff | ICO | *.ico; *.ICO";
            fileDialog.FilterIndex = 1;
            fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(model_S.modelFile);
            fileDialog.Multiselect = false;
            fileDialog.Title = "Model definition file";

            DialogResult Result = fileDialog.ShowDialog();

            if (Result != DialogResult.OK) return;

            imagePath = fileDialog.FileName;
            // Shows a warning and leaves the current image in place when the chosen file does not
            // exist.
            if (!System.IO.File.Exists(imagePath))
            {
                MessageBox.Show("No such file !", imagePath, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            modelPicture.Image = Image.FromFile(imagePath);
            modelPicture.Invalidate();
        }

        /// <summary>
        /// Places every server label again from its stored fractions; e.g. x = 0.5 gives 399 px at
        /// width 798 and 500 px after widening to 1000. Then the buttons and shapes are rebuilt,
        /// since they depend on the label bounds.
        /// </summary>
        private void modelPicture_Resize(object sender, EventArgs e)
        {
            for (int index = 0; index < this.servers.Count(); index++)
            {
                this.servers[index].Location = new Point(Convert.ToInt32(((RelLoc)this.servers[index].Tag).x * this.modelPicture.Width), Convert.ToInt32(((RelLoc)this.servers[index].Tag).y * this.modelPicture.Height));
                this.states[index].Location = new Point(this.servers[index].Location.X, this.servers[index].Location.Y + 20);
                this.messages[index].Location = new Point(this.servers[index].Location.X, this.servers[index].Location.Y + 35);
            }

            this.showActions();

            this.modelPicture.Invalidate();
        }

        /// <summary>
        /// Returns a line, encoded as (X, Y) start and (Width, Height) end, running from an edge or
        /// corner of curr toward the facing edge or corner of next. The tests run in order and the
        /// first match wins, e.g. a box above curr whose horizontal span overlaps gets a vertical
        /// line even if it also lies to the right.
        /// </summary>
        private Rectangle getDirection(Rectangle curr, Rectangle next)
        {
            // True when the boxes' horizontal spans touch or overlap; yoverlap applies the same
            // test to the vertical spans.
            bool xoverlap = ((next.X + next.Width >= curr.X) && !(next.X > (curr.X + curr.Width)));
            bool yoverlap = ((next.Y + next.Height >= curr.Y) && !(next.Y > (curr.Y + curr.Height)));

            // Boxes sharing a top-left corner get an all-zero line, meaning nothing to draw. The
            // remaining cases run as follows: above with overlap goes from curr's top middle to
            // next's bottom middle; right with overlap goes from right middle to left middle;
            // below with overlap goes from a bottom corner to next's top middle; left with overlap
            // goes from left middle to right middle. Every other case is a diagonal from corner to
            // corner.
            if (curr.X == next.X && curr.Y == next.Y) return new Rectangle(0, 0,0,0);
            else if (next.Y < curr.Y & xoverlap) return new Rectangle(curr.X + curr.Width / 2, curr.Y, next.X + next.Width / 2, next.Y + next.Height);
            else if (next.X > curr.X & yoverlap) return new Rectangle(curr.X + curr.Width, curr.Y + curr.Height / 2, next.X, next.Y + next.Height / 2);
            else if (next.Y > curr.Y & xoverlap)
            {
                // Below with overlap: the line starts at the bottom-left corner when next lies
                // further left, otherwise at the bottom-right, and ends at next's top middle.
                if (next.X < curr.X) return new Rectangle(curr.X, curr.Y + curr.Height, next.X + next.Width / 2, next.Y);
                else return new Rectangle(curr.X + curr.Width, curr.Y + curr.Height, next.X + next.Width / 2, next.Y);
            }
            else if (next.X < curr.X & yoverlap) return new Rectangle(curr.X, curr.Y + curr.Height / 2, next.X + next.Width, next.Y + next.Height / 2);
            else if (next.Y < curr.Y && next.X < curr.X) return new Rectangle(curr.X, curr.Y, next.X + next.Width, next.Y + next.Height);
            else if (next.Y > curr.Y && next.X < curr.X) return new Rectangle(curr.X, curr.Y + curr.Height, next.X + next.Width, next.Y);
            else if (next.Y > curr.Y && next.X > curr.X) return new Rectangle(curr.X + curr.Width, curr.Y + curr.Height, next.X, next.Y);
            else return new Rectangle(curr.X + curr.Width, curr.Y, next.X, next.Y + next.Height);
        }

        /// <summary>
        /// Picks a button position next to the end point (Width, Height) of a line, on a side
        /// chosen by the line's direction. The size of actions[0] is used for every button. E.g.
        /// the rightward line (100, 200) to (300, 200) with a 35 by 23 button gives (260, 177), to
        /// the left of and above the end. A zero-length line gives (0, 0).
        /// </summary>
        private Point moveAction(Rectangle moveTo)
        {
            if (moveTo.X > moveTo.Width && moveTo.Y > moveTo.Height) return new Point(moveTo.Width + 5, moveTo.Height);
            else if (moveTo.X == moveTo.Width && moveTo.Y > moveTo.Height) return new Point(moveTo.Width + 5, moveTo.Height);
            else if (moveTo.X < moveTo.Width && moveTo.Y > moveTo.Height) return new Point(moveTo.Width - 5 - this.actions[0].Width, moveTo.Height);
            else if (moveTo.X < moveTo.Width && moveTo.Y == moveTo.Height) return new Point(moveTo.Width - 5 - this.actions[0].Width, moveTo.Height - this.actions[0].Height);
            else if (moveTo.X < moveTo.Width && moveTo.Y < moveTo.Height) return new Point(moveTo.Width - 5 - this.actions[0].Width, moveTo.Height - this.actions[0].Height);
            else if (moveTo.X == moveTo.Width && moveTo.Y < moveTo.Height) return new Point(moveTo.Width + 5, moveTo.Height - this.actions[0].Height);
            else if (moveTo.X > moveTo.Width && moveTo.Y < moveTo.Height) return new Point(moveTo.Width + 5, moveTo.Height - this.actions[0].Height);
            else if (moveTo.X > moveTo.Width && moveTo.Y == moveTo.Height) return new Point(moveTo.Width + 5, moveTo.Height - this.actions[0].Height);
            else return new Point(0, 0);
        }

        /// <summary>
        /// Moves a line's end point 20 px so that the button placed from it by moveAction lands
        /// elsewhere. The direction follows the line: a line rising to the left has its end raised
        /// (Height - 20), and a rightward horizontal line has it lowered (Height + 20). A
        /// zero-length line gives zeros.
        /// </summary>
        private Rectangle moveHead(Rectangle actArrow)
        {
            if (actArrow.X > actArrow.Width && actArrow.Y > actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width, actArrow.Height - 20);
            else if (actArrow.X == actArrow.Width && actArrow.Y > actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width + 20, actArrow.Height);
            else if (actArrow.X < actArrow.Width && actArrow.Y > actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width - 20, actArrow.Height);
            else if (actArrow.X < actArrow.Width && actArrow.Y == actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width, actArrow.Height + 20);
            else if (actArrow.X < actArrow.Width && actArrow.Y < actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width, actArrow.Height + 20);
            else if (actArrow.X == actArrow.Width && actArrow.Y < actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width + 20, actArrow.Height);
            else if (actArrow.X > actArrow.Width && actArrow.Y < actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width + 20, actArrow.Height);
            else if (actArrow.X > actArrow.Width && actArrow.Y == actArrow.Height) return new Rectangle(actArrow.X, actArrow.Y, actArrow.Width, actArrow.Height - 20);
            else return new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Rebuilds the action buttons and green shapes for actConfig, then works out the dashed
        /// blue shape for the step coming from prevConfig. It is called whenever labels move or the
        /// configuration changes, and must be followed by Invalidate.
        /// </summary>
        private void showActions()
        {
            // Hides every button and clears every shape first, so buttons left over from a
            // configuration with more actions disappear.
            for (int index = 0; index < this.actions.Length; index++)
            {
                this.actions[index].Visible = false;

                this.actArrow[index] = new Rectangle(0, 0, 0, 0);
                this.actCircle[index] = new Rectangle(0, 0, 0, 0);
            }

            // Button i belongs to action i; this relies on DispConf having grown the pool to at
            // least actConfig.actions.Count.
            for (int index = 0; index < this.actConfig.actions.Count; index++)
            {
                // Actions with a negative newServInd get no button and no shape.
                if (this.actConfig.actions[index].newServInd >= 0)
                {
                    this.actions[index].Text = verifier.agents[this.actConfig.actions[index].agInd].name + "." + this.actConfig.actions[index].action.continService;
                    this.actions[index].Size = new Size(35, 23);
                    this.actions[index].AutoSize = true;
                    this.actions[index].Visible = true;

                    // An action whose target is its own server gets a circle. The line built here
                    // runs from below-right of the label to its top-right corner, which makes
                    // moveAction place the button 5 px right of that corner.
                    if (this.actConfig.actions[index].servInd == this.actConfig.actions[index].newServInd)
                    {
                        this.actCircle[index] = this.servers[this.actConfig.actions[index].servInd].Bounds;
                        this.actions[index].Location = moveAction(new Rectangle(actCircle[index].X + actCircle[index].Width + 20,
                                                                                actCircle[index].Y + actCircle[index].Height + 20,
                                                                                actCircle[index].X + actCircle[index].Width,
                                                                                actCircle[index].Y));
                    }
                    else
                    {
                        // Otherwise the line runs between the two servers' label bounds, and the
                        // button sits at its end.
                        this.actArrow[index] = this.getDirection(this.servers[this.actConfig.actions[index].servInd].Bounds,
                                                                 this.servers[this.actConfig.actions[index].newServInd].Bounds);
                        this.actions[index].Location = this.moveAction(this.actArrow[index]);
                    }

                    // Each earlier visible button that fully contains this one or lies fully
                    // inside it, as two equal-sized buttons at the same spot do, shifts this
                    // line's end by another 20 px. Only full containment counts, and the drawn
                    // line uses the shifted end too.
                    for (int pred = 0; pred < index; pred++)
                        if (this.actions[pred].Visible && (this.actions[pred].Bounds.Contains(this.actions[index].Bounds) || this.actions[index].Bounds.Contains(this.actions[pred].Bounds)))
                        {
                            this.actArrow[index] = this.moveHead(actArrow[index]);
                            this.actions[index].Location = this.moveAction(this.actArrow[index]);
                        }
                }
            }

            // The dashed shape is cleared first and stays empty when there is no previous
            // configuration or the step cannot be traced.
            this.prevArrow = new Rectangle(0, 0, 0, 0);
            this.prevCircle = new Rectangle(0, 0, 0, 0);

            if (this.prevConfig != null)
            {
                // Finds the first server whose state text changed; servers are compared by index,
                // so both state arrays are read in the same order.
                int statesDiff = -1;
                for (int index = 0; index < this.prevConfig.states.Length && statesDiff < 0; index++)
                    if (this.prevConfig.states[index].state != this.actConfig.states[index].state) statesDiff = index;
                // With no state change, falls back to a message that was pending at a server
                // before and is gone now; the last such message found decides the server.
                if (statesDiff < 0)
                {
                    foreach (Kripke.Configuration.Message mess in prevConfig.messages)
                        if (mess.serv != null)
                        {
                            bool found = false;
                            foreach (Kripke.Configuration.Message oldmess in this.actConfig.messages)
                                if (mess.ag == oldmess.ag && oldmess.serv != null && mess.serv == oldmess.serv && mess.mess == oldmess.mess) found = true;
                            if (!found) statesDiff = mess.serv.ind;
                        }
                }

                // messDiff is the first message slot that changed, and actNewInd is the target
                // server of the previous configuration's action that handled it.
                int messDiff = -1;
                int actNewInd = -1;

                if (statesDiff >= 0)
                {
                    // Scans message slots in parallel and stops once an action is found. A slot
                    // counts as changed when it had a server before and now has none, a different
                    // server name or a different message.
                    for (int index = 0; index < this.prevConfig.messages.Length && actNewInd < 0; index++)
                        if (prevConfig.messages[index].serv == null && actConfig.messages[index].serv == null) { continue; }
                        else if (prevConfig.messages[index].serv != null && (actConfig.messages[index].serv == null || prevConfig.messages[index].serv.name != actConfig.messages[index].serv.name || prevConfig.messages[index].mess != actConfig.messages[index].mess))
                        {
                            messDiff = index;
                            // The matching action must start at the message's server, handle that
                            // message, and have agInd equal to the slot index, so slot i of
                            // messages is read as belonging to agent i.
                            foreach (Kripke.Configuration.ConfAction action in prevConfig.actions)
                                if (action.servInd == prevConfig.messages[index].serv.ind && action.agInd == messDiff && action.service == prevConfig.messages[index].mess)
                                {
                                    actNewInd = action.newServInd;
                                }
                        }
                }

                // A shape is drawn only when both the changed server and the action's target are
                // known: an arrow between two servers, or a circle when they are the same.
                if (statesDiff >= 0 && actNewInd >= 0)
                    if (statesDiff != actNewInd) this.prevArrow = this.getDirection(this.servers[statesDiff].Bounds, this.servers[actNewInd].Bounds);
                    else this.prevCircle = this.servers[statesDiff].Bounds;
            }
        }

        /// <summary>
        /// Writes a configuration into the labels: the state text under each server and the pending
        /// messages grouped by server. It then grows the button pool if needed, lays out the
        /// actions and repaints; every navigation handler ends here.
        /// </summary>
        private void DispConf(Kripke.Configuration conf)
        {
            for (Int32 index = 0; index < this.servers.Count(); index++) this.states[index].Text = conf.states[index].state;
            // Message labels are emptied first so messages from the previous configuration do not
            // remain.
            for (Int32 index = 0; index < this.messages.Count(); index++) this.messages[index].Text = "";
            // Grows the pool to the larger of current buttons plus message count and the action
            // count; e.g. 6 buttons and 3 messages give 10 buttons for 10 actions but 9 for 7.
            // Existing buttons are kept, and new ones are set up like the constructor's.
            if (conf.actions.Count > this.actions.Length)
            {
                Int32 max;
                if (this.actions.Length + conf.messages.Length > conf.actions.Count) max = this.actions.Length + conf.messages.Length;
                else max = conf.actions.Count;

                Button[] newActions = new Button[max];
                for (Int32 index = 0; index < this.actions.Length; index++) newActions[index] = this.actions[index];
                for (Int32 index = this.actions.Length; index < newActions.Length; index++)
                {
                    newActions[index] = new Button();

                    newActions[index].Text = "";
                    newActions[index].Size = new Size(35, 23);
                    newActions[index].AutoSize = true;
                    newActions[index].BackColor = Color.DarkGray;
                    newActions[index].ForeColor = Color.Black;
                    newActions[index].Font = new Font("Arial", 8);
                    newActions[index].Visible = false;

                    // The Tag again equals the button's index in the new array, matching the
                    // action indexes.
                    newActions[index].Tag = index;

                    newActions[index].MouseClick += new MouseEventHandler(this.CustomSpace_MouseClick);

                    this.modelPicture.Controls.Add(newActions[index]);
                }
                this.actions = newActions;

                // The shape arrays must match the new button count; showActions fills them right
                // after.
                this.actArrow = new Rectangle[this.actions.Length];
                for (Int32 index = 0; index < this.actions.Length; index++) this.actArrow[index] = new Rectangle(0, 0, 0, 0);
                this.actCircle = new Rectangle[this.actions.Length];
                for (Int32 index = 0; index < this.actions.Length; index++) this.actCircle[index] = new Rectangle(0, 0, 0, 0);
            }
            // Messages without a server are skipped; several messages at one server are stacked in
            // one label, one "agent.message" per line.
            for (Int32 index = 0; index < conf.messages.Count(); index++)
            {
                if (conf.messages[index].serv != null)
                    if (this.messages[conf.messages[index].serv.ind].Text == "") this.messages[conf.messages[index].serv.ind].Text = conf.messages[index].ag.name + "." + conf.messages[index].mess;
                    else this.messages[conf.messages[index].serv.ind].Text = this.messages[conf.messages[index].serv.ind].Text + "\n" + conf.messages[index].ag.name + "." + conf.messages[index].mess;
            }

            this.showActions();

            this.modelPicture.Invalidate();
        }
        #endregion

        /// <summary>
        /// Takes one random step. It does nothing when there is no action; otherwise it picks one
        /// of the current actions with equal chance, keeps the current configuration for Back, and
        /// moves to that action's successor.
        /// </summary>
        private void stepButton_Click(object sender, EventArgs e)
        {
            Int32 actInd = -1;

            if (this.actConfig.actions.Count == 0) return;
            else if (this.actConfig.actions.Count == 1) actInd = 0;
            else actInd = rand.Next(actConfig.actions.Count);

            // Only this one configuration is kept, so Back can undo only the last step.
            this.prevConfig = this.actConfig;

            this.actConfig = this.actConfig.actions[actInd].newConf;
            Int32 newstate = 0;
            Int64 stacklimit = 0;
            List<Kripke.Configuration> newconfl = new List<Kripke.Configuration>(), repconfl = new List<Kripke.Configuration>();
            // The successor's actions are cleared and computed again before display, as in the
            // constructor, so showActions reads a fresh list.
            this.actConfig.actions.Clear();
            verifier.Check_action(ref actConfig, 0, ref newstate, ref stacklimit, ref repconfl, ref newconfl);
            newconfl = new List<Kripke.Configuration>();
            repconfl = new List<Kripke.Configuration>();

            this.DispConf(this.actConfig);
        }

        /// <summary>
        /// Undoes the last step. prevConfig becomes null, so a second Back does nothing and no
        /// dashed shape is drawn; the restored configuration is shown with the action list it
        /// already holds.
        /// </summary>
        private void backButton_Click(object sender, EventArgs e)
        {
            if (this.prevConfig == null) return;

            this.actConfig = this.prevConfig;
            this.prevConfig = null;

            this.DispConf(this.actConfig);
        }

        /// <summary>
        /// Returns to the initial configuration and forgets the previous one; its action list is
        /// not computed again here.
        /// </summary>
        private void startButton_Click(object sender, EventArgs e)
        {
            this.actConfig = this.iniConfig;
            this.prevConfig = null;

            this.DispConf(this.actConfig);
        }

        /// <summary>
        /// Runs when an action button is clicked. It takes the action given by the index in the
        /// button's Tag and follows the same steps as stepButton_Click.
        /// </summary>
        private void CustomSpace_MouseClick(object sender, MouseEventArgs e)
        {
            Int32 actInd = (Int32)((Button)sender).Tag;

            this.prevConfig = this.actConfig;

            this.actConfig = this.actConfig.actions[actInd].newConf;
            Int32 newstate = 0;
            Int64 stacklimit = 0;
            List<Kripke.Configuration> newconfl = new List<Kripke.Configuration>(), repconfl = new List<Kripke.Configuration>();
            this.actConfig.actions.Clear();
            verifier.Check_action(ref actConfig, 0, ref newstate, ref stacklimit, ref repconfl, ref newconfl);
            newconfl = new List<Kripke.Configuration>();
            repconfl = new List<Kripke.Configuration>();

            this.DispConf(this.actConfig);
        }

        /// <summary>
        /// Writes the layout: the image path, then for each server label its name, its index
        /// (twice) and its position fractions. The fractions use en-GB formatting, so the decimal
        /// separator is a dot in any locale; e.g. 0.5 is written as "0.5".
        /// </summary>
        private void saveLayoutAsXML(string fname)
        {
            XmlDocument xmlDoc = new XmlDocument();

            // Create layout file root.
            XmlNode xRoot = xmlDoc.CreateElement("layout");
            xmlDoc.AppendChild(xRoot);

            XmlNode xPicture = xmlDoc.CreateElement("image_file");
            xPicture.InnerText = this.imagePath;
            xRoot.AppendChild(xPicture);

            XmlNode xServVars = xmlDoc.CreateElement("server_vars");
            xRoot.AppendChild(xServVars);

            XmlNode xServVar;
            XmlNode xServVarName;
            XmlNode xServVarTag;
            XmlNode xServVarVarTag;
            XmlNode xServPosX;
            XmlNode xServPosY;

            for (int index = 0; index < this.servers.Length; index++)
            {
                xServVar = xmlDoc.CreateElement("server_var");
                xServVars.AppendChild(xServVar);

                xServVarName = xmlDoc.CreateElement("server_name");
                xServVarName.InnerText = this.servers[index].Text;
                xServVar.AppendChild(xServVarName);

                xServVarTag = xmlDoc.CreateElement("server_tag");
                xServVarTag.InnerText = index.ToString();
                xServVar.AppendChild(xServVarTag);

                xServVarVarTag = xmlDoc.CreateElement("server_var_tag");
                xServVarVarTag.InnerText = index.ToString();
                xServVar.AppendChild(xServVarVarTag);

                xServPosX = xmlDoc.CreateElement("server_pos_X");
                xServPosX.InnerText = ((RelLoc)this.servers[index].Tag).x.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                xServVar.AppendChild(xServPosX);

                xServPosY = xmlDoc.CreateElement("server_pos_Y");
                xServPosY.InnerText = ((RelLoc)this.servers[index].Tag).y.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                xServVar.AppendChild(xServPosY);
            }

            xmlDoc.Save(fname);
        }

        /// <summary>
        /// Reads a layout written by saveLayoutAsXML and moves server labels to the saved fractions
        /// of the current picture size; the caller then lays out the actions again.
        /// </summary>
        private void loadPathFromXML(string fname)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading cannot pull in external resources referenced by the
            // document.
            xmlDoc.XmlResolver = null;

            XmlNode xRoot;

            xmlDoc.Load(fname);

            if (model_S != null)
            {
                xRoot = xmlDoc.SelectSingleNode("/layout/image_file");
                // The image is replaced only when the saved path still names an existing file;
                // otherwise the current picture stays.
                if (xRoot != null && System.IO.File.Exists(xRoot.InnerText))
                {
                    this.imagePath = xRoot.InnerText;
                    this.modelPicture.Image = Image.FromFile(this.imagePath);
                }

                XmlNode xServVar;
                XmlNode xServVarVarName;
                XmlNode xServVarVarTag;
                XmlNode xServVarPosX;
                XmlNode xServVarPosY;

                xServVar = xmlDoc.SelectSingleNode("/layout/server_vars");

                XmlNodeList xServVarList = xServVar.SelectNodes("server_var");
                foreach (XmlNode xnode in xServVarList)
                {
                    String newName, newTag, newPosX, newPosY;
                    Int32 newInd;
                    Single newX, newY;
                    String decSepar = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    xServVarVarName = xnode.SelectSingleNode("server_name");
                    newName = xServVarVarName.InnerText;
                    xServVarVarTag = xnode.SelectSingleNode("server_tag");
                    newTag = xServVarVarTag.InnerText;
                    // Entries are matched to servers by the server_tag index, not by name; indexes
                    // past the current server count are skipped.
                    newInd = Convert.ToInt32(newTag);
                    if (newInd >= this.servers.Length) continue;
                    xServVarPosX = xnode.SelectSingleNode("server_pos_X");
                    newPosX = xServVarPosX.InnerText;
                    xServVarPosY = xnode.SelectSingleNode("server_pos_Y");
                    newPosY = xServVarPosY.InnerText;
                    // Saved numbers use a dot, so it is replaced with the current culture's
                    // separator before parsing; e.g. under a comma culture "0.5" becomes "0,5" and
                    // parses as 0.5.
                    newX = Single.Parse(newPosX.Replace(".", decSepar));
                    newY = Single.Parse(newPosY.Replace(".", decSepar));
                    RelLoc newLocation = new RelLoc(newInd, newX, newY);

                    this.servers[newLocation.srv].Location = new Point(Convert.ToInt32(newLocation.x * this.modelPicture.Width), Convert.ToInt32(newLocation.y * this.modelPicture.Height));
                    // The Tag gets the loaded fractions so later resizes and saves use them.
                    this.servers[newLocation.srv].Tag = newLocation;

                    this.states[newLocation.srv].Location = new Point(this.servers[newLocation.srv].Location.X, this.servers[newLocation.srv].Location.Y + 20);
                    this.messages[newLocation.srv].Location = new Point(this.servers[newLocation.srv].Location.X, this.servers[newLocation.srv].Location.Y + 35);
                }
            }
        }

        /// <summary>
        /// Asks for a file name, starting in the model file's folder, and saves the layout there;
        /// cancelling writes nothing.
        /// </summary>
        private void saveLayButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.AutoUpgradeEnabled = true;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.DereferenceLinks = true;
            saveFileDialog.Filter = "Layout files | *.XML; *.xml";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(model_S.modelFile);
            saveFileDialog.Title = "Layout file";

            DialogResult Result = saveFileDialog.ShowDialog();

            if (Result != DialogResult.OK) return;

            String fileName = saveFileDialog.FileName;
            saveLayoutAsXML(fileName);
        }

        /// <summary>
        /// Asks for a layout file and applies it, then rebuilds the buttons and shapes, which
        /// depend on the moved labels, and repaints.
        /// </summary>
        private void loadLayButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.AutoUpgradeEnabled = true;
            fileDialog.CheckFileExists = true;
            fileDialog.CheckPathExists = true;
            fileDialog.DereferenceLinks = true;
            fileDialog.Filter = "Layout files | *.XML; *.xml";
            fileDialog.FilterIndex = 1;
            fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(model_S.modelFile);
            fileDialog.Multiselect = false;
            fileDialog.Title = "Layout file";

            DialogResult Result = fileDialog.ShowDialog();

            if (Result != DialogResult.OK) return;

            String fileName = fileDialog.FileName;

            if (!System.IO.File.Exists(fileName))
            {
                MessageBox.Show("No such file !", fileName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            this.loadPathFromXML(fileName);
            this.showActions();
            this.modelPicture.Invalidate();
        }

        /// <summary>
        /// Repaints once the form first appears so the shapes are drawn.
        /// </summary>
        private void CustomSpace_Shown(object sender, EventArgs e)
        {
            this.modelPicture.Invalidate();
        }

        #region Designer

        /// <summary>
        /// Disposes the designer components when disposing is true, then lets the base form clean
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built setup: file buttons on the left, Start, Back and Step anchored to the top
        /// right, and the picture box anchored to all four sides. Resizing the form therefore
        /// resizes the picture box and triggers modelPicture_Resize, and StretchImage makes a
        /// loaded image fill the box.
        /// </summary>
        private void InitializeComponent()
        {
            this.nameLabel = new System.Windows.Forms.Label();
            this.loadLayButton = new System.Windows.Forms.Button();
            this.saveLayButton = new System.Windows.Forms.Button();
            this.startButton = new System.Windows.Forms.Button();
            this.backButton = new System.Windows.Forms.Button();
            this.stepButton = new System.Windows.Forms.Button();
            this.modelPicture = new System.Windows.Forms.PictureBox();
            this.pictureButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.modelPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.nameLabel.Location = new System.Drawing.Point(346, 10);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(52, 17);
            this.nameLabel.TabIndex = 17;
            this.nameLabel.Text = "label1";
            // 
            // loadLayButton
            // 
            this.loadLayButton.Location = new System.Drawing.Point(81, 0);
            this.loadLayButton.Name = "loadLayButton";
            this.loadLayButton.Size = new System.Drawing.Size(75, 33);
            this.loadLayButton.TabIndex = 16;
            this.loadLayButton.Text = "Load layout";
            this.loadLayButton.UseVisualStyleBackColor = true;
            this.loadLayButton.Click += new System.EventHandler(this.loadLayButton_Click);
            // 
            // saveLayButton
            // 
            this.saveLayButton.Location = new System.Drawing.Point(162, 0);
            this.saveLayButton.Name = "saveLayButton";
            this.saveLayButton.Size = new System.Drawing.Size(75, 33);
            this.saveLayButton.TabIndex = 15;
            this.saveLayButton.Text = "Save layout";
            this.saveLayButton.UseVisualStyleBackColor = true;
            this.saveLayButton.Click += new System.EventHandler(this.saveLayButton_Click);
            // 
            // startButton
            // 
            this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.startButton.Image = global::DedAn.Properties.Resources.resultset_first;
            this.startButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.startButton.Location = new System.Drawing.Point(563, 0);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(75, 33);
            this.startButton.TabIndex = 14;
            this.startButton.Text = "Start";
            this.startButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // backButton
            // 
            this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.backButton.Image = global::DedAn.Properties.Resources.resultset_previous;
            this.backButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.backButton.Location = new System.Drawing.Point(644, 0);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(75, 33);
            this.backButton.TabIndex = 13;
            this.backButton.Text = "Back";
            this.backButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // stepButton
            // 
            this.stepButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.stepButton.Image = global::DedAn.Properties.Resources.resultset_next;
            this.stepButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.stepButton.Location = new System.Drawing.Point(725, 0);
            this.stepButton.Name = "stepButton";
            this.stepButton.Size = new System.Drawing.Size(75, 33);
            this.stepButton.TabIndex = 11;
            this.stepButton.Text = "Step";
            this.stepButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stepButton.UseVisualStyleBackColor = true;
            this.stepButton.Click += new System.EventHandler(this.stepButton_Click);
            // 
            // modelPicture
            // 
            this.modelPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.modelPicture.Location = new System.Drawing.Point(2, 39);
            this.modelPicture.Name = "modelPicture";
            this.modelPicture.Size = new System.Drawing.Size(798, 412);
            this.modelPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.modelPicture.TabIndex = 10;
            this.modelPicture.TabStop = false;
            // 
            // pictureButton
            // 
            this.pictureButton.Location = new System.Drawing.Point(0, 0);
            this.pictureButton.Name = "pictureButton";
            this.pictureButton.Size = new System.Drawing.Size(75, 33);
            this.pictureButton.TabIndex = 9;
            this.pictureButton.Text = "Load picture";
            this.pictureButton.UseVisualStyleBackColor = true;
            this.pictureButton.Click += new System.EventHandler(this.pictureButton_Click);
            // 
            // CustomSpace
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.loadLayButton);
            this.Controls.Add(this.saveLayButton);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.stepButton);
            this.Controls.Add(this.modelPicture);
            this.Controls.Add(this.pictureButton);
            this.Name = "CustomSpace";
            this.Text = "Custom simulator";
            this.Shown += new System.EventHandler(this.CustomSpace_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.modelPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
