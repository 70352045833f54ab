using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DedAn
{
    public class AutoShapeAg : Form
    {
        public AutoShapeAg(Model_S model_S, string agTypeName, List<Model_S.Action> globalActions)
        {
            throw new NotImplementedException();
        }
    }
}
