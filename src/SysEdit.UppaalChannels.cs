/*
 * Rewrites clock constraints in a UPPAAL-style XML model so that one channel's receiving template
 * waits within given time bounds, then passes the same bounds to ReplaceInChannelList. The bounds
 * are written as text over the existing invariant label on the "wait" location and the guard label
 * on transitions leaving it. CompareChannels gives a four-key ordering for channel records.
 * normInd turns an index expression such as "i+1" into a concrete numeric prefix by substituting
 * up to three repeater values.
 */
using System;
using System.Windows.Forms;

using System.Xml;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using static Model_S;
using DecisionDiagrams;

namespace DedAn
{
    public partial class SysEdit : Form
    {
        /// <summary>
        /// Walks the children of rootNode and only edits templates whose name child equals
        /// bounds.serverTo. Labels are overwritten in place, so calling it again with new bounds
        /// replaces the old constraint rather than adding to it.
        /// </summary>
        private void ReplaceInChannel(ServerVar servVar, ref XmlDocument xmlDoc, XmlNode rootNode, ref XmlNode varChanNode, // this command adds time-bounds to a given communication
            ChanBounds bounds)
        {
            // add time constraints to the channel
            foreach (XmlNode tmp in rootNode.ChildNodes)
                if (tmp.Name == "template")
                {
                    // The location and transition loops sit inside this name match, so a template
                    // is edited only after its name has been found among its children.
                    foreach (XmlNode tmpTemp in tmp.ChildNodes)     // search in template
                        if (tmpTemp.Name == "name" && tmpTemp.InnerText == bounds.serverTo)
                        {
                            // Any attribute whose value is "wait" selects the location, whatever
                            // the attribute is called. The invariant keeps only the upper bound,
                            // e.g. upper 5 with upperTimeBoundEQ gives "c<=5".
                            foreach (XmlNode tmpLoc in tmp.ChildNodes)
                                if (tmpLoc.Name == "location") // we need to change the invariant of the atomic's location
                                    foreach (XmlAttribute locAttr in tmpLoc.Attributes)
                                        if (locAttr.Value == "wait")
                                            foreach (XmlNode tmpLabel in tmpLoc.ChildNodes)
                                                if (tmpLabel.Name == "label")
                                                    foreach (XmlAttribute labelAttr in tmpLabel.Attributes)
                                                        if (labelAttr.Value == "invariant")
                                                            if (bounds.upperTimeBoundEQ)
                                                                tmpLabel.InnerText = "c<=" + bounds.upperTimeBound.ToString();
                                                            else
                                                                tmpLabel.InnerText = "c<" + bounds.upperTimeBound.ToString();
                            // A transition counts as leaving the wait location when one of its
                            // source children has an attribute whose value is "wait". Only its
                            // guard label is rewritten.
                            foreach (XmlNode tmpTrans in tmp.ChildNodes)
                                if (tmpTrans.Name == "transition")      // we need to change the guard of the atomic's transition
                                {
                                    foreach (XmlNode tmpSource in tmpTrans.ChildNodes)
                                        if (tmpSource.Name == "source")
                                            foreach (XmlAttribute sourceAttr in tmpSource.Attributes)
                                                if (sourceAttr.Value == "wait")
                                                    foreach (XmlNode tmpLabel in tmpTrans.ChildNodes)
                                                        if (tmpLabel.Name == "label")
                                                            foreach (XmlAttribute labelAttr in tmpLabel.Attributes)
                                                                if (labelAttr.Value == "guard")
                                                                {
                                                                    // Equal bounds collapse to a single equality and
                                                                    // ignore both EQ flags, e.g. lower 3 and upper 3
                                                                    // give "c==3".
                                                                    if (bounds.lowerTimeBound == bounds.upperTimeBound)
                                                                        tmpLabel.InnerText = "c==" + bounds.lowerTimeBound.ToString();
                                                                    else
                                                                    {
                                                                        if (bounds.lowerTimeBoundEQ)
                                                                            tmpLabel.InnerText = "c>=" + bounds.lowerTimeBound.ToString();
                                                                        else
                                                                            tmpLabel.InnerText = "c>" + bounds.lowerTimeBound.ToString();
                                                                        // Two-sided guard: lower 2 with lowerTimeBoundEQ and
                                                                        // upper 5 without upperTimeBoundEQ gives "c>=2 &&
                                                                        // c<5".
                                                                        tmpLabel.InnerText += " && ";
                                                                        if (bounds.upperTimeBoundEQ)
                                                                            tmpLabel.InnerText += "c<=" + bounds.upperTimeBound.ToString();
                                                                        else
                                                                            tmpLabel.InnerText += "c<" + bounds.upperTimeBound.ToString();
                                                                    }
                                                                }
                                }
                        }
                }
            // Runs after the XML edits and for every call, even when no template matched serverTo.
            ReplaceInChannelList(servVar.name, bounds);
        }
        /// <summary>
        /// Comparison delegate, usable with List.Sort, that orders by toServ, then toInd, then
        /// fromServ, then fromInd. A later key decides only when all earlier keys are equal.
        /// </summary>
        private static int CompareChannels(ChannelToFrom x, ChannelToFrom y)
        {
            if (x.toServ != y.toServ) return x.toServ.CompareTo(y.toServ);
            else if (x.toInd != y.toInd) return x.toInd.CompareTo(y.toInd);
            else if (x.fromServ != y.fromServ) return x.fromServ.CompareTo(y.fromServ);
            else return x.fromInd.CompareTo(y.fromInd);
        }
        /// <summary>
        /// Resolves ind against the action's repeaters. rep1 to rep3 fill repeaters 0 to 2, and a
        /// negative rep leaves its name unreplaced.
        /// </summary>
        private string normInd(Model_S.Action action, string ind, int rep1, int rep2, int rep3)
        {
            // An empty index gives an empty prefix, with no "_" appended.
            if (ind == "") return "";
            string v1, v2;
            char s;
            int res;
            // The split is at the first '+' if there is one, otherwise at the first '-'. So
            // "i-1+2" splits into "i-1" and "2".
            if (ind.IndexOf("+") >= 0)
            {
                int x = ind.IndexOf("+");
                v1 = ind.Substring(0, x);
                v2 = ind.Substring(x + 1, ind.Length - x - 1);
                s = '+';
            }
            else
                if (ind.IndexOf("-") >= 0)
                {
                    int x = ind.IndexOf("-");
                    v1 = ind.Substring(0, x);
                    v2 = ind.Substring(x + 1, ind.Length - x - 1);
                    s = '-';
                }
                else
                {
                    v1 = ind;
                    v2 = "";
                    s = ' ';
                }
            // Each repeater replaces v1 if v1 matches its name, and only otherwise v2. The
            // substitution happens only if the repeater list has an entry at that position.
            if (rep1 >= 0 && action.repeaters != null && action.repeaters.Count > 0)
                if (v1 == action.repeaters[0].name)
                    v1 = rep1.ToString();
                else
                    if (v2 == action.repeaters[0].name)
                        v2 = rep1.ToString();
            if (rep2 >= 0 && action.repeaters != null && action.repeaters.Count > 1)
                if (v1 == action.repeaters[1].name)
                    v1 = rep2.ToString();
                else
                    if (v2 == action.repeaters[1].name)
                        v2 = rep2.ToString();
            if (rep3 >= 0 && action.repeaters != null && action.repeaters.Count > 2)
                if (v1 == action.repeaters[2].name)
                    v1 = rep3.ToString();
                else
                    if (v2 == action.repeaters[2].name)
                        v2 = rep3.ToString();
            // Both parts numeric gives the sum or difference. If only v1 is numeric, v2 is
            // dropped; otherwise the result is 0. Example: "i+1" with repeater "i" and rep1 2
            // gives 2+1=3.
            if (Model_S.isNumber(v1) && Model_S.isNumber(v2))
                if (s == '+') res = int.Parse(v1) + int.Parse(v2);
                else res = int.Parse(v1) - int.Parse(v2);
            else
                if (Model_S.isNumber(v1)) res = int.Parse(v1);
                else res = 0;
            // The result always ends in "_", e.g. "3_".
            return res.ToString() + "_";
        }
    }
}
