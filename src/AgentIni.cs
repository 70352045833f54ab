/*
 * Dialog that sets one agent instance's initial server and initial service and, outside server
 * view, the server variable bound to each server slot of the agent type. The constructor fills the
 * server combo with every server variable name and the service combo with the services of the
 * variable's server type. It builds one parameter row per used-server slot, expanding counted
 * slots. Choosing another server reloads the service list, and double-clicking a parameter row
 * edits its variable through ServVarEdit. OK validates both names, adds any missing server
 * variable, server type or service to model_S, and writes the parameter rows into
 * instance.usedServers. It then returns the two chosen names through model_S.newElemName and
 * newElem2Name for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn {
    /// <summary>
    /// Agent initial service 
    /// </summary>
    public class AgentIni : Form {
        Model_S model_S;
        string agName, agTypName;
        /// <summary>
        /// Instance edited in place: okButton_Click writes its usedServers directly, while the
        /// chosen initial server and service go back only through model_S.
        /// </summary>
        Model_S.AgentInstance instance;
        private Button escButton;
        private Button okButton;
        private ComboBox iniServComboBox;
        private Label label1;
        private Label nameLabel;
        private Label kindLabel;
        private ComboBox iniServiceComboBox;
        private Label label2;
        private Label label3;
        private Label typeLabel;
        private ListView paramsListView;
        private ColumnHeader typeColumnHeader;
        private ColumnHeader varColumnHeader;
        private IContainer components = null;
        /// <summary>
        /// Form constructor                                                 <br/>
        /// Parameters - agent name, agent type, agent instance, system model. <br/>
        /// </summary>
        public AgentIni(string agName,string agTypName, Model_S.AgentInstance instance,Model_S model_S) {
            InitializeComponent();
            this.agName = agName;
            this.agTypName = agTypName;
            this.instance = instance;
            int ind = instance.agInd;
            // An index of 0 shows the bare agent name; otherwise the label reads name[index], for
            // example A[3].
            if (ind == 0) nameLabel.Text = agName;
            else nameLabel.Text = agName+"["+ind+"]";
            typeLabel.Text = agTypName;
            this.model_S = model_S;
            iniServComboBox.Text = instance.iniServer;
            iniServiceComboBox.Text = instance.iniService;
            // In server view the parameter list is hidden and the form shrinks by its height; the
            // double-click handler is attached only when the list is in use.
            if(!model_S.serverView) paramsListView.MouseDown += new MouseEventHandler(paramsListView_MouseDown);
            else {
                paramsListView.Visible = false;
                Height = Height - paramsListView.Height;
            }
            // All server variable names go into the combo, but services are loaded only for the
            // variable whose name equals the instance's current initial server, found through its
            // serverType name among model_S.serverTypes.
            for(int i=0; i < model_S.serverVars.Count; i++) {
                iniServComboBox.Items.Add(model_S.serverVars[i].name);
                if(model_S.serverVars[i].name == iniServComboBox.Text) {
                    for(int j=0; j < model_S.serverTypes.Count; j++) 
                      if(model_S.serverTypes[j].name == model_S.serverVars[i].serverType) {
                        Model_S.ServerType servTyp = model_S.serverTypes[j];
                        for(int k=0; k < servTyp.services.Count; k++) iniServiceComboBox.Items.Add(servTyp.services[k].name);
                    }
                }
            }
            // Rows follow the agent type's usesServers, with a count of 0 treated as one slot, so
            // entries A (count 0) and B (count 3) give four rows A, B, B, B. k walks
            // instance.usedServers in step with the rows; once it runs out, rows show only the
            // server type with an empty name.
            if(!model_S.serverView) {
                for(int j=0; j < model_S.agentTypes.Count; j++) 
                  if(model_S.agentTypes[j].name == agTypName) {
                    Model_S.AgentType agTyp = model_S.agentTypes[j];
                    int k = 0;//instance.usedServers index
                    for(int i=0; i < agTyp.usesServers.Count; i++) {
                        int count = agTyp.usesServers[i].count;
                        if(count == 0) count = 1;
                        for(int c=0; c < count; c++) {
                            Model_S.UsedServer uses = agTyp.usesServers[i];
                            ListViewItem item;
                            if(k < instance.usedServers.Count) {
                                item = new ListViewItem(instance.usedServers[k].serverType);
                                string fap = instance.usedServers[i].formalActualParam;
                                int ind1 = 0;
                                Model_S.ExtractNameInd(ref fap,ref ind1);
                                // A stored count of 0 shows the bare parameter name; otherwise the
                                // name is shown as name[count], the form okButton_Click parses
                                // back.
                                if(instance.usedServers[k].count == 0) item.SubItems.Add(instance.usedServers[k].formalActualParam);
                                else item.SubItems.Add(instance.usedServers[k].formalActualParam+"["+instance.usedServers[k].count+"]");
                                k++;
                            } else {
                                item = new ListViewItem(uses.serverType);
                                item.SubItems.Add("");
                            }
                            paramsListView.Items.Add(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the service list for the newly selected server variable and clears the service
        /// text, so a service from the previous server does not stay selected.
        /// </summary>
        private void iniServComboBox_SelectedIndexChanged(object sender,EventArgs e) {
            iniServiceComboBox.Items.Clear();
            iniServiceComboBox.Text = "";
            for(int i=0; i < model_S.serverVars.Count; i++) {
                if(model_S.serverVars[i].name == iniServComboBox.Text) {
                    for(int j=0; j < model_S.serverTypes.Count; j++) 
                      if(model_S.serverTypes[j].name == model_S.serverVars[i].serverType) {
                        Model_S.ServerType servTyp = model_S.serverTypes[j];
                        for(int k=0; k < servTyp.services.Count; k++) iniServiceComboBox.Items.Add(servTyp.services[k].name);
                    }
                }
            }
        }
        /// <summary>
        /// Hit-tests a double-click to a row the same way AgInstanceList does, counting rows from
        /// item 0 and taking the header height to be the first row's height; only the row is used,
        /// whatever the column.
        /// </summary>
        private void paramsListView_MouseDown(object sender,MouseEventArgs e) {
            if(e.Button != MouseButtons.Left || e.Clicks != 2) return;
            if(paramsListView.Items.Count == 0) return;
            int deltaY = paramsListView.Items[0].Bounds.Height;
            int Height = 0;
            for(int i=0; i < paramsListView.Items.Count; i++) {
                Height += paramsListView.Items[i].Bounds.Height;
            }
            Height += deltaY;
            int Width = 0;
            for(int i=0; i < paramsListView.Columns.Count; i++) {
                Width += paramsListView.Columns[i].Width;
            }
            if(!(e.X < Width && e.Y < Height)) return;
            int colNum = 0,rowNum = 0;
            int bX = paramsListView.Columns[0].Width;//right margine x of 0 column
            int bY = deltaY+paramsListView.Items[0].Bounds.Height;//bottom margin y of 0 row

            while(e.X > bX) {
                colNum++;
                bX += paramsListView.Columns[colNum].Width;
            }
            while(e.Y > bY) {
                rowNum++;
                bY += paramsListView.Items[rowNum].Bounds.Height;
            }
            string var = paramsListView.Items[rowNum].SubItems[1].Text;
            string oldVar = var;
//--define server type into the instance:
            Model_S.ServerType servTyp = null;
            for(int j=0; j < model_S.serverTypes.Count; j++) 
              if(model_S.serverTypes[j].name ==  paramsListView.Items[rowNum].Text) servTyp = model_S.serverTypes[j];
            if(servTyp == null) { 
                MessageBox.Show("No such server type !",paramsListView.Items[rowNum].Text,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                return;
            }
            // ServVarEdit returns its result in model_S.newElemName; an unchanged value leaves the
            // row as it was.
            ServVarEdit varEdit = new ServVarEdit(servTyp,var,model_S);
            if(varEdit.ShowDialog() != DialogResult.OK) return;
            var = model_S.newElemName;
            if(var == oldVar) return;
            paramsListView.Items[rowNum].SubItems[1].Text = var;
        }
        /// <summary>
        /// Changes happen in order: both names must pass Name_rep_Ok before anything is created,
        /// server creation comes before service creation, and the instance is updated last. A No or
        /// a failed count prompt returns early, but model additions made before that point stay.
        /// </summary>
        private void okButton_Click(object sender,EventArgs e) {
            //check names:
            if(!Model_S.Name_rep_Ok(iniServComboBox.Text)) {
                MessageBox.Show("Invalid server name !",iniServComboBox.Text,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                return;
            }
            if(!Model_S.Name_rep_Ok(iniServiceComboBox.Text)) {
                MessageBox.Show("Invalid initial service !",iniServiceComboBox.Text,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                return;
            }
            //create the model info if there is no...:
            Model_S.ServerVar servVar = null;
            string name = iniServComboBox.Text;
            int n = 0;
            bool exist = false;
            // After the call, name is compared with variable names and a positive n marks an
            // indexed reference.
            Model_S.ExtractNameInd(ref name,ref n);//name can be nameInd type
            //if there is no such server type variable:
            for(int i=0; i < model_S.serverVars.Count; i++) if(model_S.serverVars[i].name == name) exist = true;
            // A missing server variable is created only after confirmation. An indexed name asks
            // for a count that must parse and exceed 1, with "2" offered first; a plain name keeps
            // count 0.
            if(!exist) {
                if(MessageBox.Show("No such server, create ?",name,MessageBoxButtons.YesNo,MessageBoxIcon.Question) != DialogResult.Yes) return;
                int count = 0;
                if(n > 0) {
                    string cnt = "2";
                    if(SysEdit.InputBox("Enter server "+name+" count","minimum 2",ref cnt) != DialogResult.OK) {
                        return;
                    }
                    try {
                        count = Int32.Parse(cnt);
                    } catch(Exception) {
                        MessageBox.Show("Invalid server count !",cnt,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        return;
                    }
                    if(!(count > 1)) {
                        MessageBox.Show("Server count should be greater than 1 !",cnt,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        return;
                    }
                }
//--for server var of the same type as server variable:
                exist = false;
                // The new variable gets a server type of its own name, and that type is added only
                // if no type with that name exists yet.
                for(int j=0; j < model_S.serverTypes.Count; j++) if(model_S.serverTypes[j].name == name) exist = true;
                if(!exist) {//if not exist:
                    Model_S.ServerType servTyp = new Model_S.ServerType(name);
                    model_S.serverTypes.Add(servTyp);
                }
                servVar = new Model_S.ServerVar(name,name,count);
                model_S.serverVars.Add(servVar);
            }
            //--service of server var:
            string servName = name;
            name = iniServiceComboBox.Text;
            n = 0;
            exist = false;
            Model_S.ExtractNameInd(ref name,ref n);
            // servVar still null means the server variable already existed, so its type is found
            // through model_S.serverVars and searched for the service name.
            if(servVar == null) {//servVar variable of agent initial server exist
//----for server type of exist servVar:
                Model_S.ServerType servTyp = null;
                for(int i=0; i < model_S.serverVars.Count; i++) if(model_S.serverVars[i].name == servName) {
                        for(int j=0; j < model_S.serverTypes.Count; j++) if(model_S.serverTypes[j].name == 
                          model_S.serverVars[i].serverType) {
                            servTyp = model_S.serverTypes[j];
                            for(int k=0; k < servTyp.services.Count; k++) if(servTyp.services[k].name == name) exist = true;
                        }
                }
                // servTyp stays null when the named server variable does not exist; nothing is
                // added then. A new service needs confirmation, and an indexed one needs a count
                // above 1, offered as "2" for n 1 and as n otherwise.
                if(servTyp != null  && !exist) {//if agent service in server type services not exist:
                    if(MessageBox.Show("No such service, create ?",name,MessageBoxButtons.YesNo,MessageBoxIcon.Question) != DialogResult.Yes) return;
                    int count = 0;
                    if(n > 0) {
                        string cnt;
                        if(n == 1) cnt = "2";
                        else cnt = n.ToString();
                        if(SysEdit.InputBox("Enter service "+name+" count","minimum 2",ref cnt) != DialogResult.OK) {
                            return;
                        }
                        try {
                            count = Int32.Parse(cnt);
                        } catch(Exception) {
                            MessageBox.Show("Invalid service count !",cnt,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                            return;
                        }
                        if(!(count > 1)) {
                            MessageBox.Show("Service count should be greater than 1 !",cnt,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    Model_S.Service serv = new Model_S.Service(name,count);
                    servTyp.services.Add(serv);
                }
            } else {//servVar was just created together with its server type
//----for server type of this servVar:
                Model_S.ServerType servTyp = null;
                for(int i=0; i < model_S.serverVars.Count; i++) if(model_S.serverVars[i].name == servVar.name) {
                        for(int j=0; j < model_S.serverTypes.Count; j++) if(model_S.serverTypes[j].name == model_S.serverVars[i].serverType) {
                            servTyp = model_S.serverTypes[j];
                            for(int k=0; k < servTyp.services.Count; k++) if(servTyp.services[k].name == name) exist = true;
                        }
                    }
                // For an indexed service, a parse failure or a count below 2 falls back to 2 when
                // n is below 2 and to n otherwise; for example, n 3 and input x give count 3.
                if(servTyp != null && !exist) {
                    int count = 0;
                    if(n > 0) {
                        string cnt;
                        if(n < 2) cnt = "2";
                        else cnt = n.ToString();
                        if(SysEdit.InputBox("Enter service count","assumed "+cnt,ref cnt) != DialogResult.OK) {

                        }
                        try {
                            count = Int32.Parse(cnt);
                        } catch(Exception) {
                            if(n < 2) count = 2;
                            else count = n;
                        }
                        if(!(count > 1)) {
                            if(n < 2) count = 2;
                            else count = n;
                        }
                    }
                    Model_S.Service serv = new Model_S.Service(name,count);
                    servTyp.services.Add(serv);
                }
            }
            //initial server and service of the instance:
            if(!model_S.serverView) {
                for(int k=0; k < paramsListView.Items.Count; k++) {
                    if(instance.usedServers.Count-1 < k) {
                        Model_S.UsedServer us = new Model_S.UsedServer();
                        instance.usedServers.Add(us);
                        us.serverType = paramsListView.Items[k].Text;
                    }
                    string var = paramsListView.Items[k].SubItems[1].Text;
                    int count = 0;
                    Model_S.ExtractNameInd(ref var,ref count);
                    instance.usedServers[k].formalActualParam = var;
                    instance.usedServers[k].count = count;
                }
            }
            //save choice in model_S:
            model_S.newElemName = iniServComboBox.Text;
            model_S.newElem2Name = iniServiceComboBox.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
        private void escButton_Click(object sender,EventArgs e) {
            // escButton also has DialogResult Cancel set in InitializeComponent, so closing here
            // repeats what that property already does.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Layout for the dialog. The parameter list is anchored on all sides and the combos and
        /// buttons to the bottom, so resizing grows the list; the constructor's shrink in server
        /// view relies on this.
        /// </summary>
        private void InitializeComponent() {
            escButton = new Button();
            okButton = new Button();
            iniServComboBox = new ComboBox();
            label1 = new Label();
            nameLabel = new Label();
            kindLabel = new Label();
            iniServiceComboBox = new ComboBox();
            label2 = new Label();
            label3 = new Label();
            typeLabel = new Label();
            paramsListView = new ListView();
            typeColumnHeader = new ColumnHeader();
            varColumnHeader = new ColumnHeader();
            SuspendLayout();
            // escButton
            escButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            escButton.DialogResult = DialogResult.Cancel;
            escButton.Image = global::DedAn.Properties.Resources.delete_32_grey;
            escButton.Location = new Point(18,309);
            escButton.Name = "escButton";
            escButton.Size = new Size(43,41);
            escButton.TabIndex = 77;
            escButton.UseVisualStyleBackColor = true;
            escButton.Click += new EventHandler(escButton_Click);
            // okButton
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Image = global::DedAn.Properties.Resources.confirm_32_grey;
            okButton.Location = new Point(248,309);
            okButton.Name = "okButton";
            okButton.Size = new Size(43,41);
            okButton.TabIndex = 76;
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(okButton_Click);
            // iniServComboBox
            iniServComboBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            iniServComboBox.FormattingEnabled = true;
            iniServComboBox.Location = new Point(176,235);
            iniServComboBox.Name = "iniServComboBox";
            iniServComboBox.Size = new Size(115,21);
            iniServComboBox.TabIndex = 79;
            iniServComboBox.SelectedIndexChanged += new EventHandler(iniServComboBox_SelectedIndexChanged);
            // label1
            label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(14,238);
            label1.Name = "label1";
            label1.Size = new Size(157,13);
            label1.TabIndex = 78;
            label1.Text = "SERVER OF INITIAL SERVICE";
            // nameLabel
            nameLabel.AutoSize = true;
            nameLabel.Location = new Point(172,20);
            nameLabel.Name = "nameLabel";
            nameLabel.Size = new Size(35,13);
            nameLabel.TabIndex = 81;
            nameLabel.Text = "label1";
            // kindLabel
            kindLabel.AutoSize = true;
            kindLabel.Location = new Point(13,20);
            kindLabel.Name = "kindLabel";
            kindLabel.Size = new Size(101,13);
            kindLabel.TabIndex = 80;
            kindLabel.Text = "AGENT INSTANCE";
            // iniServiceComboBox
            iniServiceComboBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            iniServiceComboBox.FormattingEnabled = true;
            iniServiceComboBox.Location = new Point(176,273);
            iniServiceComboBox.Name = "iniServiceComboBox";
            iniServiceComboBox.Size = new Size(115,21);
            iniServiceComboBox.TabIndex = 83;
            // label2
            label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new Point(15,276);
            label2.Name = "label2";
            label2.Size = new Size(93,13);
            label2.TabIndex = 82;
            label2.Text = "INITIAL SERVICE";
            // label3
            label3.AutoSize = true;
            label3.Location = new Point(13,44);
            label3.Name = "label3";
            label3.Size = new Size(75,13);
            label3.TabIndex = 84;
            label3.Text = "AGENT TYPE";
            // typeLabel
            typeLabel.AutoSize = true;
            typeLabel.Location = new Point(172,44);
            typeLabel.Name = "typeLabel";
            typeLabel.Size = new Size(35,13);
            typeLabel.TabIndex = 85;
            typeLabel.Text = "label1";
            // paramsListView
            paramsListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            paramsListView.Columns.AddRange(new ColumnHeader[] { typeColumnHeader,varColumnHeader });
            paramsListView.Location = new Point(29,75);
            paramsListView.Name = "paramsListView";
            paramsListView.Size = new Size(244,134);
            paramsListView.TabIndex = 86;
            paramsListView.UseCompatibleStateImageBehavior = false;
            paramsListView.View = View.Details;
            // typeColumnHeader
            typeColumnHeader.Text = "SERVER TYPE";
            typeColumnHeader.Width = 120;
            // varColumnHeader
            varColumnHeader.Text = "NAME <[]>";
            varColumnHeader.Width = 120;
            // AgentIni
            AutoScaleDimensions = new SizeF(6F,13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(303,362);
            Controls.Add(paramsListView);
            Controls.Add(typeLabel);
            Controls.Add(label3);
            Controls.Add(iniServiceComboBox);
            Controls.Add(label2);
            Controls.Add(nameLabel);
            Controls.Add(kindLabel);
            Controls.Add(iniServComboBox);
            Controls.Add(label1);
            Controls.Add(escButton);
            Controls.Add(okButton);
            Name = "AgentIni";
            Text = "Agent initial service";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
