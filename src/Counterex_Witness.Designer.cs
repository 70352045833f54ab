namespace DedAn
{
    partial class Counterex_Witness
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
            this.saveContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showTrailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trailPanel = new System.Windows.Forms.Panel();
            this.mousePictureBox = new System.Windows.Forms.PictureBox();
            this.inPanel = new System.Windows.Forms.Panel();
            this.saveContextMenuStrip.SuspendLayout();
            this.trailPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mousePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // saveContextMenuStrip
            // 
            this.saveContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showTrailToolStripMenuItem,
            this.saveXMLToolStripMenuItem});
            this.saveContextMenuStrip.Name = "saveContextMenuStrip";
            this.saveContextMenuStrip.Size = new System.Drawing.Size(181, 70);
            // 
            // showTrailToolStripMenuItem
            // 
            this.showTrailToolStripMenuItem.Name = "showTrailToolStripMenuItem";
            this.showTrailToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.showTrailToolStripMenuItem.Text = "show Trail";
            this.showTrailToolStripMenuItem.Click += new System.EventHandler(this.showTrailToolStripMenuItem_Click);
            // 
            // saveXMLToolStripMenuItem
            // 
            this.saveXMLToolStripMenuItem.Name = "saveXMLToolStripMenuItem";
            this.saveXMLToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveXMLToolStripMenuItem.Text = "save XML";
            this.saveXMLToolStripMenuItem.Click += new System.EventHandler(this.saveXMLToolStripMenuItem_Click);
            // 
            // trailPanel
            // 
            this.trailPanel.Controls.Add(this.mousePictureBox);
            this.trailPanel.Controls.Add(this.inPanel);
            this.trailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trailPanel.Location = new System.Drawing.Point(0, 0);
            this.trailPanel.Name = "trailPanel";
            this.trailPanel.Size = new System.Drawing.Size(1014, 349);
            this.trailPanel.TabIndex = 4;
            this.trailPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.inPanel_Paint);
            // 
            // mousePictureBox
            // 
            this.mousePictureBox.BackgroundImage = global::DedAn.Properties.Resources.mouseR;
            this.mousePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.mousePictureBox.Location = new System.Drawing.Point(0, 0);
            this.mousePictureBox.Name = "mousePictureBox";
            this.mousePictureBox.Size = new System.Drawing.Size(16, 22);
            this.mousePictureBox.TabIndex = 0;
            this.mousePictureBox.TabStop = false;
            // 
            // inPanel
            // 
            this.inPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.inPanel.AutoScroll = true;
            this.inPanel.Location = new System.Drawing.Point(0, 32);
            this.inPanel.Name = "inPanel";
            this.inPanel.Size = new System.Drawing.Size(1014, 317);
            this.inPanel.TabIndex = 0;
            this.inPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.inPanel_Scroll);
            this.inPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.inPanel_Paint);
            this.inPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.inPanel_MouseDown);
            // 
            // Counterex_Witness
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1014, 349);
            this.Controls.Add(this.trailPanel);
            this.Name = "Counterex_Witness";
            this.Text = "Cofiguration list";
            this.saveContextMenuStrip.ResumeLayout(false);
            this.trailPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mousePictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip saveContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem showTrailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveXMLToolStripMenuItem;
        private System.Windows.Forms.Panel trailPanel;
        private System.Windows.Forms.PictureBox mousePictureBox;
        private System.Windows.Forms.Panel inPanel;
    }
}
