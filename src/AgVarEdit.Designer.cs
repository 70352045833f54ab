using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn
{
    partial class AgVarEdit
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
            this.label2 = new System.Windows.Forms.Label();
            this.agTypeTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.agVarComboBox = new System.Windows.Forms.ComboBox();
            this.escButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(123, 13);
            this.label2.TabIndex = 89;
            this.label2.Text = "AGENT VARIABLE <[ ]>";
            // 
            // agTypeTextBox
            // 
            this.agTypeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.agTypeTextBox.Enabled = false;
            this.agTypeTextBox.Location = new System.Drawing.Point(178, 12);
            this.agTypeTextBox.Name = "agTypeTextBox";
            this.agTypeTextBox.Size = new System.Drawing.Size(121, 20);
            this.agTypeTextBox.TabIndex = 88;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 87;
            this.label1.Text = "AGENT TYPE";
            // 
            // agVarComboBox
            // 
            this.agVarComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.agVarComboBox.FormattingEnabled = true;
            this.agVarComboBox.Location = new System.Drawing.Point(178, 44);
            this.agVarComboBox.Name = "agVarComboBox";
            this.agVarComboBox.Size = new System.Drawing.Size(121, 21);
            this.agVarComboBox.TabIndex = 86;
            // 
            // escButton
            // 
            this.escButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.escButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.escButton.Image = global::DedAn.Properties.Resources.delete_32_grey;
            this.escButton.Location = new System.Drawing.Point(12, 82);
            this.escButton.Name = "escButton";
            this.escButton.Size = new System.Drawing.Size(43, 41);
            this.escButton.TabIndex = 85;
            this.escButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Image = global::DedAn.Properties.Resources.confirm_32_grey;
            this.okButton.Location = new System.Drawing.Point(256, 82);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(43, 41);
            this.okButton.TabIndex = 84;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // AgVarEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(311, 135);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.agTypeTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.agVarComboBox);
            this.Controls.Add(this.escButton);
            this.Controls.Add(this.okButton);
            this.Name = "AgVarEdit";
            this.Text = "Agent variable parameter";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox agTypeTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox agVarComboBox;
        private System.Windows.Forms.Button escButton;
        private System.Windows.Forms.Button okButton;
    }
}
