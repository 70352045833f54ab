/*
 * Dialog that lists the instances of one agent vector variable and lets the user set each
 * instance's index and its initial server and service. The constructor finds the agent variable by
 * name in model_S. It shows one row per existing instance, builds a parallel working list of new
 * AgentInstance objects, and pads both with blank rows up to the vector size. Double-clicks are
 * hit-tested to a cell: the index column is edited through an input box, and the other columns
 * through an AgentIni dialog whose choice comes back in model_S.newElemName and newElem2Name. Only
 * OK writes the working list back to the agent variable, and it drops rows whose index is still 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn {
    public class AgInstanceList : Form {
        Model_S model_S;
        /// <summary>
        /// Agent variable named varName, found in the constructor; it stays null when no variable
        /// matches, which okButton_Click treats as a cancel.
        /// </summary>
        Model_S.AgentVar agVar;
        string varName;
        /// <summary>
        /// Declared vector size: the upper bound for index edits and the row total the constructor
        /// pads to.
        /// </summary>
        int count;
        /// <summary>
        /// Working rows kept parallel to instListView rows by position; edits land here and replace
        /// agVar.agInstances only in okButton_Click.
        /// </summary>
        List<Model_S.AgentInstance> locInstanceList;
        private Button okButton;
        private Button escButton;
        private Label agLabel;
        private Label label1;
        private ListView instListView;
        private ColumnHeader indexColumnHeader;
        private ColumnHeader iniServColumnHeader;
        private ColumnHeader iniServiceColumnHeader;
        private ColumnHeader usedServColumnHeader;
        private IContainer components = null;
        /// <summary>
        /// Form constructor.
        /// </summary>
        /// <param name="varName">Named agent var (nameExp type)</param>
        /// <param name="count">Vector of agent var size</param>
        /// <param name="model_S">System model</param>
        public AgInstanceList(string varName,int count,Model_S model_S) {
            InitializeComponent();
            this.model_S = model_S;
            this.varName = varName;
            this.count = count;
            locInstanceList = new List<Model_S.AgentInstance>();
            // In server view the used-servers column is hidden by giving it zero width; it stays
            // in the column list, so column numbers in the double-click handler do not shift.
            if(model_S.serverView) usedServColumnHeader.Width = 0;
            instListView.MouseDown += new MouseEventHandler(instListView_MouseDown);
            agLabel.Text = varName+"["+count+"]";
            // Every agent variable whose name equals varName is loaded, with rows for existing
            // instances first and blank rows after them up to count. For count 5 and 3 instances,
            // 2 blank rows are added; when count is not above the instance count the padding loop
            // does not run.
            for(int i=0; i < model_S.agentVars.Count; i++)
              if(model_S.agentVars[i].name == varName) {
                agVar = model_S.agentVars[i];
                for(int j=0; j < agVar.agInstances.Count; j++) {
                    Model_S.AgentInstance agInst = agVar.agInstances[j];
                    ListViewItem item = new ListViewItem(agVar.agInstances[j].agInd.ToString());
                    item.SubItems.Add("-> ...");
                    item.SubItems.Add(agVar.agInstances[j].iniServer);
                    item.SubItems.Add(agVar.agInstances[j].iniService);
                    instListView.Items.Add(item);
                    Model_S.AgentInstance instanceEl;
                    // The constructor overload depends on serverView; the index and the initial
                    // server and service are carried over into the working copy.
                    if(model_S.serverView) instanceEl = new Model_S.AgentInstance(agInst.agInd);
                    else instanceEl = new Model_S.AgentInstance(true,agInst.agInd);
                    instanceEl.iniServer = agInst.iniServer;
                    instanceEl.iniService = agInst.iniService;
                    instanceEl.usedServers = agInst.usedServers;
                    locInstanceList.Add(instanceEl);
                }
                for(int j=0; j < count-agVar.agInstances.Count; j++) {
                    Model_S.ServerInstance servInst;
                    if(model_S.serverView) servInst = new Model_S.ServerInstance();
                    else servInst = new Model_S.ServerInstance(true);
                    ListViewItem item = new ListViewItem();
                    item.SubItems.Add("-> ...");
                    item.SubItems.Add("...");
                    item.SubItems.Add("");
                    instListView.Items.Add(item);
                    Model_S.AgentInstance instanceEl;
                    if(model_S.serverView) instanceEl = new Model_S.AgentInstance();
                    else instanceEl = new Model_S.AgentInstance(true);
                    locInstanceList.Add(instanceEl);
                }
            }
        }
        /// <summary>
        /// Hit-tests a double-click to a cell, taking the header height to be the first row's
        /// height and counting rows from the top visible item. With 17-pixel rows and a click at Y
        /// 40, bY starts at 34, so the row moves to top+1 and bY becomes 51, which ends the walk.
        /// </summary>
        private void instListView_MouseDown(object sender,MouseEventArgs e) {
            if(e.Button != MouseButtons.Left || e.Clicks != 2) return;
            if(instListView.Items.Count == 0) return;
            int deltaY = instListView.Items[0].Bounds.Height;
            int top = instListView.TopItem != null ? instListView.TopItem.Index : 0;
            int Height = 0;
            for(int i=top; i < instListView.Items.Count; i++) {
                Height += instListView.Items[i].Bounds.Height;
            }
            Height += deltaY;
            int Width = 0;
            for(int i=0; i < instListView.Columns.Count; i++) {
                Width += instListView.Columns[i].Width;
            }
            // Clicks right of the last column or below the last row are ignored, which also keeps
            // the two walks below inside the column and item ranges.
            if(!(e.X < Width && e.Y < Height)) return;
            int colNum = 0,rowNum = top;
            int bX = instListView.Columns[0].Width;//right margine x of 0 column
            int bY = deltaY+instListView.Items[top].Bounds.Height;//bottom margin y of top visible row

            while(e.X > bX) {
                colNum++;
                bX += instListView.Columns[colNum].Width;
            }
            while(e.Y > bY) {
                rowNum++;
                bY += instListView.Items[rowNum].Bounds.Height;
            }
            switch(colNum) {
                case 0:
                    string Index = "";
                    int ind = 0;
                    // Column 0: the typed index must parse and lie in 1..count. For count 4,
                    // inputs 0 and 5 are both rejected and the row is left unchanged.
                    if(SysEdit.InputBox("Index value","",ref Index) != DialogResult.OK) return;
                    try {
                        ind = Int32.Parse(Index);
                    } catch(Exception) {
                        MessageBox.Show("Invalid agent index !",Index,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        return;
                    }
                    if(ind <= 0  || ind > count) {
                        MessageBox.Show("Agent index should be in vector scope !","1.."+count,MessageBoxButtons.OK,
                          MessageBoxIcon.Warning);
                        return;
                    }
                    instListView.Items[rowNum].Text = Index;
                    locInstanceList[rowNum].agInd = ind;
                    break;
                case 1:
                case 2:
                case 3:
                    // Columns 1 to 3 all open the same dialog, and each needs an index first
                    // because a blank row has no agent to set up.
                    if(instListView.Items[rowNum].Text == "") {
                        MessageBox.Show("No index of agent instance !","",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        return;
                    }
                    int agIndex = Int32.Parse(instListView.Items[rowNum].Text);
                    // AgentIni edits the working instance directly and reports its choice through
                    // model_S.newElemName and newElem2Name, which are read right after OK.
                    AgentIni agentIni = new AgentIni(agVar.name,agVar.agentType,locInstanceList[rowNum],model_S);
                    if(agentIni.ShowDialog() != DialogResult.OK) return;
                    locInstanceList[rowNum].iniServer = model_S.newElemName;
                    locInstanceList[rowNum].iniService = model_S.newElem2Name;
                    instListView.Items[rowNum].SubItems[1].Text = "... ->";
                    instListView.Items[rowNum].SubItems[2].Text = locInstanceList[rowNum].iniServer;
                    instListView.Items[rowNum].SubItems[3].Text = locInstanceList[rowNum].iniService;
                    break;
            }
        }
        private void okButton_Click(object sender,EventArgs e) {
            // agVar is null when no agent variable matched varName; the dialog then closes as
            // Cancel without touching the model.
            if(agVar == null) {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            // RemoveAt inside the forward loop shifts the next element into the current slot,
            // where this pass skips it, so passes repeat until one removes nothing.
            bool any = true;
            while(any) {
                any = false;
                for(int i=0; i < locInstanceList.Count; i++) if(locInstanceList[i].agInd == 0) { locInstanceList.RemoveAt(i); any=true; }
            }
            // The working list replaces the variable's instance list as a whole.
            agVar.agInstances = locInstanceList;
            DialogResult = DialogResult.OK;
            Close();
        }
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// escButton has DialogResult set to Cancel and no Click handler, so it closes the dialog
        /// through that property alone; okButton relies on okButton_Click.
        /// </summary>
        private void InitializeComponent() {
            agLabel = new Label();
            label1 = new Label();
            instListView = new ListView();
            indexColumnHeader = new ColumnHeader();
            usedServColumnHeader = new ColumnHeader();
            iniServColumnHeader = new ColumnHeader();
            iniServiceColumnHeader = new ColumnHeader();
            okButton = new Button();
            escButton = new Button();
            SuspendLayout();
            // agLabel
            agLabel.AutoSize = true;
            agLabel.Location = new Point(148,16);
            agLabel.Name = "agLabel";
            agLabel.Size = new Size(35,13);
            agLabel.TabIndex = 82;
            agLabel.Text = "label2";
            // label1
            label1.AutoSize = true;
            label1.Location = new Point(12,16);
            label1.Name = "label1";
            label1.Size = new Size(91,13);
            label1.TabIndex = 81;
            label1.Text = "AGENT VECTOR";
            // instListView
            instListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            instListView.Columns.AddRange(new ColumnHeader[] { indexColumnHeader,usedServColumnHeader,iniServColumnHeader,iniServiceColumnHeader });
            instListView.Location = new Point(13,50);
            instListView.Name = "instListView";
            instListView.Size = new Size(377,148);
            instListView.TabIndex = 80;
            instListView.UseCompatibleStateImageBehavior = false;
            instListView.View = View.Details;
            // indexColumnHeader
            indexColumnHeader.Text = "INDEX";
            indexColumnHeader.Width = 49;
            // usedServColumnHeader
            usedServColumnHeader.Text = "USED SERVERS";
            usedServColumnHeader.Width = 107;
            // iniServColumnHeader
            iniServColumnHeader.Text = "INITIAL SERVER";
            iniServColumnHeader.Width = 105;
            // iniServiceColumnHeader
            iniServiceColumnHeader.Text = "INITIAL SERVICE";
            iniServiceColumnHeader.Width = 106;
            // okButton
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Image = global::DedAn.Properties.Resources.confirm_32_grey;
            okButton.Location = new Point(347,204);
            okButton.Name = "okButton";
            okButton.Size = new Size(43,41);
            okButton.TabIndex = 84;
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(okButton_Click);
            // escButton
            escButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            escButton.DialogResult = DialogResult.Cancel;
            escButton.Image = global::DedAn.Properties.Resources.delete_32_grey;
            escButton.Location = new Point(13,204);
            escButton.Name = "escButton";
            escButton.Size = new Size(43,41);
            escButton.TabIndex = 83;
            escButton.UseVisualStyleBackColor = true;
            // AgInstanceList
            AutoScaleDimensions = new SizeF(6F,13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(402,261);
            Controls.Add(okButton);
            Controls.Add(escButton);
            Controls.Add(agLabel);
            Controls.Add(label1);
            Controls.Add(instListView);
            Name = "AgInstanceList";
            Text = "Agent instances";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
