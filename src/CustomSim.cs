using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn
{
    /// <summary>
    /// Replays a loaded trail, a fixed list of configurations: Start, Back and Step move through
    /// it. Each configuration shows every server's state and the messages waiting at it, and the
    /// step that led to it, found by comparing it with the one before.
    /// </summary>
    public class CustomSim : Form
    {
        private List<Kripke.Configuration> conf;
        private int actConfigNr = 0;
        private Label nameLabel = new Label();
        private Label stepLabel = new Label();
        private ListView confListView = new ListView();

        public CustomSim(Model_S model_S, List<Kripke.Configuration> conf, string property)
        {
            this.conf = conf;
            Text = "Trail simulator";
            ClientSize = new Size(560, 360);

            Button startButton = new Button();
            Button backButton = new Button();
            Button stepButton = new Button();
            startButton.Image = Properties.Resources.resultset_first;
            backButton.Image = Properties.Resources.resultset_previous;
            stepButton.Image = Properties.Resources.resultset_next;
            startButton.Text = "Start";
            backButton.Text = "Back";
            stepButton.Text = "Step";
            startButton.SetBounds(0, 0, 75, 33);
            backButton.SetBounds(81, 0, 75, 33);
            stepButton.SetBounds(162, 0, 75, 33);
            startButton.Click += (s, e) => DispConf(0);
            backButton.Click += (s, e) => DispConf(actConfigNr - 1);
            stepButton.Click += (s, e) => DispConf(actConfigNr + 1);

            nameLabel.Text = model_S.modelName + "   property: " + property;
            nameLabel.Font = new Font(Font, FontStyle.Bold);
            nameLabel.SetBounds(250, 10, 300, 20);
            stepLabel.SetBounds(0, 40, 560, 34);
            confListView.View = View.Details;
            confListView.Columns.Add("SERVER", 120);
            confListView.Columns.Add("STATE", 120);
            confListView.Columns.Add("MESSAGES", 300);
            confListView.SetBounds(0, 80, 560, 280);
            confListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.AddRange(new Control[] { startButton, backButton, stepButton, nameLabel, stepLabel, confListView });

            DispConf(0);
        }

        /// <summary>
        /// Shows configuration nr; a number outside the trail is ignored.
        /// </summary>
        private void DispConf(int nr)
        {
            if (nr < 0 || nr >= conf.Count)
                return;
            actConfigNr = nr;
            Kripke.Configuration c = conf[nr];
            stepLabel.Text = "Configuration " + (nr + 1) + " of " + conf.Count;
            if (nr > 0)
                stepLabel.Text += "\nStep: " + Step(conf[nr - 1], c);
            confListView.Items.Clear();
            for (int i = 0; i < c.states.Length; i++)
            {
                string mess = "";
                foreach (Kripke.Configuration.Message m in c.messages)
                    if (m.serv == c.states[i].serv)
                        mess += (mess == "" ? "" : ", ") + m.ag.name + "." + m.mess;
                confListView.Items.Add(new ListViewItem(new[] { c.states[i].serv.name, c.states[i].state, mess }));
            }
        }

        /// <summary>
        /// The agent whose message was consumed or replaced, the state change of the server that
        /// took it and where the agent went. A step that leaves every message as it was shows the
        /// first server whose state changed.
        /// </summary>
        private static string Step(Kripke.Configuration prev, Kripke.Configuration c)
        {
            for (int i = 0; i < prev.messages.Length; i++)
                if (prev.messages[i].serv != null && (c.messages[i].serv != prev.messages[i].serv || c.messages[i].mess != prev.messages[i].mess))
                {
                    int s = prev.messages[i].serv.ind;
                    return prev.messages[i].ag.name + " at " + prev.messages[i].serv.name + "." + prev.messages[i].mess + ": " + prev.states[s].state + " -> " + c.states[s].state
                        + (c.messages[i].serv == null ? ", ends" : ", then " + c.messages[i].serv.name + "." + c.messages[i].mess);
                }
            for (int s = 0; s < prev.states.Length; s++)
                if (prev.states[s].state != c.states[s].state)
                    return prev.states[s].serv.name + ": " + prev.states[s].state + " -> " + c.states[s].state;
            return "";
        }
    }
}
