using System;
using System.Windows.Forms;

namespace DedAn
{
    public class EditAction : Form
    {
        public EditAction(bool agentView, Model_S.Action action, string typeName, Model_S model_S)
        {
            throw new NotImplementedException();
        }

        public EditAction(bool agentView, Model_S.Action action, Model_S.ServerType serverType, string typeName,
            Model_S model_S, string servState, string contState)
        {
            throw new NotImplementedException();
        }
    }
}
