/*
 * Edits a model held in a Model_S object through a Windows Forms window that lists server types,
 * agent types, their states and services, used servers and agents, actions, and server and agent
 * variables. The constructor picks one of two views. In server view, used servers and actions
 * belong to the selected server type; in agent view, they belong to the selected agent type. Each
 * display method clears its list and rebuilds it from model_S, and most of them read the single
 * row selected in servTypListView or agTypListView, so allDisplay fills the type lists and forces
 * a selection before calling them. Button handlers collect text through the InputBox dialog, check
 * names, change model_S in place, set its changed flag and redraw only the lists affected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn {
    public partial class SysEdit : Form {
        /// <summary>
        /// Decides which type owns used servers and actions. False is server view, where they hang
        /// off server types; true is agent view, where they hang off agent types. It is set once by
        /// a constructor and read by the display and edit methods.
        /// </summary>
        bool agentView;
        PromelaText promelaText;
        Graphics graphicsObj;
        List<Model_S.ChannelToFrom> channelBoundsList;

        private Button newServTypButton;
        private Button changeServButton;
        private Button deleteServButton;
        private Label label1;
        private ListView servTypListView;
        private ColumnHeader servTypColumnHeader;
        private ListView agTypListView;
        private ColumnHeader agTypColumnHeader;
        private ListView servStatListView;
        private ColumnHeader servStatColumnHeader;
        private ListView servServiceListView;
        private ColumnHeader serviceColumnHeader;
        private ListView servVarListView;
        private ColumnHeader servVarColumnHeader;
        private ColumnHeader servVarTypColumnHeader;
        private TextBox modelNameTextBox;
        private ListView agVarListView;
        private ColumnHeader agVarColumnHeader;
        private ColumnHeader agVarTypColumnHeader;
        private ListView actionListView;
        private ColumnHeader inpServiceColumnHeader;
        private ColumnHeader inpStateColumnHeader;
        private ColumnHeader outServiceColumnHeader;
        private ColumnHeader outStateColumnHeader;
        private Button deleteUsedServButton;
        private Button changeUsedServButton;
        private Button newUsedServButton;
        private Button deleteUsedAgButton;
        private Button changeUsedAgButton;
        private Button newUsedAgButton;
        private Button deleteStateButton;
        private Button changeStateButton;
        private Button newStateButton;
        private Button deleteServiceButton;
        private Button changeServiceButton;
        private Button newServiceButton;
        private Button deleteServVarButton;
        private Button changeServVarButton;
        private Button newServVarButton;
        private Button deleteActionButton;
        private Button changeActionButton;
        private Button newActionButton;
        private Button deleteAgTypButton;
        private Button changeAgTypButton;
        private Button newAgTypButton;
        private Button deleteAgVarButton;
        private Button changeAgVarButton;
        private Button newAgVarButton;
        private Label label2;
        private Label label3;
        private Label label4;
        private ListView usedServListView;
        private ColumnHeader usedServColumnHeader;
        private ColumnHeader usedServTypColumnHeader;
        private ListView usedAgListView;
        private ColumnHeader agUsedColumnHeader;
        private ColumnHeader agUsedTypColumnHeader;
        private Button button1;
        private Button openButton;
        private Button saveButton;
        private ColumnHeader iniStateColumnHeader;
        private ColumnHeader iniServColumnHeader;
        private ColumnHeader iniServiceColumnHeader;
        private ColumnHeader outServColumnHeader;
        private ColumnHeader inpServColumnHeader;
        private ColumnHeader iterColumnHeader;
        private ColumnHeader newServColumnHeader;
        private ColumnHeader inpServ2ColumnHeader;
        private ColumnHeader newAgColumnHeader;
        private ColumnHeader agentColumnHeader;
        private ColumnHeader agent2ColumnHeader;
        private PictureBox actPictureBox2;
        private PictureBox actPictureBox1;
        private PictureBox actPictureBox3;
        private PictureBox actPictureBox4;
        private PictureBox actPictureBox5;
        private PictureBox actPictureBox6;
        private ImageList imageList1;
        private ContextMenuStrip servTypContextMenuStrip;
        private ToolStripMenuItem showIMDStoolStripMenuItem;
        private ContextMenuStrip varContextMenuStrip_Server;
        private ToolStripMenuItem showVarsIMDStoolStripMenuItem;
        private ContextMenuStrip modelContextMenuStrip;
        private ToolStripMenuItem modelShowToolStripMenuItem;
        private ToolStripMenuItem showPromelaToolStripMenuItem;
        private ToolStripMenuItem showVarsPromelaToolStripMenuItem;
        private Button viewActionsButton;
        private Button openTXTbutton;
        private Button saveTXTbutton;
        private Button savePromelaButton;
        private Button agentViewButton;
        private ColumnHeader actServParsColumnHeader;
        private ColumnHeader actAgParsColumnHeader;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private ContextMenuStrip agTypContextMenuStrip;
        private ToolStripMenuItem showVarsAndAgentTypesIMDSCodeToolStripMenuItem;
        private ToolStripMenuItem showPromelaCodeForAgentTypeToolStripMenuItem;
        private ContextMenuStrip varContextMenuStrip_Agent;
        private ToolStripMenuItem showVarsAndServerTypesIMDScodeToolStripMenuItem;
        private ToolStripMenuItem showVarsAndServerTypesPromelaCodeToolStripMenuItem;
        private Button runVerifButton;
        private Button showTrailButton;
        private PictureBox usedElemPictureBox;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox actionsPictureBox;
        private PictureBox typElemPictureBox;
        private Button pdfTrailButton;
        private Panel panel1;
        private Button button3;
        private Button viewPlainActButton;
        private ComboBox verifierComboBox;
        private PictureBox systemPictureBox;
        private Button syntaxButton;
        private Button button2;
        private Button button4;
        private ContextMenuStrip writeContextMenuStrip;
        private ToolStripMenuItem writeXMLtoolStripMenuItem;
        private ToolStripMenuItem writePMLtoolStripMenuItem;
        private ToolStripMenuItem writeSMVtoolStripMenuItem;
        private ToolStripMenuItem writeUPPtoolStripMenuItem;
        private Button viewButton;
        private ContextMenuStrip viewContextMenuStrip;
        private ToolStripMenuItem viewXMLtoolStripMenuItem;
        private ToolStripMenuItem viewPMLtoolStripMenuItem;
        private ToolStripMenuItem viewSMVtoolStripMenuItem;
        private ToolStripMenuItem viewUPPtoolStripMenuItem;
        private ToolStripMenuItem viewIMDStoolStripMenuItem;
        private ToolStripMenuItem viewActionsToolStripMenuItem;
        private ToolStripMenuItem plainActionsToolStripMenuItem;
        private ToolStripMenuItem viewIMDSsyntaxToolStripMenuItem;
        private Button servAutoButton;
        private Button simButton;
        private ToolStripMenuItem viewPetriNetToolStripMenuItem;
        private ToolStripMenuItem writePetriNetToolStripMenuItem;
        private ToolStripMenuItem writeTextPetriNetToolStripMenuItem;
        private ToolStripMenuItem viewTextPetriNetCodeTXTToolStripMenuItem;
        private Button agAutoButton;
        private ToolStripMenuItem viewTimelessToolStripMenuItem;
        private ToolStripMenuItem writeTimelessToolStripMenuItem;
        private CheckBox agTagsCheckBox;
        private Button runVerifAgents;
        private Button reloadTXTbutton;
        private CheckBox distrCheckBox;
        private Button reverseTrailButton;
        private Button uppaalTrailButton;
        private Button ppButton;
        private Button customTrailButton;
        private Button customSpaceButton;
        private Label label10;
        private RadioButton red1radioButton;
        private RadioButton red2radioButton;
        private RadioButton noRedRadioButton;
        private Button ddButton;
        private Label fileLabel;
        private RadioButton red3radioButton;
        private Panel panel2;

        /// <summary>
        /// The model being edited. Handlers change it in place and set its changed flag. List rows
        /// are kept in the same order as the model's lists, so a selected row index is used
        /// directly as a model index.
        /// </summary>
        private Model_S model_S;
        private int serv_i = -1;
        private int serv_j = -1;
        private int ag_i = -1;
        private int ag_j = -1;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Server-view constructor: it hides the agent-parameter column of the action list and
        /// colours the used-element and action panes pink and red.
        /// </summary>
        public SysEdit(Model_S model_S, PromelaText promelaText) {
            InitializeComponent();
            agentView = false;
            this.model_S = model_S;
            this.promelaText = promelaText;
            // Width zero hides the column without removing it, so the subitem positions written by
            // actionsDisplay map to the same columns in both views.
            actAgParsColumnHeader.Width = 0;
            servVarListView.MouseDown += new MouseEventHandler(servVarListView_MouseDown);
            agVarListView.MouseDown += new MouseEventHandler(agVarListView_MouseDown);
            // Both server columns of the action list get the same heading; the agent-view
            // constructor relabels the two agent columns instead.
            inpServColumnHeader.Text = "SERVER";
            inpServ2ColumnHeader.Text = "SERVER";
            usedElemPictureBox.BackColor = Color.Pink;
            actPictureBox1.BackColor = Color.Red;
            actPictureBox2.BackColor = Color.Red;
            actPictureBox3.BackColor = Color.Red;
            actPictureBox4.BackColor = Color.Red;
            actPictureBox5.BackColor = Color.Red;
            actPictureBox6.BackColor = Color.Red;
            actionsPictureBox.BackColor = Color.Pink;
            showTrailButton.Visible = true;
            servAutoButton.Visible = true;
            simButton.Visible = true;
            // Agent types have no actions in this view, so there is no agent automaton to show.
            agAutoButton.Visible = false;
            runVerifAgents.Visible = true;
            runVerifButton.Text = "VERIFICATION-SERVERS";
        }

        /// <summary>
        /// Agent-view constructor: trav becomes agentView, the server-parameter column of the
        /// action list is hidden, the used-agents list and its three buttons are hidden, and green
        /// replaces red and pink on the panes.
        /// </summary>
        public SysEdit(bool trav, Model_S model_S, PromelaText promelaText) {
            InitializeComponent();
            agentView = trav;
            this.model_S = model_S;
            this.promelaText = promelaText;
            actServParsColumnHeader.Width = 0;
            servVarListView.MouseDown += new MouseEventHandler(servVarListView_MouseDown);
            agVarListView.MouseDown += new MouseEventHandler(agVarListView_MouseDown);

            this.Text = "System editor - AGENT VIEW";
            usedAgListView.Visible = false;
            newUsedAgButton.Visible = false;
            changeUsedAgButton.Visible = false;
            deleteUsedAgButton.Visible = false;
            agentViewButton.Visible = false;
            simButton.Visible = true;

            agentColumnHeader.Text = "AGENT";
            agent2ColumnHeader.Text = "AGENT";
            usedElemPictureBox.BackColor = Color.LightGreen;
            actPictureBox1.BackColor = Color.Green;
            actPictureBox2.BackColor = Color.Green;
            actPictureBox3.BackColor = Color.Green;
            actPictureBox4.BackColor = Color.Green;
            actPictureBox5.BackColor = Color.Green;
            actPictureBox6.BackColor = Color.Green;
            actionsPictureBox.BackColor = Color.LightGreen;
            systemPictureBox.BackColor = Color.Green;
            showTrailButton.Visible = true;
            servAutoButton.Visible = true;
            // With trav true the separate agent-verification button is hidden; with trav false it
            // stays visible.
            runVerifAgents.Visible = !agentView;
            runVerifButton.Text = "VERIFICATION-AGENTS";
            // Fills every list at once; allDisplay also forces the type selections that the
            // dependent lists need before they can show anything.
            allDisplay();
        }

        /// <summary>
        /// Rows are added in model order, so row i is serverTypes[i]; the handlers below rely on
        /// this when they index the model with SelectedIndices[0].
        /// </summary>
        private void servTypDisplay() {
            servTypListView.Items.Clear();
            for (int i = 0; i < model_S.serverTypes.Count; i++) {
                ListViewItem item = new ListViewItem(model_S.serverTypes[i].name);
                servTypListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Lists the states of the single selected server type; with none or several selected, the
        /// list stays empty. A state with count 0 shows its bare name, and any other count is shown
        /// as an array size, so a state busy with count 3 appears as busy[3].
        /// </summary>
        private void statesDisplay() {
            servStatListView.Items.Clear();
            if (servTypListView.SelectedItems.Count != 1) return;
            Model_S.ServerType serverType = model_S.serverTypes[servTypListView.SelectedIndices[0]];
            for (int i = 0; i < serverType.states.Count; i++) {
                ListViewItem item;
                if (serverType.states[i].count == 0)
                    item = new ListViewItem(serverType.states[i].name);
                else
                    item = new ListViewItem(serverType.states[i].name + "[" + serverType.states[i].count + "]");
                servStatListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Same selection rule and count formatting as the states list, applied to the services of
        /// the selected server type.
        /// </summary>
        private void servicesDisplay() {
            servServiceListView.Items.Clear();
            if (servTypListView.SelectedItems.Count != 1) return;
            Model_S.ServerType serverType = model_S.serverTypes[servTypListView.SelectedIndices[0]];
            for (int i = 0; i < serverType.services.Count; i++) {
                ListViewItem item;
                if (serverType.services[i].count == 0)
                    item = new ListViewItem(serverType.services[i].name);
                else
                    item = new ListViewItem(serverType.services[i].name + "[" + serverType.services[i].count + "]");
                servServiceListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Each row holds the formal parameter name, with [count] added when count is non-zero, and
        /// the server type as a second column. The owner is the selected server type in server view
        /// and the selected agent type in agent view; without exactly one selected owner the list
        /// stays empty.
        /// </summary>
        private void usedServDisplay() {
            usedServListView.Items.Clear();
            if (!agentView) {
                if (servTypListView.SelectedItems.Count != 1) return;
                Model_S.ServerType serverType = model_S.serverTypes[servTypListView.SelectedIndices[0]];
                for (int i = 0; i < serverType.usesServers.Count; i++) {
                    ListViewItem item;
                    if (serverType.usesServers[i].count == 0)
                        item = new ListViewItem(serverType.usesServers[i].formalActualParam);
                    else
                        item = new ListViewItem(serverType.usesServers[i].formalActualParam + "[" + serverType.usesServers[i].count + "]");
                    item.SubItems.Add(serverType.usesServers[i].serverType);
                    usedServListView.Items.Add(item);
                }
            } else {
                if (agTypListView.SelectedItems.Count != 1) return;
                Model_S.AgentType agentType = model_S.agentTypes[agTypListView.SelectedIndices[0]];
                for (int i = 0; i < agentType.usesServers.Count; i++) {
                    ListViewItem item;
                    if (agentType.usesServers[i].count == 0)
                        item = new ListViewItem(agentType.usesServers[i].formalActualParam);
                    else
                        item = new ListViewItem(agentType.usesServers[i].formalActualParam + "[" + agentType.usesServers[i].count + "]");
                    item.SubItems.Add(agentType.usesServers[i].serverType);
                    usedServListView.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Only server view fills this list; in agent view it is cleared and left empty, which
        /// matches the list hidden by the agent-view constructor.
        /// </summary>
        private void usedAgDisplay() {
            usedAgListView.Items.Clear();
            if (!agentView) {
                if (servTypListView.SelectedItems.Count != 1) return;
                Model_S.ServerType serverType = model_S.serverTypes[servTypListView.SelectedIndices[0]];
                for (int i = 0; i < serverType.usesAgents.Count; i++) {
                    ListViewItem item;
                    if (serverType.usesAgents[i].count == 0)
                        item = new ListViewItem(serverType.usesAgents[i].formalActualParam);
                    else
                        item = new ListViewItem(serverType.usesAgents[i].formalActualParam + "[" + serverType.usesAgents[i].count + "]");
                    item.SubItems.Add(serverType.usesAgents[i].agentType);
                    usedAgListView.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Each row shows the variable name (with [count] for arrays), its server type, a fixed
        /// arrow column and an initial-state column.
        /// </summary>
        private void servVarDisplay() {
            servVarListView.Items.Clear();
            for (int i = 0; i < model_S.serverVars.Count; i++) {
                ListViewItem item;
                if (model_S.serverVars[i].count == 0)
                    item = new ListViewItem(model_S.serverVars[i].name);
                else
                    item = new ListViewItem(model_S.serverVars[i].name + "[" + model_S.serverVars[i].count + "]");
                item.SubItems.Add(model_S.serverVars[i].serverType);
                item.SubItems.Add("... ->");
                // Only a scalar variable with exactly one instance shows that instance's initial
                // state. A scalar with zero or several instances, or an array with no instances,
                // gets a blank, and an array with instances gets "...". For example, count 0 with
                // one instance shows its iniState, count 4 with 0 instances shows a blank, and
                // count 4 with 4 instances shows "...".
                if (model_S.serverVars[i].count == 0 && model_S.serverVars[i].servInstances.Count == 1)
                    item.SubItems.Add(model_S.serverVars[i].servInstances[0].iniState);
                else if (model_S.serverVars[i].count == 0 || model_S.serverVars[i].servInstances.Count == 0)
                    item.SubItems.Add("");
                else
                    item.SubItems.Add("...");
                servVarListView.Items.Add(item);
            }
        }

        private void agentTypDisplay() {
            agTypListView.Items.Clear();
            // Rows follow model order, so row i of agTypListView is agentTypes[i], the same
            // pairing the server-type list keeps.
            for (int i = 0; i < model_S.agentTypes.Count; i++) {
                ListViewItem item = new ListViewItem(model_S.agentTypes[i].name);
                agTypListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Same layout as the server variables, but an instance's start takes two columns: its
        /// initial server and its initial service.
        /// </summary>
        private void agentVarDisplay() {
            agVarListView.Items.Clear();
            for (int i = 0; i < model_S.agentVars.Count; i++) {
                ListViewItem item;
                if (model_S.agentVars[i].count == 0)
                    item = new ListViewItem(model_S.agentVars[i].name);
                else
                    item = new ListViewItem(model_S.agentVars[i].name + "[" + model_S.agentVars[i].count + "]");
                item.SubItems.Add(model_S.agentVars[i].agentType);
                item.SubItems.Add("... ->");
                // A scalar agent with exactly one instance shows that instance's server and
                // service; every other case shows placeholders.
                if (model_S.agentVars[i].count == 0 && model_S.agentVars[i].agInstances.Count == 1) {
                    item.SubItems.Add(model_S.agentVars[i].agInstances[0].iniServer);
                    item.SubItems.Add(model_S.agentVars[i].agInstances[0].iniService);
                } else if (model_S.agentVars[i].count == 0 || model_S.agentVars[i].agInstances.Count == 0) {
                    if (!agentView)
                        item.SubItems.Add("... ->");
                    else
                        item.SubItems.Add("...");
                    item.SubItems.Add("...");
                } else {
                    if (!agentView)
                        item.SubItems.Add("... ->");
                    else
                        item.SubItems.Add("...");
                    item.SubItems.Add("...");
                }
                agVarListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Builds one row per action of the selected owner type. The first column joins the
        /// repeater names with commas, so repeaters i and j give "i,j", and an action with no
        /// repeaters gets an empty first column. Each later column shows a field, with its index in
        /// brackets when the index string is not empty.
        /// </summary>
        private void actionsDisplay() {
            actionListView.Items.Clear();
            if (!agentView) {
                if (servTypListView.SelectedItems.Count != 1) return;
                Model_S.ServerType serverType = model_S.serverTypes[servTypListView.SelectedIndices[0]];
                for (int i = 0; i < serverType.actions.Count; i++) {
                    ListViewItem item = new ListViewItem();
                    Model_S.Action action = serverType.actions[i];
                    string SS = "";
                    for (int j = 0; j < action.repeaters.Count; j++) {
                        if (SS == "")
                            SS = action.repeaters[j].name;
                        else
                            SS = SS + "," + action.repeaters[j].name;
                    }
                    item.Text = SS;
                    // Server-view row: ten columns in the order repeaters, agent, service, server,
                    // state, server, continuation state, agent, continuation service and
                    // continuation server. agentTypeOrParam and serverTypeOrParam each fill two
                    // columns; the agent columns carry agentParamInd, while the server columns are
                    // shown bare.
                    if (action.agentParamInd == "")
                        item.SubItems.Add(action.agentTypeOrParam);
                    else
                        item.SubItems.Add(action.agentTypeOrParam + "[" + action.agentParamInd + "]");
                    if (action.serverServiceInd == "")
                        item.SubItems.Add(action.serverService);
                    else
                        item.SubItems.Add(action.serverService + "[" + action.serverServiceInd + "]");
                    item.SubItems.Add(action.serverTypeOrParam);
                    if (action.serverStateInd == "")
                        item.SubItems.Add(action.serverState);
                    else
                        item.SubItems.Add(action.serverState + "[" + action.serverStateInd + "]");
                    item.SubItems.Add(action.serverTypeOrParam);
                    if (action.continStateInd == "")
                        item.SubItems.Add(action.continState);
                    else
                        item.SubItems.Add(action.continState + "[" + action.continStateInd + "]");
                    if (action.agentParamInd == "")
                        item.SubItems.Add(action.agentTypeOrParam);
                    else
                        item.SubItems.Add(action.agentTypeOrParam + "[" + action.agentParamInd + "]");
                    if (action.continServiceInd == "")
                        item.SubItems.Add(action.continService);
                    else
                        item.SubItems.Add(action.continService + "[" + action.continServiceInd + "]");
                    if (action.continServInd == "")
                        item.SubItems.Add(action.continServ);
                    else
                        item.SubItems.Add(action.continServ + "[" + action.continServInd + "]");
                    actionListView.Items.Add(item);
                }
            } else // AgentView
              {
                // Agent view reads the actions of the selected agent type. Its first agent column
                // is shown bare, and both server columns carry serverParamInd, so a server
                // parameter p with index k shows as p[k].
                if (agTypListView.SelectedItems.Count != 1) return;
                Model_S.AgentType agentType = model_S.agentTypes[agTypListView.SelectedIndices[0]];
                for (int i = 0; i < agentType.actions.Count; i++) {
                    ListViewItem item = new ListViewItem();
                    Model_S.Action action = agentType.actions[i];
                    string SS = "";
                    for (int j = 0; j < action.repeaters.Count; j++) {
                        if (SS == "")
                            SS = action.repeaters[j].name;
                        else
                            SS = SS + "," + action.repeaters[j].name;
                    }
                    item.Text = SS;
                    item.SubItems.Add(action.agentTypeOrParam);
                    if (action.serverServiceInd == "")
                        item.SubItems.Add(action.serverService);
                    else
                        item.SubItems.Add(action.serverService + "[" + action.serverServiceInd + "]");
                    if (action.serverParamInd == "")
                        item.SubItems.Add(action.serverTypeOrParam);
                    else
                        item.SubItems.Add(action.serverTypeOrParam + "[" + action.serverParamInd + "]");
                    if (action.serverStateInd == "")
                        item.SubItems.Add(action.serverState);
                    else
                        item.SubItems.Add(action.serverState + "[" + action.serverStateInd + "]");
                    if (action.serverParamInd == "")
                        item.SubItems.Add(action.serverTypeOrParam);
                    else
                        item.SubItems.Add(action.serverTypeOrParam + "[" + action.serverParamInd + "]");
                    if (action.continStateInd == "")
                        item.SubItems.Add(action.continState);
                    else
                        item.SubItems.Add(action.continState + "[" + action.continStateInd + "]");
                    if (action.agentParamInd == "")
                        item.SubItems.Add(action.agentTypeOrParam);
                    else
                        item.SubItems.Add(action.agentTypeOrParam + "[" + action.agentParamInd + "]");
                    if (action.continServiceInd == "")
                        item.SubItems.Add(action.continService);
                    else
                        item.SubItems.Add(action.continService + "[" + action.continServiceInd + "]");
                    if (action.continServInd == "")
                        item.SubItems.Add(action.continServ);
                    else
                        item.SubItems.Add(action.continServ + "[" + action.continServInd + "]");
                    actionListView.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Refreshes the lists that depend on the selected server type. States and services always
        /// follow it; used servers, used agents and actions follow it only in server view, because
        /// in agent view they follow the selected agent type through agDisplay.
        /// </summary>
        private void servDisplay() {
            statesDisplay();
            servicesDisplay();
            if (!agentView) {
                usedServDisplay();
                usedAgDisplay();
                actionsDisplay();
            }
        }

        /// <summary>
        /// Counterpart of servDisplay for the selected agent type; in server view it redraws
        /// nothing, since no list depends on the agent selection there.
        /// </summary>
        private void agDisplay() {
            if (agentView) {
                usedServDisplay();
                actionsDisplay();
            }
        }

        /// <summary>
        /// Redraws the whole form from model_S. Each type list is filled and given a selection
        /// before the lists that depend on it, server side first and agent side after.
        /// </summary>
        private void allDisplay() {
            int i;
            modelNameTextBox.Text = model_S.modelName;
            servTypDisplay();
            servTypListView.Select();
            i = servTypListView.Items.Count;
            // Dependent displays return early unless exactly one row is selected. With rows
            // present and no single selection, the first row is selected; if two rows were
            // selected, for example, the selection is reset to row 0. An empty list leaves nothing
            // selected, and its dependent lists stay empty.
            if (i > 0 && servTypListView.SelectedIndices.Count != 1) {
                servTypListView.SelectedIndices.Clear();
                servTypListView.SelectedIndices.Add(0);
            }
            servDisplay();
            servVarDisplay();
            agentTypDisplay();
            agTypListView.Select();
            i = agTypListView.Items.Count;
            if (i > 0 && agTypListView.SelectedIndices.Count != 1) {
                agTypListView.SelectedIndices.Clear();
                agTypListView.SelectedIndices.Add(0);
            }
            agDisplay();
            agentVarDisplay();
        }


        private void servTypListView_SelectedIndexChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Shows a modal single-line text prompt. value supplies the starting text and receives the
        /// box's text on return whether OK or Cancel was pressed, so callers must check the
        /// returned DialogResult before using value.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value) {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;
            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            // Positions are laid out for a 396-pixel client width, with a 12-pixel margin on each
            // side of the text box.
            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            // Default anchoring is top-left, so adding Right makes the text box stretch with the
            // form width; the buttons, anchored bottom-right, move with the right edge.
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            // The wide size is set before the controls are added so the anchors measure their
            // distances against it; the narrowing that follows then moves the controls.
            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The width is the larger of 300 and the label's right edge plus 10. With a short
            // prompt such as "name:" the 300 floor applies, 96 pixels narrower: the text box
            // shrinks from 372 to 276, and the buttons move from x 228 and 309 to 132 and 213. A
            // label ending past 290 widens the form instead.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Enter presses OK and Escape presses Cancel; either one closes the dialog, because
            // each button carries a DialogResult.
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            // Blocks until the dialog closes; the text box is read afterwards, when the controls
            // still hold the typed text.
            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            return dialogResult;
        }

        /// <summary>
        /// Adds a server type with a unique name and selects it. The type is built for the current
        /// view, which is why the view flag is passed in agent view.
        /// </summary>
        private void newServTypButton_Click(object sender, EventArgs e) {
            // Starts from an empty name, so the prompt opens blank.
            string serverType = "";
            if (InputBox("New server type", "name:", ref serverType) != DialogResult.OK)
                return;
            // Name_Ok decides validity; a rejected or duplicate name returns before the model is
            // touched.
            if (!Model_S.Name_Ok(serverType)) {
                MessageBox.Show("Invalid server type name !", serverType, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Duplicates are found by exact, case-sensitive comparison with every existing server
            // type name.
            for (int i = 0; i < model_S.serverTypes.Count; i++)
                if (model_S.serverTypes[i].name == serverType) {
                    MessageBox.Show("Repeated server type name !", serverType, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            Model_S.ServerType serverTyp;
            if (!agentView)
                serverTyp = new Model_S.ServerType(serverType);
            else
                serverTyp = new Model_S.ServerType(true, serverType);
            // The type is appended to the model and a row to the list, in the same order, which
            // keeps row index equal to model index without a full redraw.
            model_S.serverTypes.Add(serverTyp);
            model_S.changed = true;
            ListViewItem item = new ListViewItem(serverType);
            servTypListView.Items.Add(item);
            servTypListView.Select();
            // The new row is last, so with three types already present it sits at index 3 (count 4
            // minus 1). Clearing the selection first leaves it as the only selected row, the
            // single selection the dependent displays require.
            int i2 = servTypListView.Items.Count;
            servTypListView.SelectedIndices.Clear();
            servTypListView.SelectedIndices.Add(i2 - 1);
        }

        /// <summary>
        /// Renames the selected server type and updates every reference that stores the old name as
        /// text: used-server entries of all server types (agent types in agent view), server
        /// variables, and action server fields. Matching is by exact string, so an action parameter
        /// that happens to equal the old type name is renamed too.
        /// </summary>
        private void changeServButton_Click(object sender, EventArgs e) {
            // Renaming needs exactly one selected type; otherwise only a warning is shown.
            if (servTypListView.SelectedItems.Count != 1)
                MessageBox.Show("Select server type !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else {
                // The old name is kept so that every stored reference to it can still be matched
                // after the type itself is renamed.
                string oldServTypName = model_S.serverTypes[servTypListView.SelectedIndices[0]].name;
                string serverType = oldServTypName;
                if (InputBox("Change server type", "name:", ref serverType) != DialogResult.OK)
                    return;
                // Keeping the same name returns without setting the changed flag.
                if (serverType == oldServTypName)
                    return;
                if (!Model_S.Name_Ok(serverType)) {
                    MessageBox.Show("Invalid server type name !", serverType, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The selected type's own index is skipped, so only other types count as
                // duplicates.
                for (int i = 0; i < model_S.serverTypes.Count; i++)
                    if ((i != servTypListView.SelectedIndices[0]) && model_S.serverTypes[i].name == serverType) {
                        MessageBox.Show("Repeated server type name !", serverType, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                // The list row and the model entry are renamed together at the same index.
                servTypListView.Items[servTypListView.SelectedIndices[0]].Text = serverType;
                model_S.serverTypes[servTypListView.SelectedIndices[0]].name = serverType;
                model_S.changed = true;
                // Used servers belong to server types in server view and to agent types in agent
                // view.
                for (int i1 = 0; i1 < (agentView ? model_S.agentTypes.Count : model_S.serverTypes.Count); i1++) {
                    List<Model_S.UsedServer> uses = agentView ? model_S.agentTypes[i1].usesServers : model_S.serverTypes[i1].usesServers;
                    for (int i2 = 0; i2 < uses.Count; i2++)
                        if (uses[i2].serverType == oldServTypName)
                            uses[i2].serverType = serverType;
                }
                // Redraws the used-server list of the currently selected owner so that the new
                // type name shows.
                usedServDisplay();
                // The instances' actual servers carry the type of the variable they name.
                for (int i = 0; i < model_S.serverVars.Count; i++) {
                    if (model_S.serverVars[i].serverType == oldServTypName)
                        model_S.serverVars[i].serverType = serverType;
                    // Instances whose used-server list is null are skipped.
                    foreach (Model_S.ServerInstance servInst in model_S.serverVars[i].servInstances)
                        if (servInst.usedServers != null)
                            foreach (Model_S.UsedServer usedServ in servInst.usedServers)
                                if (usedServ.serverType == oldServTypName) usedServ.serverType = serverType;
                }
                // Agent instances' used servers are renamed in both views, whereas the action scan
                // below covers only the owner kind of the current view.
                foreach (Model_S.AgentVar agVar in model_S.agentVars)
                    foreach (Model_S.AgentInstance agInst in agVar.agInstances)
                        if (agInst.usedServers != null)
                            foreach (Model_S.UsedServer usedServ in agInst.usedServers)
                                if (usedServ.serverType == oldServTypName) usedServ.serverType = serverType;
                // Server variable rows show the type name, so their list is redrawn.
                servVarDisplay();
                // Server view scans server types' actions and agent view scans agent types'
                // actions. Both the server field and the continuation-server field are compared.
                if (!agentView) {
                    for (int i = 0; i < model_S.serverTypes.Count; i++) {
                        Model_S.ServerType serverTyp = model_S.serverTypes[i];
                        for (int j = 0; j < serverTyp.actions.Count; j++) {
                            if (serverTyp.actions[j].serverTypeOrParam == oldServTypName)
                                serverTyp.actions[j].serverTypeOrParam = serverType;
                            if (serverTyp.actions[j].continServ == oldServTypName)
                                serverTyp.actions[j].continServ = serverType;
                        }
                    }
                } else // AgentView
                  {
                    for (int i = 0; i < model_S.agentTypes.Count; i++)
                    {
                        Model_S.AgentType agentTyp = model_S.agentTypes[i];
                        for (int j = 0; j < agentTyp.actions.Count; j++) {
                            if (agentTyp.actions[j].serverTypeOrParam == oldServTypName)
                                agentTyp.actions[j].serverTypeOrParam = serverType;
                            if (agentTyp.actions[j].continServ == oldServTypName)
                                agentTyp.actions[j].continServ = serverType;
                        }
                    }
                }
                // Redraws the action list for the currently selected owner so that the renamed
                // fields show.
                actionsDisplay();
            }
        }
    }
}
