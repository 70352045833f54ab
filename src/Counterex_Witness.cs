/*
 * Shows a counterexample or witness from the Kripke verifier as a vertical list of configurations,
 * one row per configuration, with server states in columns and pending agent messages stacked
 * under their server. The constructor builds every label once through AddConfig and records arrow
 * endpoints; inPanel_Paint redraws red arrows between rows, black action arrows and an optional
 * loop-back arrow from those lists on each paint, offset by the scroll position. Server header
 * labels sit in trailPanel above the scrolling inPanel, so inPanel_Scroll moves them to stay over
 * their columns. Right-clicking a configuration opens a menu that rebuilds a path back to the
 * initial configuration to view it or save it as XML.
 */
using static DedAn.Kripke;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DedAn
{
    public partial class Counterex_Witness : Form
    {
        /// <summary>
        /// Pixel size of one layout unit; rows are 1.7 units (212.5 px) apart and server columns
        /// 1.2 units (150 px) apart.
        /// </summary>
        private const double inch = 125.0;
        private Model_S model_S;
        private Kripke verifier;
        private List<string> servList;
        private List<string> agList;
        private List<Kripke.Configuration> counterexample;
        /// <summary>
        /// Black pen for the loop-back and action arrows; pred draws the red arrows between
        /// consecutive rows.
        /// </summary>
        private Pen p;
        private Pen p1;
        private Pen pred;
        private Label heightLab;
        private Label iniLab;
        /// <summary>
        /// Server header labels in trailPanel, in server order; each Tag holds the server index
        /// plus one, which inPanel_Scroll uses to place it.
        /// </summary>
        private ArrayList serverLabs;
        /// <summary>
        /// Row-to-row arrows in layout units (column, row), scaled to pixels in inPanel_Paint;
        /// actArrows hold pixel coordinates inside inPanel.
        /// </summary>
        private List<Arrow> arrows;
        private List<Arrow> actArrows;
        /// <summary>
        /// Deepest row drawn; the loop-back arrow starts there.
        /// </summary>
        private int levels;
        /// <summary>
        /// Row the loop-back arrow returns to, or -1 when loopStart never appears, in which case no
        /// loop is drawn.
        /// </summary>
        private int loopLevel;
        private string fname;

        private bool inRepaint = false; // Whether we are currently inside a repaint event.

        public Counterex_Witness(Model_S model_S, Kripke verifier, List<string> servList, List<string> agList,
            List<Kripke.Configuration> counterexample, Kripke.Configuration loopStart, bool witness, String model)
        {
            this.model_S = model_S;
            this.verifier = verifier;
            this.servList = servList;
            this.agList = agList;
            this.counterexample = counterexample;
            fname = model;

            // Must run before the label setup, since trailPanel and inPanel are created here.
            InitializeComponent();
            mousePictureBox.MouseDown += new MouseEventHandler(mousePictureBox_MouseDown);
            p = new Pen(Color.Black, 5);
            p1 = new Pen(Color.DarkGray, 5);
            pred = new Pen(Color.Red, 5);

            arrows = new List<Arrow>();
            actArrows = new List<Arrow>();

            heightLab = new Label();
            heightLab.BackColor = Color.Transparent;
            heightLab.Font = new Font("Arial", 10);
            heightLab.Text = "";
            heightLab.Location = new Point(0, 0);
            heightLab.Size = new Size(10, 25);
            // heightLab starts empty and has no Tag, so inPanel_Scroll leaves it in place.
            trailPanel.Controls.Add(heightLab);

            serverLabs = new ArrayList();
            for (int ind = 0; ind < verifier.servers.Count; ind++)
            {
                Label serverLab = new Label();
                serverLab.BackColor = Color.Pink;
                serverLab.Font = new Font("Arial", 10);
                serverLab.Text = verifier.servers[ind].name;
                int indMod = ind;
                // Column x is (2 + ind) × 150 px, e.g. server 0 at 300 and server 1 at 450,
                // matching the state labels AddConfig places in inPanel.
                serverLab.Location = new Point((int)((3 + (indMod - 1)) * 1.2 * inch), 0);
                serverLab.Size = new Size(125, 25);
                serverLab.TextAlign = ContentAlignment.MiddleCenter;
                // Tag is kept above zero so the scroll handler can tell server headers from other
                // labels.
                serverLab.Tag = ind + 1;
                CheckLabSize(serverLab);
                trailPanel.Controls.Add(serverLab);
                serverLabs.Add(serverLab);
            }
            levels = 0;
            loopLevel = -1;
            // Walks from the list's end to its start so that row level = Count − i − 1 grows
            // downward; with four configurations, index 3 is row 0 and index 0 is row 3.
            for (int i = counterexample.Count - 1; i >= 0; i--)
            {
                // The top row has no incoming arrow; its next is index i − 1, or none when the
                // list holds one configuration.
                if (i == counterexample.Count-1)
                    if (i==0)
                      AddConfig(null, counterexample[i], null, 0);
                    else AddConfig(null, counterexample[i], counterexample[i - 1], 0);
                else
                    if ((loopStart == null) || (i != 0))
                {
                    // Reached for every index except 0 when loopStart is given, so that
                    // configuration gets no row; otherwise index 0 becomes the bottom row with no
                    // next.
                    if (i == 0)
                        AddConfig(counterexample[i + 1], counterexample[i], null, counterexample.Count - i - 1);
                    else AddConfig(counterexample[i + 1], counterexample[i],
                        counterexample[i-1], counterexample.Count - i - 1);
                    // levels ends as the deepest drawn row; a single configuration leaves it at 0.
                    if (counterexample.Count - i - 1 > levels) levels = counterexample.Count - i - 1;
                }

                // Only the first match in this walk, the highest row, sets loopLevel.
                if (counterexample[i] == loopStart && loopLevel < 0)
                    loopLevel = counterexample.Count - i - 1;
            }
        }
        private void mousePictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only after a Yes is the whole list saved under the tag configuration_list to the
            // model name plus .XML.
            DialogResult result = MessageBox.Show("Save conf list as XML ?", "Saving trail",
                    MessageBoxButtons.YesNo);
            if (result != DialogResult.Yes) return;
            string xmlTag = "configuration_list";
            ReadWrite.savePathAsXML(model_S, verifier, servList, agList, counterexample, xmlTag, true, fname+".XML");
        }

        private void saveXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Tag holds the right-clicked configuration, set by Conf_MouseDown.
            Kripke.Configuration leaf = (Configuration)((ToolStripMenuItem)sender).Tag;
            List<Configuration> trail = new List<Configuration>();
            if (leaf != null)
            {
                trail.Add(leaf);
                // Walks back to verifier.iniConf, at each step taking the predecessor with the
                // lowest level; the first predecessor seen is taken and later ones replace it only
                // when strictly lower, so ties keep the earlier one. The trail runs from the
                // clicked configuration to the initial one.
                while (leaf != verifier.iniConf)
                {
                    int prevConf = -1;
                    Configuration prevLeaf = null;
                    foreach (Configuration prevConf1 in leaf.prevConfs)
                        if (prevConf < 0 || (prevConf >= 0 && prevConf1.level < prevConf))
                        {
                            prevConf = prevConf1.level;
                            prevLeaf = prevConf1;
                        }
                    leaf = prevLeaf;
                    trail.Add(leaf);
                }
                // Saved with the tag trail to the same file name the full list uses.
                ReadWrite.savePathAsXML(model_S, verifier, servList, agList, trail, "trail", true, fname+".XML");
            }
        }

        private void CheckLabSize(Label lab)
        {
            // Lowers the font by half a point until the measured text fits the label's fixed
            // width; the width itself never changes.
            while (lab.Width < TextRenderer.MeasureText(lab.Text, lab.Font).Width)
                lab.Font = new Font("Arial", lab.Font.Size - (float)0.5);
        }

        /// <summary>
        /// Builds one row: a configuration label in column 0, a state label per server, and a label
        /// per pending agent message under its server. prev is the configuration in the row above
        /// and next the one below; they decide the red arrow in and the black action arrow out.
        /// </summary>
        private void AddConfig(Configuration prev, Configuration conf, Configuration next, int level)
        {
            Label confLab = new Label();
            if (conf == verifier.iniConf) iniLab = confLab;
            // Row top is level × 212.5 px truncated, e.g. level 2 at 425.
            confLab.Location = new Point(0, (int)(level * 1.7 * inch));
            confLab.Size = new Size(200, 187);
            string txt = conf.nrConf.ToString();
            if (conf == verifier.iniConf) txt = txt + ".INIT\n";
            else txt = txt + ".CONFIGURATION\n";
            for (int ind = 0; ind < verifier.servers.Count; ind++)
                txt = txt + verifier.servers[ind].name + ": " + conf.states[ind].state + "\n";
            // An empty message shows the agent as STOP; otherwise it shows as server.message.
            for (int ind = 0; ind < verifier.agents.Count; ind++)
                if (conf.messages[ind].mess == "") txt = txt + verifier.agents[ind].name + ": STOP\n";
                else txt = txt + verifier.agents[ind].name + ": " + conf.messages[ind].serv.name + "."
                        + conf.messages[ind].mess + "\n";
            confLab.Text = txt;
            confLab.Font = new Font("Arial", 8);
            confLab.BackColor = Color.LightGray;
            confLab.TextAlign = ContentAlignment.MiddleLeft;
            confLab.BackColor = Color.LightBlue;
            confLab.AutoSize = false;
            confLab.Visible = true;
            confLab.MouseDown += new MouseEventHandler(Conf_MouseDown);
            CheckLabSize(confLab);
            // Lets Conf_MouseDown hand this configuration to the context menu.
            confLab.Tag = conf;
            inPanel.Controls.Add(confLab);
            if (prev != null)
            {
                // Layout-unit arrow from column 0 of row level − 1 to column 0 of this row;
                // prev.tag also refers to it.
                Arrow prevArrow = new Arrow(prev, 0, level - 1);
                confLab.Tag = conf;
                prev.tag = prevArrow;
                prevArrow.setTo(0, level);
                arrows.Add(prevArrow);
            }
            // Counts messages already placed under each server in this row, so stacked messages
            // are offset.
            List<int> servLevels = new List<int>();
            Configuration.ConfAction act = new Configuration.ConfAction();
            // While act keeps -1 indices no agent can match it below, so the arrow end is only set
            // after an action was found.
            act.servInd = -1; act.agInd = -1;
            int actInd = -1;
            Arrow aroAct = null;
            for (int ind = 0; ind < verifier.servers.Count; ind++)
            {
                Label servState = new Label();
                int indMod = ind;
                servState.Location = new Point((int)((3 + (indMod - 1)) * 1.2 * inch), (int)(level * 1.7 * inch));
                servState.Size = new Size(125, 31);
                servState.Text = conf.states[ind].state;
                servState.TextAlign = ContentAlignment.MiddleCenter;
                servState.BackColor = Color.LightYellow;
                CheckLabSize(servState);
                inPanel.Controls.Add(servState);
                servLevels.Add(0);
                // Looks for this server's action leading to the next row's configuration; once a
                // server yields one, aroAct is set and later servers are not searched. The arrow
                // starts at the state label's bottom-left corner.
                if (next != null && aroAct == null)
                    for (int i1 = 0; i1 < conf.actions.Count; i1++)
                        if (conf.actions[i1].servInd == ind && conf.actions[i1].newConf == next)
                        {
                            act = conf.actions[i1];
                            actInd = i1;
                            aroAct = new Arrow(conf, servState.Left, servState.Top + servState.Height);
                            actArrows.Add(aroAct);
                        }
            }
            for (int ind = 0; ind < verifier.agents.Count; ind++)
            {
                if (conf.messages[ind].mess != "")
                {
                    int servInd = conf.messages[ind].serv.ind;
                    int servInd1 = -1;
                    // The column comes from matching the server name against verifier.servers; the
                    // last matching index wins.
                    for (int ind1 = 0; ind1 < verifier.servers.Count; ind1++) if (verifier.servers[ind1].name == conf.messages[ind].serv.name) servInd1 = ind1;
                    Label agMess = new Label();
                    // With k earlier messages under that server, x = ((2 + servInd1) × 1.2 + 0.5 −
                    // 0.2k) × 125 and y = (level × 1.7 + 0.28 + 0.22k) × 125; for server 0 at
                    // level 0, k = 0 gives (362, 35) and k = 1 gives (337, 62).
                    agMess.Location = new Point((int)(((3 + (servInd1 - 1)) * 1.2 + 0.5 - servLevels[servInd1] * 0.2) * inch),
                        (int)((level * 1.7 + 0.28 + 0.22 * servLevels[servInd1]) * inch));
                    agMess.Text = verifier.agents[ind].name + ": " + conf.messages[ind].mess;
                    agMess.TextAlign = ContentAlignment.MiddleCenter;
                    agMess.BackColor = Color.LightGreen;
                    CheckLabSize(agMess);
                    inPanel.Controls.Add(agMess);
                    // The message the chosen action takes; the action arrow ends at its top-left
                    // corner.
                    if (ind == act.agInd && servInd1 == act.servInd)
                    {
                        aroAct.toX = agMess.Left;
                        aroAct.toY = agMess.Top;
                    }
                    servLevels[servInd1]++;
                }
            }
        }

        /// <summary>
        /// Handles Paint for both trailPanel and inPanel, clearing the sending panel and drawing on
        /// it through CreateGraphics.
        /// </summary>
        private void inPanel_Paint(object sender, PaintEventArgs e)
        {
            if (inRepaint) return; // Avoid infinite recursion!
            // Cleared only at the end, so a paint raised while drawing returns at once.
            inRepaint = true;

            Graphics gg = ((Panel)sender).CreateGraphics();
            gg.Clear(((Panel)sender).BackColor);
            pred.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            pred.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            foreach (Arrow arrow in arrows)
            {
                // x = (2·column + 0.8) × 125 puts column 0 at x 100, mid-way across the 200-wide
                // configuration label; from-y adds 1.5 units to reach its bottom, so a row 0 to
                // row 1 arrow runs from y 187 to y 212. AutoScrollPosition, zero or negative,
                // keeps lines with the scrolled labels.
                gg.DrawLine(pred, (int)((arrow.fromX * 2 + 0.8) * inch) + ((Panel)sender).AutoScrollPosition.X,
                   (int)((arrow.fromY * 1.7 + 1.5) * 125) + ((Panel)sender).AutoScrollPosition.Y,
                   (int)((arrow.toX * 2 + 0.8) * inch) + ((Panel)sender).AutoScrollPosition.X,
                   (int)((arrow.toY * 1.7) * 125) + ((Panel)sender).AutoScrollPosition.Y);
            }
            // Three segments: from x 200, the configuration labels' right edge, at the deepest row
            // out to x 250, up to loopLevel, and back to x 200 with an arrowhead. With levels 3
            // and loopLevel 1 the vertical part runs from y 731 to y 306.
            if (loopLevel >= 0)
            {
                p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                gg.DrawLine(p, 200 + ((Panel)sender).AutoScrollPosition.X,
                   (int)((levels * 1.7 + 0.75) * 125) + ((Panel)sender).AutoScrollPosition.Y,
                   250 + ((Panel)sender).AutoScrollPosition.X,
                   (int)((levels * 1.7 + 0.75) * inch) + ((Panel)sender).AutoScrollPosition.Y);
                gg.DrawLine(p, 250 + ((Panel)sender).AutoScrollPosition.X,
                   (int)((levels * 1.7 + 0.75) * inch) + ((Panel)sender).AutoScrollPosition.Y,
                   250 + ((Panel)sender).AutoScrollPosition.X,
                   (int)((loopLevel * 1.7 + 0.75) * inch) + ((Panel)sender).AutoScrollPosition.Y);
                p.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                gg.DrawLine(p, 250 + ((Panel)sender).AutoScrollPosition.X,
                   (int)((loopLevel * 1.7 + 0.75) * inch) + ((Panel)sender).AutoScrollPosition.Y,
                   200 + ((Panel)sender).AutoScrollPosition.X,
                   (int)((loopLevel * 1.7 + 0.75) * inch) + ((Panel)sender).AutoScrollPosition.Y);
            }
            // Already in inPanel pixels; drawn without an arrowhead.
            foreach (Arrow arrow in actArrows)
            {
                p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                gg.DrawLine(p, arrow.fromX + ((Panel)sender).AutoScrollPosition.X,
                    arrow.fromY + ((Panel)sender).AutoScrollPosition.Y,
                    arrow.toX + ((Panel)sender).AutoScrollPosition.X,
                    arrow.toY + ((Panel)sender).AutoScrollPosition.Y);
            }
            gg.Dispose();

            inRepaint = false;
        }

        private void inPanel_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                // The horizontal scroll offset as a positive number.
                int x = -inPanel.AutoScrollPosition.X;
                foreach (Control control in trailPanel.Controls)
                    if (control.GetType() == typeof(Label))
                    {
                        Label lab = (Label)control;
                        // Only labels with a positive Tag, the server headers, are moved.
                        if (lab.Tag != null && (int)lab.Tag > 0)
                        {
                            int ind = (int)lab.Tag;
                            // With Tag = server index + 1 this gives (2 + server index) × 150 − x,
                            // the constructor's position shifted by the scroll.
                            lab.Left = (int)((3 + (ind - 2)) * 1.2 * inch) - x;
                        }
                    }
            }
        }

        /// <summary>
        /// Clears inPanel to light gray under the same reentry guard; nothing is drawn after.
        /// </summary>
        private void xPanel_Paint(object sender, PaintEventArgs e)
        {
            if (inRepaint) return; // Avoid infinite recursion!
            inRepaint = true;
            Graphics gx = inPanel.CreateGraphics();
            gx.Clear(Color.LightGray);
            gx.Dispose();

            inRepaint = false;
        }

        /// <summary>
        /// Draws a control at its Bounds and recurses into its children; controls with a negative
        /// Left or Top are skipped.
        /// </summary>
        public void DrawControl(Control control, Bitmap bitmap)
        {
            if (control.Left >= 0 && control.Top >= 0)
                control.DrawToBitmap(bitmap, control.Bounds);
            foreach (Control con in control.Controls)
            {
                if (con.Left >= 0 && con.Top >= 0)
                    DrawControl(con, bitmap);
            }
        }

        /// <summary>
        /// Wired to inPanel's MouseDown; returns at once, so clicks on the panel background do
        /// nothing.
        /// </summary>
        private void inPanel_MouseDown(object sender, MouseEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Writes fname.png: inPanel's labels into one bitmap, then a taller bitmap with the server
        /// headers at the top and the first image below.
        /// </summary>
        private void SaveGraph()
        {
            // Scrolling to the origin restores unscrolled positions, so DrawControl's non-negative
            // check doesn't drop labels scrolled off the top or left.
            inPanel.AutoScrollPosition = new Point(0, 0);

            Bitmap bitmap = new Bitmap(inPanel.DisplayRectangle.Width, inPanel.DisplayRectangle.Height);
            bitmap.SetResolution(300, 300);

            inPanel.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0,
                inPanel.DisplayRectangle.Width, inPanel.DisplayRectangle.Height));

            Graphics graphics = Graphics.FromImage(bitmap);
            // The panel image is wiped to white; the content comes from drawing each child control
            // after.
            graphics.Clear(Color.White);
            graphics.Dispose();

            for (int i = inPanel.Controls.Count - 1; i >= 0; i--)
            {
                Control con = inPanel.Controls[i];
                DrawControl(con, bitmap);
            }

            // Extra height of inPanel.Top (32 px) leaves room for the header row.
            Bitmap bitmap1 = new Bitmap(inPanel.DisplayRectangle.Width, inPanel.Top + inPanel.DisplayRectangle.Height);
            bitmap.SetResolution(300, 300);

            Graphics g = Graphics.FromImage(bitmap1);
            g.Clear(Color.White);
            for (int i = 0; i < serverLabs.Count; i++)
            {
                Label sLab = (Label)serverLabs[i];
                // Headers go back to their unscrolled columns so a horizontal scroll doesn't shift
                // them in the image.
                sLab.Left = (int)((3 + (i - 1)) * 1.2 * inch);
                DrawControl(sLab, bitmap1);
            }
            g.DrawImage(bitmap, new System.Drawing.Rectangle
                (new Point(0, inPanel.Top + 1), bitmap.Size),
                new System.Drawing.Rectangle(new System.Drawing.Point(), bitmap.Size),
                GraphicsUnit.Pixel);
            bitmap1.Save(fname + ".png", System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// Only a right click opens the menu; the label's configuration is stored on both items for
        /// their handlers.
        /// </summary>
        private void Conf_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            showTrailToolStripMenuItem.Tag = ((Label)sender).Tag;
            saveXMLToolStripMenuItem.Tag = ((Label)sender).Tag;
            saveContextMenuStrip.Show(this.PointToScreen(new Point(((Label)sender).Left + ((Label)sender).Width / 2,
                ((Label)sender).Top + ((Label)sender).Height / 2)));
        }

        /// <summary>
        /// Same backward walk as saveXMLToolStripMenuItem_Click, ending at the initial
        /// configuration.
        /// </summary>
        private void showTrailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Kripke.Configuration leaf = (Configuration)((ToolStripMenuItem)sender).Tag;
            if (leaf != null)
            {
                List<Configuration> trail = new List<Configuration>();
                trail.Add(leaf);
                while (leaf != verifier.iniConf)
                {
                    int prevConf = -1;
                    Configuration prevLeaf = null;
                    foreach (Configuration prevConf1 in leaf.prevConfs)
                        if (prevConf < 0 || (prevConf >= 0 && prevConf1.level < prevConf))
                        { prevConf = prevConf1.level; prevLeaf = prevConf1; }
                    leaf = prevLeaf;
                    trail.Add(leaf);
                }
                // A non-null servList opens the server-oriented trail view, otherwise the
                // agent-oriented one with agList.
                if (servList != null)
                    Trail.ViewTrail_Server(model_S, verifier, servList, false, false, trail, null, "Trail", false);
                else
                    Trail.ViewTrail_Agent(model_S, verifier, agList, false, false, trail, null, "Trail", false);
            }
        }
    }
}
