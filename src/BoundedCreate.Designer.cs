namespace DedAn
{
    partial class BoundedCreate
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
            this.components = new System.ComponentModel.Container();
            this.statesLabel = new System.Windows.Forms.Label();
            this.levelsLabel = new System.Windows.Forms.Label();
            this.stopButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.spheresUpDown = new System.Windows.Forms.NumericUpDown();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.spheresUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // statesLabel
            // 
            this.statesLabel.AutoSize = true;
            this.statesLabel.Location = new System.Drawing.Point(12, 9);
            this.statesLabel.Name = "statesLabel";
            this.statesLabel.Size = new System.Drawing.Size(35, 13);
            this.statesLabel.TabIndex = 143;
            this.statesLabel.Text = "label1";
            // 
            // levelsLabel
            // 
            this.levelsLabel.AutoSize = true;
            this.levelsLabel.Location = new System.Drawing.Point(12, 31);
            this.levelsLabel.Name = "levelsLabel";
            this.levelsLabel.Size = new System.Drawing.Size(35, 13);
            this.levelsLabel.TabIndex = 144;
            this.levelsLabel.Text = "label1";
            // 
            // stopButton
            // 
            this.stopButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stopButton.Image = global::DedAn.Properties.Resources.Stop;
            this.stopButton.Location = new System.Drawing.Point(158, 100);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(41, 41);
            this.stopButton.TabIndex = 142;
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Image = global::DedAn.Properties.Resources.confirm_32_grey;
            this.okButton.Location = new System.Drawing.Point(76, 100);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(43, 41);
            this.okButton.TabIndex = 145;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 13);
            this.label1.TabIndex = 146;
            this.label1.Text = "Spheres ( faller )";
            // 
            // spheresUpDown
            // 
            this.spheresUpDown.Location = new System.Drawing.Point(158, 55);
            this.spheresUpDown.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.spheresUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spheresUpDown.Name = "spheresUpDown";
            this.spheresUpDown.Size = new System.Drawing.Size(70, 20);
            this.spheresUpDown.TabIndex = 147;
            this.spheresUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spheresUpDown.ValueChanged += new System.EventHandler(this.spheresUpDown_ValueChanged);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // BoundedCreate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 163);
            this.Controls.Add(this.spheresUpDown);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.levelsLabel);
            this.Controls.Add(this.statesLabel);
            this.Controls.Add(this.stopButton);
            this.Name = "BoundedCreate";
            this.Text = "Creating the model";
            this.Load += new System.EventHandler(this.BoundedCreate_Load);
            this.Shown += new System.EventHandler(this.ModelCreate_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.spheresUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Label statesLabel;
        private System.Windows.Forms.Label levelsLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown spheresUpDown;
        private System.Windows.Forms.Timer timer1;
    }
}
