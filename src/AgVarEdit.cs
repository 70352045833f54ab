/*
 * Lets the user pick or type an agent variable for one agent type, check any index against that
 * variable's count, and create the variable if it is missing. The constructor fills the combo box
 * from model_S.agentVars. The OK click validates the text, may add a new AgentVar to the same
 * list, and puts the chosen text in model_S.newElemName for the caller. Cancel closes through the
 * button's DialogResult without touching the model.
 */
using System;
using System.Windows.Forms;

namespace DedAn
{
    public partial class AgVarEdit : Form
    {
        Model_S.AgentType agType;
        Model_S model_S;
        public AgVarEdit(Model_S.AgentType agType, String oldname, Model_S model_S)
        {
            InitializeComponent();
            this.model_S = model_S;
            this.agType = agType;
            agTypeTextBox.Text = agType.name;
            // Only variables whose agentType equals this type's name are offered, but the text set
            // after the loop may be anything.
            for (int k = 0; k < model_S.agentVars.Count; k++)
                if (model_S.agentVars[k].agentType == agType.name)
                    agVarComboBox.Items.Add(model_S.agentVars[k].name);
            agVarComboBox.Text = oldname;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string varName = agVarComboBox.Text;
            int ind = 0;
            // From here varName is compared as a bare name and ind as its index, with 0 meaning no
            // index was given.
            Model_S.ExtractNameInd(ref varName, ref ind);
            bool isnew = true;
            // The match is by name alone, across variables of every agent type.
            for (int k = 0; k < model_S.agentVars.Count; k++)
                if (model_S.agentVars[k].name == varName)
                {
                    isnew = false;
                    if (model_S.agentVars[k].count > 0 && ind == 0)
                    {
                        MessageBox.Show("Index missing !", varName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (model_S.agentVars[k].count == 0 && ind > 0)
                    {
                        MessageBox.Show("Index is invalid (variable is not a vector) !", agVarComboBox.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // An index equal to count passes: with count 3, index 3 is accepted and 4 is
                    // rejected.
                    if (model_S.agentVars[k].count < ind)
                    {
                        MessageBox.Show("Index too large !", "(agent vector count =" + model_S.agentVars[k].count.ToString() + ")", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            
            if (isnew)
            {
                if (!(MessageBox.Show("No such agent variable, create ?", varName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
                    return;
                int grNumber = 0;
                Model_S.AgentVar gr;
                if (ind > 0)
                {
                    string vectLengthstr;
                    // Index 1 would propose a one-element vector, so the prompt starts at the
                    // minimum of 2.
                    if (ind == 1) vectLengthstr = "2";
                    else vectLengthstr = ind.ToString();
                    if (SysEdit.InputBox("Enter agent vector " + varName + " count", "minimum 2", ref vectLengthstr) != DialogResult.OK)
                        return;
                    try
                    {
                        grNumber = Int32.Parse(vectLengthstr);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Invalid agent vector count !", vectLengthstr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (grNumber <= 1)
                    {
                        MessageBox.Show("Server agent count should be greater than 1 !", vectLengthstr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                // grNumber stays 0 when no index was typed, which makes a scalar variable.
                gr = new Model_S.AgentVar(varName, agType.name, grNumber);
                model_S.agentVars.Add(gr);
            }
            // The full combo text, index included, is returned rather than the stripped varName.
            model_S.newElemName = agVarComboBox.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
