/*
 * Builds text and XML forms of the shared model_S for the system editor, and the Uppaal channel
 * templates that carry timed messages between servers. The menu handlers generate code through
 * promelaText, SMVtext, the IMDS writers or an XmlDocument. They either show the result in a
 * ViewText window or save it to a file picked in a save dialog, and saving the Promela or XML form
 * also updates fields of model_S. The channel methods build on each other. CreateChannel or
 * CreateDefaultCopyChannel lays out a template, then AddToChannel adds one waiting location per
 * sender instance through AddInstToChannel. channelBoundsList records each channel once, keyed by
 * target and source server and instance. CheckTimeBounds separately turns a state's time bounds
 * into a clock guard string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DecisionDiagrams;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DedAn
{
    /// <summary>
    /// Form for viewing and editing an IMDS system
    /// </summary>
    public partial class SysEdit : Form
    {
        /// <summary>
        /// Saves the model as an XML file; writeXML(false) asks for the file name first and returns
        /// without writing if the dialog is cancelled.
        /// </summary>
        private void writeXMLtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            writeXML(false);
        }

        /// <summary>
        /// Write the Promela model of the whole system
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void writePMLtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // In the agent view the handler reports a message and returns before any dialog opens,
            // so nothing is written and model_S is unchanged.
            if (agentView)
            {
                MessageBox.Show("Not implemeted yet", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.AutoUpgradeEnabled = true;
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.CheckPathExists = true;
            saveFileDialog1.DefaultExt = ".pml";
            // The proposed name keeps the base name of the current model file and swaps its
            // extension, e.g. a model file abc.txt proposes abc.pml.
            saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(model_S.modelFile) + ".pml";
            saveFileDialog1.Filter = "Text files (*.pml)|*.pml|All (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.Title = "Model definition file (Promela)";
            saveFileDialog1.RestoreDirectory = true;
            DialogResult dialogResult;
            dialogResult = saveFileDialog1.ShowDialog();
            // Cancelling the dialog returns here, before model_S or any file is touched.
            if (dialogResult != DialogResult.OK) return;
            string fileName = saveFileDialog1.FileName;
            // From here on, modelFile names the Promela file, so later save dialogs (saveFileName,
            // this handler) propose its base name.
            model_S.modelFile = fileName;     // Replace existing filename
            ViewText viewText = new ViewText();
            viewText.ClearText();
            // The file content is first assembled in the viewer's text box: the mtype section,
            // then the code for each type in list order, then the variable section. It is copied
            // to disk only afterwards.
            promelaText.mtypePromela(model_S, agentView, viewText);
            if (!agentView)
            {
                // Types are written in the order of model_S.serverTypes, one call per type, with
                // the same extra arguments (false, 0) used by every server-type Promela call in
                // this file.
                for (int i = 0; i < model_S.serverTypes.Count; i++) promelaText.serverTypePromela(model_S, model_S.serverTypes[i].name, false, 0, viewText);
                promelaText.varPromela_Server(model_S, viewText);
                // Only the file name without its directory is stored as the server-view Promela
                // model.
                model_S.promelaModel_S = Path.GetFileName(fileName);
            }
            else
            {
                for (int i = 0; i < model_S.agentTypes.Count; i++) promelaText.agentTypePromela(model_S, model_S.agentTypes[i].name, viewText);
                promelaText.varPromela_Agent(model_S, viewText);
                model_S.promelaModel_T = Path.GetFileName(fileName);
            }
            // The writer replaces any existing file of that name.
            StreamWriter w = new StreamWriter(fileName);
            // The text is copied line by line; ReadLine splits on any newline form and WriteLine
            // writes the platform newline, so line endings in the file follow the platform.
            using (StringReader reader = new StringReader(viewText.codeTextBox.Text))
            {
                string textline = String.Empty;
                do
                {
                    textline = reader.ReadLine();
                    if (textline != null)
                    {
                        w.WriteLine(textline);
                    }
                } while (textline != null);
            }
            // Closing flushes the buffered text to the file.
            w.Close();
        }

        /// <summary>
        /// Handle viewButton.Click
        /// Shows a context menu upon clicking button for viewing stuff
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void viewButton_Click(object sender, EventArgs e)
        {
            // The menu opens 20 pixels right of the view button's left edge, and its vertical
            // position is taken from the save button's screen position.
            viewContextMenuStrip.Show(viewButton.PointToScreen(new Point(20, 20)).X, saveButton.PointToScreen(new Point(20, 20)).Y);

        }


        /// <summary>
        /// Shows the system as IMDS text specification
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void viewIMDStoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A fresh viewer collects the IMDS text; each helper below appends its part to it.
            ViewText viewText = new ViewText();
            viewText.ClearText();
            if (!agentView)
            {
                // The names come from servTypListView items, indexed up to the count of
                // model_S.serverTypes, so the list view must hold at least that many items in the
                // same order.
                for (int i = 0; i < model_S.serverTypes.Count; i++)
                    servTypeIMDS(servTypListView.Items[i].Text, viewText);
            }
            else
            {
                // In the agent view the server types are first written together by typesServIMDS,
                // then each agent type by its list-view name.
                typesServIMDS(viewText);
                for (int i = 0; i < model_S.agentTypes.Count; i++)
                    agTypeIMDS(agTypListView.Items[i].Text, viewText);
            }
            // The variable section closes the text in both views.
            varIMDS(viewText);
            viewText.Text = "Model " + model_S.modelName + " IMDS definition";
            // The viewer is modal, so the handler returns only when it is closed.
            viewText.ShowDialog();
        }

        /// <summary>
        /// Shows the model as a text
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void viewPMLtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Produces the same text, in the same order, as the Promela export but only shows it;
            // model_S and its file names stay unchanged.
            ViewText viewText = new ViewText();
            viewText.ClearText();
            promelaText.mtypePromela(model_S, agentView, viewText);
            if (!agentView)
            {
                for (int i = 0; i < model_S.serverTypes.Count; i++) promelaText.serverTypePromela(model_S, model_S.serverTypes[i].name, false, 0, viewText);
                promelaText.varPromela_Server(model_S, viewText);
            }
            else
            {
                for (int i = 0; i < model_S.agentTypes.Count; i++) promelaText.agentTypePromela(model_S, model_S.agentTypes[i].name, viewText);
                promelaText.varPromela_Agent(model_S, viewText);
            }
            viewText.ShowDialog();
        }

        /// <summary>
        /// Shows the IMDS syntax in a window
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void viewIMDSsyntaxToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The initial value is replaced below by the full path under the Resources folder.
            string filename = "syntax.txt";
            // The syntax file is looked up in a "Resources" folder next to the executable, not in
            // the current directory (under Mono the process's main module is mono itself).
            string exePath = AppDomain.CurrentDomain.BaseDirectory;
            string pathString = Path.Combine(exePath, "Resources");
            filename = Path.Combine(pathString, "syntax.txt");
            // When the file is missing, the message shows the path that was tried as its caption
            // and no viewer opens.
            if (!File.Exists(filename))
            {
                MessageBox.Show("No syntax file !", filename, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }
            ViewText viewText = new ViewText();
            viewText.ClearText();
            using (StreamReader sr = File.OpenText(filename))
            {
                // Each line of the file becomes one AddText call, so the viewer keeps the file's
                // line structure.
                while (!sr.EndOfStream)
                {
                    string s = sr.ReadLine();
                    viewText.AddText(s);
                }
                // The viewer is shown inside the using block, so the file stays open until the
                // dialog is closed.
                viewText.Text = "IMDS syntax";
                viewText.ShowDialog();
            }
        }
        /// <summary>
        /// Shows every action of the model with actual variables. globalActions is replaced by an
        /// empty list first, so earlier runs leave nothing behind, and the Conversion call for the
        /// current view fills it before viewActions lists it.
        /// </summary>
        private void viewActionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            model_S.globalActions = new List<Model_S.Action>();
            if (agentView)
                Conversion.allActionsAg(model_S);
            else
                Conversion.allActionsServ(model_S);
            viewActions();
        }
        /// <summary>
        /// Same as the full action view, except that the server view uses allPlainActionsServ
        /// instead of allActionsServ; the agent view takes the same path in both handlers.
        /// </summary>
        private void plainActionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            model_S.globalActions = new List<Model_S.Action>();
            if (agentView)
                Conversion.allActionsAg(model_S);
            else
                Conversion.allPlainActionsServ(model_S);
            viewActions();
        }

        /// <summary>
        /// Open XML in a view text
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void viewXMLtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the XML in a non-modal viewer instead of asking for a file; model_S.changed is
            // left as it is.
            writeXML(true);
        }

        /// <summary>
        /// Find a clock constraint from a state to a subsequent state
        /// </summary>
        /// <param name="servType">The server type</param>
        /// <param name="state">The state to be checked</param>
        /// <param name="stateNr">The state to check constraint to</param>
        /// <returns>A string for the guard on a transition from state state to state stateNr</returns>
        private string CheckTimeBounds(Model_S.ServerType servType, Model_S.State state, int stateNr)
        {
            // Four instance-indexed lists hold bounds that name one server instance, split by
            // target (stateNr 0 or the given stateNr) and by except (== or !=). all and allSpec
            // hold the bounds that name no instance (servInst < 0). A bound with stateNr 0 serves
            // as fallback for the requested successor.
            Model_S.TimeBound all = null;
            Model_S.TimeBound allSpec = null;  // Need to avoid being reset
            List<Model_S.TimeBound> allEqual = new List<Model_S.TimeBound>();
            List<Model_S.TimeBound> allUnequal = new List<Model_S.TimeBound>();
            List<Model_S.TimeBound> specEqual = new List<Model_S.TimeBound>();
            List<Model_S.TimeBound> specUnequal = new List<Model_S.TimeBound>();
            // maxInst is the highest instance number named by any instance bound; with -1 the
            // branch loop below runs zero times and only the default remains.
            int maxInst = -1;

            // Set up all-constraint (if any) and specific constraints (if any) up to stateNr
            foreach (Model_S.TimeBound tb in state.timeBounds)
            {
                // Several bounds for the same slot are not merged: the one met last in
                // state.timeBounds overwrites the earlier ones. This holds for the instance lists
                // too.
                if (tb.stateNr == 0 && tb.servInst < 0) all = tb;
                if (tb.stateNr == stateNr && tb.servInst < 0) allSpec = tb;

                if (tb.stateNr == 0 && tb.servInst >= 0 && !tb.except)
                {
                    while (allEqual.Count < tb.servInst + 1) allEqual.Add(null);
                    // The list is padded with nulls up to the instance number so it can be used as
                    // an index; e.g. servInst 3 grows an empty list to four entries, of which only
                    // index 3 is set.
                    allEqual[tb.servInst] = tb;
                    if (tb.servInst > maxInst) maxInst = tb.servInst;

                }
                if (tb.stateNr == 0 && tb.servInst >= 0 && tb.except)
                {
                    while (allUnequal.Count < tb.servInst + 1) allUnequal.Add(null);
                    allUnequal[tb.servInst] = tb;
                    if (tb.servInst > maxInst) maxInst = tb.servInst;

                }
                // A bound for the requested successor goes to its own list, so it can replace a
                // stateNr-0 bound of the same kind and instance when the branches are built.
                if (tb.stateNr == stateNr && tb.servInst >= 0 && !tb.except)
                {
                    while (specEqual.Count < tb.servInst + 1) specEqual.Add(null);
                    specEqual[tb.servInst] = tb;
                    if (tb.servInst > maxInst) maxInst = tb.servInst;

                }
                if (tb.stateNr == stateNr && tb.servInst >= 0 && tb.except)
                {
                    while (specUnequal.Count < tb.servInst + 1) specUnequal.Add(null);
                    specUnequal[tb.servInst] = tb;
                    if (tb.servInst > maxInst) maxInst = tb.servInst;

                }
            }

            // The guard is a chain of C-style conditional expressions ending in a default bound.
            // With a specific equal bound for instance 2 of 5, and a default of 10 with
            // upperTimeBoundEQ set, the result is "clk<=((myNum==2) ? 5 : 10)".
            // The default is allSpec, else all; with neither, "<" or "<=" follows the first
            // instance bound, and with no bound at all the location gets no invariant.
            Model_S.TimeBound def = allSpec ?? all;
            // strict only chooses between "<" and "<=". It is the default when there is one,
            // otherwise the first non-null instance bound, searched in the order specEqual,
            // allEqual, specUnequal, allUnequal.
            Model_S.TimeBound strict = def ?? specEqual.Find(t => t != null) ?? allEqual.Find(t => t != null)
                ?? specUnequal.Find(t => t != null) ?? allUnequal.Find(t => t != null);
            // Reached only when state.timeBounds holds no bound with stateNr 0 or the requested
            // stateNr.
            if (strict == null) return "";
            // One comparison operator covers the whole chain, so bounds that differ in
            // upperTimeBoundEQ still share the operator chosen from strict.
            string retString = "clk<";
            if (strict.upperTimeBoundEQ) retString += "=";
            retString += "(";
            // For each instance, an == branch comes before a != branch, and a bound for the
            // requested successor replaces the stateNr-0 bound of the same kind. Instances go in
            // ascending order, so at run time the first true condition picks the bound.
            for (int inst = 0; inst <= maxInst; inst++)
            {
                if (specEqual.Count >= inst + 1 && specEqual[inst] != null)
                {
                    retString += "(myNum";
                    // A positive modulo appends 37 plus the modulo to myNum, e.g. modulo 3 yields
                    // myNum40; with modulo 0 the plain myNum is compared.
                    if (specEqual[inst].modulo > 0) retString += (37 + specEqual[inst].modulo).ToString();
                    retString += "==";
                    // The compared number is servInst, which equals inst here because each bound
                    // was stored at its own instance index; e.g. instance 1 with bound 4 adds
                    // "(myNum==1) ? 4 : ".
                    retString += specEqual[inst].servInst.ToString() + ") ? " + specEqual[inst].upperTimeBound.ToString() + " : ";
                }
                else if (allEqual.Count >= inst + 1 && allEqual[inst] != null)
                {
                    retString += "(myNum";
                    if (allEqual[inst].modulo > 0) retString += (37 + allEqual[inst].modulo).ToString();
                    retString += "==";
                    retString += allEqual[inst].servInst.ToString() + ") ? " + allEqual[inst].upperTimeBound.ToString() + " : ";
                }
                // An unequal branch is tested after the equal branch of the same instance. For
                // instances other than its own it fires first unless an earlier branch already
                // matched.
                if (specUnequal.Count >= inst + 1 && specUnequal[inst] != null)
                {
                    retString += "(myNum";
                    if (specUnequal[inst].modulo > 0) retString += (37 + specUnequal[inst].modulo).ToString();
                    retString += "!=";
                    retString += specUnequal[inst].servInst.ToString() + ") ? " + specUnequal[inst].upperTimeBound.ToString() + " : ";
                }
                else if (allUnequal.Count >= inst + 1 && allUnequal[inst] != null)
                {
                    retString += "(myNum";
                    if (allUnequal[inst].modulo > 0) retString += (37 + allUnequal[inst].modulo).ToString();
                    retString += "!=";
                    retString += allUnequal[inst].servInst.ToString() + ") ? " + allUnequal[inst].upperTimeBound.ToString() + " : ";
                }
            }
            // The trailing default closes the parenthesis opened after "clk<". It uses the same
            // source, allSpec or all, as the "=" choice above; with neither, the instances that
            // no instance bound names are not bounded, and the branch takes 32767, the top of
            // Uppaal's default int range, which stands for "no bound".
            retString += (def != null ? def.upperTimeBound : 32767).ToString() + ")";
            return retString;
        }

        /// <summary>
        /// Create a new channel
        /// </summary>
        /// <param name="xmlDoc">The XML with the struture</param>
        /// <param name="chanNode">The XML node for the channel</param>
        /// <param name="name">The name of the channel</param>
        /// <param name="bounds">Time bounds, if any, for the channel</param>
        private void CreateChannel(ref XmlDocument xmlDoc, ref XmlNode chanNode, string name, Model_S.ChanBounds bounds)
        {
            // Make name
            XmlNode varNode = xmlDoc.CreateElement("name");
            // The name has the form searched by FindChannel: server, optional _instance, then
            // _Channel, as CreateDefaultCopyChannel builds it.
            varNode.InnerText = name;
            chanNode.AppendChild(varNode);

            // Add parameter
            XmlNode pNode = xmlDoc.CreateElement("parameter");
            // Each template this method builds starts with the same parameter list;
            // AddInstToChannel later appends one urgent channel reference per added sender
            // instance.
            pNode.InnerText = "bool iniMess, urgent chan &inChan, urgent chan &selfChan, urgent chan &outChan";
            chanNode.AppendChild(pNode);

            // Add declaration
            XmlNode decNode = xmlDoc.CreateElement("declaration");
            // The local clock c is read and reset only by the labels added for a bounded channel,
            // here or in AddInstToChannel.
            decNode.InnerText = "clock c;";
            chanNode.AppendChild(decNode);

            // Add location choice
            XmlNode choiceNode = xmlDoc.CreateElement("location");
            XmlAttribute attr = xmlDoc.CreateAttribute("id");
            attr.Value = "choice";
            choiceNode.Attributes.Append(attr);
            XmlNode locNameNode = xmlDoc.CreateElement("name");
            locNameNode.InnerText = "choice";
            choiceNode.AppendChild(locNameNode);
            // The empty urgent element marks choice as urgent, so no time passes there before one
            // of its two iniMess-guarded edges is taken.
            XmlNode uNode = xmlDoc.CreateElement("urgent");
            choiceNode.AppendChild(uNode);
            chanNode.AppendChild(choiceNode);

            // Add location idle
            XmlNode idleNode = xmlDoc.CreateElement("location");
            attr = xmlDoc.CreateAttribute("id");
            attr.Value = "idle";
            idleNode.Attributes.Append(attr);
            locNameNode = xmlDoc.CreateElement("name");
            locNameNode.InnerText = "idle";
            idleNode.AppendChild(locNameNode);
            chanNode.AppendChild(idleNode);

            // Add location wait
            if (bounds != null)
            {
                // The wait location exists only for a bounded channel. Its invariant keeps c from
                // passing the upper bound while waiting, e.g. upper 5 gives c<=5 with
                // upperTimeBoundEQ set and c<5 without.
                XmlNode waitNode = xmlDoc.CreateElement("location");
                attr = xmlDoc.CreateAttribute("id");
                attr.Value = "wait";
                waitNode.Attributes.Append(attr);
                locNameNode = xmlDoc.CreateElement("name");
                locNameNode.InnerText = "wait";
                waitNode.AppendChild(locNameNode);
                XmlNode invNode = xmlDoc.CreateElement("label");
                attr = xmlDoc.CreateAttribute("kind");
                attr.Value = "invariant";
                if (bounds.upperTimeBoundEQ) invNode.InnerText = "c<=" + bounds.upperTimeBound.ToString();
                else invNode.InnerText = "c<" + bounds.upperTimeBound.ToString();
                invNode.Attributes.Append(attr);
                waitNode.AppendChild(invNode);
                chanNode.AppendChild(waitNode);
            }

            // Add location send
            XmlNode sendNode = xmlDoc.CreateElement("location");
            attr = xmlDoc.CreateAttribute("id");
            attr.Value = "send";
            sendNode.Attributes.Append(attr);
            locNameNode = xmlDoc.CreateElement("name");
            locNameNode.InnerText = "send";
            sendNode.AppendChild(locNameNode);
            chanNode.AppendChild(sendNode);

            // Add initial
            XmlNode initNode = xmlDoc.CreateElement("init");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "choice";
            initNode.Attributes.Append(attr);
            chanNode.AppendChild(initNode);

            // Add transition from choice to send
            XmlNode tNode = xmlDoc.CreateElement("transition");
            XmlNode sNode = xmlDoc.CreateElement("source");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "choice";
            sNode.Attributes.Append(attr);
            tNode.AppendChild(sNode);
            XmlNode tagNode = xmlDoc.CreateElement("target");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "send";
            tagNode.Attributes.Append(attr);
            tNode.AppendChild(tagNode);
            XmlNode labNode = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "guard";
            labNode.Attributes.Append(attr);
            labNode.InnerText = "iniMess";
            tNode.AppendChild(labNode);
            // When bounds are given, every edge this method creates resets c, so the guard out of
            // wait measures the time since wait was entered.
            if (bounds != null)
            {
                XmlNode assNode = xmlDoc.CreateElement("label");
                attr = xmlDoc.CreateAttribute("kind");
                attr.Value = "assignment";
                assNode.Attributes.Append(attr);
                assNode.InnerText = "c=0";
                tNode.AppendChild(assNode);
            }
            chanNode.AppendChild(tNode);

            // Add transition from choice to idle
            tNode = xmlDoc.CreateElement("transition");
            sNode = xmlDoc.CreateElement("source");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "choice";
            sNode.Attributes.Append(attr);
            tNode.AppendChild(sNode);
            tagNode = xmlDoc.CreateElement("target");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "idle";
            tagNode.Attributes.Append(attr);
            tNode.AppendChild(tagNode);
            labNode = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "guard";
            labNode.Attributes.Append(attr);
            labNode.InnerText = "!iniMess";
            tNode.AppendChild(labNode);
            if (bounds != null)
            {
                XmlNode assNode = xmlDoc.CreateElement("label");
                attr = xmlDoc.CreateAttribute("kind");
                attr.Value = "assignment";
                assNode.Attributes.Append(attr);
                assNode.InnerText = "c=0";
                tNode.AppendChild(assNode);
            }
            chanNode.AppendChild(tNode);

            // Add transition from idle to send for inChan
            tNode = xmlDoc.CreateElement("transition");
            sNode = xmlDoc.CreateElement("source");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "idle";
            sNode.Attributes.Append(attr);
            tNode.AppendChild(sNode);
            tagNode = xmlDoc.CreateElement("target");
            attr = xmlDoc.CreateAttribute("ref");
            // This target depends on this channel's bounds. The edge points to "wait" only when
            // this channel created it.
            if (bounds != null) attr.Value = "wait";
            else attr.Value = "send";
            tagNode.Attributes.Append(attr);
            tNode.AppendChild(tagNode);
            labNode = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "synchronisation";
            labNode.Attributes.Append(attr);
            labNode.InnerText = "inChan?";
            tNode.AppendChild(labNode);
            if (bounds != null)
            {
                XmlNode assNode = xmlDoc.CreateElement("label");
                attr = xmlDoc.CreateAttribute("kind");
                attr.Value = "assignment";
                assNode.Attributes.Append(attr);
                assNode.InnerText = "c=0"; ;
                tNode.AppendChild(assNode);
            }
            chanNode.AppendChild(tNode);

            // Add transition from idle to send for selfChan
            tNode = xmlDoc.CreateElement("transition");
            sNode = xmlDoc.CreateElement("source");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "idle";
            sNode.Attributes.Append(attr);
            tNode.AppendChild(sNode);
            tagNode = xmlDoc.CreateElement("target");
            attr = xmlDoc.CreateAttribute("ref");
            attr.Value = "send";
            tagNode.Attributes.Append(attr);
            tNode.AppendChild(tagNode);
            labNode = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "synchronisation";
            labNode.Attributes.Append(attr);
            // selfChan leads straight to send even for a bounded channel, so only messages
            // received on inChan go through the timed wait.
            labNode.InnerText = "selfChan?";
            tNode.AppendChild(labNode);
            if (bounds != null)
            {
                XmlNode assNode = xmlDoc.CreateElement("label");
                attr = xmlDoc.CreateAttribute("kind");
                attr.Value = "assignment";
                assNode.Attributes.Append(attr);
                assNode.InnerText = "c=0"; ;
                tNode.AppendChild(assNode);
            }
            chanNode.AppendChild(tNode);

            // Add new time check
            if (bounds != null)
            {
                // Added only for bounded channels, since only they have the wait location this
                // edge starts from.
                XmlNode t3Node = xmlDoc.CreateElement("transition");
                XmlNode s3Node = xmlDoc.CreateElement("source");
                XmlAttribute a3ttr = xmlDoc.CreateAttribute("ref");
                a3ttr.Value = "wait";
                s3Node.Attributes.Append(a3ttr);
                t3Node.AppendChild(s3Node);
                XmlNode tag3Node = xmlDoc.CreateElement("target");
                a3ttr = xmlDoc.CreateAttribute("ref");
                a3ttr.Value = "send";
                tag3Node.Attributes.Append(a3ttr);
                t3Node.AppendChild(tag3Node);
                XmlNode lab3Node = xmlDoc.CreateElement("label");
                a3ttr = xmlDoc.CreateAttribute("kind");
                a3ttr.Value = "guard";
                lab3Node.Attributes.Append(a3ttr);
                // Equal bounds give a single point, e.g. 3 and 3 give c==3; otherwise both ends
                // keep their own strictness, e.g. lower 2 exclusive and upper 5 inclusive give c>2
                // && c<=5.
                if (bounds.lowerTimeBound == bounds.upperTimeBound) lab3Node.InnerText = "c==" + bounds.lowerTimeBound.ToString();
                else
                {
                    if (bounds.lowerTimeBoundEQ) lab3Node.InnerText = "c>=" + bounds.lowerTimeBound.ToString();
                    else lab3Node.InnerText = "c>" + bounds.lowerTimeBound.ToString();
                    lab3Node.InnerText += " && ";
                    if (bounds.upperTimeBoundEQ) lab3Node.InnerText += "c<=" + bounds.upperTimeBound.ToString();
                    else lab3Node.InnerText += "c<" + bounds.upperTimeBound.ToString();
                }
                t3Node.AppendChild(lab3Node);
                XmlNode ass3Node = xmlDoc.CreateElement("label");
                a3ttr = xmlDoc.CreateAttribute("kind");
                a3ttr.Value = "assignment";
                ass3Node.Attributes.Append(a3ttr);
                ass3Node.InnerText = "c=0";
                // The edge goes into the template before its assignment label is attached; the
                // label still ends up inside it, as t3Node is the same node already in the tree.
                chanNode.AppendChild(t3Node);
                t3Node.AppendChild(ass3Node);
            }

            // Add transition from send to idle for outChan
            XmlNode t2Node = xmlDoc.CreateElement("transition");
            XmlNode s2Node = xmlDoc.CreateElement("source");
            XmlAttribute a2ttr = xmlDoc.CreateAttribute("ref");
            a2ttr.Value = "send";
            s2Node.Attributes.Append(a2ttr);
            t2Node.AppendChild(s2Node);
            XmlNode tag2Node = xmlDoc.CreateElement("target");
            a2ttr = xmlDoc.CreateAttribute("ref");
            a2ttr.Value = "idle";
            tag2Node.Attributes.Append(a2ttr);
            t2Node.AppendChild(tag2Node);
            XmlNode lab2Node = xmlDoc.CreateElement("label");
            a2ttr = xmlDoc.CreateAttribute("kind");
            a2ttr.Value = "synchronisation";
            lab2Node.Attributes.Append(a2ttr);
            // Each message leaves through outChan! and brings the template back to idle, where the
            // next message can be received.
            lab2Node.InnerText = "outChan!";
            t2Node.AppendChild(lab2Node);
            if (bounds != null)
            {
                XmlNode ass2Node = xmlDoc.CreateElement("label");
                a2ttr = xmlDoc.CreateAttribute("kind");
                a2ttr.Value = "assignment";
                ass2Node.Attributes.Append(a2ttr);
                ass2Node.InnerText = "c=0";
                t2Node.AppendChild(ass2Node);
            }
            chanNode.AppendChild(t2Node);
        }

        /// <summary>
        /// Create, in a new template, the channel of a server (inst 0: a single server or a whole
        /// array) or of an array instance that has source-specific bounds only, from a copy of the
        /// default bound retargeted to it, and list it
        /// </summary>
        /// <param name="xmlDoc">The XML with the struture</param>
        /// <param name="ntaNode">The node the template is added to</param>
        /// <param name="defBounds">The default bound; the copy leaves it unchanged</param>
        /// <param name="servName">The server variable</param>
        /// <param name="inst">The instance, 0 for all</param>
        private XmlNode CreateDefaultCopyChannel(ref XmlDocument xmlDoc, XmlNode ntaNode, Model_S.ChanBounds defBounds, string servName, int inst)
        {
            // The template is attached to ntaNode before it is filled, so it follows any template
            // added earlier.
            XmlNode chanNode = xmlDoc.CreateElement("template");
            ntaNode.AppendChild(chanNode);
            // Only the target fields of the copy are changed; its time bounds are the default
            // ones.
            Model_S.ChanBounds b2 = new Model_S.ChanBounds(defBounds);
            b2.serverTo = servName;
            b2.servToInst = inst;
            // E.g. servName S with inst 2 gives S_2_Channel, and inst 0 gives S_Channel, the same
            // names FindChannel looks for.
            CreateChannel(ref xmlDoc, ref chanNode, servName + (inst > 0 ? "_" + inst.ToString() : "") + "_Channel", b2);
            // The entry is keyed with an empty source and source instance 0 and starts with number
            // 0; AddInstToChannel finds it by that key to count added parameters.
            AddToChannelList(servName, inst, "", 0, b2, 0);
            return chanNode;
        }

        /// <summary>
        /// Add a channel to channelBounds
        /// </summary>
        /// <param name="servTo">The to server (the channel is called by)</param>
        /// <param name="instTo">The to server instance</param>
        /// <param name="servFrom">The from server (the channel calls)</param>
        /// <param name="instFrom">The from server instance</param>
        /// <param name="bounds">Time bounds</param>
        /// <param name="num">Channel number</param>
        private void AddToChannelList(string servTo, int instTo, string servFrom, int instFrom, Model_S.ChanBounds bounds, int num)
        {
            // The list is created on first use, so callers may add before any lookup.
            if (channelBoundsList == null) channelBoundsList = new List<Model_S.ChannelToFrom>();
            // An entry with the same four keys blocks the new one even when its bounds or number
            // differ, so the first entry for a key is kept.
            foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
                if (ctf.toServ == servTo && ctf.toInd == instTo && ctf.fromServ == servFrom && ctf.fromInd == instFrom)
                    return;                         // Channel already exists in the path
            Model_S.ChannelToFrom chanTo = new Model_S.ChannelToFrom(servTo, instTo, servFrom, instFrom, bounds, num);
            channelBoundsList.Add(chanTo);
        }

        /// <summary>
        /// Ensure that time bounds are reflected in channelBoundsList
        /// </summary>
        /// <param name="servTo">The to server</param>
        /// <param name="bounds">Time bounds</param>
        private void ReplaceInChannelList(string servTo, Model_S.ChanBounds bounds)
        {
            // Does nothing before any channel is listed.
            if (channelBoundsList == null) return;
            // Only the source-less entry for instance 0 of servTo is updated, the one
            // CreateDefaultCopyChannel records for a whole server; per-instance entries keep their
            // bounds.
            foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
                if (ctf.toServ == servTo && ctf.toInd == 0 && ctf.fromServ == "" && ctf.fromInd == 0)
                {
                    ctf.lowerBound = bounds.lowerTimeBound;
                    ctf.lowerBounfEQ = bounds.lowerTimeBoundEQ;
                    ctf.upperBound = bounds.upperTimeBound;
                    ctf.upperBoundEQ = bounds.upperTimeBoundEQ;
                }
        }

        /// <summary>
        /// Chech if a a channel exists in list
        /// </summary>
        /// <param name="servTo">The to server (the channel is called by)</param>
        /// <param name="instTo">The to server instance</param>
        /// <param name="servFrom">The from server (the channel calls)</param>
        /// <param name="instFrom">The from server instance</param>
        /// <returns>True if channel exists</returns>
        private bool ChannelInList(string servTo, int instTo, string servFrom, int instFrom)
        {
            // Same four-key match as AddToChannelList; false while no list exists yet.
            if (channelBoundsList == null) return false;
            foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
                if (ctf.toServ == servTo && ctf.toInd == instTo && ctf.fromServ == servFrom && ctf.fromInd == instFrom)
                    return true;                         // Channel already exists in the path
            return false;
        }
        /// <summary>
        /// Returns the first entry matching all four keys, or null when none matches or no list
        /// exists yet; AddInstToChannel uses it with an empty source to reach the entry counting a
        /// template's parameters.
        /// </summary>
        private Model_S.ChannelToFrom FindChannelInList(string servTo, int instTo, string servFrom, int instFrom)
        {
            if (channelBoundsList == null) return null;
            foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
                if (ctf.toServ == servTo && ctf.toInd == instTo && ctf.fromServ == servFrom && ctf.fromInd == instFrom)
                    return ctf;                         // Channel already exists in the path
            return null;
        }

        /// <summary>
        /// Check if channel already exists
        /// </summary>
        /// <param name="rootNode">The root node in the XML</param>
        /// <param name="bounds">Time bounds for the channel</param>
        /// <returns>The node or null if not found</returns>
        private XmlNode FindChannel(XmlNode rootNode, Model_S.ChanBounds bounds)
        {
            // The name is rebuilt in the same form CreateDefaultCopyChannel uses, e.g. serverTo S
            // with servToInst 2 gives S_2_Channel, so only templates named that way are found.
            string chanName = bounds.serverTo;
            if (bounds.servToInst > 0) chanName += "_" + bounds.servToInst.ToString();
            chanName += "_Channel";
            foreach (XmlNode tNode in rootNode.ChildNodes)
            {
                // Only template elements directly under rootNode are searched, and a template
                // matches through any of its name children.
                if (tNode.Name != "template") continue;
                foreach (XmlNode cNode in tNode.ChildNodes)
                {
                    if (cNode.Name != "name") continue;
                    if (cNode.InnerText == chanName) return tNode; // Channel exists already
                }
            }
            return null; // Not found
        }

        /// <summary>
        /// Add a new instance to an existing channel ("from" instance)
        /// </summary>
        /// <param name="inst">The instance to be added to the instances called from the from-server</param>
        /// <param name="xmlDoc">The resulting XML</param>
        /// <param name="varChanNode">The channel node</param>
        /// <param name="bounds">Time bounds</param>
        /// <returns>The number of parameters of the channel</returns>
        private int AddInstToChannel(int inst, ref XmlDocument xmlDoc, ref XmlNode varChanNode, Model_S.ChanBounds bounds)
        {
            // serv prefixes the new location and channel names with the sender. E.g. serverFrom S
            // gives S_2_ for inst 2 and S_ for inst 0, and an empty serverFrom gives no prefix.
            string serv = "";
            if (bounds.serverFrom != "")
                if (inst == 0) serv += bounds.serverFrom + "_";
                else serv += bounds.serverFrom + "_" + inst.ToString() + "_";
            string locName = serv + "wait";
            // A channel for one target instance also carries the target in both names; e.g. S,
            // inst 2, target T instance 3 give location S_2_wait_T_3 and channel S_2_chan_T_3.
            if (bounds.servToInst > 0) locName += "_" + bounds.serverTo + "_" + bounds.servToInst.ToString();
            string chanName = serv + "chan"; // Last underscore added above
            if (bounds.servToInst > 0) chanName += "_" + bounds.serverTo + "_" + bounds.servToInst.ToString();
            XmlNode parNode = null;
            XmlNode decNode = null;
            // If several parameter or declaration children exist, the last one found is used.
            foreach (XmlNode cNode in varChanNode.ChildNodes)
            {
                if (cNode.Name == "parameter") parNode = cNode;
                if (cNode.Name == "declaration") decNode = cNode;
            }
            XmlNode locNode = xmlDoc.CreateElement("location");
            XmlAttribute attr = xmlDoc.CreateAttribute("id");
            attr.Value = locName;
            locNode.Attributes.Append(attr);
            XmlNode locNameNode = xmlDoc.CreateElement("name");
            locNameNode.InnerText = attr.Value;
            locNode.AppendChild(locNameNode);
            XmlNode bNode = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "invariant";
            if (bounds.upperTimeBoundEQ) bNode.InnerText = "c<=" + bounds.upperTimeBound.ToString();
            else bNode.InnerText = "c<" + bounds.upperTimeBound.ToString();
            bNode.Attributes.Append(attr);
            locNode.AppendChild(bNode);
            // The new location goes right after the declaration, so it comes before the locations
            // already in the template and before init.
            varChanNode.InsertAfter(locNode, decNode);

            // Receiving on the sender's channel moves idle to the new location and resets c, so
            // the guard out of it measures the time since that message arrived.
            XmlNode tNode = xmlDoc.CreateElement("transition");
            XmlNode sNode = xmlDoc.CreateElement("source");
            XmlAttribute sttr = xmlDoc.CreateAttribute("ref");
            sttr.Value = "idle";
            sNode.Attributes.Append(sttr);
            tNode.AppendChild(sNode);
            XmlNode tagNode = xmlDoc.CreateElement("target");
            XmlAttribute tgttr = xmlDoc.CreateAttribute("ref");
            tgttr.Value = locName;          // attr.Value has been changed
            tagNode.Attributes.Append(tgttr);
            tNode.AppendChild(tagNode);
            XmlNode labNode = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "synchronisation";
            labNode.Attributes.Append(attr);
            labNode.InnerText = chanName + "?";
            tNode.AppendChild(labNode);
            XmlNode assNode = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "assignment";
            assNode.Attributes.Append(attr);
            assNode.InnerText = "c=0"; ;
            tNode.AppendChild(assNode);
            varChanNode.AppendChild(tNode);

            XmlNode tNode2 = xmlDoc.CreateElement("transition");
            XmlNode sNode2 = xmlDoc.CreateElement("source");
            XmlAttribute sttr2 = xmlDoc.CreateAttribute("ref");
            sttr2.Value = locName;       // attr.Value has been changed
            sNode2.Attributes.Append(sttr2);
            tNode2.AppendChild(sNode2);
            XmlNode tagNode2 = xmlDoc.CreateElement("target");
            XmlAttribute tgttr2 = xmlDoc.CreateAttribute("ref");
            tgttr2.Value = "send";
            tagNode2.Attributes.Append(tgttr2);
            tNode2.AppendChild(tagNode2);
            XmlNode labNode2 = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "guard";
            labNode2.Attributes.Append(attr);
            // The guard is built as in CreateChannel's wait edge: equal bounds give c==n,
            // otherwise both ends keep their own strictness.
            if (bounds.lowerTimeBound == bounds.upperTimeBound) labNode2.InnerText = "c==" + bounds.lowerTimeBound.ToString();
            else
            {
                if (bounds.lowerTimeBoundEQ) labNode2.InnerText = "c>=" + bounds.lowerTimeBound.ToString();
                else labNode2.InnerText = "c>" + bounds.lowerTimeBound.ToString();
                labNode2.InnerText += " && ";
                if (bounds.upperTimeBoundEQ) labNode2.InnerText += "c<=" + bounds.upperTimeBound.ToString();
                else labNode2.InnerText += "c<" + bounds.upperTimeBound.ToString();
            }
            tNode2.AppendChild(labNode2);
            XmlNode assNode2 = xmlDoc.CreateElement("label");
            attr = xmlDoc.CreateAttribute("kind");
            attr.Value = "assignment";
            assNode2.Attributes.Append(attr);
            assNode2.InnerText = "c=0"; ;
            tNode2.AppendChild(assNode2);
            varChanNode.AppendChild(tNode2);

            // The template gains one more channel parameter, so each instantiation of it has to
            // pass one more argument; the count returned below tracks how many were added.
            parNode.InnerText += ",urgent chan &" + chanName;
            // The count is kept on the target's source-less list entry that
            // CreateDefaultCopyChannel records, and each call raises it by one and returns the new
            // value.
            Model_S.ChannelToFrom chanTo = FindChannelInList(bounds.serverTo, bounds.servToInst, "", 0);
            if (chanTo != null) chanTo.numPars++;
            return chanTo.numPars;
        }

        /// <summary>
        /// Add a transition to a server instance
        /// </summary>
        /// <param name="servVar">Server variable</param>
        /// <param name="xmlDoc">The model</param>
        /// <param name="varChanNode">The node to which the transition is added</param>
        /// <param name="bounds">The time bounds for the channel</param>
        private void AddToChannel(Model_S.ServerVar servVar, ref XmlDocument xmlDoc, ref XmlNode varChanNode, Model_S.ChanBounds bounds)
        {
            // Sender instances are numbered from 1 to the count of the sending server variable.
            int fromCount = 0;
            // If several server variables share the sender's name, the last one's count is used;
            // with no match fromCount stays 0 and the three loops below add nothing.
            foreach (Model_S.ServerVar fromVar in model_S.serverVars)
                if (fromVar.name == bounds.serverFrom)
                    fromCount = fromVar.count;
            // With no sender instance and no modulo, one location covers the whole sender,
            // recorded under source instance 0; exceptFrom has no effect in this case.
            if (bounds.servFromInst == 0 && bounds.moduloFrom == 0)
            {
                // Checking the list first keeps a repeated bound from adding a second location and
                // parameter for the same sender.
                if (!ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, 0))
                {
                    int numPars = AddInstToChannel(0, ref xmlDoc, ref varChanNode, bounds);
                    AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, 0, bounds, numPars);
                }
            }
            else if (bounds.moduloFrom == 0 && !bounds.exceptFrom)
            { // Add one instance
                if (!ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, bounds.servFromInst))
                {
                    int numPars = AddInstToChannel(bounds.servFromInst, ref xmlDoc, ref varChanNode, bounds);
                    AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, bounds.servFromInst, bounds, numPars);
                }
            }

            else if (bounds.moduloFrom > 0 && !bounds.exceptFrom)
            { // Add all instances comply with modulo where place is from 1 to modulo
                // An instance is chosen when i % moduloFrom equals servFromInst % moduloFrom. With
                // moduloFrom 3, servFromInst 1 and count 7, instances 1, 4 and 7 are chosen.
                for (int i = 1; i <= fromCount; i++)
                    if ((i % bounds.moduloFrom == bounds.servFromInst % bounds.moduloFrom) && !ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, i))
                    {
                        // Each chosen instance gets its own location, channel parameter and list
                        // entry, numbered with the parameter count returned.
                        int numPars = AddInstToChannel(i, ref xmlDoc, ref varChanNode, bounds);
                        AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, i, bounds, numPars);
                    }
            }

            else if (bounds.moduloFrom == 0 && bounds.exceptFrom)
            { // Add all instances except the given one
                // Picks every instance from 1 to fromCount except servFromInst; e.g. count 4 and
                // instance 2 give instances 1, 3 and 4.
                for (int i = 1; i <= fromCount; i++)
                    if (i != bounds.servFromInst && !ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, i))
                    {
                        int numPars = AddInstToChannel(i, ref xmlDoc, ref varChanNode, bounds);
                        AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, i, bounds, numPars);
                    }
            }

            else if (bounds.moduloFrom > 0 && bounds.exceptFrom)
            { // Add all instances not complying with modulo where place is from 1 to modulo
                // The complement of the modulo case: with moduloFrom 3, servFromInst 1 and count
                // 7, instances 2, 3, 5 and 6 are chosen.
                for (int i = 1; i <= fromCount; i++)
                    if ((i % bounds.moduloFrom != bounds.servFromInst % bounds.moduloFrom) && !ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, i))
                    {
                        int numPars = AddInstToChannel(i, ref xmlDoc, ref varChanNode, bounds);
                        AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, i, bounds, numPars);
                    }
            }
        }

        /// <summary>
        /// Asks for the file to write the model to, named after the model file, as writeUppaal
        /// does; "" when cancelled.
        /// </summary>
        private string saveFileName(string ext, string title)
        {
            // The extension serves as default, file name and first filter; e.g. ext "smv" proposes
            // the model's base name with .smv and filters *.smv.
            SaveFileDialog save = new SaveFileDialog();
            save.AutoUpgradeEnabled = true;
            save.AddExtension = true;
            save.CheckPathExists = true;
            save.DefaultExt = "." + ext;
            save.FileName = Path.GetFileNameWithoutExtension(model_S.modelFile) + "." + ext;
            save.Filter = "Text files (*." + ext + ")|*." + ext + "|All (*.*)|*.*";
            save.FilterIndex = 1;
            save.Title = "Model definition file (" + title + ")";
            save.RestoreDirectory = true;
            return save.ShowDialog() == DialogResult.OK ? save.FileName : "";
        }

        /// <summary>
        /// Write the model (server view) as the XML that XmlLoadServer reads back.
        /// </summary>
        /// <param name="show">Either show the XML in the text viewer or write it as a file.</param>
        private void writeXML(bool show)
        {
            // The XML form holds server types only, as XmlLoadServer reads it.
            if (agentView)
            {
                MessageBox.Show("Not implemeted yet", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // s stays empty when only showing; otherwise it holds the chosen path, and an empty
            // result from the dialog means it was cancelled.
            string s = "";
            if (!show)
            {
                s = saveFileName("xml", "XML");
                if (s == "") return;
            }
            XmlDocument d = new XmlDocument();
            // add appends a child element and sets its text only when the text is non-empty. An
            // empty value still gives an empty element rather than none, and containers are made
            // by passing "".
            XmlNode add(XmlNode parent, string name, string text)
            {
                XmlNode c = parent.AppendChild(d.CreateElement(name));
                if (!string.IsNullOrEmpty(text)) c.InnerText = text;
                return c;
            }
            // name[count] for arrays (and name[ind] for instance parameters), the plain name otherwise
            string nc(string name, int count) => count > 0 ? name + "[" + count + "]" : name;
            // The root element is model, with its sections in fixed order: model_name,
            // server_types, agent_types, server_vars, agent_vars.
            XmlNode n = add(d, "model", "");
            add(n, "model_name", model_S.modelName);
            XmlNode nTypes = add(n, "server_types", "");
            foreach (Model_S.ServerType st in model_S.serverTypes)
            {
                XmlNode t = add(nTypes, "server_type", "");
                add(t, "server_type_name", st.name);
                XmlNode us = add(t, "server_type_used_servers", "");
                foreach (Model_S.UsedServer u in st.usesServers)
                {
                    XmlNode x = add(us, "server_type_used_server", "");
                    add(x, "server_type_used_server_param_name", nc(u.formalActualParam, u.count));
                    add(x, "server_type_used_server_param_type", u.serverType);
                }
                XmlNode ua = add(t, "server_type_used_agents", "");
                foreach (Model_S.UsedAgent u in st.usesAgents)
                {
                    XmlNode x = add(ua, "server_type_used_agent", "");
                    add(x, "server_type_used_agent_param_name", nc(u.formalActualParam, u.count));
                    add(x, "server_type_used_agent_param_type", u.agentType);
                }
                XmlNode ses = add(t, "server_services", "");
                foreach (Model_S.Service se in st.services) add(ses, "server_service", nc(se.name, se.count));
                XmlNode sts = add(t, "server_states", "");
                foreach (Model_S.State sa in st.states) add(sts, "server_state", nc(sa.name, sa.count));
                XmlNode acts = add(t, "server_actions", "");
                foreach (Model_S.Action a in st.actions)
                {
                    XmlNode x = add(acts, "server_action", "");
                    XmlNode reps = add(x, "server_action_repeaters", "");
                    foreach (Model_S.Repeater r in a.repeaters)
                    {
                        XmlNode y = add(reps, "server_action_repeater", "");
                        add(y, "server_action_repeater_name", r.name);
                        add(y, "server_action_repeater_from", r.from.ToString());
                        add(y, "server_action_repeater_to", r.to.ToString());
                    }
                    // Element names and values alternate in pairs; their order here is the order
                    // of the elements in the file.
                    string[] f = { "server_name", a.serverTypeOrParam, "input_state", a.serverState, "input_state_ind", a.serverStateInd,
                        "input_service", a.serverService, "input_service_ind", a.serverServiceInd, "agent_name", a.agentTypeOrParam,
                        "agent_name_ind", a.agentParamInd, "output_state", a.continState, "output_state_ind", a.continStateInd,
                        "output_server", a.continServ, "output_server_ind", a.continServInd,
                        "output_service", a.continService, "output_service_ind", a.continServiceInd };
                    // Each name gets the server_action_ prefix, e.g. input_state becomes
                    // server_action_input_state.
                    for (int i = 0; i < f.Length; i += 2) add(x, "server_action_" + f[i], f[i + 1]);
                }
            }
            XmlNode ats = add(n, "agent_types", "");
            // Agent types are written by name only.
            foreach (Model_S.AgentType at in model_S.agentTypes) add(ats, "agent_type", at.name);
            XmlNode svs = add(n, "server_vars", "");
            foreach (Model_S.ServerVar sv in model_S.serverVars)
            {
                XmlNode x = add(svs, "server_var", "");
                add(x, "server_var_name", sv.name);
                // Counts and instance numbers are written as decimal text.
                add(x, "server_var_count", sv.count.ToString());
                add(x, "server_var_type_name", sv.serverType);
                XmlNode insts = add(x, "server_var_instances", "");
                foreach (Model_S.ServerInstance si in sv.servInstances)
                {
                    XmlNode y = add(insts, "server_var_instance", "");
                    add(y, "server_var_instance_ind", si.servInd.ToString());
                    add(y, "server_var_ini_state", si.iniState);
                    XmlNode us = add(y, "server_var_used_servers", "");
                    foreach (Model_S.UsedServer u in si.usedServers)
                    {
                        XmlNode z = add(us, "server_var_used_server", "");
                        add(z, "server_var_used_server_param_name", nc(u.formalActualParam, u.count));
                        add(z, "server_var_used_server_param_type", u.serverType);
                    }
                    XmlNode ua = add(y, "server_var_used_agents", "");
                    foreach (Model_S.UsedAgent u in si.usedAgents)
                    {
                        XmlNode z = add(ua, "server_var_used_agent", "");
                        add(z, "server_var_used_agent_param_name", nc(u.formalActualParam, u.count));
                        add(z, "server_var_used_agent_param_type", u.agentType);
                    }
                }
            }
            XmlNode avs = add(n, "agent_vars", "");
            foreach (Model_S.AgentVar av in model_S.agentVars)
            {
                XmlNode x = add(avs, "agent_var", "");
                add(x, "agent_var_name", av.name);
                add(x, "agent_var_count", av.count.ToString());
                add(x, "agent_var_type_name", av.agentType);
                XmlNode insts = add(x, "agent_var_instances", "");
                foreach (Model_S.AgentInstance ai in av.agInstances)
                {
                    XmlNode y = add(insts, "agent_var_instance", "");
                    add(y, "agent_var_instance_ind", ai.agInd.ToString());
                    add(y, "agent_var_ini_server", ai.iniServer);
                    add(y, "agent_var_ini_service", ai.iniService);
                }
            }
            // Saving clears model_S.changed; only showing leaves it as it was.
            if (!show) { d.Save(s); model_S.changed = false; return; }
            ViewText tt = new ViewText();
            tt.ClearText();
            // Shown as the file would be written
            MemoryStream ms = new MemoryStream();
            d.Save(ms);
            ms.Position = 0;
            // Disposing the reader also disposes the memory stream.
            using (StreamReader reader = new StreamReader(ms))
                while (!reader.EndOfStream) tt.AddText(reader.ReadLine());
            tt.Text = "Model " + model_S.modelName + " XML definition";
            // Show is non-modal, unlike the other viewers in this file, so the handler returns
            // while the XML stays open.
            tt.Show();
        }

        /// <summary>
        /// Shows model_S.globalActions, one action a line in the IMDS form, with actual variables:
        /// number: repeaters {agent.server.service, server.state} -> {agent.server.service, server.state}
        /// </summary>
        private void viewActions()
        {
            // ix adds an index in brackets only when one is given: ix("s", "i") is s[i], and
            // ix("s", "") is s.
            string ix(string name, string ind) => ind == "" ? name : name + "[" + ind + "]";
            ViewText viewText = new ViewText();
            viewText.ClearText();
            foreach (Model_S.Action a in model_S.globalActions)
            {
                // The server is printed as its actual variable (serverVarNotParam), not as the
                // type or parameter the XML export writes.
                string serv = ix(a.serverVarNotParam, a.serverVarNotParamInd);
                string ag = ix(a.agentTypeOrParam, a.agentParamInd);
                string line = a.actionNr + ": ";
                // Each repeater is printed as <name=from..to>, e.g. <i=1..3>; an action without
                // repeaters gets none.
                foreach (Model_S.Repeater r in a.repeaters) line += "<" + r.name + "=" + r.from + ".." + r.to + ">";
                // The left side pairs the agent's message to the server's service with the
                // server's current state, both using the same server text.
                line += "{" + ag + "." + serv + "." + ix(a.serverService, a.serverServiceInd) + ", " + serv + "." + ix(a.serverState, a.serverStateInd) + "} -> {";
                // The agent part of the right side is printed only when continServ is set;
                // otherwise only the server's new state follows.
                if (a.continServ != "") line += ag + "." + ix(a.continServ, a.continServInd) + "." + ix(a.continService, a.continServiceInd) + ", ";
                viewText.AddText(line + serv + "." + ix(a.continState, a.continStateInd) + "}");
            }
            viewText.Text = "Model " + model_S.modelName + " actions";
            viewText.ShowDialog();
        }

        /// <summary>
        /// Shows or writes the SMV text of the model (server view), as SMVtext builds it.
        /// </summary>
        /// <param name="show">Either show the text in the text viewer or write it as a file.</param>
        private void writeSMV(bool show)
        {
            if (agentView)
            {
                MessageBox.Show("Not implemeted yet", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Stays empty when only showing; an empty dialog result means the user cancelled.
            string fileName = "";
            if (!show)
            {
                fileName = saveFileName("smv", "SMV");
                if (fileName == "") return;
            }
            ViewText viewText = new ViewText();
            viewText.ClearText();
            SMVtext smvText = new SMVtext();
            // SMVtext is called through the same method names as the Promela writer, in the same
            // order and with the view flag false; only the variable section has its own
            // varSMV_Server.
            smvText.mtypePromela(model_S, false, viewText);
            foreach (Model_S.ServerType st in model_S.serverTypes) smvText.serverTypePromela(model_S, st.name, false, 0, viewText);
            smvText.varSMV_Server(model_S, viewText);
            // The file gets the whole viewer text at once; unlike the Promela export,
            // model_S.modelFile is left unchanged.
            if (!show) { File.WriteAllText(fileName, viewText.codeTextBox.Text); return; }
            viewText.Text = "Model " + model_S.modelName + " SMV definition";
            viewText.ShowDialog();
        }

        /// <summary>
        /// Writes the SMV file; cancelling the dialog leaves everything as it was.
        /// </summary>
        private void writeSMVtoolStripMenuItem_Click(object sender, EventArgs e)
        {
            writeSMV(false);
        }

        /// <summary>
        /// Opens a second main window on the agent view of the model.
        /// </summary>
        private void agentViewButton_Click(object sender, EventArgs e)
        {
            // All the work is done by Conversion.convertToAgentView, which gets the model and this
            // window's Promela writer.
            Conversion.convertToAgentView(model_S, promelaText);
        }

        /// <summary>
        /// Shows a part of the Promela code, written by write, in a text viewer.
        /// </summary>
        private void showPromela(string what, Action<ViewText> write)
        {
            ViewText panel = new ViewText();
            panel.ClearText();
            // write fills the panel before the title is set and the modal dialog is shown.
            write(panel);
            // what goes directly after the model name, so callers start it with a comma or a
            // space, e.g. " variables".
            panel.Text = "Model " + model_S.modelName + what + " Promela definition";
            panel.ShowDialog();
        }

        private void showPromelaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The context menu's Tag is cast to the list item it was opened for, and that item's
            // text is taken as the server type name.
            string name = ((ListViewItem)servTypContextMenuStrip.Tag).Text;
            showPromela(", server type '" + name + "'", panel => promelaText.serverTypePromela(model_S, name, false, 0, panel));
        }

        private void showPromelaCodeForAgentTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same pattern as for server types, reading the agent type name from the agent list's
            // context menu.
            string name = ((ListViewItem)agTypContextMenuStrip.Tag).Text;
            showPromela(", agent type '" + name + "'", panel => promelaText.agentTypePromela(model_S, name, panel));
        }

        /// <summary>
        /// The mtype and variable (init) sections of the Promela code, in either view.
        /// </summary>
        private void showVarsPromelaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Writes the mtype section first, then the variable section for the current view, in
            // the same order as the full Promela view.
            showPromela(" variables", panel =>
            {
                promelaText.mtypePromela(model_S, agentView, panel);
                if (!agentView) promelaText.varPromela_Server(model_S, panel);
                else promelaText.varPromela_Agent(model_S, panel);
            });
        }
    }
}
