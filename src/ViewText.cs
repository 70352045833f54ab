using System;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn
{
    /// <summary>
    /// A window showing generated text (model code, action lists, traces). The writers add one
    /// line per AddText call and may read the whole text back from codeTextBox.
    /// </summary>
    public class ViewText : Form
    {
        public TextBox codeTextBox;

        public ViewText()
        {
            InitializeComponent();
        }

        public void ClearText()
        {
            codeTextBox.Clear();
        }

        public void AddText(string line)
        {
            codeTextBox.AppendText(line + Environment.NewLine);
        }

        private void InitializeComponent()
        {
            this.codeTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // codeTextBox
            // 
            this.codeTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeTextBox.Font = new System.Drawing.Font(FontFamily.GenericMonospace, 9F);
            this.codeTextBox.MaxLength = 0;
            this.codeTextBox.Multiline = true;
            this.codeTextBox.Name = "codeTextBox";
            this.codeTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.codeTextBox.WordWrap = false;
            // 
            // ViewText
            // 
            this.ClientSize = new System.Drawing.Size(700, 600);
            this.Controls.Add(this.codeTextBox);
            this.Name = "ViewText";
            this.Text = "ViewText";
            this.ResumeLayout(false);
        }
    }
}
