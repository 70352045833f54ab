/*
 * Shows and edits one server instance's actual parameters and initial state. The constructor finds
 * the server type named servTypName and fills the state combo box with that type's states. When
 * model_S.serverView is set, it also lays out one row per used-server and used-agent slot,
 * prefilled from the instance's usedServers and usedAgents. Double clicks on those rows open
 * ServVarEdit or AgVarEdit and write the returned model_S.newElemName into the row. OK validates
 * the state name, may add a new state to the server type, copies the rows back into the given
 * instance, and returns the full state text through model_S.newElemName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Imaging;
using DedAn;

namespace DedAn
{
	/// <summary>
	/// Summary description for ServParamsList.
	/// </summary>
	public class ServParamsList : System.Windows.Forms.Form
	{
	private System.Windows.Forms.Label kindLabel;
	private System.Windows.Forms.Label nameLabel;
	private System.Windows.Forms.ListView paramsListView;
	private System.Windows.Forms.ColumnHeader typeColumnHeader;
	private System.Windows.Forms.ColumnHeader varColumnHeader;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.ComboBox iniStateComboBox;
	private System.Windows.Forms.Button escButton;
	private System.Windows.Forms.ListView agParamsListView;
	private System.Windows.Forms.ColumnHeader agTypeColumnHeader;
	private System.Windows.Forms.ColumnHeader agVarColumnHeader;
        private Model_S model_S;
	private string servName; 
	private string servTypName;
	/// <summary>
	/// The caller's object, changed in place by okButton_Click.
	/// </summary>
	private Model_S.ServerInstance instance;
        private ArrayList locInstanceList;
	private System.Windows.Forms.Label typeLabel;
	private System.Windows.Forms.Label label3;
	private System.ComponentModel.IContainer components = null;

	public ServParamsList(string servName, string servTypName,
					Model_S.ServerInstance instance, 
                                        Model_S model_S)
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();

		this.servName = servName;
		this.servTypName = servTypName;
		this.instance = instance;

		int servInd = instance.servInd;

		// Index 0 is shown as the bare name without brackets.
		if (servInd == 0)
			nameLabel.Text = servName;
		else
			nameLabel.Text = servName + "[" + servInd.ToString() + "]";

		typeLabel.Text = servTypName;

                this.model_S = model_S;

                // Without the server view both parameter lists are hidden and get no handlers, and
                // the form shrinks by their heights, so only the state part is shown.
                if (model_S.serverView)
                {
                   paramsListView.MouseDown += new MouseEventHandler(paramsListView_MouseDown);
                   agParamsListView.MouseDown += new MouseEventHandler(agParamsListView_MouseDown);
                }
                else
                {
                   paramsListView.Visible = false;
                   agParamsListView.Visible = false;
                   Height -= paramsListView.Height + agParamsListView.Height;
                }

                // Set before the items are added, so an initial state that is not among the type's
                // states still appears as typed text.
                iniStateComboBox.Text = instance.iniState;

		// Only the first server type with this name is used, since the break at the end stops the
		// search; if none matches, the combo box gets no items and no rows are built.
		for (int i = 0; i < model_S.serverTypes.Count; i ++)
		if (model_S.serverTypes[i].name == servTypName)
		{
			Model_S.ServerType serverType =
					model_S.serverTypes[i];
			for (int j = 0; j < serverType.states.Count; j ++)
			iniStateComboBox.Items.Add(
			    serverType.states[j].name);

                        if (model_S.serverView)
                        {
			Model_S.UsedServer usedServer;
			Model_S.UsedServer useServer;
			int k = 0;

			// Each used server type gives count rows, or one row when count is 0. Example: a type
			// using A with count 2 and B with count 0 gives rows A, A, B.
			for (int j = 0; j < serverType.usesServers.Count; j++)
			{
				useServer = serverType.usesServers[j];
				int cnt = useServer.count;
				if (cnt == 0) cnt = 1;

				for (int n = 0; n < cnt; n++)
				{
					usedServer = 
					  serverType.usesServers[j];

					ListViewItem item;

					// k walks instance.usedServers in step with the rows, so stored entries fill
					// rows in order and rows past their end show only the type with a blank name.
					if (k < instance.usedServers.Count)
					{
					   item = new ListViewItem(
						((Model_S.UsedServer)
						instance.usedServers[k]).serverType);
string forActParam = ((Model_S.UsedServer)instance.usedServers[j]).formalActualParam;
int forAct_count = 0;
Model_S.ExtractNameInd(ref forActParam, ref forAct_count);
					   // A nonzero count is shown as name[count], the form that okButton_Click
					   // splits again with ExtractNameInd.
					   if (((Model_S.UsedServer)
						instance.usedServers[k]).count == 0)
					      item.SubItems.Add(
						((Model_S.UsedServer)
						instance.usedServers[k]).formalActualParam);
					   else
					      item.SubItems.Add(
						((Model_S.UsedServer)
						instance.usedServers[k]).formalActualParam +
						"[" + 
						((Model_S.UsedServer)
						instance.usedServers[k]).count.ToString() +
						"]");
					k++;
					}
					else
					{
						item = new ListViewItem(usedServer.serverType);
						item.SubItems.Add("");
					}
					paramsListView.Items.Add(item);
				}
			}

			k = 0;

			for (int j = 0; j < serverType.usesAgents.Count; j++)
			{
				// Agent rows are laid out the same way, but their type column always comes from
				// the server type rather than from the stored entry.
				int cnt = ((Model_S.UsedAgent)
				serverType.usesAgents[j]).count;
				if (cnt == 0) cnt = 1;

				for (int n = 0; n < cnt; n++)
				{

				Model_S.UsedAgent usedAgent = 
					serverType.usesAgents[j];

				ListViewItem item = new ListViewItem(usedAgent.agentType);
				if (k < instance.usedAgents.Count)
				{
					if (((Model_S.UsedAgent)
						instance.usedAgents[k]).count == 0)
					   item.SubItems.Add(
						((Model_S.UsedAgent)
						instance.usedAgents[k]).formalActualParam);
					else
					   item.SubItems.Add(
						((Model_S.UsedAgent)
						instance.usedAgents[k]).formalActualParam +
						"[" + 
						((Model_S.UsedAgent)
						instance.usedAgents[k]).count.ToString() +
						"]");
					k++;
				}
				else
				item.SubItems.Add("");

				agParamsListView.Items.Add(item);
				}
			}
                        }
			break;
		}
	}

	/// <summary>
	/// Same hit test as the instance list, counting rows from the first item; only the row is used
	/// afterwards, so a double click in either column edits the actual parameter.
	/// </summary>
	void paramsListView_MouseDown(object sender, MouseEventArgs e)
	{
		if (e.Button != MouseButtons.Left)
		return;

		if (e .Clicks != 2)
		return;

		if (paramsListView.Items.Count == 0) 
		return;

		int headHeight = 
		paramsListView.Items[0].Bounds.Height;

		int height = 0;
		for (int i = 0; i < paramsListView.Items.Count; i++)
		{
			height += paramsListView.Items[i].Bounds.Height;
		}
		height += headHeight; // head

		int width = 0;
		for (int i = 0; i < paramsListView.Columns.Count; i++)	
		{
			width += paramsListView.Columns[i].Width;
		}

		if (e.X >= width)
		return;

		if (e.Y >= height)
		return;

		int X = 0;
		int Y = 0;
		int pw = paramsListView.Columns[0].Width;
		int ph = headHeight + paramsListView.Items[0].Bounds.Height;

		while (e.X > pw)
		{
			X++;
			pw += paramsListView.Columns[X].Width;
		}

		while (e.Y > ph)
		{
			Y++;
			ph += paramsListView.Items[Y].Bounds.Height;
		}

		{
			string oldValue = paramsListView.Items[Y].SubItems[1].Text;
			string newValue = oldValue;
			Model_S.ServerType serverType = null;

			// Finds the server type named in the row's first column; with no break, the last match
			// wins.
			for (int i = 0;
					i < model_S.serverTypes.Count; i ++)
			if (model_S.serverTypes[i].name == 
					paramsListView.Items[Y].Text)
			{
				serverType = 
					model_S.serverTypes[i];

			}

			if (serverType == null)
			{
                            MessageBox.Show("No such server type !",
					      paramsListView.Items[Y].Text,
					      MessageBoxButtons.OK,
					      MessageBoxIcon.Exclamation);
                            return;
 			}

			// ServVarEdit receives the current cell text and, on OK, leaves its result in
			// model_S.newElemName; an unchanged value leaves the row alone.
			ServVarEdit edit =	new ServVarEdit(serverType, oldValue, model_S);

                        if (edit.ShowDialog() != DialogResult.OK) return;
 
		        newValue = model_S.newElemName;
		
			if (newValue == oldValue) return;

			paramsListView.Items[Y].SubItems[1].Text = newValue;
		}
	}

	/// <summary>
	/// Mirrors paramsListView_MouseDown for the agent list, looking up model_S.agentTypes and
	/// editing with AgVarEdit.
	/// </summary>
	void agParamsListView_MouseDown(object sender, MouseEventArgs e)
	{
		if (e.Button != MouseButtons.Left)
		return;

		if (e .Clicks != 2)
		return;

		if (agParamsListView.Items.Count == 0) 
		return;

		int headHeight = 
		agParamsListView.Items[0].Bounds.Height;

		int height = 0;
		for (int i = 0; i < agParamsListView.Items.Count; i++)
		{
			height += agParamsListView.Items[i].Bounds.Height;
		}
		height += headHeight; // head

		int width = 0;
		for (int i = 0; i < agParamsListView.Columns.Count; i++)	
		{
			width += agParamsListView.Columns[i].Width;
		}

		if (e.X >= width)
		return;

		if (e.Y >= height)
		return;

		int X = 0;
		int Y = 0;
		int pw = agParamsListView.Columns[0].Width;
		int ph = headHeight + agParamsListView.Items[0].Bounds.Height;

		while (e.X > pw)
		{
			X++;
			pw += agParamsListView.Columns[X].Width;
		}

		while (e.Y > ph)
		{
			Y++;
			ph += agParamsListView.Items[Y].Bounds.Height;
		}

		{
			string oldValue = agParamsListView.Items[Y].SubItems[1].Text;
			string newValue = oldValue;
			Model_S.AgentType agentType = null;

			for (int i = 0;
					i < model_S.agentTypes.Count; i ++)
			if (model_S.agentTypes[i].name == 
					agParamsListView.Items[Y].Text)
			{
				agentType = 
					model_S.agentTypes[i];

			}


			if (agentType == null)
			{
                            MessageBox.Show("No such agent type !",
					      agParamsListView.Items[Y].Text,
					      MessageBoxButtons.OK,
					      MessageBoxIcon.Exclamation);
                            return;
			}

			AgVarEdit edit =
					new AgVarEdit(agentType, oldValue, model_S);

                        if (edit.ShowDialog() != DialogResult.OK) return;
 
		        newValue = model_S.newElemName;

			if (newValue == oldValue) return;

			agParamsListView.Items[Y].SubItems[1].Text = newValue;
		}
	}
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
            this.kindLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.paramsListView = new System.Windows.Forms.ListView();
            this.typeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.varColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.okButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.iniStateComboBox = new System.Windows.Forms.ComboBox();
            this.escButton = new System.Windows.Forms.Button();
            this.agParamsListView = new System.Windows.Forms.ListView();
            this.agTypeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.agVarColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.typeLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // kindLabel
            // 
            this.kindLabel.AutoSize = true;
            this.kindLabel.Location = new System.Drawing.Point(13, 9);
            this.kindLabel.Name = "kindLabel";
            this.kindLabel.Size = new System.Drawing.Size(108, 13);
            this.kindLabel.TabIndex = 0;
            this.kindLabel.Text = "SERVER INSTANCE";
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(142, 9);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(35, 13);
            this.nameLabel.TabIndex = 1;
            this.nameLabel.Text = "label1";
            // 
            // paramsListView
            // 
            this.paramsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.typeColumnHeader,
            this.varColumnHeader});
            this.paramsListView.Location = new System.Drawing.Point(16, 70);
            this.paramsListView.Name = "paramsListView";
            this.paramsListView.Size = new System.Drawing.Size(244, 134);
            this.paramsListView.TabIndex = 2;
            this.paramsListView.UseCompatibleStateImageBehavior = false;
            this.paramsListView.View = System.Windows.Forms.View.Details;
            // 
            // typeColumnHeader
            // 
            this.typeColumnHeader.Text = "SERVER TYPE";
            this.typeColumnHeader.Width = 120;
            // 
            // varColumnHeader
            // 
            this.varColumnHeader.Text = "NAME <[]>";
            this.varColumnHeader.Width = 120;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Image = global::DedAn.Properties.Resources.confirm_32_grey;
            this.okButton.Location = new System.Drawing.Point(208, 383);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(43, 41);
            this.okButton.TabIndex = 71;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 359);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 72;
            this.label1.Text = "INITIAL STATE";
            // 
            // iniStateComboBox
            // 
            this.iniStateComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.iniStateComboBox.FormattingEnabled = true;
            this.iniStateComboBox.Location = new System.Drawing.Point(145, 356);
            this.iniStateComboBox.Name = "iniStateComboBox";
            this.iniStateComboBox.Size = new System.Drawing.Size(115, 21);
            this.iniStateComboBox.TabIndex = 74;
            // 
            // escButton
            // 
            this.escButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.escButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.escButton.Image = global::DedAn.Properties.Resources.delete_32_grey;
            this.escButton.Location = new System.Drawing.Point(7, 383);
            this.escButton.Name = "escButton";
            this.escButton.Size = new System.Drawing.Size(43, 41);
            this.escButton.TabIndex = 75;
            this.escButton.UseVisualStyleBackColor = true;
            // 
            // agParamsListView
            // 
            this.agParamsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.agTypeColumnHeader,
            this.agVarColumnHeader});
            this.agParamsListView.Location = new System.Drawing.Point(16, 210);
            this.agParamsListView.Name = "agParamsListView";
            this.agParamsListView.Size = new System.Drawing.Size(244, 134);
            this.agParamsListView.TabIndex = 76;
            this.agParamsListView.UseCompatibleStateImageBehavior = false;
            this.agParamsListView.View = System.Windows.Forms.View.Details;
            // 
            // agTypeColumnHeader
            // 
            this.agTypeColumnHeader.Text = "AGENT TYPE";
            this.agTypeColumnHeader.Width = 120;
            // 
            // agVarColumnHeader
            // 
            this.agVarColumnHeader.Text = "NAME <[]>";
            this.agVarColumnHeader.Width = 120;
            // 
            // typeLabel
            // 
            this.typeLabel.AutoSize = true;
            this.typeLabel.Location = new System.Drawing.Point(142, 33);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(35, 13);
            this.typeLabel.TabIndex = 78;
            this.typeLabel.Text = "label1";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 13);
            this.label3.TabIndex = 77;
            this.label3.Text = "SERVER TYPE";
            // 
            // ServParamsList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(275, 436);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.agParamsListView);
            this.Controls.Add(this.escButton);
            this.Controls.Add(this.iniStateComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.paramsListView);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.kindLabel);
            this.Name = "ServParamsList";
            this.Text = "Actual Parameter List";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

	/// <summary>
	/// Order matters here. The state is validated and possibly created first, then the rows are
	/// written into the instance, and model_S.newElemName is set last, just before closing with OK,
	/// because the caller reads it only after an OK result.
	/// </summary>
	private void okButton_Click(object sender, System.EventArgs e)
	{
		if (! Model_S.Name_rep_Ok(iniStateComboBox.Text))
		{
			MessageBox.Show("Invalid initial state !",
				      iniStateComboBox.Text,MessageBoxButtons.OK,
				      MessageBoxIcon.Exclamation);
			return;
		}

		string stateName = iniStateComboBox.Text;
		int count = 0;
		bool found = false;
		// ExtractNameInd splits the text into stateName and a count; a nonzero count leads to the
		// state count prompt below.
		Model_S.ExtractNameInd(ref stateName, ref count);

                Model_S.ServerType serverType = null;

		for (int i = 0; i <model_S.serverTypes.Count; i++)
		if (model_S.serverTypes[i].name == servTypName)
		{
			serverType = model_S.serverTypes[i]; 
			for (int j = 0; j < serverType.states.Count; j++)
			if (serverType.states[j].name == stateName)
			found = true;
		}

		// A missing state can be added to the server type here, which changes model_S at once,
		// even if a calling dialog is cancelled later.
		if (serverType != null && ! found)
		{
			if (MessageBox.Show("No such state, create ?", stateName,
				      MessageBoxButtons.YesNo,
				      MessageBoxIcon.Question) != DialogResult.Yes)
			return;

                        int stateCount = 0;
			// A plain state name keeps stateCount at 0, while an indexed one needs an explicit
			// count of at least 2; a parsed count of 1 proposes 2, and any other count proposes
			// itself.
			if (count > 0)
			{			
				string cntStr;
				if(count == 1) cntStr = "2"; else cntStr = count.ToString();

				SysEdit.InputBox("Enter state " + stateName + " count",
					"minimum 2",
					ref cntStr);

				try 
				{ 
					stateCount = int.Parse(cntStr);
				} 
				catch (Exception)
				{
					MessageBox.Show("Invalid state count !", cntStr,
                                                  MessageBoxButtons.OK,
                                                  MessageBoxIcon.Exclamation);
					return;
				}
				if (stateCount <= 1)
				{
					MessageBox.Show("State count should be greater than 1 !", 
				                  cntStr,MessageBoxButtons.OK,
					          MessageBoxIcon.Exclamation);
					return;
				}
			}

			Model_S.State state = new Model_S.State(stateName, stateCount);

			serverType.states.Add(state); 
		}
                
                if (model_S.serverView)
                {
		for (int i = 0; i < paramsListView.Items.Count; i++)
		{
			// Rows beyond the instance's stored entries get new UsedServer objects typed from the
			// row; stored entries keep their type, and only their name and count are overwritten.
			if (instance.usedServers.Count -1 < i)
			{
				Model_S.UsedServer usedServ = new Model_S.UsedServer();
				instance.usedServers.Add(usedServ);
				usedServ.serverType = paramsListView.Items[i].Text;
			}	

			string val = paramsListView.Items[i].SubItems[1].Text;
			int cntInd = 0;

			// The cell text is split back into parameter name and count, undoing the name[count]
			// display.
			Model_S.ExtractNameInd(ref val, ref cntInd);
			((Model_S.UsedServer)instance.usedServers[i]).
				  formalActualParam = val;
			((Model_S.UsedServer)instance.usedServers[i]).
				  count = cntInd;
		}

		// Agent rows are written back the same way.
		for (int i = 0; i < agParamsListView.Items.Count; i++)
		{
			if (instance.usedAgents.Count -1 < i)
			{
				Model_S.UsedAgent usedAg = new Model_S.UsedAgent();
				instance.usedAgents.Add(usedAg);
				usedAg.agentType = agParamsListView.Items[i].Text;
			}	

			string val = agParamsListView.Items[i].SubItems[1].Text;
			int cntInd = 0;

			Model_S.ExtractNameInd(ref val, ref cntInd);
			((Model_S.UsedAgent)instance.usedAgents[i]).
				  formalActualParam = val;
			((Model_S.UsedAgent)instance.usedAgents[i]).
				  count = cntInd;

		}
                }


                // The full combo text, including any index, is what the caller stores as the
                // initial state.
                model_S.newElemName = iniStateComboBox.Text;

		this.DialogResult = DialogResult.OK;
		this.Close();
	}
}
}
