/*
 * Dialog for picking or typing a server variable for one server type, with the typed index checked
 * against the variable's vector count. The constructor fills the combo box from
 * model_S.serverVars, filtered by type name. okButton_Click validates the entry and, after the
 * user confirms, may append a new ServerVar to the shared model. It then returns the chosen text
 * through model_S.newElemName with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace DedAn
{
    public partial class ServVarEdit : Form
    {
        private Model_S.ServerType servType;
        private Model_S model_S;

        public ServVarEdit(Model_S.ServerType servType, string oldname, Model_S model_S)
        {
            InitializeComponent();

            this.model_S = model_S;

            this.servType = servType;
            servTypeTextBox.Text = servType.name;

            // Only variables whose serverType equals this type's name are listed; oldname is then
            // set as free text, so it shows even when it is not in the list.
            for (int i = 0; i < model_S.serverVars.Count; i++)
                if (model_S.serverVars[i].serverType == servType.name)
                    servVarComboBox.Items.Add(model_S.serverVars[i].name);
            servVarComboBox.Text = oldname;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string s = servVarComboBox.Text;
            int ind = 0;
            // After this call s is compared with variable names and ind with vector counts; ind 0
            // is treated as no index given.
            Model_S.ExtractNameInd(ref s, ref ind);
            bool b = false;
            // The name match ignores server type and does not stop at the first hit, so every
            // variable with that name is checked. An index equal to count passes: with count 3,
            // ind 3 is accepted and ind 4 is rejected.
            for(int i = 0; i < model_S.serverVars.Count; i++)
                if(model_S.serverVars[i].name == s)
                {
                    b = true;
                    if (model_S.serverVars[i].count > 0 && ind == 0)
                    {
                        MessageBox.Show("Index missing !", s, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (model_S.serverVars[i].count == 0 && ind > 0)
                    {
                        MessageBox.Show("Index is invalid (variable is not a vector) !", servVarComboBox.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if(model_S.serverVars[i].count < ind)
                    {
                        MessageBox.Show("Index too large !", "(server vector count ="+ model_S.serverVars[i].count.ToString() + ")", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            if (!b)
            {
                if (MessageBox.Show("No such server variable, create ?",s, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                int count = 0;
                if(ind > 0)
                {
                    // The proposed count is the typed index, except that index 1 proposes 2, since
                    // counts below 2 are refused below; for example, ind 5 suggests 5.
                    string s1 = (ind == 1) ? "2" : ind.ToString();
                    if (SysEdit.InputBox("Enter server vector " + s + " count", "minimum 2", ref s1) != DialogResult.OK)
                        return;
                    try { count = int.Parse(s1); }
                    catch(Exception)
                    {
                        MessageBox.Show("Invalid server vector count !", s1, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (count <= 1)
                    {
                        MessageBox.Show("Server vector count should be greater than 1 !", s1, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    
                }
                // Count stays 0 for a plain variable, that is, when no index was typed.
                Model_S.ServerVar var = new Model_S.ServerVar(s, servType.name, count);
                model_S.serverVars.Add(var);
            }

            // The full combo text, index included, is handed back, not the stripped name s.
            model_S.newElemName = servVarComboBox.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
