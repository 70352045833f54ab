/*
 * Draws one execution path of the model as a sequence chart, with a column for each server, a
 * column for each agent and, for timed paths, a clock column. The chart is built either as labels
 * and picture boxes in a window or as vector drawing on PDF pages. The static View methods build a
 * Trail, run a Create method that emits rows top to bottom through the Add, AddCycle and Underline
 * calls, and then call Finish. All rows share the cursor position and the column tables flows, map
 * and agMap, so every column must be set up before the first row. Once set, wasCycle and wasEnd
 * change how later rows are drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

// class for PDF creation
using PdfFileWriter;
using TextBox = PdfFileWriter.TextBox;

namespace DedAn
{
    public partial class Trail : Form
    {
        /// <summary>
        /// The model and verifier are kept for the XML save from the context menu. A null verifier
        /// is treated there as a trail without configurations.
        /// </summary>
        private Model_S model_S;
        private Kripke verifier;
        /// <summary>
        /// Names of the selected servers or agents. The server trail passes servList and a null
        /// agList, the agent trail does the reverse, and the configuration list passes null for
        /// both.
        /// </summary>
        private List<string> servList;
        private List<string> agList;
        /// <summary>
        /// The path as handed to the constructor. It is passed unchanged to the XML writer.
        /// </summary>
        private List<Kripke.Configuration> conf_list;
        /// <summary>
        /// Maps a 1-based server position to its column index. AddVarServ stores the identity, so
        /// map[3] is 3. Slot 0 is padding, which makes map.Count - 1 the number of servers;
        /// AddVarAg relies on this to place agents after them.
        /// </summary>
        List<int> map = new List<int>();
        /// <summary>
        /// Maps a 1-based agent position to its column. With three servers, agMap[1] is 4 and
        /// agMap[2] is 5.
        /// </summary>
        List<int> agMap = new List<int>();
        /// <summary>
        /// Column names by 1-based position, with slot 0 left null. CreateConfList uses
        /// servers.Count - 1 as the server count.
        /// </summary>
        public List<string> servers = new List<string>();
        public List<string> agents = new List<string>();
        /// <summary>
        /// Column objects indexed by column number, with slot 0 null. They are Elem in window mode
        /// and ElemPDF in PDF mode, so every cast must match pdfTrail. The clock column has no
        /// entry here, so loops over flows skip it.
        /// </summary>
        ArrayList flows;
        /// <summary>
        /// Set by AddCycle. Afterwards each row marks the columns it touches as inCycle. The server
        /// trail also reads it so that the cycle band is drawn once.
        /// </summary>
        bool wasCycle;
        /// <summary>
        /// Set by the Underline methods. Afterwards AddSend labels a send with no target as "ag !
        /// service" instead of "ag !? service" and adds no self-loop marker.
        /// </summary>
        bool wasEnd;
        /// <summary>
        /// Chooses the output of every drawing method: false places window controls, true draws on
        /// the current PDF page.
        /// </summary>
        bool pdfTrail;
        /// <summary>
        /// Vertical origin of the chart. In window mode it is 0 pixels. In PDF mode it is a height
        /// in inches above the translated origin: 8 on a portrait A4 page and 5 on a landscape one,
        /// so titles at basePos + 0.75 sit near the top edge.
        /// </summary>
        double basePos;
        /// <summary>
        /// Row cursor shared by all Add methods. In window mode it is a pixel offset that grows by
        /// 25 per row. In PDF mode it is a height in inches that shrinks by 0.33 per row, and
        /// CheckLF turns the page before it would drop below zero.
        /// </summary>
        double position;
        bool landscape;
        /// <summary>
        /// Lets inPanel_Paint return at once if it is entered again while a repaint is still
        /// running.
        /// </summary>
        bool inRepaint = false;
        /// <summary>
        /// Window-mode label in trailPanel. Its height is reset to 125 when columns are added and
        /// grows by 25 per row, in step with the vertical lines.
        /// </summary>
        Label heightLab;

        /// <summary>
        /// Base path without extension for every file written: the model path, then ",proc" and
        /// ",feature" when these are not empty.
        /// </summary>
        string fname;
        /// <summary>
        /// True when any configuration of the path has a positive wasShift. Only then are the clock
        /// column, time shifts and running times drawn.
        /// </summary>
        bool timed;
        /// <summary>
        /// Column of the clock, placed after all server and agent columns, or -1 when the path is
        /// not timed.
        /// </summary>
        int timePos;
        /// <summary>
        /// Running sum of the time shifts drawn so far. The send rows print it in the clock column
        /// when it is positive.
        /// </summary>
        double currTime;

        string feature;
        bool agentTrail;

        /// <summary>
        /// Pixels per column in window mode. Column k spans (k-1)*125 to k*125, with its centre
        /// line at (k - 0.5) * 125; for column 2 that is 187.5. In PDF mode a column is one inch
        /// wide instead.
        /// </summary>
        const double inch = 125;        //zoom

        // Graphics of tracking panel (use to measure string)
        Graphics inGraphics;

        // PDF class objects
        PdfFont ArialNormal;
        /// <summary>
        /// Bold Arial is also used to measure the watermark text, so it must exist before
        /// DefineTilingPatternResource runs.
        /// </summary>
        PdfFont ArialBold;
        PdfFont ArialItalic;
        PdfFont ArialBoldItalic;
        PdfFont TimesNormal;
        PdfFont Comic;
        PdfTilingPattern WaterMark;
        /// <summary>
        /// The PDF document, created by the constructor only in PDF mode. Finish writes it to fname
        /// + ".pdf".
        /// </summary>
        PdfDocument Document;
        /// <summary>
        /// Current page and its drawing surface. CheckLF replaces both when the next row does not
        /// fit.
        /// </summary>
        PdfPage Page;
        PdfContents Contents;

        /// <summary>
        /// Stores the inputs and builds the file base name. It then prepares either a PDF document
        /// with its first page, or the window hooks and height label. totalVar is the column count
        /// and only chooses page orientation in PDF mode.
        /// </summary>
        public Trail(Model_S model_S, Kripke verifier, List<string> servList, List<string> agList, List<Kripke.Configuration> conf_list,
                     bool pdfTrail, int totalVar, string model, string proc, string feature, bool agentTrail)
        {
            this.model_S = model_S;
            this.verifier = verifier;
            this.servList = servList;
            this.agList = agList;
            this.conf_list = conf_list;
            this.pdfTrail = pdfTrail;

            fname = model;

            // The designer controls must exist before the window branch below adds heightLab to
            // trailPanel.
            InitializeComponent();

            // The parts are joined by commas. For example "dir/net" with proc "A+B" and feature
            // "Deadlock" gives "dir/net,A+B,Deadlock".
            if (proc != "") fname = fname + "," + proc;
            if (feature != "") fname = fname + "," + feature;
            // If the file-name part is longer than 100 characters, the tail is cut so that the
            // directory stays whole and the name keeps its first 100 characters. A 130-character
            // name loses its last 30.
            if (System.IO.Path.GetFileName(fname).Length > 100)
                fname = fname.Substring(0, fname.Length - System.IO.Path.GetFileName(fname).Length + 100);

            wasCycle = false;
            wasEnd = false;

            this.feature = feature;
            this.agentTrail = agentTrail;

            // PDF mode chooses orientation and base height, creates the document with its fonts
            // and watermark pattern, and opens the first page.
            if (pdfTrail)
            {
                // More than six columns switch to a landscape page. basePos is lowered there
                // because the landscape page is shorter.
                landscape = totalVar > 6;
                if (landscape)
                    basePos = 5;
                else
                    basePos = 8;

                // The document is bound to fname + ".pdf", the file that Finish writes and then
                // opens.
                Document = new PdfDocument(PaperType.A4, landscape, UnitOfMeasure.Inch, fname + ".pdf");
                // These calls only set document properties; nothing in the chart depends on them.
                PdfInfo Information = new PdfInfo(Document);
                Information.Title("Article Example");
                Information.Author("Sample Author");
                Information.Keywords("PDF, .NET, C#, Library, Document Creator");
                Information.Subject("PDF File Writer C# Class Library (Version 1.14.1)");

                // initialize font resource object
                DefineFontResources();

                // create tiling pattern object
                DefineTilingPatternResource();

                // The first page uses the same paper and orientation that CheckLF uses for later
                // pages.
                Page = new PdfPage(Document, PaperType.A4, landscape);
                Contents = new PdfContents(Page);
                // Moves the origin 1.1 inch in from the left and bottom edges. Every later PDF
                // coordinate, including column x = k - 0.5, is measured from there.
                Contents.Translate(1.1, 1.1);
            }
            else
            {
                // The save context menu is reachable only in window mode, through a mouse press on
                // the small picture box.
                mousePictureBox.MouseDown += new MouseEventHandler(this.mousePictureBox_MouseDown);

                // Window rows are placed from pixel 0 downward; AddVarServ then sets position to
                // 43.75.
                basePos = 0;
                // Transparent label as tall as trailPanel at first. AddVarServ and AddVarAg reset
                // it to 125 pixels, and each row then adds 25.
                heightLab = new Label();
                heightLab.BackColor = Color.Transparent;
                heightLab.Font = new Font("Arial", 10);
                heightLab.Text = "";
                heightLab.Location = new Point(0, 0);
                heightLab.Size = new Size(10, trailPanel.Height);
                trailPanel.Controls.Add(heightLab);
            }

            // Filled later by AddVarServ and AddVarAg, which pad it with nulls up to the column
            // they set.
            flows = new ArrayList();
        }

        // VIEW agent TRAIL
        public static void ViewTrail_Agent(Model_S model_S, Kripke verifier, List<string> agList, bool deadlock, bool witness, List<Kripke.Configuration> counterexample,
            Kripke.Configuration loopStart, string feature, bool pdf)
        {
            // Agent names are joined with "+", for example "a1+a2", and used as the proc part of
            // the file name.
            string ag = "";
            DialogResult res;

            // The order of agList is kept, so the file name follows the caller's selection order.
            foreach (string s1 in agList)
            {
                if (ag != "") ag = ag + "+";
                ag = ag + s1;
            }
            // Nothing is drawn when no agent is selected or the feature name is empty.
            if (ag == "") return;
            if (feature == "") return;

            // new trail window
            Trail t = new Trail(
                model_S,
                verifier,
                null,
                agList,
                counterexample,
                pdf,
                verifier.servers.Count + verifier.agents.Count,
                System.IO.Path.Combine(System.IO.Path.GetDirectoryName(model_S.modelFile), System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile)),
                ag,
                feature,
                true);

            //create trail
            t.CreateTrail_Agent(verifier, agList, deadlock, witness, counterexample, loopStart, t);

            //draw trail
            res = t.Finish();

            // draw PDF trail
            if (res == DialogResult.Yes)
            {
                // Reached when the user chose "create PDF" in the window, which makes Finish
                // return Yes. A second Trail in PDF mode replays the same path. totalVar counts
                // servers plus agents because both have columns in this trail.
                t = new Trail(
                model_S,
                verifier,
                null,
                agList,
                counterexample,
                true,
                verifier.servers.Count + verifier.agents.Count,
                System.IO.Path.Combine(System.IO.Path.GetDirectoryName(model_S.modelFile), System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile)),
                ag,
                feature,
                true);

                // The PDF pass repeats exactly the same Create call, so the PDF shows the same
                // rows as the window.
                t.CreateTrail_Agent(verifier, agList, deadlock, witness, counterexample, loopStart, t);

                //draw trail
                t.Finish();
            }
        }

        // CREATE agent trail
        public void CreateTrail_Agent(Kripke verifier, List<string> agList, bool deadlock, bool witness, List<Kripke.Configuration> counterexample, Kripke.Configuration loopStart,
                                Trail trail)
        {
            // Reused flag. It first keeps the cycle band to one, then records pending messages,
            // and finally lets only the first ending label open a new row.
            bool written;
            
            // Clock state starts off. It is switched on below as soon as one configuration shifted
            // time.
            timed = false;
            currTime = 0;
            timePos = -1;

            //check timed
            for (int i = 0; i < counterexample.Count && !timed; i++)
            {
                // A single configuration with wasShift > 0 is enough to add the clock column and
                // time labels.
                if (counterexample[i].wasShift > 0)
                    timed = true;
            }

            // state variables
            for (int i = 0; i < verifier.servers.Count; i++)
            {
                // Servers are added before agents because AddVarAg places agent columns after
                // map.Count - 1 server columns. Swapping the loops would put agents over server
                // columns.
                trail.AddVarServ(i + 1, verifier.servers[i].name, verifier.servers[i].servInst.iniState);
            }
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                // The agent's initial text is its start server and start service joined by a
                // comma, for example "s1,req".
                trail.AddVarAg(i + 1,
                    verifier.agents[i].name,
                    verifier.agents[i].agInst.iniServer + "," + verifier.agents[i].agInst.iniService);
            }
            // The clock is added after both loops, so its column lies right of every agent.
            if (timed)
            {
                // The clock goes one column past the last agent. Two servers and three agents put
                // it in column 6.
                timePos = verifier.servers.Count + verifier.agents.Count + 1;
                AddClock(timePos);
            }

            //ini statements
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                // The start server is looked up by full name. If no server matches, ind stays -1
                // and the send targets column 0.
                string serv = verifier.agents[i].agInst.iniServer;
                int ind = -1;
                for (int j = 0; j < verifier.servers.Count && ind < 0; j++) if (verifier.servers[j].name == serv) ind = j;
                // Every start send uses seq true, so each agent's start gets its own row.
                trail.AddSendAg(true, i + 1, ind + 1, verifier.agents[i].agInst.iniService);
            }

            //graph nodes
            written = false;
            // The path is stored last-first: counterexample[0] is the final configuration. The
            // loop therefore walks from the end of the list to the front, pairing each
            // configuration with the one that follows it in time.
            for (int ic = counterexample.Count - 1; ic >= 0; ic--)
            {
                Kripke.Configuration conf, nextConf;

                conf = counterexample[ic];

                // The final configuration has no successor. Its states and pending messages are
                // drawn after the loop as the current situation.
                if (ic == 0)
                    nextConf = null;
                else
                {
                    nextConf = counterexample[ic - 1];

                    // Finds the action whose result equals the next configuration. Only the first
                    // such action is drawn, then break leaves the loop; a step with no matching
                    // action adds no row.
                    for (int ia = 0; ia < conf.actions.Count; ia++)
                    {
                        // The agent's state row and the following send or stop row each open a new
                        // row. wasShift of the step is shown as a time shift.
                        if (conf.actions[ia].newConf != null && conf.actions[ia].newConf.Equals(nextConf))
                        {
                            // agent output
                            trail.AddStateAg(true, conf.actions[ia].agInd + 1, verifier.agents[conf.actions[ia].agInd].name,
                                                 conf.actions[ia].servInd + 1, conf.actions[ia].newConf.states[conf.actions[ia].servInd].state,
                                                 conf.wasShift);
                            // A non-negative newServInd means the agent moves on with the new
                            // message to that server. Otherwise the agent stops, and a pending
                            // "STOP" row is drawn at its current server.
                            if (conf.actions[ia].newServInd >= 0)
                                trail.AddSendAg(true, conf.actions[ia].agInd + 1, conf.actions[ia].newServInd + 1,
                                                conf.actions[ia].newConf.messages[conf.actions[ia].agInd].mess);
                            else
                                trail.AddPendServiceAg(true, conf.actions[ia].agInd + 1, conf.actions[ia].servInd + 1,
                                                       conf.messages[conf.actions[ia].agInd].serv.name, "STOP");
                            // The cycle band is inserted once, right after the step whose result
                            // is loopStart (compared with ==). Rows drawn after it mark their
                            // columns inCycle.
                            if (conf.actions[ia].newConf == loopStart && !written)
                            {
                                trail.AddCycle();
                                written = true;
                            }
                            // Leaves the action loop after drawing, so a configuration contributes
                            // at most one step.
                            break;
                        }
                    }
                }
            }

            //support to pending message sending
            trail.UnderlineAgent();

            //solve config
            for (int i = 0; i < counterexample[0].states.Length; i++)
            {
                // Current states of the final configuration. The first opens a new row and the
                // others use seq false, so all share that row.
                trail.AddState(i == 0, i + 1, counterexample[0].states[i].state, -1);
            }

            written = false;
            // Each non-empty message of the final configuration becomes a pending row at its
            // server, one row per message.
            for (int i = 0; i < counterexample[0].messages.Length; i++) if (counterexample[0].messages[i].mess != "")
                {
                    trail.AddPendServiceAg(true, counterexample[0].messages[i].ag.ind + 1, counterexample[0].messages[i].serv.ind + 1,
                                        counterexample[0].messages[i].serv.name, counterexample[0].messages[i].mess);
                    written = true;
                }

            // graphic endings
            written = false;
            // One ending label per selected agent. The first opens a row and the others share it.
            for (int i = 0; i < verifier.agents.Count; i++) if (agList.Contains(verifier.agents[i].name))
                {
                    // deadlock takes precedence over witness. When neither is set the label is "NO
                    // TERM !".
                    if (deadlock)
                        trail.AddDeadlockAg(!written, i + 1, "DEADLOCK !");
                    else if (witness)
                        trail.AddDeadlockAg(!written, i + 1, "TERM");
                    else
                        trail.AddDeadlockAg(!written, i + 1, "NO TERM !");
                    written = true;
                }
        }
       
        // VIEW trail
        public static void ViewTrail_Server(Model_S model_S, Kripke verifier, List<string> servList, bool deadlock, bool witness, List<Kripke.Configuration> counterexample,
            Kripke.Configuration loopStart, string feature, bool pdf)
        {
            // Server names are joined with "+", for example "s1+s2", as the proc part of the file
            // name.
            string serv = "";
            DialogResult res;

            // The order of servList is kept in the joined name.
            foreach (string s1 in servList)
            {
                if (serv != "") serv = serv + "+";
                serv = serv + s1;
            }
            // Only an empty selection stops this view; unlike the agent view, an empty feature is
            // allowed.
            if (serv == "") return;

            // new trail window
            Trail t = new Trail(
                model_S,
                verifier,
                servList,
                null,
                counterexample,
                pdf,
                verifier.servers.Count,
                System.IO.Path.Combine(System.IO.Path.GetDirectoryName(model_S.modelFile), System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile)),
                serv,
                feature,
                false);

            //create trail
            t.CreateTrail_Server(verifier, servList, deadlock, witness, counterexample, loopStart, t);

            //draw trail
            res = t.Finish();

            // draw PDF trail
            if (res == DialogResult.Yes)
            {
                // PDF pass after the window returned Yes. totalVar is the server count only, since
                // a server trail has no agent columns.
                t = new Trail(
                model_S,
                verifier,
                servList,
                null,
                counterexample,
                true,
                verifier.servers.Count,
                System.IO.Path.Combine(System.IO.Path.GetDirectoryName(model_S.modelFile), System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile)),
                serv, 
                feature,
                false);

                // Same Create call as the window pass, so both outputs show the same rows.
                t.CreateTrail_Server(verifier, servList, deadlock, witness, counterexample, loopStart, t);

                //draw trail
                t.Finish();
            }
        }

        /// VIEW configuration set == standard path
        public static void ViewConfList(Model_S model_S, Kripke verifier, List<Kripke.Configuration> confSet)
        {
            // new trail window
            Trail t = new Trail(
                model_S,
                verifier,
                null,
                null,
                confSet,
                false,
                verifier.servers.Count,
                System.IO.Path.Combine(System.IO.Path.GetDirectoryName(model_S.modelFile), System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile)),
                "",
                "",
                false);

            //create trail
            t.CreateConfList(verifier, confSet, t);

            //draw trail
            t.Finish();
        }

        // CREATE server trail
        public void CreateTrail_Server(Kripke verifier, List<string> servList, bool deadlock, bool witness, List<Kripke.Configuration> counterexample, Kripke.Configuration loopStart,
                                Trail trail)
        {
            // Flag for pending messages, reused so that only the first ending label opens a new
            // row.
            bool written;

            // Clock state starts off and is switched on if any configuration shifted time.
            timed = false;
            currTime = 0;
            timePos = -1;

            //check timed
            for (int i = 0; i < counterexample.Count && !timed; i++)
            {
                // One positive wasShift anywhere in the path turns on the clock column.
                if (counterexample[i].wasShift > 0)
                    timed = true;
            }

            // state variables
            for (int i = 0; i < verifier.servers.Count; i++)
            {
                // Only servers get columns in this trail; agents appear as names inside labels.
                trail.AddVarServ(i + 1, verifier.servers[i].name, verifier.servers[i].servInst.iniState);
            }
            if (timed)
            {
                // With n servers the clock is column n + 1.
                timePos = verifier.servers.Count + 1;
                AddClock(timePos);
            }

            //ini statements
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                // The agent name is printed in the start label at its start server.
                string ag = verifier.agents[i].name;
                // Read here but not used further in this method.
                Model_S.AgentVar agVarOfInst = verifier.agents[i].agVar;
                string serv = verifier.agents[i].agInst.iniServer;
                // ExtractNameInd fills serv and ind through ref parameters. Both are then matched
                // against each server's variable name and instance index rather than its full
                // name, unlike the agent trail.
                int ind = 0;
                Model_S.ExtractNameInd(ref serv, ref ind);

                // ind1 stays -1 when nothing matches, which gives column 0.
                int ind1 = -1;
                for (int j = 0; j < verifier.servers.Count && ind1 < 0; j++) if (verifier.servers[j].servVar.name == serv && verifier.servers[j].servInst.servInd == ind) ind1 = j;
                // Only the first start label opens a row. The other agents' start labels share
                // that row, each at its own server column.
                trail.AddIniSend(i == 0, ind1 + 1, ag, verifier.agents[i].agInst.iniService);
            }

            //graph nodes
            for (int ic = counterexample.Count - 1; ic >= 0; ic--)
            {
                // ind is the column of the server found to have changed during the fallback search
                // below.
                Kripke.Configuration conf, nextConf;
                int ind;

                // The same last-first walk as in the agent trail: conf is earlier in time than
                // nextConf.
                conf = counterexample[ic];
                // The final configuration has no step after it and is drawn after the loop.
                if (ic == 0)
                    nextConf = null;
                else
                {
                    // nextConf is the configuration reached from conf in one step.
                    nextConf = counterexample[ic - 1];
                    // For each action, the step is either a direct action that produces nextConf,
                    // or it is reconstructed as a synchronisation. The first drawn row ends the
                    // loop.
                    for (int ia = 0; ia < conf.actions.Count; ia++)
                    {
                        // Unlabelled action
                        if (conf.actions[ia].newConf != null && conf.actions[ia].newConf.Equals(nextConf))
                        {
                            // server output
                            trail.AddState(true, conf.actions[ia].servInd + 1, conf.actions[ia].newConf.states[conf.actions[ia].servInd].state, conf.wasShift);
                            // The server's new state and its send each open a new row. When
                            // newServInd is -1 the target becomes 0, which AddSend draws as a send
                            // with no target.
                            trail.AddSend(true, conf.actions[ia].servInd + 1, conf.actions[ia].newServInd + 1, verifier.agents[conf.actions[ia].agInd].name,
                                                conf.actions[ia].newConf.messages[conf.actions[ia].agInd].mess, currTime);
                            // The server trail tracks the cycle band in the wasCycle field, so
                            // only one band appears for the whole path.
                            if (conf.actions[ia].newConf == loopStart && !wasCycle)
                            {
                                trail.AddCycle();
                                wasCycle = true;
                            }
                            // Stops after the first matching action, so a step adds at most one
                            // state row and one send row.
                            break;
                        }
                        else
                        {
                            // Fallback when this action does not produce nextConf. It locates the
                            // server that changed, then looks for an action that explains the
                            // changed message.
                            ind = -1;
                            // actionHelp starts with servInd -1 and receives the fitting action.
                            // The loop just below takes the first server whose state differs
                            // between the two configurations.
                            Kripke.Configuration.ConfAction actionHelp = default(Kripke.Configuration.ConfAction);  actionHelp.servInd = -1;  int in1, in2;
                            // Synchronisation
                            for (int i = 0; i < conf.states.Length && ind < 0; i++)
                                if (conf.states[i].state != nextConf.states[i].state)
                                    ind = i;
                            // If no server state changed, it takes the server of a message present
                            // in conf but missing from nextConf with the same agent, server and
                            // text. The last such message wins.
                            if (ind < 0)
                                foreach (Kripke.Configuration.Message serv in conf.messages)
                                    if (serv.serv != null)
                                    {
                                        // A message counts as kept only if the same agent has the
                                        // same server and text in nextConf.
                                        bool wasInNext = false;
                                        // Messages with no server in nextConf are skipped during
                                        // the comparison.
                                        foreach (Kripke.Configuration.Message nextServ in nextConf.messages)
                                            if (serv.ag == nextServ.ag && nextServ.serv != null && serv.serv == nextServ.serv &&
                                                serv.mess == nextServ.mess)
                                                wasInNext = true;
                                        // Each vanished message overwrites ind, so the last
                                        // vanished message decides the server.
                                        if (!wasInNext)
                                            ind = serv.serv.ind;
                                    }

                            // in1 is the agent slot whose message changed; in2 is the target
                            // server of the action found, -1 until one fits.
                            in1 = -1;
                            in2 = -1;
                            // Agent slots are scanned until an action is found. Slots with no
                            // message in either configuration are skipped.
                            if (ind >= 0)
                                for (int i = 0; i < conf.messages.Length && in2 < 0; i++)
                                {
                                    // Skips slots that are empty on both sides.
                                    if (conf.messages[i].serv == null && nextConf.messages[i].serv == null)
                                        continue;
                                    // A slot counts as changed when conf holds a message and
                                    // nextConf has none, a different server, or a different text.
                                    if (conf.messages[i].serv != null && (nextConf.messages[i].serv == null || conf.messages[i].serv.name != nextConf.messages[i].serv.name || conf.messages[i].mess != nextConf.messages[i].mess))
                                    {
                                        // Records the changed slot before testing the candidate
                                        // actions.
                                        in1 = i;
                                        // An action fits when it serves this agent's message at
                                        // its current server and sends to that same server. It
                                        // must also start from the changed server's state and
                                        // yield the server state and message text found in
                                        // nextConf. The last fitting action wins.
                                        foreach (Kripke.Configuration.ConfAction action in conf.actions)
                                            if (action.servInd == conf.messages[i].serv.ind && action.agInd == in1 && action.service == conf.messages[i].mess &&
                                                action.newServInd == conf.messages[i].serv.ind && action.agInd == conf.messages[i].ag.ind &&
                                                action.state == conf.states[ind].state &&
                                                conf.states[ind].state == action.state &&
                                                conf.messages[in1].serv.ind == action.servInd && conf.messages[in1].mess == action.service &&
                                                nextConf.states[conf.messages[i].serv.ind].state == action.newConf.states[conf.messages[i].serv.ind].state &&
                                                (nextConf.messages[in1].serv == null || nextConf.messages[in1].serv.ind == action.newServInd) &&
                                                nextConf.messages[in1].mess == action.service)
                                            {
                                                // Any value of at least 0 here ends the slot scan
                                                // after this slot.
                                                in2 = action.newServInd;
                                                actionHelp = action;
                                            }
                                    }
                                }
                            // The reconstructed step is drawn like a direct one, with the state
                            // and message taken from nextConf.
                            if (ind >= 0 && in2 >= 0)
                            {
                                // The state comes from nextConf, which the matching test showed
                                // equal to the action's result state.
                                trail.AddState(true, actionHelp.servInd + 1, nextConf.states[actionHelp.servInd].state, conf.wasShift);
                                trail.AddSend(true, actionHelp.servInd + 1, actionHelp.newServInd + 1, verifier.agents[actionHelp.agInd].name, nextConf.messages[actionHelp.agInd].mess, currTime);
                                // Here the cycle check compares nextConf itself with loopStart.
                                if (nextConf == loopStart && !wasCycle)
                                {
                                    trail.AddCycle();
                                    wasCycle = true;
                                }
                                // Leaves the action loop once a row is drawn. If no reconstruction
                                // succeeds for any action, the step adds no row.
                                break;
                            }
                        }
                    }
                }
            }

            //support to pending message sending
            trail.UnderlineServer();

            //solve config
            for (int i = 0; i < counterexample[0].states.Length; i++)
            {
                // Current states of the final configuration share one row: only the first state
                // opens it.
                trail.AddState(i == 0, i + 1, counterexample[0].states[i].state, -1);
            }

            written = false;
            // Pending messages become send rows with target 0 and time -1, so no arrow or time
            // label is drawn. Because wasEnd is now set, they read "agent ! service".
            for (int i = 0; i < counterexample[0].messages.Length; i++) if (counterexample[0].messages[i].mess != null && counterexample[0].messages[i].mess != "")
                {
                    trail.AddSend(true, counterexample[0].messages[i].serv.ind + 1, 0, counterexample[0].messages[i].ag.name, 
                                        counterexample[0].messages[i].mess, -1);
                    written = true;
                }

            // graphic endings
            written = false;
            // One ending label per selected server, drawn as a state label whose colour AddState
            // derives from the text. The first opens the row.
            for (int i = 0; i < verifier.servers.Count; i++) if (servList.Contains(verifier.servers[i].name))
                {
                    if (deadlock)
                        trail.AddState(!written, i + 1, "DEADLOCK !", -1);
                    else if (witness)
                        trail.AddState(!written, i + 1, "TERM", -1);
                    else
                        trail.AddState(!written, i + 1, "NO TERM !", -1);
                    written = true;
                }
        }

        // CREATE standard conf trail
        public void CreateConfList(Kripke verifier, List<Kripke.Configuration> confSet, Trail trail)
        {
            // A configuration list is untimed, so no clock column is added.
            timed = false;
            currTime = 0;
            timePos = -1;

            // state variables
            for (int i = 0; i < verifier.servers.Count; i++)
                trail.AddVarServ(i + 1, verifier.servers[i].name, verifier.servers[i].servInst.iniState);
            // Agent columns are added after all server columns, as AddVarAg requires.
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                trail.AddVarAg(i + 1,
                    verifier.agents[i].name,
                    verifier.agents[i].agInst.iniServer + "," + verifier.agents[i].agInst.iniService);
            }

            //ini statements
            for (int i = 0; i < verifier.agents.Count; i++)
            {
                // Start sends are looked up by full server name. An unmatched name gives column 0.
                string serv = verifier.agents[i].agInst.iniServer;
                int ind = -1;
                for (int j = 0; j < verifier.servers.Count && ind < 0; j++) if (verifier.servers[j].name == serv) ind = j;
                trail.AddSendAg(true, i + 1, ind + 1, verifier.agents[i].agInst.iniService);
            }

            //graph nodes
            for (int ic = 0; ic < confSet.Count; ic++)
            {
                // confSet is drawn in list order, unlike the reversed counterexamples of the other
                // trails.
                Kripke.Configuration conf = confSet[ic];

                // One row per configuration, with its states across the server columns.
                // servers.Count - 1 equals the server count because slot 0 is padding.
                for (int i = 0; i < servers.Count - 1; i++)
                    trail.AddState(true, i + 1, conf.states[i].state, -1);
                // DoLF(0) leaves the cursor where AddState put it.
                DoLF(0);
            }
        }

        //check size
        private void CheckLabSize(Label lab)
        {
            // Grows the label in 5-pixel steps until the measured text height fits. It then
            // shrinks the font by half a point until the text width fits or the size reaches 1.
            // For example, text 120 pixels wide in a 100-pixel label at 8 points is retried at
            // 7.5, then 7, and so on.
            while (lab.Height < TextRenderer.MeasureText(lab.Text, lab.Font).Height)
                lab.Height += 5;
            // Each shrink step replaces the font with plain Arial at the smaller size, and the
            // next test measures with that font.
            while (lab.Width < TextRenderer.MeasureText(lab.Text, lab.Font).Width && lab.Font.Size > 1)
                lab.Font = new Font("Arial", lab.Font.Size - 0.5F);
        }

        // define PDF font resources and create PdfFont objects
        private void DefineFontResources()
        {
            // Registers six fonts in Document, which must already exist. The chart itself draws
            // with ArialNormal and ArialBold.
            string arialName = "Arial";
            string timesNewsRomanName = "Times New Roman";

            // create PdfFont objects with bookmark
            ArialNormal = new PdfFont(Document, arialName, FontStyle.Regular, true);
            // ArialBold is used for the cycle title and the watermark measurements.
            ArialBold = new PdfFont(Document, arialName, FontStyle.Bold, true);
            ArialItalic = new PdfFont(Document, arialName, FontStyle.Italic, true);
            ArialBoldItalic = new PdfFont(Document, arialName, FontStyle.Bold | FontStyle.Italic, true);
            TimesNormal = new PdfFont(Document, timesNewsRomanName, FontStyle.Regular, true);
            Comic = new PdfFont(Document, "Comic Sans MS", FontStyle.Bold, true);
        }

        // define PDF tiling pattern resource and create PdfTilingPattern object
        private void DefineTilingPatternResource()
        {
            // create tiling pattern object
            WaterMark = new PdfTilingPattern(Document);

            // text that will be tiled
            string text1 = "PdfFileWriter";

            // font size for the text 
            double fontSize = 18.0;

            // measure text width and get text parameters
            double textWidth = ArialBold.TextWidth(fontSize, text1);
            // All tile measures come from bold Arial at 18 points.
            double linespacing = ArialBold.LineSpacing(fontSize);
            // The descent plus leading is used as the baseline offset of the top row of text
            // inside the tile.
            double ascentPlusLeading = ArialBold.DescentPlusLeading(fontSize);

            // tile width and height
            double tileWidth = textWidth + 2*linespacing;
            // The tile is the text width plus two line spacings wide and four line spacings high,
            // leaving room between repeated copies.
            double tileHeight = 4 * linespacing;

            // set tile box
            WaterMark.SetTileBox(tileWidth, tileHeight);

            // Saving and restoring the graphics state keeps the colours set for the tile from
            // carrying over to later pattern drawing.
            WaterMark.SaveGraphicsState();

            // background color
            WaterMark.SetColorNonStroking(Color.FromArgb(230, 244, 255));
            // Fills the whole tile with a light blue background before the white text goes on top.
            WaterMark.DrawRectangle(0, 0, tileWidth, tileHeight, PaintOp.Fill);

            // text outline color
            WaterMark.SetColorNonStroking(Color.White);

            // top center text
            WaterMark.DrawText(ArialBold, fontSize, tileWidth / 2, ascentPlusLeading,
                TextJustify.Center, text1);

            // tile one half height
            ascentPlusLeading += tileHeight / 2;

            // center left and center right
            WaterMark.DrawText(ArialBold, fontSize, 0, ascentPlusLeading,
                TextJustify.Center, text1);
            // Two copies at half height are centred on the left and right tile edges, so adjacent
            // tiles join their halves into one line of text.
            WaterMark.DrawText(ArialBold, fontSize, tileWidth, ascentPlusLeading,
                TextJustify.Center, text1);

            // Restores the state saved before the background, ending the tile's drawing.
            WaterMark.RestoreGraphicsState();
        }

        // draw clock
        public void AddClock(int pos)
        {
            // Window mode adds a green "TIME" title in trailPanel at column pos and the starting
            // time 0 in inPanel.
            if (!pdfTrail)
            {
                //title server
                Label title = new Label();
                // Green marks the clock title, as opposed to pink servers and light green agents.
                title.BackColor = Color.Green;
                title.Font = new Font("Arial", 10);
                title.Text = "TIME";
                // Titles sit in trailPanel above the scrolling inPanel. Their x comes from the
                // column only, so the scroll handlers must move them.
                title.Location = new Point((int)((pos - 1) * inch), 0);
                title.Size = new Size(125, 25);
                title.TextAlign = ContentAlignment.TopCenter;
                CheckLabSize(title);
                trailPanel.Controls.Add(title);
                // Tag holds the column number, which inPanel_Scroll and Trail_ResizeEnd use to
                // realign the title.
                title.Tag = pos;
                title.BringToFront();
                // Brings the mouse picture box back in front so the new title cannot cover it.
                mousePictureBox.BringToFront();

                //first state of clock
                Label state = new Label();
                state.Text = "0";
                state.Font = new Font("Arial", 8);
                state.BackColor = Color.LightGreen;
                state.TextAlign = ContentAlignment.MiddleCenter;
                // The starting value uses timePos for its column: x = (timePos - 0.9) * 125 and y
                // = basePos + 12.5, the same height as the servers' initial states.
                state.Location = new Point((int)((timePos - 0.9) * inch), (int)(basePos + 12.5));
                state.Size = new Size(100, 18);
                CheckLabSize(state);
                inPanel.Controls.Add(state);
                state.BringToFront();

                // The row cursor starts at 43.75 pixels, matching AddVarServ, so the first row is
                // drawn at 52.5.
                position = basePos + 43.75;
            }
            else
            {
                // PDF mode draws a stub line, the "TIME" title, a green box and the "TIME" text
                // inside it.
                Contents.SaveGraphicsState();

                Contents.SetColorStroking(Color.DarkGray);
                // The stub line runs between basePos + 0.67 and basePos + 0.33.
                LineD lin = new LineD(
                    timePos - 0.5, basePos + 0.67,
                    pos - 0.5, basePos + 0.33);
                Contents.DrawLine(lin, 0.05);
                Contents.SetColorStroking(Color.Black);

                // The title sits at the column centre pos - 0.5, 0.75 inch above basePos.
                Contents.DrawText(ArialNormal, 12, pos - 0.5, basePos + 0.75, TextJustify.Center, "TIME");

                // output state
                Contents.SetColorNonStroking(Color.Green);
                // The box spans pos - 0.9 to pos - 0.1, centred on the column line.
                Contents.DrawRectangle(pos - 0.9, basePos + 0.4, 0.8, 0.2, PaintOp.Fill);

                // The text is laid out in a text box and placed from the column's left edge pos -
                // 1 with centre justification.
                TextBox output = new TextBox(1, 0, 0.5);
                output.AddText(ArialNormal, 10, "TIME");
                double ypos = basePos + 0.6;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(pos - 1, ref ypos, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, output, null);

                Contents.RestoreGraphicsState();

                // The header ends at basePos + 0.33, where the first row starts.
                position = basePos + 0.33;
            }
        }

        // add strored state variable
        public void AddVarServ(int pos, string varName, string iniState)
        {
            // Pads servers with nulls so pos can be used as a direct index.
            while (servers.Count < pos + 1)
                servers.Add(null);
            // Index 0 stays null; names go into slots 1 and up.
            servers[pos] = varName;

            // Window mode builds a title, a column object with a text log, a vertical line and an
            // initial state label.
            if (!pdfTrail)
            {
                //trail box (for save)
                System.Windows.Forms.TextBox tBox = new System.Windows.Forms.TextBox();
                // Text log of this column, 120 pixels wide. AddCycle and the Underline methods
                // append section lines to it.
                tBox.BackColor = Color.White;
                tBox.Multiline = true;
                // The log starts with the initial state.
                tBox.Text = "initial: " + iniState;
                // Log boxes are placed 120 pixels apart, narrower than the 125-pixel columns.
                tBox.Location = new Point((pos - 1) * 120, 0);
                tBox.Size = new Size(120, (tBox.Font.Height));
                tBox.WordWrap = false;
                tBox.ReadOnly = true;

                //title server
                Label title = new Label();
                title.BackColor = Color.Pink;
                title.Font = new Font("Arial", 10);
                title.Text = varName;
                // The title starts at the left edge of column pos; for pos 2 that is x = 125.
                title.Location = new Point((int)((pos - 1) * inch), 0);
                title.Size = new Size(125, 25);
                title.TextAlign = ContentAlignment.TopCenter;
                CheckLabSize(title);
                trailPanel.Controls.Add(title);
                // Tag holds the column number for realignment after scrolling or resizing.
                title.Tag = pos;
                title.BringToFront();
                // Keeps the mouse picture box, which opens the save menu, on top of every title.
                mousePictureBox.BringToFront();

                while (flows.Count < pos + 1) flows.Add(null);
                // Column object for window mode. Its vertLine, flow and TitLab are read later by
                // the row and save methods.
                Elem to = new Elem(varName);
                to.inCycle = false;
                to.flow = tBox;
                to.TitLab = title;
                flows[pos] = to;

                while (map.Count < pos + 1) map.Add(0);
                // A server's column equals its position.
                map[pos] = pos;

                //vertical line
                PictureBox pictureBox4 = new PictureBox();
                // For pos 1, x = (1 - 0.52) * 125 = 60, so the 6-pixel line covers 60 to 66 around
                // the centre at 62.5. Its height grows by 25 for each new row.
                pictureBox4.Location = new Point((int)((map[pos] - 0.52) * inch), (int)((basePos + 0.03) * inch));
                pictureBox4.Size = new Size(6, 31);
                pictureBox4.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox4);
                // Starts the height label again at 125 pixels for each column added.
                heightLab.Size = new Size(10, 125);
                to.vertLine = pictureBox4;

                //first state
                Label state = new Label();
                state.Text = iniState;
                state.Font = new Font("Arial", 8);
                state.BackColor = Color.Pink;
                state.TextAlign = ContentAlignment.MiddleCenter;
                // For pos 1, x = (1 - 0.9) * 125 = 12.5, and the 100-pixel width centres the label
                // on 62.5.
                state.Location = new Point((int)((map[pos] - 0.9) * inch), (int)(basePos + 12.5));
                state.Size = new Size(100, 18);
                CheckLabSize(state);
                inPanel.Controls.Add(state);
                state.BringToFront();

                // Row cursor after the header. The first row label then sits at 43.75 + 8.75 =
                // 52.5.
                position = basePos + 43.75;
            }
            else
            {
                // PDF mode draws a stub line, the name above it, a pink box and the initial state
                // text.
                Contents.SaveGraphicsState();

                Contents.SetColorStroking(Color.DarkGray);
                // The stub runs at x = pos - 0.5 from basePos + 0.67 down to basePos + 0.33.
                LineD lin = new LineD(
                    pos - 0.5, basePos + 0.67,
                    pos - 0.5, basePos  + 0.33);
                Contents.DrawLine(lin, 0.05);
                Contents.SetColorStroking(Color.Black);

                Contents.DrawText(ArialNormal, 12, pos - 0.5, basePos + 0.75, TextJustify.Center, varName);

                // output state
                Contents.SetColorNonStroking(Color.Pink);
                // The box spans pos - 0.9 to pos - 0.1 and 0.4 to 0.6 inch above basePos.
                Contents.DrawRectangle(pos - 0.9, basePos + 0.4, 0.8, 0.2, PaintOp.Fill);

                // The text is laid out and drawn from pos - 1 with centre justification, starting
                // at ypos as its top.
                TextBox output = new TextBox(1, 0, 0.5);
                output.AddText(ArialNormal, 10, iniState);
                double ypos = basePos + 0.6;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(pos - 1, ref ypos, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, output, null);

                Contents.RestoreGraphicsState();

                // Rows start at the bottom of the stub line.
                position = basePos + 0.33;

                while (flows.Count < pos + 1) flows.Add(null);
                // The PDF column object holds only the name and cycle flag. CheckLF reads the name
                // to repeat titles on new pages.
                ElemPDF to = new ElemPDF(varName);
                flows[pos] = to;

                while (map.Count < pos + 1) map.Add(0);
                // A server's column equals its position, as in window mode.
                map[pos] = pos;
            }
        }

        // add agent variable
        public void AddVarAg(int pos, string varName, string iniState)
        {
            // Pads agents with nulls so pos can be used as a direct index.
            while (agents.Count < pos + 1)
                agents.Add(null);
            agents[pos] = varName;

            if (!pdfTrail)
            {
                //trail box (for save)
                System.Windows.Forms.TextBox tBox = new System.Windows.Forms.TextBox();
                tBox.BackColor = Color.White;
                tBox.Multiline = true;
                tBox.Text = "";
                // Agent logs follow the server logs: column map.Count - 1 + pos, at 120 pixels
                // each.
                tBox.Location = new Point((map.Count - 1 + pos - 1) * 120, 0);
                tBox.Size = new Size(120, (tBox.Font.Height));
                tBox.WordWrap = false;
                tBox.ReadOnly = true;

                //title agent
                Label title = new Label();
                title.BackColor = Color.LightGreen;
                title.Font = new Font("Arial", 10);
                title.Text = varName;
                // Agent titles start at the left edge of column map.Count - 1 + pos.
                title.Location = new Point((int)((map.Count - 1 + pos - 1) * inch), 0);
                title.Size = new Size(125, 25);
                title.TextAlign = ContentAlignment.TopCenter;
                // Tag holds the agent's column. This is why servers must be added first: map.Count
                // is read at this moment.
                title.Tag = map.Count - 1 + pos;
                CheckLabSize(title);
                trailPanel.Controls.Add(title);

                while (flows.Count < map.Count + pos) flows.Add(null);
                // Window column object for the agent, with its log, title and vertical line.
                Elem to = new Elem(varName);
                to.inCycle = false;
                to.flow = tBox;
                to.TitLab = title;
                // The same column index as the title. With three servers, map.Count is 4 and agent
                // 1 lands in flows[4].
                flows[map.Count + pos - 1] = to;

                while (agMap.Count < pos + 1) agMap.Add(0);
                // Records that column so that row methods can place labels for this agent.
                agMap[pos] = map.Count + pos - 1;

                //vertical line
                PictureBox pictureBox4 = new PictureBox();
                // Same line geometry as the server columns, centred on the agent column.
                pictureBox4.Location = new Point((int)((agMap[pos] - 0.52) * inch), (int)((basePos + 0.03) * inch));
                pictureBox4.Size = new Size(6, 31);
                pictureBox4.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox4);
                to.vertLine = pictureBox4;
                heightLab.Size = new Size(10, 125);

                // Resets the row cursor to the header height used by servers.
                position = basePos + 43.75;
            }
            else
            {
                while (flows.Count < map.Count + pos) flows.Add(null);
                // PDF mode uses the same column mapping as window mode.
                ElemPDF to = new ElemPDF(varName);
                flows[map.Count + pos - 1] = to;

                while (agMap.Count < pos + 1) agMap.Add(0);
                // agMap must be set before the drawing below, which reads it.
                agMap[pos] = map.Count + pos - 1;

                Contents.SaveGraphicsState();

                Contents.SetColorStroking(Color.DarkGray);
                // Stub line at the agent column centre agMap[pos] - 0.5.
                LineD lin = new LineD(
                    agMap[pos] - 0.5, basePos + 0.67,
                    agMap[pos] - 0.5, basePos + 0.33);
                Contents.DrawLine(lin, 0.05);
                Contents.SetColorStroking(Color.Black);

                Contents.DrawText(ArialNormal, 12, agMap[pos] - 0.5, basePos + 0.75, TextJustify.Center, varName);

                // output state
                Contents.SetColorNonStroking(Color.LightGreen);
                // The light green box is left without text; unlike servers, no initial state is
                // written here.
                Contents.DrawRectangle(agMap[pos] - 0.9, basePos + 0.4, 0.8, 0.2, PaintOp.Fill);

                Contents.RestoreGraphicsState();

                // Rows start at the bottom of the stub line.
                position = basePos + 0.33;
            }
        }

        // line feed (new page if necesary)
        private void CheckLF(double minus)
        {
            // Turns the page when the next step of minus inches would go below the origin. On a
            // portrait page rows start at 8.33 and take 0.33 each, so 25 rows fit and the 26th
            // opens a new page.
            if (position - minus < 0)
            {
                // The new page keeps the paper and orientation of the document.
                Page = new PdfPage(Document, PaperType.A4, landscape);
                Contents = new PdfContents(Page);
                // Same 1.1-inch origin shift as on the first page.
                Contents.Translate(1.1, 1.1);

                // one vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                // Repeats each column's stub line and name at the top of the new page. The cast to
                // ElemPDF holds because CheckLF is called only from PDF branches.
                for (int i = 1; i < flows.Count; i++)
                {
                    LineD lin = new LineD(
                        i - 0.5, basePos + 1.3,
                        i - 0.5, basePos + 1);
                    Contents.DrawLine(lin, 0.05);
                    // The name is placed 0.75 inch above basePos, as on the first page.
                    Contents.DrawText(ArialNormal, 12, i - 0.5, basePos + 0.75, TextJustify.Center, ((ElemPDF)flows[i]).name);
                }
                Contents.SetColorStroking(Color.Black);

                // Rows on later pages start at basePos + 0.67, which is 8.67 on a portrait page.
                position = basePos + 0.67;
            }
        }

        // line feed
        private void DoLF(double minus)
        {
            // Moves the PDF cursor down by one step at the end of a row.
            position -= minus;
        }

        // unline feed
        private void MoveBack(double plus)
        {
            // Moves the PDF cursor back up so that an item with seq false is drawn on the row just
            // finished.
            position += plus;
        }

        // server output
        public void AddState(bool seq, int pos, string state, double timeShift)
        {
            // Window mode: seq false first steps back 25 pixels, so the label joins the previous
            // row; the closing += 25 then restores the cursor.
            if(!pdfTrail)
            {
                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //branch 1
                Label stateLabel = new Label();
                stateLabel.Text = state;
                stateLabel.Font = new Font("Arial", 8);
                // The colour follows the text: "DEADLOCK !" and "NO TERM !" are red, "TERM" is
                // green, and any other state is light blue.
                if (state == "DEADLOCK !" || state == "NO TERM !") stateLabel.BackColor = Color.Red;
                    else if (state == "TERM") stateLabel.BackColor = Color.Green;
                    else stateLabel.BackColor = Color.LightBlue;
                stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                // The label is placed at the column's left label edge and 8.75 pixels below the
                // cursor; on the first row that is 52.5.
                stateLabel.Location = new Point((int)((map[pos] - 0.9) * inch), (int)(position + 8.75));
                stateLabel.Size = new Size(100, 18);
                CheckLabSize(stateLabel);
                inPanel.Controls.Add(stateLabel);
                stateLabel.BringToFront();

                // display time shift
                if (timed && timeShift > 0)
                {
                    // A positive time shift appears as "+shift" in the clock column on the same
                    // row.
                    stateLabel = new Label();
                    stateLabel.Text = "+" + timeShift.ToString();
                    stateLabel.Font = new Font("Arial", 8);
                    stateLabel.BackColor = Color.LightGreen;
                    stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                    // x = (timePos - 0.9) * 125 puts the label under the clock title.
                    stateLabel.Location = new Point((int)((timePos - 0.9) * inch), (int)(position + 8.75));
                    stateLabel.Size = new Size(100, 18);
                    CheckLabSize(stateLabel);
                    inPanel.Controls.Add(stateLabel);
                    stateLabel.BringToFront();

                    // The shift is added to the running time printed by later send rows.
                    currTime += timeShift;
                }

                //lenghten vertical lines
                if (seq)
                {
                    // Vertical lines grow only for rows that open a new row, because a shared row
                    // is already covered.
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                // The height label grows with every call, including shared rows.
                heightLab.Height += 25;
                // Net effect: seq true advances one row, seq false leaves the cursor where it was.
                position += 25;
            }
            else
            {
                //if cycle supports
                if (wasCycle) ((ElemPDF)flows[map[pos]]).inCycle = true;

                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                // PDF mode: after a cycle the column is marked inCycle. seq true checks page room,
                // while seq false moves back up 0.33 to draw into the previous row.
                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                // Vertical segments for every column are drawn only when a new row starts.
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // output state rectangle
                if (state == "DEADLOCK !" || state == "NO TERM !") Contents.SetColorNonStroking(Color.Red);
                    else if (state == "TERM") Contents.SetColorNonStroking(Color.Green);
                    else Contents.SetColorNonStroking(Color.LightBlue);
                // The box fills position - 0.26 to position - 0.06 inside the 0.33-inch row.
                Contents.DrawRectangle(map[pos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // output state
                TextBox labelLeft = new TextBox(1, 0, 0.5);
                labelLeft.AddText(ArialNormal, 10, state);
                // The text top is set to the top of the box.
                double posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                // The text is placed from the column's left edge map[pos] - 1 and centred.
                Contents.DrawText(map[pos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                // display time shift   
                if (timed && timeShift > 0)
                {
                    Contents.SetColorNonStroking(Color.LightGreen);
                    Contents.DrawRectangle(timePos - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);
                    TextBox timeOut = new TextBox(1, 0, 0.5);
                    timeOut.AddText(ArialNormal, 10, "+" + timeShift.ToString());
                    posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Black);
                    Contents.DrawText(timePos - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, timeOut, null);

                    // Same running-time update as in window mode.
                    currTime += timeShift;
                }

                Contents.RestoreGraphicsState();

                // Ends the row by moving the cursor down 0.33.
                DoLF(0.33);
            }
        }

        // period box
        public void AddPeriod(bool seq, int pos, double period)
        {
            // Same row handling as AddState, with the number shown in a light green box.
            if (!pdfTrail)
            {
                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //branch 1
                Label stateLabel = new Label();
                // ToString uses the current culture, so the decimal separator follows system
                // settings.
                stateLabel.Text = period.ToString();
                stateLabel.Font = new Font("Arial", 8);
                stateLabel.BackColor = Color.LightGreen;
                stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                stateLabel.Location = new Point((int)((map[pos] - 0.9) * inch), (int)(position + 8.75));
                stateLabel.Size = new Size(100, 18);
                CheckLabSize(stateLabel);
                inPanel.Controls.Add(stateLabel);
                stateLabel.BringToFront();

                //lenghten vertical lines
                if (seq)
                {
                    // Vertical lines grow only when a new row starts.
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                heightLab.Height += 25;
                // seq false leaves the cursor where it was.
                position += 25;
            }
            else
            {
                //if cycle supports
                if (wasCycle) ((ElemPDF)flows[map[pos]]).inCycle = true;

                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // output state rectangle
                Contents.SetColorNonStroking(Color.LightGreen);
                // The box has the same geometry as a state box.
                Contents.DrawRectangle(map[pos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // ouput state
                TextBox labelLeft = new TextBox(1, 0, 0.5);
                labelLeft.AddText(ArialNormal, 10, period.ToString());
                double posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(map[pos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                Contents.RestoreGraphicsState();

                DoLF(0.33);
            }
        }

        // Agent deadlock
        public void AddDeadlockAg(bool seq, int agNr, string literal)
        {
            // Ending label in the agent column agMap[agNr]. Rows work as in AddState.
            if(!pdfTrail)
            {
                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //branch 1
                Label stateLabel = new Label();
                stateLabel.Text = literal;
                stateLabel.Font = new Font("Arial", 8);
                // "DEADLOCK !" and "NO TERM !" are red; any other text is green.
                if (literal == "DEADLOCK !" || literal == "NO TERM !")
                    stateLabel.BackColor = Color.Red;
                else
                {
                    // A non-failing ending also retitles the window "Witness".
                    Text = "Witness";
                    stateLabel.BackColor = Color.Green;
                }
                stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                // Placed at the agent's column, not a server column.
                stateLabel.Location = new Point((int)((agMap[agNr] - 0.9) * inch), (int)(position + 8.75));
                stateLabel.Size = new Size(100, 18);
                CheckLabSize(stateLabel);
                inPanel.Controls.Add(stateLabel);
                stateLabel.BringToFront();

                //lenghten vertical lines
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // output state rectangle
                if (literal == "DEADLOCK !" || literal == "NO TERM !") Contents.SetColorNonStroking(Color.Red);
                    else Contents.SetColorNonStroking(Color.Green);
                // PDF mode uses the same colour rule, and this method marks no column inCycle.
                Contents.DrawRectangle(agMap[agNr] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // ouput state
                TextBox labelLeft = new TextBox(1, 0, 0.5);
                labelLeft.AddText(ArialNormal, 10, literal);
                double posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(agMap[agNr] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                Contents.RestoreGraphicsState();

                DoLF(0.33);
            }
        }

        // server interaction
        public void AddSend(bool seq, int pos, int toPos, string ag, string service, double currTime)
        {
            // One server-interaction row. toPos 0 means no target, and toPos equal to pos is a
            // send to itself.
            if(!pdfTrail)
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((Elem)flows[map[pos]]).inCycle = true;
                    // Both sender and target are marked inCycle after a cycle; a target of 0 is
                    // skipped.
                    if (toPos > 0)
                        ((Elem)flows[map[toPos]]).inCycle = true;
                }
                //end

                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //branch 3
                Label sendLabel;
                // A send to another column draws a 2-pixel black line between the columns and
                // shows the service in yellow at the target. The sender's label then shows only
                // the agent name.
                if (toPos > 0 && pos != toPos)
                {
                    PictureBox pictureBox3 = new PictureBox();
                    // The line starts from whichever of the two columns lies further left.
                    if (map[pos] < map[toPos])
                    {
                        // The line starts at x = (left column - 0.1) * 125, the right edge of that
                        // column's label.
                        pictureBox3.Location = new Point((int)((map[pos] - 0.1) * inch), (int)(position + 17.5));
                        // For columns 1 and 3, x = 112 and width = (3 - 1 - 0.8) * 125 = 150, so
                        // the line ends at 262, the left edge of column 3's label.
                        pictureBox3.Size = new Size((int)((map[toPos] - map[pos] - 0.8) * inch), 2);
                        // Tag 2 tells addGraphics to put the arrowhead at the right end, since the
                        // target lies to the right.
                        pictureBox3.Tag = 2;
                    }
                    else
                    {
                        pictureBox3.Location = new Point((int)((map[toPos] - 0.1) * inch), (int)(position + 17.5));
                        pictureBox3.Size = new Size((int)((map[pos] - map[toPos] - 0.8) * inch), 2);
                        // Tag 3 puts the arrowhead at the left end for leftward sends.
                        pictureBox3.Tag = 3;
                    }
                    pictureBox3.BackColor = Color.Black;
                    inPanel.Controls.Add(pictureBox3);

                    sendLabel = new Label();
                    sendLabel.Text = service;
                    sendLabel.Font = new Font("Arial", 8);
                    sendLabel.BackColor = Color.Yellow;
                    sendLabel.TextAlign = ContentAlignment.MiddleCenter;
                    // The service label sits at the target column.
                    sendLabel.Location = new Point((int)((map[toPos] - 0.9) * inch), (int)(position + 8.75));
                    sendLabel.Size = new Size(100, 18);
                    CheckLabSize(sendLabel);
                    inPanel.Controls.Add(sendLabel);
                    sendLabel.BringToFront();
                }

                // loop ("->" label)
                else if(!wasEnd)
                {
                    // A send to itself or with no target, before the end section, gets a
                    // transparent 62x18 marker. addGraphics draws a loop sign next to it.
                    PictureBox pictureBox2 = new PictureBox();
                    pictureBox2.BackColor = Color.Transparent;      
                    pictureBox2.Location = new Point((int)((map[pos] - 0.9) * inch), (int)(position + 8.75));
                    pictureBox2.Size = new Size(62, 18);
                    // Tag 1 identifies the loop marker for addGraphics.
                    pictureBox2.Tag = 1;
                    inPanel.Controls.Add(pictureBox2);
                    pictureBox2.SendToBack();
                }

                //branch 2
                sendLabel = new Label();
                // Label text at the sender: the agent name for sends to another column, "ag !?
                // service" before the end section, and "ag ! service" after it.
                if (toPos > 0 && pos != toPos) sendLabel.Text = ag;
                else if(!wasEnd) sendLabel.Text = ag + " !? " + service;
                else sendLabel.Text = ag + " ! " + service;
                sendLabel.Font = new Font("Arial", 8);
                sendLabel.BackColor = Color.LightYellow;
                sendLabel.TextAlign = ContentAlignment.MiddleCenter;
                sendLabel.Location = new Point((int)((map[pos] - 0.9) * inch), (int)(position + 8.75));
                sendLabel.Size = new Size(100, 18);
                CheckLabSize(sendLabel);
                inPanel.Controls.Add(sendLabel);
                sendLabel.BringToFront();

                // The running time comes from the currTime parameter, which hides the field.
                // Callers pass -1 for pending messages to suppress it.
                if(timed && currTime > 0)
                {
                    sendLabel = new Label();
                    // Prints the running time, not the step's shift.
                    sendLabel.Text = currTime.ToString();
                    sendLabel.Font = new Font("Arial", 8);
                    sendLabel.BackColor = Color.Green;
                    sendLabel.TextAlign = ContentAlignment.MiddleCenter;
                    // The time label goes in the clock column on the same row.
                    sendLabel.Location = new Point((int)((timePos - 0.9) * inch), (int)(position + 8.75));
                    sendLabel.Size = new Size(100, 18);
                    CheckLabSize(sendLabel);
                    inPanel.Controls.Add(sendLabel);
                    sendLabel.BringToFront();
                }

                //lenghten vertical lines
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((ElemPDF)flows[map[pos]]).inCycle = true;
                    if (toPos > 0)
                        ((ElemPDF)flows[map[toPos]]).inCycle = true;
                }
                //end

                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                if(seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // comunication line
                if (toPos > 0)
                {
                    LineD lin = new LineD(
                    pos - 0.5, position - 0.16,
                    toPos - 0.5, position - 0.16);
                    Contents.DrawLine(lin, 0.02);
                    // The arrowhead is a triangle at map[toPos] - 0.95, just left of the target
                    // box, pointing right. For leftward sends it sits at map[toPos] - 0.05,
                    // rotated by 3.14 radians.
                    if (map[toPos] > map[pos]) Contents.DrawRegularPolygon(map[toPos] - 0.95, position - 0.16, 0.05, 0, 3, PaintOp.Fill);
                        else Contents.DrawRegularPolygon(map[toPos] - 0.05, position - 0.16, 0.05, 3.14, 3, PaintOp.Fill);
                }
                else if(!wasEnd)
                {
                    // A send to itself before the end section draws an oval over the sender column
                    // with a small arrowhead.
                    Contents.DrawOval(map[pos] - 0.5, position - 0.25, 0.6, 0.25, PaintOp.Stroke);
                    Contents.DrawRegularPolygon(map[pos] - 0.05, position - 0.23, 0.05, 3.14, 3, PaintOp.Fill);
                }

                // input service rectangle
                Contents.SetColorNonStroking(Color.LightYellow);
                // Light yellow box at the sender; the target gets a yellow box below.
                Contents.DrawRectangle(map[pos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // if needed output service rectangle
                if (toPos > 0)
                {
                    Contents.SetColorNonStroking(Color.Yellow);
                    Contents.DrawRectangle(map[toPos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);
                }

                // output input service
                if (toPos > 0)
                {
                    // For sends to another column, the agent name goes at the sender and the
                    // service at the target.
                    TextBox labelLeft = new TextBox(1, 0, 0.5);
                    labelLeft.AddText(ArialNormal, 10, ag);
                    double posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Black);
                    Contents.DrawText(map[pos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                    labelLeft = new TextBox(1, 0, 0.5);
                    labelLeft.AddText(ArialNormal, 10, service);
                    posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Black);
                    Contents.DrawText(map[toPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, labelLeft, null);
                }
                else
                {
                    TextBox labelLeft = new TextBox(1, 0, 0.5);
                    // Without a target, the sender box shows "ag !? service" before the end
                    // section and "ag ! service" after it.
                    if(!wasEnd) labelLeft.AddText(ArialNormal, 10, ag + " !? " + service);
                    else labelLeft.AddText(ArialNormal, 10, ag + " ! " + service);
                    double posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Black);
                    Contents.DrawText(map[pos] - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, labelLeft, null);
                }

                //time
                if(timed && currTime > 0)
                {
                    TextBox labelLeft = new TextBox(1, 0, 0.5);
                    labelLeft.AddText(ArialNormal, 10, currTime.ToString());
                    double posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Green);
                    Contents.DrawText(timePos - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, labelLeft, null);
                }

                Contents.RestoreGraphicsState();

                DoLF(0.33);
            }
        }

        // agent interaction
        public void AddSendAg(bool seq, int agPos, int toServPos, string service)
        {
            // An agent sending a service to a server: the agent column is agMap[agPos] and the
            // server column is map[toServPos].
            if(!pdfTrail)
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((Elem)flows[agMap[agPos]]).inCycle = true;
                    ((Elem)flows[map[toServPos]]).inCycle = true;
                }
                //end

                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //branch 3
                Label sendLabel;
                // Same line and arrow scheme as AddSend, with Tags 2 and 3 chosen by which column
                // lies to the left.
                if (toServPos > 0)
                {
                    PictureBox pictureBox3 = new PictureBox();
                    // Compares column indexes, so agent columns, which follow all servers, usually
                    // send leftward with Tag 3.
                    if (agMap[agPos] < map[toServPos])
                    {
                        pictureBox3.Location = new Point((int)((agMap[agPos] - 0.1) * inch), (int)(position + 17.5));
                        pictureBox3.Size = new Size((int)((map[toServPos] - agMap[agPos] - 0.8) * inch), 2);
                        pictureBox3.Tag = 2;
                    }
                    else
                    {
                        pictureBox3.Location = new Point((int)((map[toServPos] - 0.1) * inch), (int)(position + 17.5));
                        pictureBox3.Size = new Size((int)((agMap[agPos] - map[toServPos] - 0.8) * inch), 2);
                        pictureBox3.Tag = 3;
                    }
                    pictureBox3.BackColor = Color.Black;
                    inPanel.Controls.Add(pictureBox3);

                    sendLabel = new Label();
                    sendLabel.Text = service;
                    sendLabel.Font = new Font("Arial", 8);
                    sendLabel.BackColor = Color.Yellow;
                    sendLabel.TextAlign = ContentAlignment.MiddleCenter;
                    // The service appears in yellow at the server column.
                    sendLabel.Location = new Point((int)((map[toServPos] - 0.9) * inch), (int)(position + 8.75));
                    sendLabel.Size = new Size(100, 18);
                    CheckLabSize(sendLabel);
                    inPanel.Controls.Add(sendLabel);
                    sendLabel.BringToFront();
                }

                //branch 2
                sendLabel = new Label();
                // The agent column shows the name of the target server, read from its column
                // object.
                sendLabel.Text = ((Elem)flows[map[toServPos]]).name;
                sendLabel.Font = new Font("Arial", 8);
                sendLabel.BackColor = Color.LightYellow;
                sendLabel.TextAlign = ContentAlignment.MiddleCenter;
                sendLabel.Location = new Point((int)((agMap[agPos] - 0.9) * inch), (int)(position + 8.75));
                sendLabel.Size = new Size(100, 18);
                CheckLabSize(sendLabel);
                inPanel.Controls.Add(sendLabel);
                sendLabel.BringToFront();

                // Unlike AddSend, the running time is the currTime field.
                if(timed && currTime > 0)
                {
                    sendLabel = new Label();
                    sendLabel.Text = currTime.ToString();
                    sendLabel.Font = new Font("Arial", 8);
                    sendLabel.BackColor = Color.Green;
                    sendLabel.TextAlign = ContentAlignment.MiddleCenter;
                    sendLabel.Location = new Point((int)((timePos - 0.9) * inch), (int)(position + 8.75));
                    sendLabel.Size = new Size(100, 18);
                    CheckLabSize(sendLabel);
                    inPanel.Controls.Add(sendLabel);
                    sendLabel.BringToFront();
                }

                //lenghten vertical lines
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((ElemPDF)flows[agMap[agPos]]).inCycle = true;
                    ((ElemPDF)flows[map[toServPos]]).inCycle = true;
                }
                //end

                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // comunication line
                if (toServPos > 0)
                {
                    LineD lin = new LineD(
                    agMap[agPos] - 0.5, position - 0.16,
                    map[toServPos] - 0.5, position - 0.16);
                    Contents.DrawLine(lin, 0.02);
                    // The arrowhead points right when the server column lies right of the agent,
                    // and left otherwise.
                    if (map[toServPos] > agMap[agPos]) Contents.DrawRegularPolygon(map[toServPos] - 0.95, position - 0.16, 0.05, 0, 3, PaintOp.Fill);
                    else Contents.DrawRegularPolygon(map[toServPos] - 0.05, position - 0.16, 0.05, 3.14, 3, PaintOp.Fill);
                }

                // input service rectangle
                Contents.SetColorNonStroking(Color.LightYellow);
                Contents.DrawRectangle(agMap[agPos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // if needed output service rectangle
                if (toServPos > 0)
                {
                    Contents.SetColorNonStroking(Color.Yellow);
                    Contents.DrawRectangle(map[toServPos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);
                }

                // output input service
                if (toServPos > 0)
                {
                    TextBox labelLeft = new TextBox(1, 0, 0.5);
                    // In PDF mode the agent side shows the server name and the server side shows
                    // the service.
                    labelLeft.AddText(ArialNormal, 10, ((ElemPDF)flows[map[toServPos]]).name);
                    double posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Black);
                    Contents.DrawText(agMap[agPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                    labelLeft = new TextBox(1, 0, 0.5);
                    labelLeft.AddText(ArialNormal, 10, service);
                    posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Black);
                    Contents.DrawText(map[toServPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, labelLeft, null);
                }
                else
                {
                    TextBox labelLeft = new TextBox(1, 0, 0.5);
                    // With no target, the agent box shows "server !? service".
                    labelLeft.AddText(ArialNormal, 10, ((ElemPDF)flows[map[toServPos]]).name + " !? " + service);
                    double posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Black);
                    Contents.DrawText(agMap[agPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, labelLeft, null);
                }

                if(timed && currTime > 0)
                {
                    TextBox labelLeft = new TextBox(1, 0, 0.5);
                    labelLeft.AddText(ArialNormal, 10, currTime.ToString());
                    double posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.Green);
                    Contents.DrawText(timePos - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, labelLeft, null);
                }

                Contents.RestoreGraphicsState();

                DoLF(0.33);
            }
        }

        // agent output
        public void AddStateAg(bool seq, int agPos, string agName, int toServPos, string state, double timeShift)
        {
            // A server's state change caused by an agent. The server column shows "? agent =>
            // state" and the agent column shows the server's name.
            if (!pdfTrail)
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((Elem)flows[agMap[agPos]]).inCycle = true;
                    ((Elem)flows[map[toServPos]]).inCycle = true;
                }

                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //branch 1
                Label stateLabel = new Label();
                // Light blue label at the server column, for example "? a1 => busy".
                stateLabel.Text = "? " + agName + " => " + state;
                stateLabel.Font = new Font("Arial", 8);
                stateLabel.BackColor = Color.LightBlue;
                stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                stateLabel.Location = new Point((int)((map[toServPos] - 0.9) * inch), (int)(position + 8.75));
                stateLabel.Size = new Size(100, 18);
                CheckLabSize(stateLabel);
                inPanel.Controls.Add(stateLabel);
                stateLabel.BringToFront();

                //branch 2
                stateLabel = new Label();
                // The deep sky blue label at the agent column repeats the server's name from its
                // column object.
                stateLabel.Text = ((Elem)flows[map[toServPos]]).name;
                stateLabel.Font = new Font("Arial", 8);
                stateLabel.BackColor = Color.DeepSkyBlue;
                stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                stateLabel.Location = new Point((int)((agMap[agPos] - 0.9) * inch), (int)(position + 8.75));
                stateLabel.Size = new Size(100, 18);
                CheckLabSize(stateLabel);
                inPanel.Controls.Add(stateLabel);
                stateLabel.BringToFront();

                // display time shift
                if (timed && timeShift > 0)
                {
                    stateLabel = new Label();
                    stateLabel.Text = "+" + timeShift.ToString();
                    stateLabel.Font = new Font("Arial", 8);
                    stateLabel.BackColor = Color.LightGreen;
                    stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                    stateLabel.Location = new Point((int)((timePos - 0.9) * inch), (int)(position + 8.75));
                    stateLabel.Size = new Size(100, 18);
                    CheckLabSize(stateLabel);
                    inPanel.Controls.Add(stateLabel);
                    stateLabel.BringToFront();

                    currTime += timeShift;
                }

                //lenghten vertical lines
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((ElemPDF)flows[agMap[agPos]]).inCycle = true;
                    ((ElemPDF)flows[map[toServPos]]).inCycle = true;
                }

                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                if(seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // agent rectangle
                Contents.SetColorNonStroking(Color.DeepSkyBlue);
                // PDF mode uses the same colours: deep sky blue at the agent, light blue at the
                // server.
                Contents.DrawRectangle(agMap[agPos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // server rectangle
                Contents.SetColorNonStroking(Color.LightBlue);
                Contents.DrawRectangle(map[toServPos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // output input service
                TextBox labelLeft = new TextBox(1, 0, 0.5);
                // The same text as in window mode, at the server column.
                labelLeft.AddText(ArialNormal, 10, "? " + agName + " => " + state);
                double posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(map[toServPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                //output agent
                labelLeft = new TextBox(1, 0, 0.5);
                labelLeft.AddText(ArialNormal, 10, ((ElemPDF)flows[map[toServPos]]).name);
                posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(agMap[agPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                // display time shift   
                if (timed && timeShift > 0)
                {
                    TextBox timeOut = new TextBox(1, 0, 0.5);
                    timeOut.AddText(ArialNormal, 10, "+" + timeShift.ToString());
                    posY = position - 0.06;
                    Contents.SetColorNonStroking(Color.LightGreen);
                    Contents.DrawText(timePos - 1, ref posY, 0, 0, 0.015, 0.05,
                        TextBoxJustify.Center, timeOut, null);

                    currTime += timeShift;
                }

                Contents.RestoreGraphicsState();

                DoLF(0.33);
            }
        }

        // agent or deadlock service
        public void AddPendServiceAg(bool seq, int agPos, int servPos, string servName, string service)
        {
            // A pending message or a stop: "agent -> service" in yellow at the server column, and
            // the server's name in light yellow at the agent column.
            if (!pdfTrail)
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((Elem)flows[agMap[agPos]]).inCycle = true;
                    ((Elem)flows[map[servPos]]).inCycle = true;
                }

                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //branch 1
                Label stateLabel = new Label();
                // The agent name is read from the agent's column object, so AddVarAg must have run
                // for agPos.
                stateLabel.Text = ((Elem)flows[agMap[agPos]]).name + " -> " + service;
                stateLabel.Font = new Font("Arial", 8);
                stateLabel.BackColor = Color.Yellow;
                stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                stateLabel.Location = new Point((int)((map[servPos] - 0.9) * inch), (int)(position + 8.75));
                stateLabel.Size = new Size(100, 18);
                CheckLabSize(stateLabel);
                inPanel.Controls.Add(stateLabel);
                stateLabel.BringToFront();

                //branch 2
                stateLabel = new Label();
                // The server name is read from the server's column object.
                stateLabel.Text = ((Elem)flows[map[servPos]]).name;
                stateLabel.Font = new Font("Arial", 8);
                stateLabel.BackColor = Color.LightYellow;
                stateLabel.TextAlign = ContentAlignment.MiddleCenter;
                stateLabel.Location = new Point((int)((agMap[agPos] - 0.9) * inch), (int)(position + 8.75));
                stateLabel.Size = new Size(100, 18);
                CheckLabSize(stateLabel);
                inPanel.Controls.Add(stateLabel);
                stateLabel.BringToFront();

                //lenghten vertical lines
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                //set cycle elems
                if (wasCycle)
                {
                    ((ElemPDF)flows[agMap[agPos]]).inCycle = true;
                    ((ElemPDF)flows[map[servPos]]).inCycle = true;
                }

                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                if(seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // agent rectangle
                Contents.SetColorNonStroking(Color.LightYellow);
                Contents.DrawRectangle(agMap[agPos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // server rectangle
                Contents.SetColorNonStroking(Color.Yellow);
                Contents.DrawRectangle(map[servPos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // output input server
                TextBox labelLeft = new TextBox(1, 0, 0.5);
                // PDF mode writes the same text pair as the window.
                labelLeft.AddText(ArialNormal, 10, ((ElemPDF)flows[agMap[agPos]]).name + " -> " + service);
                double posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(map[servPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                //output agent
                labelLeft = new TextBox(1, 0, 0.5);
                labelLeft.AddText(ArialNormal, 10, ((ElemPDF)flows[map[servPos]]).name);
                posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(agMap[agPos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                Contents.RestoreGraphicsState();

                DoLF(0.33);
            }
        }

        // initial choice of agent interaction
        public void AddIniSend(bool seq, int pos, string ag, string service)
        {
            // Used by the server trail for each agent's start: "agent -> service" in yellow at the
            // start server's column, with no arrow.
            if (!pdfTrail)
            {
                // new line (and one more vertical position)
                if (!seq)
                    position -= 25;

                //output
                Label initLabel = new Label();
                // For example "a1 -> req".
                initLabel.Text = ag + " -> " + service;
                initLabel.Font = new Font("Arial", 8);
                initLabel.BackColor = Color.Yellow;
                initLabel.TextAlign = ContentAlignment.MiddleCenter;
                initLabel.Location = new Point((int)((map[pos] - 0.9) * inch), (int)(position + 8.75));
                initLabel.Size = new Size(100, 18);
                CheckLabSize(initLabel);
                inPanel.Controls.Add(initLabel);
                initLabel.BringToFront();

                //lenghten vertical lines
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                        ((Elem)flows[i]).vertLine.Height += 25;
                }
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                // new line (and one more vertical position)
                if (seq) CheckLF(0.33);
                else MoveBack(0.33);

                Contents.SaveGraphicsState();

                // vertical lines
                Contents.SetColorStroking(Color.DarkGray);
                if (seq)
                {
                    for (int i = 1; i < flows.Count; i++)
                    {
                        LineD lin = new LineD(
                        i - 0.5, position,
                        i - 0.5, position - 0.33);
                        Contents.DrawLine(lin, 0.05);
                    }
                }
                Contents.SetColorStroking(Color.Black);

                // input service rectangle
                Contents.SetColorNonStroking(Color.Yellow);
                Contents.DrawRectangle(map[pos] - 0.9, position - 0.26, 0.8, 0.2, PaintOp.Fill);

                // output input service
                TextBox labelLeft = new TextBox(1, 0, 0.5);
                labelLeft.AddText(ArialNormal, 10, ag + " -> " + service);
                double posY = position - 0.06;
                Contents.SetColorNonStroking(Color.Black);
                Contents.DrawText(map[pos] - 1, ref posY, 0, 0, 0.015, 0.05,
                    TextBoxJustify.Center, labelLeft, null);

                Contents.RestoreGraphicsState();

                DoLF(0.33);
            }
        }

        // add cycle
        public void AddCycle()
        {
            // Set first so that every row drawn afterwards marks its columns inCycle.
            wasCycle = true;

            if (!pdfTrail)
            {
                // Each column log gets a separator and "CYCLE". The box height is set to (lines +
                // 1) times the font height, so three lines at 13 pixels give 52.
                for (int i = 1; i < flows.Count; i++)
                {
                    ((Elem)flows[i]).flow.AppendText("\r\n===============================");
                    ((Elem)flows[i]).flow.AppendText("\r\nCYCLE");
                    ((Elem)flows[i]).flow.Size = new Size(120, ((Elem)flows[i]).flow.Font.Height *
                                                                (((Elem)flows[i]).flow.Lines.Length + 1));
                }

                // The band's lines sit 5 and 23.75 pixels below the cursor and span all columns.
                PictureBox pictureBox4 = new PictureBox();
                pictureBox4.Location = new Point(0, (int)(position + 5));
                // The width covers every column: four columns give 4 * 125 = 500 pixels. The clock
                // column is not counted.
                pictureBox4.Size = new Size((int)((flows.Count - 1) * inch), 2);
                pictureBox4.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox4);

                PictureBox pictureBox5 = new PictureBox();
                pictureBox5.Location = new Point(0, (int)(position + 23.75));
                pictureBox5.Size = new Size((int)((flows.Count - 1) * inch), 2);
                pictureBox5.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox5);

                // Bold "CYCLE" title inside the band.
                Label title = new Label();
                title.Text = "CYCLE";
                title.Font = new Font("Arial", 10, FontStyle.Bold);
                title.BackColor = Color.LightGray;
                title.TextAlign = ContentAlignment.MiddleCenter;
                title.Location = new Point(0, (int)(position + 7.5));
                title.Size = new Size((int)((flows.Count - 1) * inch), 16);
                inPanel.Controls.Add(title);
                title.BringToFront();

                //lenghten vertical lines
                for (int i = 1; i < flows.Count; i++)
                    ((Elem)flows[i]).vertLine.Height += 25;
                // The band takes a full row, so the vertical lines grow as for a new row.
                heightLab.Height += 25;
                position += 25; 
            }
            else
            {
                // In PDF mode the band takes one row that is checked for page room, with lines at
                // the row's top and bottom across each column.
                CheckLF(0.33);

                Contents.SaveGraphicsState();

                Contents.SetColorStroking(Color.DarkGray);
                for (int i = 1; i < flows.Count; i++)
                {
                    // Both lines run across each column from i - 1 to i.
                    LineD lin = new LineD(
                    i - 1, position,
                    i, position);
                    Contents.DrawLine(lin, 0.02);
                    lin = new LineD(
                    i - 1, position - 0.33,
                    i, position - 0.33);
                    Contents.DrawLine(lin, 0.02);
                }
                Contents.SetColorStroking(Color.Black);
                // The title is centred at (flows.Count - 1) / 2, the middle of the columns; four
                // columns put it at x = 2.
                Contents.DrawText(ArialBold, 12, (flows.Count - 1) / 2.0, position - 0.23, TextJustify.Center, "CYCLE");

                Contents.RestoreGraphicsState();

                DoLF(0.33); 
            }
        }

        // support to pending messages (server)
        public void UnderlineServer()
        {
            // Set before drawing so the pending-message rows that follow use the end-section text.
            wasEnd = true;

            if(!pdfTrail)
            {
                // Each column log gets a separator and "pending & current:".
                for (int i = 1; i < flows.Count; i++)
                {
                    ((Elem)flows[i]).flow.AppendText("\r\n===============================");
                    ((Elem)flows[i]).flow.AppendText("\r\npending & current:");
                    ((Elem)flows[i]).flow.Size = new Size(120, ((Elem)flows[i]).flow.Font.Height *
                                                                (((Elem)flows[i]).flow.Lines.Length + 1));
                }

                // Adds an extra row. Every vertical line grows, and each inCycle column gets a Tag
                // 4 marker that addGraphics draws as a curved cycle arrow.
                for (int i = 1; i < flows.Count; i++)
                {
                    ((Elem)flows[i]).vertLine.Height += 25;
                    // Only columns touched after the cycle band get the arrow.
                    if (((Elem)flows[i]).inCycle)
                    {
                        PictureBox pictureBox0 = new PictureBox();
                        // The marker sits on the column centre (i - 0.5) * 125, starting 5 pixels
                        // above the cursor.
                        pictureBox0.Location = new Point((int)((i - 0.5) * inch), (int)(position - 5));
                        pictureBox0.Size = new Size(1, 31);
                        pictureBox0.BackColor = Color.Transparent;
                        // Tag 4 identifies the cycle arrow marker for addGraphics.
                        pictureBox0.Tag = 4;
                        pictureBox0.SendToBack();
                        inPanel.Controls.Add(pictureBox0);
                    }
                }
                heightLab.Height += 25;
                position += 25;

                // After the extra row, a band titled "current states and pending messages" follows
                // in the next row.
                PictureBox pictureBox4 = new PictureBox();
                pictureBox4.Location = new Point(0, (int)(position + 5));
                pictureBox4.Size = new Size((int)((flows.Count - 1) * inch), 2);
                pictureBox4.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox4);

                PictureBox pictureBox5 = new PictureBox();
                pictureBox5.Location = new Point(0, (int)(position + 23.75));
                pictureBox5.Size = new Size((int)((flows.Count - 1) * inch), 2);
                pictureBox5.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox5);

                Label title = new Label();
                title.Text = "current states and pending messages";
                title.Font = new Font("Arial", 10);
                title.BackColor = Color.LightGray;
                title.TextAlign = ContentAlignment.MiddleCenter;
                title.Location = new Point(0, (int)(position + 7.5));
                title.Size = new Size((int)((flows.Count - 1) * inch), 16);
                inPanel.Controls.Add(title);
                title.BringToFront();

                //lenghten vertical lines
                for (int i = 1; i < flows.Count; i++)
                    ((Elem)flows[i]).vertLine.Height += 25;
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                // PDF mode reserves two rows, one for the cycle arrows and one for the band, and
                // checks page room for both.
                CheckLF(0.66);

                Contents.SaveGraphicsState();

                Contents.SetColorNonStroking(Color.DarkGray);
                Contents.SetColorStroking(Color.DarkGray);
                for (int i = 1; i < flows.Count; i++)
                {
                    // Vertical segments for the first of the two rows.
                    LineD lin = new LineD(
                    i - 0.5, position,
                    i - 0.5, position - 0.33);
                    Contents.DrawLine(lin, 0.05);
                    // The cycle arrow is a Bézier curve from the column line rightward and up,
                    // ending in a filled triangle rotated by 0.942 radians.
                    if (((ElemPDF)flows[i]).inCycle)
                    {
                        Contents.SetLineWidth(0.05);
                        Contents.SetPaintOp(PaintOp.CloseFillStroke);
                        // The curve starts 0.28 inch below the row top on the column line.
                        Contents.MoveTo(i - 0.5, position - 0.28);
                        Contents.DrawBezier(i - 0.35, position - 0.26,
                            i - 0.27, position - 0.20,
                            i - 0.2, position - 0.03);
                        Contents.SetPaintOp(PaintOp.Fill);
                        // The arrowhead sits where the curve ends, 0.3 inch right of the line.
                        Contents.DrawRegularPolygon(i - 0.2, position - 0.03, 0.07, 0.942, 3, PaintOp.Fill);
                    }
                }
                // The band lies between 0.33 and 0.66 below the cursor, across every column.
                for (int i = 1; i < flows.Count; i++)
                {
                    LineD lin = new LineD(
                    i - 1, position - 0.33,
                    i, position - 0.33);
                    Contents.DrawLine(lin, 0.02);
                    lin = new LineD(
                    i - 1, position - 0.66,
                    i, position - 0.66);
                    Contents.DrawLine(lin, 0.02);
                }
                Contents.SetColorNonStroking(Color.Black);
                Contents.SetColorStroking(Color.Black);
                // The title sits inside the band and is centred over the columns.
                Contents.DrawText(ArialNormal, 12, (flows.Count - 1) / 2.0, position - 0.56, TextJustify.Center, "current states & pending messages");

                Contents.RestoreGraphicsState();

                DoLF(0.66);
            }
        }

        // support to pending messages (agent)
        public void UnderlineAgent()
        {
            // Same layout as UnderlineServer, but the logs are split by column kind.
            wasEnd = true;

            if(!pdfTrail)
            {
                // Server columns, found through map, get "current:" in their logs.
                for (int i = 1; i < map.Count; i++)
                {
                    ((Elem)flows[map[i]]).flow.AppendText("\r\n===============================");
                    ((Elem)flows[map[i]]).flow.AppendText("\r\ncurrent:");
                    ((Elem)flows[map[i]]).flow.Size = new Size(120, ((Elem)flows[map[i]]).flow.Font.Height *
                                                                    (((Elem)flows[map[i]]).flow.Lines.Length + 1));
                }
                // Agent columns, found through agMap, get "pending:" in their logs.
                for (int i = 1; i < agMap.Count; i++)
                {
                    ((Elem)flows[agMap[i]]).flow.AppendText("\r\n===============================");
                    ((Elem)flows[agMap[i]]).flow.AppendText("\r\npending:");
                    ((Elem)flows[agMap[i]]).flow.Size = new Size(120, ((Elem)flows[agMap[i]]).flow.Font.Height *
                                                                    (((Elem)flows[agMap[i]]).flow.Lines.Length + 1));
                }

                // Extra row with cycle arrow markers for inCycle columns, as in UnderlineServer.
                for (int i = 1; i < flows.Count; i++)
                {
                    ((Elem)flows[i]).vertLine.Height += 25;
                    if (((Elem)flows[i]).inCycle)
                    {
                        PictureBox pictureBox0 = new PictureBox();
                        pictureBox0.Location = new Point((int)((i - 0.5) * inch), (int)(position - 5));
                        pictureBox0.Size = new Size(1, 31);
                        pictureBox0.BackColor = Color.Transparent;
                        pictureBox0.Tag = 4;
                        pictureBox0.SendToBack();
                        inPanel.Controls.Add(pictureBox0);
                    }
                }
                heightLab.Height += 25;
                position += 25;

                PictureBox pictureBox4 = new PictureBox();
                pictureBox4.Location = new Point(0, (int)(position + 5));
                pictureBox4.Size = new Size((int)((flows.Count - 1) * inch), 2);
                pictureBox4.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox4);

                PictureBox pictureBox5 = new PictureBox();
                pictureBox5.Location = new Point(0, (int)(position + 23.75));
                pictureBox5.Size = new Size((int)((flows.Count - 1) * inch), 2);
                pictureBox5.BackColor = Color.DarkGray;
                inPanel.Controls.Add(pictureBox5);

                Label title = new Label();
                title.Text = "current states and pending messages";
                title.Font = new Font("Arial", 10);
                title.BackColor = Color.LightGray;
                title.TextAlign = ContentAlignment.MiddleCenter;
                title.Location = new Point(0, (int)(position + 7.5));
                title.Size = new Size((int)((flows.Count - 1) * inch), 16);
                inPanel.Controls.Add(title);
                title.BringToFront();

                //lenghten vertical lines
                for (int i = 1; i < flows.Count; i++)
                    ((Elem)flows[i]).vertLine.Height += 25;
                heightLab.Height += 25;
                position += 25;
            }
            else
            {
                // PDF mode uses two rows as in UnderlineServer, with the band title in bold Arial
                // here.
                CheckLF(0.66);

                Contents.SaveGraphicsState();

                Contents.SetColorNonStroking(Color.DarkGray);
                Contents.SetColorStroking(Color.DarkGray);
                for (int i = 1; i < flows.Count; i++)
                {
                    LineD lin = new LineD(
                    i - 0.5, position,
                    i - 0.5, position - 0.33);
                    Contents.DrawLine(lin, 0.05);
                    if (((ElemPDF)flows[i]).inCycle)
                    {
                        Contents.SetLineWidth(0.05);
                        Contents.MoveTo(i - 0.5, position - 0.28);
                        Contents.DrawBezier(i - 0.35, position - 0.26,
                            i - 0.27, position - 0.20,
                            i - 0.2, position - 0.03);
                        Contents.DrawRegularPolygon(i - 0.2, position - 0.03, 0.07, 0.942, 3, PaintOp.Fill);
                    }
                }
                for (int i = 1; i < flows.Count; i++)
                {
                    LineD lin = new LineD(
                    i - 1, position - 0.33,
                    i, position - 0.33);
                    Contents.DrawLine(lin, 0.02);
                    lin = new LineD(
                    i - 1, position - 0.66,
                    i, position - 0.66);
                    Contents.DrawLine(lin, 0.02);
                }
                Contents.SetColorNonStroking(Color.Black);
                Contents.SetColorStroking(Color.Black);
                Contents.DrawText(ArialBold, 12, (flows.Count - 1) / 2.0, position - 0.56, TextJustify.Center, "current states & pending messages");

                Contents.RestoreGraphicsState();

                DoLF(0.66);
            }
        }

        // finish Trail drawing procedute
        public DialogResult Finish(string model, string proc, string feature)    // finish procedute
        {
            // Variant that rebuilds fname from the three parts before showing the window or
            // writing the PDF.
            DialogResult res;

            // The parts are joined by commas, as in the constructor.
            fname = model;
            if (proc != "") fname = fname + "," + proc;
            if (feature != "") fname = fname + "," + feature;

            // Window mode blocks in ShowDialog until the form closes.
            if (!pdfTrail)
            {
                // ShowDialog returns Yes when the "create PDF" menu item closed the form; the View
                // methods then run a PDF pass.
                res = ShowDialog();
                return res;
            }
            else
            {
                // CreateFile writes the PDF. Starting the file path opens it with the program
                // the system associates with .pdf; where there is none, the file stays unopened.
                Document.CreateFile();
                // The path is started as a document, which opens it with the program associated
                // with .pdf.
                System.Diagnostics.Process sp = new System.Diagnostics.Process();
                sp.StartInfo = new System.Diagnostics.ProcessStartInfo(fname + ".pdf");
                try { sp.Start(); } catch (Win32Exception) { }
                // PDF mode returns Cancel, so a View method never starts another PDF pass after a
                // PDF.
                return DialogResult.Cancel;
            }
        }
        /// <summary>
        /// Same as the variant above, but keeps the fname built by the constructor, including its
        /// 100-character cap on the file name.
        /// </summary>
        public DialogResult Finish()                              // finish procedure PDF
        {
            DialogResult res;

            if (!pdfTrail)
            {
                res = ShowDialog();
                return res;
            }
            else
            {
                // Writes the PDF, then opens it the same way, ignoring the case where the system
                // has no program for the file.
                Document.CreateFile();
                System.Diagnostics.Process sp = new System.Diagnostics.Process();
                sp.StartInfo = new System.Diagnostics.ProcessStartInfo(fname + ".pdf");
                try { sp.Start(); } catch (Win32Exception) { }
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Holds a server's type, variable and instance together with two lists of used
        /// enumerations. Both id fields start at -1.
        /// </summary>
        public class TrailInstaceServer
        {
            public Model_S.ServerType instanceType;
            public ArrayList usedServEnum;
            public ArrayList usedAgEnum;
            public Model_S.ServerVar instanceVar;
            public Model_S.ServerInstance instanceInTrail;
            public int trailProcessId;
            public int procIdInType;
            /// <summary>
            /// Both lists start empty.
            /// </summary>
            public TrailInstaceServer(Model_S.ServerType servType, Model_S.ServerVar servVar, Model_S.ServerInstance servInst)
            {
                instanceType = servType;
                usedServEnum = new ArrayList();
                usedAgEnum = new ArrayList();
                instanceVar = servVar;
                instanceInTrail = servInst;

                // -1 is the start value of both ids.
                trailProcessId = -1;
                procIdInType = -1;
            }
        }
        /// <summary>
        /// The agent counterpart of TrailInstaceServer, with one list of used server enumerations.
        /// </summary>
        public class TrailInstaceAgent
        {
            public Model_S.AgentType instanceType;
            public ArrayList usedServEnum;
            public Model_S.AgentVar instanceVar;
            public Model_S.AgentInstance instanceInTrail;
            public int trailProcessId;
            public int procIdInType;
            /// <summary>
            /// The list starts empty and both ids start at -1.
            /// </summary>
            public TrailInstaceAgent(Model_S.AgentType agType, Model_S.AgentVar agVar, Model_S.AgentInstance agInst)
            {
                instanceType = agType;
                usedServEnum = new ArrayList();
                instanceVar = agVar;
                instanceInTrail = agInst;

                trailProcessId = -1;
                procIdInType = -1;
            }
        }

        // trail column (PDF)
        private class ElemPDF
        {
            /// <summary>
            /// Column name, printed by CheckLF on every new page and by the agent rows as the
            /// server name.
            /// </summary>
            public string name;
            private List<string> pending;
            /// <summary>
            /// Set by row methods after a cycle band. The Underline methods draw a cycle arrow for
            /// each such column.
            /// </summary>
            public bool inCycle;

            /// <summary>
            /// A column starts outside any cycle.
            /// </summary>
            public ElemPDF(string name)
            {
                this.name = name;
                pending = new List<string>();
                inCycle = false;
            }
        }

        // trail column (window)
        private class Elem
        {
            /// <summary>
            /// Column name, shown in labels of the agent rows.
            /// </summary>
            public string name;
            private List<string> pending;
            /// <summary>
            /// Set by row methods after a cycle band. The Underline methods add a Tag 4 arrow
            /// marker for each such column.
            /// </summary>
            public bool inCycle;
            /// <summary>
            /// Vertical line of the column; it grows by 25 pixels per new row.
            /// </summary>
            public PictureBox vertLine;
            /// <summary>
            /// Text log of the column, extended with section lines and resized by AddCycle and the
            /// Underline methods.
            /// </summary>
            public System.Windows.Forms.TextBox flow;
            /// <summary>
            /// Title label in trailPanel. saveAs and inPanel_MouseDown move it and draw it into the
            /// image header.
            /// </summary>
            public Label TitLab;

            public Elem(string name)
            {
                this.name = name;
                pending = new List<string>();
                inCycle = false;
            }
        }

        // EVENT PROCEDURES

        // button store
        private void button1_Click(object sender, EventArgs e)
        {
        }

        // EVENTS PROCEDURE

        // trail showed
        private void Trail_Shown(object sender, EventArgs e)
        {
            
        }

        // picture box paint
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            
        }

        // inPanel refresh
        private void inPanel_Paint(object sender, PaintEventArgs e)
        {
            // Returns at once if a paint arrives while a repaint is still running.
            if (inRepaint) return;
            // Set before drawing and cleared afterwards; an exception in between would leave it
            // set.
            inRepaint = true;

            // create graphics
            Graphics graf = inPanel.CreateGraphics();

            // clear panel
            graf.Clear(Color.LightGray);
            // draw arrows
            addGraphics(graf);

            // The Graphics from CreateGraphics is owned here and released after drawing.
            graf.Dispose();

            // Allows the next paint to redraw.
            inRepaint = false;
        }

        // scroll trail panel
        private void Trail_Scroll(object sender, ScrollEventArgs e)
        {
        }

        // scroll in panel
        private void inPanel_Scroll(object sender, ScrollEventArgs e)
        {
            // Only horizontal scrolling moves the titles, since they sit in trailPanel outside the
            // scrolled area.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                // AutoScrollPosition.X is negative when scrolled right, so toScroll is the
                // positive offset.
                int toScroll = -inPanel.AutoScrollPosition.X;

                // Only controls of exact type Label are checked.
                foreach (Control con in trailPanel.Controls)
                    if (con.GetType() == typeof(System.Windows.Forms.Label))
                    {
                        // Labels with a positive Tag are the column titles; heightLab has no Tag
                        // and is skipped.
                        Label lab = (Label)con;
                        // For Tag 3 and a scroll of 100, Left becomes 2 * 125 - 100 = 150.
                        if(lab.Tag != null && (int)lab.Tag > 0)
                           lab.Left = (int)(((int)lab.Tag - 1)*inch) - toScroll;
                    }
            }
        }

        // resize trail
        private void Trail_ResizeEnd(object sender, EventArgs e)
        {
            // Same realignment after a resize, using the current scroll offset.
            int toScroll = -inPanel.AutoScrollPosition.X;

            foreach (Control con in trailPanel.Controls)
                if (con.GetType() == typeof(System.Windows.Forms.Label))
                {
                    Label lab = (Label)con;
                    // Titles return to (column - 1) * 125 minus the scroll offset.
                    if (lab.Tag != null && (int)lab.Tag > 0)
                        lab.Left = (int)(((int)lab.Tag - 1) * inch) - toScroll;
                }
        }

        // draw control in bitmap
        public void DrawControl(Control control, Bitmap bitmap)
        {
            // Draws the control into the bitmap at its own Bounds only when its Left and Top are
            // non-negative.
            if (control.Left >= 0 && control.Top >= 0)
                control.DrawToBitmap(bitmap, control.Bounds);

            // Children are visited even when the parent was skipped, and each child is checked on
            // its own.
            foreach (Control cont in control.Controls)
            {
                if (cont.Left >= 0 && cont.Top >= 0)
                    DrawControl(cont, bitmap);
            }
        }

        // add graphics procedure
        private void addGraphics(Graphics graf)
        {
            //create polygon points
            Point[] endRight = { new Point(5, -5), new Point(5, 5), new Point(0, 0) };
            // The triangles are offsets from an anchor point. endRight has its tip at (0,0)
            // pointing left, endLeft has its tip at (0,0) pointing right, and help is reused for
            // each translated polygon.
            Point[] endLeft = { new Point(-5, -5), new Point(0, 0), new Point(-5, 5) };
            // Listed with the other triangles but not read below.
            Point[] shiftUp = { new Point(-5, -3), new Point(3, -6), new Point(5, 4) };
            // Triangle with its apex up, used for the cycle arrowhead.
            Point[] shiftDown = { new Point(-8, 0), new Point(0, -8), new Point(8, 0) };
            // Scratch points, overwritten before each fill.
            Point[] help = { new Point(0, 0), new Point(0, 0), new Point(0, 0) };

            //brushes and pens
            SolidBrush b = new SolidBrush(Color.Black);
            // b2 fills the cycle arrowheads, p draws the 2-pixel loop, and p2 draws the 6-pixel
            // cycle arc.
            SolidBrush b2 = new SolidBrush(Color.DarkGray);
            Pen p = new Pen(Color.Black, 2);
            Pen p2 = new Pen(Color.DarkGray, 6);

            // Walks the controls from last to first and refreshes each one before drawing shapes
            // for the tagged picture boxes.
            for (int i = inPanel.Controls.Count - 1; i >= 0; i--)
            {
                Control con = inPanel.Controls[i];
                // Repaints the control itself before its shapes are drawn on graf.
                con.Refresh();
                if (con.GetType() == typeof(System.Windows.Forms.PictureBox))
                {
                    PictureBox pub = (PictureBox)con;

                    //for self-send loop sign
                    if (pub.Tag != null && (int)pub.Tag == 1)
                    {
                        // The loop ellipse has the marker's size and is shifted 62 pixels right.
                        // Its arrowhead sits at x + 100, y + 15 and points left.
                        graf.DrawEllipse(p, pub.Location.X + 62, pub.Location.Y - 2, pub.DisplayRectangle.Width, pub.DisplayRectangle.Height);
                        for (int i1 = 0; i1 < 3; i1++)
                        {
                            // The endRight tip lands on that point, for example (112, 15) for a
                            // marker at (12, 0).
                            help[i1].X = pub.Location.X + 100 + endRight[i1].X;
                            help[i1].Y = pub.Location.Y + 15 + endRight[i1].Y;
                        }
                        graf.FillPolygon(b, help);
                    }

                    //for communication arrow
                    if (pub.Tag != null && (int)pub.Tag == 2)
                    {
                        // Tag 2 puts the tip at the right end of the line. A line at x 112 with
                        // width 150 gets its tip at (262, y + 1).
                        for (int i1 = 0; i1 < 3; i1++)
                        {
                            // Size.Height / 2 is 1 for the 2-pixel lines, so the tip sits on the
                            // line.
                            help[i1].X = pub.Location.X + pub.Size.Width + endLeft[i1].X;
                            help[i1].Y = pub.Location.Y + pub.Size.Height / 2 + endLeft[i1].Y;
                        }
                        graf.FillPolygon(b, help);
                    }
                    if (pub.Tag != null && (int)pub.Tag == 3)
                    {
                        for (int i1 = 0; i1 < 3; i1++)
                        {
                            // Tag 3 puts the leftward tip at the line's left end.
                            help[i1].X = pub.Location.X + endRight[i1].X;
                            help[i1].Y = pub.Location.Y + pub.Size.Height / 2 + endRight[i1].Y;
                        }
                        graf.FillPolygon(b, help);
                    }

                    //for cycle arrow
                    if (pub.Tag != null && (int)pub.Tag == 4)
                    {
                        // Tag 4 draws a quarter arc from 0 to 90 degrees in a square as tall as
                        // the 31-pixel marker, starting 12 pixels left of it.
                        graf.DrawArc(p2, pub.Location.X - 12, pub.Location.Y, pub.DisplayRectangle.Height, pub.DisplayRectangle.Height, 0, 90);
                        for (int i1 = 0; i1 < 3; i1++)
                        {
                            // Its upward triangle is centred at x + 15 + 4 and y + 15 + 1, that is
                            // (x + 19, y + 16).
                            help[i1].X = pub.Location.X + pub.DisplayRectangle.Height / 2 + 4 + shiftDown[i1].X;
                            help[i1].Y = pub.Location.Y + pub.DisplayRectangle.Height / 2 + 1 + shiftDown[i1].Y;
                        }
                        graf.FillPolygon(b2, help);
                    }
                }
            }
            // Brushes and pens are created for each call and released here.
            b.Dispose();
            b2.Dispose();
            p.Dispose();
            p2.Dispose();
        }

        // save as image file
        private void saveAs(ImageFormat kind)
        {
            //scroll up
            inPanel.AutoScrollPosition = new Point(0, 0);

            //form
            Bitmap formImage = new Bitmap(inPanel.DisplayRectangle.Width, inPanel.DisplayRectangle.Height);
            // SetResolution changes only the dots-per-inch value stored in the image, not its
            // pixel size.
            formImage.SetResolution(300, 300);
            // Captures the full scrollable area, having scrolled to the origin first so that
            // control positions match image positions.
            inPanel.DrawToBitmap(formImage, new Rectangle(0, 0, inPanel.DisplayRectangle.Width, inPanel.DisplayRectangle.Height));

            //draw arrow graphics
            Graphics graph = Graphics.FromImage(formImage);
            // Clearing to white discards the captured content. The picture is then made of the
            // arrows drawn next and the controls drawn after them.
            graph.Clear(Color.White);
            // Arrows and loop signs are drawn first, so the labels drawn next lie on top.
            addGraphics(graph);
            graph.Dispose();

            // Controls are drawn from last to first, so the ones added first end up on top.
            for (int i = inPanel.Controls.Count - 1; i >= 0; i--)
            {
                Control con = inPanel.Controls[i];
                // Controls with zero width or height are skipped.
                if (con.Width > 0 && con.Height > 0)
                    DrawControl(con, formImage);
            }

            //draw bitmap
            Bitmap bmapForm = new Bitmap(inPanel.DisplayRectangle.Width, inPanel.Top + inPanel.DisplayRectangle.Height);
            // The final image is taller by inPanel.Top, 32 pixels, to hold the title band.
            bmapForm.SetResolution(300, 300);

            //write bitmap sheme
            using (Graphics graf = Graphics.FromImage(bmapForm))
            {
                graf.Clear(Color.White);
                // Titles are moved to their unscrolled places, which also moves the on-screen
                // labels, and drawn into the header.
                for (int i = 1; i < flows.Count; i++)
                {
                    Label name = ((Elem)flows[i]).TitLab;
                    // For column 3, Left = 250.
                    name.Left = (int)((i - 1) * inch);
                    DrawControl(name, bmapForm);
                }

                // The chart image goes 1 pixel below the title band.
                graf.DrawImage(formImage, new Rectangle(new Point(0, inPanel.Top + 1), formImage.Size),
                new Rectangle(new Point(), formImage.Size), GraphicsUnit.Pixel);
            }

            //save bitmap
            if (kind == ImageFormat.Bmp)
                bmapForm.Save(fname + ".bmp", kind);
            else if (kind == ImageFormat.Jpeg)
                bmapForm.Save(fname + ".jpg", kind);
            else
                bmapForm.Save(fname + ".png", kind);
        }

        // for saving
        private void inPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // A right mouse press asks for confirmation and then builds the same image as saveAs,
            // saving it as fname + ".png".
            if (e.Button == MouseButtons.Right) 
               if(MessageBox.Show("Save as .PNG ?", "Saving counterexample", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    //scroll up
                    inPanel.AutoScrollPosition = new Point(0, 0);

                    //form
                    Bitmap formImage = new Bitmap(inPanel.DisplayRectangle.Width, inPanel.DisplayRectangle.Height);
                    // The same 300-dpi value as in saveAs.
                    formImage.SetResolution(300, 300);
                    inPanel.DrawToBitmap(formImage, new Rectangle(0, 0, inPanel.DisplayRectangle.Width, inPanel.DisplayRectangle.Height));

                    //draw arrow graphics
                    Graphics graph = Graphics.FromImage(formImage);
                    graph.Clear(Color.White);
                    addGraphics(graph);
                    graph.Dispose();

                    for (int i = inPanel.Controls.Count - 1; i >= 0; i--)
                    {
                        Control con = inPanel.Controls[i];
                        DrawControl(con, formImage);
                    }

                    //draw bitmap
                    Bitmap bmapForm = new Bitmap(inPanel.DisplayRectangle.Width, inPanel.Top + inPanel.DisplayRectangle.Height);
                    // The resolution is set on formImage again here, while bmapForm keeps its
                    // default value.
                    formImage.SetResolution(300, 300);

                    //write bitmap sheme
                    using (Graphics graf = Graphics.FromImage(bmapForm))
                    {
                        graf.Clear(Color.White);
                        for (int i = 1; i < flows.Count; i++)
                        {
                            // Titles are moved and drawn into the header as in saveAs.
                            Label name = ((Elem)flows[i]).TitLab;
                            name.Left = (int)((i - 1) * inch);
                            DrawControl(name, bmapForm);
                        }

                        graf.DrawImage(formImage, new Rectangle(new Point(0, inPanel.Top + 1), formImage.Size),
                        new Rectangle(new Point(), formImage.Size), GraphicsUnit.Pixel);
                    }

                    //save bitmap
                    bmapForm.Save(fname + ".png", ImageFormat.Png);
                }
        }

        // CONNECT CONTEXT MENU OF TRAIL WINDOW
        private void mousePictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Opens the save menu at the centre of the mouse picture box, converted from form
            // coordinates to the screen.
            saveContextMenuStrip.Show(this.PointToScreen(new Point(
                mousePictureBox.Left + mousePictureBox.Width / 2,
                mousePictureBox.Top + mousePictureBox.Height / 2)));
        }

        // buttons on context menu of trail window
        private void saveAsJPGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each image item saves the chart under fname with the matching extension.
            saveAs(ImageFormat.Jpeg);
        }
        /// <summary>
        /// Saves as fname + ".png".
        /// </summary>
        private void saveAsPNGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // PNG is the default branch in saveAs.
            saveAs(ImageFormat.Png);
        }
        /// <summary>
        /// Saves as fname + ".bmp".
        /// </summary>
        private void saveAsBMPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveAs(ImageFormat.Bmp);
        }

        // PDF on context menu of trail window
        private void createPDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form and makes ShowDialog return Yes, which
            // the View methods take as the request for a PDF pass.
            DialogResult = DialogResult.Yes;
            // Close ends ShowDialog with the result just set.
            Close();
        }

        //save as xml
        private void saveXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only "Deadlock" gets an Agent_ or Server_ prefix. Depending on the trail kind,
            // servList or agList is null. A Spin trail has no verifier and no configurations.
            if (verifier == null) { MessageBox.Show("A Spin trail has no configurations to save as XML."); return; }
            // The feature name becomes the XML label. "Deadlock" becomes "Agent_Deadlock" or
            // "Server_Deadlock" depending on the trail kind.
            string ext = feature;
            if (ext == "Deadlock")
                if (agentTrail) ext = "Agent_" + ext;
                else ext = "Server_" + ext;

            // Writes the path, the selection lists and the label to fname + ".XML".
            ReadWrite.savePathAsXML(model_S, verifier, servList, agList, conf_list, ext, true, fname + ".XML");
        }

    }
}
