namespace DedAn
{
    partial class BoundedVerif
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.fFairParamUpDown = new System.Windows.Forms.NumericUpDown();
            this.configButton = new System.Windows.Forms.Button();
            this.fFairCheckBox = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.togetherCheckBox = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.noneButton = new System.Windows.Forms.Button();
            this.allButton = new System.Windows.Forms.Button();
            this.resultColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.typeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.varColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.runButton = new System.Windows.Forms.Button();
            this.typListView = new System.Windows.Forms.ListView();
            this.tempFileCheckBox = new System.Windows.Forms.CheckBox();
            this.conditionComboBox = new System.Windows.Forms.ComboBox();
            this.modelLabel = new System.Windows.Forms.Label();
            this.trailButton = new System.Windows.Forms.Button();
            this.simButton = new System.Windows.Forms.Button();
            this.trailSimButton = new System.Windows.Forms.Button();
            this.switchButton = new System.Windows.Forms.Button();
            this.fsmButton = new System.Windows.Forms.Button();
            this.statsButton = new System.Windows.Forms.Button();
            this.clipButton = new System.Windows.Forms.Button();
            this.fallerUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.crawlerUpDown = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.indFallersCheckBox = new System.Windows.Forms.CheckBox();
            this.fallerLabel = new System.Windows.Forms.Label();
            this.reverseTrailButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fallerUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.crawlerUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // fFairParamUpDown
            // 
            this.fFairParamUpDown.Location = new System.Drawing.Point(379, 367);
            this.fFairParamUpDown.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.fFairParamUpDown.Name = "fFairParamUpDown";
            this.fFairParamUpDown.Size = new System.Drawing.Size(38, 20);
            this.fFairParamUpDown.TabIndex = 47;
            this.fFairParamUpDown.Visible = false;
            // 
            // configButton
            // 
            this.configButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.configButton.Location = new System.Drawing.Point(441, 240);
            this.configButton.Name = "configButton";
            this.configButton.Size = new System.Drawing.Size(82, 26);
            this.configButton.TabIndex = 46;
            this.configButton.Text = "SAVE PATHS";
            this.configButton.UseVisualStyleBackColor = true;
            this.configButton.Visible = false;
            // 
            // fFairCheckBox
            // 
            this.fFairCheckBox.AutoSize = true;
            this.fFairCheckBox.Location = new System.Drawing.Point(142, 368);
            this.fFairCheckBox.Name = "fFairCheckBox";
            this.fFairCheckBox.Size = new System.Drawing.Size(231, 17);
            this.fFairCheckBox.TabIndex = 45;
            this.fFairCheckBox.Text = "forced fairness in femporary file with param.:";
            this.fFairCheckBox.UseVisualStyleBackColor = true;
            this.fFairCheckBox.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(127, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 13);
            this.label5.TabIndex = 42;
            this.label5.Text = "condition";
            this.label5.Visible = false;
            // 
            // togetherCheckBox
            // 
            this.togetherCheckBox.AutoSize = true;
            this.togetherCheckBox.Location = new System.Drawing.Point(456, 12);
            this.togetherCheckBox.Name = "togetherCheckBox";
            this.togetherCheckBox.Size = new System.Drawing.Size(65, 17);
            this.togetherCheckBox.TabIndex = 41;
            this.togetherCheckBox.Text = "together";
            this.togetherCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.togetherCheckBox.UseVisualStyleBackColor = true;
            this.togetherCheckBox.CheckedChanged += new System.EventHandler(this.togetherCheckBox_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 345);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 39;
            this.label4.Text = "Promela model";
            this.label4.Visible = false;
            // 
            // noneButton
            // 
            this.noneButton.Location = new System.Drawing.Point(70, 8);
            this.noneButton.Name = "noneButton";
            this.noneButton.Size = new System.Drawing.Size(51, 23);
            this.noneButton.TabIndex = 36;
            this.noneButton.Text = "NONE";
            this.noneButton.UseVisualStyleBackColor = true;
            this.noneButton.Click += new System.EventHandler(this.noneButton_Click);
            // 
            // allButton
            // 
            this.allButton.Location = new System.Drawing.Point(12, 8);
            this.allButton.Name = "allButton";
            this.allButton.Size = new System.Drawing.Size(51, 23);
            this.allButton.TabIndex = 35;
            this.allButton.Text = "ALL";
            this.allButton.UseVisualStyleBackColor = true;
            this.allButton.Click += new System.EventHandler(this.allButton_Click);
            // 
            // resultColumnHeader
            // 
            this.resultColumnHeader.Text = "RESULT";
            // 
            // typeColumnHeader
            // 
            this.typeColumnHeader.Text = "TYPE";
            this.typeColumnHeader.Width = 105;
            // 
            // varColumnHeader
            // 
            this.varColumnHeader.Text = "SERVER VAR";
            this.varColumnHeader.Width = 105;
            // 
            // runButton
            // 
            this.runButton.Location = new System.Drawing.Point(401, 8);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(49, 23);
            this.runButton.TabIndex = 34;
            this.runButton.Text = "RUN";
            this.runButton.UseVisualStyleBackColor = true;
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            // 
            // typListView
            // 
            this.typListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.typListView.CheckBoxes = true;
            this.typListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.varColumnHeader,
            this.typeColumnHeader,
            this.resultColumnHeader});
            this.typListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.typListView.FullRowSelect = true;
            this.typListView.HideSelection = false;
            this.typListView.Location = new System.Drawing.Point(12, 41);
            this.typListView.MultiSelect = false;
            this.typListView.Name = "typListView";
            this.typListView.Size = new System.Drawing.Size(509, 186);
            this.typListView.TabIndex = 33;
            this.typListView.UseCompatibleStateImageBehavior = false;
            this.typListView.View = System.Windows.Forms.View.Details;
            // 
            // tempFileCheckBox
            // 
            this.tempFileCheckBox.AutoSize = true;
            this.tempFileCheckBox.Location = new System.Drawing.Point(15, 368);
            this.tempFileCheckBox.Name = "tempFileCheckBox";
            this.tempFileCheckBox.Size = new System.Drawing.Size(121, 17);
            this.tempFileCheckBox.TabIndex = 32;
            this.tempFileCheckBox.Text = "create temporary file";
            this.tempFileCheckBox.UseVisualStyleBackColor = true;
            this.tempFileCheckBox.Visible = false;
            // 
            // conditionComboBox
            // 
            this.conditionComboBox.Enabled = false;
            this.conditionComboBox.FormattingEnabled = true;
            this.conditionComboBox.Items.AddRange(new object[] {
            "Deadlock",
            "Termination"});
            this.conditionComboBox.Location = new System.Drawing.Point(183, 9);
            this.conditionComboBox.Name = "conditionComboBox";
            this.conditionComboBox.Size = new System.Drawing.Size(102, 21);
            this.conditionComboBox.TabIndex = 141;
            this.conditionComboBox.Text = "Deadlock";
            this.conditionComboBox.SelectedIndexChanged += new System.EventHandler(this.conditionComboBox_SelectedIndexChanged);
            // 
            // modelLabel
            // 
            this.modelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.modelLabel.AutoSize = true;
            this.modelLabel.Location = new System.Drawing.Point(12, 323);
            this.modelLabel.Name = "modelLabel";
            this.modelLabel.Size = new System.Drawing.Size(35, 13);
            this.modelLabel.TabIndex = 142;
            this.modelLabel.Text = "model";
            // 
            // trailButton
            // 
            this.trailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.trailButton.Location = new System.Drawing.Point(108, 233);
            this.trailButton.Name = "trailButton";
            this.trailButton.Size = new System.Drawing.Size(110, 23);
            this.trailButton.TabIndex = 143;
            this.trailButton.Text = "MESSAGE TRAIL";
            this.trailButton.UseVisualStyleBackColor = true;
            this.trailButton.Visible = false;
            this.trailButton.Click += new System.EventHandler(this.trailButton_Click);
            // 
            // simButton
            // 
            this.simButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simButton.Location = new System.Drawing.Point(371, 233);
            this.simButton.Name = "simButton";
            this.simButton.Size = new System.Drawing.Size(78, 23);
            this.simButton.TabIndex = 144;
            this.simButton.Text = "SIMULATE";
            this.simButton.UseVisualStyleBackColor = true;
            this.simButton.Visible = false;
            this.simButton.Click += new System.EventHandler(this.button2_Click);
            // 
            // trailSimButton
            // 
            this.trailSimButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.trailSimButton.Location = new System.Drawing.Point(224, 233);
            this.trailSimButton.Name = "trailSimButton";
            this.trailSimButton.Size = new System.Drawing.Size(141, 23);
            this.trailSimButton.TabIndex = 146;
            this.trailSimButton.Text = "CONFIGURATION TRAIL";
            this.trailSimButton.UseVisualStyleBackColor = true;
            this.trailSimButton.Click += new System.EventHandler(this.trailSimButton_Click);
            // 
            // switchButton
            // 
            this.switchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.switchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.switchButton.ForeColor = System.Drawing.Color.Blue;
            this.switchButton.Location = new System.Drawing.Point(224, 262);
            this.switchButton.Name = "switchButton";
            this.switchButton.Size = new System.Drawing.Size(296, 23);
            this.switchButton.TabIndex = 147;
            this.switchButton.Text = "SWITCH TO AGENT VERIFICATION";
            this.switchButton.UseVisualStyleBackColor = true;
            this.switchButton.Click += new System.EventHandler(this.switchButton_Click);
            // 
            // fsmButton
            // 
            this.fsmButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.fsmButton.Location = new System.Drawing.Point(455, 233);
            this.fsmButton.Name = "fsmButton";
            this.fsmButton.Size = new System.Drawing.Size(65, 23);
            this.fsmButton.TabIndex = 145;
            this.fsmButton.Text = "FSM";
            this.fsmButton.UseVisualStyleBackColor = true;
            this.fsmButton.Visible = false;
            this.fsmButton.Click += new System.EventHandler(this.fsmButton_Click);
            // 
            // statsButton
            // 
            this.statsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.statsButton.Location = new System.Drawing.Point(11, 233);
            this.statsButton.Name = "statsButton";
            this.statsButton.Size = new System.Drawing.Size(51, 23);
            this.statsButton.TabIndex = 175;
            this.statsButton.Text = "STATS";
            this.statsButton.UseVisualStyleBackColor = true;
            this.statsButton.Click += new System.EventHandler(this.statsButton_Click);
            // 
            // clipButton
            // 
            this.clipButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.clipButton.Location = new System.Drawing.Point(68, 233);
            this.clipButton.Name = "clipButton";
            this.clipButton.Size = new System.Drawing.Size(34, 23);
            this.clipButton.TabIndex = 176;
            this.clipButton.Text = "-> clipbrd";
            this.clipButton.UseVisualStyleBackColor = true;
            this.clipButton.Click += new System.EventHandler(this.clipButton_Click);
            // 
            // fallerUpDown
            // 
            this.fallerUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.fallerUpDown.Location = new System.Drawing.Point(314, 291);
            this.fallerUpDown.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
            this.fallerUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.fallerUpDown.Name = "fallerUpDown";
            this.fallerUpDown.Size = new System.Drawing.Size(70, 20);
            this.fallerUpDown.TabIndex = 178;
            this.fallerUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.fallerUpDown.ValueChanged += new System.EventHandler(this.spheresUpDown_ValueChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(225, 293);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 177;
            this.label1.Text = "Spheres ( fallers )";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // crawlerUpDown
            // 
            this.crawlerUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.crawlerUpDown.Location = new System.Drawing.Point(449, 291);
            this.crawlerUpDown.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
            this.crawlerUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.crawlerUpDown.Name = "crawlerUpDown";
            this.crawlerUpDown.Size = new System.Drawing.Size(70, 20);
            this.crawlerUpDown.TabIndex = 180;
            this.crawlerUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.crawlerUpDown.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(390, 293);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 179;
            this.label3.Text = "( crawlers )";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // indFallersCheckBox
            // 
            this.indFallersCheckBox.AutoSize = true;
            this.indFallersCheckBox.Location = new System.Drawing.Point(284, 317);
            this.indFallersCheckBox.Name = "indFallersCheckBox";
            this.indFallersCheckBox.Size = new System.Drawing.Size(100, 17);
            this.indFallersCheckBox.TabIndex = 181;
            this.indFallersCheckBox.Text = "individual fallers";
            this.indFallersCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.indFallersCheckBox.UseVisualStyleBackColor = true;
            // 
            // fallerLabel
            // 
            this.fallerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fallerLabel.AutoSize = true;
            this.fallerLabel.Location = new System.Drawing.Point(12, 298);
            this.fallerLabel.Name = "fallerLabel";
            this.fallerLabel.Size = new System.Drawing.Size(29, 13);
            this.fallerLabel.TabIndex = 182;
            this.fallerLabel.Text = "faller";
            // 
            // reverseTrailButton
            // 
            this.reverseTrailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.reverseTrailButton.Location = new System.Drawing.Point(108, 262);
            this.reverseTrailButton.Name = "reverseTrailButton";
            this.reverseTrailButton.Size = new System.Drawing.Size(110, 23);
            this.reverseTrailButton.TabIndex = 183;
            this.reverseTrailButton.Text = "^ opposed view";
            this.reverseTrailButton.UseVisualStyleBackColor = true;
            this.reverseTrailButton.Click += new System.EventHandler(this.reverseTrailButton_Click);
            // 
            // BoundedVerif
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(536, 345);
            this.Controls.Add(this.reverseTrailButton);
            this.Controls.Add(this.fallerLabel);
            this.Controls.Add(this.indFallersCheckBox);
            this.Controls.Add(this.crawlerUpDown);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.fallerUpDown);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.clipButton);
            this.Controls.Add(this.statsButton);
            this.Controls.Add(this.switchButton);
            this.Controls.Add(this.trailSimButton);
            this.Controls.Add(this.simButton);
            this.Controls.Add(this.fsmButton);
            this.Controls.Add(this.trailButton);
            this.Controls.Add(this.modelLabel);
            this.Controls.Add(this.conditionComboBox);
            this.Controls.Add(this.fFairParamUpDown);
            this.Controls.Add(this.configButton);
            this.Controls.Add(this.fFairCheckBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.togetherCheckBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.noneButton);
            this.Controls.Add(this.allButton);
            this.Controls.Add(this.runButton);
            this.Controls.Add(this.typListView);
            this.Controls.Add(this.tempFileCheckBox);
            this.Name = "BoundedVerif";
            this.Text = "TempoRG Verification";
            ((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fallerUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.crawlerUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.NumericUpDown fFairParamUpDown;
        private System.Windows.Forms.Button configButton;
        private System.Windows.Forms.CheckBox fFairCheckBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox togetherCheckBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button noneButton;
        private System.Windows.Forms.Button allButton;
        private System.Windows.Forms.ColumnHeader resultColumnHeader;
        private System.Windows.Forms.ColumnHeader typeColumnHeader;
        private System.Windows.Forms.ColumnHeader varColumnHeader;
        private System.Windows.Forms.Button runButton;
        private System.Windows.Forms.ListView typListView;
        private System.Windows.Forms.CheckBox tempFileCheckBox;
        private System.Windows.Forms.ComboBox conditionComboBox;
        private System.Windows.Forms.Label modelLabel;
        private System.Windows.Forms.Button trailButton;
        private System.Windows.Forms.Button simButton;
        private System.Windows.Forms.Button trailSimButton;
        private System.Windows.Forms.Button switchButton;
        private System.Windows.Forms.Button fsmButton;
        private System.Windows.Forms.Button statsButton;
        private System.Windows.Forms.Button clipButton;
        private System.Windows.Forms.NumericUpDown fallerUpDown;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown crawlerUpDown;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox indFallersCheckBox;
        private System.Windows.Forms.Label fallerLabel;
        private System.Windows.Forms.Button reverseTrailButton;
    }
}
