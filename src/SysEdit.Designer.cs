using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DedAn {
  partial class SysEdit {
    /// <summary>
    ///   Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    ///   true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose (bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent () {
      this.components = new System.ComponentModel.Container();
      this.modelNameTextBox = new System.Windows.Forms.TextBox();
      this.fileLabel = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.button1 = new System.Windows.Forms.Button();
      this.agentViewButton = new System.Windows.Forms.Button();
      this.systemPictureBox = new System.Windows.Forms.PictureBox();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.typElemPictureBox = new System.Windows.Forms.PictureBox();
      this.usedElemPictureBox = new System.Windows.Forms.PictureBox();
      this.servTypColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.servTypListView = new System.Windows.Forms.ListView();
      this.servStatColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.servStatListView = new System.Windows.Forms.ListView();
      this.serviceColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.servServiceListView = new System.Windows.Forms.ListView();
      this.usedServColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.usedServTypColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.usedServListView = new System.Windows.Forms.ListView();
      this.agUsedColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.agUsedTypColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.usedAgListView = new System.Windows.Forms.ListView();
      this.agTypColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.agTypListView = new System.Windows.Forms.ListView();
      this.newServTypButton = new System.Windows.Forms.Button();
      this.changeServButton = new System.Windows.Forms.Button();
      this.deleteServButton = new System.Windows.Forms.Button();
      this.newStateButton = new System.Windows.Forms.Button();
      this.changeStateButton = new System.Windows.Forms.Button();
      this.deleteStateButton = new System.Windows.Forms.Button();
      this.newServiceButton = new System.Windows.Forms.Button();
      this.changeServiceButton = new System.Windows.Forms.Button();
      this.deleteServiceButton = new System.Windows.Forms.Button();
      this.newUsedServButton = new System.Windows.Forms.Button();
      this.changeUsedServButton = new System.Windows.Forms.Button();
      this.deleteUsedServButton = new System.Windows.Forms.Button();
      this.newUsedAgButton = new System.Windows.Forms.Button();
      this.changeUsedAgButton = new System.Windows.Forms.Button();
      this.deleteUsedAgButton = new System.Windows.Forms.Button();
      this.newAgTypButton = new System.Windows.Forms.Button();
      this.changeAgTypButton = new System.Windows.Forms.Button();
      this.deleteAgTypButton = new System.Windows.Forms.Button();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.servVarColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.servVarTypColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.actServParsColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.iniStateColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.newServColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.servVarListView = new System.Windows.Forms.ListView();
      this.agVarColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.agVarTypColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.actAgParsColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.iniServColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.iniServiceColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.newAgColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.agVarListView = new System.Windows.Forms.ListView();
      this.newServVarButton = new System.Windows.Forms.Button();
      this.changeServVarButton = new System.Windows.Forms.Button();
      this.deleteServVarButton = new System.Windows.Forms.Button();
      this.newAgVarButton = new System.Windows.Forms.Button();
      this.changeAgVarButton = new System.Windows.Forms.Button();
      this.deleteAgVarButton = new System.Windows.Forms.Button();
      this.label9 = new System.Windows.Forms.Label();
      this.actionsPictureBox = new System.Windows.Forms.PictureBox();
      this.actPictureBox1 = new System.Windows.Forms.PictureBox();
      this.actPictureBox2 = new System.Windows.Forms.PictureBox();
      this.actPictureBox3 = new System.Windows.Forms.PictureBox();
      this.actPictureBox4 = new System.Windows.Forms.PictureBox();
      this.actPictureBox5 = new System.Windows.Forms.PictureBox();
      this.actPictureBox6 = new System.Windows.Forms.PictureBox();
      this.iterColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.agentColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.inpServiceColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.inpServColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.inpStateColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.inpServ2ColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.outStateColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.agent2ColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.outServiceColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.outServColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.actionListView = new System.Windows.Forms.ListView();
      this.newActionButton = new System.Windows.Forms.Button();
      this.changeActionButton = new System.Windows.Forms.Button();
      this.deleteActionButton = new System.Windows.Forms.Button();
      this.openButton = new System.Windows.Forms.Button();
      this.saveButton = new System.Windows.Forms.Button();
      this.viewButton = new System.Windows.Forms.Button();
      this.openTXTbutton = new System.Windows.Forms.Button();
      this.reloadTXTbutton = new System.Windows.Forms.Button();
      this.saveTXTbutton = new System.Windows.Forms.Button();
      this.savePromelaButton = new System.Windows.Forms.Button();
      this.ppButton = new System.Windows.Forms.Button();
      this.syntaxButton = new System.Windows.Forms.Button();
      this.viewActionsButton = new System.Windows.Forms.Button();
      this.viewPlainActButton = new System.Windows.Forms.Button();
      this.verifierComboBox = new System.Windows.Forms.ComboBox();
      this.runVerifButton = new System.Windows.Forms.Button();
      this.runVerifAgents = new System.Windows.Forms.Button();
      this.showTrailButton = new System.Windows.Forms.Button();
      this.pdfTrailButton = new System.Windows.Forms.Button();
      this.reverseTrailButton = new System.Windows.Forms.Button();
      this.uppaalTrailButton = new System.Windows.Forms.Button();
      this.customTrailButton = new System.Windows.Forms.Button();
      this.customSpaceButton = new System.Windows.Forms.Button();
      this.ddButton = new System.Windows.Forms.Button();
      this.servAutoButton = new System.Windows.Forms.Button();
      this.agAutoButton = new System.Windows.Forms.Button();
      this.simButton = new System.Windows.Forms.Button();
      this.distrCheckBox = new System.Windows.Forms.CheckBox();
      this.agTagsCheckBox = new System.Windows.Forms.CheckBox();
      this.label10 = new System.Windows.Forms.Label();
      this.noRedRadioButton = new System.Windows.Forms.RadioButton();
      this.red1radioButton = new System.Windows.Forms.RadioButton();
      this.red2radioButton = new System.Windows.Forms.RadioButton();
      this.red3radioButton = new System.Windows.Forms.RadioButton();
      this.button2 = new System.Windows.Forms.Button();
      this.button3 = new System.Windows.Forms.Button();
      this.button4 = new System.Windows.Forms.Button();
      this.panel2 = new System.Windows.Forms.Panel();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.writeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.writeXMLtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.writePMLtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.writeSMVtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.writeUPPtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.writeTimelessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.writePetriNetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.writeTextPetriNetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.viewXMLtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewPMLtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewSMVtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewUPPtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewTimelessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewIMDStoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewActionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.plainActionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewIMDSsyntaxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewPetriNetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.viewTextPetriNetCodeTXTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.servTypContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.showIMDStoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.showPromelaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.varContextMenuStrip_Server = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.showVarsIMDStoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.showVarsPromelaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.agTypContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.showVarsAndAgentTypesIMDSCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.showPromelaCodeForAgentTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.varContextMenuStrip_Agent = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.showVarsAndServerTypesIMDScodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.showVarsAndServerTypesPromelaCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.modelContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.modelShowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.writeContextMenuStrip.SuspendLayout();
      this.viewContextMenuStrip.SuspendLayout();
      this.servTypContextMenuStrip.SuspendLayout();
      this.varContextMenuStrip_Server.SuspendLayout();
      this.agTypContextMenuStrip.SuspendLayout();
      this.varContextMenuStrip_Agent.SuspendLayout();
      this.modelContextMenuStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.systemPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.typElemPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.usedElemPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.actionsPictureBox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox5)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox6)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
      this.SuspendLayout();
      // 
      // modelNameTextBox
      // 
      this.modelNameTextBox.Location = new System.Drawing.Point(8, 8);
      this.modelNameTextBox.Name = "modelNameTextBox";
      this.modelNameTextBox.Size = new System.Drawing.Size(200, 20);
      this.modelNameTextBox.TabIndex = 0;
      this.modelNameTextBox.Leave += new System.EventHandler(this.modelNameTextBox_Leave);
      this.modelNameTextBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.modelNameTextBox_MouseClick);
      // 
      // fileLabel
      // 
      this.fileLabel.AutoSize = true;
      this.fileLabel.Location = new System.Drawing.Point(216, 11);
      this.fileLabel.Name = "fileLabel";
      this.fileLabel.Size = new System.Drawing.Size(100, 13);
      this.fileLabel.TabIndex = 1;
      this.fileLabel.Text = "";
      // 
      // panel1
      // 
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel1.Location = new System.Drawing.Point(922, 6);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(40, 25);
      this.panel1.TabIndex = 2;
      // 
      // button1
      // 
      this.button1.Location = new System.Drawing.Point(968, 7);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(90, 23);
      this.button1.TabIndex = 3;
      this.button1.Text = "DISPLAY";
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // agentViewButton
      // 
      this.agentViewButton.Location = new System.Drawing.Point(1062, 7);
      this.agentViewButton.Name = "agentViewButton";
      this.agentViewButton.Size = new System.Drawing.Size(100, 23);
      this.agentViewButton.TabIndex = 4;
      this.agentViewButton.Text = "AGENT VIEW";
      this.agentViewButton.Click += new System.EventHandler(this.agentViewButton_Click);
      // 
      // systemPictureBox
      // 
      this.systemPictureBox.Location = new System.Drawing.Point(8, 31);
      this.systemPictureBox.Name = "systemPictureBox";
      this.systemPictureBox.Size = new System.Drawing.Size(200, 4);
      this.systemPictureBox.TabIndex = 5;
      this.systemPictureBox.TabStop = false;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(8, 38);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(100, 13);
      this.label1.TabIndex = 6;
      this.label1.Text = "SERVER TYPES";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(196, 38);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(100, 13);
      this.label2.TabIndex = 7;
      this.label2.Text = "STATES";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(384, 38);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(100, 13);
      this.label3.TabIndex = 8;
      this.label3.Text = "SERVICES";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(572, 38);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(100, 13);
      this.label4.TabIndex = 9;
      this.label4.Text = "USED SERVERS";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(790, 38);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(100, 13);
      this.label5.TabIndex = 10;
      this.label5.Text = "USED AGENTS";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(1008, 38);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(100, 13);
      this.label6.TabIndex = 11;
      this.label6.Text = "AGENT TYPES";
      // 
      // typElemPictureBox
      // 
      this.typElemPictureBox.Location = new System.Drawing.Point(8, 56);
      this.typElemPictureBox.Name = "typElemPictureBox";
      this.typElemPictureBox.Size = new System.Drawing.Size(556, 4);
      this.typElemPictureBox.TabIndex = 12;
      this.typElemPictureBox.TabStop = false;
      // 
      // usedElemPictureBox
      // 
      this.usedElemPictureBox.Location = new System.Drawing.Point(572, 56);
      this.usedElemPictureBox.Name = "usedElemPictureBox";
      this.usedElemPictureBox.Size = new System.Drawing.Size(428, 4);
      this.usedElemPictureBox.TabIndex = 13;
      this.usedElemPictureBox.TabStop = false;
      // 
      // servTypColumnHeader
      // 
      this.servTypColumnHeader.Text = "SERVER TYPE";
      this.servTypColumnHeader.Width = 170;
      // 
      // servTypListView
      // 
      this.servTypListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.servTypColumnHeader});
      this.servTypListView.FullRowSelect = true;
      this.servTypListView.HideSelection = false;
      this.servTypListView.Location = new System.Drawing.Point(8, 62);
      this.servTypListView.MultiSelect = false;
      this.servTypListView.Name = "servTypListView";
      this.servTypListView.Size = new System.Drawing.Size(180, 158);
      this.servTypListView.TabIndex = 14;
      this.servTypListView.View = System.Windows.Forms.View.Details;
      this.servTypListView.SelectedIndexChanged += new System.EventHandler(this.servTypListView_SelectedIndexChanged_1);
      this.servTypListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.servTypListView_MouseClick);
      // 
      // servStatColumnHeader
      // 
      this.servStatColumnHeader.Text = "STATE";
      this.servStatColumnHeader.Width = 170;
      // 
      // servStatListView
      // 
      this.servStatListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.servStatColumnHeader});
      this.servStatListView.FullRowSelect = true;
      this.servStatListView.HideSelection = false;
      this.servStatListView.Location = new System.Drawing.Point(196, 62);
      this.servStatListView.MultiSelect = false;
      this.servStatListView.Name = "servStatListView";
      this.servStatListView.Size = new System.Drawing.Size(180, 158);
      this.servStatListView.TabIndex = 15;
      this.servStatListView.View = System.Windows.Forms.View.Details;
      // 
      // serviceColumnHeader
      // 
      this.serviceColumnHeader.Text = "SERVICE";
      this.serviceColumnHeader.Width = 170;
      // 
      // servServiceListView
      // 
      this.servServiceListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.serviceColumnHeader});
      this.servServiceListView.FullRowSelect = true;
      this.servServiceListView.HideSelection = false;
      this.servServiceListView.Location = new System.Drawing.Point(384, 62);
      this.servServiceListView.MultiSelect = false;
      this.servServiceListView.Name = "servServiceListView";
      this.servServiceListView.Size = new System.Drawing.Size(180, 158);
      this.servServiceListView.TabIndex = 16;
      this.servServiceListView.View = System.Windows.Forms.View.Details;
      // 
      // usedServColumnHeader
      // 
      this.usedServColumnHeader.Text = "NAME";
      this.usedServColumnHeader.Width = 100;
      // 
      // usedServTypColumnHeader
      // 
      this.usedServTypColumnHeader.Text = "SERVER TYPE";
      this.usedServTypColumnHeader.Width = 100;
      // 
      // usedServListView
      // 
      this.usedServListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.usedServColumnHeader,
      this.usedServTypColumnHeader});
      this.usedServListView.FullRowSelect = true;
      this.usedServListView.HideSelection = false;
      this.usedServListView.Location = new System.Drawing.Point(572, 62);
      this.usedServListView.MultiSelect = false;
      this.usedServListView.Name = "usedServListView";
      this.usedServListView.Size = new System.Drawing.Size(210, 158);
      this.usedServListView.TabIndex = 17;
      this.usedServListView.View = System.Windows.Forms.View.Details;
      // 
      // agUsedColumnHeader
      // 
      this.agUsedColumnHeader.Text = "NAME";
      this.agUsedColumnHeader.Width = 100;
      // 
      // agUsedTypColumnHeader
      // 
      this.agUsedTypColumnHeader.Text = "AGENT TYPE";
      this.agUsedTypColumnHeader.Width = 100;
      // 
      // usedAgListView
      // 
      this.usedAgListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.agUsedColumnHeader,
      this.agUsedTypColumnHeader});
      this.usedAgListView.FullRowSelect = true;
      this.usedAgListView.HideSelection = false;
      this.usedAgListView.Location = new System.Drawing.Point(790, 62);
      this.usedAgListView.MultiSelect = false;
      this.usedAgListView.Name = "usedAgListView";
      this.usedAgListView.Size = new System.Drawing.Size(210, 158);
      this.usedAgListView.TabIndex = 18;
      this.usedAgListView.View = System.Windows.Forms.View.Details;
      // 
      // agTypColumnHeader
      // 
      this.agTypColumnHeader.Text = "AGENT TYPE";
      this.agTypColumnHeader.Width = 170;
      // 
      // agTypListView
      // 
      this.agTypListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.agTypColumnHeader});
      this.agTypListView.FullRowSelect = true;
      this.agTypListView.HideSelection = false;
      this.agTypListView.Location = new System.Drawing.Point(1008, 62);
      this.agTypListView.MultiSelect = false;
      this.agTypListView.Name = "agTypListView";
      this.agTypListView.Size = new System.Drawing.Size(180, 158);
      this.agTypListView.TabIndex = 19;
      this.agTypListView.View = System.Windows.Forms.View.Details;
      this.agTypListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.agTypListView_MouseClick_1);
      this.agTypListView.SelectedIndexChanged += new System.EventHandler(this.agTypListView_SelectedIndexChanged);
      // 
      // newServTypButton
      // 
      this.newServTypButton.Location = new System.Drawing.Point(8, 224);
      this.newServTypButton.Name = "newServTypButton";
      this.newServTypButton.Size = new System.Drawing.Size(56, 23);
      this.newServTypButton.TabIndex = 20;
      this.newServTypButton.Text = "new";
      this.newServTypButton.Click += new System.EventHandler(this.newServTypButton_Click);
      // 
      // changeServButton
      // 
      this.changeServButton.Location = new System.Drawing.Point(68, 224);
      this.changeServButton.Name = "changeServButton";
      this.changeServButton.Size = new System.Drawing.Size(56, 23);
      this.changeServButton.TabIndex = 21;
      this.changeServButton.Text = "change";
      this.changeServButton.Click += new System.EventHandler(this.changeServButton_Click);
      // 
      // deleteServButton
      // 
      this.deleteServButton.Location = new System.Drawing.Point(128, 224);
      this.deleteServButton.Name = "deleteServButton";
      this.deleteServButton.Size = new System.Drawing.Size(56, 23);
      this.deleteServButton.TabIndex = 22;
      this.deleteServButton.Text = "delete";
      this.deleteServButton.Click += new System.EventHandler(this.deleteServButton_Click);
      // 
      // newStateButton
      // 
      this.newStateButton.Location = new System.Drawing.Point(196, 224);
      this.newStateButton.Name = "newStateButton";
      this.newStateButton.Size = new System.Drawing.Size(56, 23);
      this.newStateButton.TabIndex = 23;
      this.newStateButton.Text = "new";
      this.newStateButton.Click += new System.EventHandler(this.newStateButton_Click);
      // 
      // changeStateButton
      // 
      this.changeStateButton.Location = new System.Drawing.Point(256, 224);
      this.changeStateButton.Name = "changeStateButton";
      this.changeStateButton.Size = new System.Drawing.Size(56, 23);
      this.changeStateButton.TabIndex = 24;
      this.changeStateButton.Text = "change";
      this.changeStateButton.Click += new System.EventHandler(this.changeStateButton_Click);
      // 
      // deleteStateButton
      // 
      this.deleteStateButton.Location = new System.Drawing.Point(316, 224);
      this.deleteStateButton.Name = "deleteStateButton";
      this.deleteStateButton.Size = new System.Drawing.Size(56, 23);
      this.deleteStateButton.TabIndex = 25;
      this.deleteStateButton.Text = "delete";
      this.deleteStateButton.Click += new System.EventHandler(this.deleteStateButton_Click);
      // 
      // newServiceButton
      // 
      this.newServiceButton.Location = new System.Drawing.Point(384, 224);
      this.newServiceButton.Name = "newServiceButton";
      this.newServiceButton.Size = new System.Drawing.Size(56, 23);
      this.newServiceButton.TabIndex = 26;
      this.newServiceButton.Text = "new";
      this.newServiceButton.Click += new System.EventHandler(this.newServiceButton_Click);
      // 
      // changeServiceButton
      // 
      this.changeServiceButton.Location = new System.Drawing.Point(444, 224);
      this.changeServiceButton.Name = "changeServiceButton";
      this.changeServiceButton.Size = new System.Drawing.Size(56, 23);
      this.changeServiceButton.TabIndex = 27;
      this.changeServiceButton.Text = "change";
      this.changeServiceButton.Click += new System.EventHandler(this.changeServiceButton_Click);
      // 
      // deleteServiceButton
      // 
      this.deleteServiceButton.Location = new System.Drawing.Point(504, 224);
      this.deleteServiceButton.Name = "deleteServiceButton";
      this.deleteServiceButton.Size = new System.Drawing.Size(56, 23);
      this.deleteServiceButton.TabIndex = 28;
      this.deleteServiceButton.Text = "delete";
      this.deleteServiceButton.Click += new System.EventHandler(this.deleteServiceButton_Click);
      // 
      // newUsedServButton
      // 
      this.newUsedServButton.Location = new System.Drawing.Point(572, 224);
      this.newUsedServButton.Name = "newUsedServButton";
      this.newUsedServButton.Size = new System.Drawing.Size(56, 23);
      this.newUsedServButton.TabIndex = 29;
      this.newUsedServButton.Text = "new";
      this.newUsedServButton.Click += new System.EventHandler(this.newUsedServButton_Click);
      // 
      // changeUsedServButton
      // 
      this.changeUsedServButton.Location = new System.Drawing.Point(632, 224);
      this.changeUsedServButton.Name = "changeUsedServButton";
      this.changeUsedServButton.Size = new System.Drawing.Size(56, 23);
      this.changeUsedServButton.TabIndex = 30;
      this.changeUsedServButton.Text = "change";
      this.changeUsedServButton.Click += new System.EventHandler(this.changeUsedServButton_Click);
      // 
      // deleteUsedServButton
      // 
      this.deleteUsedServButton.Location = new System.Drawing.Point(692, 224);
      this.deleteUsedServButton.Name = "deleteUsedServButton";
      this.deleteUsedServButton.Size = new System.Drawing.Size(56, 23);
      this.deleteUsedServButton.TabIndex = 31;
      this.deleteUsedServButton.Text = "delete";
      this.deleteUsedServButton.Click += new System.EventHandler(this.deleteUsedServButton_Click);
      // 
      // newUsedAgButton
      // 
      this.newUsedAgButton.Location = new System.Drawing.Point(790, 224);
      this.newUsedAgButton.Name = "newUsedAgButton";
      this.newUsedAgButton.Size = new System.Drawing.Size(56, 23);
      this.newUsedAgButton.TabIndex = 32;
      this.newUsedAgButton.Text = "new";
      this.newUsedAgButton.Click += new System.EventHandler(this.newUsedAgButton_Click);
      // 
      // changeUsedAgButton
      // 
      this.changeUsedAgButton.Location = new System.Drawing.Point(850, 224);
      this.changeUsedAgButton.Name = "changeUsedAgButton";
      this.changeUsedAgButton.Size = new System.Drawing.Size(56, 23);
      this.changeUsedAgButton.TabIndex = 33;
      this.changeUsedAgButton.Text = "change";
      this.changeUsedAgButton.Click += new System.EventHandler(this.changeUsedAgButton_Click);
      // 
      // deleteUsedAgButton
      // 
      this.deleteUsedAgButton.Location = new System.Drawing.Point(910, 224);
      this.deleteUsedAgButton.Name = "deleteUsedAgButton";
      this.deleteUsedAgButton.Size = new System.Drawing.Size(56, 23);
      this.deleteUsedAgButton.TabIndex = 34;
      this.deleteUsedAgButton.Text = "delete";
      this.deleteUsedAgButton.Click += new System.EventHandler(this.deleteUsedAgButton_Click);
      // 
      // newAgTypButton
      // 
      this.newAgTypButton.Location = new System.Drawing.Point(1008, 224);
      this.newAgTypButton.Name = "newAgTypButton";
      this.newAgTypButton.Size = new System.Drawing.Size(56, 23);
      this.newAgTypButton.TabIndex = 35;
      this.newAgTypButton.Text = "new";
      this.newAgTypButton.Click += new System.EventHandler(this.newAgTypButton_Click);
      // 
      // changeAgTypButton
      // 
      this.changeAgTypButton.Location = new System.Drawing.Point(1068, 224);
      this.changeAgTypButton.Name = "changeAgTypButton";
      this.changeAgTypButton.Size = new System.Drawing.Size(56, 23);
      this.changeAgTypButton.TabIndex = 36;
      this.changeAgTypButton.Text = "change";
      this.changeAgTypButton.Click += new System.EventHandler(this.changeAgTypButton_Click);
      // 
      // deleteAgTypButton
      // 
      this.deleteAgTypButton.Location = new System.Drawing.Point(1128, 224);
      this.deleteAgTypButton.Name = "deleteAgTypButton";
      this.deleteAgTypButton.Size = new System.Drawing.Size(56, 23);
      this.deleteAgTypButton.TabIndex = 37;
      this.deleteAgTypButton.Text = "delete";
      this.deleteAgTypButton.Click += new System.EventHandler(this.deleteAgTypButton_Click);
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(8, 256);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(100, 13);
      this.label7.TabIndex = 38;
      this.label7.Text = "SERVER VARIABLES";
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(620, 256);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(100, 13);
      this.label8.TabIndex = 39;
      this.label8.Text = "AGENT VARIABLES";
      // 
      // servVarColumnHeader
      // 
      this.servVarColumnHeader.Text = "NAME";
      this.servVarColumnHeader.Width = 130;
      // 
      // servVarTypColumnHeader
      // 
      this.servVarTypColumnHeader.Text = "SERVER TYPE";
      this.servVarTypColumnHeader.Width = 130;
      // 
      // actServParsColumnHeader
      // 
      this.actServParsColumnHeader.Text = "PARAMETERS";
      this.actServParsColumnHeader.Width = 120;
      // 
      // iniStateColumnHeader
      // 
      this.iniStateColumnHeader.Text = "INITIAL STATE";
      this.iniStateColumnHeader.Width = 120;
      // 
      // newServColumnHeader
      // 
      this.newServColumnHeader.Text = "";
      this.newServColumnHeader.Width = 0;
      // 
      // servVarListView
      // 
      this.servVarListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.servVarColumnHeader,
      this.servVarTypColumnHeader,
      this.actServParsColumnHeader,
      this.iniStateColumnHeader,
      this.newServColumnHeader});
      this.servVarListView.FullRowSelect = true;
      this.servVarListView.HideSelection = false;
      this.servVarListView.Location = new System.Drawing.Point(8, 272);
      this.servVarListView.MultiSelect = false;
      this.servVarListView.Name = "servVarListView";
      this.servVarListView.Size = new System.Drawing.Size(600, 128);
      this.servVarListView.TabIndex = 40;
      this.servVarListView.View = System.Windows.Forms.View.Details;
      this.servVarListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.varListView_MouseClick);
      // 
      // agVarColumnHeader
      // 
      this.agVarColumnHeader.Text = "NAME";
      this.agVarColumnHeader.Width = 120;
      // 
      // agVarTypColumnHeader
      // 
      this.agVarTypColumnHeader.Text = "AGENT TYPE";
      this.agVarTypColumnHeader.Width = 120;
      // 
      // actAgParsColumnHeader
      // 
      this.actAgParsColumnHeader.Text = "PARAMETERS";
      this.actAgParsColumnHeader.Width = 110;
      // 
      // iniServColumnHeader
      // 
      this.iniServColumnHeader.Text = "INITIAL SERVER";
      this.iniServColumnHeader.Width = 120;
      // 
      // iniServiceColumnHeader
      // 
      this.iniServiceColumnHeader.Text = "INITIAL SERVICE";
      this.iniServiceColumnHeader.Width = 120;
      // 
      // newAgColumnHeader
      // 
      this.newAgColumnHeader.Text = "";
      this.newAgColumnHeader.Width = 0;
      // 
      // agVarListView
      // 
      this.agVarListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.agVarColumnHeader,
      this.agVarTypColumnHeader,
      this.actAgParsColumnHeader,
      this.iniServColumnHeader,
      this.iniServiceColumnHeader,
      this.newAgColumnHeader});
      this.agVarListView.FullRowSelect = true;
      this.agVarListView.HideSelection = false;
      this.agVarListView.Location = new System.Drawing.Point(620, 272);
      this.agVarListView.MultiSelect = false;
      this.agVarListView.Name = "agVarListView";
      this.agVarListView.Size = new System.Drawing.Size(620, 128);
      this.agVarListView.TabIndex = 41;
      this.agVarListView.View = System.Windows.Forms.View.Details;
      this.agVarListView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.varListView_MouseClick);
      // 
      // newServVarButton
      // 
      this.newServVarButton.Location = new System.Drawing.Point(8, 404);
      this.newServVarButton.Name = "newServVarButton";
      this.newServVarButton.Size = new System.Drawing.Size(56, 23);
      this.newServVarButton.TabIndex = 42;
      this.newServVarButton.Text = "new";
      this.newServVarButton.Click += new System.EventHandler(this.newServVarButton_Click);
      // 
      // changeServVarButton
      // 
      this.changeServVarButton.Location = new System.Drawing.Point(68, 404);
      this.changeServVarButton.Name = "changeServVarButton";
      this.changeServVarButton.Size = new System.Drawing.Size(56, 23);
      this.changeServVarButton.TabIndex = 43;
      this.changeServVarButton.Text = "change";
      this.changeServVarButton.Click += new System.EventHandler(this.changeServVarButton_Click);
      // 
      // deleteServVarButton
      // 
      this.deleteServVarButton.Location = new System.Drawing.Point(128, 404);
      this.deleteServVarButton.Name = "deleteServVarButton";
      this.deleteServVarButton.Size = new System.Drawing.Size(56, 23);
      this.deleteServVarButton.TabIndex = 44;
      this.deleteServVarButton.Text = "delete";
      this.deleteServVarButton.Click += new System.EventHandler(this.deleteServVarButton_Click);
      // 
      // newAgVarButton
      // 
      this.newAgVarButton.Location = new System.Drawing.Point(620, 404);
      this.newAgVarButton.Name = "newAgVarButton";
      this.newAgVarButton.Size = new System.Drawing.Size(56, 23);
      this.newAgVarButton.TabIndex = 45;
      this.newAgVarButton.Text = "new";
      this.newAgVarButton.Click += new System.EventHandler(this.newAgVarButton_Click);
      // 
      // changeAgVarButton
      // 
      this.changeAgVarButton.Location = new System.Drawing.Point(680, 404);
      this.changeAgVarButton.Name = "changeAgVarButton";
      this.changeAgVarButton.Size = new System.Drawing.Size(56, 23);
      this.changeAgVarButton.TabIndex = 46;
      this.changeAgVarButton.Text = "change";
      this.changeAgVarButton.Click += new System.EventHandler(this.changeAgVarButton_Click);
      // 
      // deleteAgVarButton
      // 
      this.deleteAgVarButton.Location = new System.Drawing.Point(740, 404);
      this.deleteAgVarButton.Name = "deleteAgVarButton";
      this.deleteAgVarButton.Size = new System.Drawing.Size(56, 23);
      this.deleteAgVarButton.TabIndex = 47;
      this.deleteAgVarButton.Text = "delete";
      this.deleteAgVarButton.Click += new System.EventHandler(this.deleteAgVarButton_Click);
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(8, 436);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(100, 13);
      this.label9.TabIndex = 48;
      this.label9.Text = "ACTIONS";
      // 
      // actionsPictureBox
      // 
      this.actionsPictureBox.Location = new System.Drawing.Point(70, 441);
      this.actionsPictureBox.Name = "actionsPictureBox";
      this.actionsPictureBox.Size = new System.Drawing.Size(130, 4);
      this.actionsPictureBox.TabIndex = 49;
      this.actionsPictureBox.TabStop = false;
      this.actionsPictureBox.Click += new System.EventHandler(this.actionsPictureBox_Click);
      // 
      // actPictureBox1
      // 
      this.actPictureBox1.Location = new System.Drawing.Point(88, 450);
      this.actPictureBox1.Name = "actPictureBox1";
      this.actPictureBox1.Size = new System.Drawing.Size(170, 4);
      this.actPictureBox1.TabIndex = 50;
      this.actPictureBox1.TabStop = false;
      // 
      // actPictureBox2
      // 
      this.actPictureBox2.Location = new System.Drawing.Point(268, 450);
      this.actPictureBox2.Name = "actPictureBox2";
      this.actPictureBox2.Size = new System.Drawing.Size(170, 4);
      this.actPictureBox2.TabIndex = 51;
      this.actPictureBox2.TabStop = false;
      // 
      // actPictureBox3
      // 
      this.actPictureBox3.Location = new System.Drawing.Point(448, 450);
      this.actPictureBox3.Name = "actPictureBox3";
      this.actPictureBox3.Size = new System.Drawing.Size(170, 4);
      this.actPictureBox3.TabIndex = 52;
      this.actPictureBox3.TabStop = false;
      // 
      // actPictureBox4
      // 
      this.actPictureBox4.Location = new System.Drawing.Point(628, 450);
      this.actPictureBox4.Name = "actPictureBox4";
      this.actPictureBox4.Size = new System.Drawing.Size(170, 4);
      this.actPictureBox4.TabIndex = 53;
      this.actPictureBox4.TabStop = false;
      // 
      // actPictureBox5
      // 
      this.actPictureBox5.Location = new System.Drawing.Point(808, 450);
      this.actPictureBox5.Name = "actPictureBox5";
      this.actPictureBox5.Size = new System.Drawing.Size(170, 4);
      this.actPictureBox5.TabIndex = 54;
      this.actPictureBox5.TabStop = false;
      // 
      // actPictureBox6
      // 
      this.actPictureBox6.Location = new System.Drawing.Point(988, 450);
      this.actPictureBox6.Name = "actPictureBox6";
      this.actPictureBox6.Size = new System.Drawing.Size(170, 4);
      this.actPictureBox6.TabIndex = 55;
      this.actPictureBox6.TabStop = false;
      // 
      // iterColumnHeader
      // 
      this.iterColumnHeader.Text = "REPEATERS";
      this.iterColumnHeader.Width = 80;
      // 
      // agentColumnHeader
      // 
      this.agentColumnHeader.Text = "AGENT PARAM";
      this.agentColumnHeader.Width = 110;
      // 
      // inpServiceColumnHeader
      // 
      this.inpServiceColumnHeader.Text = "SERVICE";
      this.inpServiceColumnHeader.Width = 110;
      // 
      // inpServColumnHeader
      // 
      this.inpServColumnHeader.Text = "SERVER PARAM";
      this.inpServColumnHeader.Width = 110;
      // 
      // inpStateColumnHeader
      // 
      this.inpStateColumnHeader.Text = "STATE";
      this.inpStateColumnHeader.Width = 110;
      // 
      // inpServ2ColumnHeader
      // 
      this.inpServ2ColumnHeader.Text = "SERVER PARAM";
      this.inpServ2ColumnHeader.Width = 110;
      // 
      // outStateColumnHeader
      // 
      this.outStateColumnHeader.Text = "NEW STATE";
      this.outStateColumnHeader.Width = 110;
      // 
      // agent2ColumnHeader
      // 
      this.agent2ColumnHeader.Text = "AGENT PARAM";
      this.agent2ColumnHeader.Width = 110;
      // 
      // outServiceColumnHeader
      // 
      this.outServiceColumnHeader.Text = "NEW SERVICE";
      this.outServiceColumnHeader.Width = 110;
      // 
      // outServColumnHeader
      // 
      this.outServColumnHeader.Text = "NEW SERVER";
      this.outServColumnHeader.Width = 110;
      // 
      // actionListView
      // 
      this.actionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
      this.iterColumnHeader,
      this.agentColumnHeader,
      this.inpServiceColumnHeader,
      this.inpServColumnHeader,
      this.inpStateColumnHeader,
      this.inpServ2ColumnHeader,
      this.outStateColumnHeader,
      this.agent2ColumnHeader,
      this.outServiceColumnHeader,
      this.outServColumnHeader});
      this.actionListView.FullRowSelect = true;
      this.actionListView.HideSelection = false;
      this.actionListView.Location = new System.Drawing.Point(8, 456);
      this.actionListView.MultiSelect = false;
      this.actionListView.Name = "actionListView";
      this.actionListView.Size = new System.Drawing.Size(1232, 170);
      this.actionListView.TabIndex = 56;
      this.actionListView.View = System.Windows.Forms.View.Details;
      // 
      // newActionButton
      // 
      this.newActionButton.Location = new System.Drawing.Point(8, 630);
      this.newActionButton.Name = "newActionButton";
      this.newActionButton.Size = new System.Drawing.Size(56, 23);
      this.newActionButton.TabIndex = 57;
      this.newActionButton.Text = "new";
      this.newActionButton.Click += new System.EventHandler(this.newActionButton_Click);
      // 
      // changeActionButton
      // 
      this.changeActionButton.Location = new System.Drawing.Point(68, 630);
      this.changeActionButton.Name = "changeActionButton";
      this.changeActionButton.Size = new System.Drawing.Size(56, 23);
      this.changeActionButton.TabIndex = 58;
      this.changeActionButton.Text = "change";
      this.changeActionButton.Click += new System.EventHandler(this.changeActionButton_Click);
      // 
      // deleteActionButton
      // 
      this.deleteActionButton.Location = new System.Drawing.Point(128, 630);
      this.deleteActionButton.Name = "deleteActionButton";
      this.deleteActionButton.Size = new System.Drawing.Size(56, 23);
      this.deleteActionButton.TabIndex = 59;
      this.deleteActionButton.Text = "delete";
      this.deleteActionButton.Click += new System.EventHandler(this.deleteActionButton_Click);
      // 
      // openButton
      // 
      this.openButton.Location = new System.Drawing.Point(8, 664);
      this.openButton.Name = "openButton";
      this.openButton.Size = new System.Drawing.Size(96, 23);
      this.openButton.TabIndex = 60;
      this.openButton.Text = "OPEN";
      this.openButton.Click += new System.EventHandler(this.openButton_Click);
      // 
      // saveButton
      // 
      this.saveButton.Location = new System.Drawing.Point(110, 664);
      this.saveButton.Name = "saveButton";
      this.saveButton.Size = new System.Drawing.Size(96, 23);
      this.saveButton.TabIndex = 61;
      this.saveButton.Text = "SAVE";
      this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
      // 
      // viewButton
      // 
      this.viewButton.Location = new System.Drawing.Point(212, 664);
      this.viewButton.Name = "viewButton";
      this.viewButton.Size = new System.Drawing.Size(96, 23);
      this.viewButton.TabIndex = 62;
      this.viewButton.Text = "VIEW";
      this.viewButton.Click += new System.EventHandler(this.viewButton_Click);
      // 
      // openTXTbutton
      // 
      this.openTXTbutton.Location = new System.Drawing.Point(314, 664);
      this.openTXTbutton.Name = "openTXTbutton";
      this.openTXTbutton.Size = new System.Drawing.Size(96, 23);
      this.openTXTbutton.TabIndex = 63;
      this.openTXTbutton.Text = "OPEN TXT";
      this.openTXTbutton.Click += new System.EventHandler(this.openTXTbutton_Click);
      // 
      // reloadTXTbutton
      // 
      this.reloadTXTbutton.Location = new System.Drawing.Point(416, 664);
      this.reloadTXTbutton.Name = "reloadTXTbutton";
      this.reloadTXTbutton.Size = new System.Drawing.Size(96, 23);
      this.reloadTXTbutton.TabIndex = 64;
      this.reloadTXTbutton.Text = "RELOAD";
      this.reloadTXTbutton.Click += new System.EventHandler(this.reloadTXTbutton_Click);
      // 
      // saveTXTbutton
      // 
      this.saveTXTbutton.Location = new System.Drawing.Point(518, 664);
      this.saveTXTbutton.Name = "saveTXTbutton";
      this.saveTXTbutton.Size = new System.Drawing.Size(96, 23);
      this.saveTXTbutton.TabIndex = 65;
      this.saveTXTbutton.Text = "SAVE TXT";
      this.saveTXTbutton.Click += new System.EventHandler(this.saveTXTbutton_Click);
      // 
      // savePromelaButton
      // 
      this.savePromelaButton.Location = new System.Drawing.Point(620, 664);
      this.savePromelaButton.Name = "savePromelaButton";
      this.savePromelaButton.Size = new System.Drawing.Size(110, 23);
      this.savePromelaButton.TabIndex = 66;
      this.savePromelaButton.Text = "SAVE PROMELA";
      this.savePromelaButton.Click += new System.EventHandler(this.writePMLtoolStripMenuItem_Click);
      // 
      // ppButton
      // 
      this.ppButton.Location = new System.Drawing.Point(736, 664);
      this.ppButton.Name = "ppButton";
      this.ppButton.Size = new System.Drawing.Size(96, 23);
      this.ppButton.TabIndex = 67;
      this.ppButton.Text = "PREPROCESS";
      this.ppButton.Click += new System.EventHandler(this.ppButton_Click);
      // 
      // syntaxButton
      // 
      this.syntaxButton.Location = new System.Drawing.Point(838, 664);
      this.syntaxButton.Name = "syntaxButton";
      this.syntaxButton.Size = new System.Drawing.Size(96, 23);
      this.syntaxButton.TabIndex = 68;
      this.syntaxButton.Text = "SYNTAX";
      this.syntaxButton.Click += new System.EventHandler(this.viewIMDSsyntaxToolStripMenuItem_Click);
      // 
      // viewActionsButton
      // 
      this.viewActionsButton.Location = new System.Drawing.Point(940, 664);
      this.viewActionsButton.Name = "viewActionsButton";
      this.viewActionsButton.Size = new System.Drawing.Size(110, 23);
      this.viewActionsButton.TabIndex = 69;
      this.viewActionsButton.Text = "VIEW ACTIONS";
      this.viewActionsButton.Click += new System.EventHandler(this.viewActionsToolStripMenuItem_Click);
      // 
      // viewPlainActButton
      // 
      this.viewPlainActButton.Location = new System.Drawing.Point(1056, 664);
      this.viewPlainActButton.Name = "viewPlainActButton";
      this.viewPlainActButton.Size = new System.Drawing.Size(110, 23);
      this.viewPlainActButton.TabIndex = 70;
      this.viewPlainActButton.Text = "PLAIN ACTIONS";
      this.viewPlainActButton.Click += new System.EventHandler(this.plainActionsToolStripMenuItem_Click);
      // 
      // verifierComboBox
      // 
      this.verifierComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.verifierComboBox.FormattingEnabled = true;
      this.verifierComboBox.Items.AddRange(new object[] {
      "TempoRG",
      "2 vagabonds",
      "Bounded",
      "Spin"});
      this.verifierComboBox.Location = new System.Drawing.Point(8, 695);
      this.verifierComboBox.Name = "verifierComboBox";
      this.verifierComboBox.SelectedIndex = 0;
      this.verifierComboBox.Size = new System.Drawing.Size(110, 21);
      this.verifierComboBox.TabIndex = 71;
      // 
      // runVerifButton
      // 
      this.runVerifButton.Location = new System.Drawing.Point(124, 694);
      this.runVerifButton.Name = "runVerifButton";
      this.runVerifButton.Size = new System.Drawing.Size(150, 23);
      this.runVerifButton.TabIndex = 72;
      this.runVerifButton.Text = "VERIFICATION";
      this.runVerifButton.Click += new System.EventHandler(this.runVerifButton_Click);
      // 
      // runVerifAgents
      // 
      this.runVerifAgents.Location = new System.Drawing.Point(280, 694);
      this.runVerifAgents.Name = "runVerifAgents";
      this.runVerifAgents.Size = new System.Drawing.Size(150, 23);
      this.runVerifAgents.TabIndex = 73;
      this.runVerifAgents.Text = "VERIFICATION-AGENTS";
      this.runVerifAgents.Visible = false;
      this.runVerifAgents.Click += new System.EventHandler(this.runVerifAgents_Click);
      // 
      // showTrailButton
      // 
      this.showTrailButton.Location = new System.Drawing.Point(436, 694);
      this.showTrailButton.Name = "showTrailButton";
      this.showTrailButton.Size = new System.Drawing.Size(96, 23);
      this.showTrailButton.TabIndex = 74;
      this.showTrailButton.Text = "SHOW TRAIL";
      this.showTrailButton.Visible = false;
      this.showTrailButton.Click += new System.EventHandler(this.showTrailButton_Click);
      // 
      // pdfTrailButton
      // 
      this.pdfTrailButton.Location = new System.Drawing.Point(538, 694);
      this.pdfTrailButton.Name = "pdfTrailButton";
      this.pdfTrailButton.Size = new System.Drawing.Size(96, 23);
      this.pdfTrailButton.TabIndex = 75;
      this.pdfTrailButton.Text = "PDF TRAIL";
      this.pdfTrailButton.Click += new System.EventHandler(this.pdfTrailButton_Click);
      // 
      // reverseTrailButton
      // 
      this.reverseTrailButton.Location = new System.Drawing.Point(640, 694);
      this.reverseTrailButton.Name = "reverseTrailButton";
      this.reverseTrailButton.Size = new System.Drawing.Size(106, 23);
      this.reverseTrailButton.TabIndex = 76;
      this.reverseTrailButton.Text = "REVERSE TRAIL";
      this.reverseTrailButton.Click += new System.EventHandler(this.reverseTrailButton_Click);
      // 
      // uppaalTrailButton
      // 
      this.uppaalTrailButton.Location = new System.Drawing.Point(752, 694);
      this.uppaalTrailButton.Name = "uppaalTrailButton";
      this.uppaalTrailButton.Size = new System.Drawing.Size(106, 23);
      this.uppaalTrailButton.TabIndex = 77;
      this.uppaalTrailButton.Text = "UPPAAL TRAIL";
      this.uppaalTrailButton.Click += new System.EventHandler(this.uppaalTrailButton_Click);
      // 
      // customTrailButton
      // 
      this.customTrailButton.Location = new System.Drawing.Point(864, 694);
      this.customTrailButton.Name = "customTrailButton";
      this.customTrailButton.Size = new System.Drawing.Size(106, 23);
      this.customTrailButton.TabIndex = 78;
      this.customTrailButton.Text = "CUSTOM TRAIL";
      this.customTrailButton.Click += new System.EventHandler(this.customTrailButtonClick_1);
      // 
      // customSpaceButton
      // 
      this.customSpaceButton.Location = new System.Drawing.Point(976, 694);
      this.customSpaceButton.Name = "customSpaceButton";
      this.customSpaceButton.Size = new System.Drawing.Size(106, 23);
      this.customSpaceButton.TabIndex = 79;
      this.customSpaceButton.Text = "CUSTOM SPACE";
      this.customSpaceButton.Click += new System.EventHandler(this.customSpaceButton_Click);
      // 
      // ddButton
      // 
      this.ddButton.Location = new System.Drawing.Point(1088, 694);
      this.ddButton.Name = "ddButton";
      this.ddButton.Size = new System.Drawing.Size(60, 23);
      this.ddButton.TabIndex = 80;
      this.ddButton.Text = "DD";
      this.ddButton.Click += new System.EventHandler(this.ddButton_Click);
      // 
      // servAutoButton
      // 
      this.servAutoButton.Location = new System.Drawing.Point(8, 724);
      this.servAutoButton.Name = "servAutoButton";
      this.servAutoButton.Size = new System.Drawing.Size(130, 23);
      this.servAutoButton.TabIndex = 81;
      this.servAutoButton.Text = "SERVER AUTOMATON";
      this.servAutoButton.Visible = false;
      this.servAutoButton.Click += new System.EventHandler(this.servAutoButton_Click);
      // 
      // agAutoButton
      // 
      this.agAutoButton.Location = new System.Drawing.Point(144, 724);
      this.agAutoButton.Name = "agAutoButton";
      this.agAutoButton.Size = new System.Drawing.Size(130, 23);
      this.agAutoButton.TabIndex = 82;
      this.agAutoButton.Text = "AGENT AUTOMATON";
      this.agAutoButton.Click += new System.EventHandler(this.agAutoButton_Click);
      // 
      // simButton
      // 
      this.simButton.Location = new System.Drawing.Point(280, 724);
      this.simButton.Name = "simButton";
      this.simButton.Size = new System.Drawing.Size(100, 23);
      this.simButton.TabIndex = 83;
      this.simButton.Text = "SIMULATION";
      this.simButton.Visible = false;
      this.simButton.Click += new System.EventHandler(this.simButton_Click);
      // 
      // distrCheckBox
      // 
      this.distrCheckBox.AutoSize = true;
      this.distrCheckBox.Location = new System.Drawing.Point(396, 727);
      this.distrCheckBox.Name = "distrCheckBox";
      this.distrCheckBox.Size = new System.Drawing.Size(80, 17);
      this.distrCheckBox.TabIndex = 84;
      this.distrCheckBox.Text = "distributed";
      // 
      // agTagsCheckBox
      // 
      this.agTagsCheckBox.AutoSize = true;
      this.agTagsCheckBox.Location = new System.Drawing.Point(486, 727);
      this.agTagsCheckBox.Name = "agTagsCheckBox";
      this.agTagsCheckBox.Size = new System.Drawing.Size(80, 17);
      this.agTagsCheckBox.TabIndex = 85;
      this.agTagsCheckBox.Text = "agent tags";
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(586, 729);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(100, 13);
      this.label10.TabIndex = 86;
      this.label10.Text = "reduction";
      // 
      // noRedRadioButton
      // 
      this.noRedRadioButton.AutoSize = true;
      this.noRedRadioButton.Checked = true;
      this.noRedRadioButton.Location = new System.Drawing.Point(646, 727);
      this.noRedRadioButton.Name = "noRedRadioButton";
      this.noRedRadioButton.Size = new System.Drawing.Size(50, 17);
      this.noRedRadioButton.TabIndex = 87;
      this.noRedRadioButton.TabStop = true;
      this.noRedRadioButton.Text = "none";
      // 
      // red1radioButton
      // 
      this.red1radioButton.AutoSize = true;
      this.red1radioButton.Location = new System.Drawing.Point(702, 727);
      this.red1radioButton.Name = "red1radioButton";
      this.red1radioButton.Size = new System.Drawing.Size(50, 17);
      this.red1radioButton.TabIndex = 88;
      this.red1radioButton.Text = "red1";
      // 
      // red2radioButton
      // 
      this.red2radioButton.AutoSize = true;
      this.red2radioButton.Location = new System.Drawing.Point(758, 727);
      this.red2radioButton.Name = "red2radioButton";
      this.red2radioButton.Size = new System.Drawing.Size(50, 17);
      this.red2radioButton.TabIndex = 89;
      this.red2radioButton.Text = "red2";
      // 
      // red3radioButton
      // 
      this.red3radioButton.AutoSize = true;
      this.red3radioButton.Location = new System.Drawing.Point(814, 727);
      this.red3radioButton.Name = "red3radioButton";
      this.red3radioButton.Size = new System.Drawing.Size(50, 17);
      this.red3radioButton.TabIndex = 90;
      this.red3radioButton.Text = "red3";
      // 
      // button2
      // 
      this.button2.Location = new System.Drawing.Point(1160, 724);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(75, 23);
      this.button2.TabIndex = 91;
      this.button2.Text = "button2";
      this.button2.Visible = false;
      // 
      // button3
      // 
      this.button3.Location = new System.Drawing.Point(1160, 724);
      this.button3.Name = "button3";
      this.button3.Size = new System.Drawing.Size(75, 23);
      this.button3.TabIndex = 92;
      this.button3.Text = "button3";
      this.button3.Visible = false;
      // 
      // button4
      // 
      this.button4.Location = new System.Drawing.Point(1160, 724);
      this.button4.Name = "button4";
      this.button4.Size = new System.Drawing.Size(75, 23);
      this.button4.TabIndex = 93;
      this.button4.Text = "button4";
      this.button4.Visible = false;
      // 
      // panel2
      // 
      this.panel2.Location = new System.Drawing.Point(1160, 724);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(75, 23);
      this.panel2.TabIndex = 94;
      this.panel2.Visible = false;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Location = new System.Drawing.Point(1160, 724);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(75, 4);
      this.pictureBox1.TabIndex = 95;
      this.pictureBox1.TabStop = false;
      this.pictureBox1.Visible = false;
      // 
      // pictureBox2
      // 
      this.pictureBox2.Location = new System.Drawing.Point(1160, 724);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(75, 4);
      this.pictureBox2.TabIndex = 96;
      this.pictureBox2.TabStop = false;
      this.pictureBox2.Visible = false;
      // 
      // pictureBox3
      // 
      this.pictureBox3.Location = new System.Drawing.Point(1160, 724);
      this.pictureBox3.Name = "pictureBox3";
      this.pictureBox3.Size = new System.Drawing.Size(75, 4);
      this.pictureBox3.TabIndex = 97;
      this.pictureBox3.TabStop = false;
      this.pictureBox3.Visible = false;
      // 
      // pictureBox4
      // 
      this.pictureBox4.Location = new System.Drawing.Point(1160, 724);
      this.pictureBox4.Name = "pictureBox4";
      this.pictureBox4.Size = new System.Drawing.Size(75, 4);
      this.pictureBox4.TabIndex = 98;
      this.pictureBox4.TabStop = false;
      this.pictureBox4.Visible = false;
      // 
      // imageList1
      // 
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // writeContextMenuStrip
      // 
      this.writeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.writeXMLtoolStripMenuItem,
      this.writePMLtoolStripMenuItem,
      this.writeSMVtoolStripMenuItem,
      this.writeUPPtoolStripMenuItem,
      this.writeTimelessToolStripMenuItem,
      this.writePetriNetToolStripMenuItem,
      this.writeTextPetriNetToolStripMenuItem});
      this.writeContextMenuStrip.Name = "writeContextMenuStrip";
      this.writeContextMenuStrip.Size = new System.Drawing.Size(160, 158);
      this.writeContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.writeContextMenuStrip_Opening);
      // 
      // writeXMLtoolStripMenuItem
      // 
      this.writeXMLtoolStripMenuItem.Name = "writeXMLtoolStripMenuItem";
      this.writeXMLtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.writeXMLtoolStripMenuItem.Text = "XML";
      this.writeXMLtoolStripMenuItem.Click += new System.EventHandler(this.writeXMLtoolStripMenuItem_Click);
      // 
      // writePMLtoolStripMenuItem
      // 
      this.writePMLtoolStripMenuItem.Name = "writePMLtoolStripMenuItem";
      this.writePMLtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.writePMLtoolStripMenuItem.Text = "Promela";
      this.writePMLtoolStripMenuItem.Click += new System.EventHandler(this.writePMLtoolStripMenuItem_Click);
      // 
      // writeSMVtoolStripMenuItem
      // 
      this.writeSMVtoolStripMenuItem.Name = "writeSMVtoolStripMenuItem";
      this.writeSMVtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.writeSMVtoolStripMenuItem.Text = "SMV";
      this.writeSMVtoolStripMenuItem.Click += new System.EventHandler(this.writeSMVtoolStripMenuItem_Click);
      // 
      // writeUPPtoolStripMenuItem
      // 
      this.writeUPPtoolStripMenuItem.Name = "writeUPPtoolStripMenuItem";
      this.writeUPPtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.writeUPPtoolStripMenuItem.Text = "Uppaal";
      this.writeUPPtoolStripMenuItem.Click += new System.EventHandler(this.writeUPPtoolStripMenuItem_Click);
      // 
      // writeTimelessToolStripMenuItem
      // 
      this.writeTimelessToolStripMenuItem.Name = "writeTimelessToolStripMenuItem";
      this.writeTimelessToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.writeTimelessToolStripMenuItem.Text = "Uppaal timeless";
      this.writeTimelessToolStripMenuItem.Click += new System.EventHandler(this.write_TimelessToolStripMenuItem_Click);
      // 
      // writePetriNetToolStripMenuItem
      // 
      this.writePetriNetToolStripMenuItem.Name = "writePetriNetToolStripMenuItem";
      this.writePetriNetToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.writePetriNetToolStripMenuItem.Text = "Petri net";
      this.writePetriNetToolStripMenuItem.Click += new System.EventHandler(this.writePetriNetToolStripMenuItem_Click);
      // 
      // writeTextPetriNetToolStripMenuItem
      // 
      this.writeTextPetriNetToolStripMenuItem.Name = "writeTextPetriNetToolStripMenuItem";
      this.writeTextPetriNetToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.writeTextPetriNetToolStripMenuItem.Text = "Petri net text";
      this.writeTextPetriNetToolStripMenuItem.Click += new System.EventHandler(this.writeTextPetriNetToolStripMenuItem_Click);
      // 
      // viewContextMenuStrip
      // 
      this.viewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.viewXMLtoolStripMenuItem,
      this.viewPMLtoolStripMenuItem,
      this.viewSMVtoolStripMenuItem,
      this.viewUPPtoolStripMenuItem,
      this.viewTimelessToolStripMenuItem,
      this.viewIMDStoolStripMenuItem,
      this.viewActionsToolStripMenuItem,
      this.plainActionsToolStripMenuItem,
      this.viewIMDSsyntaxToolStripMenuItem,
      this.viewPetriNetToolStripMenuItem,
      this.viewTextPetriNetCodeTXTToolStripMenuItem});
      this.viewContextMenuStrip.Name = "viewContextMenuStrip";
      this.viewContextMenuStrip.Size = new System.Drawing.Size(160, 246);
      // 
      // viewXMLtoolStripMenuItem
      // 
      this.viewXMLtoolStripMenuItem.Name = "viewXMLtoolStripMenuItem";
      this.viewXMLtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewXMLtoolStripMenuItem.Text = "XML";
      this.viewXMLtoolStripMenuItem.Click += new System.EventHandler(this.viewXMLtoolStripMenuItem_Click);
      // 
      // viewPMLtoolStripMenuItem
      // 
      this.viewPMLtoolStripMenuItem.Name = "viewPMLtoolStripMenuItem";
      this.viewPMLtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewPMLtoolStripMenuItem.Text = "Promela";
      this.viewPMLtoolStripMenuItem.Click += new System.EventHandler(this.viewPMLtoolStripMenuItem_Click);
      // 
      // viewSMVtoolStripMenuItem
      // 
      this.viewSMVtoolStripMenuItem.Name = "viewSMVtoolStripMenuItem";
      this.viewSMVtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewSMVtoolStripMenuItem.Text = "SMV";
      this.viewSMVtoolStripMenuItem.Click += new System.EventHandler(this.viewSMVtoolStripMenuItem_Click);
      // 
      // viewUPPtoolStripMenuItem
      // 
      this.viewUPPtoolStripMenuItem.Name = "viewUPPtoolStripMenuItem";
      this.viewUPPtoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewUPPtoolStripMenuItem.Text = "Uppaal";
      this.viewUPPtoolStripMenuItem.Click += new System.EventHandler(this.viewUPPtoolStripMenuItem_Click);
      // 
      // viewTimelessToolStripMenuItem
      // 
      this.viewTimelessToolStripMenuItem.Name = "viewTimelessToolStripMenuItem";
      this.viewTimelessToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewTimelessToolStripMenuItem.Text = "Uppaal timeless";
      this.viewTimelessToolStripMenuItem.Click += new System.EventHandler(this.view_TimelessToolStripMenuItem_Click);
      // 
      // viewIMDStoolStripMenuItem
      // 
      this.viewIMDStoolStripMenuItem.Name = "viewIMDStoolStripMenuItem";
      this.viewIMDStoolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewIMDStoolStripMenuItem.Text = "IMDS";
      this.viewIMDStoolStripMenuItem.Click += new System.EventHandler(this.viewIMDStoolStripMenuItem_Click);
      // 
      // viewActionsToolStripMenuItem
      // 
      this.viewActionsToolStripMenuItem.Name = "viewActionsToolStripMenuItem";
      this.viewActionsToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewActionsToolStripMenuItem.Text = "actions";
      this.viewActionsToolStripMenuItem.Click += new System.EventHandler(this.viewActionsToolStripMenuItem_Click);
      // 
      // plainActionsToolStripMenuItem
      // 
      this.plainActionsToolStripMenuItem.Name = "plainActionsToolStripMenuItem";
      this.plainActionsToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.plainActionsToolStripMenuItem.Text = "plain actions";
      this.plainActionsToolStripMenuItem.Click += new System.EventHandler(this.plainActionsToolStripMenuItem_Click);
      // 
      // viewIMDSsyntaxToolStripMenuItem
      // 
      this.viewIMDSsyntaxToolStripMenuItem.Name = "viewIMDSsyntaxToolStripMenuItem";
      this.viewIMDSsyntaxToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewIMDSsyntaxToolStripMenuItem.Text = "IMDS syntax";
      this.viewIMDSsyntaxToolStripMenuItem.Click += new System.EventHandler(this.viewIMDSsyntaxToolStripMenuItem_Click);
      // 
      // viewPetriNetToolStripMenuItem
      // 
      this.viewPetriNetToolStripMenuItem.Name = "viewPetriNetToolStripMenuItem";
      this.viewPetriNetToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewPetriNetToolStripMenuItem.Text = "Petri net";
      this.viewPetriNetToolStripMenuItem.Click += new System.EventHandler(this.viewPetriNetToolStripMenuItem_Click);
      // 
      // viewTextPetriNetCodeTXTToolStripMenuItem
      // 
      this.viewTextPetriNetCodeTXTToolStripMenuItem.Name = "viewTextPetriNetCodeTXTToolStripMenuItem";
      this.viewTextPetriNetCodeTXTToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
      this.viewTextPetriNetCodeTXTToolStripMenuItem.Text = "Petri net text";
      this.viewTextPetriNetCodeTXTToolStripMenuItem.Click += new System.EventHandler(this.viewTextPetriNetCodeTXTToolStripMenuItem_Click);
      // 
      // servTypContextMenuStrip
      // 
      this.servTypContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.showIMDStoolStripMenuItem,
      this.showPromelaToolStripMenuItem});
      this.servTypContextMenuStrip.Name = "servTypContextMenuStrip";
      this.servTypContextMenuStrip.Size = new System.Drawing.Size(200, 48);
      // 
      // showIMDStoolStripMenuItem
      // 
      this.showIMDStoolStripMenuItem.Name = "showIMDStoolStripMenuItem";
      this.showIMDStoolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showIMDStoolStripMenuItem.Text = "show IMDS code";
      this.showIMDStoolStripMenuItem.Click += new System.EventHandler(this.showIMDStoolStripMenuItem_Click);
      // 
      // showPromelaToolStripMenuItem
      // 
      this.showPromelaToolStripMenuItem.Name = "showPromelaToolStripMenuItem";
      this.showPromelaToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showPromelaToolStripMenuItem.Text = "show Promela code";
      this.showPromelaToolStripMenuItem.Click += new System.EventHandler(this.showPromelaToolStripMenuItem_Click);
      // 
      // varContextMenuStrip_Server
      // 
      this.varContextMenuStrip_Server.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.showVarsIMDStoolStripMenuItem,
      this.showVarsPromelaToolStripMenuItem});
      this.varContextMenuStrip_Server.Name = "varContextMenuStrip_Server";
      this.varContextMenuStrip_Server.Size = new System.Drawing.Size(200, 48);
      // 
      // showVarsIMDStoolStripMenuItem
      // 
      this.showVarsIMDStoolStripMenuItem.Name = "showVarsIMDStoolStripMenuItem";
      this.showVarsIMDStoolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showVarsIMDStoolStripMenuItem.Text = "show IMDS code";
      this.showVarsIMDStoolStripMenuItem.Click += new System.EventHandler(this.showVarsToolStripMenuItem_Click);
      // 
      // showVarsPromelaToolStripMenuItem
      // 
      this.showVarsPromelaToolStripMenuItem.Name = "showVarsPromelaToolStripMenuItem";
      this.showVarsPromelaToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showVarsPromelaToolStripMenuItem.Text = "show Promela code";
      this.showVarsPromelaToolStripMenuItem.Click += new System.EventHandler(this.showVarsPromelaToolStripMenuItem_Click);
      // 
      // agTypContextMenuStrip
      // 
      this.agTypContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.showVarsAndAgentTypesIMDSCodeToolStripMenuItem,
      this.showPromelaCodeForAgentTypeToolStripMenuItem});
      this.agTypContextMenuStrip.Name = "agTypContextMenuStrip";
      this.agTypContextMenuStrip.Size = new System.Drawing.Size(200, 48);
      // 
      // showVarsAndAgentTypesIMDSCodeToolStripMenuItem
      // 
      this.showVarsAndAgentTypesIMDSCodeToolStripMenuItem.Name = "showVarsAndAgentTypesIMDSCodeToolStripMenuItem";
      this.showVarsAndAgentTypesIMDSCodeToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showVarsAndAgentTypesIMDSCodeToolStripMenuItem.Text = "show IMDS code";
      this.showVarsAndAgentTypesIMDSCodeToolStripMenuItem.Click += new System.EventHandler(this.showVarsAndAgentTypesIMDSCodeToolStripMenuItem_Click);
      // 
      // showPromelaCodeForAgentTypeToolStripMenuItem
      // 
      this.showPromelaCodeForAgentTypeToolStripMenuItem.Name = "showPromelaCodeForAgentTypeToolStripMenuItem";
      this.showPromelaCodeForAgentTypeToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showPromelaCodeForAgentTypeToolStripMenuItem.Text = "show Promela code";
      this.showPromelaCodeForAgentTypeToolStripMenuItem.Click += new System.EventHandler(this.showPromelaCodeForAgentTypeToolStripMenuItem_Click);
      // 
      // varContextMenuStrip_Agent
      // 
      this.varContextMenuStrip_Agent.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.showVarsAndServerTypesIMDScodeToolStripMenuItem,
      this.showVarsAndServerTypesPromelaCodeToolStripMenuItem});
      this.varContextMenuStrip_Agent.Name = "varContextMenuStrip_Agent";
      this.varContextMenuStrip_Agent.Size = new System.Drawing.Size(200, 48);
      // 
      // showVarsAndServerTypesIMDScodeToolStripMenuItem
      // 
      this.showVarsAndServerTypesIMDScodeToolStripMenuItem.Name = "showVarsAndServerTypesIMDScodeToolStripMenuItem";
      this.showVarsAndServerTypesIMDScodeToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showVarsAndServerTypesIMDScodeToolStripMenuItem.Text = "show IMDS code";
      this.showVarsAndServerTypesIMDScodeToolStripMenuItem.Click += new System.EventHandler(this.showVarsAndServerTypesIMDScodeToolStripMenuItem_Click);
      // 
      // showVarsAndServerTypesPromelaCodeToolStripMenuItem
      // 
      this.showVarsAndServerTypesPromelaCodeToolStripMenuItem.Name = "showVarsAndServerTypesPromelaCodeToolStripMenuItem";
      this.showVarsAndServerTypesPromelaCodeToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.showVarsAndServerTypesPromelaCodeToolStripMenuItem.Text = "show Promela code";
      this.showVarsAndServerTypesPromelaCodeToolStripMenuItem.Click += new System.EventHandler(this.showVarsPromelaToolStripMenuItem_Click);
      // 
      // modelContextMenuStrip
      // 
      this.modelContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
      this.modelShowToolStripMenuItem});
      this.modelContextMenuStrip.Name = "modelContextMenuStrip";
      this.modelContextMenuStrip.Size = new System.Drawing.Size(120, 26);
      // 
      // modelShowToolStripMenuItem
      // 
      this.modelShowToolStripMenuItem.Name = "modelShowToolStripMenuItem";
      this.modelShowToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
      this.modelShowToolStripMenuItem.Text = "show";
      this.modelShowToolStripMenuItem.Click += new System.EventHandler(this.modelShowToolStripMenuItem_Click);
      // 
      // SysEdit
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(1250, 757);
      this.Controls.Add(this.modelNameTextBox);
      this.Controls.Add(this.fileLabel);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.button1);
      this.Controls.Add(this.agentViewButton);
      this.Controls.Add(this.systemPictureBox);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.typElemPictureBox);
      this.Controls.Add(this.usedElemPictureBox);
      this.Controls.Add(this.servTypListView);
      this.Controls.Add(this.servStatListView);
      this.Controls.Add(this.servServiceListView);
      this.Controls.Add(this.usedServListView);
      this.Controls.Add(this.usedAgListView);
      this.Controls.Add(this.agTypListView);
      this.Controls.Add(this.newServTypButton);
      this.Controls.Add(this.changeServButton);
      this.Controls.Add(this.deleteServButton);
      this.Controls.Add(this.newStateButton);
      this.Controls.Add(this.changeStateButton);
      this.Controls.Add(this.deleteStateButton);
      this.Controls.Add(this.newServiceButton);
      this.Controls.Add(this.changeServiceButton);
      this.Controls.Add(this.deleteServiceButton);
      this.Controls.Add(this.newUsedServButton);
      this.Controls.Add(this.changeUsedServButton);
      this.Controls.Add(this.deleteUsedServButton);
      this.Controls.Add(this.newUsedAgButton);
      this.Controls.Add(this.changeUsedAgButton);
      this.Controls.Add(this.deleteUsedAgButton);
      this.Controls.Add(this.newAgTypButton);
      this.Controls.Add(this.changeAgTypButton);
      this.Controls.Add(this.deleteAgTypButton);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.label8);
      this.Controls.Add(this.servVarListView);
      this.Controls.Add(this.agVarListView);
      this.Controls.Add(this.newServVarButton);
      this.Controls.Add(this.changeServVarButton);
      this.Controls.Add(this.deleteServVarButton);
      this.Controls.Add(this.newAgVarButton);
      this.Controls.Add(this.changeAgVarButton);
      this.Controls.Add(this.deleteAgVarButton);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.actionsPictureBox);
      this.Controls.Add(this.actPictureBox1);
      this.Controls.Add(this.actPictureBox2);
      this.Controls.Add(this.actPictureBox3);
      this.Controls.Add(this.actPictureBox4);
      this.Controls.Add(this.actPictureBox5);
      this.Controls.Add(this.actPictureBox6);
      this.Controls.Add(this.actionListView);
      this.Controls.Add(this.newActionButton);
      this.Controls.Add(this.changeActionButton);
      this.Controls.Add(this.deleteActionButton);
      this.Controls.Add(this.openButton);
      this.Controls.Add(this.saveButton);
      this.Controls.Add(this.viewButton);
      this.Controls.Add(this.openTXTbutton);
      this.Controls.Add(this.reloadTXTbutton);
      this.Controls.Add(this.saveTXTbutton);
      this.Controls.Add(this.savePromelaButton);
      this.Controls.Add(this.ppButton);
      this.Controls.Add(this.syntaxButton);
      this.Controls.Add(this.viewActionsButton);
      this.Controls.Add(this.viewPlainActButton);
      this.Controls.Add(this.verifierComboBox);
      this.Controls.Add(this.runVerifButton);
      this.Controls.Add(this.runVerifAgents);
      this.Controls.Add(this.showTrailButton);
      this.Controls.Add(this.pdfTrailButton);
      this.Controls.Add(this.reverseTrailButton);
      this.Controls.Add(this.uppaalTrailButton);
      this.Controls.Add(this.customTrailButton);
      this.Controls.Add(this.customSpaceButton);
      this.Controls.Add(this.ddButton);
      this.Controls.Add(this.servAutoButton);
      this.Controls.Add(this.agAutoButton);
      this.Controls.Add(this.simButton);
      this.Controls.Add(this.distrCheckBox);
      this.Controls.Add(this.agTagsCheckBox);
      this.Controls.Add(this.label10);
      this.Controls.Add(this.noRedRadioButton);
      this.Controls.Add(this.red1radioButton);
      this.Controls.Add(this.red2radioButton);
      this.Controls.Add(this.red3radioButton);
      this.Controls.Add(this.button2);
      this.Controls.Add(this.button3);
      this.Controls.Add(this.button4);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.pictureBox2);
      this.Controls.Add(this.pictureBox3);
      this.Controls.Add(this.pictureBox4);
      this.Name = "SysEdit";
      this.Text = "System editor";
      this.writeContextMenuStrip.ResumeLayout(false);
      this.viewContextMenuStrip.ResumeLayout(false);
      this.servTypContextMenuStrip.ResumeLayout(false);
      this.varContextMenuStrip_Server.ResumeLayout(false);
      this.agTypContextMenuStrip.ResumeLayout(false);
      this.varContextMenuStrip_Agent.ResumeLayout(false);
      this.modelContextMenuStrip.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.systemPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.typElemPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.usedElemPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.actionsPictureBox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox5)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.actPictureBox6)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }


    private void writeUPPtoolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(false, true);
    }

    private void viewUPPtoolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(true, true);
    }

    private void view_TimelessToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(true, false);
    }

    private void write_TimelessToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(false, false);
    }

    private void servAutoButton_Click (object sender, System.EventArgs e) {

      if (servTypListView.SelectedItems.Count == 1) {
        Conversion.expandActionsServType(model_S, model_S.serverTypes[servTypListView.SelectedIndices[0]], true, true, true, true, true);
        AutoShape Fsh = new AutoShape(model_S, model_S.serverTypes[servTypListView.SelectedIndices[0]].name, model_S.globalActions);
        Fsh.ShowDialog();
      }
      else
        MessageBox.Show("Select server type !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void simButton_Click (object sender, System.EventArgs e) {

      if (!agentView) {
        AutoSim simShape = new AutoSim(model_S);
        simShape.ShowDialog();
      }
      else {
        AutoSimAg simShapeAg = new AutoSimAg(model_S);
        simShapeAg.ShowDialog();
      }
    }

    private void writePetriNet (bool show) {
      string saveFile = "";

      if (!show) {
        SaveFileDialog OFD = new SaveFileDialog();
        OFD.AutoUpgradeEnabled = true;
        OFD.AddExtension = true;
        OFD.CheckPathExists = true;
        OFD.DefaultExt = ".andl";
        OFD.FileName = System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile) + ".andl";
        OFD.Filter = "Text files (*.andl)|*.andl|All (*.*)|*.*";
        OFD.FilterIndex = 1;
        OFD.Title = "Petri net definition file (ANDL)";
        OFD.RestoreDirectory = true;

        DialogResult result1 = OFD.ShowDialog();
        if (result1 != DialogResult.OK)
          return;
        else
          saveFile = OFD.FileName;
      }

      ViewText VTxt = new ViewText();
      VTxt.ClearText();
      if (model_S.modelName == "")
        VTxt.AddText("pn [ IMDS ] {");
      else
        VTxt.AddText("pn [ " + model_S.modelName + " ] {");

      VTxt.AddText("constants:");

      VTxt.AddText("places:");

      // serverVars

      foreach (Model_S.ServerVar serverVar in model_S.serverVars) {
        foreach (Model_S.ServerInstance serverInstance in serverVar.servInstances) {

          string iniState = serverInstance.iniState;
          int iniStateInd = 0;
          Model_S.ExtractNameInd(ref iniState, ref iniStateInd);

          Model_S.ServerType serverType = null;
          for (int i = 0; i < model_S.serverTypes.Count && serverType == null; i++)
            if (model_S.serverTypes[i].name == serverVar.serverType)
              serverType = model_S.serverTypes[i];

          foreach (Model_S.UsedAgent usedAgent in serverInstance.usedAgents) {

            string agName = "";
            string agServ = "";
            int agInd = 0;
            int agServInd = 0;

            foreach (Model_S.AgentVar agentVar in model_S.agentVars) {
              if (agentVar.name == usedAgent.formalActualParam) {
                foreach (Model_S.AgentInstance agInstance in agentVar.agInstances)
                  if (agInstance.agInd == usedAgent.count) {
                    agName = agInstance.iniServer;
                    Model_S.ExtractNameInd(ref agName, ref agInd);
                    agServ = agInstance.iniService;
                    Model_S.ExtractNameInd(ref agServ, ref agServInd);
                  }
              }
            }

            foreach (Model_S.Service service in serverType.services) {
              int iFirst, iLast;
              if (service.count == 0) {
                iFirst = 0;
                iLast = 0;
              }
              else {
                iFirst = 1;
                iLast = service.count;
              }
              for (int i = iFirst; i <= iLast; i++) {
                string placeName1 = usedAgent.formalActualParam;
                if (usedAgent.count != 0)
                  placeName1 = placeName1 + "_" + usedAgent.count.ToString();
                placeName1 = placeName1 + "_" + serverVar.name;
                if (serverVar.count > 0)
                  placeName1 = placeName1 + "_" + serverInstance.servInd.ToString();
                placeName1 = placeName1 + "_" + service.name;
                if (i > 0)
                  placeName1 = placeName1 + "_" + i.ToString();
                if (serverVar.name == agName && serverInstance.servInd == agInd && service.name == agServ && i == agServInd)
                  placeName1 += " = 1 ;";
                else
                  placeName1 += " = 0 ;";
                VTxt.AddText(placeName1);
              }
            }
          }
          foreach (Model_S.State state in serverType.states) {
            int iFirst, iLast;
            if (state.count == 0) {
              iFirst = 0; iLast = 0;
            }
            else {
              iFirst = 1;
              iLast = state.count;
            }
            for (int i = iFirst; i <= iLast; i++) {
              string placeName2 = serverVar.name;
              if (serverVar.count > 0)
                placeName2 = placeName2 + "_" + serverInstance.servInd.ToString();
              placeName2 = placeName2 + "_" + state.name;
              if (i > 0)
                placeName2 = placeName2 + "_" + i.ToString();
              if (state.name == iniState && i == iniStateInd)
                placeName2 += " = 1 ;";
              else
                placeName2 += " = 0 ;";
              VTxt.AddText(placeName2);
            }
          }
        }
      }

      VTxt.AddText("transitions:");

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);
      int actNr = 1;
      foreach (Model_S.Action action in model_S.globalActions) {
        string actNam = action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + actNr.ToString() + " : : [";
        actNr++;

        actNam += action.agentTypeOrParam;
        if (action.agentParamInd != "")
          actNam = actNam + "_" + action.agentParamInd;

        actNam = actNam + "_" + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverService;
        if (action.serverServiceInd != "")
          actNam = actNam + "_" + action.serverServiceInd;
        actNam = actNam + " - 1] & [";
        actNam = actNam + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverState;
        if (action.serverStateInd != "")
          actNam = actNam + "_" + action.serverStateInd;

        actNam += " - 1] & [";

        if (action.continServ != "") {
          actNam += action.agentTypeOrParam;
          if (action.agentParamInd != "")
            actNam = actNam + "_" + action.agentParamInd;
          actNam = actNam + "_" + action.continServ;
          if (action.continServInd != "")
            actNam = actNam + "_" + action.continServInd;
          actNam = actNam + "_" + action.continService;
          if (action.continServiceInd != "")
            actNam = actNam + "_" + action.continServiceInd;
          actNam += " + 1] & [";
        }

        actNam += action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.continState;
        if (action.continStateInd != "")
          actNam = actNam + "_" + action.continStateInd;

        actNam += " + 1] : 1 ;";
        VTxt.AddText(actNam);
      }

      VTxt.AddText("}");

      if (show)
        VTxt.ShowDialog();
      else {
        System.IO.StreamWriter fileSave = new System.IO.StreamWriter(saveFile);

        using (StringReader reader = new StringReader(VTxt.codeTextBox.Text)) {
          string sLine = string.Empty;
          do {
            sLine = reader.ReadLine();
            if (sLine != null) {
              fileSave.WriteLine(sLine);
            }
          } while (sLine != null);
        }

        fileSave.Close();
      }
    }

    private void writeTextPetriNet (bool show) {
      string saveFile = "";

      if (!show) {
        SaveFileDialog OFD = new SaveFileDialog();
        OFD.AutoUpgradeEnabled = true;
        OFD.AddExtension = true;
        OFD.CheckPathExists = true;
        OFD.DefaultExt = ".txt";
        OFD.FileName = System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile)+".txt";
        OFD.Filter = "Text files (*.txt)|*.txt|All (*.*)|*.*";
        OFD.FilterIndex = 1;
        OFD.Title = "Petri net definition file (TXT)";
        OFD.RestoreDirectory = true;

        DialogResult result1 = OFD.ShowDialog();
        if (result1 != DialogResult.OK)
          return;
        else
          saveFile = OFD.FileName;
      }

      ViewText VTxt = new ViewText();
      VTxt.ClearText();

      // transitions

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);
      int actNr = 1;
      foreach (Model_S.Action action in model_S.globalActions) {
        string actNam = action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + actNr.ToString() + "=";
        actNr++;

        actNam += action.agentTypeOrParam;
        if (action.agentParamInd != "")
          actNam = actNam + "_" + action.agentParamInd;

        actNam = actNam + "_" + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverService;
        if (action.serverServiceInd != "")
          actNam = actNam + "_" + action.serverServiceInd;
        actNam = actNam + ",";
        actNam = actNam + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverState;
        if (action.serverStateInd != "")
          actNam = actNam + "_" + action.serverStateInd;

        actNam += "/";

        if (action.continServ != "") {
          actNam += action.agentTypeOrParam;
          if (action.agentParamInd != "")
            actNam = actNam + "_" + action.agentParamInd;
          actNam = actNam + "_" + action.continServ;
          if (action.continServInd != "")
            actNam = actNam + "_" + action.continServInd;
          actNam = actNam + "_" + action.continService;
          if (action.continServiceInd != "")
            actNam = actNam + "_" + action.continServiceInd;
          actNam += ",";
        }

        actNam += action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.continState;
        if (action.continStateInd != "")
          actNam = actNam + "_" + action.continStateInd;

        actNam += ";";
        VTxt.AddText(actNam);
      }

      // places

      VTxt.AddText("mark(");

      foreach (Model_S.ServerVar serverVar in model_S.serverVars) {
        foreach (Model_S.ServerInstance serverInstance in serverVar.servInstances) {

          string iniState = serverInstance.iniState;
          int iniStateInd = 0;
          Model_S.ExtractNameInd(ref iniState, ref iniStateInd);

          Model_S.ServerType serverType = null;
          for (int i = 0; i < model_S.serverTypes.Count && serverType == null; i++)
            if (model_S.serverTypes[i].name == serverVar.serverType)
              serverType = model_S.serverTypes[i];

          foreach (Model_S.UsedAgent usedAgent in serverInstance.usedAgents) {

            string agName = "";
            string agServ = "";
            int agInd = 0;
            int agServInd = 0;

            foreach (Model_S.AgentVar agentVar in model_S.agentVars) {
              if (agentVar.name == usedAgent.formalActualParam) {
                foreach (Model_S.AgentInstance agInstance in agentVar.agInstances)
                  if (agInstance.agInd == usedAgent.count) {
                    agName = agInstance.iniServer;
                    Model_S.ExtractNameInd(ref agName, ref agInd);
                    agServ = agInstance.iniService;
                    Model_S.ExtractNameInd(ref agServ, ref agServInd);
                  }
              }
            }

            foreach (Model_S.Service service in serverType.services) {
              int iFirst, iLast;
              if (service.count == 0) {
                iFirst = 0;
                iLast = 0;
              }
              else {
                iFirst = 1;
                iLast = service.count;
              }
              for (int i = iFirst; i <= iLast; i++) {
                string placeName1 = usedAgent.formalActualParam;
                if (usedAgent.count != 0)
                  placeName1 = placeName1 + "_" + usedAgent.count.ToString();
                placeName1 = placeName1 + "_" + serverVar.name;
                if (serverVar.count > 0)
                  placeName1 = placeName1 + "_" + serverInstance.servInd.ToString();
                placeName1 = placeName1 + "_" + service.name;
                if (i > 0)
                  placeName1 = placeName1 + "_" + i.ToString();
                if (serverVar.name == agName && serverInstance.servInd == agInd && service.name == agServ && i == agServInd)
                  VTxt.AddText(placeName1 + ",");
              }
            }
          }
          foreach (Model_S.State state in serverType.states) {
            int iFirst, iLast;
            if (state.count == 0) {
              iFirst = 0; iLast = 0;
            }
            else {
              iFirst = 1;
              iLast = state.count;
            }
            for (int i = iFirst; i <= iLast; i++) {
              string placeName2 = serverVar.name;
              if (serverVar.count > 0)
                placeName2 = placeName2 + "_" + serverInstance.servInd.ToString();
              placeName2 = placeName2 + "_" + state.name;
              if (i > 0)
                placeName2 = placeName2 + "_" + i.ToString();
              if (state.name == iniState && i == iniStateInd)
                VTxt.AddText(placeName2 + ",");
            }
          }
        }
      }

      VTxt.AddText(")");

      if (show)
        VTxt.ShowDialog();
      else {
        System.IO.StreamWriter fileSave = new System.IO.StreamWriter(saveFile);

        using (StringReader reader = new StringReader(VTxt.codeTextBox.Text)) {
          string sLine = string.Empty;
          do {
            sLine = reader.ReadLine();
            if (sLine != null) {
              fileSave.WriteLine(sLine);
            }
          } while (sLine != null);
        }

        fileSave.Close();
      }
    }

    private void viewPetriNetToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writePetriNet(true);
    }

    private void viewSMVtoolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeSMV(true);
    }

    private void writePetriNetToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writePetriNet(false);
    }

    private void viewTextPetriNetCodeTXTToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeTextPetriNet(true);
    }

    private void agAutoButton_Click (object sender, System.EventArgs e) {
      if (agTypListView.SelectedItems.Count == 1) {
        Conversion.expandActionsAgType(model_S, model_S.agentTypes[agTypListView.SelectedIndices[0]], true, true, true,true,true);
        AutoShapeAg Fsh = new AutoShapeAg(model_S, model_S.agentTypes[agTypListView.SelectedIndices[0]].name, model_S.globalActions);
        Fsh.ShowDialog();
      }
      else
        MessageBox.Show("Select agent type !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void writeTextPetriNetToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeTextPetriNet(false);
    }

    private void reloadTXTbutton_Click (object sender, System.EventArgs e) {
      loadTXT(false);
    }

    private void openTXTbutton_Click (object sender, System.EventArgs e) {
      loadTXT(true);
    }

    /// <summary>
    /// Reads the model file again, or a file the user opens, in the loader of the current view.
    /// </summary>
    private void loadTXT (bool open) {

      if (model_S.changed) {
        DialogResult result1 = MessageBox.Show("Changes will be lost, continue ?", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        if (result1 != DialogResult.OK)
          return;
      }
      if (!agentView && open)
        ReadWrite.openTXT_Server(ref model_S, ref agentView);
      else if (!agentView)
        ReadWrite.reloadTXT_Server(ref model_S, ref agentView);
      else if (open)
        ReadWrite.openTXT_Agent(ref model_S, ref agentView);
      else
        ReadWrite.reloadTXT_Agent(ref model_S, ref agentView);

      model_S.promelaModel_S = null; model_S.promelaModel_T = null;

      allDisplay();
    }

    private void saveTXTbutton_Click (object sender, System.EventArgs e) {
      SaveFileDialog saveFileDialog1 = new SaveFileDialog();
      saveFileDialog1.AddExtension = true;
      saveFileDialog1.DefaultExt = ".txt";
      saveFileDialog1.FileName = Path.GetFileName(model_S.modelFile);
      saveFileDialog1.Filter = "Text files (*.txt)|*.txt|All (*.*)|*.*";
      saveFileDialog1.Title = "Model definition file (IMDS)";
      if (saveFileDialog1.ShowDialog() == DialogResult.OK)
        saveTXT(saveFileDialog1.FileName);
    }

    /// <summary>
    /// Writes the model to fileName as the IMDS view shows it, after a "system" line with the
    /// model name, and makes that file the model file.
    /// </summary>
    internal void saveTXT (string fileName) {
      ViewText viewText = new ViewText();
      if (!string.IsNullOrEmpty(model_S.modelName))
        viewText.AddText("system " + model_S.modelName + ";");
      if (!agentView)
        for (int i = 0; i < model_S.serverTypes.Count; i++) servTypeIMDS(model_S.serverTypes[i].name, viewText);
      else {
        typesServIMDS(viewText);
        for (int i = 0; i < model_S.agentTypes.Count; i++) agTypeIMDS(model_S.agentTypes[i].name, viewText);
      }
      varIMDS(viewText);
      File.WriteAllText(fileName, viewText.codeTextBox.Text);
      model_S.modelFile = fileName;
      model_S.changed = false;
    }

    private void button5_Click (object sender, System.EventArgs e) {

    }

    private void writeContextMenuStrip_Opening (object sender, System.ComponentModel.CancelEventArgs e) {

    }

    private void uppaalTrailButton_Click (object sender, EventArgs e) {
      OpenFileDialog OFD = new OpenFileDialog();
      OFD.AutoUpgradeEnabled = true;
      OFD.CheckFileExists = true;
      OFD.CheckPathExists = true;
      OFD.DereferenceLinks = true;
      OFD.Filter = "Text files (*.txt)|*.txt|All (*.*)|*.*";
      OFD.FilterIndex = 1;
      OFD.InitialDirectory = System.IO.Path.GetDirectoryName(model_S.modelFile);
      OFD.Multiselect = false;
      OFD.Title = "Uppaal trail file";

      DialogResult result1 = OFD.ShowDialog();
      if (result1 != DialogResult.OK)
        return;
      string fileNameUPP = OFD.FileName;

      if (!System.IO.File.Exists(fileNameUPP)) {
        MessageBox.Show("No such file !", fileNameUPP, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
      }
      else {
        // Kripke structures + vagabonds

        Kripke kripke1 = new Kripke(model_S);
        Vagabonds vagabonds1 = new Vagabonds(null, model_S, kripke1, false);
        vagabonds1.create_Vagab_model();

        // serverVars

        List<string> serverVarList = null;   // for syntax checking
        List<string> agentVarList = null;   // for syntax checking
        serverVarList = new List<string>();
        for (int i1 = 0; i1 < model_S.serverVars.Count; i1++) {
          Model_S.ServerVar serverVar1 = model_S.serverVars[i1];
          for (int i2 = 0; i2 < serverVar1.servInstances.Count; i2++) {
            if (serverVar1.servInstances[i2].servInd == 0)
              serverVarList.Add(serverVar1.name);
            else
              serverVarList.Add(serverVar1.name + "[" + serverVar1.servInstances[i2].servInd.ToString() + "]");
          }
        }

        agentVarList = new List<string>();
        for (int i1 = 0; i1 < model_S.agentVars.Count; i1++) {
          Model_S.AgentVar agentVar1 = model_S.agentVars[i1];
          for (int i2 = 0; i2 < agentVar1.agInstances.Count; i2++) {
            if (agentVar1.agInstances[i2].agInd == 0)
              agentVarList.Add(agentVar1.name);
            else
              agentVarList.Add(agentVar1.name + "[" + agentVar1.agInstances[i2].agInd.ToString() + "]");
          }
        }

        List<Kripke.Configuration> conf1 = null;
        ReadWrite.loadPathFromUppaal(model_S, kripke1, ref serverVarList, ref agentVarList, ref conf1, true, fileNameUPP);
        if (conf1 == null) return;
        List<Kripke.Configuration> conf2 = new List<Kripke.Configuration>();
        for (int i = conf1.Count - 1; i >= 0; i--)
          conf2.Add(conf1[i]);
        conf1 = conf2;


        int actNr1 = 0;
        long confCount = 0;
        List<Kripke.Configuration> TrailConf_F = new List<Kripke.Configuration>();
        List<Kripke.Configuration> TrailConf_N = new List<Kripke.Configuration>();
        foreach (Kripke.Configuration cnf in conf1)
          TrailConf_N.Add(cnf);
        for (int i = 0; i < conf1.Count; i++)
        {
          Kripke.Configuration conf = conf1[i];
          kripke1.Check_action(ref conf, 0, ref actNr1, ref confCount, ref TrailConf_N, ref TrailConf_F);
        }
        TrailConf_F = new List<Kripke.Configuration>();
        TrailConf_N = new List<Kripke.Configuration>();

        // uppaal trail viewer

        if (conf1 != null) {
          Trail.ViewTrail_Server(model_S, kripke1, serverVarList, true, false, conf1, null, "Deadlock", false);
        }
      }
    }

    private void ppButton_Click (object sender, EventArgs e) {
      string fileNameUPP = model_S.modelFile;

      if (!System.IO.File.Exists(fileNameUPP)) {
        MessageBox.Show("No such file !", fileNameUPP, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        return;
      }
      else {
        ReadWrite.CompleteFile(model_S, fileNameUPP);
      }
    }

    private void customTrailButtonClick_1 (object sender, EventArgs e) {
      if (verifierComboBox.SelectedItem == (object)"Spin") {
        MessageBox.Show("Not for Spin !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
      }
      else
      if (verifierComboBox.SelectedItem == (object)"TempoRG" || verifierComboBox.SelectedItem == (object)"2 vagabonds") {
        OpenFileDialog OFD = new OpenFileDialog();
        OFD.AutoUpgradeEnabled = true;
        OFD.CheckFileExists = true;
        OFD.CheckPathExists = true;
        OFD.DereferenceLinks = true;
        OFD.Filter = "XML files (*.XML)|*.XML|All (*.*)|*.*";
        OFD.FilterIndex = 1;
        OFD.InitialDirectory = System.IO.Path.GetDirectoryName(model_S.modelFile);
        OFD.Multiselect = false;
        OFD.Title = "Trail file (counterexample)";

        DialogResult result1 = OFD.ShowDialog();
        if (result1 != DialogResult.OK)
          return;
        string fileNameXML = OFD.FileName;

        if (!System.IO.File.Exists(fileNameXML)) {
          MessageBox.Show("No such file !", fileNameXML, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
        else {
          // Kripke structures

          Kripke kripke1 = new Kripke(model_S);
          kripke1.create_Kripke_structures();

          // serverVars

          List<string> serverVarList = null;   // for syntax checking
          List<string> agentVarList = null;   // for syntax checking
          serverVarList = new List<string>();
          for (int i1 = 0; i1 < model_S.serverVars.Count; i1++) {
            Model_S.ServerVar serverVar1 = model_S.serverVars[i1];
            for (int i2 = 0; i2 < serverVar1.servInstances.Count; i2++) {
              if (serverVar1.servInstances[i2].servInd == 0)
                serverVarList.Add(serverVar1.name);
              else
                serverVarList.Add(serverVar1.name + "[" + serverVar1.servInstances[i2].servInd.ToString() + "]");
            }
          }

          List<Kripke.Configuration> conf1 = null;
          string property1 = "Unknown";
          ReadWrite.loadPathFromXML(model_S, kripke1, ref serverVarList, ref agentVarList, ref conf1,ref property1, false, fileNameXML);
          if (conf1 != null && conf1.Count > 1 && conf1[conf1.Count - 1].nrConf == 1) {
            List<Kripke.Configuration> conf2 = new List<Kripke.Configuration>();
            for (int i = conf1.Count - 1; i >= 0; i--)
              conf2.Add(conf1[i]);
            conf1 = conf2;
          }

            if (conf1 != null) {
            CustomSim customSim = new CustomSim(model_S, conf1, property1);
            customSim.ShowDialog();
          }
        }
      }
    }

    private void actionsPictureBox_Click (object sender, EventArgs e) {

    }

    private void customSpaceButton_Click (object sender, EventArgs e) {
      Kripke kripke1 = new Kripke(model_S);

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);

      kripke1.create_Kripke_structures();
      kripke1.prepare_iniState();
      CustomSpace customSpc = new CustomSpace(model_S,kripke1);
      customSpc.ShowDialog();
    }

    private void ddButton_Click (object sender, EventArgs e) {
      BDDstructure bdd = new BDDstructure(model_S);

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);

      bdd.CreateBDDstructure();
      string resultProp;
      // Each check lists the configurations it finds, one "states|messages" line each.
      ViewText panel = new ViewText();
      panel.Text = "Model " + model_S.modelName + " BDD verification";
      Action<string, string> show = (check, res) => panel.AddText(check + ": " + (res == "" ? "none" : Environment.NewLine + res));
      foreach (Model_S.ServerVar serverVar in model_S.serverVars) {
        List<string> serverVarList = null;
        if (serverVar.count == 0) {
          serverVarList = new List<string>();
          serverVarList.Add(serverVar.name);
          resultProp = bdd.ServDeadlock(serverVarList);
          show(serverVar.name + " deadlock", resultProp);
        }
        else
          for (int i = 1; i <= serverVar.count; i++) {
            serverVarList = new List<string>();
            serverVarList.Add(serverVar.name + "[" + i.ToString() + "]");
            resultProp = bdd.ServDeadlock(serverVarList);
            show(serverVarList[0] + " deadlock", resultProp);
          }
      }
      foreach (Model_S.AgentVar agentVar in model_S.agentVars) {
        List<string> agentVarList = null;
        if (agentVar.count == 0) {
          agentVarList = new List<string>();
          agentVarList.Add(agentVar.name);
          resultProp = bdd.AgDeadlock(agentVarList);
          show(agentVar.name + " deadlock", resultProp);
          resultProp = bdd.AgPossibleTermination(agentVarList);
          show(agentVar.name + " termination", resultProp);
          resultProp = bdd.AgInevitableTermination(agentVarList);
          show(agentVar.name + " no termination", resultProp);
        }
        else
          for (int i = 1; i <= agentVar.count; i++) {
            agentVarList = new List<string>();
            agentVarList.Add(agentVar.name + "[" + i.ToString() + "]");
            resultProp = bdd.AgDeadlock(agentVarList);
            show(agentVarList[0] + " deadlock", resultProp);
            resultProp = bdd.AgPossibleTermination(agentVarList);
            show(agentVarList[0] + " termination", resultProp);
            resultProp = bdd.AgInevitableTermination(agentVarList);
            show(agentVarList[0] + " no termination", resultProp);
          }
      }
      panel.ShowDialog();
    }
  }
}
