using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn
{
    /// <summary>
    /// The automaton of an agent type. An agent has no states of its own: its control state is the
    /// message it carries, so the nodes are the messages server.service and one "STOP" node, and
    /// each action is an arc from its message to its continuation message, labelled with the
    /// server's state change. The nodes are drawn as the states of a server type built here, so
    /// AutoShape draws, places, selects and moves them.
    /// </summary>
    public class AutoShapeAg : AutoShape
    {
        private string agTypeName;
        private int agTypInd;
        private Model_S.AgentType agentType;
        // agActs[i] is the agent action drawn by plainAct[i]; nodes maps a node to its message.
        private List<Model_S.Action> agActs;
        private Dictionary<string, Model_S.Action> nodes = new Dictionary<string, Model_S.Action>();

        /// <summary>
        /// Edits go to a copy of the type holding a new list of the same actions (copying the
        /// actions would clear serverParamInd); okButton_Click writes it into model_S.agentTypes.
        /// </summary>
        public AutoShapeAg(Model_S model_S, string agTypeName, List<Model_S.Action> globalActions)
            : base(model_S, "", new List<Model_S.Action>())
        {
            this.agTypeName = agTypeName;
            Text = "Automaton of '" + agTypeName + "' agent type";
            agTypInd = model_S.agentTypes.FindIndex(t => t.name == agTypeName);
            agentType = new Model_S.AgentType(true, agTypeName);
            agentType.usesServers = model_S.agentTypes[agTypInd].usesServers;
            agentType.actions.AddRange(model_S.agentTypes[agTypInd].actions);

            BuildAutomaton(globalActions, workPanel);
            newStatesRadioButton.Enabled = false;
            workPanel.Paint += new PaintEventHandler(arcLabels_Paint);
        }

        /// <summary>
        /// Draws acts into panel anew, arcs[i] drawing acts[i]; AutoSimAg draws each agent
        /// instance this way.
        /// </summary>
        public void BuildAutomaton(List<Model_S.Action> acts, Panel panel)
        {
            nodes.Clear();
            serverType = new Model_S.ServerType(agTypeName);
            stateList = null;
            Nodes(acts);
            BuildAutomaton(serverType, plainAct, panel);
        }

        /// <summary>
        /// Puts one bare action per agent action into plainAct, from its message node to its
        /// continuation node, for BuildAutomaton to draw as the arc.
        /// </summary>
        private void Nodes(List<Model_S.Action> acts)
        {
            agActs = acts;
            plainAct = new List<Model_S.Action>();
            foreach (Model_S.Action a in acts)
            {
                Model_S.Action arc = new Model_S.Action();
                arc.serverState = Node(a.serverTypeOrParam, a.serverParamInd, a.serverService, a.serverServiceInd);
                arc.continState = Node(a.continServ, a.continServInd, a.continService, a.continServiceInd);
                plainAct.Add(arc);
            }
        }

        /// <summary>
        /// The node of a message, made on first use. Once the automaton is drawn a new node joins
        /// stateList and states unplaced, so the drawn nodes keep their places.
        /// </summary>
        private string Node(string serv, string servInd, string service, string serviceInd)
        {
            string name = "STOP";
            if (serv != "")
                name = serv + (servInd != "" ? "[" + servInd + "]" : "") + "." + service + (serviceInd != "" ? "[" + serviceInd + "]" : "");
            if (!nodes.ContainsKey(name))
            {
                Model_S.Action mes = new Model_S.Action();
                mes.continServ = serv;
                mes.continServInd = servInd;
                mes.continService = service;
                mes.continServiceInd = serviceInd;
                nodes.Add(name, mes);
                Model_S.State s = new Model_S.State(name, 0);
                serverType.states.Add(s);
                if (stateList != null)
                {
                    s.setPos(-1, -1, 0);
                    s.setNamePos(10, -30, 0);
                    stateList.Add(s);
                    states.Add(new State { state = s, ind = 0 });
                }
            }
            return name;
        }

        /// <summary>
        /// The server's state change, e.g. "up -> down".
        /// </summary>
        private string StateChange(Arc arc)
        {
            Model_S.Action a = agActs[plainAct.IndexOf(arc.action)];
            string s = a.serverState;
            if (a.serverStateInd != "") s += "[" + a.serverStateInd + "]";
            s += " -> " + a.continState;
            if (a.continStateInd != "") s += "[" + a.continStateInd + "]";
            return s;
        }

        private void arcLabels_Paint(object sender, PaintEventArgs e)
        {
            foreach (Arc arc in arcs)
            {
                Point np = PlaceNail(arc, selActArc, (int)nailSizeUpDown.Value);
                e.Graphics.DrawString(StateChange(arc), Font, Brushes.DarkGreen, np.X + 4 + workPanel.AutoScrollPosition.X, np.Y + 2 + workPanel.AutoScrollPosition.Y);
            }
        }

        /// <summary>
        /// The base labels show server fields; an agent arc shows its two messages and the state
        /// change.
        /// </summary>
        protected override void DispSelState()
        {
            base.DispSelState();
            foreach (Control c in statePanel.Controls)
                if (c.Tag is Arc)
                    c.Text = ((Arc)c.Tag).nameFrom + " -> " + ((Arc)c.Tag).nameTo + "\n" + StateChange((Arc)c.Tag);
        }

        /// <summary>
        /// The new action starts from the message of the first node and continues with the message
        /// of the second.
        /// </summary>
        protected override Form TransitionDialog(State from, State to)
        {
            Model_S.Action nAction = new Model_S.Action();
            Model_S.Action f = nodes[from.state.name], t = nodes[to.state.name];
            nAction.serverTypeOrParam = f.continServ;
            nAction.serverParamInd = f.continServInd;
            nAction.serverService = f.continService;
            nAction.serverServiceInd = f.continServiceInd;
            nAction.continServ = t.continServ;
            nAction.continServInd = t.continServInd;
            nAction.continService = t.continService;
            nAction.continServiceInd = t.continServiceInd;
            return new EditAction(true, nAction, agTypeName, model_S);
        }

        protected override void TransitionAdded()
        {
            agentType.actions.Add(model_S.modAction);
            Conversion.expandActionsAgType(model_S, agentType, true, true, true, true, true);
            Nodes(model_S.globalActions);
            BuildAutomaton(serverType, plainAct, workPanel);
            workPanel.Invalidate();
        }

        protected override void okButton_Click(object sender, EventArgs e)
        {
            model_S.agentTypes[agTypInd] = agentType;
            model_S.changed = true;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
