using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DedAn
{
    /// <summary>
    /// Asks for the name of a state placed at (x, y) in the automaton editor. On OK the state goes
    /// into all three lists, because BuildAutomaton no longer reads serverType.states once
    /// stateList exists: the first instance sits at (x, y), the others wait at (-1, -1) to be
    /// placed on the grid.
    /// </summary>
    public class NewAutoState : Form
    {
        private Model_S.ServerType serverType;
        private List<Model_S.State> stateList;
        private List<AutoShape.State> states;
        private int x, y;
        private TextBox nameTextBox = new TextBox();

        public NewAutoState(Model_S.ServerType serverType, List<Model_S.State> stateList, List<AutoShape.State> states, int x, int y)
        {
            this.serverType = serverType;
            this.stateList = stateList;
            this.states = states;
            this.x = x;
            this.y = y;

            Label label = new Label();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();
            Text = "New state in server type " + serverType.name;
            label.Text = "name or name[count]:";
            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonOk.Click += new EventHandler(okButton_Click);

            label.SetBounds(9, 20, 372, 13);
            nameTextBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);
            ClientSize = new Size(396, 107);
            Controls.AddRange(new Control[] { label, nameTextBox, buttonOk, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// Checked as the main window's new-state button does: a valid name, "[n]" split off into
        /// the count, and no state of the type with the same bare name. A refused name keeps the
        /// dialog open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            string newName = nameTextBox.Text;
            int newCount = 0;
            if (!Model_S.Name_rep_Ok(newName))
            {
                MessageBox.Show("Invalid state name !", newName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Model_S.ExtractNameCount(ref newName, ref newCount);
            foreach (Model_S.State st in serverType.states)
                if (st.name == newName)
                {
                    MessageBox.Show("Repeated state name !", newName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

            Model_S.State s = new Model_S.State(newName, newCount);
            for (int i = 0; i < Math.Max(newCount, 1); i++)
            {
                if (i == 0) s.setPos(x, y, 0); else s.setPos(-1, -1, i);
                s.setNamePos(10, -30, i);
                AutoShape.State st = new AutoShape.State();
                st.state = s;
                // ind 0 marks a state without count; counted instances are 1..count.
                st.ind = newCount == 0 ? 0 : i + 1;
                st.statePos = s.where[i];
                states.Add(st);
            }
            serverType.states.Add(s);
            stateList.Add(s);

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
