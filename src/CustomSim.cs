using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DedAn
{
    public class CustomSim : Form
    {
        public CustomSim(Model_S model_S, List<Kripke.Configuration> conf, string property)
        {
            throw new NotImplementedException();
        }
    }
}
