/*
 * Edits the instances of one server vector in a modal dialog. The constructor finds the server
 * variable named varName in model_S, lists its instances, adds blank rows up to count, and keeps
 * editable copies in locInstanceList, whose positions match the list rows. A double click on a row
 * either sets its index or opens ServParamsList on that row's instance, then reads the new initial
 * state back from model_S.newElemName. OK drops rows that never received an index and replaces the
 * variable's instance list with the local one; Cancel never assigns servInstances.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Imaging;
using DedAn;

namespace DedAn
{
	/// <summary>
	/// Summary description for ServInstanceList.
	/// </summary>
	public class ServInstanceList : System.Windows.Forms.Form
        {
        private Model_S model_S;
	private System.Windows.Forms.ListView instListView;
	private System.Windows.Forms.ColumnHeader indexColumnHeader;
	private System.Windows.Forms.ColumnHeader usedColumnHeader;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Label servLabel;
	private System.Windows.Forms.Button escButton;
	private System.Windows.Forms.Button okButton;
	private System.Windows.Forms.ColumnHeader stateColumnHeader;
	/// <summary>
	/// Stays null if no server variable matches varName; okButton_Click then closes with Cancel.
	/// </summary>
	private Model_S.ServerVar servVar;
        /// <summary>
        /// Vector size given by the caller; indices typed into column 0 must lie in 1..count.
        /// </summary>
        private int count;
        /// <summary>
        /// Row i of instListView and element i of this list describe the same instance, so row
        /// numbers from hit testing address it directly; the list reaches the model only in
        /// okButton_Click.
        /// </summary>
        private List<Model_S.ServerInstance> locInstanceList;
	private System.ComponentModel.IContainer components = null;

	public ServInstanceList(string varName,  int count, Model_S model_S)
	{
		InitializeComponent();

                this.model_S = model_S;
                this.count = count;
                locInstanceList = new List<Model_S.ServerInstance>();

                // Without the server view the used-servers column is collapsed to zero width
                // rather than removed, so the click handler's column numbers stay 0..2.
                if (! model_S.serverView) usedColumnHeader.Width = 0;

		instListView.MouseDown += new MouseEventHandler(instListView_MouseDown);

		servLabel.Text = varName + "[" + count.ToString() + "]";

		for (int i = 0; i < model_S.serverVars.Count; i++)
			if (model_S.serverVars[i].name == varName)
			{
				servVar = model_S.serverVars[i];
				for (int j = 0; j < servVar.servInstances.Count; j++)
				{
					Model_S.ServerInstance instance =
					         servVar.servInstances[j];
					ListViewItem item =
						new ListViewItem(instance.servInd.ToString());
					item.SubItems.Add("... ->");
					item.SubItems.Add(instance.iniState);
					instListView.Items.Add(item);
                                        // Existing instances are copied into new objects, so index
                                        // and initial-state edits reach the model only at OK.
                                        Model_S.ServerInstance cpInst = 
                                                          new Model_S.ServerInstance(instance.servInd);
                                        cpInst.iniState = instance.iniState;
                                        cpInst.usedServers = instance.usedServers;
                                        cpInst.usedAgents = instance.usedAgents;
				        locInstanceList.Add(cpInst);
				}
				// Pads with blank rows until count rows exist; when the variable already has count
				// or more instances the body never runs.
				for (int j = 0; j < count - servVar.servInstances.Count; j++)
				{
                                        Model_S.ServerInstance instance;
                                        if (model_S.serverView) instance = new Model_S.ServerInstance();
                                        else instance = new Model_S.ServerInstance(true);
					ListViewItem item = new ListViewItem();
					item.SubItems.Add("... ->");
                                        item.SubItems.Add("");
					instListView.Items.Add(item);
					Model_S.ServerInstance cpInst = instance;
				        locInstanceList.Add(cpInst);
				}
			}
	}

	/// <summary>
	/// Maps a double left click to a column X and a visible row Y by summing column widths and row
	/// heights, using the first row's height as the header height. Example: rows 17 pixels high,
	/// top row 0, click at Y=40: ph starts at 34, 40 &gt; 34 so Y becomes 1 and ph 51, giving row
	/// 1.
	/// </summary>
	void instListView_MouseDown(object sender, MouseEventArgs e)
	{
		if (e.Button != MouseButtons.Left)
		return;

		if (e .Clicks != 2)
		return;

		if (instListView.Items.Count == 0) 
		return;

		int headHeight = instListView.Items[0].Bounds.Height;
		// Starting at the top visible item keeps the row arithmetic right when the list is
		// scrolled.
		int top = instListView.TopItem != null ? instListView.TopItem.Index : 0;

		int height = 0;
		for (int i = top; i < instListView.Items.Count; i++)
		{
			height += instListView.Items[i].Bounds.Height;
		}
		height += headHeight; // head

		int width = 0;
		for (int i = 0; i < instListView.Columns.Count; i++)	
		{
			width += instListView.Columns[i].Width;
		}

		// Clicks right of the last column or below the last row are ignored, which also keeps the
		// loops below within Columns and Items.
		if (e.X >= width)
		return;

		if (e.Y >= height)
		return;

		int X = 0;
		int Y = top;
		int pw = instListView.Columns[0].Width;
		int ph = headHeight + instListView.Items[top].Bounds.Height;

		while (e.X > pw)
		{
			X++;
			pw += instListView.Columns[X].Width;
		}

		while (e.Y > ph)
		{
			Y++;
			ph += instListView.Items[Y].Bounds.Height;
		}

		switch (X)
		{
			case 0 :
                                string valStr = "";
                                int val = 0;

				if (SysEdit.InputBox("Index value", "",
					    ref valStr) != DialogResult.OK)
				return;

				try 
				{ 
					val = int.Parse(valStr);
				} 
                                catch (Exception)
				{
					MessageBox.Show("Invalid server index !",
					      valStr,MessageBoxButtons.OK,
					      MessageBoxIcon.Exclamation);
					return;
				}

                                // Indices are 1-based within the vector; an index already used by
                                // another row is not rejected here.
                                if (val <= 0 || val > count) 
                                { 
					MessageBox.Show("Server index should be in vector scope !",
					      "1.." + count.ToString(),
					      MessageBoxButtons.OK,
					      MessageBoxIcon.Exclamation);
					return;
                                    
                                }

				instListView.Items[Y].Text = valStr;
				locInstanceList[Y].servInd = val;
			break;
			case 1 :
			case 2 :
                                // A row without an index is refused before the parameter dialog
                                // opens.
                                if (instListView.Items[Y].Text == "") 
                                {
					MessageBox.Show("No index of server instance !",
					      "",
					      MessageBoxButtons.OK,
					      MessageBoxIcon.Exclamation);
					return;
                                }
                                int ind = int.Parse(instListView.Items[Y].Text);

				// ServParamsList edits locInstanceList[Y] in place and, on OK, leaves the chosen
				// initial state in model_S.newElemName, which is read only after an OK result.
				ServParamsList list = 
				  new ServParamsList(servVar.name,
                                          servVar.serverType,
				          locInstanceList[Y],
				          model_S);
                                if (list.ShowDialog() != DialogResult.OK) return;
                                 
                                locInstanceList[Y].iniState = model_S.newElemName;
				instListView.Items[Y].SubItems[1].Text = "... ->";
				instListView.Items[Y].SubItems[2].Text 
				  = locInstanceList[Y].iniState;
			break;
		}
	}

	

	private void okButton_Click(object sender, System.EventArgs e)
	{
		if (servVar == null)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
			return;
                }

                // RemoveAt inside the forward loop skips the element that slides into position i,
                // so the pass repeats until it removes nothing; every instance with servInd 0 is
                // gone when the loop ends.
                bool ins = true;
                while (ins)
                {
			ins = false;
			for (int i = 0; i < locInstanceList.Count; i++)
			if (locInstanceList[i].servInd == 0)
			{
                           locInstanceList.RemoveAt(i);
                           ins = true;
			}
                }
		// The local list itself becomes the model's list, replacing the old one.
		servVar.servInstances = locInstanceList;

		this.DialogResult = DialogResult.OK;
		this.Close();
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
            this.instListView = new System.Windows.Forms.ListView();
            this.indexColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.usedColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.stateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.servLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.escButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // instListView
            // 
            this.instListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.indexColumnHeader,
            this.usedColumnHeader,
            this.stateColumnHeader});
            this.instListView.Location = new System.Drawing.Point(12, 54);
            this.instListView.Name = "instListView";
            this.instListView.Size = new System.Drawing.Size(316, 148);
            this.instListView.TabIndex = 0;
            this.instListView.UseCompatibleStateImageBehavior = false;
            this.instListView.View = System.Windows.Forms.View.Details;
            // 
            // indexColumnHeader
            // 
            this.indexColumnHeader.Text = "INDEX";
            this.indexColumnHeader.Width = 49;
            // 
            // usedColumnHeader
            // 
            this.usedColumnHeader.Text = "USED SERVERS & AGENTS";
            this.usedColumnHeader.Width = 173;
            // 
            // stateColumnHeader
            // 
            this.stateColumnHeader.Text = "INITIAL STATE";
            this.stateColumnHeader.Width = 90;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "SERVER VECTOR";
            // 
            // servLabel
            // 
            this.servLabel.AutoSize = true;
            this.servLabel.Location = new System.Drawing.Point(138, 20);
            this.servLabel.Name = "servLabel";
            this.servLabel.Size = new System.Drawing.Size(35, 13);
            this.servLabel.TabIndex = 2;
            this.servLabel.Text = "label2";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Image = global::DedAn.Properties.Resources.confirm_32_grey;
            this.okButton.Location = new System.Drawing.Point(285, 208);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(43, 41);
            this.okButton.TabIndex = 79;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // escButton
            // 
            this.escButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.escButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.escButton.Image = global::DedAn.Properties.Resources.delete_32_grey;
            this.escButton.Location = new System.Drawing.Point(12, 208);
            this.escButton.Name = "escButton";
            this.escButton.Size = new System.Drawing.Size(43, 41);
            this.escButton.TabIndex = 78;
            this.escButton.UseVisualStyleBackColor = true;
            // 
            // ServInstanceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 261);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.escButton);
            this.Controls.Add(this.servLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.instListView);
            this.Name = "ServInstanceList";
            this.Text = "Server instances";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
    }
