/*
 * Exports the model held in model_S as an Uppaal network in XML, then either shows it in a text
 * viewer or saves it to a file the user picks. writeUppaal builds the document in the order Uppaal
 * expects. First come global declarations of numbered service constants. Next come one template
 * per server type, holding state locations, timed intermediate locations and the transitions
 * derived from actions, then optional channel templates built from the channel bounds. Last comes
 * the system section, which declares request variables and channels and instantiates channel and
 * server processes. Template parameter lists and the argument lists built later are positional, so
 * both passes must emit references in the same order. The channelBoundsList field and the
 * AgServPair entries link the channel templates to the system section.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Linq;
using DecisionDiagrams;
using Shapp;
using System.Text;

namespace DedAn
{
    public partial class SysEdit : Form
    {

        /// <summary>
        /// Write Uppaal as XML.
        /// </summary>
        /// <param name="show">Either show the file in the text viewer or write it as a file.</param>
        /// <param name="timed">Either for the untimed or the timed tool.</param>
        public void writeUppaal(bool show, bool timed)
        {
            // Cleared at the start so only the channel entries recorded by AddToChannelList during
            // this call are seen by ChannelInList and by the argument loops. It stays null when no
            // channel template is made, and the sort near the end checks for that.
            channelBoundsList = null;
            // Output path; it stays empty when show is true, because then the document only goes
            // to the viewer.
            string s = "";
            if (!show)
            {
                // The dialog only opens for a file export; in view mode the same XML is built but
                // nothing touches the file system.
                SaveFileDialog save = new SaveFileDialog();
                save.AutoUpgradeEnabled = true;
                save.AddExtension = true;
                save.CheckPathExists = true;
                save.DefaultExt = ".xml";
                // Suggests the model file's base name with an .xml extension, so a model file
                // named m.txt offers m.xml.
                save.FileName = Path.GetFileNameWithoutExtension(model_S.modelFile) + ".xml";
                save.Filter = "Text files (*.xml)|*.xml|All (*.*)|*.*";
                save.FilterIndex = 1;
                save.Title = "Model definition file (XML)";
                save.RestoreDirectory = true;
                DialogResult dr = save.ShowDialog();
                // A cancelled dialog returns before any XML is built, so no partial file is
                // written.
                if (dr != DialogResult.OK)
                    return;
                s = save.FileName;
            }

            // The single document that every element is created from; CreateChannel and the
            // related helpers receive it by reference so their templates belong to the same owner
            // document.
            XmlDocument d = new XmlDocument();

            // Uppaal's root element; the global declaration, the templates and the system element
            // are appended to it in that order.
            XmlNode n = d.CreateElement("nta");
            d.AppendChild(n);
            XmlNode nDecl = d.CreateElement("declaration");
            // none is the shared "no request" value; because every typedef range below starts at
            // 0, none is a legal value of each service type.
            string sDecl = "\nconst int none=0;\n";
            // Each server type gets its own numbered service constants. For type S with service a
            // (count 0) and service b (count 2), this emits S_a=1, S_b_1=2 and S_b_2=3.
            for (int nTy = 0; nTy < model_S.serverTypes.Count; nTy++)
            {
                string st = "";
                // Numbering restarts at 1 for each type, so constants of different types can share
                // a value; only the per-type typedef keeps them apart.
                int nIni = 1;
                for (int nSe = 0; nSe < model_S.serverTypes[nTy].services.Count; nSe++)
                {
                    // A service with count 0 is a single constant; a count of n expands to n
                    // constants suffixed _1 to _n, matching how indexed services are written
                    // elsewhere in this export.
                    if (model_S.serverTypes[nTy].services[nSe].count == 0)
                    {
                        // no parameter
                        st += "const int " + model_S.serverTypes[nTy].name + "_" + model_S.serverTypes[nTy].services[nSe].name +
                            "=" + (nIni++).ToString() + ";\n";
                    }
                    else
                    {
                        // with parameter
                        for (int np = 0; np < model_S.serverTypes[nTy].services[nSe].count; np++)
                            st += "const int " + model_S.serverTypes[nTy].name + "_" + model_S.serverTypes[nTy].services[nSe].name +
                                "_" + (np + 1).ToString() + "=" + (nIni++).ToString() + ";\n";
                    }
                }
                // The typedef is placed in front of the constants of its type and spans 0 to the
                // last number used; in the S example it reads typedef int[0,3] S_service.
                sDecl += "\ntypedef int[0," + (nIni - 1).ToString() + "] " + model_S.serverTypes[nTy].name + "_service;\n" + st;
            }

            int incServ;
            string sServ;

            // With agent tags on, every service of every type gets one global number. agTerm takes
            // 1 and tags start at 2 because of the pre-increment, so S_a_ becomes 2, S_b_1_
            // becomes 3, and the next type continues from there.
            if (agTagsCheckBox.Checked)
            {
                incServ = 1;
                sServ = "\nconst int agTerm=1;";
                foreach (Model_S.ServerType st in model_S.serverTypes)
                {
                    sServ += "\n";
                    foreach (Model_S.Service se in st.services)
                        if (se.count == 0)
                        {
                            sServ += "\nconst int " + st.name + "_" + se.name + "_=" + (++incServ).ToString() + ";";
                        }
                        else
                        {
                            for (int p = 1; p <= se.count; p++)
                            {
                                sServ += "\nconst int " + st.name + "_" + se.name + "_" + p.ToString() + "_=" + (++incServ).ToString() + ";";
                            }
                        }
                }
                // The services type spans 0 (none) up to the last tag number, so it can hold none,
                // agTerm and every tag.
                sDecl += "\ntypedef int[0," + incServ.ToString() + "] services;" + sServ;
            }

            sDecl += "\n";

            // Setting InnerText lets XmlDocument escape characters such as < and & when the
            // document is written.
            nDecl.InnerText = sDecl;
            n.AppendChild(nDecl);

            // One tuple per server process: type name, variable name, instance index, the myNum
            // value passed to the process, and its initial state. It is filled once and read by
            // the initial-location code of every template.
            List<Tuple<string, string, int, int, string>> typeNameIndIniNew = new List<Tuple<string, string, int, int, string>>();
            for (int nSv = 0; nSv < model_S.serverVars.Count; nSv++)
            {
                Model_S.ServerVar sv = model_S.serverVars[nSv];
                // offst counts the processes of the same server type created by earlier server
                // variables, with a non-array variable counting as one. For variables A (type T,
                // count 2) then B (type T, count 0), A gets offset 0 and B gets offset 2.
                int offst = 0;
                for (int n0 = 0; n0 < nSv; n0++)
                    if (model_S.serverVars[n0].serverType == model_S.serverVars[nSv].serverType)
                        if (model_S.serverVars[n0].count == 0)
                            offst++;
                        else
                            offst += model_S.serverVars[n0].count;
                // A non-array variable still yields exactly one process, so the inner loop runs
                // once for it.
                int inc = 1;
                if (sv.count > 0)
                    inc = sv.count;
                for (int nTy = 0; nTy < model_S.serverTypes.Count; nTy++)
                    if (model_S.serverTypes[nTy].name == model_S.serverVars[nSv].serverType)
                        for (int np = 0; np < inc; np++)
                        {
                            // my is the process's myNum. For an array it is the instance index
                            // plus the offset, and otherwise the offset plus one. In the A/B
                            // example A's instances get 1 and 2 and B gets 3, so the numbers are
                            // consecutive within a type.
                            int my = -1;
                            Model_S.ServerInstance si = sv.servInstances[np];
                            if (sv.servInstances.Count > 1)
                                my = si.servInd + offst;
                            else
                                my = offst + 1;
                            model_S.FindPairsInServerTypes(model_S.serverTypes[nTy], true);
                            model_S.findFormalActualPairs_Server(model_S.serverTypes[nTy], sv, si);
                            typeNameIndIniNew.Add(Tuple.Create(sv.serverType, sv.name, si.servInd, my, si.iniState));
                        }
            }
            // sParam is reused as a scratch buffer for parameter lists, guards, assignments and
            // finally the whole system text.
            string sParam;
            // numLoc keeps counting across all templates, so the id built from it for a choice
            // location cannot repeat an earlier one.
            int numLoc = 0;
            for (int numTem = 0; numTem < model_S.serverTypes.Count; numTem++)
            {
                Model_S.ServerType st = model_S.serverTypes[numTem];
                // One Uppaal template per server type; every variable of that type is instantiated
                // from it in the system section.
                XmlNode nTem = d.CreateElement("template");
                n.AppendChild(nTem);
                XmlNode nName = d.CreateElement("name");
                nName.InnerText = model_S.serverTypes[numTem].name;
                nTem.AppendChild(nName);
                XmlNode nParam = d.CreateElement("parameter");
                // myNum is always the first parameter; the system section passes the number
                // computed in the tuple pass, and the guards of choice transitions and of
                // instance-restricted actions compare against it.
                sParam = "int myNum";
                // Fills model_S.ag_serv_pairs for this type; the loop below reads it, and the
                // transition assignments further down look up continuation types in the same list.
                model_S.FindPairsInServerTypes(st, false);
                foreach (Model_S.AgServPair p in model_S.ag_serv_pairs)
                {
                    if (sParam != "")
                        sParam += ", ";
                    // check if formal or actual parameter
                    for (int nUS = 0; nUS < st.usesServers.Count && p.contServerType == ""; nUS++)
                        if (st.usesServers[nUS].formalActualParam == p.contServerName)
                            p.contServerType = st.usesServers[nUS].serverType;
                    // now reference it
                    sParam += p.contServerType + "_service &" + st.name + "_" + p.agent + "_" + p.contServer;
                    // In the timed export with channel bounds, each pair also gets an urgent ci_
                    // channel, used to send the hand-off to another server.
                    if (timed && model_S.channelBounds != null)
                        // communication to the client
                        sParam += ", urgent chan &ci_" + p.agent + "_" + p.contServer;
                }
                // Each used agent becomes one reference parameter per index. A formal ag with
                // count 2 on template T gives T_service &ag_1_T, T_service &ag_2_T.
                for (int nUA = 0; nUA < st.usesAgents.Count; nUA++)
                {
                    if (st.usesAgents[nUA].count == 0)
                    {
                        if (sParam != "")
                            sParam += ", ";
                        sParam += st.name + "_service &" + st.usesAgents[nUA].formalActualParam + "_" + st.name;
                        // co_ is received on the first transition of an action; cs_ is sent when
                        // the request stays on the same server.
                        if (timed && model_S.channelBounds != null)
                        {
                            sParam += ", urgent chan &co_" + st.usesAgents[nUA].formalActualParam + "_" + st.name;
                            sParam += ", urgent chan &cs_" + st.usesAgents[nUA].formalActualParam + "_" + st.name;
                        }
                    }
                    else for (int p = 0; p < st.usesAgents[nUA].count; p++)
                        {
                            if (sParam != "")
                                sParam += ", ";
                            sParam += st.name + "_service &" + st.usesAgents[nUA].formalActualParam + "_" + (p + 1).ToString() + "_" + st.name;
                            if (timed && model_S.channelBounds != null)
                            {
                                sParam += ", urgent chan &co_" + st.usesAgents[nUA].formalActualParam + "_" + (p + 1).ToString() + "_" + st.name;
                                sParam += ", urgent chan &cs_" + st.usesAgents[nUA].formalActualParam + "_" + (p + 1).ToString() + "_" + st.name;
                            }
                        }
                }
                // Tag references come after all other parameters, so the arguments in the system
                // section must also put them last.
                if (agTagsCheckBox.Checked)
                {
                    foreach (Model_S.UsedAgent ua in st.usesAgents)
                        if (ua.count == 0)
                            sParam += ", services &" + ua.formalActualParam + "_";
                        else
                            for (int p = 1; p <= ua.count; p++)
                                sParam += ", services &" + ua.formalActualParam + "_" + p.ToString() + "_";
                }
                // Newline and tab only lay out the parameter text inside the element.
                nParam.InnerText = "\n\t" + sParam + "\n";
                nTem.AppendChild(nParam);


                // timedActs is true as soon as any action has a timer bound or a timer reset; only
                // then is the second clock declared.
                bool timedActs = false;
                foreach (Model_S.Action ac in st.actions)
                    if (ac.lowerTimerCond > 0 || ac.upperTimerCond > 0 || ac.lowerTimerCondEQ || ac.upperTimerCondEQ || ac.timerReset)
                        timedActs = true;
                XmlNode nVar = d.CreateElement("declaration");
                // Clock c is always declared. Every generated assignment resets it, so it measures
                // time spent in the current step; clk is needed only by timer guards and resets.
                sDecl = "\n\tclock c;\n";
                if (timedActs)
                    sDecl += "\tclock clk;\n";
                nVar.InnerText = sDecl;
                nTem.AppendChild(nVar);

                // nameRef maps a location name to its id, the key being the name the actions use.
                // Dictionary.Add throws if two states expand to the same name, and the later
                // lookups throw if an action names a state this type never expanded.
                Dictionary<string, string> nameRef = new Dictionary<string, string>();
                for (int numSt = 0; numSt < st.states.Count; numSt++)
                {
                    // A state with count 0 becomes one location; an array state of count n becomes
                    // n locations.
                    if (st.states[numSt].count == 0)
                    {
                        // no array
                        XmlNode nLoc = d.CreateElement("location");
                        XmlAttribute aLoc = d.CreateAttribute("id");
                        aLoc.Value = st.states[numSt].name;
                        nLoc.Attributes.Append(aLoc);
                        nTem.AppendChild(nLoc);
                        XmlNode nName2 = d.CreateElement("name");
                        nName2.InnerText = st.states[numSt].name;
                        nLoc.AppendChild(nName2);

                        nameRef.Add(nName2.InnerText, aLoc.Value);

                        // In the untimed export every state location is urgent, so time cannot
                        // pass in any of them.
                        if (!timed)
                        {
                            XmlNode nnn = d.CreateElement("urgent");
                            nLoc.AppendChild(nnn);
                        }
                        else if (st.states[numSt].timeBounds != null)
                        {
                            // Index 0 marks a non-array state; an empty result from
                            // CheckTimeBounds means no invariant label is added.
                            string sTimeBounds = CheckTimeBounds(st, st.states[numSt], 0);
                            if (sTimeBounds != "")
                            {
                                XmlNode nLab = d.CreateElement("label");
                                nLab.InnerText = sTimeBounds;
                                XmlAttribute aLab = d.CreateAttribute("kind");
                                aLab.Value = "invariant";
                                nLab.Attributes.Append(aLab);
                                nLoc.AppendChild(nLab);
                            }
                        }
                        // Counted so that the choice location id stays unique within the document.
                        numLoc++;
                    }
                    else
                    {
                        // array
                        for (int p = 0; p < st.states[numSt].count; p++)
                        {
                            XmlNode nLoc = d.CreateElement("location");
                            XmlAttribute aLoc = d.CreateAttribute("id");
                            // Array elements are named name_1 to name_n. The initial-state
                            // conversion builds the same form, which lets it find these entries in
                            // nameRef.
                            aLoc.Value = st.states[numSt].name + "_" + (p + 1);
                            nLoc.Attributes.Append(aLoc);
                            nTem.AppendChild(nLoc);
                            XmlNode nName2 = d.CreateElement("name");
                            nName2.InnerText = st.states[numSt].name + "_" + (p + 1);
                            nLoc.AppendChild(nName2);

                            nameRef.Add(nName2.InnerText, aLoc.Value);

                            if (!timed)
                            {
                                XmlNode nnn = d.CreateElement("urgent");
                                nLoc.AppendChild(nnn);
                            }
                            else if (st.states[numSt].timeBounds != null)
                            {
                                string sTimeBounds = CheckTimeBounds(st, st.states[numSt], p + 1);
                                if (sTimeBounds != "")
                                {
                                    XmlNode nLab = d.CreateElement("label");
                                    nLab.InnerText = sTimeBounds;
                                    XmlAttribute aLab = d.CreateAttribute("kind");
                                    aLab.Value = "invariant";
                                    nLab.Attributes.Append(aLab);
                                    nLoc.AppendChild(nLab);
                                }
                            }
                            numLoc++;
                        }
                    }
                }

                // Action numbers restart at 1 in each template and are stored on the action; the
                // target and source ids built for transitions read actionNr back, so this loop
                // must run before the transition loop of the same template.
                int nm = 0;
                if (timed)
                    foreach (Model_S.Action act in st.actions)
                    {
                        act.actionNr = ++nm;

                        // An intermediate location is made for a timed action unless it is urgent
                        // and no channel bounds exist.
                        if (!act.urgentTime || model_S.channelBounds != null)
                        {
                            if (act.repeaters.Count == 0)
                            {
                                XmlNode nLoc = d.CreateElement("location");
                                XmlAttribute aLoc = d.CreateAttribute("id");
                                // The id joins the source state, _act_, the action number and the
                                // continuation state, each state followed by its normInd text. The
                                // transition code rebuilds exactly this string to reference the
                                // location, so the two constructions must stay identical.
                                aLoc.Value = act.serverState + normInd(act, act.serverStateInd, -1, -1, -1);
                                aLoc.Value += "_act_" + act.actionNr.ToString();
                                aLoc.Value += "_" + act.continState + normInd(act, act.continStateInd, -1, -1, -1);
                                nLoc.Attributes.Append(aLoc);
                                nTem.AppendChild(nLoc);
                                XmlNode nName2 = d.CreateElement("name");
                                // These locations are not entered in nameRef; they are only ever
                                // referenced through the rebuilt id string.
                                nName2.InnerText = aLoc.Value;
                                nLoc.AppendChild(nName2);

                                // The invariant limits the stay in the intermediate location to
                                // upperTime. With upperTime 5 it reads c<5, or c<=5 when
                                // upperTimeEQ is set.
                                if (act.boundedTime || act.continServ != "")
                                {
                                    XmlNode nLab = d.CreateElement("label");
                                    if (act.upperTimeEQ)
                                        nLab.InnerText = "c<=" + act.upperTime.ToString();
                                    else
                                        nLab.InnerText = "c<" + act.upperTime.ToString();
                                    XmlAttribute aLab = d.CreateAttribute("kind");
                                    aLab.Value = "invariant";
                                    nLab.Attributes.Append(aLab);
                                    nLoc.AppendChild(nLab);
                                }

                                // With channel bounds, a non-urgent hand-off to another server
                                // takes two steps, so an _end_ location is added after the _act_
                                // location.
                                if (model_S.channelBounds != null && !act.urgentTime && act.continServ != "")
                                {
                                    XmlNode nLoc2 = d.CreateElement("location");
                                    XmlAttribute aLoc2 = d.CreateAttribute("id");
                                    aLoc2.Value = act.serverState + normInd(act, act.serverStateInd, -1, -1, -1);
                                    aLoc2.Value += "_end_" + act.actionNr.ToString();
                                    aLoc2.Value += "_" + act.continState + normInd(act, act.continStateInd, -1, -1, -1);
                                    nLoc2.Attributes.Append(aLoc2);
                                    nTem.AppendChild(nLoc2);
                                    XmlNode nName3 = d.CreateElement("name");
                                    nName3.InnerText = aLoc2.Value;
                                    nLoc2.AppendChild(nName3);
                                }
                            }
                            else if (act.repeaters.Count == 1)
                            {
                                // With one repeater, a location is made for each value from from
                                // to to inclusive. For from 1 and to 3 on action 4, the ids
                                // contain _act_4_1, _act_4_2 and _act_4_3.
                                for (int n1 = act.repeaters[0].from; n1 <= act.repeaters[0].to; n1++)
                                {
                                    XmlNode nLoc = d.CreateElement("location");
                                    XmlAttribute aLoc = d.CreateAttribute("id");
                                    aLoc.Value = act.serverState + normInd(act, act.serverStateInd, n1, -1, -1);
                                    aLoc.Value += "_act_" + act.actionNr.ToString() + "_" + n1.ToString();
                                    aLoc.Value += "_" + act.continState + normInd(act, act.continStateInd, n1, -1, -1);
                                    nLoc.Attributes.Append(aLoc);
                                    nTem.AppendChild(nLoc);
                                    XmlNode nName2 = d.CreateElement("name");
                                    nName2.InnerText = aLoc.Value;
                                    nLoc.AppendChild(nName2);

                                    if (act.boundedTime || act.continServ != "")
                                    {
                                        XmlNode nLab = d.CreateElement("label");
                                        if (act.upperTimeEQ)
                                            nLab.InnerText = "c<=" + act.upperTime.ToString();
                                        else
                                            nLab.InnerText = "c<" + act.upperTime.ToString();
                                        XmlAttribute aLab = d.CreateAttribute("kind");
                                        aLab.Value = "invariant";
                                        nLab.Attributes.Append(aLab);
                                        nLoc.AppendChild(nLab);
                                    }

                                    if (model_S.channelBounds != null && !act.urgentTime && act.continServ != "")
                                    {
                                        XmlNode nLoc2 = d.CreateElement("location");
                                        XmlAttribute aLoc2 = d.CreateAttribute("id");
                                        aLoc2.Value = act.serverState + normInd(act, act.serverStateInd, n1, -1, -1);
                                        aLoc2.Value += "_end_" + act.actionNr.ToString() + "_" + n1.ToString();
                                        aLoc2.Value += "_" + act.continState + normInd(act, act.continStateInd, n1, -1, -1);
                                        nLoc2.Attributes.Append(aLoc2);
                                        nTem.AppendChild(nLoc2);
                                        XmlNode nName3 = d.CreateElement("name");
                                        nName3.InnerText = aLoc2.Value;
                                        nLoc2.AppendChild(nName3);
                                    }

                                }
                            }
                            // there is a rather arbitrary bound on the amount of combos we allow
                            else if (act.repeaters.Count == 2)
                            {
                                // Two repeaters give the cross product of both ranges; ranges 1..2
                                // and 1..3 produce six locations, each id carrying both values.
                                for (int n1 = act.repeaters[0].from; n1 <= act.repeaters[0].to; n1++)
                                    for (int n2 = act.repeaters[1].from; n2 <= act.repeaters[1].to; n2++)
                                    {
                                        XmlNode nLoc = d.CreateElement("location");
                                        XmlAttribute aLoc = d.CreateAttribute("id");
                                        aLoc.Value = act.serverState + normInd(act, act.serverStateInd, n1, n2, -1);
                                        aLoc.Value += "_act_" + act.actionNr.ToString() + "_" + n1.ToString() + "_" + n2.ToString();
                                        aLoc.Value += "_" + act.continState + normInd(act, act.continStateInd, n1, n2, -1);
                                        nLoc.Attributes.Append(aLoc);
                                        nTem.AppendChild(nLoc);
                                        XmlNode nName2 = d.CreateElement("name");
                                        nName2.InnerText = aLoc.Value;
                                        nLoc.AppendChild(nName2);

                                        if (act.boundedTime || act.continServ != "")
                                        {
                                            XmlNode nLab = d.CreateElement("label");
                                            if (act.upperTimeEQ)
                                                nLab.InnerText = "c<=" + act.upperTime.ToString();
                                            else
                                                nLab.InnerText = "c<" + act.upperTime.ToString();
                                            XmlAttribute aLab = d.CreateAttribute("kind");
                                            aLab.Value = "invariant";
                                            nLab.Attributes.Append(aLab);
                                            nLoc.AppendChild(nLab);
                                        }

                                        if (model_S.channelBounds != null && !act.urgentTime && act.continServ != "")
                                        {
                                            XmlNode nLoc2 = d.CreateElement("location");
                                            XmlAttribute aLoc2 = d.CreateAttribute("id");
                                            aLoc2.Value = act.serverState + normInd(act, act.serverStateInd, n1, n2, -1);
                                            aLoc2.Value += "_end_" + act.actionNr.ToString() + "_" + n1.ToString() + "_" + n2.ToString();
                                            aLoc2.Value += "_" + act.continState + normInd(act, act.continStateInd, n1, n2, -1);
                                            nLoc2.Attributes.Append(aLoc2);
                                            nTem.AppendChild(nLoc2);
                                            XmlNode nName3 = d.CreateElement("name");
                                            nName3.InnerText = aLoc2.Value;
                                            nLoc2.AppendChild(nName3);
                                        }
                                    }
                            }
                            else
                            {
                                // Any repeater count above two reaches this branch, which iterates
                                // over the first three repeaters.
                                for (int n1 = act.repeaters[0].from; n1 <= act.repeaters[0].to; n1++)
                                    for (int n2 = act.repeaters[1].from; n2 <= act.repeaters[1].to; n2++)
                                        for (int n3 = act.repeaters[2].from; n3 <= act.repeaters[2].to; n3++)
                                        {
                                            XmlNode nLoc = d.CreateElement("location");
                                            XmlAttribute aLoc = d.CreateAttribute("id");
                                            aLoc.Value = act.serverState + normInd(act, act.serverStateInd, n1, n2, n3);
                                            aLoc.Value += "_act_" + act.actionNr.ToString() + "_" + n1.ToString() + "_" + n2.ToString() + "_" + n3.ToString();
                                            aLoc.Value += "_" + act.continState + normInd(act, act.continStateInd, n1, n2, n3);
                                            nLoc.Attributes.Append(aLoc);
                                            nTem.AppendChild(nLoc);
                                            XmlNode nName2 = d.CreateElement("name");
                                            nName2.InnerText = aLoc.Value;
                                            nLoc.AppendChild(nName2);

                                            if (act.boundedTime || act.continServ != "")
                                            {
                                                XmlNode nLab = d.CreateElement("label");
                                                if (act.upperTimeEQ)
                                                    nLab.InnerText = "c<=" + act.upperTime.ToString();
                                                else
                                                    nLab.InnerText = "c<" + act.upperTime.ToString();
                                                XmlAttribute aLab = d.CreateAttribute("kind");
                                                aLab.Value = "invariant";
                                                nLab.Attributes.Append(aLab);
                                                nLoc.AppendChild(nLab);
                                            }

                                            if (model_S.channelBounds != null && !act.urgentTime && act.continServ != "")
                                            {
                                                XmlNode nLoc2 = d.CreateElement("location");
                                                XmlAttribute aLoc2 = d.CreateAttribute("id");
                                                aLoc2.Value = act.serverState + normInd(act, act.serverStateInd, n1, n2, n3);
                                                aLoc2.Value += "_end_" + act.actionNr.ToString() + "_" + n1.ToString() + "_" + n2.ToString() + "_" + n3.ToString();
                                                aLoc2.Value += "_" + act.continState + normInd(act, act.continStateInd, n1, n2, n3);
                                                nLoc2.Attributes.Append(aLoc2);
                                                nTem.AppendChild(nLoc2);
                                                XmlNode nName3 = d.CreateElement("name");
                                                nName3.InnerText = aLoc2.Value;
                                                nLoc2.AppendChild(nName3);
                                            }
                                        }
                            }
                        }
                    }

                // The initial location of the template is worked out from the initial states of
                // all its processes.
                string iniSt = "";
                string iniStInd = "";
                int n0;
                bool iniAllSame = true;
                string iniLoc = "";

                // The first process of this type gives the reference state; any later process with
                // a different initial state clears iniAllSame.
                foreach (Tuple<string, string, int, int, string> TNIN in typeNameIndIniNew)
                    if (TNIN.Item1 == st.name)
                    {
                        if (iniSt == "")
                        {
                            iniSt = TNIN.Item5;
                            iniStInd = TNIN.Item5;
                            n0 = 0;
                            // ExtractNameInd separates a trailing index from the name, and a
                            // positive index is re-attached as _index, giving the form used for
                            // array locations.
                            Model_S.ExtractNameInd(ref iniStInd, ref n0);
                            if (n0 > 0)
                                iniStInd = iniStInd + "_" + n0.ToString();
                        }
                        if (TNIN.Item5 != iniSt)
                            iniAllSame = false;
                    }
                // With no process of this type, the first state is used, with [1] appended for an
                // array so the conversion yields name_1. The type must then have at least one
                // state.
                if (iniSt == "")
                {
                    // no server reference found
                    iniSt = st.states[0].name;
                    if (st.states[0].count > 0)
                        iniSt += "[1]";
                    iniStInd = iniSt;
                    n0 = 0;
                    Model_S.ExtractNameInd(ref iniStInd, ref n0);
                    if (n0 > 0)
                        iniStInd = iniStInd + "_" + n0.ToString();
                }

                // When all processes start alike, init points straight at that state's location.
                if (iniAllSame)
                {
                    XmlNode nInit = d.CreateElement("init");
                    XmlAttribute aInit = d.CreateAttribute("ref");
                    // Throws KeyNotFoundException if the initial state is not a location of this
                    // template.
                    aInit.Value = nameRef[iniStInd];
                    nInit.Attributes.Append(aInit);
                    nTem.AppendChild(nInit);
                }
                else
                {
                    XmlNode nLoc = d.CreateElement("location");
                    XmlAttribute aLoc = d.CreateAttribute("id");
                    // Otherwise a separate choice location is made. Its id comes from numLoc, and
                    // its name choice goes into nameRef, so a state literally named choice makes
                    // Add throw.
                    aLoc.Value = "id" + numLoc.ToString();
                    iniLoc = aLoc.Value;
                    nLoc.Attributes.Append(aLoc);
                    nTem.AppendChild(nLoc);
                    XmlNode nName2 = d.CreateElement("name");
                    nName2.InnerText = "choice";
                    nLoc.AppendChild(nName2);
                    // Urgent, so the choice is resolved before any time passes.
                    XmlNode nnn = d.CreateElement("urgent");
                    nLoc.AppendChild(nnn);

                    nameRef.Add(nName2.InnerText, aLoc.Value);

                    numLoc++;

                    XmlNode nInit = d.CreateElement("init");
                    XmlAttribute aInit = d.CreateAttribute("ref");
                    aInit.Value = iniLoc;
                    nInit.Attributes.Append(aInit);
                    nTem.AppendChild(nInit);
                    // One transition per process of this type, from the choice location to that
                    // process's own initial state.
                    foreach (Tuple<string, string, int, int, string> TNIN in typeNameIndIniNew)
                        if (TNIN.Item1 == st.name)
                        {
                            XmlNode nTran = d.CreateElement("transition");
                            nTem.AppendChild(nTran);

                            XmlNode nSrc = d.CreateElement("source");
                            XmlAttribute aSrc = d.CreateAttribute("ref");
                            aSrc.Value = iniLoc;
                            nSrc.Attributes.Append(aSrc);
                            nTran.AppendChild(nSrc);
                            XmlNode nTar = d.CreateElement("target");
                            XmlAttribute aTar = d.CreateAttribute("ref");
                            iniSt = TNIN.Item5;
                            iniStInd = TNIN.Item5;
                            n0 = 0;
                            Model_S.ExtractNameInd(ref iniStInd, ref n0);
                            if (n0 > 0)
                                iniStInd = iniStInd + "_" + n0.ToString();
                            aTar.Value = nameRef[iniStInd];
                            nTar.Attributes.Append(aTar);
                            nTran.AppendChild(nTar);

                            XmlNode nLab = d.CreateElement("label");
                            XmlAttribute aLab = d.CreateAttribute("kind");
                            aLab.Value = "guard";
                            nLab.Attributes.Append(aLab);
                            // Each guard admits only the process whose myNum matches, for example
                            // myNum == 3, so every process leaves the choice for its own start
                            // state.
                            nLab.InnerText = "\nmyNum == " + TNIN.Item4.ToString() + "\n";
                            nTran.AppendChild(nLab);
                        }
                }

                // Transitions are generated per used agent, per agent index and per action
                // addressed to that agent.
                foreach (Model_S.UsedAgent agU in st.usesAgents)
                {
                    // A non-array agent parameter is treated as the single index 1.
                    int limit = 1;
                    if (agU.count > 0)
                        limit = agU.count;
                    for (int numAgentIndex = 1; numAgentIndex <= limit; numAgentIndex++)
                        for (int numAct = 0; numAct < st.actions.Count; numAct++)
                        {
                            Model_S.Action act = st.actions[numAct];
                            // Only actions whose agent matches this formal parameter produce
                            // transitions for it.
                            if (act.agentTypeOrParam == agU.formalActualParam)
                            {
                                // Fills the static list Model_S.action_tuples_Server with the
                                // concrete source and target combinations of this action for this
                                // agent index; the loop reads it at once, before the next call for
                                // another action.
                                Model_S.FindTuplesInServerVar(act, agU.formalActualParam, numAgentIndex);
                                foreach (Model_S.ActionTupleServer ats in Model_S.action_tuples_Server)
                                {
                                    XmlNode nTran = d.CreateElement("transition");
                                    nTem.AppendChild(nTran);

                                    XmlNode nSrc = d.CreateElement("source");
                                    XmlAttribute aSrc = d.CreateAttribute("ref");
                                    // Source is the state location looked up by name; an unknown
                                    // state name throws here.
                                    aSrc.Value = nameRef[ats.state];
                                    nSrc.Attributes.Append(aSrc);
                                    nTran.AppendChild(nSrc);
                                    XmlNode nTar = d.CreateElement("target");
                                    XmlAttribute aTar = d.CreateAttribute("ref");
                                    // typeTarget 1 is one direct transition to the continuation
                                    // state. Type 2 passes through the _act_ location. Type 3
                                    // passes through _act_ and then _end_, which happens only for
                                    // a timed, non-urgent hand-off to another server with channel
                                    // bounds.
                                    int typeTarget;
                                    if (!timed && (!agTagsCheckBox.Checked || ats.action.continServ == ""))
                                        typeTarget = 1;
                                    else if (timed && model_S.channelBounds != null && ats.action.continServ != "" && !ats.action.urgentTime)
                                        typeTarget = 3;
                                    else
                                        typeTarget = 2;
                                    if (typeTarget == 1)
                                    {
                                        aTar.Value = nameRef[ats.contState];
                                        nTar.Attributes.Append(aTar);
                                        nTran.AppendChild(nTar);
                                    }
                                    else
                                    {
                                        XmlNode nTar2 = d.CreateElement("target");
                                        XmlAttribute aTar2 = d.CreateAttribute("ref");
                                        // Rebuilds the _act_ id from the same parts as the
                                        // location. Each repeater value of 0 or more is appended,
                                        // and negative values mark unused repeaters and are
                                        // skipped.
                                        aTar2.Value = act.serverState + normInd(act, act.serverStateInd, ats.rep1, ats.rep2, ats.rep3);
                                        aTar2.Value += "_act_" + act.actionNr.ToString();
                                        if (ats.rep1 >= 0)
                                            aTar2.Value += "_" + ats.rep1.ToString();
                                        if (ats.rep2 >= 0)
                                            aTar2.Value += "_" + ats.rep2.ToString();
                                        if (ats.rep3 >= 0)
                                            aTar2.Value += "_" + ats.rep3.ToString();
                                        aTar2.Value += "_" + act.continState + normInd(act, act.continStateInd, ats.rep1, ats.rep2, ats.rep3);
                                        nTar2.Attributes.Append(aTar2);
                                        nTran.AppendChild(nTar2);
                                    }
                                    // With channels, the first transition waits to receive on co_,
                                    // so the action starts only when the channel process delivers
                                    // the agent's message.
                                    if (timed && model_S.channelBounds != null)
                                    {
                                        XmlNode nLabe2 = d.CreateElement("label");
                                        XmlAttribute aLabe2 = d.CreateAttribute("kind");
                                        aLabe2.Value = "synchronisation";
                                        nLabe2.Attributes.Append(aLabe2);
                                        nLabe2.InnerText = "co_" + ats.agent + "_" + st.name + "?";
                                        nTran.AppendChild(nLabe2);
                                    }
                                    XmlNode nLabe = d.CreateElement("label");
                                    XmlAttribute aLabe = d.CreateAttribute("kind");
                                    aLabe.Value = "guard";
                                    nLabe.Attributes.Append(aLabe);
                                    // The guard is assembled from optional instance and timer
                                    // conditions, each ending in &&, and the service test closes
                                    // it.
                                    sParam = "\n";
                                    if (timed && (act.instNr > 0 || act.modulo > 0))
                                    {
                                        // Restricts the action to some processes. With modulo 2
                                        // and instNr 1 it reads myNum%2 == 1, or != when except is
                                        // set; without a modulo it compares myNum to instNr
                                        // directly.
                                        sParam += "\nmyNum";
                                        if (act.modulo > 0)
                                            sParam += "%" + act.modulo.ToString();
                                        if (act.except)
                                            sParam += " != ";
                                        else
                                            sParam += " == ";
                                        sParam += act.instNr.ToString() + " &&\n";
                                    }
                                    // Timer guard on clk; lower 2 with lowerTimerCondEQ and upper
                                    // 5 without upperTimerCondEQ give clk >= 2 && clk < 5 &&.
                                    if (timed && (act.lowerTimerCond > 0 || act.upperTimerCond > 0 || act.lowerTimerCondEQ || act.upperTimerCondEQ))
                                    {
                                        // Equal lower and upper bounds collapse into one equality
                                        // test, such as clk == 3.
                                        if (act.lowerTimerCond == act.upperTimerCond)
                                            sParam += "clk == " + act.lowerTimerCond.ToString() + " &&";
                                        else
                                        {
                                            if (act.lowerTimerCondEQ)
                                                sParam += "clk >= " + act.lowerTimerCond.ToString() + " && ";
                                            else
                                                sParam += "clk > " + act.lowerTimerCond.ToString() + " && ";
                                            if (act.upperTimerCondEQ)
                                                sParam += "clk <= " + act.upperTimerCond.ToString() + " &&";
                                            else
                                                sParam += "clk < " + act.upperTimerCond.ToString() + " &&";
                                            sParam += "\n";
                                        }
                                    }
                                    // The closing conjunct requires the agent's request variable
                                    // to hold this action's service, for example ag_1_T == T_req.
                                    sParam += ats.agent + "_" + st.name + " == " + st.name + "_" + ats.service + "\n";
                                    nLabe.InnerText = sParam;
                                    nTran.AppendChild(nLabe);

                                    if (typeTarget == 1)
                                    {
                                        XmlNode nLabe3 = d.CreateElement("label");
                                        XmlAttribute aLabe3 = d.CreateAttribute("kind");
                                        aLabe3.Value = "assignment";
                                        nLabe3.Attributes.Append(aLabe3);
                                        // When the continuation stays on the same server, the
                                        // agent's variable is set to the new service and c is
                                        // reset.
                                        if (ats.contServer == st.name)
                                        {
                                            sParam = "\n" + ats.agent + "_" + st.name + " = " + ats.contServer + "_" + ats.contService;
                                            sParam += ",\nc=0";
                                            if (act.timerReset)
                                                sParam += ",\nclk=0";
                                        }
                                        else
                                        {
                                            // Otherwise this server's variable is cleared to none,
                                            // and the request is written into the variable that
                                            // refers to the continuation server.
                                            sParam = "\n" + ats.agent + "_" + st.name + " = none";
                                            if (ats.contServer != "")
                                            {
                                                sParam += ",\n";
                                                if (st.name != ats.contServer)
                                                    sParam += st.name + "_";
                                                sParam += ats.agent + "_" + ats.contServer;
                                                bool nnn = false;
                                                // Only the first pair whose server name equals the
                                                // action's continuation server supplies the type of
                                                // the new service constant.
                                                foreach (Model_S.AgServPair a in model_S.ag_serv_pairs)
                                                {
                                                    if (a.contServerName == act.continServ && !nnn)
                                                    {
                                                        sParam += " = " + a.contServerType + "_" + ats.contService;
                                                        nnn = true;
                                                    }
                                                }
                                            }
                                            sParam += ",\nc=0";
                                            if (act.timerReset)
                                                sParam += ",\nclk=0";
                                        }
                                        // With tags on, the agent's tag is set to none on this
                                        // transition.
                                        if (agTagsCheckBox.Checked)
                                            sParam += ",\n" + ats.agent + "_=none";
                                        sParam += "\n";
                                        nLabe3.InnerText = sParam;
                                        nTran.AppendChild(nLabe3);
                                    }
                                    else
                                    {
                                        //below is for typeTarget == 2 and typeTarget == 3 - typeTarget == 2 is just a new target, typeTarget == 3 is after two transitions
                                        XmlNode nLabe3 = d.CreateElement("label");
                                        XmlAttribute aLabe3 = d.CreateAttribute("kind");
                                        aLabe3.Value = "assignment";
                                        nLabe3.Attributes.Append(aLabe3);
                                        if (ats.contServer == st.name)
                                        {
                                            sParam = "\n" + ats.agent + "_" + st.name + " = " + ats.contServer + "_" + ats.contService;
                                            sParam += ",\nc=0";
                                            if (act.timerReset)
                                                sParam += ",\nclk=0";
                                        }
                                        else
                                        {
                                            sParam = "\n" + ats.agent + "_" + st.name + " = none";
                                            sParam += ",\nc=0";
                                            if (act.timerReset)
                                                sParam += ",\nclk=0";
                                        }
                                        if (agTagsCheckBox.Checked)
                                            sParam += ",\n" + ats.agent + "_=none";
                                        sParam += "\n";
                                        nLabe3.InnerText = sParam;
                                        nTran.AppendChild(nLabe3);
                                    }

                                    // The continuation transition leaves the _act_ location built
                                    // with the same id parts as its target above.
                                    if (typeTarget > 1)
                                    {
                                        bool nnn = false;
                                        string nS;
                                        // create a new transition for the continuation
                                        XmlNode nTran2 = d.CreateElement("transition");
                                        nTem.AppendChild(nTran2);
                                        XmlNode nSrc2 = d.CreateElement("source");
                                        XmlAttribute aSrc2 = d.CreateAttribute("ref");
                                        aSrc2.Value = act.serverState + normInd(act, act.serverStateInd, ats.rep1, ats.rep2, ats.rep3);
                                        aSrc2.Value += "_act_" + act.actionNr.ToString();
                                        if (ats.rep1 >= 0)
                                            aSrc2.Value += "_" + ats.rep1.ToString();
                                        if (ats.rep2 >= 0)
                                            aSrc2.Value += "_" + ats.rep2.ToString();
                                        if (ats.rep3 >= 0)
                                            aSrc2.Value += "_" + ats.rep3.ToString();
                                        aSrc2.Value += "_" + act.continState + normInd(act, act.continStateInd, ats.rep1, ats.rep2, ats.rep3);
                                        nSrc2.Attributes.Append(aSrc2);
                                        nTran2.AppendChild(nSrc2);

                                        XmlNode nTar2 = d.CreateElement("target");
                                        XmlAttribute aTar2 = d.CreateAttribute("ref");
                                        // It goes straight to the continuation state unless the
                                        // two-step channel case applies, in which case it goes to
                                        // the _end_ location.
                                        if (ats.action.continServ == "" || model_S.channelBounds == null || ats.action.urgentTime)
                                            aTar2.Value = nameRef[ats.contState];
                                        else
                                        {
                                            aTar2.Value = act.serverState + normInd(act, act.serverStateInd, ats.rep1, ats.rep2, ats.rep3);
                                            aTar2.Value += "_end_" + act.actionNr.ToString();
                                            if (ats.rep1 >= 0)
                                                aTar2.Value += "_" + ats.rep1.ToString();
                                            if (ats.rep2 >= 0)
                                                aTar2.Value += "_" + ats.rep2.ToString();
                                            if (ats.rep3 >= 0)
                                                aTar2.Value += "_" + ats.rep3.ToString();
                                            aTar2.Value += "_" + act.continState + normInd(act, act.continStateInd, ats.rep1, ats.rep2, ats.rep3);
                                        }
                                        nTar2.Attributes.Append(aTar2);
                                        nTran2.AppendChild(nTar2);

                                        // Timed continuations without channel bounds, or with an
                                        // urgent action, end with a send: on cs_ when the same
                                        // server continues, otherwise on ci_.
                                        if (timed && (model_S.channelBounds == null || ats.action.urgentTime) && ats.contServer != "")
                                        {
                                            XmlNode nLabe2b = d.CreateElement("label");
                                            XmlAttribute aLabe2b = d.CreateAttribute("kind");
                                            aLabe2b.Value = "synchronisation";
                                            nLabe2b.Attributes.Append(aLabe2b);
                                            if (ats.contServer == st.name)
                                                nLabe2b.InnerText = "cs_" + ats.agent + "_" + ats.contServer + "!";
                                            else
                                                nLabe2b.InnerText = "ci_" + ats.agent + "_" + ats.contServer + "!";
                                            nTran2.AppendChild(nLabe2b);
                                        }
                                        else
                                        {
                                            // Otherwise the exit is guarded on c. lowerTime 1 with
                                            // lowerTimeEQ and upperTime 4 without upperTimeEQ
                                            // gives c>=1 && c<4, and equal bounds of 3 give c==3.
                                            XmlNode nLabel0b = d.CreateElement("label");
                                            XmlAttribute aLabel0b = d.CreateAttribute("kind");
                                            aLabel0b.Value = "guard";
                                            nLabel0b.Attributes.Append(aLabel0b);
                                            nS = "\n";
                                            if (act.upperTime == act.lowerTime)
                                                nS += "c==" + act.lowerTime.ToString() + "\n";
                                            else
                                            {
                                                if (act.lowerTimeEQ)
                                                    nS += "c>=" + act.lowerTime.ToString();
                                                else
                                                    nS += "c>" + act.lowerTime.ToString();
                                                if (act.upperTimeEQ)
                                                    nS += " && c<=" + act.upperTime.ToString();
                                                else
                                                    nS += " && c<" + act.upperTime.ToString();
                                                nS += "\n";
                                            }
                                            nLabel0b.InnerText = nS;
                                            nTran2.AppendChild(nLabel0b);
                                        }

                                        // For type 2 this transition completes the step: it resets
                                        // c, hands the request to the continuation server, and
                                        // optionally resets clk and sets the tag.
                                        if (typeTarget == 2)
                                        {
                                            XmlNode nLabel2b = d.CreateElement("label");
                                            XmlAttribute aLabel2b = d.CreateAttribute("kind");
                                            aLabel2b.Value = "assignment";
                                            nLabel2b.Attributes.Append(aLabel2b);
                                            nS = "c=0";
                                            if (ats.contServer == st.name)
                                                nS += "," + ats.agent + "_" + st.name + " = " + ats.contServer + "_" + ats.contService;
                                            else if (ats.contServer != "")
                                            {
                                                nS += ",";
                                                if (st.name != ats.contServer)
                                                    nS += st.name + "_";
                                                nS += ats.agent + "_" + ats.contServer;
                                                nnn = false;
                                                foreach (Model_S.AgServPair a in model_S.ag_serv_pairs)
                                                {
                                                    if (a.contServerName == act.continServ && !nnn)
                                                    {
                                                        nS += " = " + a.contServerType + "_" + ats.contService;
                                                        nnn = true;
                                                    }
                                                }
                                            }
                                            if (act.timerReset)
                                                nS += ",\nclk=0";
                                            // With tags on, the agent's tag becomes the
                                            // continuation service's tag, or agTerm when the
                                            // action has no continuation server.
                                            if (agTagsCheckBox.Checked)
                                                if (ats.contServer != "")
                                                {
                                                    // The server type comes from this template for a
                                                    // same-server continuation, otherwise from the last
                                                    // usesServers entry naming the continuation; it
                                                    // stays empty if none matches.
                                                    string serverTy = "";
                                                    if (ats.contServer == st.name)
                                                        serverTy = st.name;
                                                    else
                                                        foreach (Model_S.UsedServer uss in st.usesServers)
                                                        {
                                                            if (uss.formalActualParam == act.continServ)
                                                                serverTy = uss.serverType;
                                                        }
                                                    nS += ",\n" + ats.agent + "_=" + serverTy + "_" + ats.contService + "_";
                                                }
                                                else
                                                    nS += ",\n" + ats.agent + "_=agTerm";
                                            nS += "\n";
                                            nLabel2b.InnerText = nS;
                                            nTran2.AppendChild(nLabel2b);
                                        }
                                        else
                                        {
                                            XmlNode nLabel2b = d.CreateElement("label");
                                            XmlAttribute aLabel2b = d.CreateAttribute("kind");
                                            aLabel2b.Value = "assignment";
                                            nLabel2b.Attributes.Append(aLabel2b);
                                            // For type 3 the middle transition only resets c; the
                                            // hand-off happens on the next one.
                                            nS = "c=0";
                                            nLabel2b.InnerText = nS;
                                            nTran2.AppendChild(nLabel2b);
                                        }

                                        if (typeTarget == 3)
                                        {
                                            // The third transition runs from the _end_ location to
                                            // the continuation state, carrying the hand-off
                                            // assignments and the send.
                                            XmlNode nTran2b = d.CreateElement("transition");
                                            nTem.AppendChild(nTran2b);

                                            XmlNode nSrc2b = d.CreateElement("source");
                                            XmlAttribute aSrc2b = d.CreateAttribute("ref");
                                            aSrc2b.Value = act.serverState + normInd(act, act.serverStateInd, ats.rep1, ats.rep2, ats.rep3);
                                            aSrc2b.Value += "_end_" + act.actionNr.ToString();
                                            if (ats.rep1 >= 0)
                                                aSrc2b.Value += "_" + ats.rep1.ToString();
                                            if (ats.rep2 >= 0)
                                                aSrc2b.Value += "_" + ats.rep2.ToString();
                                            if (ats.rep3 >= 0)
                                                aSrc2b.Value += "_" + ats.rep3.ToString();
                                            aSrc2b.Value += "_" + act.continState + normInd(act, act.continStateInd, ats.rep1, ats.rep2, ats.rep3);
                                            nSrc2b.Attributes.Append(aSrc2b);
                                            nTran2b.AppendChild(nSrc2b);

                                            XmlNode nTar2b = d.CreateElement("target");
                                            XmlAttribute aTar2b = d.CreateAttribute("ref");
                                            aTar2b.Value = nameRef[ats.contState];
                                            nTar2b.Attributes.Append(aTar2b);
                                            nTran2b.AppendChild(nTar2b);

                                            XmlNode nLabel0b2 = d.CreateElement("label");
                                            XmlAttribute aLabel0b2 = d.CreateAttribute("kind");
                                            aLabel0b2.Value = "assignment";
                                            nLabel0b2.Attributes.Append(aLabel0b2);
                                            // Same hand-off text as the type 2 case, beginning
                                            // with a newline; the first matching pair again gives
                                            // the service type.
                                            nS = "\nc=0";
                                            if (ats.contServer != "")
                                            {
                                                nS += ",\n";
                                                if (st.name != ats.contServer)
                                                    nS += st.name + "_";
                                                nS += ats.agent + "_" + ats.contServer;
                                                nnn = false;
                                                foreach (Model_S.AgServPair a in model_S.ag_serv_pairs)
                                                {
                                                    if (a.contServerName == act.continServ && !nnn)
                                                    {
                                                        nS += " = " + a.contServerType + "_" + ats.contService;
                                                        nnn = true;
                                                    }
                                                }
                                            }
                                            if (act.timerReset)
                                                nS += ",\nclk=0";
                                            // Sets the tag from the continuation service, with the
                                            // server type resolved as in the type 2 case.
                                            if (agTagsCheckBox.Checked)
                                            {
                                                string serverTy = "";
                                                if (ats.contServer == st.name)
                                                    serverTy = st.name;
                                                else
                                                    foreach (Model_S.UsedServer uss in st.usesServers)
                                                    {
                                                        if (uss.formalActualParam == act.continServ)
                                                            serverTy = uss.serverType;
                                                    }
                                                nS += ",\n" + ats.agent + "_=" + serverTy + "_" + ats.contService + "_";
                                            }
                                            nLabel0b2.InnerText = nS;
                                            nTran2b.AppendChild(nLabel0b2);

                                            // The send ends the two-step hand-off, on cs_ for the
                                            // same server and on ci_ for another one.
                                            XmlNode nLabe2b = d.CreateElement("label");
                                            XmlAttribute aLabe2b = d.CreateAttribute("kind");
                                            aLabe2b.Value = "synchronisation";
                                            nLabe2b.Attributes.Append(aLabe2b);
                                            if (ats.contServer == st.name)
                                                nLabe2b.InnerText = "cs_" + ats.agent + "_" + ats.contServer + "!";
                                            else
                                                nLabe2b.InnerText = "ci_" + ats.agent + "_" + ats.contServer + "!";
                                            nTran2b.AppendChild(nLabe2b);
                                        }
                                    }
                                }
                            }
                        }
                }
            }

            //Now with channels
            if (timed && model_S.channelBounds != null)
            {
                // This template is the default channel, built from the first bound with no target
                // server. If no such bound exists, its delay is 0, as in the timed search.
                XmlNode nTem2 = d.CreateElement("template");
                // done marks that a channel template has been chosen for the current target.
                bool done = false;
                n.AppendChild(nTem2);
                //default channel
                done = false;
                // The default bounds are inclusive on both sides and otherwise default; they are
                // replaced by the first bound that has no target server.
                Model_S.ChanBounds defBounds = new Model_S.ChanBounds { lowerTimeBoundEQ = true, upperTimeBoundEQ = true };
                foreach (Model_S.ChanBounds b in model_S.channelBounds)
                    if (!done && b.serverTo == "")
                    {
                        done = true;
                        defBounds = b;
                    }
                // defChannel is always created here and recorded as the entry with empty names, so
                // pairs without a more specific channel can fall back to it.
                CreateChannel(ref d, ref nTem2, "defChannel", defBounds);
                AddToChannelList("", 0, "", 0, defBounds, 0);
                //generic channels
                for (int numSv = 0; numSv < model_S.serverVars.Count; numSv++)
                {
                    Model_S.ServerVar sv = model_S.serverVars[numSv];
                    if (sv.count == 0)
                    {
                        //no array
                        XmlNode nTem = null;
                        done = false;
                        // Only the first bound that targets this variable and has no source
                        // creates its channel template, named name_Channel.
                        foreach (Model_S.ChanBounds b in model_S.channelBounds)
                            if (!done && b.serverTo == sv.name && b.serverFrom == "")
                            {
                                nTem = d.CreateElement("template");
                                n.AppendChild(nTem);
                                done = true;
                                CreateChannel(ref d, ref nTem, sv.name + "_Channel", b);
                                AddToChannelList(sv.name, 0, "", 0, b, 0);
                            }
                        // Source-specific bounds with no channel of this server's own get a copy of
                        // the default bound retargeted to this server, as for an array.
                        if (!done && model_S.channelBounds.Exists(b => b.serverTo == sv.name && b.serverFrom != ""))
                        {
                            nTem = CreateDefaultCopyChannel(ref d, n, defBounds, sv.name, 0);
                            done = true;
                        }
                        // Every source-specific bound targeting this variable is added to its
                        // channel, but only once a channel exists for it.
                        if (done)
                            foreach (Model_S.ChanBounds b in model_S.channelBounds)
                                if (b.serverTo == sv.name && b.serverFrom != "")
                                {
                                    AddToChannel(sv, ref d, ref nTem, b);
                                }
                    }
                    else
                    {
                        // Array variables are handled per instance, and an instance may get its
                        // own channel template.
                        for (int numI = 0; numI < sv.servInstances.Count; numI++)
                        {
                            Model_S.ServerInstance si = sv.servInstances[numI];
                            XmlNode nTem = null;
                            done = false;
                            // Up to four passes run in priority order: exact index, same residue
                            // under a modulo, every index except one, and every residue except
                            // one. A later pass runs only if the earlier ones found nothing. With
                            // moduloTo 2 and servToInst 3, instance 5 matches because 5%2 equals
                            // 3%2.
                            foreach (Model_S.ChanBounds b in model_S.channelBounds)
                                if (!done && sv.name == b.serverTo && si.servInd == b.servToInst && b.moduloTo == 0 && !b.exceptTo && b.serverFrom == "")
                                {
                                    nTem = d.CreateElement("template");
                                    n.AppendChild(nTem);
                                    done = true;
                                    CreateChannel(ref d, ref nTem, sv.name + "_" + si.servInd.ToString() + "_Channel", b);
                                    AddToChannelList(sv.name, si.servInd, "", 0, b, 0);
                                }
                            if (!done)
                                foreach (Model_S.ChanBounds b in model_S.channelBounds)
                                    if (!done && sv.name == b.serverTo && b.moduloTo != 0 && !b.exceptTo && si.servInd % b.moduloTo == b.servToInst % b.moduloTo && b.serverFrom == "")
                                    {
                                        nTem = d.CreateElement("template");
                                        n.AppendChild(nTem);
                                        done = true;
                                        CreateChannel(ref d, ref nTem, sv.name + "_" + si.servInd.ToString() + "_Channel", b);
                                        AddToChannelList(sv.name, si.servInd, "", 0, b, 0);
                                    }
                            if (!done)
                                foreach (Model_S.ChanBounds b in model_S.channelBounds)
                                    if (!done && sv.name == b.serverTo && b.exceptTo && b.moduloTo == 0 && si.servInd != b.servToInst && b.serverFrom == "")
                                    {
                                        nTem = d.CreateElement("template");
                                        n.AppendChild(nTem);
                                        done = true;
                                        CreateChannel(ref d, ref nTem, sv.name + "_" + si.servInd.ToString() + "_Channel", b);
                                        AddToChannelList(sv.name, si.servInd, "", 0, b, 0);
                                    }
                            if (!done)
                                foreach (Model_S.ChanBounds b in model_S.channelBounds)
                                    if (!done && sv.name == b.serverTo && b.exceptTo && b.moduloTo != 0 && si.servInd % b.moduloTo != b.servToInst % b.moduloTo && b.serverFrom == "")
                                    {
                                        nTem = d.CreateElement("template");
                                        n.AppendChild(nTem);
                                        done = true;
                                        CreateChannel(ref d, ref nTem, sv.name + "_" + si.servInd.ToString() + "_Channel", b);
                                        AddToChannelList(sv.name, si.servInd, "", 0, b, 0);
                                    }
                            //try array ref
                            bool hasDo = false;
                            // A bound with index 0, no modulo and no source is for the whole
                            // array. The first instance creates name_Channel; later instances find
                            // it in the list and go through ReplaceInChannel instead.
                            foreach (Model_S.ChanBounds b in model_S.channelBounds)
                                if (!hasDo && sv.name == b.serverTo && b.servToInst == 0 && b.moduloTo == 0 && b.serverFrom == "")
                                {
                                    if (ChannelInList(sv.name, 0, "", 0))
                                    {
                                        hasDo = true;
                                        ReplaceInChannel(sv, ref d, n, ref nTem, b);
                                    }
                                    else
                                    {
                                        XmlNode nTem2b = d.CreateElement("template");
                                        n.AppendChild(nTem2b);
                                        hasDo = true;
                                        CreateChannel(ref d, ref nTem2b, sv.name + "_Channel", b);
                                        AddToChannelList(sv.name, 0, "", 0, b, 0);
                                    }
                                }

                            // hasB notes a source-specific bound for this very instance;
                            // hasGeneric notes one for the whole array.
                            bool hasB = false;
                            bool hasGeneric = false;
                            foreach (Model_S.ChanBounds b in model_S.channelBounds)
                            {
                                if (sv.name == b.serverTo && b.servToInst == si.servInd && b.serverFrom != "")
                                    hasB = true;
                                if (sv.name == b.serverTo && b.servToInst == 0 && b.serverFrom != "")
                                    hasGeneric = true;
                            }
                            // Source-specific bounds for the whole array need a generic channel; a
                            // copy of the default is made when none is listed yet.
                            if (hasGeneric && !hasDo)
                            {
                                if (ChannelInList(sv.name, 0, "", 0))
                                    hasDo = true;
                                else
                                {
                                    CreateDefaultCopyChannel(ref d, n, defBounds, sv.name, 0);
                                    hasDo = true;
                                }
                            }
                            // An instance with its own source-specific bound but no channel of its
                            // own gets a copy of the default, retargeted to that instance.
                            if (hasB && !done)
                            {
                                nTem = CreateDefaultCopyChannel(ref d, n, defBounds, sv.name, si.servInd);
                                done = true;
                            }

                            // Each applicable source-specific bound is added to whichever channel
                            // FindChannel locates for it, generic or per instance.
                            foreach (Model_S.ChanBounds b in model_S.channelBounds)
                                if (b.serverTo == sv.name && b.serverFrom != "" && (b.servToInst == 0 || b.servToInst == si.servInd))
                                {
                                    nTem = FindChannel(n, b);
                                    AddToChannel(sv, ref d, ref nTem, b);
                                }
                        }
                    }
                }
            }

            // The sorted order decides the order in which cii_ channels are declared and passed
            // below.
            if (channelBoundsList != null)
                channelBoundsList.Sort(CompareChannels);

            // One entry per agent/server pairing, collected while the request variables are
            // declared; it drives both the ch_ channel instantiations and the start of the system
            // line.
            List<AgServPair> iniMess = new List<AgServPair>();
            XmlNode nSys = d.CreateElement("system");
            sParam = "\n";
            // This first system pass declares one request variable per agent reference of each
            // server process.
            for (int nSv = 0; nSv < model_S.serverVars.Count; nSv++)
            {
                Model_S.ServerVar sv = model_S.serverVars[nSv];
                int inc = 1;
                if (sv.count > 0)
                    inc = sv.count;
                for (int nTy = 0; nTy < model_S.serverTypes.Count; nTy++)
                    if (model_S.serverTypes[nTy].name == model_S.serverVars[nSv].serverType)
                    {
                        Model_S.ServerType st = model_S.serverTypes[nTy];
                        for (int np = 0; np < inc; np++)
                        {
                            Model_S.ServerInstance si = sv.servInstances[np];
                            // Refreshes model_S.formalActualPairs for this type and instance; only
                            // pairs marked ifAgent produce variables.
                            model_S.FindPairsInServerTypes(model_S.serverTypes[nTy], false);
                            model_S.findFormalActualPairs_Server(model_S.serverTypes[nTy], sv, si);
                            for (int lp = 0; lp < model_S.formalActualPairs.Count; lp++)
                                if (model_S.formalActualPairs[lp].ifAgent)
                                {
                                    // For instance 2 of srv, s1 is srv_2 and is used in
                                    // identifiers, s1b is srv[2] and is compared with the agent's
                                    // initial server, and s1a is srv, kept bare for channel
                                    // lookups.
                                    string s1 = sv.name;
                                    string s1a = s1;
                                    string s1b = s1;
                                    int i1 = si.servInd;
                                    string s2 = model_S.formalActualPairs[lp].actualParam;
                                    string s2a = s2;
                                    string s2b = s2;
                                    int i2 = model_S.formalActualPairs[lp].actualParamInd;
                                    if (i2 > 0)
                                    {
                                        s2 = s2 + "_" + i2.ToString();
                                        s2b = s2b + "[" + i2.ToString() + "]";
                                    }

                                    if (i1 > 0)
                                    {
                                        s1 = s1 + "_" + i1.ToString();
                                        s1b = s1b + "[" + i1.ToString() + "]";
                                    }

                                    // Declares a variable such as T_service ag_1_srv_2; the
                                    // template receives it through its agent reference parameter.
                                    sParam += st.name + "_service " + s2 + "_" + s1 + " = ";

                                    // The last agent variable with this name is used; the actual
                                    // parameter must name an existing agent variable, or the count
                                    // access throws.
                                    Model_S.AgentVar av = null;
                                    for (int n0 = 0; n0 < model_S.agentVars.Count; n0++)
                                        if (model_S.agentVars[n0].name == s2a)
                                            av = model_S.agentVars[n0];
                                    // A non-array agent uses its only instance; otherwise the
                                    // instance whose index matches the actual parameter index is
                                    // taken.
                                    Model_S.AgentInstance ainst = null;
                                    if (av.count == 0)
                                        ainst = av.agInstances[0];
                                    else
                                    {
                                        for (int n0 = 0; n0 < av.agInstances.Count; n0++)
                                            if (av.agInstances[n0].agInd == i2)
                                                ainst = av.agInstances[n0];
                                    }
                                    // The variable starts as none unless the agent starts at
                                    // exactly this server instance. If it does, the initial
                                    // service is converted to constant form, so an agent starting
                                    // at srv[2] with service req[3] gets T_req_3.
                                    if (ainst.iniServer != s1b)
                                        sParam += "none;\n";
                                    else
                                    {
                                        string iSer = ainst.iniService;
                                        int ii = 0;
                                        Model_S.ExtractNameInd(ref iSer, ref ii);
                                        if (ii > 0)
                                            iSer = iSer + "_" + ii.ToString();
                                        sParam += st.name + "_" + iSer + ";\n";
                                    }

                                    // Each pairing gets its three urgent channels, and iniMess
                                    // records whether the channel process should start with the
                                    // agent's first message.
                                    if (timed && model_S.channelBounds != null)
                                    {
                                        sParam += "urgent chan co_" + s2 + "_" + s1 + ";\n";
                                        sParam += "urgent chan cs_" + s2 + "_" + s1 + ";\n";
                                        sParam += "urgent chan ci_" + s2 + "_" + s1 + ";\n";
                                        if (ainst.iniServer != s1b)
                                            iniMess.Add(new AgServPair(s2a, i2, s1a, i1, false));
                                        else
                                            iniMess.Add(new AgServPair(s2a, i2, s1a, i1, true));

                                        // Extra cii_ channels are declared for every source that
                                        // has bounds towards this instance, or towards the whole
                                        // array when the instance has no channel of its own.
                                        if (ChannelInList(sv.name, si.servInd, "", 0))
                                        {
                                            foreach (Model_S.ChannelToFrom c in channelBoundsList)
                                                if (c.toServ == sv.name && c.toInd == si.servInd && c.fromServ != "")
                                                    if (c.fromInd == 0)
                                                        sParam += "urgent chan cii_" + c.fromServ + "_" + s2 + "_" + s1 + ";\n";
                                                    else
                                                        sParam += "urgent chan cii_" + c.fromServ + "_" + c.fromInd.ToString() + "_" + s2 + "_" + s1 + ";\n";
                                        }
                                        else
                                            if (ChannelInList(sv.name, 0, "", 0))
                                        {
                                            foreach (Model_S.ChannelToFrom c in channelBoundsList)
                                                if (c.toServ == sv.name && c.toInd == 0 && c.fromServ != "")
                                                    if (c.fromInd == 0)
                                                        sParam += "urgent chan cii_" + c.fromServ + "_" + s2 + "_" + s1 + ";\n";
                                                    else
                                                        sParam += "urgent chan cii_" + c.fromServ + "_" + c.fromInd.ToString() + "_" + s2 + "_" + s1 + ";\n";
                                        }
                                    }
                                }
                        }
                    }
            }
            if (agTagsCheckBox.Checked)
            {
                sParam += "\n";
                // agent variables with service tags
                foreach (Model_S.AgentVar av in model_S.agentVars)
                {
                    // Declares each agent's tag variable, named after the agent with a trailing
                    // underscore.
                    sParam += "services " + av.name + "_";
                    if (av.count == 0)
                    {
                        // The tag's server type is that of the server variable named by the
                        // agent's initial server with its index removed; it stays empty if no
                        // variable matches.
                        string iSer = av.agInstances[0].iniServer;
                        int ii = 0;
                        Model_S.ExtractNameInd(ref iSer, ref ii);
                        string serverTy = "";
                        foreach (Model_S.ServerVar ss in model_S.serverVars)
                            if (ss.name == iSer)
                                serverTy = ss.serverType;
                        string iService = av.agInstances[0].iniService;
                        ii = 0;
                        Model_S.ExtractNameInd(ref iService, ref ii);
                        if (ii > 0)
                            iService = iService + "_" + ii.ToString();
                        sParam += "=" + serverTy + "_" + iService + "_;\n";

                    }
                    else
                    {
                        // Arrays get count+1 slots with none at index 0, so agent indices 1 to
                        // count address them directly. For count 2 this gives
                        // [3]={none,T_a_,T_b_}.
                        sParam += "[" + (av.count + 1).ToString() + "]={none";
                        foreach (Model_S.AgentInstance ai in av.agInstances)
                        {
                            string iSer = ai.iniServer;
                            int ii = 0;
                            Model_S.ExtractNameInd(ref iSer, ref ii);
                            string serverTy = "";
                            foreach (Model_S.ServerVar ss in model_S.serverVars)
                            {
                                if (ss.name == iSer)
                                    serverTy = ss.serverType;
                            }
                            string iService = ai.iniService;
                            ii = 0;
                            Model_S.ExtractNameInd(ref iService, ref ii);
                            if (ii > 0)
                                iService = iService + "_" + ii.ToString();
                            sParam += "," + serverTy + "_" + iService + "_";
                        }
                        sParam += "};\n";
                    }
                }
            }

            sParam += "\n";

            // channels
            if (timed && model_S.channelBounds != null)
            {
                // One channel process per pairing. It uses the instance's own template, then the
                // array's generic one, then defChannel.
                foreach (AgServPair a in iniMess)
                {
                    if (ChannelInList(a.servName, a.servInd, "", 0))
                    {
                        // a.server already carries the index, so this names templates such as
                        // srv_2_Channel, matching the name given when the per-instance channel was
                        // created.
                        sParam += "ch_" + a.agent + "_" + a.server + "=" + a.server + "_Channel(";
                        if (a.iniMess)
                            sParam += "true";
                        else
                            sParam += "false";
                        sParam += ",ci_" + a.agent + "_" + a.server + ",cs_" + a.agent + "_" + a.server + ",co_" + a.agent + "_" + a.server;
                        // Extra cii_ arguments are added by parameter position, starting at 4.
                        // Entries with numPars 4 and 5 both get added, but with only 4 and 6
                        // present the loop stops after 4.
                        int m = 4;
                        do
                        {
                            bool cont = false;
                            foreach (Model_S.ChannelToFrom c in channelBoundsList)
                            {
                                if (c.toServ == a.servName && c.toInd == a.servInd && c.fromServ != "" && c.numPars == m)
                                {
                                    cont = true;
                                    sParam += ",cii_" + c.fromServ + "_";
                                    if (c.fromInd > 0)
                                        sParam += c.fromInd.ToString() + "_";
                                    sParam += a.agent + "_" + a.server;
                                }
                            }
                            if (cont)
                                m++;
                            else
                                m = -1;
                        } while (m > 0);
                        sParam += ");\n";
                    }
                    else
                    if (ChannelInList(a.servName, 0, "", 0))
                    {
                        // The generic template is named from the bare server name, while the
                        // channels passed to it keep the indexed names.
                        sParam += "ch_" + a.agent + "_" + a.server + "=" + a.servName + "_Channel(";
                        if (a.iniMess)
                            sParam += "true";
                        else
                            sParam += "false";
                        sParam += ",ci_" + a.agent + "_" + a.server + ",cs_" + a.agent + "_" + a.server + ",co_" + a.agent + "_" + a.server;
                        int m = 4;
                        do
                        {
                            bool cont = false;
                            foreach (Model_S.ChannelToFrom c in channelBoundsList)
                            {
                                if (c.toServ == a.servName && c.toInd == 0 && c.fromServ != "" && c.numPars == m)
                                {
                                    cont = true;
                                    sParam += ",cii_" + c.fromServ + "_";
                                    if (c.fromInd > 0)
                                        sParam += c.fromInd.ToString() + "_";
                                    sParam += a.agent + "_" + a.server;
                                }
                            }
                            if (cont)
                                m++;
                            else
                                m = -1;
                        } while (m > 0);
                        sParam += ");\n";
                    }
                    else
                        sParam += "ch_" + a.agent + "_" + a.server + "=defChannel(" + (a.iniMess ? "true" : "false") + ",ci_" +
                            a.agent + "_" + a.server + ",cs_" + a.agent + "_" + a.server + ",co_" + a.agent + "_" + a.server + ");\n";
                }
            }

            //list of servers
            sParam += "\n";
            // Second pass: instantiate the server processes. The offset is recomputed exactly as
            // in the tuple pass, so the myNum passed here matches the numbers in the choice
            // guards.
            for (int nSv = 0; nSv < model_S.serverVars.Count; nSv++)
            {
                Model_S.ServerVar sv = model_S.serverVars[nSv];
                int offst = 0;
                for (int n0 = 0; n0 < nSv; n0++)
                    if (model_S.serverVars[n0].serverType == model_S.serverVars[nSv].serverType)
                        if (model_S.serverVars[n0].count == 0)
                            offst++;
                        else
                            offst += model_S.serverVars[n0].count;
                int inc = 1;
                if (sv.count > 0)
                    inc = sv.count;
                for (int nTy = 0; nTy < model_S.serverTypes.Count; nTy++)
                    if (model_S.serverTypes[nTy].name == model_S.serverVars[nSv].serverType)
                    {
                        Model_S.ServerType st = model_S.serverTypes[nTy];
                        for (int np = 0; np < inc; np++)
                        {
                            // num collects the arguments and starts with myNum, for example 2 for
                            // instance 2 of the first variable of its type.
                            string num = "";
                            Model_S.ServerInstance si = sv.servInstances[np];
                            if (sv.servInstances.Count > 1)
                                num = (si.servInd + offst).ToString();
                            else
                                num += (offst + 1).ToString();

                            model_S.FindPairsInServerTypes(model_S.serverTypes[nTy], false);
                            model_S.findFormalActualPairs_Server(model_S.serverTypes[nTy], sv, si);
                            foreach (Model_S.AgServPair a in model_S.ag_serv_pairs)
                            {
                                string ts = "";
                                int i1 = 0;
                                int i2 = 0;
                                string t1 = "";
                                string t2 = "";
                                int inp = 0;
                                int ino = 0;
                                string trm = "";
                                // findActualforFormal resolves the agent formal to its actual name
                                // and index; the continuation server is used as is when it names
                                // this type, and resolved the same way otherwise.
                                model_S.findActualforFormal(true, a.agentName, a.agentInd,
                                    ref t1, ref inp, ref ino, ref trm);
                                if (a.contServer == model_S.serverTypes[nTy].name)
                                    ts = a.contServer;
                                else
                                    model_S.findActualforFormal(false, a.contServerName, a.contServerInd, ref ts, ref i1, ref i2, ref t2);
                                if (inp > 0)
                                    t1 = t1 + "_" + inp.ToString();
                                string ts2 = ts;
                                if (i1 > 0)
                                    ts = ts + "_" + i1.ToString();
                                // Passes the request variable named agent_server that belongs to
                                // the continuation server, matching the template's U_service
                                // reference parameter.
                                num += ", " + t1 + "_" + ts;

                                if (timed && model_S.channelBounds != null)
                                {
                                    // Four lookups, from most to least specific: exact target and
                                    // source, generic target with exact source, exact target with
                                    // generic source, then both generic. A cii_ channel named
                                    // after this server is passed when one matches, otherwise the
                                    // plain ci_ channel.
                                    if (ChannelInList(ts2, i1, sv.name, si.servInd))
                                    {
                                        num += ", cii_" + sv.name + "_";
                                        if (si.servInd > 0)
                                            num += si.servInd.ToString() + "_";
                                        num += t1 + "_" + ts;
                                    }
                                    else
                                        if (ChannelInList(ts2, 0, sv.name, si.servInd))
                                    {
                                        num += ", cii_" + sv.name + "_";
                                        if (si.servInd > 0)
                                            num += si.servInd.ToString() + "_";
                                        num += t1 + "_" + ts;
                                    }
                                    else
                                            if (ChannelInList(ts2, i1, sv.name, 0))
                                    {
                                        num += ", cii_" + sv.name + "_";
                                        num += t1 + "_" + ts;
                                    }
                                    else
                                            if (ChannelInList(ts2, 0, sv.name, 0))
                                    {
                                        num += ", cii_" + sv.name + "_";
                                        num += t1 + "_" + ts;
                                    }
                                    else
                                        num += ", ci_" + t1 + "_" + ts;
                                }
                            }

                            // Then comes the server's own request variable for each agent it
                            // serves, with co_ and cs_ in timed channel mode, in the order the
                            // template declares them.
                            for (int lp = 0; lp < model_S.formalActualPairs.Count; lp++)
                                if (model_S.formalActualPairs[lp].ifAgent)
                                {
                                    string s1 = sv.name;
                                    int i1 = si.servInd;
                                    string s2 = model_S.formalActualPairs[lp].actualParam;
                                    int i2 = model_S.formalActualPairs[lp].actualParamInd;
                                    if (i2 > 0)
                                        s2 = s2 + "_" + i2.ToString();
                                    if (i1 > 0)
                                        s1 = s1 + "_" + i1.ToString();
                                    num += ", " + s2 + "_" + s1;

                                    if (timed && model_S.channelBounds != null)
                                    {
                                        num += ", co_" + s2 + "_" + s1;
                                        num += ", cs_" + s2 + "_" + s1;
                                    }
                                }

                            // Tag arguments come last, in array-element form such as ag_[2] for
                            // the array declared with a leading none.
                            if (agTagsCheckBox.Checked)
                            {
                                for (int lp = 0; lp < model_S.formalActualPairs.Count; lp++)
                                    if (model_S.formalActualPairs[lp].ifAgent)
                                    {
                                        string s2 = model_S.formalActualPairs[lp].actualParam + "_";
                                        int i2 = model_S.formalActualPairs[lp].actualParamInd;
                                        if (i2 > 0)
                                            s2 = s2 + "[" + i2.ToString() + "]";

                                        num += ", " + s2;
                                    }
                            }

                            // Process names are the variable name or name_index. An underscore is
                            // appended when the name equals the type name, so it does not clash
                            // with the template.
                            string num2 = sv.name;
                            if (sv.count > 0)
                                num2 += "_" + (np + 1).ToString();
                            if (num2 == sv.serverType)
                                num2 += "_";
                            sParam += num2 + " = " + sv.serverType + "(" + num + ");\n";
                        }
                    }
            }

            // The system line lists every process to run: channel processes first, then server
            // processes.
            sParam += "\nsystem ";
            bool fir = true;
            if (timed && model_S.channelBounds != null)
            {
                // Each channel process is followed by ", " directly; fir stays true, so the first
                // server name gets no second separator.
                foreach (AgServPair a in iniMess)
                {
                    if (!fir)
                        sParam += ", ";
                    sParam += "ch_" + a.agent + "_" + a.server + ", ";
                }
                sParam += "\n";
            }
            // Server process names are built by the same rule as their instantiations, so every
            // listed name refers to a process defined above.
            for (int nSv = 0; nSv < model_S.serverVars.Count; nSv++)
            {
                if (model_S.serverVars[nSv].count == 0)
                {
                    if (!fir)
                        sParam += ", ";
                    string num = model_S.serverVars[nSv].name;
                    if (num == model_S.serverVars[nSv].serverType)
                        num += "_";
                    sParam += num;
                    fir = false;
                }
                else
                {
                    for (int np = 0; np < model_S.serverVars[nSv].count; np++)
                    {
                        if (!fir)
                            sParam += ", ";
                        string num = model_S.serverVars[nSv].name + "_" + (np + 1).ToString();
                        if (num == model_S.serverVars[nSv].serverType)
                            num += "_";
                        sParam += num;
                        fir = false;
                    }
                }
            }
            // With no processes at all, the line would be just the system keyword followed by a
            // semicolon.
            sParam += ";\n";
            nSys.InnerText = sParam;
            n.AppendChild(nSys);

            if (show)
            {
                ViewText tt = new ViewText();
                tt.ClearText();
                // Tab-indented, one element per line, for readability in the viewer.
                var settings = new XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "\t",
                    NewLineChars = Environment.NewLine,
                    NewLineHandling = NewLineHandling.Replace,
                    Encoding = new UTF8Encoding(false)
                };
                using (var stringWriter = new StringWriter())
                using (var xmlTextWriter = XmlWriter.Create(stringWriter, settings))
                {
                    d.WriteTo(xmlTextWriter);
                    xmlTextWriter.Flush();
                    // The serialized XML is read back line by line so the viewer receives one
                    // AddText call per line.
                    sParam = stringWriter.GetStringBuilder().ToString();
                    MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(sParam));
                    using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
                        while (!reader.EndOfStream)
                        {
                            string sss = reader.ReadLine();
                            tt.AddText(sss);
                        }
                    // The window title is set before the viewer is shown; the document is not
                    // saved in this branch.
                    tt.Text = "Uppaal model";
                    tt.Show();
                }
            }
            else
                d.Save(s);
        }

        /// <summary>
        /// One agent/server channel pair of the timed Uppaal model. agent and server carry the
        /// "_index" suffix of the co_/cs_/ci_ channel names; iniMess tells whether the agent starts
        /// at this server.
        /// </summary>
        private class AgServPair
        {
            /// <summary>
            /// Agent name with _index appended when the index is positive, as used in the co_, cs_
            /// and ci_ channel names.
            /// </summary>
            public string agent;
            public string server;
            /// <summary>
            /// Bare server name and index, kept apart from server so that ChannelInList can be
            /// asked about the server variable and instance.
            /// </summary>
            public string servName;
            public int servInd;
            /// <summary>
            /// True when the agent's initial server is this instance; it becomes the first argument
            /// of the channel process.
            /// </summary>
            public bool iniMess;

            /// <summary>
            /// With agent ag at index 2, server srv at index 0 and true, agent becomes ag_2, server
            /// stays srv, and servInd is 0.
            /// </summary>
            public AgServPair(string agentName, int agentInd, string servName, int servInd, bool iniMess)
            {
                agent = agentInd > 0 ? agentName + "_" + agentInd.ToString() : agentName;
                server = servInd > 0 ? servName + "_" + servInd.ToString() : servName;
                this.servName = servName;
                this.servInd = servInd;
                this.iniMess = iniMess;
            }
        }
    }
}
