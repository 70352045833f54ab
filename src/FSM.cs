/*
 * Shows the reachable configurations of a Kripke verifier as a scrollable diagram and lets the
 * user step through them. DrawSpace clears every configuration's tag. DrawConf then walks the
 * graph depth-first from the initial configuration, placing one label per configuration on a
 * column and level grid and collecting Kripke.Arrow records. ShowCurrConf highlights the chosen
 * configuration, lists it and its successors in the left panel, and lays marker labels over the
 * diagram. Double-clicking a listed or drawn configuration makes it current. drawPanel_Paint draws
 * the collected arrows, so DrawSpace must run before the panel first paints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DedAn
{
    public class FSM : Form
    {
        private Kripke verifier;
        /// <summary>
        /// The configuration now highlighted; arrows leaving it are painted red.
        /// </summary>
        Kripke.Configuration currConf = null;
        const double inch = 125;  // dimensiunea in pixeli a unui inch (latura unui dreptunghi)
        List<Option> choice = null;
        /// <summary>
        /// Row unit of the option panel, equal to inch, so 0.2 * vertSize is 25 px and 0.7 *
        /// vertSize is 87.5 px.
        /// </summary>
        float vertSize = (float)inch;
        /// <summary>
        /// All three pens are 5 px wide: black for forward arrows, dark gray for arrows going to a
        /// lower level, red for arrows leaving the current configuration.
        /// </summary>
        Pen p, p1, pred;

        /// <summary>
        /// Filled by DrawConf and read on every paint of drawPanel.
        /// </summary>
        List<Kripke.Arrow> arrows;
        /// <summary>
        /// Entry k holds the rightmost column already taken on level k, so a subtree started later
        /// on that level is shifted right instead of overlapping.
        /// </summary>
        List<int> maxLev;
        /// <summary>
        /// Label of the initial configuration; ShowCurrConf measures its scroll offsets from this
        /// label's location.
        /// </summary>
        Label iniLab;

        private Panel drawPanel;
        private Panel optPanel;
        private IContainer components = null;

        /// <summary>
        /// Only builds the panels and pens; nothing is drawn until DrawSpace is called.
        /// </summary>
        public FSM(Kripke verifier)
        {
            this.verifier = verifier;
            InitializeComponent();
            p = new Pen(Color.Black, 5);
            p1 = new Pen(Color.DarkGray, 5);
            pred = new Pen(Color.Red, 5);
        }

        private void Repaint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Lowers the font in half-point steps, switching to Arial, until the widest line of the
        /// text as measured by TextRenderer fits the label width. For example, 8 pt text that is
        /// too wide tries 7.5 pt, then 7 pt, and so on.
        /// </summary>
        private void CheckLabSize(Label lab)
        {
            while (lab.Width < TextRenderer.MeasureText(lab.Text, lab.Font).Width)
                lab.Font = new Font("Arial", lab.Font.Size - 0.5f);
        }

        /// <summary>
        /// Shows the server states and agent messages of the configuration held in the label's Tag.
        /// OK makes that configuration current and redraws the highlights; Cancel or Esc changes
        /// nothing.
        /// </summary>
        private void Lab_DoubleClick(object sender, EventArgs e)
        {
            // Labels without a Tag carry no configuration and are ignored.
            if (((Label)sender).Tag != null)
            {
                Kripke.Configuration c = (Kripke.Configuration)((Label)sender).Tag;
                String text = "";
                for (int i = 0; i < verifier.servers.Count; i++)
                    text = text + verifier.servers[i].name + ": " + c.states[i].state + "\n";
                // Agent i's message sits at index i of messages; an empty message is shown as
                // STOP, any other as server.message.
                for (int i = 0; i < verifier.agents.Count; i++)
                    if (c.messages[i].mess == "")
                        text = text + verifier.agents[i].name + ": STOP\n";
                    else text = text + verifier.agents[i].name + ": " + c.messages[i].serv.name + "." +
                            c.messages[i].mess + "\n";
                text = text + "\nOK -> go to this configuration,  Esc -> return";
                DialogResult dr = MessageBox.Show(text, "CONFIGURATION", MessageBoxButtons.OKCancel, MessageBoxIcon.None);
                if (dr == DialogResult.OK)
                {
                    currConf = (Kripke.Configuration)((Label)sender).Tag;
                    ShowCurrConf(currConf);
                }
            }
        }

        /// <summary>
        /// Builds the same text as the double-click dialog but only shows it, with no way to move
        /// to the configuration.
        /// </summary>
        private void Lab_Click(object sender, EventArgs e)
        {
            if (((Label)sender).Tag != null)
            {
                Kripke.Configuration c = (Kripke.Configuration)((Label)sender).Tag;
                String text = "";
                for (int i = 0; i < verifier.servers.Count; i++)
                    text = text + verifier.servers[i].name + ": " + c.states[i].state + "\n";
                for (int i = 0; i < verifier.agents.Count; i++)
                    if (c.messages[i].mess == "")
                        text = text + verifier.agents[i].name + ": STOP\n";
                    else text = text + verifier.agents[i].name + ": " + c.messages[i].serv.name + "." +
                            c.messages[i].mess + "\n";
                MessageBox.Show(text, "CONFIGURATION", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Moves to the configuration in the Tag of an option-panel label; the header label is
        /// tagged with the current configuration itself, so double-clicking it only refreshes the
        /// view.
        /// </summary>
        private void ChoiceLab_DoubleClick(object sender, EventArgs e)
        {
            if (((Label)sender).Tag != null)
            {
                Kripke.Configuration c = (Kripke.Configuration)((Label)sender).Tag;
                currConf = c;
                ShowCurrConf(c);
            }
        }

        /// <summary>
        /// Places a label for conf at column position and row level, then recurses into each
        /// successor not yet placed, adding one arrow per action. Only conf, position and level
        /// affect the layout.
        /// </summary>
        private void DrawConf(Kripke.Configuration conf, int serv, int ag, String state, int newServer, String service, int position, int level)
        {
            if (conf.tag != null)    // dreptunghiul a fost desenat in alta parte
                return;

            Label lab = new Label();
            if (conf == verifier.iniConf) iniLab = lab;
            // A column is 250 px and a row 87.5 px, with a 200 x 62 box, leaving 50 px between
            // columns and about 25 px between rows. For example, position 1 and level 2 gives x =
            // 250, y = 175.
            lab.Location = new Point((int)(position * 2 * inch), (int)(level * 0.7 * inch));
            lab.Size = new Size(200, 62);
            String te = conf.nrConf + ". states: ";
            for (int i = 0; i < verifier.servers.Count; i++)
                te += conf.states[i].state + " ";
            te += "\nmessages: ";
            for (int i = 0; i < verifier.agents.Count; i++)
                if (conf.messages[i].mess == "")
                    te += "STOP ";
                else te += conf.messages[i].serv.name + "." + conf.messages[i].mess + " ";
            lab.Text = te;
            lab.Font = new Font("Arial", 8);
            lab.BackColor = Color.LightGray;
            lab.TextAlign = ContentAlignment.BottomCenter;
            lab.BackColor = Color.LightBlue;
            lab.AutoSize = false;
            lab.Visible = true;
            lab.DoubleClick += Lab_DoubleClick;
            drawPanel.Controls.Add(lab);

            // sa records where conf was drawn; each arrow copies it and then gets its own end
            // point.
            Kripke.Arrow sa = new Kripke.Arrow(conf, position, level);

            lab.Tag = conf;
            // The tag is set before recursing, so a cycle or a shared successor reached later gets
            // an arrow to this box instead of a second box.
            conf.tag = sa;

            // Depth-first descent reaches each new level from the one above it, so one added entry
            // is enough; -1 means no column is taken yet.
            if (maxLev.Count - 1 < level + 1) maxLev.Add(-1);

            int startPos, localLev;
            startPos = position;
            // Children start right of the rightmost column already used on the next level. For
            // example, if maxLev[level + 1] is 3 and position is 2, the children start at column
            // 4.
            if (position <= maxLev[level + 1]) position = maxLev[level + 1] + 1;
            localLev = 0;
            for (int i = 0; i < conf.actions.Count; i++)
            {
                PictureBox opt= new PictureBox();
                Kripke.Arrow a = sa.CopyFrom();
                // An unplaced successor gets the next free column on the next level; localLev
                // counts these so siblings take consecutive columns.
                if (conf.actions[i].newConf.tag == null)
                {
                    // Stored before the recursive call so boxes placed deeper under this child see
                    // the column as taken.
                    maxLev[level + 1] = position + i;
                    DrawConf(conf.actions[i].newConf, conf.actions[i].servInd, conf.actions[i].agInd, conf.actions[i].state, 
                                    conf.actions[i].newServInd, conf.actions[i].service, position + localLev, level + 1);
                    a.setTo(position + localLev, level + 1);
                    localLev++;
                }
                else
                    a.setTo(conf.actions[i].newConf.tag.fromX, conf.actions[i].newConf.tag.fromY);
                arrows.Add(a);
            }
        }

        /// <summary>
        /// Makes conf current. It recolors the drawn boxes, rebuilds the option panel with conf and
        /// its successors, and adds marker labels to drawPanel. Invalidating at the end repaints
        /// the arrows with the new red set.
        /// </summary>
        private void ShowCurrConf(Kripke.Configuration conf)
        {
            List<Label> labs = new List<Label>();
            // Red and pink labels are markers left by the previous call and are removed; i-- keeps
            // the index on the control that shifted into the removed slot. Every other label is a
            // configuration box.
            for (int i = 0; i < drawPanel.Controls.Count; i++)
                if (((Label)drawPanel.Controls[i]).BackColor == Color.Red ||
                    ((Label)drawPanel.Controls[i]).BackColor == Color.Pink)
                {
                    drawPanel.Controls.RemoveAt(i);
                    i--;
                }
                else if ((Kripke.Configuration)(((Label)drawPanel.Controls[i])).Tag == conf)
                {
                    ((Label)drawPanel.Controls[i]).BackColor = Color.LightGreen;
                    ((Label)drawPanel.Controls[i]).TextAlign = ContentAlignment.TopCenter;
                    // Scrolls so the current box appears at the offset the initial box has when
                    // unscrolled.
                    drawPanel.HorizontalScroll.Value = ((Label)drawPanel.Controls[i]).Location.X - iniLab.Location.X;
                    drawPanel.VerticalScroll.Value = ((Label)drawPanel.Controls[i]).Location.Y - iniLab.Location.Y;
                }
                else
                {
                    ((Label)drawPanel.Controls[i]).BackColor = Color.LightBlue;
                    ((Label)drawPanel.Controls[i]).TextAlign = ContentAlignment.BottomCenter;
                }


            // Rows from the previous call are removed before the list is rebuilt.
            if (choice != null)
            {
                foreach (Option op in choice)
                {
                    optPanel.Controls.Remove(op.nr);
                    optPanel.Controls.Remove(op.act);
                    optPanel.Controls.Remove(op.lab);
                }
            }
            choice = new List<Option>();

            Option opt = new Option(conf);
            
            // numarul starii curente intr-un dreptghi rosu
            opt.conf = conf;
            opt.nr.Left = 0;
            // choice is still empty here, so the header row starts 0.05 * vertSize, about 6 px,
            // from the top.
            opt.nr.Top = (int)((choice.Count + 0.05) * vertSize);
            opt.nr.Width = (int)(0.2 * vertSize);
            opt.nr.Height = (int)(0.2 * vertSize);
            opt.nr.BackColor = Color.Red;
            opt.nr.ForeColor = Color.Black;
            opt.nr.TextAlign = ContentAlignment.MiddleCenter;
            opt.nr.Text = conf.nrConf.ToString();
            opt.nr.Visible = true;
            optPanel.Controls.Add(opt.nr);

            // actiunea de precedenta (roz)
            opt.act.Left = (int)(0.25 * vertSize);
            opt.act.Top = (int)((choice.Count + 0.05) * vertSize);
            opt.act.Width = (int)(optPanel.Width - 5 - 0.25 * vertSize);
            opt.act.Height = (int)(0.2 * vertSize);
            if (conf == verifier.iniConf)
                opt.act.Text = "INIT";
            else opt.act.Text = "CONFIGURATION";
            opt.act.BackColor = Color.Pink;
            opt.act.TextAlign = ContentAlignment.MiddleCenter;
            optPanel.Controls.Add(opt.act);

            // dreptunghiul starii curente (verde)
            opt.lab.Left = 0;
            opt.lab.Top = (int)((choice.Count + 0.3) * vertSize);
            opt.lab.Width = optPanel.Width - 5;
            // Up to six server and agent lines get 87 px; more get 14 px per line, so 8 lines give
            // 112 px.
            if (verifier.servers.Count + verifier.agents.Count <= 6)
                opt.lab.Height = (int)(0.7 * vertSize);
            else opt.lab.Height = (int)(0.7 * (verifier.servers.Count + verifier.agents.Count) * 20);
            
            // Successor rows are laid out below the header box.
            int nextTop = opt.lab.Top + opt.lab.Height;
            String text = "";
            for (int i = 0; i < verifier.servers.Count; i++)
                text = text + verifier.servers[i].name + ": " + conf.states[i].state + "\n";
            for (int i = 0; i < verifier.agents.Count; i++)
                if (conf.messages[i].mess == "")
                    text = text + verifier.agents[i].name + ": STOP\n";
                else text = text + verifier.agents[i].name + ": " + conf.messages[i].serv.name + "." +
                        conf.messages[i].mess + "\n";
            opt.lab.Text = text;
            opt.lab.BackColor = Color.LightGreen;
            opt.lab.TextAlign = ContentAlignment.MiddleCenter;
            opt.lab.DoubleClick += ChoiceLab_DoubleClick;
            CheckLabSize(opt.lab);
            optPanel.Controls.Add(opt.lab);

            opt.lab.Tag = conf;
            choice.Add(opt);


            // dreptunghiul cu starea curenta (rosu)
            Label rect = new Label();
            rect.Left = 0; rect.Top = 0; rect.Width = 12; rect.Height = 12;
            rect.BackColor = Color.Red;
            rect.ForeColor = Color.White;
            rect.TextAlign = ContentAlignment.MiddleCenter;
            rect.Tag = conf;
            rect.Visible = true;
            CheckLabSize(rect);
            labs.Add(rect);
            drawPanel.Controls.Add(rect);
            rect.BringToFront();


            // actiunea succesorului (roz)
            for (int i = 0; i < conf.actions.Count; i++)
            {
                // opt.conf is the action's target configuration; the row number is 1-based because
                // the header occupies index 0 of choice.
                opt = new Option(conf);
                opt.conf = conf.actions[i].newConf;

                opt.nr.Left = 0;
                // Each earlier successor row takes 0.7 * vertSize = 87.5 px, so the first
                // successor starts about 4 px below nextTop.
                opt.nr.Top = (int)(nextTop + (choice.Count - 1 + 0.05) * vertSize * 0.7);
                opt.nr.Width = (int)(0.2 * vertSize);
                opt.nr.Height = (int)(0.2 * vertSize);
                opt.nr.Text = choice.Count.ToString();
                opt.nr.BackColor = Color.Black;
                opt.nr.ForeColor = Color.White;
                opt.nr.TextAlign = ContentAlignment.MiddleCenter;
                optPanel.Controls.Add(opt.nr);

                opt.act.Left = (int)(0.25 * vertSize);
                opt.act.Top = (int)(nextTop + (choice.Count - 1 + 0.05) * vertSize * 0.7);
                opt.act.Width = (int)(optPanel.Width - 5 - 0.2 * vertSize);
                opt.act.Height = (int)(0.2 * vertSize);
                opt.act.Text = verifier.servers[conf.actions[i].servInd].name + ": " + conf.actions[i].state + "\n" +
                    verifier.agents[conf.actions[i].agInd].name + ": " + conf.actions[i].service;
                opt.act.BackColor = Color.Pink;
                opt.act.TextAlign = ContentAlignment.MiddleCenter;
                optPanel.Controls.Add(opt.act);

            // configuratia, destinatie a actiunii
                opt.lab.Left = 0;
                opt.lab.Top = (int)(nextTop + (choice.Count - 1 + 0.4) * vertSize * 0.7);
                opt.lab.Width = optPanel.Width - 5;
                opt.lab.Height = (int)(0.4 * vertSize);
                if (conf.actions[i].newServInd >= 0) // intre doi agenti
                {
                    // Shows the acting server's state and the acting agent's message as they are
                    // in the target configuration, with the receiving server's name after the
                    // arrow.
                    opt.lab.Text = conf.actions[i].newConf.nrConf.ToString() + ". " + verifier.servers[conf.actions[i].servInd].name + ": " + conf.actions[i].newConf.states[conf.actions[i].servInd].state + "\n" +
                        verifier.agents[conf.actions[i].agInd].name + ": " + conf.actions[i].newConf.messages[conf.actions[i].agInd].mess +
                        "->" + verifier.servers[conf.actions[i].newServInd].name;
                    opt.lab.BackColor = Color.LightBlue;
                }
                else
                {  // un agent trimite mesajul stop
                    opt.lab.Text = conf.actions[i].newConf.nrConf.ToString() + ". " + verifier.servers[conf.actions[i].servInd].name + ": " + conf.actions[i].newConf.states[conf.actions[i].servInd].state + "\n" +
                        verifier.agents[conf.actions[i].agInd].name + ": STOP";
                    opt.lab.BackColor = Color.LightYellow;
                }
                opt.lab.TextAlign = ContentAlignment.MiddleCenter;
                opt.lab.DoubleClick += ChoiceLab_DoubleClick;
                CheckLabSize(opt.lab);
                optPanel.Controls.Add(opt.lab);

                // Tagged with the target so a double-click moves to it.
                opt.lab.Tag = conf.actions[i].newConf;
                choice.Add(opt);

            // dreptunghi mare, cu succesorul tratat 
                rect = new Label();
                rect.Left = 0; rect.Top = 0; rect.Width = (int)inch; rect.Height = 31;
                rect.Text = (i + 1).ToString() + ". " + verifier.servers[conf.actions[i].servInd].name + ": " + conf.actions[i].state + "\n"
                        + verifier.agents[conf.actions[i].agInd].name + ": " + conf.actions[i].service;
                rect.BackColor = Color.Pink;
                rect.TextAlign = ContentAlignment.MiddleCenter;
                rect.Tag = conf.actions[i].newConf;
                rect.Visible = true;
                CheckLabSize(rect);
                labs.Add(rect);
                drawPanel.Controls.Add(rect);
                rect.BringToFront();
            }

            // pozitionarile 
            foreach (Label lab in drawPanel.Controls)
                foreach (Label r in labs)
                    if (lab.Tag == r.Tag)
                        if (r.BackColor == Color.Red) // e pentru configuratia curenta de rang mai mic
                        {
                            r.Left = lab.Left + lab.Width / 2 - r.Width / 2;
                            r.Top = lab.Top + lab.Height - 3;
                        }
                        else if (r.BackColor == Color.Pink)  // e pentru successori de rang mai mare
                        {
                            r.Left = lab.Left + lab.Width / 2 - r.Width / 2;
                            r.Top = lab.Top - 10;
                       }

            // Triggers drawPanel_Paint so arrows leaving the new current configuration turn red.
            drawPanel.Invalidate();
        }

        /// <summary>
        /// Clears every tag so each configuration is placed anew, lays out the graph from column 0
        /// on level 0, then shows the initial configuration. maxLev starts with column 0 taken on
        /// level 0.
        /// </summary>
        public void DrawSpace()
        {
            foreach (Kripke.Configuration c in verifier.configurations)
                c.tag = null;
            Kripke.Configuration conf = verifier.iniConf;

            arrows = new List<Kripke.Arrow>();
            maxLev = new List<int>(); maxLev.Add(0);

            currConf = conf;
            DrawConf(currConf, -1, -1, "", -1, "", 0,0);
            ShowCurrConf(currConf);
        }

        /// <summary>
        /// An arrow leaving the current configuration is painted red, and any other forward or
        /// same-level arrow black. Both run from the bottom center of the source box to the top
        /// center of the target. For example, from (0,0) to (1,1) gives (100,62) to (350,87).
        /// Arrows going up are gray, from the source's top to the target's bottom, 25 px right of
        /// center. Adding AutoScrollPosition, which is negative when scrolled, keeps the lines on
        /// the scrolled boxes.
        /// </summary>
        private void drawPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = drawPanel.CreateGraphics();
            // Clears the panel before the lines are drawn again.
            g.Clear(drawPanel.BackColor);

            foreach (Kripke.Arrow a in arrows)
            {
                // Caps are set only on the black pen, so only black arrows get arrowheads.
                p.StartCap = LineCap.Round;
                p.EndCap = LineCap.ArrowAnchor;
                if (a.fromConf == currConf)
                    g.DrawLine(pred, (int)(a.fromX * 2 * inch + 0.8 * inch) + drawPanel.AutoScrollPosition.X,
                        (int)(a.fromY * 0.7 * inch + 0.5 * inch) + drawPanel.AutoScrollPosition.Y,
                        (int)(a.toX * 2 * inch + 0.8 * inch) + drawPanel.AutoScrollPosition.X,
                        (int)(a.toY * 0.7 * inch) + drawPanel.AutoScrollPosition.Y);
                else if (a.toY >= a.fromY)
                    g.DrawLine(p, (int)(a.fromX * 2 * inch + 0.8 * inch) + drawPanel.AutoScrollPosition.X,
                        (int)(a.fromY * 0.7 * inch + 0.5 * inch) + drawPanel.AutoScrollPosition.Y,
                        (int)(a.toX * 2 * inch + 0.8 * inch) + drawPanel.AutoScrollPosition.X,
                        (int)(a.toY * 0.7 * inch) + drawPanel.AutoScrollPosition.Y);
                else g.DrawLine(p1, (int)(a.fromX * 2 * inch + inch) + drawPanel.AutoScrollPosition.X,
                        (int)(a.fromY * 0.7 * inch) + drawPanel.AutoScrollPosition.Y,
                        (int)(a.toX * 2 * inch + inch) + drawPanel.AutoScrollPosition.X,
                        (int)(a.toY * 0.7 * inch + 0.5 * inch) + drawPanel.AutoScrollPosition.Y);
            }

            // Releases the Graphics obtained from CreateGraphics.
            g.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// optPanel is a 238 px column on the left that stretches only vertically. drawPanel starts
        /// at x = 236 and is anchored on all sides, so it grows with the form. Both scroll when
        /// their content overflows.
        /// </summary>
        private void InitializeComponent()
        {
            drawPanel = new Panel();
            optPanel = new Panel();
            SuspendLayout();

            drawPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            drawPanel.AutoScroll = true;
            drawPanel.Location = new Point(236, 0);
            drawPanel.Name = "drawPanel";
            drawPanel.Size = new Size(822, 507);
            drawPanel.TabIndex = 0;
            drawPanel.Paint += new PaintEventHandler(drawPanel_Paint);

            optPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            optPanel.AutoScroll = true;
            optPanel.Location = new Point(0, 0);
            optPanel.Name = "optPanel";
            optPanel.Size = new Size(238, 507);
            optPanel.TabIndex = 1;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1060, 508);
            Controls.Add(optPanel);
            Controls.Add(drawPanel);
            Name = "FSM";
            Text = "FSM";
            ResumeLayout(false);
        }

        /// <summary>
        /// One row of the option panel: the number label, the action label and the configuration
        /// label, with conf being the configuration the row stands for. The constructor only
        /// creates empty labels; ShowCurrConf positions and fills them.
        /// </summary>
        private class Option
        {
            public Kripke.Configuration conf;
            public Label nr;
            public Label act;
            public Label lab;

            public Option(Kripke.Configuration conf)
            {
                this.conf = conf;
                nr = new Label();
                act = new Label();
                lab = new Label();
            }
        }
    }
}
