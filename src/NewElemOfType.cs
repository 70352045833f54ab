using System;
using System.Windows.Forms;

namespace DedAn
{
    public class NewElemOfType : Form
    {
        public enum NewElemKind { usedServer, usedAgent, varServer, varAgent }

        public NewElemOfType(NewElemKind kind, string name, string type, Model_S model_S)
        {
            throw new NotImplementedException();
        }
    }
}
