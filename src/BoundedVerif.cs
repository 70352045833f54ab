/*
 * Lists a model's server or agent variables as checkable rows and runs a bounded deadlock check on
 * the checked ones through the Kripke verifier, writing "OK" or "Deadlock" into each row's third
 * column. A check finds fallers, builds a bounded model sphere by sphere up to the crawler count,
 * searches it for crawlers, and may finally call check_past_crawlers. Checked variables are
 * verified either together in one pass or one at a time, and in the one-at-a-time mode optionally
 * one faller at a time. PrepareControls builds the rows with name and type first, which places
 * every result at sub-item index 2. Run statistics live in fields that the stats and clipboard
 * buttons read, and switching view or mode drops results already shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DedAn
{
    public partial class BoundedVerif : Form
    {
        SysEdit sysEdit;
        /// <summary>
        /// Source of the rows: PrepareControls reads its server or agent variables and each
        /// variable's instances from here.
        /// </summary>
        Model_S model_S;
        /// <summary>
        /// Verifier that every check in runButton_Click goes through; its maxStates, maxLevel and
        /// bounded_Model are also read for the label, the counters and the statistics.
        /// </summary>
        Kripke verifier;
        /// <summary>
        /// When true, agent variables are listed and the verifier calls get false; when false,
        /// server variables are listed and the calls get true. switchButton_Click flips it.
        /// </summary>
        bool agentView;

        //statistics
        long statStates;   //max number of states
        /// <summary>
        /// Copied from verifier.maxLevel at the start of each run rather than computed here, and
        /// zero until the first run.
        /// </summary>
        long statLevels;  //max number of levels
        /// <summary>
        /// Running mean in seconds over the timed passes of the latest run only, because
        /// runButton_Click resets it to 0.0 before its first pass.
        /// </summary>
        double statVerif; //avg verification time
        /// <summary>
        /// Public and only read in this form, by statsButton_Click and clipButton_Click; it stays
        /// zero unless assigned from outside.
        /// </summary>
        public double statCreate;  //model creation time 

        /// <summary>
        /// Keeps references to the objects passed in; the initial agentView value decides whether
        /// server or agent variables are listed first.
        /// </summary>
        public BoundedVerif(SysEdit sysEdit, Model_S model_S, Kripke verifier, bool agentView)
        {
            // Has to run first so that the controls exist before PrepareControls and the label and
            // counter assignments below use them.
            InitializeComponent();
            this.sysEdit = sysEdit;
            this.model_S = model_S;
            this.verifier = verifier;
            this.agentView = agentView;
            // Fills the list before any run, giving each row its name and type so that later
            // results land at sub-item index 2.
            PrepareControls();
            //event handlers
            typListView.MouseDown += new MouseEventHandler(typListView_MouseDown);

            //lablels
            modelLabel.Text = "Model configurations " + verifier.maxStates.ToString();
            // Starts the counter at one less than the verifier's sphere count, so 4 spheres give
            // 3. NumericUpDown throws ArgumentOutOfRangeException for values outside 1..100000000,
            // so bounded_Model needs at least two entries at this point.
            fallerUpDown.Value = verifier.bounded_Model.Count-1;
            // The crawler count starts equal to the faller count; runButton_Click reads
            // crawlerUpDown as the number of attempts to add a sphere.
            crawlerUpDown.Value = fallerUpDown.Value;
        }

        /// <summary>
        /// Works out which column and row a left double-click lands in by summing column widths and
        /// item heights; clicks on an empty list, right of the last column or below the last row
        /// return early.
        /// </summary>
        private void typListView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (e.Clicks != 2) return;
            if (typListView.Items.Count == 0) return;
            int itemHeight = typListView.Items[0].Bounds.Height;
            int hh = 0;
            for (int i = 0; i < typListView.Items.Count; i++)
            {
                hh += typListView.Items[i].Bounds.Height;
            }
            // One extra item height is added, treating the header strip as one item tall.
            hh += itemHeight;
            int ww = 0;
            for (int i = 0; i < typListView.Columns.Count; i++)
            {
                ww += typListView.Columns[i].Width;
            }
            if (e.X >= ww) return;
            if (e.Y >= hh) return;
            int col = 0;
            int row = 0;
            int currColX = typListView.Columns[0].Width;
            // Row 0 covers the header strip plus the first item. With 17-pixel items, a click at y
            // = 40 is past 34, so row becomes 1 and the limit becomes 51, and the loop stops at
            // row 1.
            int currColY = itemHeight + typListView.Items[0].Bounds.Height;
            while (e.X > currColX)
            {
                col++;
                currColX += typListView.Columns[col].Width;
            }
            while (e.Y > currColY)
            {
                row++;
                currColY += typListView.Items[row].Bounds.Height;
            }
        }

        /// <summary>
        /// Runs the bounded check for every checked row and writes the verdict into its result
        /// column. Unchecked rows are never touched, so they keep whatever result they showed
        /// before.
        /// </summary>
        private void runButton_Click(object sender, EventArgs e)
        {
            // Search-size statistics are taken from the verifier as it stands before any check of
            // this run.
            statStates = verifier.maxStates;
            statLevels = verifier.maxLevel;
            // The mean and its pass counter restart here, so statVerif covers one pass in together
            // mode, or one pass per checked row otherwise.
            statVerif = 0.0;
            DateTime dtStart = System.DateTime.Now;
            DateTime dtStop;
            int cycle = 0;

            // The verifier fills these lists through ref parameters. bounded_Model, curr_Sph and
            // next_Sph start null and are read only after create_Bouded_initialSph has been handed
            // them by ref.
            List<Kripke.Configuration> fallers = null;
            List<Kripke.Configuration> crawlers = null;
            List<Kripke.Configuration> pastCrawlers = null;
            List<List<Kripke.Configuration>> bounded_Model = null;
            List<Kripke.Configuration> curr_Sph = null;
            List<Kripke.Configuration> next_Sph = null;

            // All four branches below apply the same verdict chain. Past crawlers from
            // find_Fallers mean Deadlock, and no fallers mean OK. Otherwise the bounded model is
            // grown: an empty curr_Sph means Deadlock, and past crawlers or no crawlers from
            // find_Crawlers mean Deadlock. In any other case check_past_crawlers refills fallers,
            // and an empty list means OK.
            if (!agentView)
            {
                // Together mode checks all checked variables in one pass with one shared
                // activeProps list, so every checked row receives the same verdict.
                if (togetherCheckBox.Checked)
                {
                    List<string> activeProps = new List<string>();
                    for (int i = 0; i < typListView.Items.Count; i++)
                        if (typListView.Items[i].Checked)
                        {
                            // The row's display text, such as v or v[2], is the property name
                            // handed to the verifier.
                            activeProps.Add(typListView.Items[i].Text);
                            // Index 2 is the RESULT column; removing it leaves name and type, so
                            // the Count < 3 tests below append a fresh verdict instead of
                            // overwriting a stale one.
                            if (typListView.Items[i].SubItems.Count > 2)
                                typListView.Items[i].SubItems.RemoveAt(2);
                        }
                    // Fresh lists for this pass, since find_Fallers fills whatever lists it is
                    // given by ref.
                    fallers = new List<Kripke.Configuration>();
                    pastCrawlers = new List<Kripke.Configuration>();

                    // The first argument is true in the server-view branches and false in the
                    // agent-view branches; the calls are otherwise the same.
                    verifier.find_Fallers(true, activeProps, ref fallers, ref pastCrawlers);

                    // Any past crawler already decides Deadlock, without building any sphere.
                    if (pastCrawlers.Count > 0)
                    {
                        for (int i = 0; i < typListView.Items.Count; i++)
                            if (typListView.Items[i].Checked)
                                if (typListView.Items[i].SubItems.Count < 3)
                                    typListView.Items[i].SubItems.Add("Deadlock");
                                else
                                    typListView.Items[i].SubItems[2].Text = "Deadlock";
                    }
                    else if(fallers.Count > 0)
                    {
                        // Builds the first sphere from all fallers together and returns
                        // bounded_Model, curr_Sph and next_Sph through ref.
                        verifier.create_Bouded_initialSph(fallers, ref bounded_Model, ref curr_Sph, ref next_Sph);
                        // Attempts up to crawlerUpDown.Value extra spheres. While the last sphere
                        // is empty the call is skipped, and since only that call changes
                        // bounded_Model here, every later attempt is skipped too. With a value of
                        // 3 and an empty sphere from the first call, the second and third attempts
                        // do nothing.
                        for (int i = 0; i < crawlerUpDown.Value; i++)
                        {
                            if (bounded_Model[bounded_Model.Count-1].Count > 0)
                                verifier.add_Bounded_shpere(ref bounded_Model, ref curr_Sph, ref next_Sph);
                        }

                        // When curr_Sph ends empty, this branch writes Deadlock for the checked
                        // rows, as the per-variable branches do.
                        if (curr_Sph.Count > 0)
                        {

                            // Crawlers are searched across the whole bounded model for the same
                            // property list.
                            crawlers = new List<Kripke.Configuration>();
                            pastCrawlers = new List<Kripke.Configuration>();
                            verifier.find_Crawlers(true, activeProps, bounded_Model, ref crawlers, ref pastCrawlers);
                            // Past crawlers or an empty crawler list both count as Deadlock for
                            // every checked row.
                            if ((pastCrawlers.Count > 0)||(crawlers.Count == 0))
                            {
                                for (int i = 0; i < typListView.Items.Count; i++)
                                    if (typListView.Items[i].Checked)
                                        if (typListView.Items[i].SubItems.Count < 3)
                                            typListView.Items[i].SubItems.Add("Deadlock");
                                        else
                                            typListView.Items[i].SubItems[2].Text = "Deadlock";
                            }
                            else
                            {
                                // Reuses fallers as an output: whatever check_past_crawlers leaves
                                // in it is taken as the remaining failing configurations, so an
                                // empty list gives OK.
                                verifier.check_past_crawlers(curr_Sph, crawlers, ref fallers);
                                if (fallers.Count == 0)
                                {
                                    for (int i = 0; i < typListView.Items.Count; i++)
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("OK");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "OK";
                                }
                                else
                                {
                                    for (int i = 0; i < typListView.Items.Count; i++)
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("Deadlock");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "Deadlock";
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < typListView.Items.Count; i++)
                                if (typListView.Items[i].Checked)
                                    if (typListView.Items[i].SubItems.Count < 3)
                                        typListView.Items[i].SubItems.Add("Deadlock");
                                    else
                                        typListView.Items[i].SubItems[2].Text = "Deadlock";
                        }
                    }
                    else
                    {
                        // No fallers and no past crawlers from find_Fallers give OK without
                        // building any sphere.
                        for (int i = 0; i < typListView.Items.Count; i++)
                            if (typListView.Items[i].Checked)
                                if (typListView.Items[i].SubItems.Count < 3)
                                    typListView.Items[i].SubItems.Add("OK");
                                else
                                    typListView.Items[i].SubItems[2].Text = "OK";
                    }

                    dtStop = System.DateTime.Now;
                    // Running mean, new = (old × cycle + elapsed) / (cycle + 1). A first pass of 2
                    // s gives 2; a second pass of 4 s gives (2 × 1 + 4) / 2 = 3.
                    statVerif = (Convert.ToDouble(statVerif) * cycle + dtStop.Subtract(dtStart).TotalSeconds) / (cycle + 1);
                    cycle++;
                    // The next interval starts where this one ended, so consecutive passes are
                    // timed back to back, including their list updates.
                    dtStart = dtStop;

                }
                else
                {
                    // Per-variable mode checks each checked row alone with a one-element
                    // activeProps, so each row gets its own verdict and its own timing pass.
                    for (int i = 0; i < typListView.Items.Count; i++)
                        if (typListView.Items[i].Checked)
                        {
                            // Drops this row's old verdict before the check so that the new
                            // verdict is appended at index 2.
                            if (typListView.Items[i].SubItems.Count > 2)
                                typListView.Items[i].SubItems.RemoveAt(2);
                            List<string> activeProps = new List<string>();
                            activeProps.Add(typListView.Items[i].Text);

                            fallers = new List<Kripke.Configuration>();
                            pastCrawlers = new List<Kripke.Configuration>();

                            // Same call as in together mode, now scoped to this one variable.
                            verifier.find_Fallers(true, activeProps, ref fallers, ref pastCrawlers);

                            if (pastCrawlers.Count > 0)
                            {
                                if (typListView.Items[i].Checked)
                                    if (typListView.Items[i].SubItems.Count < 3)
                                        typListView.Items[i].SubItems.Add("Deadlock");
                                    else
                                        typListView.Items[i].SubItems[2].Text = "Deadlock";
                            }
                            else if (fallers.Count > 0)
                            {
                                // Without individual fallers, all fallers seed a single bounded
                                // model, as in together mode.
                                if (!indFallersCheckBox.Checked)
                                {
                                    verifier.create_Bouded_initialSph(fallers, ref bounded_Model, ref curr_Sph, ref next_Sph);
                                    // Same skip rule as in together mode: once the last sphere is
                                    // empty, the remaining attempts make no call.
                                    for (int j = 0; j < crawlerUpDown.Value; j++)
                                    {
                                        if (bounded_Model[bounded_Model.Count - 1].Count > 0)
                                            verifier.add_Bounded_shpere(ref bounded_Model, ref curr_Sph, ref next_Sph);
                                    }
                                    // An empty curr_Sph after the growing loop marks this row
                                    // Deadlock in the else branch.
                                    if (curr_Sph.Count > 0)
                                    {
                                        crawlers = new List<Kripke.Configuration>();
                                        pastCrawlers = new List<Kripke.Configuration>();
                                        verifier.find_Crawlers(true, activeProps, bounded_Model, ref crawlers, ref pastCrawlers);
                                        if ((pastCrawlers.Count > 0) || (crawlers.Count == 0))
                                        {
                                            if (typListView.Items[i].Checked)
                                                if (typListView.Items[i].SubItems.Count < 3)
                                                    typListView.Items[i].SubItems.Add("Deadlock");
                                                else
                                                    typListView.Items[i].SubItems[2].Text = "Deadlock";
                                        }
                                        else
                                        {
                                            // Here too fallers is overwritten with the result of
                                            // check_past_crawlers, and only its emptiness decides
                                            // the verdict.
                                            verifier.check_past_crawlers(curr_Sph, crawlers, ref fallers);
                                            if (fallers.Count == 0)
                                            {
                                                if (typListView.Items[i].Checked)
                                                    if (typListView.Items[i].SubItems.Count < 3)
                                                        typListView.Items[i].SubItems.Add("OK");
                                                    else
                                                        typListView.Items[i].SubItems[2].Text = "OK";
                                            }
                                            else
                                            {
                                                if (typListView.Items[i].Checked)
                                                    if (typListView.Items[i].SubItems.Count < 3)
                                                        typListView.Items[i].SubItems.Add("Deadlock");
                                                    else
                                                        typListView.Items[i].SubItems[2].Text = "Deadlock";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("Deadlock");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "Deadlock";
                                    }
                                }
                                else
                                {
                                    // Individual-fallers mode reuses a one-element list and
                                    // overwrites its slot with each faller in turn, so each faller
                                    // gets its own bounded model. fallers[0] exists here because
                                    // this branch needs fallers.Count > 0.
                                    List<Kripke.Configuration> fallers2 = new List<Kripke.Configuration>();
                                    fallers2.Add(fallers[0]);
                                    // Stays false unless some faller leads to Deadlock; the loop
                                    // then stops at that faller, and the row is marked once.
                                    bool deadlocked = false;
                                    for (int falr = 0; falr < fallers.Count; falr++)
                                    {
                                        // Progress text, for example "faller 3 out of 10" on the
                                        // third pass; it keeps its last value until
                                        // PrepareControls empties it.
                                        fallerLabel.Text = "faller " + (falr + 1).ToString()+ " out of " + fallers.Count.ToString();
                                        // Repaints the label during a long faller loop without
                                        // handling input, so no other handler of this form runs
                                        // in the middle of this one.
                                        fallerLabel.Refresh();
                                        // Overwrites the single slot rather than building a new
                                        // list for each faller.
                                        fallers2[0] = fallers[falr];

                                        // Each call starts a new bounded model from this one
                                        // faller; the earlier model is replaced through the ref
                                        // parameters.
                                        verifier.create_Bouded_initialSph(fallers2, ref bounded_Model, ref curr_Sph, ref next_Sph);
                                        // Counts j from 1 to Value, the same number of attempts as
                                        // the loops that count from 0 to Value - 1.
                                        for (int j = 1; j <= crawlerUpDown.Value; j++)
                                        {
                                            if (bounded_Model[bounded_Model.Count - 1].Count > 0)
                                                verifier.add_Bounded_shpere(ref bounded_Model, ref curr_Sph, ref next_Sph);
                                        }
                                        // A faller passes when curr_Sph stays non-empty and
                                        // find_Crawlers returns crawlers but no past crawlers;
                                        // this mode does not call check_past_crawlers.
                                        if (curr_Sph.Count > 0)
                                        {
                                            
                                            crawlers = new List<Kripke.Configuration>();
                                            pastCrawlers = new List<Kripke.Configuration>();
                                            verifier.find_Crawlers(true, activeProps, bounded_Model, ref crawlers, ref pastCrawlers);
                                            if ((pastCrawlers.Count > 0) || (crawlers.Count == 0))
                                            {
                                                if (typListView.Items[i].Checked)
                                                    if (typListView.Items[i].SubItems.Count < 3)
                                                        typListView.Items[i].SubItems.Add("Deadlock");
                                                    else
                                                        typListView.Items[i].SubItems[2].Text = "Deadlock";

                                                // The break skips the remaining fallers, since a
                                                // single failing faller decides the row.
                                                deadlocked = true;
                                                break;
                                            }

                                        }
                                        else
                                        {
                                            if (typListView.Items[i].Checked)
                                                if (typListView.Items[i].SubItems.Count < 3)
                                                    typListView.Items[i].SubItems.Add("Deadlock");
                                                else
                                                    typListView.Items[i].SubItems[2].Text = "Deadlock";
                                            // An empty curr_Sph after growing counts as Deadlock
                                            // for this faller and ends the loop the same way.
                                            deadlocked = true;
                                            break;
                                        }
                                    }
                                    // OK only when every faller passed, that is, when the loop
                                    // reached fallers.Count without a break.
                                    if(!deadlocked)
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("OK");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "OK";
                                }
                            }
                            else
                            {
                                // No fallers for this variable means OK without building any
                                // sphere.
                                if (typListView.Items[i].Checked)
                                    if (typListView.Items[i].SubItems.Count < 3)
                                        typListView.Items[i].SubItems.Add("OK");
                                    else
                                        typListView.Items[i].SubItems[2].Text = "OK";
                            }

                            // Timed once per checked row, so statVerif ends as the mean seconds
                            // per variable; rows taking 1, 2 and 6 s give 3.
                            dtStop = System.DateTime.Now;
                            statVerif = (Convert.ToDouble(statVerif) * cycle + dtStop.Subtract(dtStart).TotalSeconds) / (cycle + 1);
                            cycle++;
                            dtStart = dtStop;
                        }
                }
            }
            else //agent view
            {
                // The agent view repeats the server-view logic, with false passed to find_Fallers
                // and find_Crawlers, and writes to the same result column.
                if (togetherCheckBox.Checked)
                {
                    // Builds the shared property list from the checked agent rows and clears their
                    // earlier verdicts.
                    List<string> activeProps = new List<string>();
                    for (int i = 0; i < typListView.Items.Count; i++)
                        if (typListView.Items[i].Checked)
                        {
                            activeProps.Add(typListView.Items[i].Text);
                            if (typListView.Items[i].SubItems.Count > 2)
                                typListView.Items[i].SubItems.RemoveAt(2);
                        }
                    fallers = new List<Kripke.Configuration>();
                    pastCrawlers = new List<Kripke.Configuration>();

                    // Passes false where the server branch passes true; the lists and the verdict
                    // rules are the same.
                    verifier.find_Fallers(false, activeProps, ref fallers, ref pastCrawlers);

                    // Any past crawler gives Deadlock for every checked row, with no sphere built.
                    if (pastCrawlers.Count > 0)
                    {
                        for (int i = 0; i < typListView.Items.Count; i++)
                            if (typListView.Items[i].Checked)
                                if (typListView.Items[i].SubItems.Count < 3)
                                    typListView.Items[i].SubItems.Add("Deadlock");
                                else
                                    typListView.Items[i].SubItems[2].Text = "Deadlock";
                    }
                    else if (fallers.Count > 0)
                    {
                        // All fallers seed one bounded model that is shared by every checked agent
                        // variable.
                        verifier.create_Bouded_initialSph(fallers, ref bounded_Model, ref curr_Sph, ref next_Sph);
                        // Attempts stop having any effect once the last sphere is empty, because
                        // then no call changes bounded_Model.
                        for (int i = 0; i < crawlerUpDown.Value; i++)
                        {
                            if (bounded_Model[bounded_Model.Count - 1].Count > 0)
                                verifier.add_Bounded_shpere(ref bounded_Model, ref curr_Sph, ref next_Sph);
                        }

                        // The verdict depends on curr_Sph after the growing loop; if it is empty,
                        // every checked row gets Deadlock.
                        if (curr_Sph.Count > 0)
                        {

                            crawlers = new List<Kripke.Configuration>();
                            pastCrawlers = new List<Kripke.Configuration>();
                            // Same crawler search with the agent flag; past crawlers or no
                            // crawlers mean Deadlock.
                            verifier.find_Crawlers(false, activeProps, bounded_Model, ref crawlers, ref pastCrawlers);
                            if ((pastCrawlers.Count > 0) || (crawlers.Count == 0))
                            {
                                for (int i = 0; i < typListView.Items.Count; i++)
                                    if (typListView.Items[i].Checked)
                                        if (typListView.Items[i].SubItems.Count < 3)
                                            typListView.Items[i].SubItems.Add("Deadlock");
                                        else
                                            typListView.Items[i].SubItems[2].Text = "Deadlock";
                            }
                            else
                            {
                                // fallers is reused as the output list; if it comes back empty,
                                // every checked row gets OK.
                                verifier.check_past_crawlers(curr_Sph, crawlers, ref fallers);
                                if (fallers.Count == 0)
                                {
                                    for (int i = 0; i < typListView.Items.Count; i++)
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("OK");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "OK";
                                }
                                else
                                {
                                    for (int i = 0; i < typListView.Items.Count; i++)
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("Deadlock");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "Deadlock";
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < typListView.Items.Count; i++)
                                if (typListView.Items[i].Checked)
                                    if (typListView.Items[i].SubItems.Count < 3)
                                        typListView.Items[i].SubItems.Add("Deadlock");
                                    else
                                        typListView.Items[i].SubItems[2].Text = "Deadlock";
                        }
                    }
                    else
                    {
                        // No fallers from find_Fallers means OK for every checked row.
                        for (int i = 0; i < typListView.Items.Count; i++)
                            if (typListView.Items[i].Checked)
                                if (typListView.Items[i].SubItems.Count < 3)
                                    typListView.Items[i].SubItems.Add("OK");
                                else
                                    typListView.Items[i].SubItems[2].Text = "OK";
                    }

                    dtStop = System.DateTime.Now;
                    // Only one timed pass in together mode, so statVerif is simply the elapsed
                    // seconds of this run.
                    statVerif = (Convert.ToDouble(statVerif) * cycle + dtStop.Subtract(dtStart).TotalSeconds) / (cycle + 1);
                    cycle++;
                    dtStart = dtStop;

                }
                else
                {
                    // Each checked agent row is verified alone and timed as its own pass.
                    for (int i = 0; i < typListView.Items.Count; i++)
                        if (typListView.Items[i].Checked)
                        {
                            if (typListView.Items[i].SubItems.Count > 2)
                                typListView.Items[i].SubItems.RemoveAt(2);
                            List<string> activeProps = new List<string>();
                            activeProps.Add(typListView.Items[i].Text);

                            fallers = new List<Kripke.Configuration>();
                            pastCrawlers = new List<Kripke.Configuration>();

                            // The property list has one element, the row's display text, such as v
                            // or v[2].
                            verifier.find_Fallers(false, activeProps, ref fallers, ref pastCrawlers);

                            if (pastCrawlers.Count > 0)
                            {
                                if (typListView.Items[i].Checked)
                                    if (typListView.Items[i].SubItems.Count < 3)
                                        typListView.Items[i].SubItems.Add("Deadlock");
                                    else
                                        typListView.Items[i].SubItems[2].Text = "Deadlock";
                            }
                            else if (fallers.Count > 0)
                            {
                                // With the box unchecked, all of this variable's fallers seed a
                                // single model.
                                if (!indFallersCheckBox.Checked)
                                {
                                    // Fills bounded_Model, curr_Sph and next_Sph through ref for
                                    // this variable.
                                    verifier.create_Bouded_initialSph(fallers, ref bounded_Model, ref curr_Sph, ref next_Sph);
                                    // Counts j from 1 to Value, the same number of attempts as the
                                    // 0-based loops; empty last spheres stop further growth.
                                    for (int j = 1; j <= crawlerUpDown.Value; j++)
                                    {
                                        if (bounded_Model[bounded_Model.Count - 1].Count > 0)
                                            verifier.add_Bounded_shpere(ref bounded_Model, ref curr_Sph, ref next_Sph);
                                    }
                                    // A non-empty curr_Sph leads on to the crawler search; an
                                    // empty one gives Deadlock.
                                    if (curr_Sph.Count > 0)
                                    {
                                        crawlers = new List<Kripke.Configuration>();
                                        pastCrawlers = new List<Kripke.Configuration>();
                                        verifier.find_Crawlers(false, activeProps, bounded_Model, ref crawlers, ref pastCrawlers);
                                        if ((pastCrawlers.Count > 0) || (crawlers.Count == 0))
                                        {
                                            if (typListView.Items[i].Checked)
                                                if (typListView.Items[i].SubItems.Count < 3)
                                                    typListView.Items[i].SubItems.Add("Deadlock");
                                                else
                                                    typListView.Items[i].SubItems[2].Text = "Deadlock";
                                        }
                                        else
                                        {
                                            // The verdict rests on whether check_past_crawlers
                                            // leaves fallers empty.
                                            verifier.check_past_crawlers(curr_Sph, crawlers, ref fallers);
                                            if (fallers.Count == 0)
                                            {
                                                if (typListView.Items[i].Checked)
                                                    if (typListView.Items[i].SubItems.Count < 3)
                                                        typListView.Items[i].SubItems.Add("OK");
                                                    else
                                                        typListView.Items[i].SubItems[2].Text = "OK";
                                            }
                                            else
                                            {
                                                if (typListView.Items[i].Checked)
                                                    if (typListView.Items[i].SubItems.Count < 3)
                                                        typListView.Items[i].SubItems.Add("Deadlock");
                                                    else
                                                        typListView.Items[i].SubItems[2].Text = "Deadlock";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("Deadlock");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "Deadlock";
                                    }
                                }
                                else
                                {
                                    // Individual-fallers mode in the agent view: the single slot
                                    // of fallers2 is overwritten with each faller, and a fresh
                                    // model is built for each.
                                    List<Kripke.Configuration> fallers2 = new List<Kripke.Configuration>();
                                    fallers2.Add(fallers[0]);
                                    bool deadlocked = false;
                                    // Runs over every faller unless one of them sets deadlocked
                                    // and breaks.
                                    for (int falr = 0; falr < fallers.Count; falr++)
                                    {
                                        // Shows progress such as "faller 1 out of 4" before the
                                        // faller is processed.
                                        fallerLabel.Text = "faller " + (falr + 1).ToString() + " out of " + fallers.Count.ToString();

                                        // Repaints only the label, without handling input, so no
                                        // other handler of this form runs in the middle of this
                                        // loop.
                                        fallerLabel.Refresh();
                                        // Swaps in the current faller; earlier fallers' models are
                                        // replaced by the next create call.
                                        fallers2[0] = fallers[falr];

                                        // Builds the first sphere from this faller alone.
                                        verifier.create_Bouded_initialSph(fallers2, ref bounded_Model, ref curr_Sph, ref next_Sph);
                                        for (int j = 1; j <= crawlerUpDown.Value; j++)
                                        {
                                            if (bounded_Model[bounded_Model.Count - 1].Count > 0)
                                                verifier.add_Bounded_shpere(ref bounded_Model, ref curr_Sph, ref next_Sph);
                                        }
                                        // curr_Sph must stay non-empty after growing for this
                                        // faller to pass.
                                        if (curr_Sph.Count > 0)
                                        {

                                            crawlers = new List<Kripke.Configuration>();
                                            pastCrawlers = new List<Kripke.Configuration>();
                                            verifier.find_Crawlers(false, activeProps, bounded_Model, ref crawlers, ref pastCrawlers);
                                            if ((pastCrawlers.Count > 0) || (crawlers.Count == 0))
                                            {
                                                if (typListView.Items[i].Checked)
                                                    if (typListView.Items[i].SubItems.Count < 3)
                                                        typListView.Items[i].SubItems.Add("Deadlock");
                                                    else
                                                        typListView.Items[i].SubItems[2].Text = "Deadlock";
                                                    
                                                // The row already holds Deadlock; the flag keeps the
                                                // OK step after the loop from overwriting it.
                                                deadlocked = true;
                                                break;
                                            }

                                        }
                                        else 
                                        {
                                            if (typListView.Items[i].Checked)
                                                if (typListView.Items[i].SubItems.Count < 3)
                                                    typListView.Items[i].SubItems.Add("Deadlock");
                                                else
                                                    typListView.Items[i].SubItems[2].Text = "Deadlock";
                                            // An empty curr_Sph fails this faller and ends the
                                            // check for the row.
                                            deadlocked = true;
                                            break;
                                        }
                                    }
                                    // Reached with deadlocked false only when every faller passed.
                                    if (!deadlocked)
                                        if (typListView.Items[i].Checked)
                                            if (typListView.Items[i].SubItems.Count < 3)
                                                typListView.Items[i].SubItems.Add("OK");
                                            else
                                                typListView.Items[i].SubItems[2].Text = "OK";
                                }
                            }
                            else
                            {
                                // No fallers for this agent variable means OK.
                                if (typListView.Items[i].Checked)
                                    if (typListView.Items[i].SubItems.Count < 3)
                                        typListView.Items[i].SubItems.Add("OK");
                                    else
                                        typListView.Items[i].SubItems[2].Text = "OK";
                            }

                            dtStop = System.DateTime.Now;
                            // Adds this row's elapsed seconds to the per-row running mean.
                            statVerif = (Convert.ToDouble(statVerif) * cycle + dtStop.Subtract(dtStart).TotalSeconds) / (cycle + 1);
                            cycle++;
                            dtStart = dtStop;
                        }
                }
            }    
        }    

        /// <summary>
        /// Checks every row; verdicts already shown stay until the next run clears them for checked
        /// rows.
        /// </summary>
        private void allButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in typListView.Items)
                lvi.Checked = true; 
        }

        /// <summary>
        /// Unchecked rows keep their displayed verdicts, because runs skip them entirely.
        /// </summary>
        private void noneButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in typListView.Items)
                lvi.Checked = false;
        }

        /// <summary>
        /// Drops every row's verdict, checked or not, so no result from before the change stays on
        /// screen.
        /// </summary>
        private void conditionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < typListView.Items.Count; i++)
                if(typListView.Items[i].SubItems.Count>2)
                    typListView.Items[i].SubItems.RemoveAt(2);
        }

        /// <summary>
        /// Clears all verdicts when the mode changes, so results from one mode are not shown
        /// alongside the other.
        /// </summary>
        private void togetherCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < typListView.Items.Count; i++)
                if (typListView.Items[i].SubItems.Count > 2)
                    typListView.Items[i].SubItems.RemoveAt(2);
        }

        private void trailButton_Click(object sender, EventArgs e)
        {

        }
        private void reverseTrailButton_Click(object sender, EventArgs e)
        {
        }
        private void button2_Click(object sender, EventArgs e)
        {
        }

        private void fsmButton_Click(object sender, EventArgs e)
        {
        }

        private void trailSimButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the list for the current view: one row per variable instance, each with its
        /// name and type. Called from the constructor and after each view switch.
        /// </summary>
        private void PrepareControls()
        {
            // Clears the individual-faller progress text left by an earlier run.
            fallerLabel.Text = "";
            // Clearing removes every row together with its check mark and verdict; the rows are
            // then rebuilt from model_S.
            typListView.Items.Clear();
            if (!agentView)
            {
                typListView.Columns[0].Text = "SERVER VAR";
                conditionComboBox.Enabled = false;
                // Resets the condition to the first entry and keeps it disabled in the server
                // view.
                conditionComboBox.Text = conditionComboBox.Items[0].ToString();

                // One row per instance, not per variable: a variable v with instances indexed 0
                // and 2 gives rows v and v[2], and index 0 keeps the bare name.
                for (int i = 0; i < model_S.serverVars.Count; i++)
                {
                    Model_S.ServerVar servVar = model_S.serverVars[i];
                    for (int j = 0; j < servVar.servInstances.Count; j++)
                    {
                        if (servVar.servInstances[j].servInd == 0)
                            typListView.Items.Add(servVar.name);
                        else
                            typListView.Items.Add(servVar.name + "[" + servVar.servInstances[j].servInd.ToString() + "]");
                        // The type goes into sub-item 1, so each row's verdict in runButton_Click
                        // goes to index 2.
                        typListView.Items[typListView.Items.Count - 1].SubItems.Add(servVar.serverType);
                    }
                }

                // The button text names the view the next click switches to.
                switchButton.Text = "SWITCH TO AGENT VERIFICATION";
            }
            else
            {
                typListView.Columns[0].Text = "AGENT VAR";
                // The condition box is enabled in the agent view, and its text is not reset here.
                conditionComboBox.Enabled = true;
                // Same per-instance naming as the server branch, with agInd in place of servInd.
                for (int i = 0; i < model_S.agentVars.Count; i++)
                {
                    Model_S.AgentVar agentVar = model_S.agentVars[i];
                    for (int j = 0; j < agentVar.agInstances.Count; j++)
                    {
                        if (agentVar.agInstances[j].agInd == 0)
                            typListView.Items.Add(agentVar.name);
                        else
                            typListView.Items.Add(agentVar.name + "[" + agentVar.agInstances[j].agInd.ToString() + "]");
                        // The agent type fills sub-item 1, so verdicts again go to index 2.
                        typListView.Items[typListView.Items.Count - 1].SubItems.Add(agentVar.agentType);
                    }
                }
                // Names the server view as the target of the next click.
                switchButton.Text = "SWITCH TO SERVER VERIFICATION";
            }
        }

        /// <summary>
        /// Flips the view and rebuilds the list, so check marks and verdicts from the previous view
        /// are lost.
        /// </summary>
        private void switchButton_Click(object sender, EventArgs e)
        {
            agentView = !agentView;
            PrepareControls();
        }

        /// <summary>
        /// Shows the statistics of the latest run; before any run, statStates, statLevels and
        /// statVerif are all zero.
        /// </summary>
        private void statsButton_Click(object sender, EventArgs e)
        {
            // The numbers are formatted with ToString, so their decimal separator follows the
            // current culture.
            string message = "Model creation time = " + statCreate.ToString () + "\nMax search space = "
                + statStates.ToString() + "\nMax depth = " + statLevels.ToString () + 
                "\nAvg verification time = " + statVerif.ToString () + "\n";
            MessageBox.Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Builds the same text as statsButton_Click and puts it on the clipboard instead of
        /// showing it.
        /// </summary>
        private void clipButton_Click(object sender, EventArgs e)
        {
            string message = "Model creation time = " + statCreate.ToString() + "\nMax search space = "
                + statStates.ToString() + "\nMax depth = " + statLevels.ToString() +
                "\nAvg verification time = " + statVerif.ToString() + "\n";
            // The message always holds the fixed labels, so the string passed to the clipboard is
            // never empty.
            Clipboard.SetText(message);
        }

        private void spheresUpDown_ValueChanged(object sender, EventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {

        }
    }
}
