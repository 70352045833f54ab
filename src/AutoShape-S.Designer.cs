namespace DedAn
{
    partial class AutoShape
    {
        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
        protected override void Dispose ( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose ();
            }
            base.Dispose ( disposing );
        }

        #region Kod generowany przez Projektanta składników

        /// <summary>
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent ()
        {
            this.components = new System.ComponentModel.Container();
            this.buildMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.zajezdniaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.przystanekToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rozjazdToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.połączenieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.złaczenieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectClosestNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectByNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesByNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.objectMenuByNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.xNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.odcinekToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.odcinek2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endFirstSegmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endSecondSegmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.właściwościToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usuńToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeToJunctionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.przesuńToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.obLabel = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.workPanel = new System.Windows.Forms.Panel();
            this.ArenaPanel = new System.Windows.Forms.Panel();
            this.przesYTextBox = new System.Windows.Forms.TextBox();
            this.przesXTextBox = new System.Windows.Forms.TextBox();
            this.mnoznikTextBox = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.calePoleCheckBox = new System.Windows.Forms.CheckBox();
            this.toolsTabControl = new System.Windows.Forms.TabControl();
            this.structTabPage = new System.Windows.Forms.TabPage();
            this.escButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.expActCheckBox = new System.Windows.Forms.CheckBox();
            this.newTransRadioButton = new System.Windows.Forms.RadioButton();
            this.moveNamesRadioButton = new System.Windows.Forms.RadioButton();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.statePanel = new System.Windows.Forms.Panel();
            this.dosunCheckBox = new System.Windows.Forms.CheckBox();
            this.siatkaCheckBox = new System.Windows.Forms.CheckBox();
            this.selectRadioButton = new System.Windows.Forms.RadioButton();
            this.moveStatesRadioButton = new System.Windows.Forms.RadioButton();
            this.newStatesRadioButton = new System.Windows.Forms.RadioButton();
            this.allStructTabPage = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.stateSizeUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.unitUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.nailSizeUpDown = new System.Windows.Forms.NumericUpDown();
            this.namesCheckBox1 = new System.Windows.Forms.CheckBox();
            this.propLabel1 = new System.Windows.Forms.Label();
            this.terazButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.przesunYtextBox = new System.Windows.Forms.TextBox();
            this.przesunXtextBox = new System.Windows.Forms.TextBox();
            this.mnozTextBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.siatkaCheckBox1 = new System.Windows.Forms.CheckBox();
            this.areaTabPage = new System.Windows.Forms.TabPage();
            this.namesCheckBox3 = new System.Windows.Forms.CheckBox();
            this.propLabel3 = new System.Windows.Forms.Label();
            this.SectCheckBox3 = new System.Windows.Forms.CheckBox();
            this.calePolePanel = new System.Windows.Forms.Panel();
            this.xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usuńToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.defineScaleFromLengthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitLengthToScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitSectorsToLengthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.właściwościToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.insertNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.segmentMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.capacitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.forkRightExitFreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.forkLeftExitFreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.joinRightEntryFreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.joinLeftEntryFreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.junctionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NodeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.buildMenu.SuspendLayout();
            this.propertMenu.SuspendLayout();
            this.ArenaPanel.SuspendLayout();
            this.toolsTabControl.SuspendLayout();
            this.structTabPage.SuspendLayout();
            this.statePanel.SuspendLayout();
            this.allStructTabPage.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stateSizeUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nailSizeUpDown)).BeginInit();
            this.panel1.SuspendLayout();
            this.areaTabPage.SuspendLayout();
            this.segmentMenu.SuspendLayout();
            this.NodeMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // buildMenu
            // 
            this.buildMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zajezdniaToolStripMenuItem,
            this.przystanekToolStripMenuItem,
            this.rozjazdToolStripMenuItem,
            this.połączenieToolStripMenuItem,
            this.złaczenieToolStripMenuItem,
            this.selectClosestNodeToolStripMenuItem,
            this.selectByNameToolStripMenuItem,
            this.propertiesByNameToolStripMenuItem,
            this.objectMenuByNameToolStripMenuItem});
            this.buildMenu.Name = "buildMenu";
            this.buildMenu.Size = new System.Drawing.Size(193, 202);
            // 
            // zajezdniaToolStripMenuItem
            // 
            this.zajezdniaToolStripMenuItem.Name = "zajezdniaToolStripMenuItem";
            this.zajezdniaToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.zajezdniaToolStripMenuItem.Text = "Capaitor";
            // 
            // przystanekToolStripMenuItem
            // 
            this.przystanekToolStripMenuItem.Name = "przystanekToolStripMenuItem";
            this.przystanekToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.przystanekToolStripMenuItem.Text = "Station";
            // 
            // rozjazdToolStripMenuItem
            // 
            this.rozjazdToolStripMenuItem.Name = "rozjazdToolStripMenuItem";
            this.rozjazdToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.rozjazdToolStripMenuItem.Text = "Fork";
            // 
            // połączenieToolStripMenuItem
            // 
            this.połączenieToolStripMenuItem.Name = "połączenieToolStripMenuItem";
            this.połączenieToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.połączenieToolStripMenuItem.Text = "Join";
            // 
            // złaczenieToolStripMenuItem
            // 
            this.złaczenieToolStripMenuItem.Name = "złaczenieToolStripMenuItem";
            this.złaczenieToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.złaczenieToolStripMenuItem.Text = "Junction";
            // 
            // selectClosestNodeToolStripMenuItem
            // 
            this.selectClosestNodeToolStripMenuItem.Name = "selectClosestNodeToolStripMenuItem";
            this.selectClosestNodeToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.selectClosestNodeToolStripMenuItem.Text = "Select closest node";
            // 
            // selectByNameToolStripMenuItem
            // 
            this.selectByNameToolStripMenuItem.Name = "selectByNameToolStripMenuItem";
            this.selectByNameToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.selectByNameToolStripMenuItem.Text = "Select by name";
            // 
            // propertiesByNameToolStripMenuItem
            // 
            this.propertiesByNameToolStripMenuItem.Name = "propertiesByNameToolStripMenuItem";
            this.propertiesByNameToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.propertiesByNameToolStripMenuItem.Text = "Properties by name";
            // 
            // objectMenuByNameToolStripMenuItem
            // 
            this.objectMenuByNameToolStripMenuItem.Name = "objectMenuByNameToolStripMenuItem";
            this.objectMenuByNameToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.objectMenuByNameToolStripMenuItem.Text = "Object menu by name";
            // 
            // propertMenu
            // 
            this.propertMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xNodeToolStripMenuItem,
            this.odcinekToolStripMenuItem,
            this.odcinek2ToolStripMenuItem,
            this.endFirstSegmentToolStripMenuItem,
            this.endSecondSegmentToolStripMenuItem,
            this.właściwościToolStripMenuItem,
            this.usuńToolStripMenuItem,
            this.changeToJunctionToolStripMenuItem,
            this.przesuńToolStripMenuItem,
            this.moveNameToolStripMenuItem});
            this.propertMenu.Name = "propertMenu";
            this.propertMenu.Size = new System.Drawing.Size(258, 224);
            // 
            // xNodeToolStripMenuItem
            // 
            this.xNodeToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xNodeToolStripMenuItem.Name = "xNodeToolStripMenuItem";
            this.xNodeToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.xNodeToolStripMenuItem.Text = "x";
            // 
            // odcinekToolStripMenuItem
            // 
            this.odcinekToolStripMenuItem.Name = "odcinekToolStripMenuItem";
            this.odcinekToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.odcinekToolStripMenuItem.Text = "Begin first segment (click=end)";
            // 
            // odcinek2ToolStripMenuItem
            // 
            this.odcinek2ToolStripMenuItem.Name = "odcinek2ToolStripMenuItem";
            this.odcinek2ToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.odcinek2ToolStripMenuItem.Text = "Begin second segment (click=end)";
            // 
            // endFirstSegmentToolStripMenuItem
            // 
            this.endFirstSegmentToolStripMenuItem.Name = "endFirstSegmentToolStripMenuItem";
            this.endFirstSegmentToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.endFirstSegmentToolStripMenuItem.Text = "End first segment";
            // 
            // endSecondSegmentToolStripMenuItem
            // 
            this.endSecondSegmentToolStripMenuItem.Name = "endSecondSegmentToolStripMenuItem";
            this.endSecondSegmentToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.endSecondSegmentToolStripMenuItem.Text = "End second segment";
            // 
            // właściwościToolStripMenuItem
            // 
            this.właściwościToolStripMenuItem.Name = "właściwościToolStripMenuItem";
            this.właściwościToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.właściwościToolStripMenuItem.Text = "Properties";
            // 
            // usuńToolStripMenuItem
            // 
            this.usuńToolStripMenuItem.Name = "usuńToolStripMenuItem";
            this.usuńToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.usuńToolStripMenuItem.Text = "Remove";
            // 
            // changeToJunctionToolStripMenuItem
            // 
            this.changeToJunctionToolStripMenuItem.Name = "changeToJunctionToolStripMenuItem";
            this.changeToJunctionToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.changeToJunctionToolStripMenuItem.Text = "Change to junction";
            // 
            // przesuńToolStripMenuItem
            // 
            this.przesuńToolStripMenuItem.Name = "przesuńToolStripMenuItem";
            this.przesuńToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.przesuńToolStripMenuItem.Text = "Move";
            // 
            // moveNameToolStripMenuItem
            // 
            this.moveNameToolStripMenuItem.Name = "moveNameToolStripMenuItem";
            this.moveNameToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.moveNameToolStripMenuItem.Text = "Move name";
            // 
            // obLabel
            // 
            this.obLabel.AutoSize = true;
            this.obLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.obLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.obLabel.Location = new System.Drawing.Point(15, 592);
            this.obLabel.Name = "obLabel";
            this.obLabel.Size = new System.Drawing.Size(14, 19);
            this.obLabel.TabIndex = 31;
            this.obLabel.Text = " ";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(259, 579);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(41, 13);
            this.label20.TabIndex = 49;
            this.label20.Text = "label20";
            this.label20.Visible = false;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(259, 596);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(41, 13);
            this.label21.TabIndex = 50;
            this.label21.Text = "label21";
            this.label21.Visible = false;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(259, 610);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(41, 13);
            this.label22.TabIndex = 51;
            this.label22.Text = "label22";
            this.label22.Visible = false;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(259, 627);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(41, 13);
            this.label23.TabIndex = 52;
            this.label23.Text = "label23";
            this.label23.Visible = false;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(259, 643);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(41, 13);
            this.label24.TabIndex = 53;
            this.label24.Text = "label24";
            this.label24.Visible = false;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(259, 656);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(41, 13);
            this.label25.TabIndex = 54;
            this.label25.Text = "label25";
            this.label25.Visible = false;
            // 
            // workPanel
            // 
            this.workPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.workPanel.AutoScroll = true;
            this.workPanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.workPanel.Location = new System.Drawing.Point(339, 0);
            this.workPanel.Name = "workPanel";
            this.workPanel.Size = new System.Drawing.Size(680, 681);
            this.workPanel.TabIndex = 57;
            this.workPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.workPanel_Paint);
            this.workPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.workPanel_MouseClick);
            // 
            // ArenaPanel
            // 
            this.ArenaPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ArenaPanel.Controls.Add(this.przesYTextBox);
            this.ArenaPanel.Controls.Add(this.przesXTextBox);
            this.ArenaPanel.Controls.Add(this.mnoznikTextBox);
            this.ArenaPanel.Location = new System.Drawing.Point(122, 466);
            this.ArenaPanel.Name = "ArenaPanel";
            this.ArenaPanel.Size = new System.Drawing.Size(94, 87);
            this.ArenaPanel.TabIndex = 61;
            // 
            // przesYTextBox
            // 
            this.przesYTextBox.Location = new System.Drawing.Point(12, 59);
            this.przesYTextBox.Name = "przesYTextBox";
            this.przesYTextBox.Size = new System.Drawing.Size(73, 20);
            this.przesYTextBox.TabIndex = 31;
            // 
            // przesXTextBox
            // 
            this.przesXTextBox.Location = new System.Drawing.Point(12, 34);
            this.przesXTextBox.Name = "przesXTextBox";
            this.przesXTextBox.Size = new System.Drawing.Size(73, 20);
            this.przesXTextBox.TabIndex = 30;
            // 
            // mnoznikTextBox
            // 
            this.mnoznikTextBox.Location = new System.Drawing.Point(12, 9);
            this.mnoznikTextBox.Name = "mnoznikTextBox";
            this.mnoznikTextBox.Size = new System.Drawing.Size(73, 20);
            this.mnoznikTextBox.TabIndex = 29;
            this.mnoznikTextBox.Text = "1";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(151, 447);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(35, 13);
            this.label26.TabIndex = 63;
            this.label26.Text = "Arena";
            // 
            // calePoleCheckBox
            // 
            this.calePoleCheckBox.Location = new System.Drawing.Point(226, 382);
            this.calePoleCheckBox.Name = "calePoleCheckBox";
            this.calePoleCheckBox.Size = new System.Drawing.Size(112, 23);
            this.calePoleCheckBox.TabIndex = 68;
            this.calePoleCheckBox.Text = "whole work area";
            this.calePoleCheckBox.UseVisualStyleBackColor = true;
            this.calePoleCheckBox.Click += new System.EventHandler(this.calePoleCheckBox_Click);
            // 
            // toolsTabControl
            // 
            this.toolsTabControl.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.toolsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.toolsTabControl.Controls.Add(this.structTabPage);
            this.toolsTabControl.Controls.Add(this.allStructTabPage);
            this.toolsTabControl.Controls.Add(this.areaTabPage);
            this.toolsTabControl.Location = new System.Drawing.Point(0, 0);
            this.toolsTabControl.Multiline = true;
            this.toolsTabControl.Name = "toolsTabControl";
            this.toolsTabControl.SelectedIndex = 0;
            this.toolsTabControl.Size = new System.Drawing.Size(339, 681);
            this.toolsTabControl.TabIndex = 0;
            // 
            // structTabPage
            // 
            this.structTabPage.BackColor = System.Drawing.Color.Gainsboro;
            this.structTabPage.Controls.Add(this.escButton);
            this.structTabPage.Controls.Add(this.okButton);
            this.structTabPage.Controls.Add(this.expActCheckBox);
            this.structTabPage.Controls.Add(this.newTransRadioButton);
            this.structTabPage.Controls.Add(this.moveNamesRadioButton);
            this.structTabPage.Controls.Add(this.comboBox1);
            this.structTabPage.Controls.Add(this.label4);
            this.structTabPage.Controls.Add(this.statePanel);
            this.structTabPage.Controls.Add(this.selectRadioButton);
            this.structTabPage.Controls.Add(this.moveStatesRadioButton);
            this.structTabPage.Controls.Add(this.newStatesRadioButton);
            this.structTabPage.Location = new System.Drawing.Point(23, 4);
            this.structTabPage.Name = "structTabPage";
            this.structTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.structTabPage.Size = new System.Drawing.Size(312, 673);
            this.structTabPage.TabIndex = 0;
            this.structTabPage.Tag = "0";
            this.structTabPage.Text = "Current state";
            this.structTabPage.UseVisualStyleBackColor = true;
            // 
            // escButton
            // 
            this.escButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.escButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.escButton.Image = global::DedAn.Properties.Resources.delete_32_grey;
            this.escButton.Location = new System.Drawing.Point(6, 626);
            this.escButton.Name = "escButton";
            this.escButton.Size = new System.Drawing.Size(43, 41);
            this.escButton.TabIndex = 226;
            this.escButton.UseVisualStyleBackColor = true;
            this.escButton.Click += new System.EventHandler(this.escButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Image = global::DedAn.Properties.Resources.confirm_32_grey;
            this.okButton.Location = new System.Drawing.Point(263, 626);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(43, 41);
            this.okButton.TabIndex = 225;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // expActCheckBox
            // 
            this.expActCheckBox.AutoSize = true;
            this.expActCheckBox.Location = new System.Drawing.Point(164, 77);
            this.expActCheckBox.Name = "expActCheckBox";
            this.expActCheckBox.Size = new System.Drawing.Size(99, 17);
            this.expActCheckBox.TabIndex = 222;
            this.expActCheckBox.Text = "Expand actions";
            this.expActCheckBox.UseVisualStyleBackColor = true;
            this.expActCheckBox.Visible = false;
            this.expActCheckBox.CheckedChanged += new System.EventHandler(this.expActCheckBox_CheckedChanged);
            // 
            // newTransRadioButton
            // 
            this.newTransRadioButton.AutoSize = true;
            this.newTransRadioButton.Location = new System.Drawing.Point(8, 31);
            this.newTransRadioButton.Name = "newTransRadioButton";
            this.newTransRadioButton.Size = new System.Drawing.Size(97, 17);
            this.newTransRadioButton.TabIndex = 217;
            this.newTransRadioButton.TabStop = true;
            this.newTransRadioButton.Text = "New transitions";
            this.newTransRadioButton.UseVisualStyleBackColor = true;
            // 
            // moveNamesRadioButton
            // 
            this.moveNamesRadioButton.AutoSize = true;
            this.moveNamesRadioButton.Location = new System.Drawing.Point(8, 77);
            this.moveNamesRadioButton.Name = "moveNamesRadioButton";
            this.moveNamesRadioButton.Size = new System.Drawing.Size(88, 17);
            this.moveNamesRadioButton.TabIndex = 223;
            this.moveNamesRadioButton.TabStop = true;
            this.moveNamesRadioButton.Text = "Move Names";
            this.moveNamesRadioButton.UseVisualStyleBackColor = true;
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(164, 33);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 21);
            this.comboBox1.TabIndex = 221;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(161, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(67, 13);
            this.label4.TabIndex = 220;
            this.label4.Text = "Current state";
            // 
            // statePanel
            // 
            this.statePanel.AutoScroll = true;
            this.statePanel.Controls.Add(this.dosunCheckBox);
            this.statePanel.Controls.Add(this.siatkaCheckBox);
            this.statePanel.Location = new System.Drawing.Point(0, 134);
            this.statePanel.Name = "statePanel";
            this.statePanel.Size = new System.Drawing.Size(312, 485);
            this.statePanel.TabIndex = 219;
            // 
            // dosunCheckBox
            // 
            this.dosunCheckBox.AutoSize = true;
            this.dosunCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.dosunCheckBox.Location = new System.Drawing.Point(64, 458);
            this.dosunCheckBox.Name = "dosunCheckBox";
            this.dosunCheckBox.Size = new System.Drawing.Size(80, 17);
            this.dosunCheckBox.TabIndex = 215;
            this.dosunCheckBox.Text = "align to grid";
            this.dosunCheckBox.UseVisualStyleBackColor = false;
            this.dosunCheckBox.Visible = false;
            // 
            // siatkaCheckBox
            // 
            this.siatkaCheckBox.AutoSize = true;
            this.siatkaCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.siatkaCheckBox.Location = new System.Drawing.Point(8, 458);
            this.siatkaCheckBox.Name = "siatkaCheckBox";
            this.siatkaCheckBox.Size = new System.Drawing.Size(43, 17);
            this.siatkaCheckBox.TabIndex = 214;
            this.siatkaCheckBox.Text = "grid";
            this.siatkaCheckBox.UseVisualStyleBackColor = false;
            this.siatkaCheckBox.Visible = false;
            // 
            // selectRadioButton
            // 
            this.selectRadioButton.AutoSize = true;
            this.selectRadioButton.Location = new System.Drawing.Point(8, 100);
            this.selectRadioButton.Name = "selectRadioButton";
            this.selectRadioButton.Size = new System.Drawing.Size(101, 17);
            this.selectRadioButton.TabIndex = 224;
            this.selectRadioButton.TabStop = true;
            this.selectRadioButton.Text = "Just select state";
            this.selectRadioButton.UseVisualStyleBackColor = true;
            // 
            // moveStatesRadioButton
            // 
            this.moveStatesRadioButton.AutoSize = true;
            this.moveStatesRadioButton.Location = new System.Drawing.Point(8, 54);
            this.moveStatesRadioButton.Name = "moveStatesRadioButton";
            this.moveStatesRadioButton.Size = new System.Drawing.Size(83, 17);
            this.moveStatesRadioButton.TabIndex = 218;
            this.moveStatesRadioButton.TabStop = true;
            this.moveStatesRadioButton.Text = "Move states";
            this.moveStatesRadioButton.UseVisualStyleBackColor = true;
            // 
            // newStatesRadioButton
            // 
            this.newStatesRadioButton.AutoSize = true;
            this.newStatesRadioButton.Location = new System.Drawing.Point(8, 8);
            this.newStatesRadioButton.Name = "newStatesRadioButton";
            this.newStatesRadioButton.Size = new System.Drawing.Size(78, 17);
            this.newStatesRadioButton.TabIndex = 216;
            this.newStatesRadioButton.TabStop = true;
            this.newStatesRadioButton.Text = "New states";
            this.newStatesRadioButton.UseVisualStyleBackColor = true;
            // 
            // allStructTabPage
            // 
            this.allStructTabPage.BackColor = System.Drawing.Color.Gainsboro;
            this.allStructTabPage.Controls.Add(this.panel2);
            this.allStructTabPage.Controls.Add(this.label3);
            this.allStructTabPage.Controls.Add(this.stateSizeUpDown);
            this.allStructTabPage.Controls.Add(this.label2);
            this.allStructTabPage.Controls.Add(this.unitUpDown);
            this.allStructTabPage.Controls.Add(this.label1);
            this.allStructTabPage.Controls.Add(this.nailSizeUpDown);
            this.allStructTabPage.Controls.Add(this.namesCheckBox1);
            this.allStructTabPage.Controls.Add(this.propLabel1);
            this.allStructTabPage.Controls.Add(this.terazButton);
            this.allStructTabPage.Controls.Add(this.panel1);
            this.allStructTabPage.Controls.Add(this.label12);
            this.allStructTabPage.Controls.Add(this.label11);
            this.allStructTabPage.Controls.Add(this.label10);
            this.allStructTabPage.Controls.Add(this.siatkaCheckBox1);
            this.allStructTabPage.Location = new System.Drawing.Point(23, 4);
            this.allStructTabPage.Name = "allStructTabPage";
            this.allStructTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.allStructTabPage.Size = new System.Drawing.Size(312, 673);
            this.allStructTabPage.TabIndex = 1;
            this.allStructTabPage.Tag = "1";
            this.allStructTabPage.Text = "All structures";
            this.allStructTabPage.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.checkBox5);
            this.panel2.Controls.Add(this.checkBox4);
            this.panel2.Controls.Add(this.checkBox3);
            this.panel2.Controls.Add(this.checkBox2);
            this.panel2.Controls.Add(this.checkBox1);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Location = new System.Drawing.Point(32, 109);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 136);
            this.panel2.TabIndex = 330;
            this.panel2.Visible = false;
            // 
            // checkBox5
            // 
            this.checkBox5.AutoSize = true;
            this.checkBox5.Location = new System.Drawing.Point(3, 108);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new System.Drawing.Size(127, 17);
            this.checkBox5.TabIndex = 340;
            this.checkBox5.Text = "Continuation services";
            this.checkBox5.UseVisualStyleBackColor = true;
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new System.Drawing.Point(3, 85);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(122, 17);
            this.checkBox4.TabIndex = 339;
            this.checkBox4.Text = "Continuation servers";
            this.checkBox4.UseVisualStyleBackColor = true;
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(3, 63);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(67, 17);
            this.checkBox3.TabIndex = 338;
            this.checkBox3.Text = "Services";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(3, 40);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(56, 17);
            this.checkBox2.TabIndex = 337;
            this.checkBox2.Text = "States";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(3, 16);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(59, 17);
            this.checkBox1.TabIndex = 336;
            this.checkBox1.Text = "Agents";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(-3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(83, 13);
            this.label5.TabIndex = 330;
            this.label5.Text = "Expand indexed";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 31);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 328;
            this.label3.Text = "State size";
            // 
            // stateSizeUpDown
            // 
            this.stateSizeUpDown.Location = new System.Drawing.Point(94, 29);
            this.stateSizeUpDown.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.stateSizeUpDown.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.stateSizeUpDown.Name = "stateSizeUpDown";
            this.stateSizeUpDown.Size = new System.Drawing.Size(56, 20);
            this.stateSizeUpDown.TabIndex = 327;
            this.stateSizeUpDown.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
            this.stateSizeUpDown.ValueChanged += new System.EventHandler(this.stateSizeUpDown_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 326;
            this.label2.Text = "Basic unit";
            // 
            // unitUpDown
            // 
            this.unitUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.unitUpDown.Location = new System.Drawing.Point(94, 3);
            this.unitUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.unitUpDown.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.unitUpDown.Name = "unitUpDown";
            this.unitUpDown.Size = new System.Drawing.Size(56, 20);
            this.unitUpDown.TabIndex = 325;
            this.unitUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.unitUpDown.ValueChanged += new System.EventHandler(this.unitUpDown_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 324;
            this.label1.Text = "Nail diverge";
            this.label1.Visible = false;
            // 
            // nailSizeUpDown
            // 
            this.nailSizeUpDown.Location = new System.Drawing.Point(94, 55);
            this.nailSizeUpDown.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nailSizeUpDown.Name = "nailSizeUpDown";
            this.nailSizeUpDown.Size = new System.Drawing.Size(56, 20);
            this.nailSizeUpDown.TabIndex = 323;
            this.nailSizeUpDown.Visible = false;
            this.nailSizeUpDown.ValueChanged += new System.EventHandler(this.nailSizeUpDown_ValueChanged);
            // 
            // namesCheckBox1
            // 
            this.namesCheckBox1.AutoSize = true;
            this.namesCheckBox1.BackColor = System.Drawing.Color.Transparent;
            this.namesCheckBox1.Location = new System.Drawing.Point(106, 417);
            this.namesCheckBox1.Name = "namesCheckBox1";
            this.namesCheckBox1.Size = new System.Drawing.Size(85, 17);
            this.namesCheckBox1.TabIndex = 322;
            this.namesCheckBox1.Text = "show names";
            this.namesCheckBox1.UseVisualStyleBackColor = false;
            // 
            // propLabel1
            // 
            this.propLabel1.AutoSize = true;
            this.propLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.propLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.propLabel1.Location = new System.Drawing.Point(9, 569);
            this.propLabel1.Name = "propLabel1";
            this.propLabel1.Size = new System.Drawing.Size(14, 19);
            this.propLabel1.TabIndex = 100;
            this.propLabel1.Text = " ";
            // 
            // terazButton
            // 
            this.terazButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.terazButton.Location = new System.Drawing.Point(248, 443);
            this.terazButton.Name = "terazButton";
            this.terazButton.Size = new System.Drawing.Size(56, 23);
            this.terazButton.TabIndex = 318;
            this.terazButton.Text = "now";
            this.terazButton.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.przesunYtextBox);
            this.panel1.Controls.Add(this.przesunXtextBox);
            this.panel1.Controls.Add(this.mnozTextBox);
            this.panel1.Location = new System.Drawing.Point(210, 472);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(94, 91);
            this.panel1.TabIndex = 98;
            // 
            // przesunYtextBox
            // 
            this.przesunYtextBox.Location = new System.Drawing.Point(8, 60);
            this.przesunYtextBox.Name = "przesunYtextBox";
            this.przesunYtextBox.Size = new System.Drawing.Size(73, 20);
            this.przesunYtextBox.TabIndex = 322;
            // 
            // przesunXtextBox
            // 
            this.przesunXtextBox.Location = new System.Drawing.Point(8, 35);
            this.przesunXtextBox.Name = "przesunXtextBox";
            this.przesunXtextBox.Size = new System.Drawing.Size(73, 20);
            this.przesunXtextBox.TabIndex = 321;
            // 
            // mnozTextBox
            // 
            this.mnozTextBox.Location = new System.Drawing.Point(8, 10);
            this.mnozTextBox.Name = "mnozTextBox";
            this.mnozTextBox.Size = new System.Drawing.Size(73, 20);
            this.mnozTextBox.TabIndex = 320;
            this.mnozTextBox.Text = "1";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Location = new System.Drawing.Point(134, 533);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(36, 13);
            this.label12.TabIndex = 97;
            this.label12.Text = "shift Y";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Location = new System.Drawing.Point(134, 508);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(36, 13);
            this.label11.TabIndex = 96;
            this.label11.Text = "shift X";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Location = new System.Drawing.Point(134, 483);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(47, 13);
            this.label10.TabIndex = 95;
            this.label10.Text = "multiplier";
            // 
            // siatkaCheckBox1
            // 
            this.siatkaCheckBox1.AutoSize = true;
            this.siatkaCheckBox1.BackColor = System.Drawing.Color.Transparent;
            this.siatkaCheckBox1.Location = new System.Drawing.Point(9, 454);
            this.siatkaCheckBox1.Name = "siatkaCheckBox1";
            this.siatkaCheckBox1.Size = new System.Drawing.Size(43, 17);
            this.siatkaCheckBox1.TabIndex = 316;
            this.siatkaCheckBox1.Text = "grid";
            this.siatkaCheckBox1.UseVisualStyleBackColor = false;
            this.siatkaCheckBox1.CheckedChanged += new System.EventHandler(this.siatkaCheckBox1_CheckedChanged);
            // 
            // areaTabPage
            // 
            this.areaTabPage.BackColor = System.Drawing.Color.Gainsboro;
            this.areaTabPage.Controls.Add(this.namesCheckBox3);
            this.areaTabPage.Controls.Add(this.propLabel3);
            this.areaTabPage.Controls.Add(this.SectCheckBox3);
            this.areaTabPage.Controls.Add(this.calePolePanel);
            this.areaTabPage.Location = new System.Drawing.Point(23, 4);
            this.areaTabPage.Name = "areaTabPage";
            this.areaTabPage.Size = new System.Drawing.Size(312, 673);
            this.areaTabPage.TabIndex = 4;
            this.areaTabPage.Tag = "4";
            this.areaTabPage.Text = "Area";
            this.areaTabPage.UseVisualStyleBackColor = true;
            // 
            // namesCheckBox3
            // 
            this.namesCheckBox3.AutoSize = true;
            this.namesCheckBox3.BackColor = System.Drawing.Color.Transparent;
            this.namesCheckBox3.Location = new System.Drawing.Point(119, 418);
            this.namesCheckBox3.Name = "namesCheckBox3";
            this.namesCheckBox3.Size = new System.Drawing.Size(85, 17);
            this.namesCheckBox3.TabIndex = 628;
            this.namesCheckBox3.Text = "show names";
            this.namesCheckBox3.UseVisualStyleBackColor = false;
            // 
            // propLabel3
            // 
            this.propLabel3.AutoSize = true;
            this.propLabel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.propLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.propLabel3.Location = new System.Drawing.Point(9, 569);
            this.propLabel3.Name = "propLabel3";
            this.propLabel3.Size = new System.Drawing.Size(14, 19);
            this.propLabel3.TabIndex = 102;
            this.propLabel3.Text = " ";
            // 
            // SectCheckBox3
            // 
            this.SectCheckBox3.AutoSize = true;
            this.SectCheckBox3.BackColor = System.Drawing.Color.White;
            this.SectCheckBox3.Location = new System.Drawing.Point(9, 418);
            this.SectCheckBox3.Name = "SectCheckBox3";
            this.SectCheckBox3.Size = new System.Drawing.Size(88, 17);
            this.SectCheckBox3.TabIndex = 500;
            this.SectCheckBox3.Text = "show sectors";
            this.SectCheckBox3.UseVisualStyleBackColor = false;
            // 
            // calePolePanel
            // 
            this.calePolePanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.calePolePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.calePolePanel.Location = new System.Drawing.Point(143, 322);
            this.calePolePanel.Name = "calePolePanel";
            this.calePolePanel.Size = new System.Drawing.Size(26, 19);
            this.calePolePanel.TabIndex = 70;
            // 
            // xToolStripMenuItem
            // 
            this.xToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xToolStripMenuItem.Name = "xToolStripMenuItem";
            this.xToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.xToolStripMenuItem.Text = "x";
            // 
            // usuńToolStripMenuItem1
            // 
            this.usuńToolStripMenuItem1.Name = "usuńToolStripMenuItem1";
            this.usuńToolStripMenuItem1.Size = new System.Drawing.Size(203, 22);
            this.usuńToolStripMenuItem1.Text = "Remove";
            // 
            // defineScaleFromLengthToolStripMenuItem
            // 
            this.defineScaleFromLengthToolStripMenuItem.Name = "defineScaleFromLengthToolStripMenuItem";
            this.defineScaleFromLengthToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.defineScaleFromLengthToolStripMenuItem.Text = "Define scale from length";
            // 
            // fitLengthToScaleToolStripMenuItem
            // 
            this.fitLengthToScaleToolStripMenuItem.Name = "fitLengthToScaleToolStripMenuItem";
            this.fitLengthToScaleToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.fitLengthToScaleToolStripMenuItem.Text = "Fit length to scale";
            // 
            // fitSectorsToLengthToolStripMenuItem
            // 
            this.fitSectorsToLengthToolStripMenuItem.Name = "fitSectorsToLengthToolStripMenuItem";
            this.fitSectorsToLengthToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.fitSectorsToLengthToolStripMenuItem.Text = "Fit sectors to length";
            // 
            // właściwościToolStripMenuItem1
            // 
            this.właściwościToolStripMenuItem1.Name = "właściwościToolStripMenuItem1";
            this.właściwościToolStripMenuItem1.Size = new System.Drawing.Size(203, 22);
            this.właściwościToolStripMenuItem1.Text = "Properties";
            // 
            // insertNodeToolStripMenuItem
            // 
            this.insertNodeToolStripMenuItem.Name = "insertNodeToolStripMenuItem";
            this.insertNodeToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.insertNodeToolStripMenuItem.Text = "Insert Node";
            this.insertNodeToolStripMenuItem.Click += new System.EventHandler(this.insertNodeToolStripMenuItem_Click);
            // 
            // segmentMenu
            // 
            this.segmentMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xToolStripMenuItem,
            this.usuńToolStripMenuItem1,
            this.defineScaleFromLengthToolStripMenuItem,
            this.fitLengthToScaleToolStripMenuItem,
            this.fitSectorsToLengthToolStripMenuItem,
            this.właściwościToolStripMenuItem1,
            this.insertNodeToolStripMenuItem});
            this.segmentMenu.Name = "segmentMenu";
            this.segmentMenu.Size = new System.Drawing.Size(204, 158);
            // 
            // capacitorToolStripMenuItem
            // 
            this.capacitorToolStripMenuItem.Name = "capacitorToolStripMenuItem";
            this.capacitorToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.capacitorToolStripMenuItem.Text = "Capacitor";
            this.capacitorToolStripMenuItem.Click += new System.EventHandler(this.capacitorToolStripMenuItem_Click);
            // 
            // stationToolStripMenuItem
            // 
            this.stationToolStripMenuItem.Name = "stationToolStripMenuItem";
            this.stationToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.stationToolStripMenuItem.Text = "Station";
            this.stationToolStripMenuItem.Click += new System.EventHandler(this.stationToolStripMenuItem_Click);
            // 
            // forkRightExitFreeToolStripMenuItem
            // 
            this.forkRightExitFreeToolStripMenuItem.Name = "forkRightExitFreeToolStripMenuItem";
            this.forkRightExitFreeToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.forkRightExitFreeToolStripMenuItem.Text = "Fork - right exit free";
            this.forkRightExitFreeToolStripMenuItem.Click += new System.EventHandler(this.forkRightExitFreeToolStripMenuItem_Click);
            // 
            // forkLeftExitFreeToolStripMenuItem
            // 
            this.forkLeftExitFreeToolStripMenuItem.Name = "forkLeftExitFreeToolStripMenuItem";
            this.forkLeftExitFreeToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.forkLeftExitFreeToolStripMenuItem.Text = "Fork - left exit free";
            this.forkLeftExitFreeToolStripMenuItem.Click += new System.EventHandler(this.forkLeftExitFreeToolStripMenuItem_Click);
            // 
            // joinRightEntryFreeToolStripMenuItem
            // 
            this.joinRightEntryFreeToolStripMenuItem.Name = "joinRightEntryFreeToolStripMenuItem";
            this.joinRightEntryFreeToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.joinRightEntryFreeToolStripMenuItem.Text = "Join - right entry free";
            // 
            // joinLeftEntryFreeToolStripMenuItem
            // 
            this.joinLeftEntryFreeToolStripMenuItem.Name = "joinLeftEntryFreeToolStripMenuItem";
            this.joinLeftEntryFreeToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.joinLeftEntryFreeToolStripMenuItem.Text = "Join - left entry free";
            this.joinLeftEntryFreeToolStripMenuItem.Click += new System.EventHandler(this.joinLeftEntryFreeToolStripMenuItem_Click);
            // 
            // junctionToolStripMenuItem
            // 
            this.junctionToolStripMenuItem.Name = "junctionToolStripMenuItem";
            this.junctionToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
            this.junctionToolStripMenuItem.Text = "Junction";
            // 
            // NodeMenu
            // 
            this.NodeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.capacitorToolStripMenuItem,
            this.stationToolStripMenuItem,
            this.forkRightExitFreeToolStripMenuItem,
            this.forkLeftExitFreeToolStripMenuItem,
            this.joinRightEntryFreeToolStripMenuItem,
            this.joinLeftEntryFreeToolStripMenuItem,
            this.junctionToolStripMenuItem});
            this.NodeMenu.Name = "NodeMenu";
            this.NodeMenu.Size = new System.Drawing.Size(185, 158);
            // 
            // AutoShape
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(1020, 681);
            this.Controls.Add(this.toolsTabControl);
            this.Controls.Add(this.workPanel);
            this.Controls.Add(this.label25);
            this.Controls.Add(this.label24);
            this.Controls.Add(this.label23);
            this.Controls.Add(this.label22);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.calePoleCheckBox);
            this.Controls.Add(this.ArenaPanel);
            this.Controls.Add(this.obLabel);
            this.MinimumSize = new System.Drawing.Size(1022, 717);
            this.Name = "AutoShape";
            this.Text = "Distributed Automaton Design";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Mapa_FormClosing);
            this.buildMenu.ResumeLayout(false);
            this.propertMenu.ResumeLayout(false);
            this.ArenaPanel.ResumeLayout(false);
            this.ArenaPanel.PerformLayout();
            this.toolsTabControl.ResumeLayout(false);
            this.structTabPage.ResumeLayout(false);
            this.structTabPage.PerformLayout();
            this.statePanel.ResumeLayout(false);
            this.statePanel.PerformLayout();
            this.allStructTabPage.ResumeLayout(false);
            this.allStructTabPage.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stateSizeUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nailSizeUpDown)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.areaTabPage.ResumeLayout(false);
            this.areaTabPage.PerformLayout();
            this.segmentMenu.ResumeLayout(false);
            this.NodeMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip buildMenu;
        private System.Windows.Forms.ToolStripMenuItem zajezdniaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem przystanekToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rozjazdToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem połączenieToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem złaczenieToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip propertMenu;
        private System.Windows.Forms.ToolStripMenuItem odcinekToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem właściwościToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usuńToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem odcinek2ToolStripMenuItem;
        private System.Windows.Forms.Label obLabel;
        private System.Windows.Forms.ToolStripMenuItem przesuńToolStripMenuItem;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        protected System.Windows.Forms.Panel workPanel;
        private System.Windows.Forms.Panel ArenaPanel;
        private System.Windows.Forms.TextBox przesYTextBox;
        private System.Windows.Forms.TextBox przesXTextBox;
        private System.Windows.Forms.TextBox mnoznikTextBox;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.CheckBox calePoleCheckBox;
        private System.Windows.Forms.TabControl toolsTabControl;
        private System.Windows.Forms.TabPage structTabPage;
        private System.Windows.Forms.TabPage allStructTabPage;
        private System.Windows.Forms.CheckBox dosunCheckBox;
        private System.Windows.Forms.CheckBox siatkaCheckBox;
        private System.Windows.Forms.CheckBox siatkaCheckBox1;
        private System.Windows.Forms.Button terazButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox przesunYtextBox;
        private System.Windows.Forms.TextBox przesunXtextBox;
        private System.Windows.Forms.TextBox mnozTextBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label propLabel1;
        private System.Windows.Forms.TabPage areaTabPage;
        private System.Windows.Forms.Panel calePolePanel;
        private System.Windows.Forms.CheckBox SectCheckBox3;
        private System.Windows.Forms.Label propLabel3;
        private System.Windows.Forms.CheckBox namesCheckBox1;
        private System.Windows.Forms.CheckBox namesCheckBox3;
        private System.Windows.Forms.ToolStripMenuItem moveNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectClosestNodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectByNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesByNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem objectMenuByNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xNodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem endFirstSegmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem endSecondSegmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeToJunctionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usuńToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem defineScaleFromLengthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitLengthToScaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitSectorsToLengthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem właściwościToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem insertNodeToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip segmentMenu;
        private System.Windows.Forms.ToolStripMenuItem capacitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem forkRightExitFreeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem forkLeftExitFreeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem joinRightEntryFreeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem joinLeftEntryFreeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem junctionToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip NodeMenu;
        private System.Windows.Forms.Label label1;
        protected System.Windows.Forms.NumericUpDown nailSizeUpDown;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown unitUpDown;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown stateSizeUpDown;
        private System.Windows.Forms.RadioButton moveStatesRadioButton;
        protected System.Windows.Forms.RadioButton newStatesRadioButton;
        private System.Windows.Forms.RadioButton selectRadioButton;
        private System.Windows.Forms.Label label4;
        protected System.Windows.Forms.Panel statePanel;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.RadioButton moveNamesRadioButton;
        private System.Windows.Forms.RadioButton newTransRadioButton;
        private System.Windows.Forms.CheckBox expActCheckBox;
        private System.Windows.Forms.Button escButton;
        private System.Windows.Forms.Button okButton;
    }
}
