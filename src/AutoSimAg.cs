using System;
using System.Windows.Forms;

namespace DedAn
{
    public class AutoSimAg : Form
    {
        public AutoSimAg(Model_S model_S)
        {
            throw new NotImplementedException();
        }
    }
}
