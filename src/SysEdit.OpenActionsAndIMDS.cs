/*
 * Reads a server-view model from XML into Model_S, handles the form's open and action buttons, and
 * builds IMDS text for ViewText dialogs. Opening a model confirms unsaved changes, replaces
 * model_S with a new Model_S, asks for a file and passes it to XmlLoadServer before allDisplay
 * refreshes the form. The new, change and delete handlers act on the type selected in the list for
 * the current view (agentView). The new and change handlers also run EditAction and read its
 * result back from model_S.modAction. The IMDS writers append lines through panel.AddText and
 * share the helpers nameInd, instIMDS, intervalIMDS and chanIMDS. Right-click handlers store the
 * clicked ListViewItem in a context menu's Tag, and the IMDS menu handler reads it back from
 * there.
 */
using System;
using System.IO;
using System.Windows.Forms;

using System.Xml;

namespace DedAn
{
    public partial class SysEdit : System.Windows.Forms.Form
    {

        /// <summary>
        /// Walks /model in a fixed order: the model name, then server types with their used
        /// servers, used agents, services, states and actions, then agent types, server variables
        /// with instances, and agent variables with instances. Each field read through
        /// SelectSingleNode must be present: a missing element makes the "as XmlElement" cast null,
        /// and then InnerText throws NullReferenceException. Numeric fields go through Int32.Parse,
        /// which throws FormatException on text that is not a number. Entries are appended to the
        /// lists already held by model_S, so the caller passes a newly created Model_S.
        /// </summary>
        public static void XmlLoadServer (ref Model_S model_S, string path)
        {
            XmlDocument xmlDoc = new XmlDocument (); // Create an XML document object
            // XmlDocument.Load throws on a missing file or malformed XML. Nothing in this method
            // catches it, so the exception reaches the caller.
            xmlDoc.Load (path);

            // SelectSingleNode returns the first matching element, so only the first model_name
            // counts if there are several.
            model_S.modelName = (xmlDoc.SelectSingleNode ("/model/model_name") as XmlElement).InnerText;
            XmlNodeList modelSTS = xmlDoc.SelectNodes ("/model/server_types/server_type");
            foreach (XmlNode MSTNode in modelSTS)
            {
                // One ServerType is built for each server_type element, in document order.
                Model_S.ServerType modelST = new Model_S.ServerType ();

                modelST.name = (MSTNode.SelectSingleNode ("server_type_name") as XmlElement).InnerText;

                model_S.serverTypes.Add (modelST);
                XmlNodeList usesServers = MSTNode.SelectNodes ("server_type_used_servers/server_type_used_server");
                foreach (XmlNode userver in usesServers)
                {
                    Model_S.UsedServer newUsedServer = new Model_S.UsedServer ();
                    string nms = (userver.SelectSingleNode ("server_type_used_server_param_name") as XmlElement).InnerText;
                    int numb = 0;
                    // ExtractNameCount rewrites nms and numb through its ref arguments. The split
                    // name becomes formalActualParam and the number becomes count.
                    Model_S.ExtractNameCount (ref nms, ref numb);
                    newUsedServer.formalActualParam = nms;
                    newUsedServer.count = numb;
                    // The type of a used server is kept as a raw name string. It is not resolved
                    // against model_S.serverTypes here.
                    newUsedServer.serverType = (userver.SelectSingleNode ("server_type_used_server_param_type") as XmlElement).InnerText;

                    modelST.usesServers.Add (newUsedServer);
                }
                XmlNodeList usesAgents = MSTNode.SelectNodes ("server_type_used_agents/server_type_used_agent");
                foreach (XmlNode uagents in usesAgents)
                {
                    Model_S.UsedAgent newUsedAgent = new Model_S.UsedAgent ();
                    // Used agents are parsed the same way as used servers: the name text is split
                    // by ExtractNameCount, and the type is kept as a string.
                    string nms = (uagents.SelectSingleNode ("server_type_used_agent_param_name") as XmlElement).InnerText;
                    int numb = 0;
                    Model_S.ExtractNameCount (ref nms, ref numb);
                    newUsedAgent.formalActualParam = nms;
                    newUsedAgent.count = numb;
                    newUsedAgent.agentType = (uagents.SelectSingleNode ("server_type_used_agent_param_type") as XmlElement).InnerText;

                    modelST.usesAgents.Add (newUsedAgent);
                }
                XmlNodeList services = MSTNode.SelectNodes ("server_services/server_service");
                foreach (XmlNode serv in services)
                {
                    // A service is the element's whole text with the name and count folded
                    // together, split the same way as parameter names.
                    string nms1 = serv.InnerText;
                    int numb1 = 0;
                    Model_S.ExtractNameCount (ref nms1, ref numb1);
                    Model_S.Service newServ = new Model_S.Service (nms1, numb1);
                    modelST.services.Add (newServ);
                }
                XmlNodeList states = MSTNode.SelectNodes ("server_states/server_state");
                foreach (XmlNode stat in states)
                {
                    // States are read exactly like services.
                    string nms1 = stat.InnerText;
                    int numb1 = 0;
                    Model_S.ExtractNameCount (ref nms1, ref numb1);
                    Model_S.State newState = new Model_S.State (nms1, numb1);
                    modelST.states.Add (newState);
                }
                XmlNodeList actions = MSTNode.SelectNodes ("server_actions/server_action");
                foreach (XmlNode act in actions)
                {
                    Model_S.Action newAction = new Model_S.Action ();
                    // A repeater element needs a name plus integer from and to values. The bounds
                    // are stored as given and not checked against each other.
                    XmlNodeList repeaters = act.SelectNodes ("server_action_repeaters/server_action_repeater");
                    foreach (XmlNode rpt in repeaters)
                    {
                        string type_name =
                            (rpt.SelectSingleNode ("server_action_repeater_name") as XmlElement).InnerText;
                        int from = Int32.Parse ((rpt.SelectSingleNode ("server_action_repeater_from")
                            as XmlElement).InnerText);
                        int to = Int32.Parse ((rpt.SelectSingleNode ("server_action_repeater_to") as XmlElement)
                            .InnerText);
                        Model_S.Repeater newRepeater = new Model_S.Repeater (type_name);
                        newRepeater.from = from;
                        newRepeater.to = to;

                        newAction.repeaters.Add (newRepeater);
                    }
                    // The remaining action fields are all required child elements, copied as raw
                    // strings. This includes the *Ind index fields, where an empty string means no
                    // index (dispOneAction tests for that).
                    newAction.serverTypeOrParam =
                        (act.SelectSingleNode ("server_action_server_name") as XmlElement).InnerText;
                    newAction.serverState =
                        (act.SelectSingleNode ("server_action_input_state") as XmlElement).InnerText;
                    newAction.serverStateInd =
                        (act.SelectSingleNode ("server_action_input_state_ind") as XmlElement).InnerText;
                    newAction.serverService =
                        (act.SelectSingleNode ("server_action_input_service") as XmlElement).InnerText;
                    newAction.serverServiceInd =
                        (act.SelectSingleNode ("server_action_input_service_ind") as XmlElement).InnerText;
                    newAction.agentTypeOrParam =
                        (act.SelectSingleNode ("server_action_agent_name") as XmlElement).InnerText;
                    newAction.agentParamInd =
                        (act.SelectSingleNode ("server_action_agent_name_ind") as XmlElement).InnerText;
                    newAction.continState =
                        (act.SelectSingleNode ("server_action_output_state") as XmlElement).InnerText;
                    newAction.continStateInd =
                        (act.SelectSingleNode ("server_action_output_state_ind") as XmlElement).InnerText;
                    newAction.continServ =
                        (act.SelectSingleNode ("server_action_output_server") as XmlElement).InnerText;
                    newAction.continServInd =
                        (act.SelectSingleNode ("server_action_output_server_ind") as XmlElement).InnerText;
                    newAction.continService =
                        (act.SelectSingleNode ("server_action_output_service") as XmlElement).InnerText;
                    newAction.continServiceInd =
                        (act.SelectSingleNode ("server_action_output_service_ind") as XmlElement).InnerText;

                    modelST.actions.Add (newAction);
                }
            }
            XmlNodeList modelATs = xmlDoc.SelectNodes ("/model/agent_types/agent_type");
            foreach (XmlNode MATNode in modelATs)
            {
                // The agent type name is the element's InnerText, which joins the text of all its
                // descendants.
                Model_S.AgentType modelAT = new Model_S.AgentType (MATNode.InnerText);
                model_S.agentTypes.Add (modelAT);
            }
            XmlNodeList serVars = xmlDoc.SelectNodes ("/model/server_vars/server_var");
            foreach (XmlNode serVar in serVars)
            {
                Model_S.ServerVar newServVar = new Model_S.ServerVar ();
                newServVar.name = (serVar.SelectSingleNode ("server_var_name") as XmlElement).InnerText;
                // The variable count is parsed as an integer and the type is kept by name.
                newServVar.count = int.Parse ((serVar.SelectSingleNode ("server_var_count")
                    as XmlElement).InnerText);
                newServVar.serverType = (serVar.SelectSingleNode ("server_var_type_name")
                    as XmlElement).InnerText;

                model_S.serverVars.Add (newServVar);
                XmlNodeList serInsts = serVar.SelectNodes ("server_var_instances/server_var_instance");
                foreach (XmlNode serInst in serInsts)
                {
                    Model_S.ServerInstance newServInstance = new Model_S.ServerInstance ();
                    // Each instance has an integer index and an initial state name.
                    newServInstance.servInd = int.Parse ((serInst.SelectSingleNode ("server_var_instance_ind")
                        as XmlElement).InnerText);
                    newServInstance.iniState = (serInst.SelectSingleNode ("server_var_ini_state")
                        as XmlElement).InnerText;
                    XmlNodeList usedServers = serInst.SelectNodes ("server_var_used_servers/server_var_used_server");
                    foreach (XmlNode userver in usedServers)
                    {
                        Model_S.UsedServer newUsedServer = new Model_S.UsedServer ();
                        string nms = (userver.SelectSingleNode ("server_var_used_server_param_name") as XmlElement).InnerText;
                        int numb = 0;
                        // Instance parameters go through ExtractNameInd, not ExtractNameCount, and
                        // the resulting number is stored in count.
                        Model_S.ExtractNameInd (ref nms, ref numb);
                        newUsedServer.formalActualParam = nms;
                        newUsedServer.count = numb;
                        newUsedServer.serverType = (userver.SelectSingleNode ("server_var_used_server_param_type") as XmlElement).InnerText;

                        newServInstance.usedServers.Add (newUsedServer);
                    }
                    XmlNodeList usedAgents = serInst.SelectNodes ("server_var_used_agents/server_var_used_agent");
                    foreach (XmlNode uaagent in usedAgents)
                    {
                        Model_S.UsedAgent newUsedAgent = new Model_S.UsedAgent ();
                        // Agent parameters of an instance use the same ExtractNameInd split as
                        // used servers.
                        string nms = (uaagent.SelectSingleNode ("server_var_used_agent_param_name") as XmlElement).InnerText;
                        int numb = 0;
                        Model_S.ExtractNameInd (ref nms, ref numb);
                        newUsedAgent.formalActualParam = nms;
                        newUsedAgent.count = numb;
                        newUsedAgent.agentType = (uaagent.SelectSingleNode ("server_var_used_agent_param_type") as XmlElement).InnerText;

                        newServInstance.usedAgents.Add (newUsedAgent);
                    }

                    newServVar.servInstances.Add (newServInstance);
                }
            }

            // Agent variables follow the same pattern: a name, a count and a type, then instances
            // with an index, an initial server and an initial service.
            XmlNodeList agentVars = xmlDoc.SelectNodes ("/model/agent_vars/agent_var");
            foreach (XmlNode agentVar in agentVars)
            {
                Model_S.AgentVar newAgentVar = new Model_S.AgentVar ();
                newAgentVar.name = (agentVar.SelectSingleNode ("agent_var_name") as XmlElement).InnerText;
                newAgentVar.count = int.Parse ((agentVar.SelectSingleNode ("agent_var_count")
                    as XmlElement).InnerText);
                // agent type
                newAgentVar.agentType = (agentVar.SelectSingleNode ("agent_var_type_name")
                    as XmlElement).InnerText;

                model_S.agentVars.Add (newAgentVar);
                XmlNodeList agInsts = agentVar.SelectNodes ("agent_var_instances/agent_var_instance");
                foreach (XmlNode agInst in agInsts)
                {
                    Model_S.AgentInstance newAgentInstance = new Model_S.AgentInstance ();
                    newAgentInstance.agInd = int.Parse ((agInst.SelectSingleNode ("agent_var_instance_ind")
                        as XmlElement).InnerText);
                    newAgentInstance.iniServer = (agInst.SelectSingleNode ("agent_var_ini_server")
                        as XmlElement).InnerText;
                    newAgentInstance.iniService = (agInst.SelectSingleNode ("agent_var_ini_service")
                        as XmlElement).InnerText;

                    newAgentVar.agInstances.Add (newAgentInstance);
                }
            }
        }

        /// <summary>
        /// If there are unsaved changes, asks before discarding them. It then replaces model_S
        /// before the file dialog opens, so from that point the previous model is gone whether or
        /// not a file is picked.
        /// </summary>
        void openButton_Click_Server (object sender, System.EventArgs e)
        {
            if (model_S.changed)
            {
                // Only OK continues. Any other answer returns with the model and the form
                // untouched.
                DialogResult res = MessageBox.Show ("Changes will be lost, continue ?", "", MessageBoxButtons.OKCancel
                    , MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (res != DialogResult.OK) return;
            }

            if (model_S.modelFile == "") model_S.modelFile =
                    Path.GetDirectoryName (Application.ExecutablePath) + "\\Model1.txt";

            model_S = new Model_S ();

            OpenFileDialog openFileDialog = new OpenFileDialog ();
            openFileDialog.AutoUpgradeEnabled = true;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.DereferenceLinks = true;
            // FilterIndex 1 selects the first pair of the filter, the *.xml pattern.
            openFileDialog.Filter = "Text files (*.xml)|*.xml|All (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.InitialDirectory = Path.GetDirectoryName (model_S.modelFile);
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "Model definition file";

            DialogResult res1 = openFileDialog.ShowDialog ();
            if (res1 != DialogResult.OK) return;
            string nmTxtFile = openFileDialog.FileName;
            // A second existence check after the dialog. It warns with the path as the caption and
            // leaves the empty model in place.
            if (!File.Exists (nmTxtFile))
            {
                MessageBox.Show ("No such file !", nmTxtFile, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);
                return;
            }
            // XmlLoadServer fills the fresh model, and allDisplay then redraws the form from it.
            XmlLoadServer (ref model_S, nmTxtFile);
            allDisplay ();
        }

        void openButton_Click_Agent (object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Dispatches on agentView. The agent branch is empty, so only the server view loads a
        /// file.
        /// </summary>
        void openButton_Click (object sender, System.EventArgs e)
        {
            if (agentView) openButton_Click_Agent (sender, e);
            else openButton_Click_Server (sender, e);
            // Both Promela fields are cleared after every open attempt, including a cancelled one.
            model_S.promelaModel_S = null;
            model_S.promelaModel_T = null;
        }

        /// <summary>
        /// Fills one actionListView row. Text is the repeater names joined by commas, so repeaters
        /// i and j give "i,j". Nine sub-items follow, in this order: agent, input service, server,
        /// input state, server again, output state, agent again, output service, output server.
        /// Each shows "name[ind]" when its index string is not empty; for example, serverState
        /// "idle" with serverStateInd "2" gives "idle[2]".
        /// </summary>
        void dispOneAction (Model_S.Action action, ListViewItem item)
        {
            string reps = "";
            for (int i = 0; i < action.repeaters.Count; i++)
            {
                // The first name is taken as is; later names are prefixed with a comma, so there
                // is no leading separator.
                if (reps == "") reps = action.repeaters[i].name;
                else reps += "," + action.repeaters[i].name;
            }

            item.Text = reps;

            if (action.agentParamInd == "") item.SubItems.Add (action.agentTypeOrParam);
            else item.SubItems.Add (action.agentTypeOrParam + "[" + action.agentParamInd + "]");
            if (action.serverServiceInd == "") item.SubItems.Add (action.serverService);
            else item.SubItems.Add (action.serverService + "[" + action.serverServiceInd + "]");
            if (action.serverParamInd == "") item.SubItems.Add (action.serverTypeOrParam);
            else item.SubItems.Add (action.serverTypeOrParam + "[" + action.serverParamInd + "]");
            if (action.serverStateInd == "") item.SubItems.Add (action.serverState);
            else item.SubItems.Add (action.serverState + "[" + action.serverStateInd + "]");
            // response
            if (action.serverParamInd == "") item.SubItems.Add (action.serverTypeOrParam);
            else item.SubItems.Add (action.serverTypeOrParam + "[" + action.serverParamInd + "]");
            if (action.continStateInd == "") item.SubItems.Add (action.continState);
            else item.SubItems.Add (action.continState + "[" + action.continStateInd + "]");
            if (action.agentParamInd == "") item.SubItems.Add (action.agentTypeOrParam);
            else item.SubItems.Add (action.agentTypeOrParam + "[" + action.agentParamInd + "]");
            if (action.continServiceInd == "") item.SubItems.Add (action.continService);
            else item.SubItems.Add (action.continService + "[" + action.continServiceInd + "]");
            if (action.continServInd == "") item.SubItems.Add (action.continServ);
            else item.SubItems.Add (action.continServ + "[" + action.continServInd + "]");
        }

        /// <summary>
        /// Exactly one type must be selected in the list for the current view. The handler creates
        /// an empty Action and opens EditAction, passing true for the agent view together with the
        /// type's display name. After OK it redraws both type lists and reselects the saved index.
        /// It then appends the edited action to the type's actions and a matching row to
        /// actionListView, so row i stays action i, which the change and delete handlers rely on.
        /// </summary>
        private void newActionButton_Click (object sender, System.EventArgs e)
        {
            Model_S.ServerType serverType = null;
            Model_S.AgentType agentType = null;
            
            EditAction edACD;
            Model_S.Action newAction;

            
            int indOfSelServType = -1;
            int indOfSelAgType = -1;

            if (!agentView)
            {
                if (servTypListView.SelectedItems.Count != 1)
                {
                    MessageBox.Show ("Select server type !", "", MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                    return;
                }
                // The selected row index is used directly as an index into model_S.serverTypes, so
                // the list rows must follow that list's order.
                indOfSelServType = servTypListView.SelectedIndices[0];
                serverType = model_S.serverTypes[indOfSelServType];
                newAction = new Model_S.Action ();  // new action
                edACD = new EditAction (false, newAction,
                    servTypListView.Items[indOfSelServType].Text, model_S);
            }
            else  // agent view
            {
                if (agTypListView.SelectedItems.Count != 1)
                {
                    MessageBox.Show ("Select agent type !", "", MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                    return;
                }
                // Same rule as for server types: the row index indexes model_S.agentTypes.
                indOfSelAgType = agTypListView.SelectedIndices[0];
                agentType = model_S.agentTypes[indOfSelAgType];
                newAction = new Model_S.Action ();  // new action
                edACD = new EditAction (true, newAction,
                    agTypListView.Items[indOfSelAgType].Text, model_S);
            }
            
            // Cancel returns before anything is added, so the model and the lists stay as they
            // were.
            DialogResult res = edACD.ShowDialog ();
            if (res != DialogResult.OK) return;
            servTypDisplay ();
            if (!agentView)
            {
                // The redraw may drop the selection, so it is set again from the index saved
                // before the dialog.
                servTypListView.SelectedIndices.Clear ();
                servTypListView.SelectedIndices.Add (indOfSelServType);
            }
            agentTypDisplay ();
            if (agentView)
            {
                agTypListView.SelectedIndices.Clear ();
                agTypListView.SelectedIndices.Add (indOfSelAgType);
            }

            // The action to store is taken from model_S.modAction, where EditAction leaves its
            // result, rather than from the object passed into the dialog.
            newAction = model_S.modAction;
            // display at the end of list:
            ListViewItem itemN = new ListViewItem ();
            dispOneAction (newAction, itemN);
            // The action is appended after the redraw, and the new row is appended at the end of
            // actionListView, so both indexes line up.
            if (!agentView) serverType.actions.Add (newAction);
            else agentType.actions.Add (newAction);
            model_S.changed = true;
            actionListView.Items.Add (itemN);
        }

        /// <summary>
        /// Needs one selected type for the current view and one selected action row. The row index
        /// indOfSelAct is used as the index into that type's actions list. After OK it redraws the
        /// type lists, restores their selection, and replaces both the action and its row at the
        /// same index.
        /// </summary>
        private void changeActionButton_Click (object sender, System.EventArgs e)
        {
            Model_S.ServerType serverType = null;
            Model_S.AgentType agentType = null;
            
            int indOfSelServType = -1;
            int indOfSelAgType = -1;

            if (!agentView)
            {
                if (servTypListView.SelectedItems.Count != 1)
                {
                    MessageBox.Show ("Select server type !", "", MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                    return;
                }
                indOfSelServType = servTypListView.SelectedIndices[0];
                serverType = model_S.serverTypes[indOfSelServType];
            }
            else // agent view
            {
                if (agTypListView.SelectedItems.Count != 1)
                {
                    MessageBox.Show ("Select agent type !", "", MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                    return;
                }
                indOfSelAgType = agTypListView.SelectedIndices[0];
                agentType = model_S.agentTypes[indOfSelAgType];
            }

            // This check runs after the type check, so a missing type selection is reported first.
            if (actionListView.SelectedItems.Count != 1)
            {
                MessageBox.Show ("Select action !", "", MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);
                return;
            }
            int indOfSelAct = actionListView.SelectedIndices[0];
            Model_S.Action act;
            EditAction edACD;
            if (!agentView)
            {
                // The row index must match the position of the action in serverType.actions.
                act = serverType.actions[indOfSelAct];  // Current action to be changed
                edACD = new EditAction (false, act, servTypListView.Items[indOfSelServType].Text,
                                                model_S);
            }
            else
            {
                act = agentType.actions[indOfSelAct];  // Current action to be changed
                edACD = new EditAction (true, act, agTypListView.Items[indOfSelAgType].Text,
                                                model_S);
            }
            
            // On cancel nothing is replaced and changed stays as it was.
            DialogResult res = edACD.ShowDialog ();
            if (res != DialogResult.OK) return;
            servTypDisplay ();
            if (!agentView)
            {
                servTypListView.SelectedIndices.Clear ();
                servTypListView.SelectedIndices.Add (indOfSelServType);
            }
            agentTypDisplay ();
            if (agentView)
            {
                agTypListView.SelectedIndices.Clear ();
                agTypListView.SelectedIndices.Add (indOfSelAgType);
            }
            // The edited action is read from model_S.modAction, the same hand-over the new-action
            // handler uses.
            act = model_S.modAction;  // modified action
            ListViewItem itemN = new ListViewItem ();
            dispOneAction (act, itemN);
            if (model_S.serverView)
                serverType.actions[indOfSelAct] = act;  // replace it
            else
                agentType.actions[indOfSelAct] = act;  // replace it
            model_S.changed = true;
            // Assigning Items[index] replaces the row in place, so its position in the list is
            // kept.
            actionListView.Items[indOfSelAct] = itemN;  // replace the view
        }

        /// <summary>
        /// Removes the selected action without asking. The same SelectedIndices[0] indexes both the
        /// type's actions list and the action rows.
        /// </summary>
        private void deleteActionButton_Click (object sender, System.EventArgs e)
        {
            Model_S.ServerType serverType = null;
            Model_S.AgentType agentType = null;

            // Check if a server type is selected
            if (!agentView)
            {
                if (servTypListView.SelectedItems.Count != 1)
                {
                    MessageBox.Show ("Select server type !", "", MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                    return;
                }
                // The type is looked up from the selected row index, as in the other action
                // handlers.
                serverType = model_S.serverTypes[servTypListView.SelectedIndices[0]];
            }
            else // agent view
            {
                if (agTypListView.SelectedItems.Count != 1)
                {
                    MessageBox.Show ("Select agent type !", "", MessageBoxButtons.OK
                            , MessageBoxIcon.Warning);
                    return;
                }
                agentType = model_S.agentTypes[agTypListView.SelectedIndices[0]];
            }

            // Check if an action is selected
            if (actionListView.SelectedItems.Count != 1)
            {
                MessageBox.Show ("Select action !", "", MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);
                return;
            }
            // remove the action from the server type
            if (!agentView)
                serverType.actions.RemoveAt (actionListView.SelectedIndices[0]);
            else
                agentType.actions.RemoveAt (actionListView.SelectedIndices[0]);
            // The list entry is removed before the row. SelectedIndices[0] is read again for the
            // row removal and still gives the same index, because the list view has not changed
            // yet.
            model_S.changed = true;

            // remove the list row
            actionListView.Items.RemoveAt (actionListView.SelectedIndices[0]);
        }

        /// <summary>
        /// Only right clicks do anything. In the agent view, the server type list opens the server
        /// variables menu wherever it is clicked. In the server view, only a click on an item opens
        /// the type menu, and that item is stored in the menu's Tag for
        /// showIMDStoolStripMenuItem_Click to read.
        /// </summary>
        private void servTypListView_MouseClick (object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            ListView lView = sender as ListView;
            if (agentView) varContextMenuStrip_Server.Show (lView, e.Location);
            // there is no possibility of displaying imds for agent type, just variables
            else
            {
                ListViewItem item = lView.GetItemAt (e.X, e.Y);
                if (item != null)
                {
                    servTypContextMenuStrip.Tag = item;
                    servTypContextMenuStrip.Show (lView, e.Location);
                }
            }
        }

        /// <summary>
        /// Mirrors the server list handler with the views swapped. In the server view the agent
        /// type list opens the agent variables menu; in the agent view a clicked item goes into
        /// agTypContextMenuStrip.Tag.
        /// </summary>
        private void agTypListView_MouseClick_1 (object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            ListView lView = sender as ListView;
            if (!agentView) varContextMenuStrip_Agent.Show (lView, e.Location);
            else
            {
                ListViewItem item = lView.GetItemAt (e.X, e.Y);
                if (item != null)
                {
                    agTypContextMenuStrip.Tag = item;
                    agTypContextMenuStrip.Show (lView, e.Location);
                }
            }
        }

        /// <summary>
        /// An empty text is accepted and stored as the model name. A non-empty name must pass
        /// Model_S.Name_Ok; otherwise a warning is shown, focus returns to the box, and modelName
        /// keeps its old value.
        /// </summary>
        private void modelNameTextBox_Leave (object sender, System.EventArgs e)
        {
            if (!Model_S.Name_Ok (modelNameTextBox.Text) && modelNameTextBox.Text != "")
            {
                MessageBox.Show ("Invalid model name !", modelNameTextBox.Text, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                modelNameTextBox.Focus ();

            }
            else
                model_S.modelName = modelNameTextBox.Text;
        }

        /// <summary>
        /// The Tag set by the right-click handler identifies the clicked type. The IMDS writer runs
        /// once for every type in the model whose name equals the row text, and the dialog title
        /// uses that text.
        /// </summary>
        private void showIMDStoolStripMenuItem_Click (object sender, EventArgs e)
        {
            ViewText panel = new ViewText ();
            
            panel.ClearText ();
            if (!agentView)
            {
                int i;
                for (i = 0; i < model_S.serverTypes.Count; i++)
                    if (model_S.serverTypes[i].name == ((ListViewItem)servTypContextMenuStrip.Tag).Text)
                        servTypeIMDS (((ListViewItem)servTypContextMenuStrip.Tag).Text, panel);
                panel.Text = "Model " + model_S.modelName + ", server type '" + ((ListViewItem)servTypContextMenuStrip.Tag).Text
                    + "' IMDS definition";
            }
            else
            {
                // Agent types are matched by name against the Tag of agTypContextMenuStrip in the
                // same way.
                for (int i = 0; i < model_S.agentTypes.Count; i++)
                    if (model_S.agentTypes[i].name == ((ListViewItem)agTypContextMenuStrip.Tag).Text)
                        agTypeIMDS (((ListViewItem)agTypContextMenuStrip.Tag).Text, panel);
                panel.Text = "Model " + model_S.modelName + ", agent type '" + ((ListViewItem)agTypContextMenuStrip.Tag).Text
                    + "' IMDS definition";
            }
            // The text is shown in a modal dialog; nothing is written back to the model.
            panel.ShowDialog ();
        }

        private void agTypListView_MouseClick (object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// A right click anywhere in the variable list opens the variables menu for the current
        /// view, without storing an item.
        /// </summary>
        private void varListView_MouseClick (object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            ListView lView = sender as ListView;
            if (!agentView) varContextMenuStrip_Server.Show (lView, e.Location);
            else varContextMenuStrip_Agent.Show (lView, e.Location);
        }
        /// <summary>
        /// Writes the server type section first, which is filled only in the agent view, and then
        /// the variables, channels and init block from varIMDS.
        /// </summary>
        private void showVarsToolStripMenuItem_Click (object sender, System.EventArgs e)
        {
            ViewText panel = new ViewText ();
            panel.ClearText ();

            typesServIMDS (panel);
            varIMDS (panel);

            panel.Text = "Model " + model_S.modelName + " variables and agent types IMDS definition";

            panel.ShowDialog ();
        }
        /// <summary>
        /// Produces the same text as the previous handler; only the dialog title differs.
        /// </summary>
        private void showVarsAndServerTypesIMDScodeToolStripMenuItem_Click (object sender, System.EventArgs e)
        {
            ViewText panel = new ViewText ();
            panel.ClearText ();

            typesServIMDS (panel);
            varIMDS (panel);

            panel.Text = "Model " + model_S.modelName + " variables and server types IMDS definition";

            panel.ShowDialog ();
        }
        /// <summary>
        /// Builds the text with promelaText instead: the mtype part for the current view, then the
        /// agent-view variables.
        /// </summary>
        private void showVarsAndAgentTypesIMDSCodeToolStripMenuItem_Click (object sender, System.EventArgs e)
        {
            ViewText panel = new ViewText ();
            panel.ClearText ();

            promelaText.mtypePromela (model_S, agentView, panel);
            promelaText.varPromela_Agent (model_S, panel);

            panel.Text = "Model " + model_S.modelName + " variables and server types Promela definition";
            panel.ShowDialog ();
        }

        private void modelNameTextBox_MouseClick (object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
        }
        private void modelShowToolStripMenuItem_Click (object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Writes text only in the agent view; in the server view it adds nothing to the panel.
        /// Each server type produces "server:\tname,", its services and states in braces with
        /// counts in brackets when above 0, its bounds, and a closing ";". For example, services A
        /// with count 0 and B with count 2 give "services\t{A, B[2]}".
        /// </summary>
        public void typesServIMDS (ViewText panel)
        {
            string strg = "";
            if (agentView)  // types of servers will be defined in Promela for system verification
            {
                for (int k = 0; k < model_S.serverTypes.Count; k++)
                {
                    Model_S.ServerType serverType = model_S.serverTypes[k];

                    panel.AddText ("server:\t" + serverType.name + ",");
              
                    // ****** SERVICES
                    strg = "";
                    for (int i = 0; i < serverType.services.Count; i++)
                    {
                        // The separator goes in before every name except the first, so no comma is
                        // left hanging.
                        if (strg != "") strg += ", ";
                        strg += serverType.services[i].name;
                        if (serverType.services[i].count > 0)
                            strg += "[" + serverType.services[i].count.ToString () + "]";
                    }
                    panel.AddText ("services\t{" + strg + "}");
        
                    // ****** STATES
                    strg = "";
                    for (int i = 0; i < serverType.states.Count; i++)
                    {
                        if (strg != "") strg += ", ";
                        strg += serverType.states[i].name;
                        if (serverType.states[i].count > 0)
                            strg += "[" + serverType.states[i].count.ToString () + "]";
                    }
                    panel.AddText ("states\t{" + strg + "}");
                    // Bounds come after the states, and boundsIMDS writes nothing for a type
                    // without time bounds.
                    boundsIMDS (serverType, panel);
        
                    strg = "";

                    panel.AddText (";");
                }
            }
        }

        /// <summary>
        /// Writes a server type of the server view as ReadServerType_Server reads it:
        /// "server: S(servers s:T; agents a[2]:A)," then services, states and the actions.
        /// </summary>
        public void servTypeIMDS (string servTypeName, ViewText panel)
        {
            // List.Find returns null when no type has this name. The menu handler passes only
            // names it has just matched in the list.
            Model_S.ServerType serverType = model_S.serverTypes.Find (t => t.name == servTypeName);
            string strg = "", strgAg = "";
            foreach (Model_S.UsedServer u in serverType.usesServers)
                strg += (strg == "" ? "servers " : ", ") + nameInd (u.formalActualParam, u.count) + ":" + u.serverType;
            foreach (Model_S.UsedAgent u in serverType.usesAgents)
                strgAg += (strgAg == "" ? "agents " : ", ") + nameInd (u.formalActualParam, u.count) + ":" + u.agentType;
            // The "; " goes between the server and agent parts only when both are present. Only
            // agents gives "server:\tS(agents a[2]:A),", and neither gives "server:\tS(),".
            panel.AddText ("server:\t" + serverType.name + "(" + strg + (strg != "" && strgAg != "" ? "; " : "") + strgAg + "),");
            strg = "";
            foreach (Model_S.Service s in serverType.services)
                strg += (strg == "" ? "" : ", ") + nameInd (s.name, s.count);
            // Unlike typesServIMDS, these lines end in "," because the action list follows.
            panel.AddText ("services\t{" + strg + "},");
            strg = "";
            foreach (Model_S.State s in serverType.states)
                strg += (strg == "" ? "" : ", ") + nameInd (s.name, s.count);
            panel.AddText ("states\t{" + strg + "},");
            boundsIMDS (serverType, panel);
            actionsIMDS (serverType.actions, panel);
        }

        /// <summary>
        /// Writes an agent type of the agent view as ReadAgentType reads it:
        /// "agent: A(servers s:S, t[2]:T)," then the actions.
        /// </summary>
        public void agTypeIMDS (string agTypeName, ViewText panel)
        {
            // The type is found by name exactly as in servTypeIMDS.
            Model_S.AgentType agentType = model_S.agentTypes.Find (t => t.name == agTypeName);
            string strg = "";
            foreach (Model_S.UsedServer u in agentType.usesServers)
                strg += (strg == "" ? "servers " : ", ") + nameInd (u.formalActualParam, u.count) + ":" + u.serverType;
            // An agent type that uses no servers is written as "agent:\tA(),".
            panel.AddText ("agent:\t" + agentType.name + "(" + strg + "),");
            actionsIMDS (agentType.actions, panel);
        }

        /// <summary>
        /// Writes the state time bounds as ReadServerHeader reads them, nothing when there are none:
        /// "bounds {?clk(5> up, ?-1%2?clk(3) down[2]},".
        /// </summary>
        private static void boundsIMDS (Model_S.ServerType serverType, ViewText panel)
        {
            // A null timeBounds list is treated as empty. Each bound begins with "?" (", ?" after
            // the first). A servInst below 0 means no instance selector. Trace: state "down",
            // bound servInst 2, except false, modulo 0, upperTimeBound 3, upperTimeBoundEQ false,
            // stateNr 0 gives "?2?clk(3) down".
            string strg = "";
            foreach (Model_S.State s in serverType.states)
                foreach (Model_S.TimeBound b in s.timeBounds ?? new System.Collections.Generic.List<Model_S.TimeBound> ())
                    strg += (strg == "" ? "?" : ", ?") + (b.servInst < 0 ? "" : instIMDS (b.except, b.servInst, b.modulo) + "?")
                        + "clk(" + b.upperTimeBound + (b.upperTimeBoundEQ ? ">" : ")") + " " + nameInd (s.name, b.stateNr);
            // The whole bounds line is left out when no state has a bound.
            if (strg != "") panel.AddText ("bounds\t{" + strg + "},");
        }

        /// <summary>
        /// Writes the action list as ReadActions reads it: the instance "?[-]n[%m]" and the timer
        /// condition "?clk(a,b>!" when set, the repeaters, then the action as ReadWrite.strAct
        /// formats it with the delay after "->". A condition clk(0,0) reads as none and is not written.
        /// </summary>
        private static void actionsIMDS (System.Collections.Generic.List<Model_S.Action> actions, ViewText panel)
        {
            panel.AddText ("actions {");
            for (int i = 0; i < actions.Count; i++)
            {
                // Each action line starts with two spaces of indent.
                string strg = "  ";
                Model_S.Action a = actions[i];
                // cond is true when any timer bound or bound flag is set. Instance trace: instNr
                // 1, except true, modulo 2 gives "?-1%2 ".
                bool cond = a.lowerTimerCond > 0 || a.upperTimerCond > 0 || a.lowerTimerCondEQ || a.upperTimerCondEQ;
                if (a.instNr > 0 || a.except || a.modulo > 0) strg += "?" + instIMDS (a.except, a.instNr, a.modulo) + " ";
                // A reset alone gives "?clk! ". A condition with lower 1 inclusive, upper 4
                // exclusive and no reset gives "?clk<1,4) ".
                if (cond || a.timerReset)
                    strg += "?clk" + (cond ? intervalIMDS (a.lowerTimerCond, a.lowerTimerCondEQ, a.upperTimerCond, a.upperTimerCondEQ) : "") + (a.timerReset ? "! " : " ");
                foreach (Model_S.Repeater r in a.repeaters)
                    if (r.name != "") strg += "<" + r.name + "=" + r.from + ".." + r.to + ">";
                // urgentTime wins over boundedTime and gives "(0) ". A bounded delay of 2 to 2
                // with both ends inclusive gives "(2) ". With neither flag set, no delay is
                // written.
                string delay = a.urgentTime ? "(0) " : a.boundedTime ? intervalIMDS (a.lowerTime, a.lowerTimeEQ, a.upperTime, a.upperTimeEQ) + " " : "";
                // The "\naction: " prefix from strAct is dropped and the delay goes right after "}
                // -> ". Replace acts on every occurrence. Every action line except the last ends
                // with a comma.
                panel.AddText (strg + ReadWrite.strAct (a).Replace ("\naction: ", "").Replace ("} -> {", "} -> " + delay + "{") + (i < actions.Count - 1 ? "," : ""));
            }
            panel.AddText ("};");
        }

        /// <summary>
        /// Writes the variables, the channels (server view) and the initial configuration as
        /// loadTXT_Server / loadTXT_Agent read them. The server view lists the agent types first
        /// ("agent: A, B;"); actual parameters go with the servers in the server view and with the
        /// agents in the agent view.
        /// </summary>
        public void varIMDS (ViewText panel)
        {
            // The agent type names are joined with commas and written as an "agent:" line only in
            // the server view.
            string strg = "";
            foreach (Model_S.AgentType t in model_S.agentTypes)
                strg += (strg == "" ? "" : ", ") + t.name;
            if (!agentView) panel.AddText ("agent:\t" + strg + ";");
            strg = "";
            foreach (Model_S.ServerVar v in model_S.serverVars)
                strg += (strg == "" ? "" : ", ") + nameInd (v.name, v.count) + ":" + v.serverType;
            panel.AddText ("servers\t" + strg + ";");
            strg = "";
            foreach (Model_S.AgentVar v in model_S.agentVars)
                strg += (strg == "" ? "" : ", ") + nameInd (v.name, v.count) + ":" + v.agentType;
            panel.AddText ("agents\t" + strg + ";");
            strg = "";
            // A null channelBounds list is treated as empty. The channels line is written only in
            // the server view and only when the list is not null, so an empty list gives "channels
            // {};".
            foreach (Model_S.ChanBounds c in model_S.channelBounds ?? new System.Collections.Generic.List<Model_S.ChanBounds> ())
                strg += (strg == "" ? "" : ", ") + chanIMDS (c.serverFrom, c.exceptFrom, c.servFromInst, c.moduloFrom)
                    + (c.serverTo == "" ? "" : "-> " + chanIMDS (c.serverTo, c.exceptTo, c.servToInst, c.moduloTo))
                    + intervalIMDS (c.lowerTimeBound, c.lowerTimeBoundEQ, c.upperTimeBound, c.upperTimeBoundEQ);
            if (!agentView && model_S.channelBounds != null) panel.AddText ("channels {" + strg + "};");
            System.Collections.Generic.List<string> init = new System.Collections.Generic.List<string> ();
            // Every server instance becomes an init entry. In the server view its actual
            // parameters follow in parentheses, for example "srv[2](x, a[1]).idle". In the agent
            // view no parentheses are written and it reads "srv[2].idle".
            foreach (Model_S.ServerVar v in model_S.serverVars)
                foreach (Model_S.ServerInstance s in v.servInstances)
                {
                    strg = "";
                    if (!agentView)
                    {
                        foreach (Model_S.UsedServer u in s.usedServers)
                            strg += (strg == "" ? "" : ", ") + nameInd (u.formalActualParam, u.count);
                        foreach (Model_S.UsedAgent u in s.usedAgents)
                            strg += (strg == "" ? "" : ", ") + nameInd (u.formalActualParam, u.count);
                        // The parentheses are added even when there are no parameters, giving
                        // "srv[2]().idle".
                        strg = "(" + strg + ")";
                    }
                    init.Add (nameInd (v.name, s.servInd) + strg + "." + s.iniState);
                }
            // Agent instances follow the servers, in the form name[ind], then the parameters in
            // parentheses in the agent view only, then ".server.service".
            foreach (Model_S.AgentVar v in model_S.agentVars)
                foreach (Model_S.AgentInstance a in v.agInstances)
                {
                    strg = "";
                    if (agentView)
                    {
                        foreach (Model_S.UsedServer u in a.usedServers)
                            strg += (strg == "" ? "" : ", ") + nameInd (u.formalActualParam, u.count);
                        strg = "(" + strg + ")";
                    }
                    // iniServer is written as it is stored, so any index it carries stays inside
                    // that string.
                    init.Add (nameInd (v.name, a.agInd) + strg + "." + a.iniServer + "." + a.iniService);
                }
            panel.AddText ("init -> {");
            // Entries are separated by a trailing comma on every line except the last.
            for (int i = 0; i < init.Count; i++)
                panel.AddText ("  " + init[i] + (i < init.Count - 1 ? "," : ""));
            panel.AddText ("}");
        }

        /// <summary>
        /// A name with its count or index in brackets, or the bare name when that is 0.
        /// </summary>
        private static string nameInd (string name, int ind)
        {
            // Any ind of 0 or below gives the bare name. For example, ("x", 3) gives "x[3]" and
            // ("x", 0) gives "x".
            return ind > 0 ? name + "[" + ind + "]" : name;
        }

        /// <summary>An instance selector "[-]n[%m]": n, the instances but n when except, n modulo m.</summary>
        private static string instIMDS (bool except, int inst, int modulo)
        {
            // except true, inst 1, modulo 2 gives "-1%2". A modulo of 0 or below is left out,
            // giving "1".
            return (except ? "-" : "") + inst + (modulo > 0 ? "%" + modulo : "");
        }

        /// <summary>
        /// A time interval as the parser reads it: "(t)" for a single point with both ends
        /// inclusive, else "<" / ">" for an inclusive end and "(" / ")" for an exclusive one.
        /// </summary>
        private static string intervalIMDS (int lower, bool lowerEQ, int upper, bool upperEQ)
        {
            // 3..3 with both ends inclusive gives "(3)". 1..4 with only the lower end inclusive
            // gives "<1,4)". 3..3 with just one end inclusive keeps the pair form "<3,3)".
            return lower == upper && lowerEQ && upperEQ ? "(" + lower + ")" : (lowerEQ ? "<" : "(") + lower + "," + upper + (upperEQ ? ">" : ")");
        }

        /// <summary>A channel end "s " or "s[-n%m] " as ReadChannels reads it; "" for no server.</summary>
        private static string chanIMDS (string name, bool except, int inst, int modulo)
        {
            // "t" with no selector gives "t ". Instance 2 with modulo 3 gives "t[2%3] ". The
            // trailing space separates this end from the "->" or the interval that follows.
            return name == "" ? "" : name + (inst > 0 || except || modulo > 0 ? "[" + instIMDS (except, inst, modulo) + "]" : "") + " ";
        }
    }
}
