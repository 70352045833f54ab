namespace DedAn
{
    partial class Trail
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
            this.trailPanel = new System.Windows.Forms.Panel();
            this.mousePictureBox = new System.Windows.Forms.PictureBox();
            this.inPanel = new System.Windows.Forms.Panel();
            this.saveContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveAsJPGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsPNGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsBMPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createPDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trailPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mousePictureBox)).BeginInit();
            this.saveContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // trailPanel
            // 
            this.trailPanel.Controls.Add(this.mousePictureBox);
            this.trailPanel.Controls.Add(this.inPanel);
            this.trailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trailPanel.Location = new System.Drawing.Point(0, 0);
            this.trailPanel.Name = "trailPanel";
            this.trailPanel.Size = new System.Drawing.Size(775, 362);
            this.trailPanel.TabIndex = 0;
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
            this.inPanel.Size = new System.Drawing.Size(775, 330);
            this.inPanel.TabIndex = 0;
            this.inPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.inPanel_Scroll);
            this.inPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.inPanel_Paint);
            // 
            // saveContextMenuStrip
            // 
            this.saveContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsJPGToolStripMenuItem,
            this.saveAsPNGToolStripMenuItem,
            this.saveAsBMPToolStripMenuItem,
            this.createPDFToolStripMenuItem,
            this.saveXMLToolStripMenuItem});
            this.saveContextMenuStrip.Name = "saveContextMenuStrip";
            this.saveContextMenuStrip.Size = new System.Drawing.Size(140, 114);
            // 
            // saveAsJPGToolStripMenuItem
            // 
            this.saveAsJPGToolStripMenuItem.Name = "saveAsJPGToolStripMenuItem";
            this.saveAsJPGToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.saveAsJPGToolStripMenuItem.Text = "save as JPG";
            this.saveAsJPGToolStripMenuItem.Click += new System.EventHandler(this.saveAsJPGToolStripMenuItem_Click);
            // 
            // saveAsPNGToolStripMenuItem
            // 
            this.saveAsPNGToolStripMenuItem.Name = "saveAsPNGToolStripMenuItem";
            this.saveAsPNGToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.saveAsPNGToolStripMenuItem.Text = "save as PNG";
            this.saveAsPNGToolStripMenuItem.Click += new System.EventHandler(this.saveAsPNGToolStripMenuItem_Click);
            // 
            // saveAsBMPToolStripMenuItem
            // 
            this.saveAsBMPToolStripMenuItem.Name = "saveAsBMPToolStripMenuItem";
            this.saveAsBMPToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.saveAsBMPToolStripMenuItem.Text = "save as BMP";
            this.saveAsBMPToolStripMenuItem.Click += new System.EventHandler(this.saveAsBMPToolStripMenuItem_Click);
            // 
            // createPDFToolStripMenuItem
            // 
            this.createPDFToolStripMenuItem.Name = "createPDFToolStripMenuItem";
            this.createPDFToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.createPDFToolStripMenuItem.Text = "create PDF";
            this.createPDFToolStripMenuItem.Click += new System.EventHandler(this.createPDFToolStripMenuItem_Click);
            // 
            // saveXMLToolStripMenuItem
            // 
            this.saveXMLToolStripMenuItem.Name = "saveXMLToolStripMenuItem";
            this.saveXMLToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.saveXMLToolStripMenuItem.Text = "save XML";
            this.saveXMLToolStripMenuItem.Click += new System.EventHandler(this.saveXMLToolStripMenuItem_Click);
            // 
            // Trail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(775, 362);
            this.Controls.Add(this.trailPanel);
            this.Name = "Trail";
            this.Text = "Trail";
            this.Shown += new System.EventHandler(this.Trail_Shown);
            this.ResizeEnd += new System.EventHandler(this.Trail_ResizeEnd);
            this.trailPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mousePictureBox)).EndInit();
            this.saveContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel trailPanel;
        private System.Windows.Forms.Panel inPanel;
        private System.Windows.Forms.PictureBox mousePictureBox;
        private System.Windows.Forms.ContextMenuStrip saveContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem saveAsJPGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsPNGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsBMPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createPDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveXMLToolStripMenuItem;
    }
}
