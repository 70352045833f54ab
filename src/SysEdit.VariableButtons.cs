/*
 * Event handlers of the SysEdit form that edit the model in model_S: the used agents of a server
 * type, server and agent variables, and agent types. Most handlers check the list-view selection,
 * read a name through NewElemOfType or InputBox, validate it, reject repeats, then update the
 * model list and its list-view row together and set model_S.changed. NewElemOfType hands back its
 * result through model_S.newElemName and newElemType, and AgentIni through newElemName and
 * newElem2Name, so those fields are read right after the dialog returns OK. List-view rows and
 * model lists are kept index-aligned, so a view's selected index is used directly as an index into
 * serverTypes, usesAgents, serverVars, agentVars or agentTypes. Renames and deletes then walk the
 * rest of the model to update or drop references, and call the display methods to refresh the
 * other views.
 */
using System;
using System.Drawing;
using System.Windows.Forms;



namespace DedAn
{
	public partial class SysEdit : System.Windows.Forms.Form
	{

		// functions

		private void newUsedAgButton_Click(object sender, System.EventArgs e)
        {
			// A server type must be selected because the new used agent is appended to that type's
			// usesAgents.
			if (servTypListView.SelectedItems.Count != 1)
            {
				MessageBox.Show("Select server type !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// count stays 0 for a plain name and is set by ExtractNameCount when the entered text
			// carries an index suffix.
			int count = 0;
			// The dialog opens with an empty name and type and returns its choice in
			// model_S.newElemName and newElemType.
			NewElemOfType newElemDialog = new NewElemOfType(NewElemOfType.NewElemKind.usedAgent,
							"", "", model_S);
			if (newElemDialog.ShowDialog() != DialogResult.OK) return;

			// Agent types are redisplayed as soon as the dialog returns OK, even if the name is
			// rejected below.
			agentTypDisplay();

			// The selected row index of servTypListView is used directly as an index into
			// model_S.serverTypes.
			Model_S.ServerType servTyp =
				model_S.serverTypes[servTypListView.SelectedIndices[0]];

			// The full text, suffix included, is validated before ExtractNameCount splits it.
			if (!Model_S.Name_rep_Ok(model_S.newElemName))
			{
				MessageBox.Show("Invalid used agent name !",
								"",
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				return;
			}

			// From here model_S.newElemName is handled as the bare name and count as its array
			// size, so the repeat check below compares bare names.
			Model_S.ExtractNameCount(ref model_S.newElemName, ref count);

			// check used agent name rep

			for (int x = 0; x < servTyp.usesAgents.Count; x++)
				if (servTyp.usesAgents[x].formalActualParam == model_S.newElemName)
				{
						// formalActualParam holds the bare name, so names that differ only in
						// their suffix count as repeats.
						MessageBox.Show("Repeated name of agent used !",
										model_S.newElemName,
										MessageBoxButtons.OK,
										MessageBoxIcon.Warning);
						return;
				}

			// This compares the chosen agent type with the server type's own name and rejects the
			// pair if they are equal.
			if (model_S.newElemType == servTyp.name)
            {
				MessageBox.Show("Used agent name = selected server type name !",
								model_S.newElemType,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				return;
            }

			// The entry stores the bare name, the agent type and the count; count 0 means a single
			// agent and a higher count an array.
			Model_S.UsedAgent usedAg = new Model_S.UsedAgent(model_S.newElemName,
							 model_S.newElemType, count);

			// The model list and the list view are appended together, which keeps row i of the
			// view matching entry i of usesAgents.
			servTyp.usesAgents.Add(usedAg);
			model_S.changed = true;

			ListViewItem lvi;

			// The shown text is rebuilt from the bare name and count; for example, name "b" with
			// count 2 shows as "b[2]".
			if (count == 0)  lvi = new ListViewItem(model_S.newElemName);
			else lvi = new ListViewItem(model_S.newElemName+"["+count.ToString()+"]");

			// The second column holds the agent type; changeUsedAgButton_Click rewrites it through
			// SubItems[1].
			lvi.SubItems.Add(model_S.newElemType);

			usedAgListView.Items.Add(lvi);

			// The list gets focus so that selecting the new last row is visible.
			usedAgListView.Select();

			// count is reused as the row count; the new row is the last one, at index count - 1.
			count = usedAgListView.Items.Count;
			usedAgListView.SelectedIndices.Clear();
			usedAgListView.SelectedIndices.Add(count - 1);              

		}

		/// <summary>
		/// Changes the name, index and type of the selected used agent of the selected server type,
		/// then renames the actions that named it.
		/// </summary>
		private void changeUsedAgButton_Click(object sender, System.EventArgs e)
		{
			if (servTypListView.SelectedItems.Count != 1)
            {
				MessageBox.Show("Select server type !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			Model_S.ServerType servTyp =
				model_S.serverTypes[servTypListView.SelectedIndices[0]];

			if (usedAgListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select used agent !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			string nameC;

			// nameC rebuilds the shown text "name[count]" from the stored bare name and count. It
			// is used to preload the dialog and to detect an unchanged entry.
			if (servTyp.usesAgents[usedAgListView.SelectedIndices[0]].count == 0)
				nameC = servTyp.usesAgents[usedAgListView.SelectedIndices[0]].formalActualParam;
			else
			{
				nameC = servTyp.usesAgents[usedAgListView.SelectedIndices[0]].formalActualParam;
				nameC = nameC + "[" + servTyp.usesAgents[usedAgListView.SelectedIndices[0]].count.ToString() + "]";
			}

			string name = nameC;

			int count = 0;

			// The dialog is preloaded with the current text and agent type of the selected entry.
			NewElemOfType newElemDialog = 
				new NewElemOfType(NewElemOfType.NewElemKind.usedAgent, nameC,
			    servTyp.usesAgents[usedAgListView.SelectedIndices[0]].agentType, model_S);

			if (newElemDialog.ShowDialog() != DialogResult.OK) return;

			agentTypDisplay();

			// The full text is validated before it is split.
			if (!Model_S.Name_rep_Ok(model_S.newElemName))
			{
				MessageBox.Show("Invalid used agent name !",
					model_S.newElemName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// name now holds the new full text; it is split after the unchanged-entry test below,
			// so that test compares full texts.
			name = model_S.newElemName;

			// This compares the full text, suffix included, so renaming "a[2]" to "a[3]" continues
			// and only updates the count; a changed type alone continues too.
			if (name == nameC && model_S.newElemType == servTyp.usesAgents[usedAgListView.SelectedIndices[0]].agentType) return;

			// After the split, name is the bare name and count is the new array size.
			Model_S.ExtractNameCount(ref name, ref count);

			// check name conflict with server type name
			if (name == model_S.serverTypes[servTypListView.SelectedIndices[0]].name)
			{
				// The new bare name must differ from the name of the server type that owns the
				// entry.
				MessageBox.Show("Used agent name = selected server type !",
					name,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// check repeated name

			for (int x = 0; x < servTyp.usesAgents.Count; x++)
				if (x != usedAgListView.SelectedIndices[0])
					if (servTyp.usesAgents[x].formalActualParam == name)
					{
						// The selected entry itself is skipped, so keeping the bare name while
						// changing only the index or the type passes this check.
						MessageBox.Show("Repeated used agent name !",
							name,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
						return;
					}

			// change used agent name

			if (count == 0) usedAgListView.Items[usedAgListView.SelectedIndices[0]].Text = name;
			else usedAgListView.Items[usedAgListView.SelectedIndices[0]].Text = name + "[" + count.ToString() + "]";
			// SubItems[1] is the agent-type column created in newUsedAgButton_Click.
			usedAgListView.Items[usedAgListView.SelectedIndices[0]].SubItems[1].Text = model_S.newElemType;

			// The model entry at the view's selected index is updated in place, keeping the view
			// and the model aligned.
			servTyp.usesAgents[usedAgListView.SelectedIndices[0]].formalActualParam = name;
			servTyp.usesAgents[usedAgListView.SelectedIndices[0]].count = count;
			servTyp.usesAgents[usedAgListView.SelectedIndices[0]].agentType = model_S.newElemType;
			model_S.changed = true;

			//   change actions
			for (int x = 0; x < servTyp.actions.Count; x++)
			{
				// Actions name a used agent by its bare name, so the old suffix is stripped from
				// nameC before matching; for example, renaming "a[2]" to "c[2]" turns actions on
				// "a" into "c".
				Model_S.Action action = servTyp.actions[x];
				if (action.agentTypeOrParam == Model_S.ExtractOnlyName(nameC)) action.agentTypeOrParam = name;
			}

			// The actions view is refreshed because action targets may have been renamed.
			actionsDisplay();

		}

		/// <summary>
		/// Removes the selected used agent from its server type, together with the actions that
		/// name it and its actual slots in every instance of that type.
		/// </summary>
		private void deleteUsedAgButton_Click(object sender, System.EventArgs e)
		{
			if (servTypListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select server type !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			Model_S.ServerType servTyp =
				model_S.serverTypes[servTypListView.SelectedIndices[0]];

			if (usedAgListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select used agent !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// The name and the instances' actual slots of this parameter (one per element, after
			// those of the parameters before it) are read before RemoveAt, because the selected
			// index no longer refers to this entry afterwards.
			string nameC = servTyp.usesAgents[usedAgListView.SelectedIndices[0]].formalActualParam;
			int slots = Math.Max(1, servTyp.usesAgents[usedAgListView.SelectedIndices[0]].count), first = 0;
			// Each earlier parameter takes max(1, count) slots. For example, with counts 0, 3 and
			// 0 and the third one selected, first is 1 + 3 = 4 and slots is 1.
			for (int x = 0; x < usedAgListView.SelectedIndices[0]; x++) first += Math.Max(1, servTyp.usesAgents[x].count);

			// The model entry is removed before the view row, because once the selected row is
			// removed SelectedIndices no longer points at this entry.
			servTyp.usesAgents.RemoveAt(usedAgListView.SelectedIndices[0]);

			usedAgListView.Items.RemoveAt(usedAgListView.SelectedIndices[0]);
			model_S.changed = true;

			// remove actions used agent

			bool repeat = true;

			// RemoveAt inside the forward for loop skips the element that slides into index x, so
			// the pass is repeated until it removes nothing.
			while (repeat)
			{
				repeat = false;

				// Actions hold the bare name, which is what formalActualParam stores in nameC.
				for (int x = 0; x < servTyp.actions.Count; x++)
				if (servTyp.actions[x].agentTypeOrParam == nameC)
				{
					repeat = true;
					servTyp.actions.RemoveAt(x);
				}
			}

			// The actions view is refreshed after the removals above.
			actionsDisplay();

			// remove the parameter's actuals from the instances of this server type

			for (int s = 0; s < model_S.serverVars.Count; s++)
			{
				// An instance keeps the actuals of all used agents in one flat list, in the order
				// of usesAgents, so the range computed above picks out this parameter's actuals.
				Model_S.ServerVar serverVar = model_S.serverVars[s];

				if (serverVar.serverType == servTyp.name)
				for (int i = 0; i < serverVar.servInstances.Count; i++)
				{
					Model_S.ServerInstance servInst = serverVar.servInstances[i];

					// Instances whose list does not reach first + slots are left unchanged, so
					// RemoveRange is never called past the end.
					if (servInst.usedAgents.Count >= first + slots)
						servInst.usedAgents.RemoveRange(first, slots);
				}
			}

		}


		/// <summary>
		/// Adds a server variable of a type chosen in NewElemOfType, appended to both
		/// model_S.serverVars and servVarListView.
		/// </summary>
		private void newServVarButton_Click(object sender, System.EventArgs e)
		{
			int count = 0;
			// count stays 0 unless the entered name has an index suffix.
			NewElemOfType newElemDialog = new NewElemOfType(NewElemOfType.NewElemKind.varServer, "", "", model_S);
			if (newElemDialog.ShowDialog() != DialogResult.OK) return;

			// The full text is validated before it is split into a name and a count.
			if (!Model_S.Name_rep_Ok(model_S.newElemName))
			{
				MessageBox.Show("Invalid name of server variable !",
								model_S.newElemName,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				return;
			}

			// check name repetition

			for (int x = 0; x < model_S.serverVars.Count; x++)
				if (model_S.serverVars[x].name == model_S.newElemName)
				{
					// The repeat check compares the full entered text, before splitting, with the
					// stored bare names; for example, "s[2]" does not match an existing "s" here.
					MessageBox.Show("Repeated name of server variable !",
									model_S.newElemName,
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
					return;
				}

			// After the split, newElemName holds the bare name and count the array size (0 for a
			// single variable).
			Model_S.ExtractNameCount(ref model_S.newElemName, ref count);

			// count 0 makes a single variable and a higher count an array;
			// servVarListView_MouseDown branches on this.
			Model_S.ServerVar serVar = new Model_S.ServerVar(model_S.newElemName, model_S.newElemType, count);

			model_S.serverVars.Add(serVar);
			model_S.changed = true;

			ListViewItem lvi;

			if (count == 0) lvi = new ListViewItem(model_S.newElemName);
			else lvi = new ListViewItem(model_S.newElemName +"["+count.ToString()+"]");

			lvi.SubItems.Add(model_S.newElemType);
			// The third column is the placeholder that opens the instance dialogs when
			// double-clicked in servVarListView_MouseDown.
			lvi.SubItems.Add("... ->");

			servVarListView.Items.Add(lvi);

			servVarListView.Select();

			// The new row is last, at index count - 1.
			count = servVarListView.Items.Count;
			servVarListView.SelectedIndices.Clear();
			servVarListView.SelectedIndices.Add(count - 1);   

		}

		/// <summary>
		/// Shows in a message box which item and column were double-clicked, finding the column by
		/// adding up the column widths.
		/// </summary>
		private void servVarListView_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			Point pt = new Point(e.X, e.Y);

			ListViewHitTestInfo itemHt = servVarListView.HitTest(pt);

			// nothing selected
			if (itemHt.Item == null)
			{
				// A double click away from any item does nothing.
				return;
			}

			switch (itemHt.Location)
			{
				// Only a hit on an item's label computes the column; other hit locations report
				// column 0.
				case ListViewHitTestLocations.Label:

					// get column

					int accWidth = 0;
					// width is the running right edge and accWidth the left edge of the column
					// being tested.
					int width = 0;

					int col = 0;

					foreach (ColumnHeader column in servVarListView.Columns)
					{
						width += column.Width;

						// For example, with column widths 100 and 80 and X = 150, the first column
						// spans 0 to 100 and fails, and the second spans 100 to 180 and matches,
						// giving col 1. Because the comparisons are strict, an X that falls
						// exactly on an edge matches no column, and col ends equal to the number
						// of columns.
						if (pt.X > accWidth && pt.X < width)
						{
							// found
							break;
						}

						col++;
						accWidth = width;
					}

					// The "Row Index" text shows itemHt.Location, the part of the item that was
					// hit, not a row number.
					MessageBox.Show("Selected Text=" + itemHt.Item.ToString() +
						"   Row Index=" + itemHt.Location.ToString() + 
						"   Column Index=" + col.ToString());

					return;

				default:
					// For any hit other than the label, column 0 is reported without scanning the
					// columns.
					MessageBox.Show("Selected Text=" + itemHt.Item.ToString() +
						"   Row Index=" + itemHt.Location.ToString() +
						"   Column Index=0");
					return;
			}

		}

		/// <summary>
		/// Adds an agent type named through InputBox to model_S.agentTypes and agTypListView.
		/// </summary>
		private void newAgTypButton_Click(object sender, System.EventArgs e)
		{
			string name="";

			// InputBox returns the typed text through the ref argument.
			if (InputBox("New agent type", "name:", ref name) != DialogResult.OK) return;

			// Agent type names go through Name_Ok, the same check changeAgTypButton_Click uses.
			if (!Model_S.Name_Ok(name))
			{
				MessageBox.Show("Invalid agent type name !", name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Names must match exactly to count as a repeat.
			for (int x = 0; x < model_S.agentTypes.Count; x++)
				if (model_S.agentTypes[x].name == name)
				{
					MessageBox.Show("Repeated agent type name !",
									name,
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);

					return;
				}

			// As for server types, the view picks the constructor: agent view types carry used
			// servers and actions.
			Model_S.AgentType agType = agentView ? new Model_S.AgentType(true, name) : new Model_S.AgentType(name);

			// The model list and the list view are appended together, keeping their indices
			// aligned.
			model_S.agentTypes.Add(agType);
			model_S.changed = true;

			ListViewItem lvi = new ListViewItem(name);

			agTypListView.Items.Add(lvi);

			agTypListView.Select();

			// The new row is last and gets selected.
			int count = agTypListView.Items.Count;
			agTypListView.SelectedIndices.Clear();
			agTypListView.SelectedIndices.Add(count - 1);

		}

		/// <summary>
		/// Renames the selected agent type and every place that names it: used agents of server
		/// types and of their instances, agent variables, and actions.
		/// </summary>
		private void changeAgTypButton_Click(object sender, System.EventArgs e)
		{
			if (agTypListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select agent type !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The index is read once and used for the model, the list view, and the old name.
			int sel = agTypListView.SelectedIndices[0];
			string oldName = model_S.agentTypes[sel].name, name = oldName;
			// A cancelled dialog or an unchanged name leaves the model as it was.
			if (InputBox("Change agent type", "name:", ref name) != DialogResult.OK || name == oldName) return;
			if (!Model_S.Name_Ok(name))
			{
				MessageBox.Show("Invalid agent type name !", name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The selected type still has oldName at this point, and name differs from it, so only
			// other types can match.
			if (model_S.agentTypes.Exists(t => t.name == name))
			{
				MessageBox.Show("Repeated agent type name !", name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The type is renamed first, and references are then matched against the old name kept
			// in oldName.
			model_S.agentTypes[sel].name = name;
			model_S.changed = true;
			agTypListView.Items[sel].Text = name;
			// usesAgents may be null, so each server type is checked before its used agents are
			// scanned.
			foreach (Model_S.ServerType servTyp in model_S.serverTypes)
				if (servTyp.usesAgents != null)
					foreach (Model_S.UsedAgent usedAg in servTyp.usesAgents)
						if (usedAg.agentType == oldName) usedAg.agentType = name;
			// Used agents are also stored per server instance, so these are renamed as well.
			foreach (Model_S.ServerVar serVar in model_S.serverVars)
				foreach (Model_S.ServerInstance servInst in serVar.servInstances)
					if (servInst.usedAgents != null)
						foreach (Model_S.UsedAgent usedAg in servInst.usedAgents)
							if (usedAg.agentType == oldName) usedAg.agentType = name;
			foreach (Model_S.AgentVar agVar in model_S.agentVars)
				if (agVar.agentType == oldName) agVar.agentType = name;
			// Actions whose target is this agent type are renamed in both server types and agent
			// types.
			foreach (Model_S.ServerType servTyp in model_S.serverTypes)
				if (servTyp.actions != null)
					foreach (Model_S.Action action in servTyp.actions)
						if (action.agentTypeOrParam == oldName) action.agentTypeOrParam = name;
			foreach (Model_S.AgentType agTyp in model_S.agentTypes)
				if (agTyp.actions != null)
					foreach (Model_S.Action action in agTyp.actions)
						if (action.agentTypeOrParam == oldName) action.agentTypeOrParam = name;
			// The views that show these references are refreshed.
			usedAgDisplay();
			agentVarDisplay();
			actionsDisplay();
		}

		/// <summary>
		/// Deletes the selected agent type and what names it: used agents of server types and of
		/// their instances, agent variables, and actions.
		/// </summary>
		private void deleteAgTypButton_Click(object sender, System.EventArgs e)
		{
			if (agTypListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select agent type !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The index is read once and used to remove both the model entry and the view row.
			int sel = agTypListView.SelectedIndices[0];
			// The name is saved before RemoveAt so that references can still be matched.
			string name = model_S.agentTypes[sel].name;
			model_S.agentTypes.RemoveAt(sel);
			agTypListView.Items.RemoveAt(sel);
			model_S.changed = true;
			foreach (Model_S.ServerType servTyp in model_S.serverTypes)
				if (servTyp.usesAgents != null) servTyp.usesAgents.RemoveAll(u => u.agentType == name);
			// This loop runs from the end, so each RemoveAt leaves the indices still to be visited
			// unchanged.
			foreach (Model_S.ServerVar serVar in model_S.serverVars)
				foreach (Model_S.ServerInstance servInst in serVar.servInstances)
					if (servInst.usedAgents != null)
						for (int x = servInst.usedAgents.Count - 1; x >= 0; x--)
							if (((Model_S.UsedAgent)servInst.usedAgents[x]).agentType == name) servInst.usedAgents.RemoveAt(x);
			// Agent variables of this type are removed along with their instances.
			model_S.agentVars.RemoveAll(v => v.agentType == name);
			foreach (Model_S.ServerType servTyp in model_S.serverTypes)
				if (servTyp.actions != null) servTyp.actions.RemoveAll(a => a.agentTypeOrParam == name);
			// Each view that may have shown a removed reference is redisplayed.
			usedAgDisplay();
			agentVarDisplay();
			usedServDisplay();
			actionsDisplay();
		}

		private void servVarListView_MouseClick(object sender, MouseEventArgs e)
		{

		}

		/// <summary>
		/// A left double click is mapped to a row and a column by adding up item heights and column
		/// widths. Only a double click in column 2 or later opens the instance dialogs for the
		/// server variable in that row.
		/// </summary>
		private void servVarListView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			// Acting only when e.Clicks is 2 limits this handler to the second press of a double
			// click.
			if (e.Clicks != 2) return;

			if (servVarListView.Items.Count == 0) return;

			// The header height is taken to equal the height of the first row.
			int items_height = servVarListView.Items[0].Bounds.Height;  

			int total_height = 0;

			for (int i = 0; i < servVarListView.Items.Count; i++)
			{
				total_height += servVarListView.Items[i].Bounds.Height;
			}

			// total_height covers the header plus every row.
			total_height += items_height;  // header

			int total_width = 0;

			for (int i = 0; i < servVarListView.Columns.Count; i++)
			{
				total_width += servVarListView.Columns[i].Width;
			}

			// Clicks to the right of the last column or below the last row are ignored; this also
			// keeps the while loops below inside Columns and Items.
			if (e.X >= total_width) return;
			if (e.Y >= total_height) return;

			int col = 0;
			int row = 0;
			int width = servVarListView.Columns[0].Width;
			// height starts at the bottom edge of row 0, which is below the header. For example,
			// with 17 px rows, Y = 40 lies past 34, so row becomes 1.
			int height = items_height + servVarListView.Items[0].Bounds.Height;

			// Because the comparison is strict, a click exactly on a column edge belongs to the
			// column on its left.
			while (e.X > width)
			{
				col++;
				width += servVarListView.Columns[col].Width;
			}

			while (e.Y > height)
			{
				row++;
				height += servVarListView.Items[row].Bounds.Height;
			}

			// Columns 0 and 1, the name and the type, do not open anything.
			if (col < 2) return;

			// The row index picks the variable directly because rows and serverVars are aligned.
			Model_S.ServerVar serVar = model_S.serverVars[row];

			if (serVar.servInstances.Count == 0)
			{
				if (serVar.count == 0)
                {

					// single server variable, no instances yet so create one...

					Model_S.ServerInstance servInstance = new Model_S.ServerInstance();

					// The instance is added before the dialog opens, so it stays in the model even
					// if the dialog is cancelled.
					serVar.servInstances.Add(servInstance);

					// ServParamsList edits servInstance directly, and on OK it leaves the chosen
					// initial state in model_S.newElemName.
					ServParamsList SPDialog = new ServParamsList(serVar.name, serVar.serverType, servInstance, model_S);

					if (SPDialog.ShowDialog() != DialogResult.OK) return;

				    servInstance.iniState = model_S.newElemName;

				}
				else
				{
					// array of server variables selected but not yet instances

					Model_S.ServerInstance servInstance = new Model_S.ServerInstance(1);

					// The array gets its first instance before the dialog opens; ServInstanceList
					// is given only the name, the count and model_S.
					serVar.servInstances.Add(servInstance);

					// For arrays, no result is read back here after the dialog closes.
					ServInstanceList SIDialog = new ServInstanceList(serVar.name, serVar.count, model_S);

					if (SIDialog.ShowDialog() != DialogResult.OK) return;
				}
				
			}
			else
			{
				// instance(s) already exist

				if (serVar.count == 0)
				{

					// A single variable always edits its first instance, and iniState is updated
					// only on OK.
					ServParamsList SPDialog = new ServParamsList(serVar.name, serVar.serverType, serVar.servInstances[0], model_S);

					if (SPDialog.ShowDialog() != DialogResult.OK) return;

					serVar.servInstances[0].iniState = model_S.newElemName;
	
				}
				else
				{ // serVar array

					ServInstanceList SIDialog = new ServInstanceList(serVar.name, serVar.count, model_S);

					if (SIDialog.ShowDialog() != DialogResult.OK) return;

				}

			}

			// This line is reached only after an OK; a cancel returns earlier without setting
			// changed or redisplaying.
			model_S.changed = true;

			// The server variables view is rebuilt to show the edited instance.
			servVarDisplay();

			// select server type in server listview

			for (int x = 0; x < model_S.serverTypes.Count; x++)
				if (model_S.serverTypes[x].name == serVar.serverType)
				{
					// The row of the variable's server type is selected so that the type matches
					// the variable just edited.
					servTypListView.SelectedIndices.Clear();
					servTypListView.SelectedIndices.Add(x);
				}

		}

		/// <summary>
		/// Handles a left double click on an agent variable with the same row and column geometry
		/// as servVarListView_MouseDown. It creates or edits agent instances through AgentIni for a
		/// single variable or AgInstanceList for an array.
		/// </summary>
		private void agVarListView_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			if (e.Clicks != 2) return;

			if (agVarListView.Items.Count == 0) return;

			int items_height = agVarListView.Items[0].Bounds.Height;  

			int total_height = 0;

			for (int i = 0; i < agVarListView.Items.Count; i++)
			{
				total_height += agVarListView.Items[i].Bounds.Height;
			}

			total_height += items_height;  // header

			int total_width = 0;

			for (int i = 0; i < agVarListView.Columns.Count; i++)
			{
				total_width += agVarListView.Columns[i].Width;
			}

			if (e.X >= total_width) return;
			if (e.Y >= total_height) return;

			int col = 0;
			int row = 0;
			int width = agVarListView.Columns[0].Width;
			int height = items_height + agVarListView.Items[0].Bounds.Height;

			while (e.X > width)
			{
				col++;
				width += agVarListView.Columns[col].Width;
			}

			while (e.Y > height)
			{
				row++;
				height += agVarListView.Items[row].Bounds.Height;
			}

			if (col < 2) return;

			// The row index picks the variable directly because rows and agentVars are aligned.
			Model_S.AgentVar agVar = model_S.agentVars[row];

			if (agVar.agInstances.Count == 0)
			{
				if (agVar.count == 0)
				{
					// single agent variable, no instances yet so create one (with used servers in
					// agent view, as AgInstanceList makes them)...

					Model_S.AgentInstance agInstance = agentView ? new Model_S.AgentInstance(true) : new Model_S.AgentInstance();

					// The instance is added before the dialog opens, so it stays in the model even
					// if the dialog is cancelled.
					agVar.agInstances.Add(agInstance);

					// On OK, AgentIni returns the initial server in newElemName and the initial
					// service in newElem2Name.
					AgentIni AIDialog = new AgentIni(agVar.name, agVar.agentType, agInstance, model_S);

					if (AIDialog.ShowDialog() != DialogResult.OK) return;

					agInstance.iniServer = model_S.newElemName;
					agInstance.iniService = model_S.newElem2Name;

				}
				else
				{
					// array of agent variables selected but not yet instances

					Model_S.AgentInstance agInstance = agentView ? new Model_S.AgentInstance(true, 1) : new Model_S.AgentInstance(1);

					// The array's first instance is created and added before AgInstanceList opens.
					agVar.agInstances.Add(agInstance);

					AgInstanceList AIDialog = new AgInstanceList(agVar.name, agVar.count, model_S);

					if (AIDialog.ShowDialog() != DialogResult.OK) return;
				}

			}
			else
			{
				// instances exist... just show it/them

				if (agVar.count == 0)
				{

					// A single variable always edits its first instance.
					AgentIni IDialog = new AgentIni(agVar.name, agVar.agentType, agVar.agInstances[0], model_S);

					if (IDialog.ShowDialog() != DialogResult.OK) return;

					agVar.agInstances[0].iniServer = model_S.newElemName;
					agVar.agInstances[0].iniService = model_S.newElem2Name;

				}
				else
				{ // agVar array

					AgInstanceList AIDialog = new AgInstanceList(agVar.name, agVar.count, model_S);

					if (AIDialog.ShowDialog() != DialogResult.OK) return;

				}
			}

			// This line is reached only after an OK in one of the dialogs above.
			model_S.changed = true;

			agentVarDisplay();

			// select agent type in agent listview

			for (int x = 0; x < model_S.agentTypes.Count; x++)
				if (model_S.agentTypes[x].name == agVar.agentType)
				{
					// The row of the variable's agent type is selected to match the variable just
					// edited.
					agTypListView.SelectedIndices.Clear();
					agTypListView.SelectedIndices.Add(x);
				}
		}

		/// <summary>
		/// Renames the selected server variable, possibly changing its array count, and updates the
		/// references that hold its bare name.
		/// </summary>
		private void changeServVarButton_Click(object sender, System.EventArgs e)
		{
			if (servVarListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select server variable !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			Model_S.ServerVar serVar = model_S.serverVars[servVarListView.SelectedIndices[0]];

			string nameC;

			// nameC is the shown text, "name[count]" for arrays, and is used as the starting text
			// and to detect no change.
			if (serVar.count == 0) nameC = serVar.name;
			else nameC = serVar.name + "[" + serVar.count.ToString() + "]";

			string name = nameC;

			int count = 0;

			// read new server variable name

			if (InputBox("Change server variable name", "name:", ref name) != DialogResult.OK) return;

			// The full text, suffix included, is validated.
			if (!Model_S.Name_rep_Ok(name))
			{
				MessageBox.Show("Invalid sever variable name !",
					name,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// An unchanged text leaves everything as it was.
			if (name == nameC) return;

			// check repeated name

			for (int x = 0; x < model_S.serverVars.Count; x++)
				if (x != servVarListView.SelectedIndices[0])
					if (model_S.serverVars[x].name == name)
					{
						// The full new text is compared with the stored bare names before it is
						// split.
						MessageBox.Show("Repeated server variable name !",
							name,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
						return;
					}

			// From here name is the bare name and count the array size.
			Model_S.ExtractNameCount(ref name, ref count);

			if (count == 0) servVarListView.Items[servVarListView.SelectedIndices[0]].Text = name;
			else servVarListView.Items[servVarListView.SelectedIndices[0]].Text = name + "[" + count.ToString() + "]";

			// Actual parameters hold the bare name (the index is their count), initial servers
			// "name[i]": both are matched on the bare old name and keep their index.
			string oldBare = serVar.name;
			// For example, with oldBare "s" and new name "t", a used-server actual "s" becomes "t"
			// and an agent's initial server "s[2]" becomes "t[2]".
			serVar.name = name;
			// The count comes from the new text, so renaming "s[3]" to "s" turns the array into a
			// single variable.
			serVar.count = count;
			model_S.changed = true;

			// for arrays check instance index
			if (serVar.count > 0)
				if (serVar.servInstances.Count > 0)
					if (serVar.servInstances[0].servInd == 0)
						serVar.servInstances[0].servInd = 1;

			// propagate change to formal parameter of used servers: those of server instances in
			// server view, of agent instances in agent view (as deleteServVarButton_Click does)
			if (!agentView)
			for (int s = 0; s < model_S.serverVars.Count; s++)
			{
				// In server view, every server instance's used servers are scanned for the old
				// bare name.
				Model_S.ServerVar serVar2 = model_S.serverVars[s];

				for (int i = 0; i < serVar2.servInstances.Count; i++)
				{
					Model_S.ServerInstance servInstance = serVar2.servInstances[i];

					for (int u = 0; u < servInstance.usedServers.Count; u++)
						if (((Model_S.UsedServer)(servInstance.usedServers[u])).formalActualParam == oldBare)
							((Model_S.UsedServer)(servInstance.usedServers[u])).formalActualParam = name;

				}
			}
			else
				foreach (Model_S.AgentVar agVar in model_S.agentVars)
					foreach (Model_S.AgentInstance agInstance in agVar.agInstances)
						if (agInstance.usedServers != null)
						foreach (Model_S.UsedServer usedServ in agInstance.usedServers)
							if (usedServ.formalActualParam == oldBare) usedServ.formalActualParam = name;

			// and to the agents' initial server
			foreach (Model_S.AgentVar agVar in model_S.agentVars)
				foreach (Model_S.AgentInstance agInstance in agVar.agInstances)
					if (Model_S.ExtractOnlyName(agInstance.iniServer) == oldBare)
						agInstance.iniServer = name + agInstance.iniServer.Substring(oldBare.Length);

		}

		/// <summary>
		/// Clears panel1 and draws a red circle and a dark green triangle with a Graphics object
		/// created from the panel, then redisplays the whole model.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			// create a graphics object 

			graphicsObj = panel1.CreateGraphics();

			// set background color
			graphicsObj.Clear(Color.LightGray);

			// A 10 by 10 rectangle makes the ellipse a circle 10 px across, near the top-left
			// corner.
			graphicsObj.DrawEllipse(new Pen(Color.Red), new Rectangle(10, 10, 10, 10));

			// Alpha 0 makes this brush fully transparent, so filling the panel with it leaves the
			// cleared background and the circle visible.
			SolidBrush backgroundBrush =
				new SolidBrush(Color.FromArgb(0, Color.Black));

			// draw the graphic
			graphicsObj.FillRectangle(backgroundBrush, panel1.DisplayRectangle);

			// define an array of points
			Point[] curvePoints = new Point[4];
			// The last point repeats the first, so the polygon is the triangle (0,0), (0,10),
			// (10,10).
			curvePoints[0] = new Point(0, 0);
			curvePoints[1] = new Point(0, 10);
			curvePoints[2] = new Point(10, 10);
			curvePoints[3] = new Point(0, 0);

			// define a solidbrush object
			Brush solidColor = new SolidBrush(Color.DarkGreen);

			graphicsObj.FillPolygon(solidColor, curvePoints);

			// display model

			allDisplay();

		}

		/// <summary>
		/// The server-type detail views are redrawn on every selection change, including when the
		/// selection is cleared.
		/// </summary>
		private void servTypListView_SelectedIndexChanged_1(object sender, System.EventArgs e)
		{
			servDisplay();
		}

		/// <summary>
		/// The agent-type detail views are redrawn on every selection change.
		/// </summary>
		private void agTypListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			agDisplay();
		}

		/// <summary>
		/// Adds an agent variable in the same way newServVarButton_Click adds a server variable,
		/// appending it to model_S.agentVars and agVarListView.
		/// </summary>
		private void newAgVarButton_Click(object sender, System.EventArgs e)
		{
			int count = 0;
			NewElemOfType newElemDialog = new NewElemOfType(NewElemOfType.NewElemKind.varAgent, "", "", model_S);
			if (newElemDialog.ShowDialog() != DialogResult.OK) return;

			// Agent types are redisplayed as soon as the dialog returns OK, before the name is
			// validated.
			agentTypDisplay();

			if (!Model_S.Name_rep_Ok(model_S.newElemName))
			{
				MessageBox.Show("Invalid name of agent variable !",
								model_S.newElemName,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				return;
			}

			// check name repetition

			for (int x = 0; x < model_S.agentVars.Count; x++)
				if (model_S.agentVars[x].name == model_S.newElemName)
				{
					MessageBox.Show("Repeated name of agent variable !",
									model_S.newElemName,
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
					return;
				}

			Model_S.ExtractNameCount(ref model_S.newElemName, ref count);

			// count 0 makes a single agent variable and a higher count an array;
			// agVarListView_MouseDown branches on this.
			Model_S.AgentVar agVar = new Model_S.AgentVar(model_S.newElemName, model_S.newElemType, count);

			model_S.agentVars.Add(agVar);
			model_S.changed = true;

			ListViewItem lvi;
			if (count == 0) lvi = new ListViewItem(model_S.newElemName);
			else lvi = new ListViewItem(model_S.newElemName + "["+count.ToString()+"]");
			lvi.SubItems.Add(model_S.newElemType);
			// The third column is the placeholder double-clicked in agVarListView_MouseDown.
			lvi.SubItems.Add("... ->");

			agVarListView.Items.Add(lvi);

			agVarListView.Select();

			count = agVarListView.Items.Count;
			agVarListView.SelectedIndices.Clear();
			agVarListView.SelectedIndices.Add(count - 1);   

		}

		/// <summary>
		/// Removes the selected server variable, then removes the used-server entries that name it,
		/// from server instances in server view or from agent instances in agent view.
		/// </summary>
		private void deleteServVarButton_Click(object sender, System.EventArgs e)
		{
			if (servVarListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select server variable !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// The bare name is saved before removal because used servers hold it as their actual
			// parameter.
			string varName = model_S.serverVars[servVarListView.SelectedIndices[0]].name;

			// The model entry is removed before the view row, because once the selected row is
			// removed SelectedIndices no longer points at this entry.
			model_S.serverVars.RemoveAt(servVarListView.SelectedIndices[0]);

			servVarListView.Items.RemoveAt(servVarListView.SelectedIndices[0]);
			model_S.changed = true;

			// check if this server is used by other servers or agents and if so then remove it

			bool repeat = true;

			// RemoveAt inside the forward loops skips the next element, so full passes repeat
			// until one removes nothing.
			while (repeat)
			{
				repeat = false;

				// only check this for server side views
				if (!agentView)
				{

					// The removed variable's own instances are gone with it, so only the remaining
					// variables are scanned.
					for (int s = 0; s < model_S.serverVars.Count; s++)
					{
						Model_S.ServerVar serVar = model_S.serverVars[s];

						for (int i = 0; i < serVar.servInstances.Count; i++)
						{
							Model_S.ServerInstance servInstance = serVar.servInstances[i];

							for (int u = 0; u < servInstance.usedServers.Count; u++)
								if (((Model_S.UsedServer)(servInstance.usedServers[u])).formalActualParam == varName)
								{
									repeat = true;
									servInstance.usedServers.RemoveAt(u);
								}

						}
					}

				}
				else
				{ // agent view

					// In agent view, the used servers of every agent instance are scanned instead.
					for (int a = 0; a < model_S.agentVars.Count; a++)
					{
						Model_S.AgentVar agVar = model_S.agentVars[a];

						for (int i = 0; i < agVar.agInstances.Count; i++)
						{
							Model_S.AgentInstance agInstance = agVar.agInstances[i];

							for (int x = 0; x < agInstance.usedServers.Count; x++)
								if (agInstance.usedServers[x].formalActualParam == varName)
								{
									repeat = true;
									agInstance.usedServers.RemoveAt(x);
								}

						}
					}


				}

			}

		}

		/// <summary>
		/// Renames the selected agent variable, possibly changing its array count, and in server
		/// view renames the used-agent actuals of server instances that held the old bare name.
		/// </summary>
		private void changeAgVarButton_Click(object sender, System.EventArgs e)
		{
			if (agVarListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select agent variable !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			Model_S.AgentVar agVar = model_S.agentVars[agVarListView.SelectedIndices[0]];

			string nameC;

			if (agVar.count == 0) nameC = agVar.name;
			else nameC = agVar.name + "[" + agVar.count.ToString() + "]";

			string name = nameC;

			int count = 0;

			// read new agent variable name

			if (InputBox("Change agent variable name", "name:", ref name) != DialogResult.OK) return;

			if (!Model_S.Name_rep_Ok(name))
			{
				MessageBox.Show("Invalid agent variable name !",
					name,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// An unchanged text leaves everything as it was.
			if (name == nameC) return;

			// check repeated name

			for (int x = 0; x < model_S.agentVars.Count; x++)
				if (x != agVarListView.SelectedIndices[0])
					if (model_S.agentVars[x].name == name)
					{
						MessageBox.Show("Repeated agent variable name !",
							name,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
						return;
					}

			// From here name is the bare name and count the array size.
			Model_S.ExtractNameCount(ref name, ref count);

			if (count == 0) agVarListView.Items[agVarListView.SelectedIndices[0]].Text = name;
			else agVarListView.Items[agVarListView.SelectedIndices[0]].Text = name + "[" + count.ToString() + "]";

			string oldBare = agVar.name; // actual parameters hold the bare name, the index is their count
			// For example, renaming "g[2]" to "h" stores name "h" and count 0, and server-view
			// used-agent actuals "g" become "h".
			agVar.name = name;
			agVar.count = count;
			model_S.changed = true;

			// for arrays check instance index
			if (agVar.count > 0)
				if (agVar.agInstances.Count > 0)
					if (agVar.agInstances[0].agInd == 0)
						agVar.agInstances[0].agInd = 1;

			// propagate change to formal parameter of used agents of servers
			if (!agentView)
				for (int s = 0; s < model_S.serverVars.Count; s++)
				{
					// In agent view, no references are renamed.
					Model_S.ServerVar serVar2 = model_S.serverVars[s];

					for (int i = 0; i < serVar2.servInstances.Count; i++)
					{
						Model_S.ServerInstance servInstance = serVar2.servInstances[i];

						for (int u = 0; u < servInstance.usedAgents.Count; u++)
							if (((Model_S.UsedAgent)(servInstance.usedAgents[u])).formalActualParam == oldBare)
								((Model_S.UsedAgent)(servInstance.usedAgents[u])).formalActualParam = name;

					}
				}
		}

		/// <summary>
		/// Removes the selected agent variable and, in server view only, the used-agent actuals of
		/// server instances that name it.
		/// </summary>
		private void deleteAgVarButton_Click(object sender, System.EventArgs e)
		{
			if (agVarListView.SelectedItems.Count != 1)
			{
				MessageBox.Show("Select agent variable !", "",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}

			// The bare name is saved before removal because used-agent actuals hold it.
			string varName = model_S.agentVars[agVarListView.SelectedIndices[0]].name;

			model_S.agentVars.RemoveAt(agVarListView.SelectedIndices[0]);

			agVarListView.Items.RemoveAt(agVarListView.SelectedIndices[0]);
			model_S.changed = true;

			// check if this agent is used by servers and if so then remove it

			if (!agentView)
			{

				// RemoveAt inside the forward loop skips the next element, so full passes repeat
				// until one removes nothing.
				bool repeat = true;

				while (repeat)
				{
					repeat = false;

					for (int s = 0; s < model_S.serverVars.Count; s++)
					{
						Model_S.ServerVar serVar = model_S.serverVars[s];

						for (int i = 0; i < serVar.servInstances.Count; i++)
						{
							Model_S.ServerInstance servInstance = serVar.servInstances[i];

							for (int u = 0; u < servInstance.usedAgents.Count; u++)
								if (((Model_S.UsedAgent)(servInstance.usedAgents[u])).formalActualParam == varName)
								{
									repeat = true;
									servInstance.usedAgents.RemoveAt(u);
								}

						}
					}
				}

			}		
		}

		private void saveButton_Click(object sender, System.EventArgs e)
		{
			// The menu opens at a point 20 px right of and below the button's top-left corner,
			// converted to screen coordinates.
			writeContextMenuStrip.Show(saveButton.PointToScreen(new Point(20, 20)).X,
				saveButton.PointToScreen(new Point(20, 20)).Y);
		}
	}
}
