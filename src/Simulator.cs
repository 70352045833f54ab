/*
 * Interactive stepping through the configurations of a Kripke verifier. The constructor builds one
 * label per server, one per agent and a fixed pool of action labels inside drawPanel, then
 * DispConf fills them from the current configuration. Double-clicking an action label makes its
 * target configuration current, and the back button restores the one before. drawPanel_Paint draws
 * arrows from the acting server and agent to each shown action label.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace DedAn
{
    public partial class Simulator : Form
    {
        /// <summary>
        /// Layout unit in pixels; positions are multiples of it, so server labels sit 2 * inch =
        /// 250 px apart.
        /// </summary>
        private const int inch = 125;
        /// <summary>
        /// Size of the action label pool; actions of a configuration beyond this count are neither
        /// shown nor drawn.
        /// </summary>
        private const int maxAct = 50;

        private Kripke verifier;
        private Kripke.Configuration iniConf;
        private Kripke.Configuration conf;
        /// <summary>
        /// Holds a single step of history: set on each double-click and cleared by back, so back
        /// undoes only one step.
        /// </summary>
        private Kripke.Configuration prevConf;
        List<Label> servLab;
        List<Label> agLab;
        List<Label> actLab;
        Pen p;
        Pen p1;

        /// <summary>
        /// Lowers the font by 0.5 pt, switching it to Arial, until the measured text width fits the
        /// fixed label width; height is not checked.
        /// </summary>
        private void CheckLabSize(Label lab)
        {
            while (lab.Width < TextRenderer.MeasureText(lab.Text, lab.Font).Width)
                lab.Font = new Font("Arial", lab.Font.Size - 0.5f);
        }

        public Simulator(Kripke verifier)
        {
            this.verifier = verifier;
            conf = verifier.iniConf;
            prevConf = null;

            InitializeComponent();

            p = new Pen(Color.Black, 5);
            p1 = new Pen(Color.DarkGray, 5);

            servLab = new List<Label>();
            for(int i = 0; i < verifier.servers.Count; i++)
            {
                Label S = new Label();
                S.Location = new Point((int)(i*2.0*inch), 0);
                S.Size = new Size(200, 37);
                S.Font = new Font("Arial",10);
                S.BackColor = Color.LightBlue;
                S.TextAlign = ContentAlignment.MiddleCenter;
                S.AutoSize = false;
                S.Visible = true;
                // Tag serves as a counter of agent labels already placed at this server, used to
                // stagger them.
                S.Tag = 0;
                CheckLabSize(S);
                drawPanel.Controls.Add(S);
                servLab.Add(S);
            }

            agLab = new List<Label>();
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                Label Ag = new Label();
                // Each agent is placed by the server its initial message refers to; k counts
                // agents placed there before it, so later ones shift left and down.
                int servInd = conf.messages[i].serv.ind;
                int k = (int)servLab[servInd].Tag;
                servLab[servInd].Tag = (int)servLab[servInd].Tag + 1;
                Ag.Location = new Point((int)((servInd * 2.0 + 2.4-k*0.2) * inch), (int)((0.4 + 0.1*k) * inch));
                Ag.Size = new Size(inch, 37);
                Ag.Font = new Font("Arial", 10);
                Ag.BackColor = Color.Pink;
                Ag.TextAlign = ContentAlignment.MiddleCenter;
                Ag.AutoSize = false;
                Ag.Visible = true;
                CheckLabSize(Ag);
                drawPanel.Controls.Add(Ag);
                agLab.Add(Ag);
            }

            actLab = new List<Label>();
            for (int i = 0; i < maxAct; i++)
            {
                Label A = new Label();
                // Action labels form one row below the agent rows: with 3 agents, y = (1.0 + 1.2)
                // * 125 = 275.
                A.Location = new Point((int)(i * 2.0 * inch), (int)((1.0 + agLab.Count*0.4) * inch));
                A.Size = new Size(200, 37);
                A.Text = "";
                A.Font = new Font("Arial", 10);
                A.BackColor = Color.LightYellow;
                A.TextAlign = ContentAlignment.MiddleLeft;
                A.AutoSize = false;
                A.Visible = false;
                // The double-click handler reads the target configuration that DispConf stores in
                // the label's Tag.
                A.DoubleClick += Lab_DoubleClick;
                CheckLabSize(A);
                drawPanel.Controls.Add(A);
                actLab.Add(A);
            }

            DispConf();
        }

        private void Lab_DoubleClick(object sender, EventArgs e)
        {
            Label A = (Label)sender;

            prevConf = conf;
            // The Tag holds a Configuration for every visible action label; hidden ones carry
            // null.
            conf = (Kripke.Configuration)A.Tag;

            DispConf();
        }

        private void DispConf()
        {
            confLabel.Text = "Configuration " + conf.nrConf.ToString() + ":";
            // Server Tags are reset to 0 here so the agent loop below can recount the stacking,
            // which means this loop must run first.
            for (int i = 0; i < servLab.Count; i++)
            {
                servLab[i].Text = verifier.servers[i].name + "\n" + conf.states[i].state;
                servLab[i].Tag = 0;
                CheckLabSize(servLab[i]);
            }

            for (int i = 0; i < agLab.Count; i++)
            {
                // An agent with an empty message is hidden and does not count toward its server's
                // stack.
                if (conf.messages[i].mess == "")
                    agLab[i].Visible = false;
                else
                {
                    int servInd = conf.messages[i].serv.ind;
                    int k = (int)servLab[servInd].Tag;
                    servLab[servInd].Tag = (int)servLab[servInd].Tag + 1;
                    // With servInd 1, k 0 gives (375, 50) and k 1 gives (350, 100); each further
                    // agent sits 25 px left and 50 px lower.
                    agLab[i].Location = new Point((int)((servInd * 2.0 + 1.0 - k*0.2) * inch), (int)((0.4 + 0.4 * k) * inch));
                    agLab[i].Text = verifier.agents[i].name + "\n" + conf.messages[i].mess;
                    agLab[i].Visible = conf.messages[i].mess != "";
                    CheckLabSize(agLab[i]);
                }
            }

            for (int i = 0; i < maxAct; i++)
            {
                // All pool labels are cleared first so that labels left from a longer previous
                // action list disappear.
                actLab[i].Tag = null;
                actLab[i].Visible = false;
            }
            for (int i = 0; i < Math.Min(conf.actions.Count, maxAct); i++)
            {
                // The text shows the new state of the acting server, then either the agent's next
                // message and its target server, or STOP when that message is empty.
                if (conf.actions[i].newConf.messages[conf.actions[i].agInd].mess != "")
                    actLab[i].Text = conf.actions[i].newConf.nrConf.ToString() + ". "
                        + conf.actions[i].newConf.states[conf.actions[i].servInd].state
                        + "\n           "
                        + conf.actions[i].newConf.messages[conf.actions[i].agInd].mess
                        + "->" + verifier.servers[conf.actions[i].newServInd].name;
                else
                    actLab[i].Text = conf.actions[i].newConf.nrConf.ToString() + ". "
                        + conf.actions[i].newConf.states[conf.actions[i].servInd].state
                        + "\n           STOP";
                actLab[i].Tag = conf.actions[i].newConf;
                actLab[i].Visible = true;
                CheckLabSize(actLab[i]);
            }

            backButton.Visible = (prevConf != null);

        }

        /// <summary>
        /// Clears the panel and, for each shown action, draws an arrow from the bottom centre of
        /// the acting server label and of the acting agent label to the top centre of the action
        /// label, using positions set by DispConf.
        /// </summary>
        private void drawPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = drawPanel.CreateGraphics();

            g.Clear(drawPanel.BackColor);

            for (int i = 0; i < Math.Min(conf.actions.Count, maxAct); i++)
            {
                Kripke.Configuration.ConfAction CA = conf.actions[i];
                p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                p.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                g.DrawLine(p, servLab[CA.servInd].Left + servLab[CA.servInd].Width / 2, servLab[CA.servInd].Top + servLab[CA.servInd].Height,
                    actLab[i].Left + actLab[i].Width / 2, actLab[i].Top);
                g.DrawLine(p, agLab[CA.agInd].Left + agLab[CA.agInd].Width / 2, agLab[CA.agInd].Top + agLab[CA.agInd].Height,
                    actLab[i].Left + actLab[i].Width / 2, actLab[i].Top);
            }
            
            g.Dispose();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            // The guard makes a second click do nothing, and clearing prevConf hides the button
            // through DispConf.
            if (prevConf != null)
            {
                conf = prevConf;
                prevConf = null;
                DispConf();
            }
        }
    }
}
