using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DedAn
{
    public class NewAutoState : Form
    {
        public NewAutoState(Model_S.ServerType serverType, List<Model_S.State> stateList, List<AutoShape.State> states, int x, int y)
        {
            throw new NotImplementedException();
        }
    }
}
