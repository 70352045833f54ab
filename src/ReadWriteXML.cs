/*
 * Opens a text model file in agent view, either through a file dialog or from the stored path. It
 * also skips tokens up to a closing bracket or parenthesis while parsing, and writes or reads a
 * trail of configurations as XML. savePathAsXML and loadPathFromXML share one element layout: a
 * trail root holding feature, server_vars, agent_vars, optional server_list and agent_list, and
 * configurations with states, messages and actions. Both number global actions by list position,
 * so action tags in a file match positions on both sides, and both take a reverse flag that flips
 * configuration order. The skip helpers depend on getSymbol advancing symbol and report failures
 * through rdOk and DispError.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;
using System.Xml;

                                                                    /*Reading and writing a XML file*/
namespace DedAn
{

   static partial class ReadWrite
   {
      // open TXT-type model file
	  public static void openTXT_Agent(ref Model_S model_S, ref bool agentView)
	  {
         // Lets the user pick a text model file and loads it as a fresh agent-view model; on
         // cancel or a missing file both ref parameters keep their old values.
         OpenFileDialog dialog1 = new OpenFileDialog();

         dialog1.AutoUpgradeEnabled = true;
         dialog1.CheckFileExists = true;
         dialog1.CheckPathExists = true;
         dialog1.DereferenceLinks = true;
         dialog1.Filter = "Text files (*.txt)|*.txt|All (*.*)|*.*";
         dialog1.FilterIndex = 1;
         // Starts browsing in the folder of the currently loaded model file.
         dialog1.InitialDirectory = Path.GetDirectoryName(model_S.modelFile);
         dialog1.Multiselect = false;
         dialog1.Title = "Model file (agent view)";

         DialogResult dr = dialog1.ShowDialog();

         // Any result other than OK, such as Cancel, ends here with the current model untouched.
         if (dr != DialogResult.OK) return;
         string fname = dialog1.FileName;
         // A second existence check warns with the path as the caption and returns before anything
         // is replaced.
         if (!File.Exists(fname))
         {
            MessageBox.Show("No such file !", fname, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            return;
         }

         // A new Model_S replaces the caller's object through the ref parameter, so nothing from
         // the previous model carries over; the path and serverView false are set before
         // loadTXT_Agent so it receives them in the new model.
         model_S = new Model_S();
         model_S.modelFile = fname;
         model_S.serverView = false;
         // The caller's view flag is switched to agent view together with the new model.
         agentView = true;
         loadTXT_Agent(ref model_S);
	  } // open TXT-type model file


      // re-open TXT-type model file in agent view
      public static void reloadTXT_Agent(ref Model_S model_S, ref bool agentView)
      {
         // Reloads from the path stored in the current model with no dialog; if that file is gone,
         // a warning is shown and both the model and the flag stay as they were.
         string fname = model_S.modelFile;
         if (!File.Exists(fname))
         {
            MessageBox.Show("No such file !", fname, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            return;
         }

         // Same reset as in openTXT_Agent: a fresh model carrying only the path and serverView
         // false goes to loadTXT_Agent.
         model_S = new Model_S();
         model_S.modelFile = fname;
         model_S.serverView = false;
         agentView = true;
         loadTXT_Agent(ref model_S);
      } // re-open TXT-type model file in agent view

      // Omit symbols till next ] or } symbol
      public static void OmitToBracket(Model_S model_S, int open) // open - counter of opened [ or {: need in expressions
      {
         // Reads tokens until a closing bracket leaves open at zero or below, then reads one more.
         // With open 0 on "a ]" the ] makes open -1 and ends the loop; with open 1 on "[ b ] ]"
         // open goes 2, then 1 at the first ], then 0 at the second, where the loop ends.
         do
         {
            getSymbol(model_S);
            // A scanner error clears rdOk, reports error 21 and returns with symbol still on the
            // error token.
            if (symbol.kind == SymbolType.STerror)
            {
               rdOk = false;
               DispError(21);
               return;
            }
            if (symbol.kind == SymbolType.STbrackOpen) open++;
            else if (symbol.kind == SymbolType.STbrackClose) open--;
         } while (symbol.kind != SymbolType.STbrackClose || open > 0);
         // Steps past the closing bracket so the caller continues at the next token.
         getSymbol(model_S);
      } // Omit symbols till next ] or } symbol

      // Omit symbols till next ")" symbol
      public static void OmitToPar(Model_S model_S, int open) // open - counter of opened (: need in expressions
      {
         // botoms counts every closing parenthesis seen, so the loop needs at least two of them
         // besides open dropping to zero or below. With open 0 on "( a ) b )": ( gives open 1; the
         // first ) gives open 0 and botoms 1, so reading goes on; the second ) gives open -1 and
         // botoms 2, and the loop ends.
         int botoms = 0;
         do
         {
            getSymbol(model_S);
            // Same error path as in OmitToBracket: rdOk false, error 21, return.
            if (symbol.kind == SymbolType.STerror)
            {
               rdOk = false;
               DispError(21);
               return;
            }
            if (symbol.kind == SymbolType.STparOpen) open++;
            else if (symbol.kind == SymbolType.STparClose)
            {
               open--;
               botoms++;
            }
         } while ((symbol.kind != SymbolType.STparClose || open > 0) || botoms < 2);
         // Moves past the final ) before returning.
         getSymbol(model_S);
      } // Omit symbols till next ) symbol

      // Save a path in XML-format
      public static void savePathAsXML(Model_S model_S, Kripke verifier, List<string> servList, List<string> agList, List<Kripke.Configuration> conf_list, string feature, bool reverse, string fname)
      {
         // The whole document is built in memory and written only by the last call, so nothing
         // reaches the file if building throws.
         XmlDocument doc = new XmlDocument();

         XmlNode trailNode = doc.CreateElement("trail");
         doc.AppendChild(trailNode);

         XmlNode featureNode = doc.CreateElement("feature");
         featureNode.InnerText = feature;
         trailNode.AppendChild(featureNode);

         XmlNode serverVarsNode = doc.CreateElement("server_vars");
         trailNode.AppendChild(serverVarsNode);

         // One server_var per verifier server; server_tag is the list index, which loadPathFromXML
         // uses to look the server up again and compare names.
         for (int k = 0; k < verifier.servers.Count; k++)
         {
            XmlNode serverVarNode = doc.CreateElement("server_var");
            serverVarsNode.AppendChild(serverVarNode);

            XmlNode serv_tagNode = doc.CreateElement("server_tag");
            serv_tagNode.InnerText = k.ToString();
            serverVarNode.AppendChild(serv_tagNode);

            XmlNode serv_nameNode = doc.CreateElement("server_var_name");
            serv_nameNode.InnerText = verifier.servers[k].name;
            serverVarNode.AppendChild(serv_nameNode);

            XmlNode serv_stateNode = doc.CreateElement("server_var_state");
            serv_stateNode.InnerText = verifier.servers[k].servInst.iniState;
            serverVarNode.AppendChild(serv_stateNode);
         }

         XmlNode agentVarsNode = doc.CreateElement("agent_vars");
         trailNode.AppendChild(agentVarsNode);

         // Agents follow the same pattern and add each agent's initial server and initial service.
         for (int k = 0; k < verifier.agents.Count; k++)
         {
            XmlNode agentVarNode = doc.CreateElement("agent_var");
            agentVarsNode.AppendChild(agentVarNode);

            XmlNode agent_tagNode = doc.CreateElement("agent_tag");
            agent_tagNode.InnerText = k.ToString();
            agentVarNode.AppendChild(agent_tagNode);

            XmlNode agent_nameNode = doc.CreateElement("agent_var_name");
            agent_nameNode.InnerText = verifier.agents[k].name;
            agentVarNode.AppendChild(agent_nameNode);

            XmlNode agent_iniServerNode = doc.CreateElement("agent_ini_server");
            agent_iniServerNode.InnerText = verifier.agents[k].agInst.iniServer;
            agentVarNode.AppendChild(agent_iniServerNode);

            XmlNode agent_iniServiceNode = doc.CreateElement("agent_ini_service");
            agent_iniServiceNode.InnerText = verifier.agents[k].agInst.iniService;
            agentVarNode.AppendChild(agent_iniServiceNode);
         }

         // The instance lists are optional: a null list writes no element, and loadPathFromXML
         // builds a list only when that element is present.
         if (servList != null)
         {
            XmlNode serv_listNode = doc.CreateElement("server_list");
            trailNode.AppendChild(serv_listNode);

            for (int k = 0; k < servList.Count; k++)
            {
               string instName = servList[k];

               XmlNode serverInlistNode = doc.CreateElement("server_in_list");
               serv_listNode.AppendChild(serverInlistNode);

               XmlNode serv_tagNode1 = doc.CreateElement("server_list_tag");
               serv_tagNode1.InnerText = k.ToString();
               serverInlistNode.AppendChild(serv_tagNode1);

               XmlNode serv_nameNode1 = doc.CreateElement("server_list_name");
               serv_nameNode1.InnerText = instName;
               serverInlistNode.AppendChild(serv_nameNode1);
            }
         }

         if (agList != null)
         {
            XmlNode agent_listNode = doc.CreateElement("agent_list");
            trailNode.AppendChild(agent_listNode);

            for (int k = 0; k < agList.Count; k++)
            {
               string instName = agList[k];

               XmlNode agentInListNode = doc.CreateElement("agent_in_list");
               agent_listNode.AppendChild(agentInListNode);

               XmlNode agent_tagNode1 = doc.CreateElement("agent_list_tag");
               agent_tagNode1.InnerText = k.ToString();
               agentInListNode.AppendChild(agent_tagNode1);

               XmlNode agent_nameNode1 = doc.CreateElement("agent_list_name");
               agent_nameNode1.InnerText = instName;
               agentInListNode.AppendChild(agent_nameNode1);
            }
         }

         XmlNode confListNode = doc.CreateElement("configurations");
         trailNode.AppendChild(confListNode);
         // When there is more than one global action and the second one's number is 0, every
         // action gets its list position as number, so 0,0,0 becomes 0,1,2 and the action_tag
         // values below equal positions in globalActions.
         if (model_S.globalActions.Count > 1 && model_S.globalActions[1].actionNr == 0)
         {
            for (int m = 0; m < model_S.globalActions.Count; m++) model_S.globalActions[m].actionNr = m;
         }

         // p is the first index, q the step and r the index one past the end. With 3
         // configurations, forward visits 0,1,2 and stops at 3; reverse visits 2,1,0 and stops at
         // -1. An empty list gives p equal to r either way, so no configuration is written.
         int p, q, r;
         if (reverse)
         {
            p = conf_list.Count - 1;
            q = -1;
            r = -1;
         }
         else
         {
            p = 0;
            q = 1;
            r = conf_list.Count;
         }
         for (int k = p; k != r; k += q)
         {
            Kripke.Configuration conf = conf_list[k];

            XmlNode confNode = doc.CreateElement("configuration");
            confListNode.AppendChild(confNode);

            XmlNode confNr = doc.CreateElement("conf_nr");
            confNr.InnerText = conf.nrConf.ToString();
            confNode.AppendChild(confNr);

            XmlNode statesNode = doc.CreateElement("states");
            confNode.AppendChild(statesNode);

            // Each state slot is written with its index as server_tag so the loader can put it
            // back into the same slot.
            for (int m = 0; m < conf.states.Length; m++)
            {
               XmlNode stateNode = doc.CreateElement("state");
               statesNode.AppendChild(stateNode);

               XmlNode server_tagNode = doc.CreateElement("server_tag");
               server_tagNode.InnerText = m.ToString();
               stateNode.AppendChild(server_tagNode);

               XmlNode serverNode = doc.CreateElement("server");
               serverNode.InnerText = conf.states[m].serv.name;
               stateNode.AppendChild(serverNode);

               XmlNode valueNode = doc.CreateElement("value");
               valueNode.InnerText = conf.states[m].state;
               stateNode.AppendChild(valueNode);

               // time_to_end is written only for a positive time and active only for a true flag;
               // the loader takes a missing active element as false.
               if (conf.states[m].toEnd > 0.0)
               {
                  XmlNode toendNode = doc.CreateElement("time_to_end");
                  toendNode.InnerText = conf.states[m].toEnd.ToString();
                  stateNode.AppendChild(toendNode);
               }
               if (conf.servAct[m])
               {
                  XmlNode activeNode = doc.CreateElement("active");
                  activeNode.InnerText = conf.servAct[m].ToString();
                  stateNode.AppendChild(activeNode);
               }
            }

            XmlNode messagesNode = doc.CreateElement("messages");
            confNode.AppendChild(messagesNode);

            // Slots with an empty message string are skipped, so agent_tag, which is the slot
            // index, can have gaps; with messages only in slots 0 and 2 the tags are 0 and 2.
            for (int m = 0; m < conf.messages.Length; m++)
               if (conf.messages[m].mess != "")
               {
                  XmlNode messageNode = doc.CreateElement("message");
                  messagesNode.AppendChild(messageNode);

                  XmlNode agent_tagNode = doc.CreateElement("agent_tag");
                  agent_tagNode.InnerText = m.ToString();
                  messageNode.AppendChild(agent_tagNode);

                  XmlNode agentNode = doc.CreateElement("agent");
                  agentNode.InnerText = conf.messages[m].ag.name;
                  messageNode.AppendChild(agentNode);

                  XmlNode serv_tagNode1 = doc.CreateElement("server_tag");
                  // This server_tag is the server's ind field, not a loop index; the loader uses
                  // it to index verifier.servers.
                  serv_tagNode1.InnerText = conf.messages[m].serv.ind.ToString();
                  messageNode.AppendChild(serv_tagNode1);

                  XmlNode serverNode = doc.CreateElement("server");
                  serverNode.InnerText = conf.messages[m].serv.name;
                  messageNode.AppendChild(serverNode);

                  XmlNode serviceNode = doc.CreateElement("service");
                  serviceNode.InnerText = conf.messages[m].mess;
                  messageNode.AppendChild(serviceNode);

                  if (conf.messages[m].toEnd > 0.0)
                  {
                     XmlNode toendNode = doc.CreateElement("time_to_end");
                     toendNode.InnerText = conf.messages[m].toEnd.ToString();
                     messageNode.AppendChild(toendNode);
                  }

                  if (conf.agAct[m])
                  {
                     XmlNode activeNode = doc.CreateElement("active");
                     activeNode.InnerText = conf.agAct[m].ToString();
                     messageNode.AppendChild(activeNode);
                  }
                  if (conf.agTerm[m])
                  {
                     XmlNode terminatedNode = doc.CreateElement("terminated");
                     terminatedNode.InnerText = conf.agTerm[m].ToString();
                     messageNode.AppendChild(terminatedNode);
                  }
               }

            XmlNode actionsNode = doc.CreateElement("actions");
            confNode.AppendChild(actionsNode);

            for (int m = 0; m < conf.actions.Count; m++)
            {
               XmlNode actionNode = doc.CreateElement("action");
               actionsNode.AppendChild(actionNode);

               XmlNode action_tagNode = doc.CreateElement("action_tag");
               // An action with no reference to a global action gets the text "unknown number" in
               // place of a tag.
               if (conf.actions[m].action == null)
                  action_tagNode.InnerText = "unknown number";
               else
                  action_tagNode.InnerText = conf.actions[m].action.actionNr.ToString();
               actionNode.AppendChild(action_tagNode);

               XmlNode agent_tagNode = doc.CreateElement("agent_tag");
               agent_tagNode.InnerText = conf.actions[m].agInd.ToString();
               actionNode.AppendChild(agent_tagNode);

               XmlNode serv_tagNode1 = doc.CreateElement("server_tag");
               serv_tagNode1.InnerText = conf.actions[m].servInd.ToString();
               actionNode.AppendChild(serv_tagNode1);

               XmlNode stateNode = doc.CreateElement("state");
               stateNode.InnerText = conf.actions[m].state;
               actionNode.AppendChild(stateNode);

               XmlNode serviceNode = doc.CreateElement("service");
               serviceNode.InnerText = conf.actions[m].service;
               actionNode.AppendChild(serviceNode);

               XmlNode serv_tagNode2 = doc.CreateElement("next_server_tag");
               serv_tagNode2.InnerText = conf.actions[m].newServInd.ToString();
               actionNode.AppendChild(serv_tagNode2);
            }

            // chosen_action_tag is written only for chAct of 0 or more, and time_shift only for a
            // positive shift.
            if (conf.chAct >= 0)
            {
               XmlNode chActNode = doc.CreateElement("chosen_action_tag");
               chActNode.InnerText = conf.chAct.ToString();
               confNode.AppendChild(chActNode);
            }
            if (conf.wasShift > 0.0)
            {
               XmlNode shiftNode = doc.CreateElement("time_shift");
               shiftNode.InnerText = conf.wasShift.ToString();
               confNode.AppendChild(shiftNode);
            }
         }
         // Save writes to fname, replacing any file already there.
         doc.Save(fname);
      } // Save a path in XML-format

      // Load a path from XML-format
      public static void loadPathFromXML(Model_S model_S, Kripke verifier, ref List<string> servList, ref List<string> agList,
                                          ref List<Kripke.Configuration> conf_list, ref string feature, bool reverse, string fname)
      {
         // Checks the file against the current verifier and lists, then rebuilds conf_list from
         // it. A mismatch found during the checks ends the method with conf_list as passed in,
         // though feature may already have been set.
         XmlDocument doc = new XmlDocument();
         doc.Load(fname);

         // The header check runs only when the model has server variables; each server_var must
         // carry a tag inside verifier.servers and the same full name as the server at that index.
         if (model_S != null && model_S.serverVars != null && model_S.serverVars.Count > 0)
         {

            XmlNode serverVarsNode = doc.SelectSingleNode("/trail/server_vars"); // Node naming from savePathAsXML

            XmlNode featureNode = doc.SelectSingleNode("/trail/feature"); // Node naming from savePathAsXML
            if (featureNode == null)
               feature = "Unknown";
            else feature = featureNode.InnerText;

            XmlNodeList servVarNodes = serverVarsNode.SelectNodes("server_var");

            foreach (XmlNode servVarNode in servVarNodes)
            {
               int i = Convert.ToInt32(servVarNode.SelectSingleNode("server_tag").InnerText);

               string vName = servVarNode.SelectSingleNode("server_var_name").InnerText;
               string vName1 = vName;
               int instInd = -1;
               // A name like "srv[3]" splits into "srv" and "3]", and dropping the last character
               // gives instance index 3; the comparison below still uses the full name, brackets
               // included.
               string[] vectorTest = vName.Split('[');
               if (vectorTest.Length > 1) // vector var
               {
                  vName1 = vectorTest[0];
                  instInd = Convert.ToInt32(vectorTest[1].Substring(0, vectorTest[1].Length - 1));
               }

               string iState = servVarNode.SelectSingleNode("server_var_state").InnerText;

               // A tag past the end of verifier.servers, or a name differing from the one at that
               // index, stops the load.
               if (i > verifier.servers.Count - 1) return;
               if (vName != verifier.servers[i].name) return;
            }
         }

         // Agent variables get the same check against verifier.agents.
         if (model_S != null && model_S.agentVars != null && model_S.agentVars.Count > 0)
         {
            XmlNode agentVarsNode = doc.SelectSingleNode("/trail/agent_vars"); // Node naming from savePathAsXML

            XmlNodeList agentVarNodes = agentVarsNode.SelectNodes("agent_var");
            foreach (XmlNode agentVarNode in agentVarNodes)
            {
               int i = Convert.ToInt32(agentVarNode.SelectSingleNode("agent_tag").InnerText);
               string vName = agentVarNode.SelectSingleNode("agent_var_name").InnerText;
               string vName1 = vName;
               int instInd = -1;
               string[] vectorTest = vName.Split('[');
               if (vectorTest.Length > 1) // vector var
               {
                  vName1 = vectorTest[0];
                  instInd = Convert.ToInt32(vectorTest[1].Substring(0, vectorTest[1].Length - 1));
               }

               string iServ = agentVarNode.SelectSingleNode("agent_ini_server").InnerText;
               string iSrvice = agentVarNode.SelectSingleNode("agent_ini_service").InnerText;

               if (i > verifier.agents.Count - 1) return;
               if (vName != verifier.agents[i].name) return;
            }
         }

         // A list passed in is only checked: each tag must fit inside it. A null list is built
         // fresh from the file in file order when the file has one, and stays null otherwise.
         if (servList != null)
         {
            XmlNode servListNode = doc.SelectSingleNode("/trail/server_list");

            if (servListNode != null)
            {
               XmlNodeList serverInListNodes1 = servListNode.SelectNodes("server_in_list");
               foreach (XmlNode serverInListNode in serverInListNodes1)
               {
                  int i = Convert.ToInt32(serverInListNode.SelectSingleNode("server_list_tag").InnerText);
                  string instName = serverInListNode.SelectSingleNode("server_list_name").InnerText;
                  if (i > servList.Count - 1) return;
               }
            }
         }
         else
         {
            XmlNode servListNode = doc.SelectSingleNode("/trail/server_list");

            if (servListNode != null)
            {
               servList = new List<string>();
               XmlNodeList serverInListNodes1 = servListNode.SelectNodes("server_in_list");
               foreach (XmlNode serverInListNode in serverInListNodes1)
               {
                  int i = Convert.ToInt32(serverInListNode.SelectSingleNode("server_list_tag").InnerText);
                  string instName = serverInListNode.SelectSingleNode("server_list_name").InnerText;
                  servList.Add(instName);
               }
            }
         }

         // A given agent list is checked both by index and by name; a null one is built from the
         // file.
         if (agList != null)
         {
            XmlNode agentListNode = doc.SelectSingleNode("/trail/agent_list");

            if (agentListNode != null)
            {
               XmlNodeList agentInListNodes1 = agentListNode.SelectNodes("agent_in_list");
               foreach (XmlNode agentInListNode in agentInListNodes1)
               {
                  int i = Convert.ToInt32(agentInListNode.SelectSingleNode("agent_list_tag").InnerText);
                  string instName = agentInListNode.SelectSingleNode("agent_list_name").InnerText;

                  if (i > agList.Count - 1) return;
                  if (instName != agList[i]) return;
               }
            }
         }
         else
         {
            XmlNode agentListNode = doc.SelectSingleNode("/trail/agent_list");

            if (agentListNode != null)
            {
               agList = new List<string>();
               XmlNodeList agentInListNodes1 = agentListNode.SelectNodes("agent_in_list");
               foreach (XmlNode agentInListNode in agentInListNodes1)
               {
                  int i = Convert.ToInt32(agentInListNode.SelectSingleNode("agent_list_tag").InnerText);
                  string instName = agentInListNode.SelectSingleNode("agent_list_name").InnerText;

                  agList.Add(instName);
               }
            }
         }

         // From here conf_list is replaced by a new list; N and M size each configuration's state
         // and message arrays.
         conf_list = new List<Kripke.Configuration>();

         int N = verifier.servers.Count;
         int M = verifier.agents.Count;

         XmlNode confListsNode = doc.SelectSingleNode("/trail/configurations");  // Node naming from savePathAsXML

         XmlNodeList confNodes = confListsNode.SelectNodes("configuration");

         foreach (XmlNode confNode in confNodes)
         {
            Kripke.Configuration conf;
            conf = new Kripke.Configuration(N, M);
            conf.nrConf = Convert.ToInt32(confNode.SelectSingleNode("conf_nr").InnerText);

            XmlNode statesNode = confNode.SelectSingleNode("states");
            XmlNodeList stateNodes = statesNode.SelectNodes("state");

            // Each state goes back to its server_tag slot and is linked to the verifier's server
            // at that index, not looked up by the stored name.
            foreach (XmlNode stateNode in stateNodes)
            {
               int i = Convert.ToInt32(stateNode.SelectSingleNode("server_tag").InnerText);
               string serverName = stateNode.SelectSingleNode("server").InnerText;
               string value = stateNode.SelectSingleNode("value").InnerText;
               bool active;
               XmlNode ServerNodes = stateNode.SelectSingleNode("active");
               active = ServerNodes != null;

               conf.states[i].serv = verifier.servers[i];
               conf.states[i].state = value;
               // Saved time_to_end values are not read back; remaining time is reset to 0.0, and
               // active follows only from whether the element exists.
               conf.states[i].toEnd = 0.0;
               conf.servAct[i] = active;
            }

            XmlNode messagesNode = confNode.SelectSingleNode("messages");
            XmlNodeList messageNodes = messagesNode.SelectNodes("message");

            // Messages return to their agent_tag slots, linked to the verifier's agent at that
            // slot and the server at server_tag; slots with no message element keep what the
            // Configuration constructor gave them.
            foreach (XmlNode messageNode in messageNodes)
            {
               int i = Convert.ToInt32(messageNode.SelectSingleNode("agent_tag").InnerText);
               string agentName = messageNode.SelectSingleNode("agent").InnerText;
               int j = Convert.ToInt32(messageNode.SelectSingleNode("server_tag").InnerText);
               string serverName = messageNode.SelectSingleNode("server").InnerText;
               string message = messageNode.SelectSingleNode("service").InnerText;
               bool active;
               XmlNode agentNodes = messageNode.SelectSingleNode("active");
               active = agentNodes != null;
               bool terminated;
               XmlNode terminatedNodes = messageNode.SelectSingleNode("terminated");
               terminated = terminatedNodes != null;

               conf.messages[i].ag = verifier.agents[i];
               conf.messages[i].serv = verifier.servers[j];
               conf.messages[i].mess = message;
               conf.messages[i].toEnd = 0.0;
               conf.agAct[i] = active;
               conf.agTerm[i] = terminated;
            }

            // When the first global action's number is 0, every action gets its list position as
            // number, the same numbering savePathAsXML applies before writing tags.
            if (model_S.globalActions != null && model_S.globalActions.Count > 0)
            {
               if (model_S.globalActions[0].actionNr == 0)
               {
                  for (int m = 0; m < model_S.globalActions.Count; m++) model_S.globalActions[m].actionNr = m;
               }
            }

            XmlNode actionsNode = confNode.SelectSingleNode("actions");
            XmlNodeList actList = actionsNode.SelectNodes("action");

            foreach (XmlNode actNode in actList)
            {
               Kripke.Configuration.ConfAction conf_action = new Kripke.Configuration.ConfAction();

               // The "unknown number" written for actions with no action reference is not a
               // number and leaves i at 0.
               int i;
               int.TryParse(actNode.SelectSingleNode("action_tag").InnerText, out i);
               int j = Convert.ToInt32(actNode.SelectSingleNode("agent_tag").InnerText);
               int k = Convert.ToInt32(actNode.SelectSingleNode("server_tag").InnerText);
               string state = actNode.SelectSingleNode("state").InnerText;
               string service = actNode.SelectSingleNode("service").InnerText;
               int l = Convert.ToInt32(actNode.SelectSingleNode("next_server_tag").InnerText);

               // The ConfAction is filled from the agent, server and next-server tags plus the
               // state and service text.
               conf_action.agInd = j;
               conf_action.servInd = k;
               conf_action.newServInd = l;
               conf_action.state = state;
               conf_action.service = service;
               conf.actions.Add(conf_action);
            }
            // Forward loading appends in file order; reverse inserts each at the front, which
            // undoes a reverse save: A,B,C saved reversed is written C,B,A and read back reversed
            // as A,B,C.
            if (!reverse) conf_list.Add(conf);
            else
               conf_list.Insert(0, conf);
         }
      } // Load a path from XML-format
   } // ReadWrite
} // DedAn
