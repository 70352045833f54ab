using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;

namespace DedAn
{
  /// <summary>
  /// Holds only static routines and no static fields; each method works on the Model_S passed in,
  /// and convertToAgentView also on the second model it builds from it and on its local list of
  /// per-instance records.
  /// </summary>
  class Conversion
  {
    /// <summary>
    /// Orders actions by agent type, then agent variable name, then that variable's index string,
    /// then actionNr, so sorting puts every action of one agent instance in one run, in generation
    /// order. The index strings compare as text, so "10" sorts before "2"; equal strings still end
    /// up adjacent, which is all the grouping needs.
    /// </summary>
    static int ActCompare(Model_S.Action x, Model_S.Action y)
    {
      if (x.agentType != y.agentType) return x.agentType.CompareTo(y.agentType);
      else if (x.agentVarNotParam != y.agentVarNotParam) return x.agentVarNotParam.CompareTo(y.agentVarNotParam);
      else if (x.agentVarNotParamInd != y.agentVarNotParamInd) return x.agentVarNotParamInd.CompareTo(y.agentVarNotParamInd);
      else if (x.actionNr < y.actionNr) return -1;
      else if (x.actionNr > y.actionNr) return 1;
      else return 0;
    }

    /// <summary>
    /// Non-generic IComparer form of ActCompare for sorting APIs that take an IComparer; the casts
    /// throw InvalidCastException when given an object that is not a Model_S.Action.
    /// </summary>
    public class AgComparer : IComparer
    {
      int IComparer.Compare(Object xx, Object yy)
      {
        Model_S.Action x = (Model_S.Action)xx;
        Model_S.Action y = (Model_S.Action)yy;
        // Same key order as ActCompare, field for field, so sorting through either gives the same
        // order.
        if (x.agentType != y.agentType) return x.agentType.CompareTo(y.agentType);
        else if (x.agentVarNotParam != y.agentVarNotParam) return x.agentVarNotParam.CompareTo(y.agentVarNotParam);
        else if (x.agentVarNotParamInd != y.agentVarNotParamInd) return x.agentVarNotParamInd.CompareTo(y.agentVarNotParamInd);
        else if (x.actionNr < y.actionNr) return -1;
        else if (x.actionNr > y.actionNr) return 1;
        else return 0;
      }
    }

    /// <summary>
    /// Orders by the agent keys of ActCompare, then the server variable, server state, server
    /// service, continuation state and continuation service, each name before its index. It never
    /// looks at actionNr or the continuation server name, so actions equal in every listed field
    /// compare as 0, and List.Sort, which is not stable, may leave such actions in any order.
    /// convertToAgentView sorts with it before scanning for runs of neighbouring actions.
    /// </summary>
    static int ActFullCompare(Model_S.Action x, Model_S.Action y)
    {
      if (x.agentType != y.agentType) return x.agentType.CompareTo(y.agentType);
      else if (x.agentVarNotParam != y.agentVarNotParam) return x.agentVarNotParam.CompareTo(y.agentVarNotParam);
      else if (x.agentVarNotParamInd != y.agentVarNotParamInd) return x.agentVarNotParamInd.CompareTo(y.agentVarNotParamInd);
      else if (x.serverVarNotParam != y.serverVarNotParam) return x.serverVarNotParam.CompareTo(y.serverVarNotParam);
      else if (x.serverVarNotParamInd != y.serverVarNotParamInd) return x.serverVarNotParamInd.CompareTo(y.serverVarNotParamInd);
      else if (x.serverState != y.serverState) return x.serverState.CompareTo(y.serverState);
      else if (x.serverStateInd != y.serverStateInd) return x.serverStateInd.CompareTo(y.serverStateInd);
      else if (x.serverService != y.serverService) return x.serverService.CompareTo(y.serverService);
      else if (x.serverServiceInd != y.serverServiceInd) return x.serverServiceInd.CompareTo(y.serverServiceInd);
      else if (x.continState != y.continState) return x.continState.CompareTo(y.continState);
      else if (x.continStateInd != y.continStateInd) return x.continStateInd.CompareTo(y.continStateInd);
      else if (x.continService != y.continService) return x.continService.CompareTo(y.continService);
      else return x.continServiceInd.CompareTo(y.continServiceInd);
    }

    /// <summary>
    /// IComparer form of ActFullCompare with the same key order; unlike AgComparer it never falls
    /// back to actionNr.
    /// </summary>
    public class AgFullComparer : IComparer
    {
      int IComparer.Compare(Object xx, Object yy)
      {
        Model_S.Action x = (Model_S.Action)xx;
        Model_S.Action y = (Model_S.Action)yy;
        if (x.agentType != y.agentType) return x.agentType.CompareTo(y.agentType);
        else if (x.agentVarNotParam != y.agentVarNotParam) return x.agentVarNotParam.CompareTo(y.agentVarNotParam);
        else if (x.agentVarNotParamInd != y.agentVarNotParamInd) return x.agentVarNotParamInd.CompareTo(y.agentVarNotParamInd);
        else if (x.serverVarNotParam != y.serverVarNotParam) return x.serverVarNotParam.CompareTo(y.serverVarNotParam);
        else if (x.serverVarNotParamInd != y.serverVarNotParamInd) return x.serverVarNotParamInd.CompareTo(y.serverVarNotParamInd);
        else if (x.serverState != y.serverState) return x.serverState.CompareTo(y.serverState);
        else if (x.serverStateInd != y.serverStateInd) return x.serverStateInd.CompareTo(y.serverStateInd);
        else if (x.serverService != y.serverService) return x.serverService.CompareTo(y.serverService);
        else if (x.serverServiceInd != y.serverServiceInd) return x.serverServiceInd.CompareTo(y.serverServiceInd);
        else if (x.continState != y.continState) return x.continState.CompareTo(y.continState);
        else if (x.continStateInd != y.continStateInd) return x.continStateInd.CompareTo(y.continStateInd);
        else if (x.continService != y.continService) return x.continService.CompareTo(y.continService);
        else return x.continServiceInd.CompareTo(y.continServiceInd);
      }
    }


    /// <summary>
    /// One record per agent instance in convertToAgentView, identified by agent type, variable name
    /// and instance number. It collects the servers that instance uses, bound to formal parameters,
    /// and its merged actions; the two suffixes then decide which generated agent type the instance
    /// gets, and records ending with equal suffixes share one type name.
    /// </summary>
    private class separateAgTypes
    {
      /// <summary>
      /// Type name used to match records; orgType starts with the same value and is the base of the
      /// generated name.
      /// </summary>
      public string agType;
      public string orgType;
      /// <summary>
      /// Numbers the different server layouts of one agent type; the constructor sets 0 and
      /// convertToAgentView fixes it once the record's servers are known.
      /// </summary>
      public int suffixU;
      /// <summary>
      /// Numbers the different action lists among records with the same agType and suffixU; stays
      /// -1 until the suffix pass assigns it.
      /// </summary>
      public int suffixA;
      public string agVar;
      /// <summary>
      /// Instance index as stored in AgentInstance.agInd; convertToAgentView treats 0 and 1 as the
      /// same instance when it later matches records to instances.
      /// </summary>
      public int instNr;
      /// <summary>
      /// Actual server variables and indices bound to this instance, in the order of the
      /// formal/actual pairs; later handed to the matching instance as its usedServers.
      /// </summary>
      public List<Model_S.UsedServer> usesServersVar;
      /// <summary>
      /// Formal server parameters of the generated type, one entry per server type, whose count
      /// grows when further servers of the same type are bound.
      /// </summary>
      public List<Model_S.UsedServer> usesServersType;
      /// <summary>
      /// The instance's actions in formal terms, appended in the order of the second merge pass.
      /// </summary>
      public List<Model_S.Action> actions;

      /// <summary>
      /// Filled in once the generated name is fixed; the final pass over agent variables matches
      /// instances to records through newType and newVar.
      /// </summary>
      public string newType;
      public string newVar;

      /// <summary>
      /// Starts a record with suffixU 0, suffixA -1, empty server and action lists and empty new
      /// names; convertToAgentView fills in the rest.
      /// </summary>
      public separateAgTypes(string agType, string agVar, int instNr)
      {
        this.agType = agType;
        orgType = agType;
        this.suffixU = 0;
        this.suffixA = -1;
        this.agVar = agVar;
        this.instNr = instNr;
        usesServersVar = new List<Model_S.UsedServer>();
        usesServersType = new List<Model_S.UsedServer>();
        this.actions = new List<Model_S.Action>();
        newType = "";
        newVar = "";
      }
    }

    /// <summary>
    /// Classifies one action index string for the merge passes of convertToAgentView and writes the
    /// result through the refs. An empty string gives nothing; a string whose absolute or relative
    /// part is a valid name gives useRepeater with rep set to that name; anything else is read as
    /// an integer constant. For a constant it also stores, for the first num_diff reference
    /// constants in conv, the difference and the sum, so a run whose index follows another index
    /// can be detected. With constant 5 and i_servConst 2, diff[0] is 3 and diff_min[0] is 7.
    /// </summary>
    private static void countRepeatersAndDifferences(Model_S.Action.Conversion conv, string ind, ref Model_S.Action.Conversion.WhatInd whatMayBe, ref string rep, ref int elemConst,
      ref int[] diff, ref int[] diff_min, int num_diff)
    {
      string elemAbs = "";
      int elemAbsInd = 0;
      char elemSign = ' ';
      string elemRel = "";
      int elemAdd = 0;

      Model_S.ParseIndInAct(ind, ref elemAbs, ref elemAbsInd, ref elemSign, ref elemRel, ref elemAdd);
      // rep and elemConst are reset on every call so a value from an earlier classification never
      // carries over; elemConst stays -1 unless the index turns out to be a constant.
      rep = "";
      elemConst = -1;
      if (ind == "")
        whatMayBe = Model_S.Action.Conversion.WhatInd.nothing;
      else if (Model_S.Name_Ok(elemAbs))
      {
        rep = elemAbs;
        whatMayBe = Model_S.Action.Conversion.WhatInd.useRepeater;
      }
      else if (Model_S.Name_Ok(elemRel))
      {
        rep = elemRel;
        whatMayBe = Model_S.Action.Conversion.WhatInd.useRepeater;
      }
      else
      {
        whatMayBe = Model_S.Action.Conversion.WhatInd.constant;
        // int.Parse reads the whole index string, so a constant must be a plain integer here; any
        // other text throws FormatException.
        elemConst = int.Parse(ind);
        // diff gets the constant minus the reference constant and diff_min the constant plus it,
        // through the double minus. Entries 0 and 1 are always written, so both arrays need at
        // least two elements; num_diff above 2, 3 and 4 adds the state, service and
        // continuation-state references in that order.
        diff[0] = elemConst - conv.i_servConst; diff_min[0] = elemConst - -conv.i_servConst;
        diff[1] = elemConst - conv.j_contServConst; diff_min[1] = elemConst - -conv.j_contServConst;
        if (num_diff > 2) { diff[2] = elemConst - conv.k_stateConst; diff_min[2] = elemConst - -conv.k_stateConst; }
        if (num_diff > 3) { diff[3] = elemConst - conv.l_serviceConst; diff_min[3] = elemConst - -conv.l_serviceConst; }
        if (num_diff > 4) { diff[4] = elemConst - conv.m_contStateConst; diff_min[4] = elemConst - -conv.m_contStateConst; }
      }
    }

    /// <summary>
    /// True only when the action carries exactly three repeaters; convertToAgentView uses it as the
    /// starting value of its new-repeater test in each merge pass.
    /// </summary>
    private static bool RoomForRep(Model_S.Action action)
    {
      return action.repeaters.Count == 3;
    }

    /// <summary>
    /// Returns true when both actions have the same number of repeaters and each pair at the same
    /// position agrees in name, from and to; a difference in count or in any field gives false, and
    /// two actions without repeaters give true.
    /// </summary>
    private static bool DifferentRep(Model_S.Action action, Model_S.Action action1)
    {
      if (action.repeaters.Count != action1.repeaters.Count) return false;
      for (int r = 0; r < action.repeaters.Count; r++)
        if (action.repeaters[r].name != action1.repeaters[r].name
            || action.repeaters[r].from != action1.repeaters[r].from
            || action.repeaters[r].to != action1.repeaters[r].to)
          return false;
      return true;
    }

    /// <summary>
    /// True when the repeater names and both bounds are equal.
    /// </summary>
    private static bool SameRep(string rep, int from, int to, Model_S.Action action, string rep1, int from1, int to1, Model_S.Action action1)
    {
      return rep == rep1 && from == from1 && to == to1;
    }

    /// <summary>
    /// Turns an index string that mentions repeater rep into the integer it has when rep takes the
    /// value m, and leaves any other index unchanged. With rep as the absolute part the result is m
    /// plus or minus the parsed offset elemAdd; with rep as the relative part it is elemAbsInd plus
    /// m, or minus m when the sign is '-'. An index parsed as rep, sign '-', offset 2 with m = 5
    /// becomes "3". An empty rep returns at once.
    /// </summary>
    private static void CheckSameRep(string rep, int m, string name, ref string ind)
    {
      if (rep == "") return;

      int c = 1;
      string elemAbs = "";
      int elemAbsInd = 0;
      char elemSign = ' ';
      string elemRel = "";
      int elemAdd = 0;

      int ind_i = 0;
      bool minusedInd = false;
      bool minusedRep = false;

      Model_S.ParseIndInAct(ind, ref elemAbs, ref elemAbsInd, ref elemSign, ref elemRel, ref elemAdd);
      // An index that names rep in neither part, including an empty index, is left as it was.
      if (elemAbs != rep && elemRel != rep) return;
      if (elemAbs == rep)
      {
        minusedRep = false; ind_i = elemAdd;
        if (elemSign == '-') minusedInd = true; else minusedInd = false;
      }
      else
      {
        // Here rep comes after the sign, so a '-' negates the repeater value and the absolute
        // number is added as it is; absolute 4, sign '-', m = 1 gives 3.
        minusedRep = (elemSign == '-') ? true : false;
        ind_i = elemAbsInd; minusedInd = false;
      }

      // c starts as plus or minus m, and the remaining constant is then added or subtracted before
      // the result replaces ind.
      if (minusedRep) c = -m; else c = m;

      if (minusedInd) c -= ind_i; else c += ind_i;
      ind = c.ToString();
    }

    /// <summary>
    /// Generates the concrete actions of every server instance and appends them to
    /// model_S.globalActions. For each server variable, every type with its type name and each
    /// instance, it binds that instance's formals, keeps the actions meant for the instance, and
    /// unrolls the repeater used by the agent index and the one used by the continuation server
    /// index. Each copy gets the resolved agent and continuation variables, indices with those
    /// repeater values filled in, and loses the repeaters it used; any other repeaters stay for
    /// allPlainActionsServ.
    /// </summary>
    public static void allActionsServ(Model_S model_S)
    {
      // Numbering continues from the actionNr of the last element, not the largest one; with an
      // empty list the first new action gets 1.
      int actNr = 0;
      if (model_S.globalActions.Count > 0)
        actNr = model_S.globalActions[model_S.globalActions.Count - 1].actionNr;
      for (int sv = 0; sv < model_S.serverVars.Count; sv++)
      {
        Model_S.ServerVar sVar = model_S.serverVars[sv];

        // Every server type with the variable's type name is visited, not only the first.
        for (int st = 0; st < model_S.serverTypes.Count; st++)
          if (model_S.serverTypes[st].name == sVar.serverType)
          {
            Model_S.ServerType sType = model_S.serverTypes[st];

            for (int i = 0; i < sVar.servInstances.Count; i++)
            {
              Model_S.ServerInstance sInst = sVar.servInstances[i];

              // Called once per instance, before any findActualforFormal call made for that
              // instance below.
              model_S.findFormalActualPairs_Server(sType, sVar, sInst);

              for (int a = 0; a < sType.actions.Count; a++)
              {
                bool ok = true;
                // instNr restricts an action to instances: with except false it applies only to
                // the instance whose servInd equals instNr, with except true to every instance but
                // that one, and an instNr of 0 or less applies to all. For instNr 2, only instance
                // 2 gets the action, or every instance except 2 when except is set.
                if (sType.actions[a].instNr > 0 && !sType.actions[a].except && sType.actions[a].instNr != sVar.servInstances[i].servInd) ok = false;
                if (sType.actions[a].instNr > 0 && sType.actions[a].except && sType.actions[a].instNr == sVar.servInstances[i].servInd) ok = false;

                if (ok)
                {
                  Model_S.Action act = sType.actions[a];

                  // Name of the repeater driving the agent index, or empty when the index is a
                  // fixed number or absent; it also decides below which indices get the agent
                  // value and which repeater is dropped.
                  string indFormalAgRepFrom = "";
                  int indFormalAgRefRep = -1;

                  // Without an agent index the agent loop still runs once, and the value 1 is what
                  // the agent formal is looked up with.
                  int repFromAg = 1;
                  int repToAg = 1;

                  string elemAbs = "";
                  int elemAbsInd = 0;
                  char signAgLimits = ' ';
                  string elemRel = "";
                  int relAdd = 0;

                  if (act.agentParamInd != "")
                  {
                    Model_S.ParseIndInAct(act.agentParamInd, ref elemAbs, ref elemAbsInd, ref signAgLimits, ref elemRel, ref relAdd);
                    // The agent index must be a single term, a number or a bare repeater name. A
                    // sign or relative part shows a message and abandons the whole method, leaving
                    // the actions already appended in globalActions.
                    if (signAgLimits != ' ' || elemRel != "")
                    {
                      MessageBox.Show("Agent index must be one-argument !", act.agentParamInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                      return;
                    }
                    // A name must be one of the action's repeaters; the loop does not stop at a
                    // match, so when several share the name the last one's bounds are used.
                    if (!Model_S.isNumber(elemAbs))
                    {
                      indFormalAgRepFrom = elemAbs;
                      for (int z = 0; z < act.repeaters.Count; z++)
                        if (act.repeaters[z].name == elemAbs) indFormalAgRefRep = z;
                      if (indFormalAgRefRep < 0)
                      {
                        MessageBox.Show("Index is not one of repeaters !", act.agentParamInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                      }
                      repFromAg = act.repeaters[indFormalAgRefRep].from;
                      repToAg = act.repeaters[indFormalAgRefRep].to;
                    }
                    else
                    {
                      // A numeric index gives a one-value range, so exactly one agent is resolved
                      // for it.
                      repFromAg = elemAbsInd;
                      repToAg = elemAbsInd;
                    }
                  }

                  string indFormalContRepFrom = "";
                  int indFormalContRefRep = -1;

                  int repFromCont = 1;
                  int repToCont = 1;
                  bool indCommonAgCont = false;
                  int indCont_i = 0;
                  bool minusedContElem = false;
                  bool minusedAgElem = false;

                  // The continuation index is read only when the action has a continuation server
                  // and a non-empty index for it; otherwise the continuation loop runs once with
                  // value 1.
                  if (act.continServ != "" && act.continServInd != "")
                  {
                    Model_S.ParseIndInAct(act.continServInd, ref elemAbs, ref elemAbsInd, ref signAgLimits, ref elemRel, ref relAdd);
                    // A continuation index that uses the agent's repeater, as absolute or relative
                    // part, is tied to the agent value and computed per agent copy instead of
                    // ranging on its own. With the agent repeater at 3 and a continuation index
                    // parsed as that repeater, sign '-', offset 1, the continuation value is 2.
                    if (indFormalAgRepFrom != "" && (elemAbs == indFormalAgRepFrom || elemRel == indFormalAgRepFrom))
                    {
                      indCommonAgCont = true;
                      if (elemAbs == indFormalAgRepFrom)
                      {
                        minusedAgElem = false; indCont_i = relAdd;
                        if (signAgLimits == '-') minusedContElem = true; else minusedContElem = false;
                      }
                      else
                      {
                        minusedAgElem = (signAgLimits == '-') ? true : false;
                        indCont_i = elemAbsInd; minusedContElem = false;
                      }
                    }
                    else
                    {
                      // An untied continuation index follows the same one-term rule as the agent
                      // index, with its own message.
                      if (signAgLimits != ' ' || elemRel != "")
                      {
                        MessageBox.Show("Continuation server index must be one-argument !", act.continServInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                      }
                      if (!Model_S.isNumber(elemAbs))
                      {
                        indFormalContRepFrom = elemAbs;
                        for (int z = 0; z < act.repeaters.Count; z++)
                          if (act.repeaters[z].name == elemAbs) indFormalContRefRep = z;
                        if (indFormalContRefRep < 0)
                        {
                          MessageBox.Show("Index is not one of repeaters !", act.continServInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                          return;
                        }
                        repFromCont = act.repeaters[indFormalContRefRep].from;
                        repToCont = act.repeaters[indFormalContRefRep].to;
                      }
                      else
                      {
                        repFromCont = elemAbsInd;
                        repToCont = elemAbsInd;
                      }
                    }
                  }

                  // One pass per agent value; each pass resolves the formal agent to an actual
                  // variable, its index, its element count and its type.
                  for (int repAg = repFromAg; repAg <= repToAg; repAg++)
                  {
                    string contFormal = "";
                    int contFormalInd = 0;
                    int contOutOf = 0;
                    string myType = "";

                    // The first argument is true for the agent lookup and false for the server
                    // lookups in this file. An empty contFormal means no actual was found and ends
                    // the method with a message.
                    model_S.findActualforFormal(true, act.agentTypeOrParam, repAg, ref contFormal, ref contFormalInd, ref contOutOf, ref myType);
                    if (contFormal == "") { MessageBox.Show("Cannot find actual parameter for used agent !", act.serverTypeOrParam + "(" + act.serverVarNotParam + "->" + act.agentTypeOrParam + ")", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return; }

                    if (indCommonAgCont)
                    {
                      // In the tied case the range collapses to one value recomputed for each
                      // agent value, so the inner loop runs exactly once per agent.
                      if (minusedAgElem) repFromCont = -repAg; else repFromCont = repAg;
                      if (minusedContElem) repFromCont -= indCont_i; else repFromCont += indCont_i;
                      repToCont = repFromCont;
                    }

                    for (int repCont = repFromCont; repCont <= repToCont; repCont++)
                    {
                      string actualServiceParam = "";
                      int actualServiceParamInd = 0;
                      int contOutOfCont = 0;
                      string contType = "";

                      // A continuation naming the action's own server formal without an index
                      // means the same server, so the current variable, instance, element count
                      // and type are used directly instead of a lookup.
                      if (act.continServ == act.serverTypeOrParam && act.continServInd == "")
                      {
                        actualServiceParam = sVar.name;
                        actualServiceParamInd = sInst.servInd;
                        contOutOfCont = sVar.count;
                        contType = sType.name;
                      }
                      else
                        model_S.findActualforFormal(false, act.continServ, repCont, ref actualServiceParam, ref actualServiceParamInd, ref contOutOfCont, ref contType);

                      string sr = "";
                      // Index strings follow one rule: a server instance index 0 becomes empty;
                      // for the agent and continuation, index 0 becomes "1" when the element is
                      // one of several and empty when it is single, and any other value is written
                      // as it is. Index 0 of a 3-element variable thus yields "1".
                      if (sInst.servInd == 0) sr = ""; else sr = sInst.servInd.ToString();
                      string cServInd = "";
                      if (actualServiceParamInd == 0 && contOutOfCont > 1)
                        cServInd = "1";
                      else if (actualServiceParamInd == 0) cServInd = "";
                      else cServInd = actualServiceParamInd.ToString();

                      string agInd = "";
                      if (contFormalInd == 0 && contOutOf > 1) agInd = "1";
                      else if (contFormalInd == 0) agInd = "";
                      else agInd = contFormalInd.ToString();

                      // The copy is built from the source action plus the server variable, the
                      // resolved agent and the resolved continuation server with their index
                      // strings; the following assignments add the type names that the later sorts
                      // and lookups in convertToAgentView read.
                      Model_S.Action new_act = new Model_S.Action(act, sVar.name, sr, contFormal, agInd, actualServiceParam, cServInd);

                      new_act.serverType = sType.name;
                      new_act.agentType = myType;
                      new_act.continServType = contType;

                      // Indices using the agent's repeater are fixed to the current agent value;
                      // the continuation service index is changed only when the action has a
                      // continuation server.
                      CheckSameRep(indFormalAgRepFrom, repAg, new_act.serverService, ref new_act.serverServiceInd);
                      CheckSameRep(indFormalAgRepFrom, repAg, new_act.serverState, ref new_act.serverStateInd);
                      CheckSameRep(indFormalAgRepFrom, repAg, new_act.continState, ref new_act.continStateInd);
                      if (new_act.continServ != "")
                        CheckSameRep(indFormalAgRepFrom, repAg, new_act.continService, ref new_act.continServiceInd);

                      // An independent continuation repeater is filled in the same way; in the
                      // tied case the agent substitution above already covered every index it
                      // could appear in.
                      if (!indCommonAgCont && act.continServ != "")
                      {
                        CheckSameRep(indFormalContRepFrom, repCont, new_act.serverService, ref new_act.serverServiceInd);
                        CheckSameRep(indFormalContRepFrom, repCont, new_act.serverState, ref new_act.serverStateInd);
                        CheckSameRep(indFormalContRepFrom, repCont, new_act.continService, ref new_act.continServiceInd);
                        CheckSameRep(indFormalContRepFrom, repCont, new_act.continState, ref new_act.continStateInd);
                      }

                      // RemoveAt inside the forward loop skips the element that slides into slot
                      // r, so the scan repeats until a full pass removes nothing. Only the
                      // repeaters consumed above are dropped.
                      bool changed = true;
                      while (changed)
                      {
                        changed = false;
                        for (int r = 0; r < new_act.repeaters.Count; r++)
                        {
                          if (new_act.repeaters[r].name == indFormalAgRepFrom)
                          {
                            new_act.repeaters.RemoveAt(r);
                            changed = true;
                          }
                          else if (indFormalContRepFrom != indFormalAgRepFrom && new_act.repeaters[r].name == indFormalContRepFrom)
                          {
                            new_act.repeaters.RemoveAt(r);
                            changed = true;
                          }
                        }
                      }

                      // The formal agent reference is replaced by the agent variable fields held
                      // on the copy, so the action no longer depends on the server type's
                      // parameter names.
                      new_act.agentTypeOrParam = new_act.agentVarNotParam;
                      new_act.agentParamInd = new_act.agentVarNotParamInd;

                      // Only a present continuation is overwritten, so an action without one keeps
                      // its empty continServ.
                      if (new_act.continServ != "")
                      {
                        new_act.continServ = new_act.continServNotParam;
                        new_act.continServInd = new_act.continServIndNotParam;
                      }
                      actNr++;
                      new_act.actionNr = actNr;

                      model_S.globalActions.Add(new_act);
                    }
                  }
                }
              }
            }
          }
      }
    }

    /// <summary>
    /// Builds the server-side actions and then unrolls every repeater still left on them, so each
    /// service and state index ends up a plain integer string. An action with repeaters is replaced
    /// by one copy per combination of its first three repeaters' values, appended at the end of the
    /// list with new numbers. The copies carry no repeaters, so the scan passes over them when it
    /// reaches them.
    /// </summary>
    public static void allPlainActionsServ(Model_S model_S)
    {
      Conversion.allActionsServ(model_S);
      // Read after allActionsServ has run, so the copies are numbered after everything it
      // appended.
      int actNr = 0;
      if (model_S.globalActions.Count > 0)
        actNr = model_S.globalActions[model_S.globalActions.Count - 1].actionNr;
      for (int i = 0; i < model_S.globalActions.Count; i++)
      {
        Model_S.Action act = model_S.globalActions[i];
        if (act.repeaters.Count > 0)
        {
          Model_S.Action myact = model_S.globalActions[i];
          // Levels for missing repeaters keep the range -1 to -1 and an empty name, so their loop
          // runs exactly once; only the first three repeaters are read, and every copy gets an
          // empty repeater list.
          int[] repFrom = new int[] { -1, -1, -1 };
          int[] repUpTo = new int[] { -1, -1, -1 };
          string[] elemName = new string[] { "", "", "" };

          repFrom[0] = myact.repeaters[0].from;
          repUpTo[0] = myact.repeaters[0].to;
          elemName[0] = myact.repeaters[0].name;

          if (myact.repeaters.Count > 1)
          {
            repFrom[1] = myact.repeaters[1].from;
            repUpTo[1] = myact.repeaters[1].to;
            elemName[1] = myact.repeaters[1].name;
          }

          if (myact.repeaters.Count > 2)
          {
            repFrom[2] = myact.repeaters[2].from;
            repUpTo[2] = myact.repeaters[2].to;
            elemName[2] = myact.repeaters[2].name;
          }

          string newServAbs = "";
          int newServInd = 0;
          char newServSign = ' ';
          string newServRel = "";
          int newServAdd = 0;
          int newServIndex = 0;

          // A range whose from exceeds its to produces no copies, and the original is still
          // removed below. Repeaters i from 1 to 2 and j from 1 to 3 give six copies.
          if (repFrom[0] <= repUpTo[0])
            for (int e0 = repFrom[0]; e0 <= repUpTo[0]; e0++)
              if (repFrom[1] <= repUpTo[1])
                for (int e1 = repFrom[1]; e1 <= repUpTo[1]; e1++)
                  if (repFrom[2] <= repUpTo[2])
                    for (int e2 = repFrom[2]; e2 <= repUpTo[2]; e2++)
                    {
                      Model_S.Action newAction = new Model_S.Action(myact);
                      newAction.repeaters = new List<Model_S.Repeater>();

                      // Each index is parsed, repeater names in its absolute and relative parts
                      // are replaced by the current values, and the integer is rebuilt: the
                      // absolute part alone for no sign, absolute plus relative for '+', absolute
                      // minus relative otherwise. An index parsed as i, '+', 1 with i = 2 becomes
                      // "3". Any part that is still not a number after substitution makes
                      // int.Parse throw.
                      if (myact.serverServiceInd != "")
                      {
                        Model_S.ParseIndInAct(myact.serverServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        newAction.serverServiceInd = newServIndex.ToString();
                      }

                      if (myact.serverStateInd != "")
                      {
                        Model_S.ParseIndInAct(myact.serverStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        newAction.serverStateInd = newServIndex.ToString();
                      }

                      // The continuation state and service indices are rebuilt the same way; the
                      // continuation server index is not touched here because allActionsServ has
                      // already set it.
                      if (myact.continStateInd != "")
                      {
                        Model_S.ParseIndInAct(myact.continStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        newAction.continStateInd = newServIndex.ToString();
                      }

                      if (myact.continServiceInd != "")
                      {
                        Model_S.ParseIndInAct(myact.continServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        newAction.continServiceInd = newServIndex.ToString();
                      }
                      actNr++;
                      newAction.actionNr = actNr;

                      model_S.globalActions.Add(newAction);
                    }
          // Removing the original and stepping i back makes the loop examine the element that
          // moved into slot i; copies appended at the end are reached later and skipped since
          // their repeater lists are empty.
          model_S.globalActions.RemoveAt(i);
          i--;
        }
      }
    }


    /// <summary>
    /// Replaces globalActions with the actions of one server type, unrolling only repeaters used in
    /// the index positions the flags select: expAg the agent index, expService the server service,
    /// expSt either state, expContServ the continuation server and expContService the continuation
    /// service. A repeater not selected gets the single value 0 and its name is never substituted.
    /// An index is written back only when it uses a selected repeater, and every copy gets an empty
    /// repeater list.
    /// </summary>
    public static void expandActionsServType(Model_S model_S, Model_S.ServerType servType, bool expAg, bool expSt, bool expService, bool expContServ, bool expContService)
    {
      // The list is replaced, not appended to, so whatever an earlier call left there is
      // discarded.
      model_S.globalActions = new List<Model_S.Action>();

      for (int a = 0; a < servType.actions.Count; a++)
      {
        Model_S.Action act = servType.actions[a];

        int[] repFrom = new int[] { -1, -1, -1 };
        int[] repUpTo = new int[] { -1, -1, -1 };
        string[] elemName = new string[] { "", "", "" };
        bool[] servParam = new bool[] { false, false, false };
        bool[] contServiceParam = new bool[] { false, false, false };
        bool[] stParam = new bool[] { false, false, false };
        bool[] contservParam = new bool[] { false, false, false };
        bool[] contStateParam = new bool[] { false, false, false };

        string pAbs = "";
        int pInd = 0;
        char pSign = ' ';
        string pRel = "";
        int pAdd = 0;

        // With no repeaters the first level gets range 0 to 0 and the other two keep -1 to -1, so
        // each action is copied exactly once.
        if (act.repeaters.Count == 0)
        {
          repFrom[0] = 0; repUpTo[0] = 0; elemName[0] = "";
        }
        else
        {
          elemName[0] = act.repeaters[0].name;
          // A repeater counts for the agent index only when the index is exactly its name; the
          // other positions also count a name in the relative part. contServiceParam records use
          // in serverServiceInd, stParam use in either state index, contservParam the continuation
          // server index and contStateParam the continuation service index.
          servParam[0] = (act.agentParamInd == elemName[0]);
          Model_S.ParseIndInAct(act.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contServiceParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
          Model_S.ParseIndInAct(act.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
          Model_S.ParseIndInAct(act.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[0] = (stParam[0] || (pAbs == elemName[0]) || pRel == elemName[0]);
          contservParam[0] = (act.continServInd == elemName[0]);
          Model_S.ParseIndInAct(act.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contStateParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);

          // The repeater is unrolled when any selected position uses it; otherwise its name is
          // cleared, so nothing matches it, and its level runs once with value 0.
          if ((servParam[0] && expAg) || (contServiceParam[0] && expService) || (stParam[0] && expSt) || (contservParam[0] && expContServ) || (contStateParam[0] && expContService))
          { repFrom[0] = act.repeaters[0].from; repUpTo[0] = act.repeaters[0].to; }
          else
          { elemName[0] = ""; repFrom[0] = 0; repUpTo[0] = 0; }
        }

        if (act.repeaters.Count > 1)
        {
          elemName[1] = act.repeaters[1].name;
          servParam[1] = (act.agentParamInd == elemName[1]);
          Model_S.ParseIndInAct(act.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contServiceParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
          Model_S.ParseIndInAct(act.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
          Model_S.ParseIndInAct(act.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[1] = (stParam[1] || (pAbs == elemName[1]) || pRel == elemName[1]);
          contservParam[1] = (act.continServInd == elemName[1]);
          Model_S.ParseIndInAct(act.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contStateParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);

          if ((servParam[1] && expAg) || (contServiceParam[1] && expService) || (stParam[1] && expSt) || (contservParam[1] && expContServ) || (contStateParam[1] && expContService))
          { repFrom[1] = act.repeaters[1].from; repUpTo[1] = act.repeaters[1].to; }
          else
          { elemName[1] = ""; repFrom[1] = 0; repUpTo[1] = 0; }
        }

        if (act.repeaters.Count > 2)
        {
          elemName[2] = act.repeaters[2].name;
          servParam[2] = (act.agentParamInd == elemName[2]);
          Model_S.ParseIndInAct(act.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contServiceParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
          Model_S.ParseIndInAct(act.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
          Model_S.ParseIndInAct(act.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[2] = (stParam[2] || (pAbs == elemName[2]) || pRel == elemName[2]);
          contservParam[2] = (act.continServInd == elemName[2]);
          Model_S.ParseIndInAct(act.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contStateParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);

          if ((servParam[2] && expAg) || (contServiceParam[2] && expService) || (stParam[2] && expSt) || (contservParam[2] && expContServ) || (contStateParam[2] && expContService))
          { repFrom[2] = act.repeaters[2].from; repUpTo[2] = act.repeaters[2].to; }
          else
          { elemName[2] = ""; repFrom[2] = 0; repUpTo[2] = 0; }
        }

        string newServAbs = "";
        int newServInd = 0;
        char newServSign = ' ';
        string newServRel = "";
        int newServAdd = 0;
        int newServIndex = 0;

        // Each combination of the kept repeater values yields one copy; levels without a kept
        // repeater contribute one pass.
        if (repFrom[0] <= repUpTo[0])
          for (int e0 = repFrom[0]; e0 <= repUpTo[0]; e0++)
            if (repFrom[1] <= repUpTo[1])
              for (int e1 = repFrom[1]; e1 <= repUpTo[1]; e1++)
                if (repFrom[2] <= repUpTo[2])
                  for (int e2 = repFrom[2]; e2 <= repUpTo[2]; e2++)
                  {
                    Model_S.Action newAction = new Model_S.Action(act);
                    newAction.repeaters = new List<Model_S.Repeater>();

                    // The agent index is replaced only when it is exactly a kept repeater; the
                    // lowest matching level wins, and otherwise the source text stays.
                    if (act.agentParamInd != "")
                    {
                      if (servParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                      else if (servParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                      else if (servParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                      else newServAbs = act.agentParamInd;

                      newAction.agentParamInd = newServAbs;
                    }

                    // The index is always parsed and evaluated, but the result replaces
                    // serverServiceInd only when a kept repeater occurs in it, otherwise the copy
                    // keeps the source text. Evaluation needs the absolute part, and for a sign
                    // also the relative part, to be numbers after substitution, or int.Parse
                    // throws.
                    if (act.serverServiceInd != "")
                    {
                      Model_S.ParseIndInAct(act.serverServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((contServiceParam[0] && elemName[0] != "") || (contServiceParam[1] && elemName[1] != "") || (contServiceParam[2] && elemName[2] != ""))
                        newAction.serverServiceInd = newServIndex.ToString();
                    }

                    // The state flag covers both state indices, so a kept repeater used in either
                    // one lets both the server state and the continuation state index be
                    // rewritten.
                    if (act.serverStateInd != "")
                    {
                      Model_S.ParseIndInAct(act.serverStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                        newAction.serverStateInd = newServIndex.ToString();
                    }

                    // The continuation server index follows the agent-index rule: only an exact,
                    // kept repeater name is replaced.
                    if (act.continServInd != "")
                    {
                      if (contservParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                      else if (contservParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                      else if (contservParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                      else newServAbs = act.continServInd;

                      newAction.continServInd = newServAbs;
                    }

                    if (act.continStateInd != "")
                    {
                      Model_S.ParseIndInAct(act.continStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                        newAction.continStateInd = newServIndex.ToString();
                    }

                    if (act.continServiceInd != "")
                    {
                      Model_S.ParseIndInAct(act.continServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((contStateParam[0] && elemName[0] != "") || (contStateParam[1] && elemName[1] != "") || (contStateParam[2] && elemName[2] != ""))
                        newAction.continServiceInd = newServIndex.ToString();
                    }
                    model_S.globalActions.Add(newAction);
                  }
      }
    }

    /// <summary>
    /// Agent-type counterpart of expandActionsServType: it replaces globalActions with one agent
    /// type's actions, and its first flag selects repeaters in the server index instead of the
    /// agent index. Selection, substitution and write-back otherwise follow the same rules.
    /// </summary>
    public static void expandActionsAgType(Model_S model_S, Model_S.AgentType agType, bool expServ, bool expSt, bool expService, bool expContServ, bool expContService)
    {
      model_S.globalActions = new List<Model_S.Action>();

      for (int a = 0; a < agType.actions.Count; a++)
      {
        Model_S.Action act = agType.actions[a];

        int[] repFrom = new int[] { -1, -1, -1 };
        int[] repUpTo = new int[] { -1, -1, -1 };
        string[] elemName = new string[] { "", "", "" };
        bool[] servParam = new bool[] { false, false, false };
        bool[] contServiceParam = new bool[] { false, false, false };
        bool[] stParam = new bool[] { false, false, false };
        bool[] contservParam = new bool[] { false, false, false };
        bool[] contStateParam = new bool[] { false, false, false };

        string pAbs = "";
        int pInd = 0;
        char pSign = ' ';
        string pRel = "";
        int pAdd = 0;

        if (act.repeaters.Count == 0)
        {
          repFrom[0] = 0;
          repUpTo[0] = 0;
          elemName[0] = "";
        }
        else
        {
          elemName[0] = act.repeaters[0].name;
          // servParam here marks a repeater that is exactly the server index, the position the
          // agent index has in the server-type version.
          servParam[0] = (act.serverParamInd == elemName[0]);
          Model_S.ParseIndInAct(act.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contServiceParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
          Model_S.ParseIndInAct(act.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
          Model_S.ParseIndInAct(act.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[0] = (stParam[0] || (pAbs == elemName[0]) || pRel == elemName[0]);
          contservParam[0] = (act.continServInd == elemName[0]);
          Model_S.ParseIndInAct(act.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contStateParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);

          if ((servParam[0] && expServ) || (contServiceParam[0] && expService) || (stParam[0] && expSt) || (contservParam[0] && expContServ) || (contStateParam[0] && expContService))
          { repFrom[0] = act.repeaters[0].from; repUpTo[0] = act.repeaters[0].to; }
          else
          {
            elemName[0] = ""; repFrom[0] = 0; repUpTo[0] = 0;
          }
        }

        if (act.repeaters.Count > 1)
        {
          elemName[1] = act.repeaters[1].name;
          servParam[1] = (act.serverParamInd == elemName[1]);
          Model_S.ParseIndInAct(act.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contServiceParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
          Model_S.ParseIndInAct(act.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
          Model_S.ParseIndInAct(act.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[1] = (stParam[1] || (pAbs == elemName[1]) || pRel == elemName[1]);
          contservParam[1] = (act.continServInd == elemName[1]);
          Model_S.ParseIndInAct(act.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contStateParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);

          if ((servParam[1] && expServ) || (contServiceParam[1] && expService) || (stParam[1] && expSt) || (contservParam[1] && expContServ) || (contStateParam[1] && expContService))
          { repFrom[1] = act.repeaters[1].from; repUpTo[1] = act.repeaters[1].to; }
          else
          { elemName[1] = ""; repFrom[1] = 0; repUpTo[1] = 0; }
        }

        if (act.repeaters.Count > 2)
        {
          elemName[2] = act.repeaters[2].name;
          servParam[2] = (act.serverParamInd == elemName[2]);
          Model_S.ParseIndInAct(act.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contServiceParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
          Model_S.ParseIndInAct(act.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
          Model_S.ParseIndInAct(act.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[2] = (stParam[2] || (pAbs == elemName[2]) || pRel == elemName[2]);
          contservParam[2] = (act.continServInd == elemName[2]);
          Model_S.ParseIndInAct(act.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contStateParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);

          if ((servParam[2] && expServ) || (contServiceParam[2] && expService) || (stParam[2] && expSt) || (contservParam[2] && expContServ) || (contStateParam[2] && expContService))
          { repFrom[2] = act.repeaters[2].from; repUpTo[2] = act.repeaters[2].to; }
          else
          { elemName[2] = ""; repFrom[2] = 0; repUpTo[2] = 0; }
        }

        string newServAbs = "";
        int newServInd = 0;
        char newServSign = ' ';
        string newServRel = "";
        int newServAdd = 0;
        int newServIndex = 0;

        if (repFrom[0] <= repUpTo[0])
          for (int e0 = repFrom[0]; e0 <= repUpTo[0]; e0++)
            if (repFrom[1] <= repUpTo[1])
              for (int e1 = repFrom[1]; e1 <= repUpTo[1]; e1++)
                if (repFrom[2] <= repUpTo[2])
                  for (int e2 = repFrom[2]; e2 <= repUpTo[2]; e2++)
                  {
                    Model_S.Action newAction = new Model_S.Action(act);
                    newAction.repeaters = new List<Model_S.Repeater>();

                    // The server index is rewritten only when it is exactly a kept repeater; the
                    // lowest matching level wins, otherwise the source text stays.
                    if (act.serverParamInd != "")
                    {
                      if (servParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                      else if (servParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                      else if (servParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                      else newServAbs = act.serverParamInd;

                      newAction.serverParamInd = newServAbs;
                    }

                    if (act.serverServiceInd != "")
                    {
                      Model_S.ParseIndInAct(act.serverServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((contServiceParam[0] && elemName[0] != "") || (contServiceParam[1] && elemName[1] != "") || (contServiceParam[2] && elemName[2] != ""))
                        newAction.serverServiceInd = newServIndex.ToString();
                    }

                    if (act.serverStateInd != "")
                    {
                      Model_S.ParseIndInAct(act.serverStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                        newAction.serverStateInd = newServIndex.ToString();
                    }

                    if (act.continServInd != "")
                    {
                      if (contservParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                      else if (contservParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                      else if (contservParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                      else newServAbs = act.continServInd;

                      newAction.continServInd = newServAbs;
                    }

                    if (act.continStateInd != "")
                    {
                      Model_S.ParseIndInAct(act.continStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                        newAction.continStateInd = newServIndex.ToString();
                    }

                    if (act.continServiceInd != "")
                    {
                      Model_S.ParseIndInAct(act.continServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((contStateParam[0] && elemName[0] != "") || (contStateParam[1] && elemName[1] != "") || (contStateParam[2] && elemName[2] != ""))
                        newAction.continServiceInd = newServIndex.ToString();
                    }
                    model_S.globalActions.Add(newAction);
                  }
      }
    }

    /// <summary>
    /// Replaces globalActions with the actions one server instance performs, with partners resolved
    /// to actual variables. It takes the variable's type, binds the instance's formals, keeps the
    /// actions meant for that instance and unrolls repeaters: those in the agent or continuation
    /// server index always, those in state and service indices only when expSt, expService or
    /// expContService ask. The server is named by the variable and instance, and agent and
    /// continuation server are resolved through findActualforFormal.
    /// </summary>
    public static void expandActionsServVar(Model_S model_S, Model_S.ServerVar servVar, Model_S.ServerInstance servInst, bool expSt, bool expService, bool expContService)
    {
      model_S.globalActions = new List<Model_S.Action>();
      int newActNr = 0;

      Model_S.ServerType sType = null;
      // The first type whose name matches the variable's type is used.
      for (int sv = 0; sv < model_S.serverTypes.Count && sType == null; sv++)
        if (model_S.serverTypes[sv].name == servVar.serverType)
          sType = model_S.serverTypes[sv];

      model_S.findFormalActualPairs_Server(sType, servVar, servInst);

      for (int sa = 0; sa < sType.actions.Count; sa++)
      {
        Model_S.Action sAct = sType.actions[sa];

        bool ok = true;
        // Same instance filter as in allActionsServ: a positive instNr selects one instance, or
        // with except excludes it.
        if (sType.actions[sa].instNr > 0 && !sType.actions[sa].except && sType.actions[sa].instNr != servInst.servInd) ok = false;
        if (sType.actions[sa].instNr > 0 && sType.actions[sa].except && sType.actions[sa].instNr == servInst.servInd) ok = false;

        if (ok)
        {
          int[] repFrom = new int[] { -1, -1, -1 };
          int[] repUpTo = new int[] { -1, -1, -1 };
          string[] elemName = new string[] { "", "", "" };
          bool[] servParam = new bool[] { false, false, false };
          bool[] contServiceParam = new bool[] { false, false, false };
          bool[] stParam = new bool[] { false, false, false };
          bool[] contStateParam = new bool[] { false, false, false };
          bool[] contServParam = new bool[] { false, false, false };

          string pAbs = "";
          int pInd = 0;
          char pSign = ' ';
          string pRel = "";
          int pAdd = 0;

          if (sAct.repeaters.Count == 0)
          {
            repFrom[0] = 0;
            repUpTo[0] = 0;
            elemName[0] = "";
          }
          else
          {
            elemName[0] = sAct.repeaters[0].name;
            servParam[0] = (sAct.agentParamInd == elemName[0]);
            Model_S.ParseIndInAct(sAct.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            contServiceParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
            Model_S.ParseIndInAct(sAct.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            stParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
            Model_S.ParseIndInAct(sAct.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            stParam[0] = (stParam[0] || (pAbs == elemName[0]) || pRel == elemName[0]);
            contServParam[0] = (sAct.continServInd == elemName[0]);
            Model_S.ParseIndInAct(sAct.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            contStateParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);

            // Repeaters in the agent index or continuation server index are unrolled without a
            // flag, since each of their values is resolved to its own actual element below.
            if ((servParam[0]) || (contServiceParam[0] && expService) || (stParam[0] && expSt) || (contServParam[0]) || (contStateParam[0] && expContService))
            { repFrom[0] = sAct.repeaters[0].from; repUpTo[0] = sAct.repeaters[0].to; }
            else
            { elemName[0] = ""; repFrom[0] = 0; repUpTo[0] = 0; }
          }

          if (sAct.repeaters.Count > 1)
          {
            elemName[1] = sAct.repeaters[1].name;
            servParam[1] = (sAct.agentParamInd == elemName[1]);
            Model_S.ParseIndInAct(sAct.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            contServiceParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
            Model_S.ParseIndInAct(sAct.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            stParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
            Model_S.ParseIndInAct(sAct.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            stParam[1] = (stParam[1] || (pAbs == elemName[1]) || pRel == elemName[1]);
            contServParam[1] = (sAct.continServInd == elemName[1]);
            Model_S.ParseIndInAct(sAct.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            contStateParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);

            if ((servParam[1]) || (contServiceParam[1] && expService) || (stParam[1] && expSt) || (contServParam[1]) || (contStateParam[1] && expContService))
            { repFrom[1] = sAct.repeaters[1].from; repUpTo[1] = sAct.repeaters[1].to; }
            else
            { elemName[1] = ""; repFrom[1] = 0; repUpTo[1] = 0; }
          }

          if (sAct.repeaters.Count > 2)
          {
            elemName[2] = sAct.repeaters[2].name;
            servParam[2] = (sAct.agentParamInd == elemName[2]);
            Model_S.ParseIndInAct(sAct.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            contServiceParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
            Model_S.ParseIndInAct(sAct.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            stParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
            Model_S.ParseIndInAct(sAct.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            stParam[2] = (stParam[2] || (pAbs == elemName[2]) || pRel == elemName[2]);
            contServParam[2] = (sAct.continServInd == elemName[2]);
            Model_S.ParseIndInAct(sAct.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
            contStateParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);

            if ((servParam[2]) || (contServiceParam[2] && expService) || (stParam[2] && expSt) || (contServParam[2]) || (contStateParam[2] && expContService))
            { repFrom[2] = sAct.repeaters[2].from; repUpTo[2] = sAct.repeaters[2].to; }
            else
            { elemName[2] = ""; repFrom[2] = 0; repUpTo[2] = 0; }
          }

          string newServAbs = "";
          int newServInd = 0;
          char newServSign = ' ';
          string newServRel = "";
          int newServAdd = 0;
          int newServIndex = 0;

          if (repFrom[0] <= repUpTo[0])
            for (int e0 = repFrom[0]; e0 <= repUpTo[0]; e0++)
              if (repFrom[1] <= repUpTo[1])
                for (int e1 = repFrom[1]; e1 <= repUpTo[1]; e1++)
                  if (repFrom[2] <= repUpTo[2])
                    for (int e2 = repFrom[2]; e2 <= repUpTo[2]; e2++)
                    {
                      Model_S.Action newAction = new Model_S.Action(sAct);
                      // Copies are numbered 0, 1, 2 and so on in the order they are made,
                      // restarting from 0 on each call.
                      newAction.actionNr = newActNr;
                      newActNr++;
                      newAction.repeaters = new List<Model_S.Repeater>();

                      newAction.serverTypeOrParam = servVar.name;
                      // A variable with count 0 is unindexed, so the instance index is left empty;
                      // otherwise the instance's servInd is written.
                      if (servVar.count == 0) newAction.serverParamInd = "";
                      else newAction.serverParamInd = servInst.servInd.ToString();

                      // The agent formal is looked up with the current repeater value or with the
                      // literal index; an empty index is looked up as 0.
                      if (servParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                      else if (servParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                      else if (servParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                      else newServAbs = sAct.agentParamInd;
                      if (newServAbs == "") newServIndex = 0; else newServIndex = int.Parse(newServAbs);
                      string new_pElem = "";
                      int new_pInd = 0;
                      int new_pOutOf = 0;
                      string new_pType = "";
                      model_S.findActualforFormal(true, sAct.agentTypeOrParam, newServIndex, ref new_pElem, ref new_pInd, ref new_pOutOf, ref new_pType);

                      newAction.agentTypeOrParam = new_pElem;
                      // An actual index of 0 is written as empty here, whereas allActionsServ
                      // writes "1" for index 0 of a multi-element variable.
                      if (new_pInd == 0) newAction.agentParamInd = ""; else newAction.agentParamInd = new_pInd.ToString();

                      if (sAct.serverServiceInd != "")
                      {
                        Model_S.ParseIndInAct(sAct.serverServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        if ((contServiceParam[0] && elemName[0] != "") || (contServiceParam[1] && elemName[1] != "") || (contServiceParam[2] && elemName[2] != ""))
                          newAction.serverServiceInd = newServIndex.ToString();
                      }

                      if (sAct.serverStateInd != "")
                      {
                        Model_S.ParseIndInAct(sAct.serverStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                          newAction.serverStateInd = newServIndex.ToString();
                      }

                      // A self-continuation takes over the server name and index just set, so it
                      // names this same instance.
                      if (sAct.continServ == sAct.serverTypeOrParam && sAct.continServInd == "")
                      {
                        newAction.continServ = newAction.serverTypeOrParam;
                        newAction.continServInd = newAction.serverParamInd;
                      }
                      else
                      {
                        if (contServParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                        else if (contServParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                        else if (contServParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                        else newServAbs = sAct.continServInd;
                        // An empty continuation index is looked up as 0; a kept repeater supplies
                        // its current value instead.
                        if (newServAbs == "") newServIndex = 0; else newServIndex = int.Parse(newServAbs);
                        new_pElem = "";
                        new_pInd = 0;
                        new_pOutOf = 0;
                        string npType = "";
                        model_S.findActualforFormal(false, sAct.continServ, newServIndex, ref new_pElem, ref new_pInd, ref new_pOutOf, ref npType);

                        newAction.continServ = new_pElem;
                        if (new_pInd == 0) newAction.continServInd = ""; else newAction.continServInd = new_pInd.ToString();
                      }

                      if (sAct.continStateInd != "")
                      {
                        Model_S.ParseIndInAct(sAct.continStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                          newAction.continStateInd = newServIndex.ToString();
                      }

                      if (sAct.continServiceInd != "")
                      {
                        Model_S.ParseIndInAct(sAct.continServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        if ((contStateParam[0] && elemName[0] != "") || (contStateParam[1] && elemName[1] != "") || (contStateParam[2] && elemName[2] != ""))
                          newAction.continServiceInd = newServIndex.ToString();
                      }
                      model_S.globalActions.Add(newAction);
                    }
        }
      }
    }

    /// <summary>
    /// Agent-instance counterpart of expandActionsServVar: it replaces globalActions with one agent
    /// instance's actions, naming the agent by its variable and resolving the server and
    /// continuation server through findActualforFormal. expMess unrolls repeaters in the server
    /// index and server service, expContMess those in the continuation server and continuation
    /// service, and expStates those in the state indices. No instance filter is applied.
    /// </summary>
    public static void expandActionsAgVar(Model_S model_S, Model_S.AgentVar agVar, Model_S.AgentInstance agInst, bool expMess, bool expContMess, bool expStates)
    {
      model_S.globalActions = new List<Model_S.Action>();
      int newActNr = 0;

      Model_S.AgentType aType = null;
      // The first agent type whose name matches is used, and findFormalActualPairs_Agent binds
      // this instance's formals before any lookup below.
      for (int av = 0; av < model_S.agentTypes.Count && aType == null; av++)
        if (model_S.agentTypes[av].name == agVar.agentType)
          aType = model_S.agentTypes[av];

      model_S.findFormalActualPairs_Agent(aType, agVar, agInst);

      for (int sa = 0; sa < aType.actions.Count; sa++)
      {
        Model_S.Action aAct = aType.actions[sa];

        int[] repFrom = new int[] { -1, -1, -1 };
        int[] repUpTo = new int[] { -1, -1, -1 };
        string[] elemName = new string[] { "", "", "" };
        bool[] agParam = new bool[] { false, false, false };
        bool[] contAgParam = new bool[] { false, false, false };
        bool[] stParam = new bool[] { false, false, false };
        bool[] contAgPathParam = new bool[] { false, false, false };
        bool[] contStateParam = new bool[] { false, false, false };
        bool[] contAgNameParam = new bool[] { false, false, false };

        string pAbs = "";
        int pInd = 0;
        char pSign = ' ';
        string pRel = "";
        int pAdd = 0;

        if (aAct.repeaters.Count == 0)
        {
          repFrom[0] = 0; repUpTo[0] = 0; elemName[0] = "";
        }
        else
        {
          elemName[0] = aAct.repeaters[0].name;
          agParam[0] = (aAct.serverParamInd == elemName[0]);
          Model_S.ParseIndInAct(aAct.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contAgParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
          Model_S.ParseIndInAct(aAct.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);
          Model_S.ParseIndInAct(aAct.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[0] = (stParam[0] || (pAbs == elemName[0]) || pRel == elemName[0]);
          // contAgPathParam marks use in the continuation server index and contAgNameParam use in
          // the continuation service index.
          contAgPathParam[0] = (aAct.continServInd == elemName[0]);
          Model_S.ParseIndInAct(aAct.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contAgNameParam[0] = (pAbs == elemName[0] || pRel == elemName[0]);

          if ((agParam[0] && expMess) || (contAgParam[0] && expMess) || (contAgNameParam[0] && expContMess) || (contAgPathParam[0] && expContMess) || (stParam[0] && expStates) || (contStateParam[0] && expStates))
          { repFrom[0] = aAct.repeaters[0].from; repUpTo[0] = aAct.repeaters[0].to; }
          else
            { elemName[0] = ""; repFrom[0] = 0; repUpTo[0] = 0; }
        }

        if (aAct.repeaters.Count > 1)
        {
          elemName[1] = aAct.repeaters[1].name;
          agParam[1] = (aAct.serverParamInd == elemName[1]);
          Model_S.ParseIndInAct(aAct.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contAgParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
          Model_S.ParseIndInAct(aAct.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);
          Model_S.ParseIndInAct(aAct.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[1] = (stParam[1] || (pAbs == elemName[1]) || pRel == elemName[1]);
          contAgPathParam[1] = (aAct.continServInd == elemName[1]);
          Model_S.ParseIndInAct(aAct.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contAgNameParam[1] = (pAbs == elemName[1] || pRel == elemName[1]);

          if ((agParam[1] && expMess) || (contAgParam[1] && expMess) || (contAgNameParam[1] && expContMess) || (contAgPathParam[1] && expContMess) || (stParam[1] && expStates) || (contStateParam[1] && expStates))
          { repFrom[1] = aAct.repeaters[1].from; repUpTo[1] = aAct.repeaters[1].to; }
          else
            { elemName[1] = ""; repFrom[1] = 0; repUpTo[1] = 0; }
        }

        if (aAct.repeaters.Count > 2)
        {
          elemName[2] = aAct.repeaters[2].name;
          agParam[2] = (aAct.serverParamInd == elemName[2]);
          Model_S.ParseIndInAct(aAct.serverServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contAgParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
          Model_S.ParseIndInAct(aAct.serverStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);
          Model_S.ParseIndInAct(aAct.continStateInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          stParam[2] = (stParam[2] || (pAbs == elemName[2]) || pRel == elemName[2]);
          contAgPathParam[2] = (aAct.continServInd == elemName[2]);
          Model_S.ParseIndInAct(aAct.continServiceInd, ref pAbs, ref pInd, ref pSign, ref pRel, ref pAdd);
          contAgNameParam[2] = (pAbs == elemName[2] || pRel == elemName[2]);

          if ((agParam[2] && expMess) || (contAgParam[2] && expMess) || (contAgNameParam[2] && expContMess) || (contAgPathParam[2] && expContMess) || (stParam[2] && expStates) || (contStateParam[2] && expStates))
          { repFrom[2] = aAct.repeaters[2].from; repUpTo[2] = aAct.repeaters[2].to; }
          else
            { elemName[2] = ""; repFrom[2] = 0; repUpTo[2] = 0; }
        }

        string newServAbs = "";
        int newServInd = 0;
        char newServSign = ' ';
        string newServRel = "";
        int newServAdd = 0;
        int newServIndex = 0;

        if (repFrom[0] <= repUpTo[0])
          for (int e0 = repFrom[0]; e0 <= repUpTo[0]; e0++)
            if (repFrom[1] <= repUpTo[1])
              for (int e1 = repFrom[1]; e1 <= repUpTo[1]; e1++)
                if (repFrom[2] <= repUpTo[2])
                  for (int e2 = repFrom[2]; e2 <= repUpTo[2]; e2++)
                  {
                    Model_S.Action newAction = new Model_S.Action(aAct);
                    newAction.actionNr = newActNr;
                    newActNr++;
                    newAction.repeaters = new List<Model_S.Repeater>();

                    newAction.agentTypeOrParam = agVar.name;
                    // A variable with count 0 stands for one unindexed agent, so the index is left
                    // empty.
                    if (agVar.count == 0) newAction.agentParamInd = ""; else newAction.agentParamInd = agInst.agInd.ToString();

                    if (agParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                    else if (agParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                    else if (agParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                    else newServAbs = aAct.serverParamInd;
                    if (newServAbs == "") newServIndex = 0; else newServIndex = int.Parse(newServAbs);
                    string new_pElem = "";
                    int new_pInd = 0;
                    int new_pOutOf = 0;
                    string npType = "";
                    // The server formal is looked up with the repeater value or the literal index,
                    // an empty index as 0, and the result replaces the formal server, with actual
                    // index 0 written as empty.
                    model_S.findActualforFormal(false, aAct.serverTypeOrParam, newServIndex, ref new_pElem, ref new_pInd, ref new_pOutOf, ref npType);
                    newAction.serverTypeOrParam = new_pElem;
                    if (new_pInd == 0) newAction.serverParamInd = ""; else newAction.serverParamInd = new_pInd.ToString();

                    if (aAct.serverServiceInd != "")
                    {
                      Model_S.ParseIndInAct(aAct.serverServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((contAgParam[0] && elemName[0] != "") || (contAgParam[1] && elemName[1] != "") || (contAgParam[2] && elemName[2] != ""))
                        newAction.serverServiceInd = newServIndex.ToString();
                    }

                    if (aAct.serverStateInd != "")
                    {
                      Model_S.ParseIndInAct(aAct.serverStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                        newAction.serverStateInd = newServIndex.ToString();
                    }

                    // As in expandActionsServVar, a continuation naming the action's own server
                    // formal without an index takes the server just resolved.
                    if (aAct.continServ == aAct.serverTypeOrParam && aAct.continServInd == "")
                    {
                      newAction.continServ = newAction.serverTypeOrParam;
                      newAction.continServInd = newAction.serverParamInd;
                    }
                    else
                    {
                      if (contAgPathParam[0] && elemName[0] != "") newServAbs = e0.ToString();
                      else if (contAgPathParam[1] && elemName[1] != "") newServAbs = e1.ToString();
                      else if (contAgPathParam[2] && elemName[2] != "") newServAbs = e2.ToString();
                      else newServAbs = aAct.continServInd;
                      if (newServAbs == "") newServIndex = 0; else newServIndex = int.Parse(newServAbs);
                      new_pElem = "";
                      new_pInd = 0;
                      new_pOutOf = 0;
                      string new_pTType = "";
                      model_S.findActualforFormal(false, aAct.continServ, newServIndex, ref new_pElem, ref new_pInd, ref new_pOutOf, ref new_pTType);
                      newAction.continServ = new_pElem;
                      if (new_pInd == 0) newAction.continServInd = ""; else newAction.continServInd = new_pInd.ToString();
                    }

                    if (aAct.continStateInd != "")
                    {
                      Model_S.ParseIndInAct(aAct.continStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((stParam[0] && elemName[0] != "") || (stParam[1] && elemName[1] != "") || (stParam[2] && elemName[2] != ""))
                        newAction.continStateInd = newServIndex.ToString();
                    }

                    if (aAct.continServiceInd != "")
                    {
                      Model_S.ParseIndInAct(aAct.continServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                      if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                      else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                      else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                      if (newServRel == elemName[0]) newServRel = e0.ToString();
                      else if (newServRel == elemName[1]) newServRel = e1.ToString();
                      else if (newServRel == elemName[2]) newServRel = e2.ToString();

                      if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                      else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                      else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                      if ((contAgNameParam[0] && elemName[0] != "") || (contAgNameParam[1] && elemName[1] != "") || (contAgNameParam[2] && elemName[2] != ""))
                        newAction.continServiceInd = newServIndex.ToString();
                    }
                    // The number set when the copy was made is overwritten, so the final actionNr
                    // is the copy's 1-based position in the freshly emptied globalActions.
                    newAction.actionNr = model_S.globalActions.Count + 1;
                    model_S.globalActions.Add(newAction);
                  }
      }
    }

    /// <summary>
    /// Agent-side counterpart of allActionsServ: for each agent variable, matching type and
    /// instance it binds the instance's formals and turns every type action into copies with the
    /// server and continuation server resolved to actual variables, appended to globalActions with
    /// numbers continuing from the last action. The server index, a number or one repeater, sets
    /// how many servers are resolved, and a continuation index using the same repeater is tied to
    /// it. No instNr/except filter applies and there is no self-continuation shortcut.
    /// </summary>
    public static void allActionsAg(Model_S model_S)
    {
      int actNr = 0;
      if (model_S.globalActions.Count > 0)
        actNr = model_S.globalActions[model_S.globalActions.Count - 1].actionNr;
      for (int agv = 0; agv < model_S.agentVars.Count; agv++)
      {
        Model_S.AgentVar agVar = model_S.agentVars[agv];
        for (int agt = 0; agt < model_S.agentTypes.Count; agt++)
          if (model_S.agentTypes[agt].name == agVar.agentType)
          {
            Model_S.AgentType agType = model_S.agentTypes[agt];
            for (int i = 0; i < agVar.agInstances.Count; i++)
            {
              Model_S.AgentInstance agInst = agVar.agInstances[i];

              // Called once per instance, before the server and continuation lookups below.
              model_S.findFormalActualPairs_Agent(agType, agVar, agInst);

              for (int a = 0; a < agType.actions.Count; a++)
              {
                Model_S.Action act = agType.actions[a];

                string indFormalServRepFrom = "";
                int indFormalServRefRep = -1;

                int repFromServ = 1;
                int repToServ = 1;

                string elemAbs = "";
                int elemAbsInd = 0;
                char signServLimits = ' ';
                string elemRel = "";
                int relAdd = 0;

                // Without a server index the server loop runs once, with 1 as the value the formal
                // is looked up with.
                if (act.serverParamInd != "")
                {
                  Model_S.ParseIndInAct(act.serverParamInd, ref elemAbs, ref elemAbsInd, ref signServLimits, ref elemRel, ref relAdd);
                  if (signServLimits != ' ' || elemRel != "")
                  {
                    MessageBox.Show("Server index must be one-argument !", act.serverParamInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                  }
                  if (!Model_S.isNumber(elemAbs))
                  {
                    indFormalServRepFrom = elemAbs;
                    for (int z = 0; z < act.repeaters.Count; z++)
                      if (act.repeaters[z].name == elemAbs) indFormalServRefRep = z;
                    if (indFormalServRefRep < 0)
                    {
                      MessageBox.Show("Index is not one of repeaters !", act.serverParamInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                      return;
                    }
                    repFromServ = act.repeaters[indFormalServRefRep].from;
                    repToServ = act.repeaters[indFormalServRefRep].to;
                  }
                  else
                  {
                    repFromServ = elemAbsInd;
                    repToServ = elemAbsInd;
                  }
                }

                string indFormalContRepFrom = "";
                int indFormalContRefRep = -1;

                int repFromCont = 1;
                int repToCont = 1;
                bool indCommonAgCont = false;
                int indCont_i = 0;
                bool minusedContElem = false;
                bool minusedAgElem = false;

                if (act.continServ != "" && act.continServInd != "")
                {
                  Model_S.ParseIndInAct(act.continServInd, ref elemAbs, ref elemAbsInd, ref signServLimits, ref elemRel, ref relAdd);
                  // A continuation index using the server's repeater is computed from each server
                  // value. With the server repeater at 2 and a continuation index parsed as
                  // absolute 1, sign '-', relative that repeater, the continuation value is -2 + 1
                  // = -1.
                  if (indFormalServRepFrom != "" && (elemAbs == indFormalServRepFrom || elemRel == indFormalServRepFrom))
                  {
                    indCommonAgCont = true;
                    if (elemAbs == indFormalServRepFrom)
                    {
                      minusedAgElem = false; indCont_i = relAdd;
                      if (signServLimits == '-') minusedContElem = true; else minusedContElem = false;
                    }
                    else
                    {
                      minusedAgElem = (signServLimits == '-') ? true : false;
                      indCont_i = elemAbsInd; minusedContElem = false;
                    }
                  }
                  else
                  {
                    if (signServLimits != ' ' || elemRel != "")
                    {
                      MessageBox.Show("Continuation server index must be one-argument !", act.continServInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                      return;
                    }
                    if (!Model_S.isNumber(elemAbs))
                    {
                      indFormalContRepFrom = elemAbs;
                      for (int z = 0; z < act.repeaters.Count; z++)
                        if (act.repeaters[z].name == elemAbs) indFormalContRefRep = z;
                      if (indFormalContRefRep < 0)
                      {
                        MessageBox.Show("Index is not one of repeaters !", act.continServInd, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                      }
                      repFromCont = act.repeaters[indFormalContRefRep].from;
                      repToCont = act.repeaters[indFormalContRefRep].to;
                    }
                    else
                    {
                      repFromCont = elemAbsInd;
                      repToCont = elemAbsInd;
                    }
                  }
                }

                for (int repServ = repFromServ; repServ <= repToServ; repServ++)
                {
                  string serverFormal = "";
                  int serverFormalInd = 0;
                  int serverOutOf = 0;
                  string serverType = "";

                  // Resolves the formal server for this value; an empty name shows a message and
                  // ends the method, keeping the actions already appended.
                  model_S.findActualforFormal(false, act.serverTypeOrParam, repServ, ref serverFormal, ref serverFormalInd, ref serverOutOf, ref serverType);
                  if (serverFormal == "") { MessageBox.Show("Cannot find actual parameter for used server !", act.agentVarNotParam + "(" + act.serverTypeOrParam + ")", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return; }

                  if (indCommonAgCont)
                  {
                    if (minusedAgElem) repFromCont = -repServ; else repFromCont = repServ;
                    if (minusedContElem) repFromCont -= indCont_i; else repFromCont += indCont_i;
                    repToCont = repFromCont;
                  }

                  for (int repCont = repFromCont; repCont <= repToCont; repCont++)
                  {
                    string contFormal = "";
                    int contFormalInd = 0;
                    int contOutOf = 0;
                    string contType = "";

                    // The continuation server is looked up here in every case, with no branch for
                    // an action continuing at its own server.
                    model_S.findActualforFormal(false, act.continServ, repCont, ref contFormal, ref contFormalInd, ref contOutOf, ref contType);

                    string ha = "";
                    if (agInst.agInd == 0) ha = ""; else ha = agInst.agInd.ToString();
                    string haServInd = "";
                    // Same index-string rule as allActionsServ: index 0 of a multi-element
                    // variable becomes "1", index 0 of a single one becomes empty.
                    if (serverFormalInd == 0 && serverOutOf > 1) haServInd = "1"; else if (serverFormalInd == 0) haServInd = ""; else haServInd = serverFormalInd.ToString();
                    string haContInd = "";
                    if (contFormalInd == 0 && contOutOf > 1) haContInd = "1"; else if (contFormalInd == 0) haContInd = ""; else haContInd = contFormalInd.ToString();
                    Model_S.Action new_act = new Model_S.Action(act, serverFormal, haServInd, agVar.name, ha, contFormal, haContInd);
                    new_act.agentType = agType.name; new_act.serverType = serverType; new_act.continServType = contType;

                    // The current server value is fixed into the service and state indices that
                    // use its repeater, then an independent continuation repeater is fixed the
                    // same way.
                    CheckSameRep(indFormalServRepFrom, repServ, new_act.serverService, ref new_act.serverServiceInd);
                    CheckSameRep(indFormalServRepFrom, repServ, new_act.serverState, ref new_act.serverStateInd);
                    CheckSameRep(indFormalServRepFrom, repServ, new_act.continState, ref new_act.continStateInd);
                    if (new_act.continServ != "")
                      CheckSameRep(indFormalServRepFrom, repServ, new_act.continService, ref new_act.continServiceInd);

                    if (!indCommonAgCont && act.continServ != "")
                    {
                      CheckSameRep(indFormalContRepFrom, repCont, new_act.serverService, ref new_act.serverServiceInd);
                      CheckSameRep(indFormalContRepFrom, repCont, new_act.serverState, ref new_act.serverStateInd);
                      CheckSameRep(indFormalContRepFrom, repCont, new_act.continService, ref new_act.continServiceInd);
                      CheckSameRep(indFormalContRepFrom, repCont, new_act.continState, ref new_act.continStateInd);
                    }

                    bool changed = true;
                    while (changed)
                    {
                      changed = false;
                      for (int r = 0; r < new_act.repeaters.Count; r++)
                      {
                        if (new_act.repeaters[r].name == indFormalServRepFrom)
                        {
                          new_act.repeaters.RemoveAt(r);
                          changed = true;
                        }
                        else if (indFormalContRepFrom != indFormalServRepFrom && new_act.repeaters[r].name == indFormalContRepFrom)
                        {
                          new_act.repeaters.RemoveAt(r);
                          changed = true;
                        }
                      }
                    }

                    // The formal agent reference is replaced by the agent variable fields held on
                    // the copy, and an existing continuation is switched to its variable fields
                    // too.
                    new_act.agentTypeOrParam = new_act.agentVarNotParam;
                    new_act.agentParamInd = new_act.agentVarNotParamInd;

                    if (new_act.continServ != "")
                    {
                      new_act.continServ = new_act.continServNotParam;
                      new_act.continServInd = new_act.continServIndNotParam;
                    }
                    // Numbers keep rising across all agent instances in generation order.
                    actNr++;
                    new_act.actionNr = actNr;

                    model_S.globalActions.Add(new_act);
                  }
                }
              }
            }
          }
      }
    }

    /// <summary>
    /// Agent-side counterpart of allPlainActionsServ: runs allActionsAg, then replaces each action
    /// still carrying repeaters by one numbered copy per combination of its first three repeaters'
    /// values, with every service and state index turned into an integer string.
    /// </summary>
    public static void allPlainActionsAg(Model_S model_S)
    {
      Conversion.allActionsAg(model_S);
      int actNr = 0;
      if (model_S.globalActions.Count > 0)
        actNr = model_S.globalActions[model_S.globalActions.Count - 1].actionNr;
      for (int i = 0; i < model_S.globalActions.Count; i++)
      {
        Model_S.Action act = model_S.globalActions[i];
        if (act.repeaters.Count > 0)
        {
          Model_S.Action myact = model_S.globalActions[i];
          int[] repFrom = new int[] { -1, -1, -1 };
          int[] repUpTo = new int[] { -1, -1, -1 };
          string[] elemName = new string[] { "", "", "" };

          repFrom[0] = myact.repeaters[0].from;
          repUpTo[0] = myact.repeaters[0].to;
          elemName[0] = myact.repeaters[0].name;

          if (myact.repeaters.Count > 1)
          {
            repFrom[1] = myact.repeaters[1].from;
            repUpTo[1] = myact.repeaters[1].to;
            elemName[1] = myact.repeaters[1].name;
          }

          if (myact.repeaters.Count > 2)
          {
            repFrom[2] = myact.repeaters[2].from;
            repUpTo[2] = myact.repeaters[2].to;
            elemName[2] = myact.repeaters[2].name;
          }

          string newServAbs = "";
          int newServInd = 0;
          char newServSign = ' ';
          string newServRel = "";
          int newServAdd = 0;
          int newServIndex = 0;

          // Levels for missing repeaters keep -1 to -1 and run once; an empty range on a present
          // repeater yields no copies, and the original is still removed.
          if (repFrom[0] <= repUpTo[0])
            for (int e0 = repFrom[0]; e0 <= repUpTo[0]; e0++)
              if (repFrom[1] <= repUpTo[1])
                for (int e1 = repFrom[1]; e1 <= repUpTo[1]; e1++)
                  if (repFrom[2] <= repUpTo[2])
                    for (int e2 = repFrom[2]; e2 <= repUpTo[2]; e2++)
                    {
                      Model_S.Action newAction = new Model_S.Action(myact);
                      newAction.repeaters = new List<Model_S.Repeater>();

                      if (myact.serverServiceInd != "")
                      {
                        Model_S.ParseIndInAct(myact.serverServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        // Unlike the expandActions methods, the result is always written back,
                        // since every repeater here is unrolled.
                        newAction.serverServiceInd = newServIndex.ToString();
                      }

                      if (myact.serverStateInd != "")
                      {
                        Model_S.ParseIndInAct(myact.serverStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        newAction.serverStateInd = newServIndex.ToString();
                      }


                      if (myact.continStateInd != "")
                      {
                        Model_S.ParseIndInAct(myact.continStateInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        newAction.continStateInd = newServIndex.ToString();
                      }

                      if (myact.continServiceInd != "")
                      {
                        Model_S.ParseIndInAct(myact.continServiceInd, ref newServAbs, ref newServInd, ref newServSign, ref newServRel, ref newServAdd);

                        if (newServAbs == elemName[0]) newServAbs = e0.ToString();
                        else if (newServAbs == elemName[1]) newServAbs = e1.ToString();
                        else if (newServAbs == elemName[2]) newServAbs = e2.ToString();
                        if (newServRel == elemName[0]) newServRel = e0.ToString();
                        else if (newServRel == elemName[1]) newServRel = e1.ToString();
                        else if (newServRel == elemName[2]) newServRel = e2.ToString();

                        if (newServSign == ' ') newServIndex = int.Parse(newServAbs);
                        else if (newServSign == '+') newServIndex = int.Parse(newServAbs) + int.Parse(newServRel);
                        else newServIndex = int.Parse(newServAbs) - int.Parse(newServRel);

                        newAction.continServiceInd = newServIndex.ToString();
                      }
                      actNr++;
                      newAction.actionNr = actNr;

                      model_S.globalActions.Add(newAction);
                    }
          model_S.globalActions.RemoveAt(i);
          i--;
        }
      }
    }

    /// <summary>
    /// Rebuilds the system from the agents' point of view and shows it in a SysEdit dialog. Over a
    /// model built from model_S it generates server-side actions, groups them per agent instance,
    /// and gives each server an instance uses a formal parameter of that instance's record. It then
    /// merges runs of actions whose continuation-service index, and then continuation-state index,
    /// follow one pattern, names per-instance types with suffixes so matching records share one,
    /// and splits agent variables so each instance refers to its type.
    /// </summary>
    public static void convertToAgentView(Model_S model_S, PromelaText promelaText)
    {
      ViewText viewText = new ViewText();
      viewText.ClearText();

      model_S.globalActions = new List<Model_S.Action>();
      // globalActions is emptied first so allActionsServ numbers from 1 and the list holds only
      // the server-side actions.
      Conversion.allActionsServ(model_S);

      // Every later step reads and changes modNew, and modNew is what the dialog receives.
      Model_S modNew = new Model_S(true, model_S);

      // Sorting by agent type, variable and index puts each agent instance's actions in one run,
      // which the grouping below depends on.
      modNew.globalActions.Sort(delegate (Model_S.Action p1, Model_S.Action p2) { return ActCompare(p1, p2); });

      List<Conversion.separateAgTypes> sepTypes = new List<Conversion.separateAgTypes>();

      for (int i = 0; i < modNew.globalActions.Count; i++)
      {
        Model_S.Action act = modNew.globalActions[i];

        int agVarIndex = -1;
        Model_S.AgentVar myAgVar = null;
        // Each action's agent is looked up among the variables; a missing variable, instance or
        // type shows a message and ends the conversion before any dialog opens.
        for (int av = 0; av < modNew.agentVars.Count && agVarIndex < 0; av++)
          if (modNew.agentVars[av].name == act.agentTypeOrParam)
          { agVarIndex = av; myAgVar = modNew.agentVars[av]; }
        if (agVarIndex < 0)
        { MessageBox.Show("No such agent variable !", act.agentTypeOrParam, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); return; }

        int agServInd = 0;
        // An empty agent index is looked up as instance 0.
        if (act.agentVarNotParamInd != "") agServInd = int.Parse(act.agentVarNotParamInd);

        Model_S.AgentInstance myInst = null;
        for (int ai = 0; ai < myAgVar.agInstances.Count && myInst == null; ai++)
          if (myAgVar.agInstances[ai].agInd == agServInd) myInst = myAgVar.agInstances[ai];
        if (myInst == null)
        {
          // The message shows index 1 where the action had no index.
          if (agServInd == 0) agServInd = 1;
          MessageBox.Show("No such agent instance !", myAgVar.name + "[" + agServInd.ToString() + "]", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); return;
        }

        Model_S.AgentType myType = null;
        for (int at = 0; at < modNew.agentTypes.Count && myType == null; at++)
          if (modNew.agentTypes[at].name == act.agentType) myType = modNew.agentTypes[at];
        if (myType == null)
        { MessageBox.Show("No such agent type !", act.agentType, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); return; }

        separateAgTypes myNewAgType = new separateAgTypes(myType.name, myAgVar.name, myInst.agInd);

        // last_it marks the end of the run with the same agent type, variable and index. The outer
        // loop still visits every action of the run, and the check below lets only the first one
        // build a record.
        int last_it = i;
        int new_i = i + 1;
        while (new_i < modNew.globalActions.Count
          && modNew.globalActions[new_i].agentType == act.agentType
          && modNew.globalActions[new_i].agentVarNotParam == act.agentVarNotParam
          && modNew.globalActions[new_i].agentVarNotParamInd == act.agentVarNotParamInd)
        {
          last_it = new_i;
          new_i++;
        }

        bool agTypeAlreadyFound = false;
        for (int st = 0; st < sepTypes.Count; st++)
          if (sepTypes[st].agType == myType.name
            && sepTypes[st].agVar == myAgVar.name
            && sepTypes[st].instNr == myInst.agInd) agTypeAlreadyFound = true;
        if (!agTypeAlreadyFound)
        {
          // The pairs list restarts for each agent instance, so it holds only this instance's
          // server bindings, in the order they are met.
          modNew.formalActualPairs = new List<Model_S.UsedElemParamPair>();

          for (int ai = i; ai <= last_it; ai++)
          {
            Model_S.Action o = modNew.globalActions[ai];

            int indSA = 1;
            string myServForm = "";
            int myServFormInd = 0;
            string myAgVarParam = "";

            Model_S.ServerVar myServVar = null;
            for (int sv = 0; sv < modNew.serverVars.Count && myServVar == null; sv++)
              if (modNew.serverVars[sv].name == o.serverVarNotParam) myServVar = modNew.serverVars[sv];

            // An unindexed server variable is looked up as index 1.
            if (o.serverVarNotParamInd != "") indSA = int.Parse(o.serverVarNotParamInd);

            // When findTypeinParams gives a negative result for the server type, the type name
            // itself becomes the formal parameter: a used-server entry and a pair bound to this
            // actual server are added, both with index 1.
            int ind = modNew.findTypeinParams(false, o.serverType);
            if (ind < 0)
            {
              Model_S.UsedServer u = new Model_S.UsedServer(o.serverType, o.serverType, 1);
              myNewAgType.usesServersType.Add(u);
              Model_S.UsedElemParamPair p = new Model_S.UsedElemParamPair(false, o.serverType, 1, o.serverType);
              p.UsedElemParamPairSupplement(o.serverVarNotParam, indSA, myServVar.count, myServVar.serverType);
              modNew.formalActualPairs.Add(p);
              ind = modNew.formalActualPairs.Count - 1;
            }

            // The result of this lookup decides whether this actual server and index still need a
            // formal of their own.
            modNew.findFormalforAcual(false, o.serverVarNotParam, indSA, ref myServForm, ref myServFormInd, ref myAgVarParam);

            // With no formal found, the server gets the next index of its type's formal array:
            // elemInd is the used-server count plus one, with 1 raised to 2, and the count then
            // follows. A type bound once with count 1 gives the second server index 2 and count 2,
            // the third index 3 and count 3.
            if (myServForm == "")
            {
              // lastServIndex starts at the pair findActual returns and moves to the last later
              // pair with this actual name, so the new pair lands right after the other pairs of
              // the same variable.
              int lastServIndex = modNew.findActual(false, o.serverVarNotParam, -1);
              for (int k = lastServIndex + 1; k < modNew.formalActualPairs.Count; k++)
                if (modNew.formalActualPairs[k].actualParam == o.serverVarNotParam) lastServIndex = k;
              Model_S.UsedServer u1 = null;
              for (int sv = 0; sv < myNewAgType.usesServersType.Count && u1 == null; sv++)
                if (myNewAgType.usesServersType[sv].formalActualParam == o.serverType) u1 = myNewAgType.usesServersType[sv];
              int elemInd = u1.count + 1;
              if (elemInd == 1) elemInd = 2;
              Model_S.UsedElemParamPair p = new Model_S.UsedElemParamPair(false, o.serverType, elemInd, o.serverType);
              p.UsedElemParamPairSupplement(o.serverVarNotParam, indSA, myServVar.count, myServVar.serverType);
              // The action now names the formal and its index instead of the actual server.
              o.serverVarNotParam = o.serverType;
              o.serverVarNotParamInd = elemInd.ToString();

              // Insertion after lastServIndex: the last pair is appended again, the pairs in
              // between shift up one place, and p fills the gap. Pairs [A, B, C] with
              // lastServIndex 0 become [A, p, B, C]. With no pair of this variable, or when it is
              // the last one, p is simply appended.
              if (lastServIndex < 0 || lastServIndex == modNew.formalActualPairs.Count - 1)
                modNew.formalActualPairs.Add(p);
              else
              {
                modNew.formalActualPairs.Add(modNew.formalActualPairs[modNew.formalActualPairs.Count - 1]);
                for (int k = modNew.formalActualPairs.Count - 3; k >= lastServIndex + 1; k--)
                  modNew.formalActualPairs[k + 1] = modNew.formalActualPairs[k];
                modNew.formalActualPairs[lastServIndex + 1] = p;
              }
              if (u1.count == 0) u1.count = 2; else u1.count++;
            }
            else
            {
              // An already bound server takes the existing formal and index.
              o.serverVarNotParam = myServForm;
              o.serverVarNotParamInd = myServFormInd.ToString();
            }
          }

          for (int ai = i; ai <= last_it; ai++)
          {
            Model_S.Action o = modNew.globalActions[ai];
            // Continuation servers get formals by the same rules, but only when the action has one
            // whose name or index differs from the action's server fields as rewritten by the loop
            // above.
            if (o.continServ != "" && (o.continServNotParam != o.serverVarNotParam || o.continServIndNotParam != o.serverVarNotParamInd))
            {
              int indSC = 1;
              string myContForm = "";
              int myContFormInd = 0;
              string myAgVarParam = "";
              Model_S.ServerVar myContVar = null;
              for (int sv = 0; sv < modNew.serverVars.Count && myContVar == null; sv++)
                if (modNew.serverVars[sv].name == o.continServNotParam) myContVar = modNew.serverVars[sv];
              if (o.continServIndNotParam != "") indSC = int.Parse(o.continServIndNotParam);

              int ind = modNew.findTypeinParams(false, o.continServType);
              if (ind < 0)
              {
                Model_S.UsedServer u = new Model_S.UsedServer(o.continServType, o.continServType, 1);
                myNewAgType.usesServersType.Add(u);
                Model_S.UsedElemParamPair p = new Model_S.UsedElemParamPair(false, o.continServType, 1, o.continServType);
                p.UsedElemParamPairSupplement(o.continServNotParam, indSC, myContVar.count, myContVar.serverType);
                modNew.formalActualPairs.Add(p);
                ind = modNew.formalActualPairs.Count - 1;
              }
              modNew.findFormalforAcual(false, o.continServNotParam, indSC, ref myContForm, ref myContFormInd, ref myAgVarParam);

              if (myContForm == "")
              {
                int lastContServIndex = modNew.findActual(false, o.continServNotParam, -1);
                for (int k = lastContServIndex + 1; k < modNew.formalActualPairs.Count; k++)
                  if (modNew.formalActualPairs[k].actualParam == o.continServNotParam) lastContServIndex = k;
                Model_S.UsedServer u1 = null;
                for (int sv = 0; sv < myNewAgType.usesServersType.Count && u1 == null; sv++)
                  if (myNewAgType.usesServersType[sv].formalActualParam == o.continServType) u1 = myNewAgType.usesServersType[sv];
                int elemInd = u1.count + 1;
                if (elemInd == 1) elemInd = 2;
                Model_S.UsedElemParamPair p = new Model_S.UsedElemParamPair(false, o.continServType, elemInd, o.continServType);
                p.UsedElemParamPairSupplement(o.continServNotParam, indSC, myContVar.count, myContVar.serverType);
                o.continServNotParam = o.continServType;
                o.continServIndNotParam = elemInd.ToString();

                if (lastContServIndex < 0 || lastContServIndex == modNew.formalActualPairs.Count - 1)
                  modNew.formalActualPairs.Add(p);
                else
                {
                  modNew.formalActualPairs.Add(modNew.formalActualPairs[modNew.formalActualPairs.Count - 1]);
                  for (int k = modNew.formalActualPairs.Count - 3; k >= lastContServIndex + 1; k--)
                    modNew.formalActualPairs[k + 1] = modNew.formalActualPairs[k];
                  modNew.formalActualPairs[lastContServIndex + 1] = p;
                }
                if (u1.count == 0) u1.count = 2; else u1.count++;
              }
              else
              {
                o.continServNotParam = myContForm;
                o.continServIndNotParam = myContFormInd.ToString();
              }
            }
          }

          // Each pair becomes a used-server entry for the instance with the actual name, type and
          // index; count 1 marks index 0 of a variable with more than one element.
          for (int u = 0; u < modNew.formalActualPairs.Count; u++)
          {
            Model_S.UsedServer us = new Model_S.UsedServer(modNew.formalActualPairs[u].actualParam,
              modNew.formalActualPairs[u].paramType, modNew.formalActualPairs[u].actualParamInd);
            if (modNew.formalActualPairs[u].actualParamInd == 0 && modNew.formalActualPairs[u].actualParamOutOf > 1)
              us.count = 1;
            myNewAgType.usesServersVar.Add(us);
          }

          // An earlier record of the same agent type can lend its suffixU; the scan stops at the
          // first one whose server lists compare equal, and myLastSuffixU keeps the largest
          // suffixU among the same-type records checked.
          bool samethSuffix = false;
          int myLastSuffixU = -1;
          for (int p = 0; p < sepTypes.Count && !samethSuffix; p++)
          {
            if (sepTypes[p].agType == myNewAgType.agType)
            {
              separateAgTypes myTyp = sepTypes[p];
              if (myTyp.suffixU > myLastSuffixU)
                myLastSuffixU = myTyp.suffixU;
              samethSuffix = true;
              List<string> servsAct = new List<string>();
              List<string> servsNew = new List<string>();
              for (int t = 0; t > myTyp.usesServersType.Count; t++)
              {
                if (myTyp.usesServersType[p].count < 2) servsAct.Add(myTyp.usesServersType[p].serverType);
                else
                  for (int c = 0; c < myTyp.usesServersType[p].count; c++) servsAct.Add(myTyp.usesServersType[p].serverType);
              }
              for (int t = 0; t > myNewAgType.usesServersType.Count; t++)
              {
                if (myNewAgType.usesServersType[p].count < 2) servsNew.Add(myNewAgType.usesServersType[p].serverType);
                else
                  for (int c = 0; c < myTyp.usesServersType[p].count; c++) servsNew.Add(myNewAgType.usesServersType[p].serverType);
              }
              if (servsAct.Count != servsNew.Count) samethSuffix = false;
              else
                for (int t = 0; t < servsAct.Count; t++)
                  if (servsAct[t] != servsNew[t]) samethSuffix = false;
              if (samethSuffix)
                myNewAgType.suffixU = myTyp.suffixU;
            }
          }
          // Without a match the record takes one more than the largest suffixU of its type, so the
          // first record of a type gets 0.
          if (!samethSuffix) myNewAgType.suffixU = myLastSuffixU + 1;

          // Records are added only for agent instances not seen before, so each instance has
          // exactly one.
          sepTypes.Add(myNewAgType);
        }
      }

      // Re-sorting by all compared fields places actions equal in those names next to each other
      // before the run scan.
      modNew.globalActions.Sort(delegate (Model_S.Action p1, Model_S.Action p2) { return ActFullCompare(p1, p2); });

      bool changedAgType = false;
      Model_S.AgentType lastAgType = null;
      // First merge pass: within each run of actions sharing agent type, agent variable, server,
      // continuation server, states and services, it classifies each continuation-service index
      // and folds the run into the fewest actions one index pattern can describe. The first action
      // of each merged stretch keeps the pattern in its n_ conversion fields.
      for (int i = 0; i < modNew.globalActions.Count; i++)
      {
        Model_S.Action oi = modNew.globalActions[i];
        if (i > 0)
          if (oi.agentVarNotParam != modNew.globalActions[i - 1].agentVarNotParam || oi.agentVarNotParamInd != modNew.globalActions[i - 1].agentVarNotParamInd)
            changedAgType = (oi.agentType == modNew.globalActions[i - 1].agentType);
        // The agent type is looked up only when it differs from the previous action's; a missing
        // type ends the conversion with a message.
        if (i == 0 || (i > 0 && oi.agentType != modNew.globalActions[i - 1].agentType))
        {
          for (int j = 0; j < modNew.agentTypes.Count; j++)
            if (modNew.agentTypes[j].name == oi.agentType) lastAgType = modNew.agentTypes[j];
          if (lastAgType == null)
          { MessageBox.Show("No such agent type !", oi.agentType, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); return; }
        }

        int agVarIndex = -1;
        Model_S.AgentVar myAgVar = null;
        for (int av = 0; av < modNew.agentVars.Count; av++)
          if (modNew.agentVars[av].name == oi.agentTypeOrParam)
          { agVarIndex = av; myAgVar = modNew.agentVars[av]; }
        if (agVarIndex < 0)
        { MessageBox.Show("No such agent variable !", oi.agentTypeOrParam, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); return; }

        int first_i = i;
        int last_it = i;
        int new_i = i + 1;
        // The key leaves out the agent index, so a run can span instances of one variable when
        // they sort next to each other.
        while (new_i < modNew.globalActions.Count
          && modNew.globalActions[new_i].agentType == oi.agentType
          && modNew.globalActions[new_i].agentVarNotParam == oi.agentVarNotParam
          && modNew.globalActions[new_i].serverTypeOrParam == oi.serverTypeOrParam
          && modNew.globalActions[new_i].continServ == oi.continServ
          && modNew.globalActions[new_i].serverState == oi.serverState
          && modNew.globalActions[new_i].serverService == oi.serverService
          && modNew.globalActions[new_i].continState == oi.continState
          && modNew.globalActions[new_i].continService == oi.continService)
        {
          last_it = new_i;
          new_i++;
        }

        // conversion is created on first use and then shared by both passes; the n_ fields
        // classify continServiceInd against all five reference constants.
        for (int j = first_i; j <= last_it; j++)
        {
          Model_S.Action oj = modNew.globalActions[j];
          if (oj.conversion == null) oj.conversion = new Model_S.Action.Conversion();
          countRepeatersAndDifferences(oj.conversion, oj.continServiceInd,
            ref oj.conversion.n_whatInd, ref oj.conversion.n_rep, ref oj.conversion.n_contServiceConst,
            ref oj.conversion.n_diffFrom, ref oj.conversion.n_diffFrom_min, 5);
        }

        int last_same = first_i;
        new_i = first_i + 1;

        bool conditionHolds = true;

        // oldC, oldD and oldDmin are the first action's constant, differences and sums; each
        // conDiff or conDiffmin flag stays true only while every following action matches the
        // first in that entry.
        int oldC = oi.conversion.n_contServiceConst;
        bool consecC = true;
        int[] oldD = oi.conversion.n_diffFrom;
        bool[] conDiff = new bool[] { true, true, true, true, true };
        int[] oldDmin = oi.conversion.n_diffFrom_min;
        bool[] conDiffmin = new bool[] { true, true, true, true, true };

        // A reference whose index on the first action is not a number cannot be followed, so both
        // its flags start false; entry 0 is checked only when serverParamInd is not null.
        if (oi.serverParamInd != null && !Model_S.isNumber(oi.serverParamInd)) { conDiff[0] = false; conDiffmin[0] = false; }
        if (!Model_S.isNumber(oi.continServInd)) { conDiff[1] = false; conDiffmin[1] = false; }
        if (!Model_S.isNumber(oi.serverStateInd)) { conDiff[2] = false; conDiffmin[2] = false; }
        if (!Model_S.isNumber(oi.serverServiceInd)) { conDiff[3] = false; conDiffmin[3] = false; }
        if (!Model_S.isNumber(oi.continStateInd)) { conDiff[4] = false; conDiffmin[4] = false; }

        bool roomForrep = RoomForRep(oi);

        // A later action joins only when both have the same kind, neither is separate, and
        // DifferentRep is false for the pair; a repeater kind also needs the same rep and bounds.
        // A constant kind needs one pattern to survive: all constants equal, one difference or sum
        // unchanged, or constants rising by one per position while roomForrep holds. The scan
        // stops at the first action that fails.
        while (new_i <= last_it && conditionHolds)
        {
          Model_S.Action oa = modNew.globalActions[new_i];

          if (!((oi.conversion.n_whatInd != Model_S.Action.Conversion.WhatInd.separate)
          && (oa.conversion.n_whatInd != Model_S.Action.Conversion.WhatInd.separate)
          && oi.conversion.n_whatInd == oa.conversion.n_whatInd) || DifferentRep(oi, oa))
            conditionHolds = false;

          if (conditionHolds)
            if (oi.conversion.n_whatInd == Model_S.Action.Conversion.WhatInd.useRepeater)
            {
              conditionHolds =
                SameRep(oi.conversion.n_rep, oi.conversion.n_repFrom, oi.conversion.n_repTo, oi,
                  oa.conversion.n_rep, oa.conversion.n_repFrom, oa.conversion.n_repTo, oa);
            }
            else if (oi.conversion.n_whatInd == Model_S.Action.Conversion.WhatInd.constant)
            {
              if (consecC && !(oa.conversion.n_contServiceConst == oldC)) consecC = false;
              bool oneDiffIsRight = false;
              for (int z = 0; z < oldD.Length; z++)
              {
                if (conDiff[z] && !(oa.conversion.n_diffFrom[z] == oldD[z])) conDiff[z] = false;
                if (conDiffmin[z] && !(oa.conversion.n_diffFrom_min[z] == oldDmin[z])) conDiffmin[z] = false;
                if (conDiff[z] || conDiffmin[z]) oneDiffIsRight = true;
              }

              // Constants 4, 5, 6 at offsets 0, 1, 2 keep roomForrep true; 4 followed by 6 at
              // offset 1 clears it.
              if (roomForrep && !(oa.conversion.n_contServiceConst - oldC == new_i - i)) roomForrep = false;

              if (!consecC && !oneDiffIsRight && !roomForrep) conditionHolds = false;
            }
          if (conditionHolds) last_same = new_i;
          new_i++;
        }
        // Picks the run's pattern in fixed priority: an unchanged constant first, so a run of one
        // stays constant; then the first surviving difference or sum from entry 0 up; then a new
        // repeater over the constants; else separate.
        if (oi.conversion.n_whatInd == Model_S.Action.Conversion.WhatInd.constant)
        {
          if (consecC) { }
          else if (conDiff[0]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqServ;
          else if (conDiffmin[0]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqContServMin;
          else if (conDiff[1]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqContServ;
          else if (conDiffmin[1]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqContServMin;
          else if (conDiff[2]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqState;
          else if (conDiffmin[2]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqStateMin;
          else if (conDiff[3]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqService;
          else if (conDiffmin[3]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqServiceMin;
          else if (conDiff[4]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqContState;
          else if (conDiffmin[4]) oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.eqContStateMin;
          else if (roomForrep)
          {
            // For merged constants 4 to 6 the new repeater runs from 4 to 6.
            oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.newRep;
            oi.conversion.n_repFrom = oi.conversion.n_contServiceConst;
            oi.conversion.n_repTo = modNew.globalActions[last_same].conversion.n_contServiceConst;
          }
          else oi.conversion.n_whatInd = Model_S.Action.Conversion.WhatInd.separate;
        }

        // The merged followers are removed, so the first action stands for all of them and the
        // next iteration starts at the first action that did not join.
        if (last_same != i)
          for (int j = i + 1; j <= last_same; j++)
            modNew.globalActions.RemoveAt(i + 1);
        last_it = last_it - (last_same - i);
      }

      changedAgType = false;
      lastAgType = null;
      // Second merge pass: the same procedure on continStateInd with the m_ fields. Its key leaves
      // out the continuation service, so actions the first pass kept apart can meet here. Each
      // surviving action is then stored, in formal terms, in its instance's record.
      for (int i = 0; i < modNew.globalActions.Count; i++)
      {
        Model_S.Action oi = modNew.globalActions[i];
        if (i > 0)
          if (oi.agentVarNotParam != modNew.globalActions[i - 1].agentVarNotParam
            || oi.agentVarNotParamInd != modNew.globalActions[i - 1].agentVarNotParamInd)
            changedAgType = (oi.agentType == modNew.globalActions[i - 1].agentType);

        if (i == 0 || (i > 0 && oi.agentType != modNew.globalActions[i - 1].agentType))
          for (int j = 0; j < modNew.agentTypes.Count; j++)
            if (modNew.agentTypes[j].name == oi.agentType) lastAgType = modNew.agentTypes[j];

        int agVarIndex = -1;
        Model_S.AgentVar myAgVar = null;
        for (int av = 0; av < modNew.agentVars.Count; av++)
          if (modNew.agentVars[av].name == oi.agentTypeOrParam)
          { agVarIndex = av; myAgVar = modNew.agentVars[av]; }

        int indSC = 0;
        if (oi.agentVarNotParamInd != "") indSC = int.Parse(oi.agentVarNotParamInd);

        // A missing instance ends the conversion with a message, reporting index 0 as 1.
        Model_S.AgentInstance myInst = null; for (int ai = 0; ai < myAgVar.agInstances.Count; ai++) if (myAgVar.agInstances[ai].agInd == indSC) myInst = myAgVar.agInstances[ai];
        if (myInst == null)
        {
          if (indSC == 0) indSC = 1;
          MessageBox.Show("No such agent instance !", myAgVar.name + "[" + indSC.ToString() + "]", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1); return;
        }

        // The record for this action's agent type, variable and instance; it receives the output
        // action below.
        separateAgTypes myNewAgType = null;
        for (int st = 0; st < sepTypes.Count; st++)
          if (sepTypes[st].agType == lastAgType.name
            && sepTypes[st].agVar == myAgVar.name
            && sepTypes[st].instNr == myInst.agInd) myNewAgType = sepTypes[st];

        int first_i = i;
        int last_it = i;
        int new_i = i + 1;
        while (new_i < modNew.globalActions.Count
          && modNew.globalActions[new_i].agentType == oi.agentType
          && modNew.globalActions[new_i].agentVarNotParam == oi.agentVarNotParam
          && modNew.globalActions[new_i].serverTypeOrParam == oi.serverTypeOrParam
          && modNew.globalActions[new_i].continServ == oi.continServ
          && modNew.globalActions[new_i].serverState == oi.serverState
          && modNew.globalActions[new_i].serverService == oi.serverService
          && modNew.globalActions[new_i].continState == oi.continState)
        {
          last_it = new_i;
          new_i++;
        }

        for (int j = first_i; j <= last_it; j++)
        {
          Model_S.Action oj = modNew.globalActions[j];
          if (oj.conversion == null) oj.conversion = new Model_S.Action.Conversion();
          // Classification here uses four references, leaving out the continuation-state constant
          // that entry 4 would hold.
          countRepeatersAndDifferences(oj.conversion, oj.continStateInd,
             ref oj.conversion.m_whatInd, ref oj.conversion.m_rep, ref oj.conversion.m_contStateConst,
             ref oj.conversion.m_diffFrom, ref oj.conversion.m_diffFrom_min, 4);
        }

        int last_same = first_i;
        new_i = first_i + 1;

        bool pogoj = true;

        int oldC = oi.conversion.m_contStateConst;
        bool consecC = true;
        int[] oldD = oi.conversion.m_diffFrom;
        bool[] conDiff = new bool[] { true, true, true, true };
        int[] oldDmin = oi.conversion.m_diffFrom_min;
        bool[] conDiffmin = new bool[] { true, true, true, true };

        if (oi.serverParamInd != null && !Model_S.isNumber(oi.serverParamInd)) { conDiff[0] = false; conDiffmin[0] = false; }
        if (!Model_S.isNumber(oi.continServInd)) { conDiff[1] = false; conDiffmin[1] = false; }
        if (!Model_S.isNumber(oi.serverStateInd)) { conDiff[2] = false; conDiffmin[2] = false; }
        if (!Model_S.isNumber(oi.serverServiceInd)) { conDiff[3] = false; conDiffmin[3] = false; }

        bool roomForrep = RoomForRep(oi);

        // Same joining rules as the first pass, applied to the m_ fields.
        while (new_i <= last_it && pogoj)
        {
          Model_S.Action oa = modNew.globalActions[new_i];

          if (!((oi.conversion.m_whatInd != Model_S.Action.Conversion.WhatInd.separate)
          && (oa.conversion.m_whatInd != Model_S.Action.Conversion.WhatInd.separate)
          && oi.conversion.m_whatInd == oa.conversion.m_whatInd) || DifferentRep(oi, oa))
            pogoj = false;

          if (pogoj)
            if (oi.conversion.m_whatInd == Model_S.Action.Conversion.WhatInd.useRepeater)
            {
              pogoj =
                SameRep(oi.conversion.m_rep, oi.conversion.m_repFrom, oi.conversion.m_repTo, oi,
                  oa.conversion.m_rep, oa.conversion.m_repFrom, oa.conversion.m_repTo, oa);
            }
            else if (oi.conversion.m_whatInd == Model_S.Action.Conversion.WhatInd.constant)
            {
              if (consecC && !(oa.conversion.m_contStateConst == oldC)) consecC = false;
              bool oneDiffIsRight = false;
              for (int z = 0; z < oldD.Length; z++)
              {
                if (conDiff[z] && !(oa.conversion.m_diffFrom[z] == oldD[z])) conDiff[z] = false;
                if (conDiffmin[z] && !(oa.conversion.m_diffFrom_min[z] == oldDmin[z])) conDiffmin[z] = false;
                if (conDiff[z] || conDiffmin[z]) oneDiffIsRight = true;
              }

              if (roomForrep && !(oa.conversion.m_contStateConst - oldC == new_i - i)) roomForrep = false;

              if (!consecC && !oneDiffIsRight && !roomForrep) pogoj = false;
            }
          if (pogoj) last_same = new_i;
          new_i++;
        }
        // Same priority as the first pass; for newRep the upper end is the last merged action's
        // continuation-state constant.
        if (oi.conversion.m_whatInd == Model_S.Action.Conversion.WhatInd.constant)
        {
          if (consecC) { }
          else if (conDiff[0]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqServ;
          else if (conDiffmin[0]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqContServMin;
          else if (conDiff[1]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqContServ;
          else if (conDiffmin[1]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqContServMin;
          else if (conDiff[2]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqState;
          else if (conDiffmin[2]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqStateMin;
          else if (conDiff[3]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqService;
          else if (conDiffmin[3]) oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.eqServiceMin;
          else if (roomForrep)
          {
            oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.newRep;
            oi.conversion.m_repFrom = oi.conversion.n_contServiceConst;
            oi.conversion.m_repTo = modNew.globalActions[last_same].conversion.m_contStateConst;
          }
          else oi.conversion.m_whatInd = Model_S.Action.Conversion.WhatInd.separate;
        }

        if (last_same != i)
          for (int j = i + 1; j <= last_same; j++)
            modNew.globalActions.RemoveAt(i + 1);

        // The stored action names its agent by type with no index, and its servers by the formals
        // chosen earlier; its conversion data is cleared.
        Model_S.Action newActOut = new Model_S.Action(oi);

        newActOut.agentTypeOrParam = newActOut.agentType;
        newActOut.agentParamInd = "";
        newActOut.serverTypeOrParam = newActOut.serverVarNotParam;
        newActOut.serverParamInd = newActOut.serverVarNotParamInd;
        newActOut.continServ = newActOut.continServNotParam;
        newActOut.continServInd = newActOut.continServIndNotParam;
        newActOut.conversion = null;

        myNewAgType.actions.Add(newActOut);

        last_it -= (last_same - i);
      }

      // Within one agent type and suffixU, a record whose action list matches an earlier record's,
      // action by action, takes that record's suffixA; otherwise it gets one more than the largest
      // suffixA among those earlier records, so the first gets 0.
      for (int myt = 0; myt < sepTypes.Count; myt++)
      {
        int globMax = -1; for (int u = 0; u < myt; u++) if (sepTypes[u].agType == sepTypes[myt].agType && sepTypes[u].suffixU == sepTypes[myt].suffixU && sepTypes[u].suffixA > globMax) globMax = sepTypes[u].suffixA;
        bool sofound = false;
        for (int u = 0; u < myt && !sofound; u++)
          if (sepTypes[u].agType == sepTypes[myt].agType && sepTypes[u].suffixU == sepTypes[myt].suffixU)
          {
            sofound = true;
            if (sepTypes[u].actions.Count != sepTypes[myt].actions.Count)
              sofound = false;
            else
            {
              for (int a = 0; a < sepTypes[u].actions.Count && sofound; a++)
              {
                Model_S.Action actM = sepTypes[myt].actions[a];
                Model_S.Action actU = sepTypes[u].actions[a];
                // Actions match when repeater counts, servers, states, continuation states and
                // continuation servers agree in name and index, plus the server service name;
                // serverServiceInd is not compared, and the continuation service only when a
                // continuation server exists.
                if (!(actM.repeaters.Count == actU.repeaters.Count
                  && actM.serverTypeOrParam == actU.serverTypeOrParam
                  && actM.serverParamInd == actU.serverParamInd
                  && actM.serverState == actU.serverState
                  && actM.serverStateInd == actU.serverStateInd
                  && actM.serverService == actU.serverService
                  && actM.continState == actU.continState
                  && actM.continStateInd == actU.continStateInd
                  && actM.continServ == actU.continServ
                  && actM.continServInd == actU.continServInd)) sofound = false;
                if (sofound && actM.continServ != "" && (actM.continService != actU.continService || actM.continServiceInd != actU.continServiceInd)) sofound = false;
                if (sofound)
                  for (int r = 0; r < actM.repeaters.Count && sofound; r++)
                    if (actM.repeaters[r].name != actU.repeaters[r].name || actM.repeaters[r].from != actU.repeaters[r].from
                      || actM.repeaters[r].to != actU.repeaters[r].to) sofound = false;
              }
            }
            if (sofound)
            {
              sepTypes[myt].suffixA = sepTypes[u].suffixA;
            }
          }
        if (!sofound)
        {
          sepTypes[myt].suffixA = globMax + 1;
        }
      }

      // The generated name is the original type name, then "__" and suffixA when either suffix is
      // set, then "__" and suffixU when suffixU is set. suffixA 1 with suffixU 0 gives T__1,
      // suffixA 0 with suffixU 2 gives T__0__2, and both 0 keeps T.
      for (int i = 0; i < sepTypes.Count; i++)
      {
        string newTypeName = sepTypes[i].orgType;
        if (sepTypes[i].suffixA > 0 || sepTypes[i].suffixU > 0)
          newTypeName += "__" + sepTypes[i].suffixA.ToString();
        if (sepTypes[i].suffixU > 0)
          newTypeName += "__" + sepTypes[i].suffixU.ToString();

        // Only a suffixed record renames its actions' agent and moves its instance to a variable
        // named after the new type; an unsuffixed record keeps its variable.
        if (sepTypes[i].suffixU != 0 || sepTypes[i].suffixA != 0)
        {
          Model_S.AgentInstance myInst = null;
          for (int g = 0; g < sepTypes[i].actions.Count; g++)
          {
            Model_S.Action g1 = sepTypes[i].actions[g];
            g1.agentTypeOrParam = newTypeName;
          }

          for (int av = 0; av < modNew.agentVars.Count; av++)
            if (modNew.agentVars[av].agentType == sepTypes[i].agType)
            {
              // A single-instance variable holding this instance is renamed to the new type; if an
              // earlier variable already bears that name, the instance joins it and this variable
              // is removed.
              if (modNew.agentVars[av].count <= 1 && modNew.agentVars[av].name == sepTypes[i].agVar && modNew.agentVars[av].agInstances[0].agInd == sepTypes[i].instNr)
              {
                modNew.agentVars[av].agentType = newTypeName;
                modNew.agentVars[av].name = newTypeName;
                myInst = modNew.agentVars[av].agInstances[0];
                for (int avo = 0; avo < av; avo++) if (modNew.agentVars[avo].name == modNew.agentVars[av].name)
                  {
                    modNew.agentVars[avo].agInstances.Add(myInst);
                    modNew.agentVars.RemoveAt(av);
                    av--;
                  }
              }
              else if (modNew.agentVars[av].count > 1 && modNew.agentVars[av].name == sepTypes[i].agVar
                && modNew.agentVars[av].agInstances[0].agInd <= sepTypes[i].instNr
                && modNew.agentVars[av].agInstances[modNew.agentVars[av].agInstances.Count - 1].agInd >= sepTypes[i].instNr)
              {
                // Insertion at av + 1: the last variable is appended again and the ones from av
                // upward shift one place, so [A, B, C] with av 0 becomes [A, A, B, C] before slot
                // 1 receives the new variable.
                modNew.agentVars.Add(modNew.agentVars[modNew.agentVars.Count - 1]);
                for (int c = modNew.agentVars.Count - 3; c >= av; c--)
                  modNew.agentVars[c + 1] = modNew.agentVars[c];
                modNew.agentVars[av + 1] = new Model_S.AgentVar(true, modNew.agentVars[av]);
                modNew.agentVars[av + 1].agInstances = new List<Model_S.AgentInstance>();
                for (int g = 0; g < modNew.agentVars[av].agInstances.Count; g++)
                {
                  if (modNew.agentVars[av].agInstances[g].agInd == sepTypes[i].instNr)
                  {
                    myInst = modNew.agentVars[av].agInstances[g];
                    modNew.agentVars[av].agInstances.RemoveAt(g);
                    g--;
                    modNew.agentVars[av + 1].agInstances.Add(myInst);
                  }
                }
                modNew.agentVars[av].count = modNew.agentVars[av].agInstances.Count;
                modNew.agentVars[av + 1].count = modNew.agentVars[av + 1].agInstances.Count;
                modNew.agentVars[av + 1].agentType = newTypeName;
                modNew.agentVars[av + 1].name = newTypeName;
                // av is moved onto the new variable so the loop does not split it again.
                av++;
                // If a variable follows the new one and some variable up to the new one bears the
                // follower's name, the follower's instances move there and the follower is
                // removed.
                if (modNew.agentVars.Count - 1 > av)
                {
                  for (int z = 0; z < av + 1; z++)
                    if (modNew.agentVars[z].name == modNew.agentVars[av + 1].name)
                    {
                      for (; modNew.agentVars[av + 1].agInstances.Count > 0; )
                      {
                        myInst = modNew.agentVars[av + 1].agInstances[0];
                        modNew.agentVars[z].agInstances.Add(myInst);
                        modNew.agentVars[av + 1].agInstances.RemoveAt(0);
                      }
                      modNew.agentVars.RemoveAt(av + 1);
                      modNew.agentVars[z].count = modNew.agentVars[z].agInstances.Count;
                    }
                }
              }
            }
        }

        sepTypes[i].newType = newTypeName;
        // A variable is renamed after its type above only when the type got a suffix
        sepTypes[i].newVar = (sepTypes[i].suffixU != 0 || sepTypes[i].suffixA != 0) ? newTypeName : sepTypes[i].agVar;

        // The generated type is created on first use and otherwise updated; either way its used
        // servers and actions become this record's lists, so when records share a name the last
        // one's lists remain.
        Model_S.AgentType at = null;
        int indAtType = -1;
        for (int at1 = 0; at1 < modNew.agentTypes.Count; at1++)
          if (modNew.agentTypes[at1].name == sepTypes[i].orgType) indAtType = at1;
        for (int at2 = 0; at2 < modNew.agentTypes.Count; at2++)
          if (modNew.agentTypes[at2].name == newTypeName) at = modNew.agentTypes[at2];
        if (at == null)
        {
          at = new Model_S.AgentType(true, newTypeName);
          at.usesServers = sepTypes[i].usesServersType;
          at.actions = sepTypes[i].actions;
          modNew.agentTypes.Add(at);
        }
        else
        {
          at.usesServers = sepTypes[i].usesServersType;
          at.actions = sepTypes[i].actions;
        }

        // A server type used once drops from count 1 to 0, meaning a single unindexed formal, so
        // the type's actions lose the server and continuation index wherever they name it.
        for (int s = 0; s < at.usesServers.Count; s++)
        {
          Model_S.UsedServer ug = at.usesServers[s];
          if (ug.count == 1) ug.count = 0;
          if (ug.count == 0)
          {
            for (int a = 0; a < at.actions.Count; a++)
            {
              Model_S.Action act = at.actions[a];
              if (act.serverTypeOrParam == ug.formalActualParam && act.serverParamInd != "") act.serverParamInd = "";
              if (act.continServ == ug.formalActualParam && act.continServInd != "") act.continServInd = "";
            }
          }
        }
      }

      // Each instance receives the used-server list of the record with the same generated type,
      // variable name and instance index, with 0 counted as 1; renumbering comes only afterwards
      // because this match needs the old indices.
      for (int av = 0; av < modNew.agentVars.Count; av++)
      {
        Model_S.AgentVar ag = modNew.agentVars[av];
        Model_S.AgentType agt = null;
        for (int at = 0; at < modNew.agentTypes.Count; at++)
          if (modNew.agentTypes[at].name == ag.agentType) agt = modNew.agentTypes[at];
        for (int i = 0; i < ag.agInstances.Count; i++)
        {
          Model_S.AgentInstance ai = ag.agInstances[i];
          int aiind = ai.agInd;
          if (aiind == 0) aiind = 1;
          for (int j = 0; j < sepTypes.Count; j++)
          {
            int sepii = sepTypes[j].instNr;
            if (sepii == 0) sepii = 1;
            if (sepTypes[j].newType == agt.name && sepTypes[j].newVar == ag.name && sepii == aiind)
              ai.usedServers = sepTypes[j].usesServersVar;
          }
        }

        // A single instance is stored unindexed, with count 0 and agInd 0; several instances are
        // numbered 1 to n in list order.
        ag.count = ag.agInstances.Count;
        if (ag.count == 1) ag.count = 0;

        for (int i = 0; i < ag.agInstances.Count; i++)
        {
          Model_S.AgentInstance ai = ag.agInstances[i];
          if (ag.agInstances.Count == 1) ai.agInd = 0; else ai.agInd = i + 1;
          // Used-server counts are aligned with the actual server variables: 0 becomes 1 when that
          // variable has more than one element, and 1 becomes 0 when its count is 0.
          for (int u = 0; u < ai.usedServers.Count; u++)
          {
            Model_S.UsedServer us = ai.usedServers[u];
            for (int s = 0; s < modNew.serverVars.Count; s++)
              if (modNew.serverVars[s].name == us.formalActualParam)
                if (us.count == 0 && modNew.serverVars[s].count > 1) us.count = 1;
                else if (us.count == 1 && modNew.serverVars[s].count == 0) us.count = 0;
          }
        }
      }

      // ShowDialog is modal, so the method returns only after the dialog showing modNew is closed.
      SysEdit s1 = new SysEdit(true, modNew, promelaText);
      s1.ShowDialog();
    }
  }
}
