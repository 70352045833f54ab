namespace DedAn
{
    partial class ModelCreate
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.stopButton = new System.Windows.Forms.Button();
            this.statesLabel = new System.Windows.Forms.Label();
            this.levelsLabel = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // stopButton
            // 
            this.stopButton.Image = global::DedAn.Properties.Resources.Stop;
            this.stopButton.Location = new System.Drawing.Point(125, 63);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(41, 41);
            this.stopButton.TabIndex = 142;
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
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
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ModelCreate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 126);
            this.Controls.Add(this.levelsLabel);
            this.Controls.Add(this.statesLabel);
            this.Controls.Add(this.stopButton);
            this.Name = "ModelCreate";
            this.Text = "Creating the model";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ModelCreate_FormClosing);
            this.Shown += new System.EventHandler(this.ModelCreate_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Label statesLabel;
        private System.Windows.Forms.Label levelsLabel;
    }
}
