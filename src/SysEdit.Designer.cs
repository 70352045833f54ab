using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DedAn {
  partial class SysEdit {
    /// <summary>
    ///   Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    ///   true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose (bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void writeUPPtoolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(false, true);
    }

    private void viewUPPtoolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(true, true);
    }

    private void view_TimelessToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(true, false);
    }

    private void write_TimelessToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeUppaal(false, false);
    }

    private void servAutoButton_Click (object sender, System.EventArgs e) {

      if (servTypListView.SelectedItems.Count == 1) {
        Conversion.expandActionsServType(model_S, model_S.serverTypes[servTypListView.SelectedIndices[0]], true, true, true, true, true);
        AutoShape Fsh = new AutoShape(model_S, model_S.serverTypes[servTypListView.SelectedIndices[0]].name, model_S.globalActions);
        Fsh.ShowDialog();
      }
      else
        MessageBox.Show("Select server type !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void simButton_Click (object sender, System.EventArgs e) {

      if (!agentView) {
        AutoSim simShape = new AutoSim(model_S);
        simShape.ShowDialog();
      }
      else {
        AutoSimAg simShapeAg = new AutoSimAg(model_S);
        simShapeAg.ShowDialog();
      }
    }

    private void writePetriNet (bool show) {
      string saveFile = "";

      if (!show) {
        SaveFileDialog OFD = new SaveFileDialog();
        OFD.AutoUpgradeEnabled = true;
        OFD.AddExtension = true;
        OFD.CheckPathExists = true;
        OFD.DefaultExt = ".andl";
        OFD.FileName = System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile) + ".andl";
        OFD.Filter = "Text files (*.andl)|*.andl|All (*.*)|*.*";
        OFD.FilterIndex = 1;
        OFD.Title = "Petri net definition file (ANDL)";
        OFD.RestoreDirectory = true;

        DialogResult result1 = OFD.ShowDialog();
        if (result1 != DialogResult.OK)
          return;
        else
          saveFile = OFD.FileName;
      }

      ViewText VTxt = new ViewText();
      VTxt.ClearText();
      if (model_S.modelName == "")
        VTxt.AddText("pn [ IMDS ] {");
      else
        VTxt.AddText("pn [ " + model_S.modelName + " ] {");

      VTxt.AddText("constants:");

      VTxt.AddText("places:");

      // serverVars

      foreach (Model_S.ServerVar serverVar in model_S.serverVars) {
        foreach (Model_S.ServerInstance serverInstance in serverVar.servInstances) {

          string iniState = serverInstance.iniState;
          int iniStateInd = 0;
          Model_S.ExtractNameInd(ref iniState, ref iniStateInd);

          Model_S.ServerType serverType = null;
          for (int i = 0; i < model_S.serverTypes.Count && serverType == null; i++)
            if (model_S.serverTypes[i].name == serverVar.serverType)
              serverType = model_S.serverTypes[i];

          foreach (Model_S.UsedAgent usedAgent in serverInstance.usedAgents) {

            string agName = "";
            string agServ = "";
            int agInd = 0;
            int agServInd = 0;

            foreach (Model_S.AgentVar agentVar in model_S.agentVars) {
              if (agentVar.name == usedAgent.formalActualParam) {
                foreach (Model_S.AgentInstance agInstance in agentVar.agInstances)
                  if (agInstance.agInd == usedAgent.count) {
                    agName = agInstance.iniServer;
                    Model_S.ExtractNameInd(ref agName, ref agInd);
                    agServ = agInstance.iniService;
                    Model_S.ExtractNameInd(ref agServ, ref agServInd);
                  }
              }
            }

            foreach (Model_S.Service service in serverType.services) {
              int iFirst, iLast;
              if (service.count == 0) {
                iFirst = 0;
                iLast = 0;
              }
              else {
                iFirst = 1;
                iLast = service.count;
              }
              for (int i = iFirst; i <= iLast; i++) {
                string placeName1 = usedAgent.formalActualParam;
                if (usedAgent.count != 0)
                  placeName1 = placeName1 + "_" + usedAgent.count.ToString();
                placeName1 = placeName1 + "_" + serverVar.name;
                if (serverVar.count > 0)
                  placeName1 = placeName1 + "_" + serverInstance.servInd.ToString();
                placeName1 = placeName1 + "_" + service.name;
                if (i > 0)
                  placeName1 = placeName1 + "_" + i.ToString();
                if (serverVar.name == agName && serverInstance.servInd == agInd && service.name == agServ && i == agServInd)
                  placeName1 += " = 1 ;";
                else
                  placeName1 += " = 0 ;";
                VTxt.AddText(placeName1);
              }
            }
          }
          foreach (Model_S.State state in serverType.states) {
            int iFirst, iLast;
            if (state.count == 0) {
              iFirst = 0; iLast = 0;
            }
            else {
              iFirst = 1;
              iLast = state.count;
            }
            for (int i = iFirst; i <= iLast; i++) {
              string placeName2 = serverVar.name;
              if (serverVar.count > 0)
                placeName2 = placeName2 + "_" + serverInstance.servInd.ToString();
              placeName2 = placeName2 + "_" + state.name;
              if (i > 0)
                placeName2 = placeName2 + "_" + i.ToString();
              if (state.name == iniState && i == iniStateInd)
                placeName2 += " = 1 ;";
              else
                placeName2 += " = 0 ;";
              VTxt.AddText(placeName2);
            }
          }
        }
      }

      VTxt.AddText("transitions:");

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);
      int actNr = 1;
      foreach (Model_S.Action action in model_S.globalActions) {
        string actNam = action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + actNr.ToString() + " : : [";
        actNr++;

        actNam += action.agentTypeOrParam;
        if (action.agentParamInd != "")
          actNam = actNam + "_" + action.agentParamInd;

        actNam = actNam + "_" + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverService;
        if (action.serverServiceInd != "")
          actNam = actNam + "_" + action.serverServiceInd;
        actNam = actNam + " - 1] & [";
        actNam = actNam + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverState;
        if (action.serverStateInd != "")
          actNam = actNam + "_" + action.serverStateInd;

        actNam += " - 1] & [";

        if (action.continServ != "") {
          actNam += action.agentTypeOrParam;
          if (action.agentParamInd != "")
            actNam = actNam + "_" + action.agentParamInd;
          actNam = actNam + "_" + action.continServ;
          if (action.continServInd != "")
            actNam = actNam + "_" + action.continServInd;
          actNam = actNam + "_" + action.continService;
          if (action.continServiceInd != "")
            actNam = actNam + "_" + action.continServiceInd;
          actNam += " + 1] & [";
        }

        actNam += action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.continState;
        if (action.continStateInd != "")
          actNam = actNam + "_" + action.continStateInd;

        actNam += " + 1] : 1 ;";
        VTxt.AddText(actNam);
      }

      VTxt.AddText("}");

      if (show)
        VTxt.ShowDialog();
      else {
        System.IO.StreamWriter fileSave = new System.IO.StreamWriter(saveFile);

        using (StringReader reader = new StringReader(VTxt.codeTextBox.Text)) {
          string sLine = string.Empty;
          do {
            sLine = reader.ReadLine();
            if (sLine != null) {
              fileSave.WriteLine(sLine);
            }
          } while (sLine != null);
        }

        fileSave.Close();
      }
    }

    private void writeTextPetriNet (bool show) {
      string saveFile = "";

      if (!show) {
        SaveFileDialog OFD = new SaveFileDialog();
        OFD.AutoUpgradeEnabled = true;
        OFD.AddExtension = true;
        OFD.CheckPathExists = true;
        OFD.DefaultExt = ".txt";
        OFD.FileName = System.IO.Path.GetFileNameWithoutExtension(model_S.modelFile)+".txt";
        OFD.Filter = "Text files (*.txt)|*.txt|All (*.*)|*.*";
        OFD.FilterIndex = 1;
        OFD.Title = "Petri net definition file (TXT)";
        OFD.RestoreDirectory = true;

        DialogResult result1 = OFD.ShowDialog();
        if (result1 != DialogResult.OK)
          return;
        else
          saveFile = OFD.FileName;
      }

      ViewText VTxt = new ViewText();
      VTxt.ClearText();

      // transitions

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);
      int actNr = 1;
      foreach (Model_S.Action action in model_S.globalActions) {
        string actNam = action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + actNr.ToString() + "=";
        actNr++;

        actNam += action.agentTypeOrParam;
        if (action.agentParamInd != "")
          actNam = actNam + "_" + action.agentParamInd;

        actNam = actNam + "_" + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverService;
        if (action.serverServiceInd != "")
          actNam = actNam + "_" + action.serverServiceInd;
        actNam = actNam + ",";
        actNam = actNam + action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.serverState;
        if (action.serverStateInd != "")
          actNam = actNam + "_" + action.serverStateInd;

        actNam += "/";

        if (action.continServ != "") {
          actNam += action.agentTypeOrParam;
          if (action.agentParamInd != "")
            actNam = actNam + "_" + action.agentParamInd;
          actNam = actNam + "_" + action.continServ;
          if (action.continServInd != "")
            actNam = actNam + "_" + action.continServInd;
          actNam = actNam + "_" + action.continService;
          if (action.continServiceInd != "")
            actNam = actNam + "_" + action.continServiceInd;
          actNam += ",";
        }

        actNam += action.serverVarNotParam;
        if (action.serverVarNotParamInd != "")
          actNam = actNam + "_" + action.serverVarNotParamInd;
        actNam = actNam + "_" + action.continState;
        if (action.continStateInd != "")
          actNam = actNam + "_" + action.continStateInd;

        actNam += ";";
        VTxt.AddText(actNam);
      }

      // places

      VTxt.AddText("mark(");

      foreach (Model_S.ServerVar serverVar in model_S.serverVars) {
        foreach (Model_S.ServerInstance serverInstance in serverVar.servInstances) {

          string iniState = serverInstance.iniState;
          int iniStateInd = 0;
          Model_S.ExtractNameInd(ref iniState, ref iniStateInd);

          Model_S.ServerType serverType = null;
          for (int i = 0; i < model_S.serverTypes.Count && serverType == null; i++)
            if (model_S.serverTypes[i].name == serverVar.serverType)
              serverType = model_S.serverTypes[i];

          foreach (Model_S.UsedAgent usedAgent in serverInstance.usedAgents) {

            string agName = "";
            string agServ = "";
            int agInd = 0;
            int agServInd = 0;

            foreach (Model_S.AgentVar agentVar in model_S.agentVars) {
              if (agentVar.name == usedAgent.formalActualParam) {
                foreach (Model_S.AgentInstance agInstance in agentVar.agInstances)
                  if (agInstance.agInd == usedAgent.count) {
                    agName = agInstance.iniServer;
                    Model_S.ExtractNameInd(ref agName, ref agInd);
                    agServ = agInstance.iniService;
                    Model_S.ExtractNameInd(ref agServ, ref agServInd);
                  }
              }
            }

            foreach (Model_S.Service service in serverType.services) {
              int iFirst, iLast;
              if (service.count == 0) {
                iFirst = 0;
                iLast = 0;
              }
              else {
                iFirst = 1;
                iLast = service.count;
              }
              for (int i = iFirst; i <= iLast; i++) {
                string placeName1 = usedAgent.formalActualParam;
                if (usedAgent.count != 0)
                  placeName1 = placeName1 + "_" + usedAgent.count.ToString();
                placeName1 = placeName1 + "_" + serverVar.name;
                if (serverVar.count > 0)
                  placeName1 = placeName1 + "_" + serverInstance.servInd.ToString();
                placeName1 = placeName1 + "_" + service.name;
                if (i > 0)
                  placeName1 = placeName1 + "_" + i.ToString();
                if (serverVar.name == agName && serverInstance.servInd == agInd && service.name == agServ && i == agServInd)
                  VTxt.AddText(placeName1 + ",");
              }
            }
          }
          foreach (Model_S.State state in serverType.states) {
            int iFirst, iLast;
            if (state.count == 0) {
              iFirst = 0; iLast = 0;
            }
            else {
              iFirst = 1;
              iLast = state.count;
            }
            for (int i = iFirst; i <= iLast; i++) {
              string placeName2 = serverVar.name;
              if (serverVar.count > 0)
                placeName2 = placeName2 + "_" + serverInstance.servInd.ToString();
              placeName2 = placeName2 + "_" + state.name;
              if (i > 0)
                placeName2 = placeName2 + "_" + i.ToString();
              if (state.name == iniState && i == iniStateInd)
                VTxt.AddText(placeName2 + ",");
            }
          }
        }
      }

      VTxt.AddText(")");

      if (show)
        VTxt.ShowDialog();
      else {
        System.IO.StreamWriter fileSave = new System.IO.StreamWriter(saveFile);

        using (StringReader reader = new StringReader(VTxt.codeTextBox.Text)) {
          string sLine = string.Empty;
          do {
            sLine = reader.ReadLine();
            if (sLine != null) {
              fileSave.WriteLine(sLine);
            }
          } while (sLine != null);
        }

        fileSave.Close();
      }
    }

    private void viewPetriNetToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writePetriNet(true);
    }

    private void viewSMVtoolStripMenuItem_Click (object sender, System.EventArgs e) {
    }

    private void writePetriNetToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writePetriNet(false);
    }

    private void viewTextPetriNetCodeTXTToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeTextPetriNet(true);
    }

    private void agAutoButton_Click (object sender, System.EventArgs e) {
      if (agTypListView.SelectedItems.Count == 1) {
        Conversion.expandActionsAgType(model_S, model_S.agentTypes[agTypListView.SelectedIndices[0]], true, true, true,true,true);
        AutoShapeAg Fsh = new AutoShapeAg(model_S, model_S.agentTypes[agTypListView.SelectedIndices[0]].name, model_S.globalActions);
        Fsh.ShowDialog();
      }
      else
        MessageBox.Show("Select agent type !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void writeTextPetriNetToolStripMenuItem_Click (object sender, System.EventArgs e) {
      writeTextPetriNet(false);
    }

    private void reloadTXTbutton_Click (object sender, System.EventArgs e) {

      if (model_S.changed) {
        DialogResult result1 = MessageBox.Show("Changes will be lost, continue ?", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        if (result1 != DialogResult.OK)
          return;
      }
      if (!agentView)
        ReadWrite.reloadTXT_Server(ref model_S, ref agentView);
      else
        ReadWrite.reloadTXT_Agent(ref model_S, ref agentView);

      model_S.promelaModel_S = null; model_S.promelaModel_T = null;

      allDisplay();
    }

    private void button5_Click (object sender, System.EventArgs e) {

    }

    private void writeContextMenuStrip_Opening (object sender, System.ComponentModel.CancelEventArgs e) {

    }

    private void uppaalTrailButton_Click (object sender, EventArgs e) {
      OpenFileDialog OFD = new OpenFileDialog();
      OFD.AutoUpgradeEnabled = true;
      OFD.CheckFileExists = true;
      OFD.CheckPathExists = true;
      OFD.DereferenceLinks = true;
      OFD.Filter = "Text files (*.txt)|*.txt|All (*.*)|*.*";
      OFD.FilterIndex = 1;
      OFD.InitialDirectory = System.IO.Path.GetDirectoryName(model_S.modelFile);
      OFD.Multiselect = false;
      OFD.Title = "Uppaal trail file";

      DialogResult result1 = OFD.ShowDialog();
      if (result1 != DialogResult.OK)
        return;
      string fileNameUPP = OFD.FileName;

      if (!System.IO.File.Exists(fileNameUPP)) {
        MessageBox.Show("No such file !", fileNameUPP, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
      }
      else {
        // Kripke structures + vagabonds

        Kripke kripke1 = new Kripke(model_S);
        Vagabonds vagabonds1 = new Vagabonds(null, model_S, kripke1, false);
        vagabonds1.create_Vagab_model();

        // serverVars

        List<string> serverVarList = null;   // for syntax checking
        List<string> agentVarList = null;   // for syntax checking
        serverVarList = new List<string>();
        for (int i1 = 0; i1 < model_S.serverVars.Count; i1++) {
          Model_S.ServerVar serverVar1 = model_S.serverVars[i1];
          for (int i2 = 0; i2 < serverVar1.servInstances.Count; i2++) {
            if (serverVar1.servInstances[i2].servInd == 0)
              serverVarList.Add(serverVar1.name);
            else
              serverVarList.Add(serverVar1.name + "[" + serverVar1.servInstances[i2].servInd.ToString() + "]");
          }
        }

        agentVarList = new List<string>();
        for (int i1 = 0; i1 < model_S.agentVars.Count; i1++) {
          Model_S.AgentVar agentVar1 = model_S.agentVars[i1];
          for (int i2 = 0; i2 < agentVar1.agInstances.Count; i2++) {
            if (agentVar1.agInstances[i2].agInd == 0)
              agentVarList.Add(agentVar1.name);
            else
              agentVarList.Add(agentVar1.name + "[" + agentVar1.agInstances[i2].agInd.ToString() + "]");
          }
        }

        List<Kripke.Configuration> conf1 = null;
        ReadWrite.loadPathFromUppaal(model_S, kripke1, ref serverVarList, ref agentVarList, ref conf1, true, fileNameUPP);
        List<Kripke.Configuration> conf2 = new List<Kripke.Configuration>();
        for (int i = conf1.Count - 1; i >= 0; i--)
          conf2.Add(conf1[i]);
        conf1 = conf2;


        int actNr1 = 0;
        long confCount = 0;
        List<Kripke.Configuration> TrailConf_F = new List<Kripke.Configuration>();
        List<Kripke.Configuration> TrailConf_N = new List<Kripke.Configuration>();
        foreach (Kripke.Configuration cnf in conf1)
          TrailConf_N.Add(cnf);
        for (int i = 0; i < conf1.Count; i++)
        {
          Kripke.Configuration conf = conf1[i];
          kripke1.Check_action(ref conf, 0, ref actNr1, ref confCount, ref TrailConf_N, ref TrailConf_F);
        }
        TrailConf_F = new List<Kripke.Configuration>();
        TrailConf_N = new List<Kripke.Configuration>();

        // uppaal trail viewer

        if (conf1 != null) {
          Trail.ViewTrail_Server(model_S, kripke1, serverVarList, true, false, conf1, null, "Deadlock", false);
        }
      }
    }

    private void ppButton_Click (object sender, EventArgs e) {
      string fileNameUPP = model_S.modelFile;

      if (!System.IO.File.Exists(fileNameUPP)) {
        MessageBox.Show("No such file !", fileNameUPP, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        return;
      }
      else {
        ReadWrite.CompleteFile(model_S, fileNameUPP);
      }
    }

    private void customTrailButtonClick_1 (object sender, EventArgs e) {
      if (verifierComboBox.SelectedItem == (object)"Spin") {
        MessageBox.Show("Not for Spin !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
      }
      else
      if (verifierComboBox.SelectedItem == (object)"TempoRG" || verifierComboBox.SelectedItem == (object)"2 vagabonds") {
        OpenFileDialog OFD = new OpenFileDialog();
        OFD.AutoUpgradeEnabled = true;
        OFD.CheckFileExists = true;
        OFD.CheckPathExists = true;
        OFD.DereferenceLinks = true;
        OFD.Filter = "XML files (*.XML)|*.XML|All (*.*)|*.*";
        OFD.FilterIndex = 1;
        OFD.InitialDirectory = System.IO.Path.GetDirectoryName(model_S.modelFile);
        OFD.Multiselect = false;
        OFD.Title = "Trail file (counterexample)";

        DialogResult result1 = OFD.ShowDialog();
        if (result1 != DialogResult.OK)
          return;
        string fileNameXML = OFD.FileName;

        if (!System.IO.File.Exists(fileNameXML)) {
          MessageBox.Show("No such file !", fileNameXML, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
        else {
          // Kripke structures

          Kripke kripke1 = new Kripke(model_S);
          kripke1.create_Kripke_structures();

          // serverVars

          List<string> serverVarList = null;   // for syntax checking
          List<string> agentVarList = null;   // for syntax checking
          serverVarList = new List<string>();
          for (int i1 = 0; i1 < model_S.serverVars.Count; i1++) {
            Model_S.ServerVar serverVar1 = model_S.serverVars[i1];
            for (int i2 = 0; i2 < serverVar1.servInstances.Count; i2++) {
              if (serverVar1.servInstances[i2].servInd == 0)
                serverVarList.Add(serverVar1.name);
              else
                serverVarList.Add(serverVar1.name + "[" + serverVar1.servInstances[i2].servInd.ToString() + "]");
            }
          }

          List<Kripke.Configuration> conf1 = null;
          string property1 = "Unknown";
          ReadWrite.loadPathFromXML(model_S, kripke1, ref serverVarList, ref agentVarList, ref conf1,ref property1, false, fileNameXML);
          if (conf1.Count > 1 && conf1[conf1.Count - 1].nrConf == 1) {
            List<Kripke.Configuration> conf2 = new List<Kripke.Configuration>();
            for (int i = conf1.Count - 1; i >= 0; i--)
              conf2.Add(conf1[i]);
            conf1 = conf2;
          }

            if (conf1 != null) {
            CustomSim customSim = new CustomSim(model_S, conf1, property1);
            customSim.ShowDialog();
          }
        }
      }
    }

    private void actionsPictureBox_Click (object sender, EventArgs e) {

    }

    private void customSpaceButton_Click (object sender, EventArgs e) {
      Kripke kripke1 = new Kripke(model_S);

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);

      kripke1.create_Kripke_structures();
      kripke1.prepare_iniState();
      CustomSpace customSpc = new CustomSpace(model_S,kripke1);
      customSpc.ShowDialog();
    }

    private void ddButton_Click (object sender, EventArgs e) {
      BDDstructure bdd = new BDDstructure(model_S);

      model_S.globalActions = new List<Model_S.Action>();
      Conversion.allPlainActionsServ(model_S);

      bdd.CreateBDDstructure();
      string resultProp;
      foreach (Model_S.ServerVar serverVar in model_S.serverVars) {
        List<string> serverVarList = null;
        if (serverVar.count == 0) {
          serverVarList = new List<string>();
          serverVarList.Add(serverVar.name);
          resultProp = bdd.ServDeadlock(serverVarList);
        }
        else
          for (int i = 1; i <= serverVar.count; i++) {
            serverVarList = new List<string>();
            serverVarList.Add(serverVar.name + "[" + i.ToString() + "]");
            resultProp = bdd.ServDeadlock(serverVarList);
          }
      }
      foreach (Model_S.AgentVar agentVar in model_S.agentVars) {
        List<string> agentVarList = null;
        if (agentVar.count == 0) {
          agentVarList = new List<string>();
          agentVarList.Add(agentVar.name);
          resultProp = bdd.AgDeadlock(agentVarList);
          resultProp = bdd.AgPossibleTermination(agentVarList);
          resultProp = bdd.AgInevitableTermination(agentVarList);
        }
        else
          for (int i = 1; i <= agentVar.count; i++) {
            agentVarList = new List<string>();
            agentVarList.Add(agentVar.name + "[" + i.ToString() + "]");
            resultProp = bdd.AgDeadlock(agentVarList);
            resultProp = bdd.AgPossibleTermination(agentVarList);
            resultProp = bdd.AgInevitableTermination(agentVarList);
          }
      }
    }
  }
}
