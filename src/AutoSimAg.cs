using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn
{
    /// <summary>
    /// Hand simulation in the agent view. Each agent instance gets a panel with its automaton, whose
    /// nodes are messages (server.service) and whose current node is the message the agent carries.
    /// The current states of the server instances are shared: an arc is enabled when its server is
    /// in the arc's state, and firing it sets that server's new state and moves the agent to its
    /// continuation message, or to STOP where it ends.
    /// </summary>
    public class AutoSimAg : AutoSim
    {
        private class AgAuto : Auto
        {
            // The instance's actions; arcs[i] draws acts[i].
            public List<Model_S.Action> acts;
        }

        private Model_S model_S;
        private Dictionary<string, string> servStates = new Dictionary<string, string>();
        private int sel = -1;

        public AutoSimAg(Model_S model_S) : base(model_S, "Simulation on individual agent automata")
        {
            this.model_S = model_S;
            Point maxNextPos = new Point(0, 0);
            Point prevPos = new Point(0, 0);
            foreach (Model_S.AgentVar agVar in model_S.agentVars)
            {
                AutoShapeAg auto_A = null;
                foreach (Model_S.AgentInstance agInst in agVar.agInstances)
                {
                    Conversion.expandActionsAgVar(model_S, agVar, agInst, true, true, true);
                    if (auto_A == null)
                        auto_A = new AutoShapeAg(model_S, agVar.agentType, model_S.globalActions);
                    AgAuto auto = new AgAuto();
                    auto.acts = model_S.globalActions;
                    auto.panel = new Panel();
                    auto_A.BuildAutomaton(auto.acts, auto.panel);
                    auto.stateList = auto_A.stateList;
                    auto.states = auto_A.states;
                    auto.arcs = auto_A.arcs;
                    auto.iniSt = agInst.iniServer + "." + agInst.iniService;
                    AddPanel(auto, agVar.count > 0 ? agVar.name + "[" + agInst.agInd + "]" : agVar.name, ref maxNextPos, ref prevPos);
                }
            }
            resetButton_Click(null, null);
        }

        /// <summary>
        /// "name[ind]", or the bare name when there is no index; the way a server instance, a state
        /// or a message is written.
        /// </summary>
        private static string Ind(string name, string ind)
        {
            return ind == "" ? name : name + "[" + ind + "]";
        }

        private bool Enabled(Model_S.Action a)
        {
            string state;
            return servStates.TryGetValue(Ind(a.serverTypeOrParam, a.serverParamInd), out state) && state == Ind(a.serverState, a.serverStateInd);
        }

        /// <summary>
        /// The header lists the agent's message and every server's state; below it come the arcs
        /// leaving the current node, the enabled ones bold and framed. Double-click fires one.
        /// </summary>
        protected override void DispSelState(int ind)
        {
            sel = ind;
            Highlight(ind);
            AgAuto auto = (AgAuto)automata[ind];
            Label lab = new Label();
            lab.Size = new Size(200, 30);
            lab.BackColor = Color.Pink;
            lab.Tag = ind;
            lab.Text = auto.autoNameLab.Text + "\nMessage: " + (auto.currState == null ? "" : auto.currState.state.name);
            foreach (KeyValuePair<string, string> st in servStates)
                lab.Text += "\n" + st.Key + ": " + st.Value;
            CheckLabSize(lab);
            statePanel.Controls.Add(lab);
            int loc = lab.Height;
            for (int k = 0; k < auto.arcs.Count; k++)
                if (auto.arcs[k].stateFrom == auto.currState)
                {
                    Model_S.Action a = auto.acts[k];
                    lab = new Label();
                    lab.Location = new Point(0, loc + 10);
                    lab.Size = new Size(200, 30);
                    lab.BackColor = Color.LightGreen;
                    lab.Text = Ind(a.serverTypeOrParam, a.serverParamInd) + ": " + Ind(a.serverState, a.serverStateInd) + " -> " + Ind(a.continState, a.continStateInd) + "\n-> " + auto.arcs[k].nameTo;
                    if (Enabled(a))
                    {
                        lab.Font = new Font(lab.Font, FontStyle.Bold);
                        lab.BackColor = Color.LightSeaGreen;
                        lab.BorderStyle = BorderStyle.FixedSingle;
                    }
                    CheckLabSize(lab);
                    lab.Tag = k;
                    lab.MouseDoubleClick += new MouseEventHandler(arcLab_Click);
                    statePanel.Controls.Add(lab);
                    loc = lab.Bottom;
                }
        }

        /// <summary>
        /// Fires an enabled arc of the selected agent.
        /// </summary>
        private void arcLab_Click(object sender, MouseEventArgs e)
        {
            if (((Label)sender).BorderStyle != BorderStyle.FixedSingle)
                return;
            AgAuto auto = (AgAuto)automata[sel];
            int k = (int)((Label)sender).Tag;
            Model_S.Action a = auto.acts[k];
            servStates[Ind(a.serverTypeOrParam, a.serverParamInd)] = Ind(a.continState, a.continStateInd);
            auto.currState = auto.arcs[k].stateTo;
            auto.panel.Invalidate();
            DispSelState(sel);
        }

        /// <summary>
        /// Servers back in their initial states, agents at their initial messages.
        /// </summary>
        protected override void resetButton_Click(object sender, EventArgs e)
        {
            servStates.Clear();
            foreach (Model_S.ServerVar sv in model_S.serverVars)
                foreach (Model_S.ServerInstance si in sv.servInstances)
                    servStates[si.servInd > 0 ? sv.name + "[" + si.servInd + "]" : sv.name] = si.iniState;
            foreach (Auto auto in automata)
            {
                auto.currState = auto.states.Find(s => s.state.name == auto.iniSt);
                auto.panel.Invalidate();
            }
            if (sel >= 0)
                DispSelState(sel);
        }
    }
}
