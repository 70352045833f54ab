/*
 * Builds a bounded model on a worker thread, adding spheres up to the spinner's value. The worker
 * writes the counters and a ready flag, and a 100 ms timer reads them on the UI thread. The timer
 * updates the labels and closes the dialog with OK, storing the elapsed seconds in statCreate, or
 * with Abort after a stop once the worker has ended.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace DedAn
{
    public partial class BoundedCreate : Form
    {
        Kripke verifier;
        Thread workerThread;
        bool running;

        bool stopped;
        DateTime startVerif, stopVerif;

        bool modelReady;

        public double statCreate = 0;
       

        long statesCount,  levelsCount;


        public BoundedCreate(Kripke verifier)
        {
            this.verifier = verifier;
            stopped = false;
            InitializeComponent();
            statesLabel.Text = "";
            levelsLabel.Text = "";
            modelReady = false;
            running = false;
        }


        private void ModelCreate_Shown(object sender, EventArgs e)
        {
            startVerif = DateTime.Now;
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            stopped = true;
            verifier.stopped = true;
            DialogResult = System.Windows.Forms.DialogResult.Abort;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (running) return;
            statesCount =  0;
            levelsCount = 0;

            // The second argument sets the worker's maximum stack size to 32,000,000 bytes.
            workerThread =
                  new Thread(createModel, 32000000);

            running = true;
            workerThread.Start();

            timer1.Interval = 100;
            timer1.Enabled = true;
        }

        private void createModel()
        {

            verifier.create_Bouded_model();

            // Each pass checks stopped and adds a sphere only while the last level of
            // bounded_Model is non-empty, so after an empty level the remaining passes do nothing.
            for (int i = 1; i <= spheresUpDown.Value && !stopped; i++)
                    if ( verifier.bounded_Model[verifier.bounded_Model.Count - 1].Count > 0)
                    {
                        verifier.add_Bounded_shpere(ref verifier.bounded_Model, ref verifier.configurations, ref verifier.toCheck);

                        statesCount = verifier.configurations.Count;
                        // Subtracting one leaves the first level out of the sphere count; for
                        // example, three levels show "spheres: 2".
                        levelsCount = verifier.bounded_Model.Count-1;
                    }

            modelReady = true;

        }

        private void spheresUpDown_ValueChanged(object sender, EventArgs e)
        {

        }

        private void BoundedCreate_Load(object sender, EventArgs e)
        {

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            statesLabel.Text = "configurations: " + statesCount;
            levelsLabel.Text = "spheres: " + levelsCount;
            if (verifier.stopped)
            {
                // While the worker is alive, the timer keeps ticking so create_Bouded_model is not
                // called while the worker still uses the model.
                if (workerThread != null && workerThread.IsAlive) return;
                timer1.Enabled = false;
                verifier.create_Bouded_model();
                DialogResult = System.Windows.Forms.DialogResult.Abort;
            }
            else
                if (modelReady)
            {
                timer1.Enabled = false;
                DialogResult = System.Windows.Forms.DialogResult.OK;
                stopVerif = DateTime.Now;

                // The time is measured from when the form was first shown, not from the OK click.
                statCreate = stopVerif.Subtract(startVerif).TotalSeconds;

                DialogResult = System.Windows.Forms.DialogResult.OK;
            }

        }
    }

}
