/*
 * Builds a Kripke model on a background thread while this window shows progress. The Shown handler
 * picks a build method by the reduction value and starts the worker. A 100 ms timer then polls the
 * verifier's shared counters and its stopped and modelReady flags. The stop button and closing the
 * window both raise the verifier's stopped flag, and the dialog result reports OK or Abort.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace DedAn
{
    public partial class ModelCreate : Form
    {
        Kripke verifier;
        Thread workerThread;
        bool stopped;
        int reduction;
        private System.Windows.Forms.Timer timer1;
        DateTime startVerif, stopVerif;
        public double statCreate = 0;
        public ModelCreate(Kripke verifier, int reduction)
        {
            this.verifier = verifier;
            stopped = false;
            this.reduction = reduction;
            InitializeComponent();
        }

        private void ModelCreate_Shown(object sender, EventArgs e)
        {
            startVerif = DateTime.Now;
            // 0 builds the full model, 1 and 2 the first two reduced variants; any other value,
            // negatives included, falls to create_Kripke_reduced3. Each worker gets a
            // 32,000,000-byte stack.
            if (reduction == 0)
                workerThread = new Thread(
                verifier.create_Kripke_model, 32000000);
            else
            if (reduction == 1)
                workerThread = new Thread(
                    verifier.create_Kripke_reduced, 32000000);
            else
            if (reduction == 2)
                workerThread = new Thread(
                    verifier.create_Kripke_reduced2, 32000000);
            else
                workerThread = new Thread(
                    verifier.create_Kripke_reduced3, 32000000);
            workerThread.Start();
            timer1.Interval = 100;
            timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            statesLabel.Text = "configurations: " + verifier.maxStates.ToString();
            levelsLabel.Text = "levels: " + verifier.maxLevel.ToString();
            // stopped is checked before modelReady, so Abort wins when both are set.
            if (verifier.stopped)
            {
                timer1.Enabled = false;
                this.DialogResult = DialogResult.Abort;
            }
            else
                if (verifier.modelReady)
            {
                timer1.Enabled = false;
                this.DialogResult = DialogResult.OK;
                stopVerif = DateTime.Now;
                // Build time in seconds, so a 2.5 s build gives 2.5; it stays 0 when aborted.
                statCreate = stopVerif.Subtract(startVerif).TotalSeconds;
            }
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            stopped = true;
            verifier.stopped = true;
            this.DialogResult = DialogResult.Abort;
        }

        private void ModelCreate_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing before the model is ready raises the verifier's stop flag; a finished model
            // is left alone.
            if (!verifier.modelReady)
                verifier.stopped = true;
        }
    }
}
