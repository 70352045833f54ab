/*
 * Provides a window that checks a model's server variables for deadlock, or its agent variables
 * for deadlock, termination or possible termination, and writes a result next to each row of a
 * checkable list. PrepareControls fills one row per server instance or agent instance according to
 * agentView, and the third column holds the result text. Every check goes to the shared Kripke
 * verifier. A non-null Configuration it returns is walked back through prevConfs to iniConf,
 * always taking the lowest-level predecessor, and the resulting trail goes to a Trail or
 * Counterex_Witness view. The last result and the names it was computed for are cached so the
 * trail buttons can reuse a run; changing the condition, the together mode or the all-conf setting
 * clears that cache and the result column.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Collections.Generic;
using System.Linq;
using Shapp;
using static DedAn.Kripke;

namespace DedAn
{
	public class OwnVerif : System.Windows.Forms.Form
	{
		private SysEdit sysEdit;
		private Model_S model_S;
		/// <summary>
		/// Shared checker. Besides returning a Configuration, its calls leave exampleTerm and
		/// noTermLoop set, and the handlers read these right after each call, so the order
		/// call-then-read must be kept.
		/// </summary>
		private Kripke verifier;
		/// <summary>
		/// True shows agent rows and enables the condition combo. False shows server rows, where
		/// only servDeadlock is run; switchButton flips it.
		/// </summary>
		private bool agentView; 

		/// <summary>
		/// statStates and statLevels copy verifier.maxStates and maxLevel each time a check, a
		/// trail or STATS starts. Being longs, both read 0 until then.
		/// </summary>
		private long statStates;
		private long statLevels;
		/// <summary>
		/// Running mean, in seconds, of the check durations measured during the latest button
		/// press; it is reset to 0.0 at the start of each press.
		/// </summary>
		private double statVerif;
		/// <summary>
		/// Public and only read here, for the two statistics texts.
		/// </summary>
		public double statCreate;
		
		/// <summary>
		/// Result of the latest check. Null means either no check is cached or the check found
		/// nothing; the name lists below tell the two apart.
		/// </summary>
		private Configuration lastTrail = null;
		/// <summary>
		/// Copy of verifier.exampleTerm taken together with lastTrail, so a reused result can
		/// restore it on the verifier.
		/// </summary>
		private Configuration lastExample = null;
		/// <summary>
		/// Names the cached server result was computed for. The trail buttons compare them with the
		/// current selection element by element and in order.
		/// </summary>
		private List<String> lastServList = null;
		/// <summary>
		/// Same as lastServList, for agent checks.
		/// </summary>
		private List<String> lastAgList = null;
	
		/// <summary>
		/// This and several other controls below (fairness boxes, path and Promela boxes,
		/// configButton, label5) are hidden in InitializeComponent; the constructor still sets
		/// promelaFileTextBox and fairCheckBox.
		/// </summary>
		private System.Windows.Forms.NumericUpDown fFairParamUpDown;
		private System.Windows.Forms.Button configButton;
		private System.Windows.Forms.CheckBox fFairCheckBox;
		private System.Windows.Forms.CheckBox fairCheckBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox togetherCheckBox;
		private System.Windows.Forms.TextBox promelaFileTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox gccPathTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button noneButton;
        private System.Windows.Forms.Button allButton;
		private System.Windows.Forms.ColumnHeader resultColumnHeader;
		private System.Windows.Forms.ColumnHeader typeColumnHeader;
		private System.Windows.Forms.ColumnHeader varColumnHeader;
		private System.Windows.Forms.Button runButton;
		/// <summary>
		/// Checkable, single-select list with the columns name, type and result. SubItems[2] is the
		/// result cell: it is added on the first result and removed to clear it, so code tests
		/// SubItems.Count against 3 before writing.
		/// </summary>
		private System.Windows.Forms.ListView typListView;
		private System.Windows.Forms.CheckBox tempFileCheckBox;
		private System.Windows.Forms.TextBox filePathTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox spinPathTextBox;
		private System.Windows.Forms.Label label1;
        /// <summary>
        /// Its items' text is compared literally in every handler: "Deadlock", "Termination",
        /// anything else counting as possible termination.
        /// </summary>
        private System.Windows.Forms.ComboBox conditionComboBox;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label modelLabel;
        private System.Windows.Forms.Button trailButton;
        private System.Windows.Forms.Button simButton;
        private System.Windows.Forms.Button trailSimButton;
        private System.Windows.Forms.Button switchButton;
        private System.Windows.Forms.Button fsmButton;
        private System.Windows.Forms.Button statsButton;
        private System.Windows.Forms.Button clipButton;
        private System.Windows.Forms.Button reverseTrailButton;
        private CheckBox allCheckBox;
        private Button showConfButton;
	
		//=====================================================

		public OwnVerif(SysEdit sysEdit, Model_S model_S, Kripke verifier, bool agentView)
		{
			// Must run first so that every control exists before the fields and PrepareControls
			// use them.
			InitializeComponent();

			this.sysEdit = sysEdit;
            this.model_S = model_S;
			this.verifier = verifier;
            this.agentView = agentView;

            // Needs model_S and agentView already assigned, since it builds the rows from them.
            PrepareControls();

			// The double-click check is wired here rather than in the designer region, so it is
			// attached exactly once per form.
			typListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.typListView_MouseDown);
			
			// Only a non-empty Promela model name replaces the box text; null or "" leaves it as
			// designed.
			if(model_S.promelaModel_S != null && model_S.promelaModel_S != "")
				promelaFileTextBox.Text = model_S.promelaModel_S;
			fairCheckBox.Checked = true;
			
			// Levels are shown as maxLevel + 1, so a maxLevel of 9 appears as "levels 10".
			modelLabel.Text = "Model: configurations " + verifier.maxStates.ToString() + ", levels " + (verifier.maxLevel+1).ToString();
		}
		//===================================================== 
		private void typListView_MouseDown(object sender, MouseEventArgs e)
	    {
			// Acts only on the second click of a left double click; any other mouse press does
			// nothing.
			if(e.Button!=MouseButtons.Left || e.Clicks!=2) return;
		    
		    // Items[0] is read just below, so an empty list must stop here.
		    if(typListView.Items.Count == 0) return;
		    
		    // The bound below sums every row height and adds one more row height, standing in for
		    // the header. With 4 rows of 17 px it is 85, and clicks at or below it are ignored.
		    int itemHeight = typListView.Items[0].Bounds.Height;
		    int headerHeight = 0;
		    for(int i=0; i<typListView.Items.Count; i++) 
		    {
		    	headerHeight+=typListView.Items[i].Bounds.Height;  
		    }
		    headerHeight+= itemHeight;

			      
		    // The total column width is the right bound; clicks beyond the last column are
		    // ignored.
		    int itemWidth = 0;
		    for(int i=0; i<typListView.Columns.Count; i++) 
		    {
		    	itemWidth+=typListView.Columns[i].Width;  
		    }
		    
		    if(e.X>=itemWidth || e.Y>=headerHeight) return;
		    
		    int colInd = 0; int rowInd = 0;
		    
		    // The first row is taken to end at two row heights (header plus row). With 17 px rows,
		    // a click at Y = 40 passes 34, moves to row 1 and stops at 51, so row index 1 is
		    // picked.
		    int xx = typListView.Columns[0].Width;
		    int yy = itemHeight + typListView.Items[0].Bounds.Height;
			while(e.X>xx) {colInd++; xx+=typListView.Columns[colInd].Width;}
			while(e.Y>yy) {rowInd++; yy+=typListView.Items[rowInd].Bounds.Height;}
			
			// The server branch runs servDeadlock only; the agent branch below follows the
			// condition combo.
			if(!agentView)
			{
		    if(rowInd>=typListView.Items.Count) return;
		    
			List<String> list = new List<String>();
			
			// In together mode the checked rows are checked as one group, and which row was
			// double-clicked does not matter; otherwise only the clicked row is used.
			if(togetherCheckBox.Checked)
			{
				for(int i=0; i<typListView.Items.Count; i++)
					if(typListView.Items[i].Checked)
						list.Add(typListView.Items[i].Text);
			}				
			else
				list.Add(typListView.Items[rowInd].Text);  

		    Configuration conf = verifier.servDeadlock(list);
		    // Only rows named in the checked list get a result, so other rows keep whatever they
		    // showed before.
		    for(int i=0; i<typListView.Items.Count; i++) if(list.Contains(typListView.Items[i].Text))
		    {
				if(conf==null)
				{
					if(typListView.Items[i].SubItems.Count < 3) 
						typListView.Items[i].SubItems.Add("Ok");
					else 
						typListView.Items[i].SubItems[2].Text = "Ok";				
				}
				else
				{
					if(typListView.Items[i].SubItems.Count < 3) 
						typListView.Items[i].SubItems.Add("Deadlock");
					else 
						typListView.Items[i].SubItems[2].Text = "Deadlock";					
				}		    
		    }
		    
		    // A non-null result is a deadlocked configuration; the path to it is rebuilt and shown
		    // at once.
		    if(conf!=null)
		    { 
				// The trail starts at the found configuration and grows backwards, so its last
				// entry is iniConf.
				List<Configuration> list2 = new List<Configuration>();
				list2.Add(conf);
				while(conf!=verifier.iniConf)
				{
					// A predecessor replaces the current pick only with a strictly lower level, so
					// ties keep the first one found. Levels 5, 3, 3 pick the first 3. The loop
					// ends only on reaching iniConf, so every other configuration on the path
					// needs a predecessor.
					int minLev = -1; Configuration minConf = null;
					foreach(Configuration pred in conf.prevConfs)
					{
					  if(minLev<0 || (minLev>=0 && pred.level < minLev))
					  {	
					  	minLev = pred.level;
					  	minConf = pred;
					  }
					}
					conf = minConf;
					
					list2.Add(conf);		
				}
				// Server view of the trail, labelled "Deadlock".
				Trail.ViewTrail_Server(model_S, verifier, list, true, false, list2, null, "Deadlock", false);
			}
			}
			else
			{
	            if(rowInd>=typListView.Items.Count) return;
	
				List<String> list = new List<String>();
				List<Configuration> list2 = new List<Configuration>();
				
				if(togetherCheckBox.Checked)
				{
					for(int i=0; i<typListView.Items.Count; i++)
						if(typListView.Items[i].Checked)
							list.Add(typListView.Items[i].Text);
				}				
				else
					list.Add(typListView.Items[rowInd].Text);
				
                // Deadlock calls agDeadlock and Termination calls agTermination2; any other
                // selection calls agPossTerm.
                Configuration conf;
                
                if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
					conf = verifier.agDeadlock(list);
				else	if(conditionComboBox.SelectedItem.ToString()=="Termination")
					conf = verifier.agTermination2(list);
				else
                    conf = verifier.agPossTerm(list);
                	
                // Label mapping for a non-null result: Deadlock gives "Deadlock", Termination
                // gives "Not" and possible termination gives "Yes". A null result gives "Ok",
                // "Yes" and "Not" in the same order. Unlike runButton, a null Termination result
                // gives "Yes" here without looking at exampleTerm.
                for(int i=0; i<typListView.Items.Count; i++) if(list.Contains(typListView.Items[i].Text))
				{
					if(conf!=null)
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Deadlock");
							else 
								typListView.Items[i].SubItems[2].Text = "Deadlock";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Yes");
							else 
								typListView.Items[i].SubItems[2].Text = "Yes";
						}	
					}
					else
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Ok");
							else 
								typListView.Items[i].SubItems[2].Text = "Ok";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")	
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Yes");
							else 
								typListView.Items[i].SubItems[2].Text = "Yes";
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
					}
				}
				
				
				if(conf==null)
				{
					// When conf is null under Termination, the trail shown is the one leading to
					// verifier.exampleTerm, if the check left one.
					if(conditionComboBox.SelectedItem.ToString()=="Termination" && verifier.exampleTerm!=null)
					{
						conf = verifier.exampleTerm;
						list2.Add(conf);				
						while(conf!=verifier.iniConf)
						{
							int minLev = -1; Configuration minConf = null;
							foreach(Configuration pred in conf.prevConfs)
							{
							  if(minLev<0 || (minLev>=0 && pred.level < minLev))
							  {	
							  	minLev = pred.level;
							  	minConf = pred;
							  }
							}
							conf = minConf;

							list2.Add(conf);		
						}
						
	                    // resName comes from the checked rows that have a result, and the last
	                    // such row wins: "Deadlock" stays "Deadlock", "Yes" becomes "Termination"
	                    // and any other text becomes "No_term". Checked rows with "Yes" then "Ok"
	                    // give "No_term". Checked rows outside the list also count.
	                    string resName = "";
	                    
	                    for(int i=0; i<typListView.Items.Count; i++) 
	                    if(typListView.Items[i].Checked && typListView.Items[i].SubItems.Count>2)
	                    {
							if(typListView.Items[i].SubItems[2].Text=="Deadlock")
								resName="Deadlock";
							else
							if(typListView.Items[i].SubItems[2].Text=="Yes")
								resName="Termination";
							else
								resName="No_term";
						}
		                // The trail here leads to a terminating example, not to a counterexample.
		                Trail.ViewTrail_Agent(model_S, verifier, list, conditionComboBox.SelectedItem.ToString()=="Deadlock", true, list2, null, resName, false);
					}
				}
				else
				{
					list2.Add(conf);
				
					// Under Termination, the last entry of noTermLoop is handed over separately,
					// and the loop entries are placed right after the found configuration, before
					// the path back to iniConf.
					Configuration conf2 = null;
                    if(conditionComboBox.SelectedItem.ToString()=="Termination")
                    {
						if(verifier.noTermLoop.Count>0) 
						{
							conf2 = verifier.noTermLoop[verifier.noTermLoop.Count-1];
						
							for(int i=0; i<verifier.noTermLoop.Count; i++)
								list2.Add(verifier.noTermLoop[i]);
						}
					}
				
					while(conf!=verifier.iniConf)
					{
						int minLev = -1; Configuration minConf = null;
						foreach(Configuration pred in conf.prevConfs)
						{
						  if(minLev<0 || (minLev>=0 && pred.level < minLev))
						  {	
						  	minLev = pred.level;
						  	minConf = pred;
						  }
						}
						conf = minConf;

						list2.Add(conf);		
					}
					
                    string resName = "";
                    
                    for(int i=0; i<typListView.Items.Count; i++) 
                    if(typListView.Items[i].Checked && typListView.Items[i].SubItems.Count>2)
                    {
						if(typListView.Items[i].SubItems[2].Text=="Deadlock")
							resName="Deadlock";
						else
						if(typListView.Items[i].SubItems[2].Text=="Yes")
							resName="Termination";
						else
							resName="No_term";
					}
	                // The second flag is true only for possible termination, and conf2 stays null
	                // unless a loop was recorded.
	                Trail.ViewTrail_Agent(model_S, verifier, list, conditionComboBox.SelectedItem.ToString()=="Deadlock", conditionComboBox.SelectedItem.ToString()=="Possible termination", list2, conf2, resName, false);
	                
				}
			}	
		}
		//===================================================== 
		private void runButton_Click(object sender, System.EventArgs e)
		{
            // The cache is cleared first; each branch sets it again, so it ends up holding the
            // last check made during this press.
            lastTrail = null;
            lastExample = null;
            lastServList = null;
            lastAgList = null;
			statStates = verifier.maxStates;
			statLevels = verifier.maxLevel;

            // Set before any check so that every call made during this press uses the same
            // setting.
            verifier.allConf = this.allCheckBox.Checked;

			statVerif = 0.0;

			DateTime d1 = DateTime.Now;
			DateTime d2;
			// s counts the checks timed so far during this press, for the running mean.
			int s = 0;

			if(!agentView)
			{
            // Together mode makes one check for all checked rows; each row's old result cell is
            // removed as its name is collected.
            if(togetherCheckBox.Checked)
            {
				List<String> list = new List<String>();
				for(int i=0; i<typListView.Items.Count; i++)
				if(typListView.Items[i].Checked)
				{
					list.Add(typListView.Items[i].Text);
					if(typListView.Items[i].SubItems.Count > 2) 
						typListView.Items[i].SubItems.RemoveAt(2); 
				}
				Configuration conf = verifier.servDeadlock(list);
				lastTrail = conf;
				lastServList = list;
			
				d2 = DateTime.Now;
				// Running mean: new = (old * s + elapsed) / (s + 1). Durations 2 s and 4 s give 2
				// and then (2 * 1 + 4) / 2 = 3. d1 moves to d2, so each sample covers the time
				// since the previous sample.
				statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

				// Every checked row gets the same group result.
				for(int i=0; i<typListView.Items.Count; i++) if(typListView.Items[i].Checked)
				{
					if(conf==null)
					{
						if(typListView.Items[i].SubItems.Count < 3) 
							typListView.Items[i].SubItems.Add("Ok");
						else 
							typListView.Items[i].SubItems[2].Text = "Ok";
					}
					else
					{
						if(typListView.Items[i].SubItems.Count < 3) 
							typListView.Items[i].SubItems.Add("Deadlock");
						else 
							typListView.Items[i].SubItems[2].Text = "Deadlock";
					}		    
				}
			}
			else
			{
				// Separate mode makes one check per checked row, top to bottom, and each check
				// overwrites the cache, so only the last row's result remains reusable.
				for(int i=0; i<typListView.Items.Count; i++) if(typListView.Items[i].Checked)
				{
					if(typListView.Items[i].SubItems.Count > 2) 
						typListView.Items[i].SubItems.RemoveAt(2); 

					List<String> list = new List<String>();
					list.Add(typListView.Items[i].Text);
					Configuration conf = verifier.servDeadlock(list);
					lastTrail = conf;
					lastServList = list;
		
					d2 = DateTime.Now;
					statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;
					
					if(conf==null)
					{
						if(typListView.Items[i].SubItems.Count < 3) 
							typListView.Items[i].SubItems.Add("Ok");
						else 
							typListView.Items[i].SubItems[2].Text = "Ok";									
					}
					else
					{
						if(typListView.Items[i].SubItems.Count < 3) 
							typListView.Items[i].SubItems.Add("Deadlock");
						else 
							typListView.Items[i].SubItems[2].Text = "Deadlock";					
					}		    
				}
			}
		}
		else
		{
			// The agent branch has the same structure, with the verifier call chosen by the
			// condition combo.
			List<String> list = new List<String>();
			if(togetherCheckBox.Checked)
			{
                Configuration conf;
				for(int i=0; i<typListView.Items.Count; i++)
				if(typListView.Items[i].Checked)
				{
					list.Add(typListView.Items[i].Text);
					if(typListView.Items[i].SubItems.Count > 2) 
						typListView.Items[i].SubItems.RemoveAt(2); 

				}
					
                if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
					conf = verifier.agDeadlock(list);
				else	if(conditionComboBox.SelectedItem.ToString()=="Termination")
					conf = verifier.agTermination2(list);
				else
					conf = verifier.agPossTerm(list);
					
				lastTrail = conf;
				lastAgList = list;
					
                d2 = DateTime.Now;
                statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

                for(int i=0; i<typListView.Items.Count; i++) if(typListView.Items[i].Checked)
				{
					if(conf==null)
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Ok");
							else 
								typListView.Items[i].SubItems[2].Text = "Ok";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")
						{

							// A null Termination result shows "Yes" when the verifier left a
							// terminating example, and "Not_" when it left none.
							if(verifier.exampleTerm!=null)
							{
								if(typListView.Items[i].SubItems.Count < 3) 
									typListView.Items[i].SubItems.Add("Yes");
								else 
									typListView.Items[i].SubItems[2].Text = "Yes";
							}
							else
							{
								if(typListView.Items[i].SubItems.Count < 3) 
									typListView.Items[i].SubItems.Add("Not_");
								else 
									typListView.Items[i].SubItems[2].Text = "Not_";

							}
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
					}
					else
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Deadlock");
							else 
								typListView.Items[i].SubItems[2].Text = "Deadlock";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")	
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Yes");
							else 
								typListView.Items[i].SubItems[2].Text = "Yes";
						}
					}
				}
			}
			else
			{
				for(int i=0; i<typListView.Items.Count; i++) if(typListView.Items[i].Checked)
				{
					if(typListView.Items[i].SubItems.Count > 2) 
						typListView.Items[i].SubItems.RemoveAt(2); 

					// A fresh list is built for each row, so the cached lastAgList holds only that
					// row's name.
					list = new List<String>();
					list.Add(typListView.Items[i].Text);
					Configuration conf;
					if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						conf = verifier.agDeadlock(list);
					else if(conditionComboBox.SelectedItem.ToString()=="Termination")
						conf = verifier.agTermination2(list);
					else
						conf = verifier.agPossTerm(list);
										
					lastTrail = conf;
					// Only this per-row branch stores lastExample; in together mode it keeps the
					// null from the reset at the top.
					lastExample = verifier.exampleTerm;
					lastAgList = list;
					
					d2 = DateTime.Now;
					statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;
				
					if(conf==null)
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Ok");
							else 
								typListView.Items[i].SubItems[2].Text = "Ok";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")
						{
							if(verifier.exampleTerm!=null)
							{
								if(typListView.Items[i].SubItems.Count < 3) 
									typListView.Items[i].SubItems.Add("Yes");
								else 
									typListView.Items[i].SubItems[2].Text = "Yes";
							}
							else
							{
								if(typListView.Items[i].SubItems.Count < 3) 
									typListView.Items[i].SubItems.Add("Not_");
								else 
									typListView.Items[i].SubItems[2].Text = "Not_";

							}
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
					}
					else
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Deadlock");
							else 
								typListView.Items[i].SubItems[2].Text = "Deadlock";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")	
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Yes");
							else 
								typListView.Items[i].SubItems[2].Text = "Yes";
						}
					}
				}
			}
        }
		}
		//=====================================================		
		private void allButton_Click(object sender, System.EventArgs e)
		{
			// Checks every row so that RUN and together mode take all of them.
			foreach(ListViewItem item in typListView.Items)
				item.Checked=true;
		}
		//=====================================================
		private void noneButton_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in typListView.Items)
				item.Checked=false;
		}
		//=====================================================
        private void conditionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cached results depend on the condition, so the cache and every result cell are
            // dropped.
            lastTrail = null;
            lastExample = null;
            lastServList = null;
            lastAgList = null;
            for (int i = 0; i < typListView.Items.Count; i++)
                if (typListView.Items[i].SubItems.Count > 2)
                    typListView.Items[i].SubItems.RemoveAt(2); 
        }
		//=====================================================
        private void togetherCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Group and single results differ, so switching together mode drops the cache and
            // every result cell.
            lastTrail = null;
            lastExample = null;
            lastServList = null;
            lastAgList = null;
            for (int i = 0; i < typListView.Items.Count; i++)
                if (typListView.Items[i].SubItems.Count > 2)
                    typListView.Items[i].SubItems.RemoveAt(2); 
        }
		//=====================================================
		private void trailButton_Click(object sender, System.EventArgs e)
		{
			// Unlike RUN, this handler does not clear the cache; it reuses a result when the
			// selection matches the saved one.
			statStates = verifier.maxStates;
			statLevels = verifier.maxLevel;

			statVerif = 0.0;

			DateTime d1 = DateTime.Now;
			DateTime d2;
			int s = 0;

			if(!agentView)
			{
			List<String> list = new List<String>();
			
			// Together mode needs at least one checked row; with none it returns without a
			// message.
			if(togetherCheckBox.Checked)
			{
				for(int i=0; i<typListView.Items.Count; i++)
					if(typListView.Items[i].Checked)
						list.Add(typListView.Items[i].Text);
							
				if(list.Count==0) return;
			}				
			else
			{
				// With no selected row, a single checked row is selected automatically; zero or
				// several checked rows bring a warning and stop.
				if(typListView.SelectedIndices.Count==0)
				{
					int ckd = 0; int chosen = -1;
					for(int i=0; i<typListView.Items.Count; i++)
						if(typListView.Items[i].Checked)
						{	
							ckd++; chosen = i;
						}				
						
					if(ckd==1)
						typListView.Items[chosen].Selected=true;
					else
					{
						System.Windows.Forms.MessageBox.Show("Select a server !", "",
						        System.Windows.Forms.MessageBoxButtons.OK,
						        System.Windows.Forms.MessageBoxIcon.Warning,
						        System.Windows.Forms.MessageBoxDefaultButton.Button1);
						return;						
					}
				}

				// MultiSelect is off, so the first selected index is the only one.
				list.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
			}
			// Reuse needs a saved result and an identical name list in the same order. Saved
			// ["a","b"] against current ["b","a"] is recomputed. A cached null result, meaning no
			// deadlock, is always recomputed.
			bool fromSaved = (lastTrail!=null);
			
			if(lastServList==null)
				fromSaved = false;
			else
				if(list.Count != lastServList.Count)
					fromSaved = false;
			
			if(fromSaved)
			for(int i=0; i<list.Count; i++)
				if(list[i]!=lastServList[i])
					fromSaved = false;
			
			// The current list becomes the reference for the next click, whether or not the saved
			// result was used; a result computed here is saved with it.
			lastServList = list;
				
			Configuration conf;
			if(fromSaved)
				conf = lastTrail;
			else			
				conf = lastTrail = verifier.servDeadlock(list);
				
		    d2 = DateTime.Now;
				// Only one sample is taken, so statVerif is this single duration; reusing the
				// saved result records nearly zero.
				statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

		    for(int i=0; i<typListView.Items.Count; i++) if(list.Contains(typListView.Items[i].Text))
		    {
				if(conf==null)
				{
					if(typListView.Items[i].SubItems.Count < 3) 
						typListView.Items[i].SubItems.Add("Ok");
					else 
						typListView.Items[i].SubItems[2].Text = "Ok";				
				}
				else
				{
					if(typListView.Items[i].SubItems.Count < 3) 
						typListView.Items[i].SubItems.Add("Deadlock");
					else 
						typListView.Items[i].SubItems[2].Text = "Deadlock";					
				}		    
		    }
		    
		    // Same backward walk as in the double-click handler; a null result shows "Ok" and
		    // opens nothing.
		    if(conf!=null)
		    { 
				List<Configuration> list2 = new List<Configuration>();
				list2.Add(conf);
				while(conf!=verifier.iniConf)
				{
					int minLev = -1; Configuration minConf = null;
					foreach(Configuration pred in conf.prevConfs)
					{
					  if(minLev<0 || (minLev>=0 && pred.level < minLev))
					  {	
					  	minLev = pred.level;
					  	minConf = pred;
					  }
					}
					conf = minConf;
					
					list2.Add(conf);		
				}
				Trail.ViewTrail_Server(model_S, verifier, list, true, false, list2, null, "Deadlock", false);
			}
			}
			else
			{
				List<String> list = new List<String>();
				if(togetherCheckBox.Checked)
				{
					for(int i=0; i<typListView.Items.Count; i++)
						if(typListView.Items[i].Checked)
							list.Add(typListView.Items[i].Text);
							
					if(list.Count==0) return;
				}				
				else
				{
					if(typListView.SelectedIndices.Count==0)
					{
						int ckd = 0; int chosen = -1;
						for(int i=0; i<typListView.Items.Count; i++)
							if(typListView.Items[i].Checked)
							{	
								ckd++; chosen = i;
							}				
						
						if(ckd==1)
							typListView.Items[chosen].Selected=true;
						else
						{
							System.Windows.Forms.MessageBox.Show("Select an agent !", "",
							        System.Windows.Forms.MessageBoxButtons.OK,
							        System.Windows.Forms.MessageBoxIcon.Warning,
							        System.Windows.Forms.MessageBoxDefaultButton.Button1);
							return;						
						}
					}
					list.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
				}
				
				// Reuse starts allowed and is then ruled out. Deadlock and Termination need a
				// saved result; possible termination instead needs lastExample to be null. All
				// three need a matching name list.
				bool fromSaved = true;
				
                if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
                {
					if(lastTrail==null)
						fromSaved = false;
				}
				else if(conditionComboBox.SelectedItem.ToString()=="Termination")
                {
					if(lastTrail==null)
						fromSaved = false;
				}
				else
				{
					if(lastExample!=null)
						fromSaved = false;
				}
				
				if(lastAgList==null)
					fromSaved = false;
				else
					if(list.Count != lastAgList.Count)
						fromSaved = false;
			
				if(fromSaved)
				for(int i=0; i<list.Count; i++)
					if(list[i]!=lastAgList[i])
						fromSaved = false;
			
				// The current list becomes the reference even when the saved result is not used.
				lastAgList = list;

                Configuration conf;
				if(fromSaved)
				{
					conf = lastTrail;
					// Restores the verifier's exampleTerm, because the label and trail code below
					// read it from the verifier rather than from the cache.
					verifier.exampleTerm = lastExample;
				}
                else if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
					conf = verifier.agDeadlock(list);
				else if(conditionComboBox.SelectedItem.ToString()=="Termination")
					conf = verifier.agTermination2(list);
				else
					conf = verifier.agPossTerm(list);
				// A fresh result and the example it left are stored together.
				if(!fromSaved)
				{
					lastTrail = conf;
					lastExample = verifier.exampleTerm;
				}

		        d2 = DateTime.Now;
				statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

                for (int i = 0; i < typListView.Items.Count; i++) if (list.Contains(typListView.Items[i].Text))
				{
					if (conf == null)
					{
						if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Ok");
							else
								typListView.Items[i].SubItems[2].Text = "Ok";
						}
						else if (conditionComboBox.SelectedItem.ToString() == "Termination")	
						{
							if (verifier.exampleTerm != null)
							{
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Yes");
								else
									typListView.Items[i].SubItems[2].Text = "Yes";
							}
							else
							{
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Not_");
								else
									typListView.Items[i].SubItems[2].Text = "Not_";
							}
						}
						else
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
					}
					else
					{
						if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Deadlock");
							else 
								typListView.Items[i].SubItems[2].Text = "Deadlock";
						}
						else if (conditionComboBox.SelectedItem.ToString() == "Termination")	
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
						else
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Yes");
							else 
								typListView.Items[i].SubItems[2].Text = "Yes";
						}
					}
				}
				
				// A null result opens a trail only under Termination with an example present;
				// Deadlock "Ok" and possible termination "Not" open nothing.
				if (conf == null)
				{
					if (conditionComboBox.SelectedItem.ToString() == "Termination" && verifier.exampleTerm != null)
					{
						List<Configuration> list2 = new List<Configuration>();
						conf = verifier.exampleTerm;
						list2.Add(conf);				
						while(conf!=verifier.iniConf)
						{
							int minLev = -1; Configuration minConf = null;
							foreach(Configuration pred in conf.prevConfs)
							{
							  if(minLev<0 || (minLev>=0 && pred.level < minLev))
							  {	
							  	minLev = pred.level;
							  	minConf = pred;
							  }
							}
							conf = minConf;

							list2.Add(conf);		
						}
						
	                    string resName = "";
	                    
	                    for(int i=0; i<typListView.Items.Count; i++) 
	                    if(typListView.Items[i].Checked && typListView.Items[i].SubItems.Count>2)
	                    {
							if(typListView.Items[i].SubItems[2].Text=="Deadlock")
								resName="Deadlock";
							else
							if(typListView.Items[i].SubItems[2].Text=="Yes")
								resName="Termination";
							else
								resName="No_term";
						}

		                // Flags: Deadlock false and Termination true, with no loop configuration.
		                Trail.ViewTrail_Agent(model_S, verifier, list, conditionComboBox.SelectedItem.ToString()=="Deadlock", 
		                conditionComboBox.SelectedItem.ToString()=="Termination", list2, null, resName, false);
					}					
				}
				else
				{
					// The trail is built as the found configuration, then any noTermLoop entries
					// under Termination, then the path back to iniConf.
					List<Configuration> list2 = new List<Configuration>();
					Configuration conf2 = null;
					list2.Add(conf);
					
                    if(conditionComboBox.SelectedItem.ToString()=="Termination")
                    {
						if(verifier.noTermLoop.Count>0) 
						{
							conf2 = verifier.noTermLoop[verifier.noTermLoop.Count-1];
							for(int i=0; i<verifier.noTermLoop.Count; i++)
								list2.Add(verifier.noTermLoop[i]);
						}
					}
					
					while(conf!=verifier.iniConf)
					{
						int minLev = -1; Configuration minConf = null;
						foreach(Configuration pred in conf.prevConfs)
						{
						  if(minLev<0 || (minLev>=0 && pred.level < minLev))
						  {	
						  	minLev = pred.level;
						  	minConf = pred;
						  }
						}
						conf = minConf;

						list2.Add(conf);		
					}
					
                    string resName = "";
                    
                    for(int i=0; i<typListView.Items.Count; i++) 
                    if(typListView.Items[i].Checked && typListView.Items[i].SubItems.Count>2)
                    {
						if(typListView.Items[i].SubItems[2].Text=="Deadlock")
							resName="Deadlock";
						else
						if(typListView.Items[i].SubItems[2].Text=="Yes")
							resName="Termination";
						else
							resName="No_term";
					}
                	
	                // The second flag here is true only for possible termination.
	                Trail.ViewTrail_Agent(model_S, verifier, list, conditionComboBox.SelectedItem.ToString()=="Deadlock", 
	                conditionComboBox.SelectedItem.ToString()=="Possible termination", list2, conf2, resName, false);
				}
			}	
		
		}
		//=====================================================		
		private void reverseTrailButton_Click(object sender, System.EventArgs e)
		{
			// Finds or reuses a result exactly like trailButton, then shows it from the other
			// side: server checks open an agent trail, and agent checks open a server trail.
			statStates = verifier.maxStates;
			statLevels = verifier.maxLevel;

			statVerif = 0.0;

			DateTime d1 = DateTime.Now;
			DateTime d2;
			int s = 0;

			if(!agentView)
			{
			List<String> list = new List<String>();
			
			if(togetherCheckBox.Checked)
			{
				for(int i=0; i<typListView.Items.Count; i++)
					if(typListView.Items[i].Checked)
						list.Add(typListView.Items[i].Text);
							
				if(list.Count==0) return;
			}				
			else
			{
				if(typListView.SelectedIndices.Count==0)
				{
					int ckd = 0; int chosen = -1;
					for(int i=0; i<typListView.Items.Count; i++)
						if(typListView.Items[i].Checked)
						{	
							ckd++; chosen = i;
						}				
						
					if(ckd==1)
						typListView.Items[chosen].Selected=true;
					else
					{
						System.Windows.Forms.MessageBox.Show("Select a server !", "",
						        System.Windows.Forms.MessageBoxButtons.OK,
						        System.Windows.Forms.MessageBoxIcon.Warning,
						        System.Windows.Forms.MessageBoxDefaultButton.Button1);
						return;						
					}
				}

				list.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
			}
			// Same reuse test as in trailButton, on the server cache.
			bool fromSaved = (lastTrail!=null);
			
			if(lastServList==null)
				fromSaved = false;
			else
				if(list.Count != lastServList.Count)
					fromSaved = false;
			
			if(fromSaved)
			for(int i=0; i<list.Count; i++)
				if(list[i]!=lastServList[i])
					fromSaved = false;
			
			// Stored before the check so the next press compares against this selection.
			lastServList = list;
				
			Configuration conf;
			if(fromSaved)
				conf = lastTrail;
			else			
				conf = lastTrail = verifier.servDeadlock(list);

		    d2 = DateTime.Now;
				statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

		    for(int i=0; i<typListView.Items.Count; i++) if(list.Contains(typListView.Items[i].Text))
		    {
				if(conf==null)
				{
					if(typListView.Items[i].SubItems.Count < 3) 
						typListView.Items[i].SubItems.Add("Ok");
					else 
						typListView.Items[i].SubItems[2].Text = "Ok";				
				}
				else
				{
					if(typListView.Items[i].SubItems.Count < 3) 
						typListView.Items[i].SubItems.Add("Deadlock");
					else 
						typListView.Items[i].SubItems[2].Text = "Deadlock";					
				}		    
		    }
		    
		    if(conf!=null)
		    { 
				List<Configuration> list2 = new List<Configuration>();
				list2.Add(conf);
				while(conf!=verifier.iniConf)
				{
					int minLev = -1; Configuration minConf = null;
					foreach(Configuration pred in conf.prevConfs)
					{
					  if(minLev<0 || (minLev>=0 && pred.level < minLev))
					  {	
					  	minLev = pred.level;
					  	minConf = pred;
					  }
					}
					conf = minConf;
					
					list2.Add(conf);		
				}
				
				List<String> list1 = new List<String>();
                // list2[0] is the deadlocked configuration, since it was added first. The agents
                // whose messages there go to a selected server make up the opposed view; messages
                // without a server are skipped.
                for(int i=0; i<list2[0].messages.Length; i++)
                {
					if(list2[0].messages[i].serv != null && Model_S.In(list2[0].messages[i].serv.name, list))
						list1.Add(list2[0].messages[i].ag.name);
				}
						
				// Agent view of the server deadlock; if no message reaches a selected server,
				// list1 is empty.
				Trail.ViewTrail_Agent(model_S, verifier, list1, true, false, list2, null, "Deadlock", false);
			}
			}
			else
			{
				List<String> list = new List<String>();
				if(togetherCheckBox.Checked)
				{
					for(int i=0; i<typListView.Items.Count; i++)
						if(typListView.Items[i].Checked)
							list.Add(typListView.Items[i].Text);
							
					if(list.Count==0) return;
				}				
				else
				{
					if(typListView.SelectedIndices.Count==0)
					{
						int ckd = 0; int chosen = -1;
						for(int i=0; i<typListView.Items.Count; i++)
							if(typListView.Items[i].Checked)
							{	
								ckd++; chosen = i;
							}				
						
						if(ckd==1)
							typListView.Items[chosen].Selected=true;
						else
						{
							System.Windows.Forms.MessageBox.Show("Select an agent !", "",
							        System.Windows.Forms.MessageBoxButtons.OK,
							        System.Windows.Forms.MessageBoxIcon.Warning,
							        System.Windows.Forms.MessageBoxDefaultButton.Button1);
							return;						
						}
					}
					list.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
				}
				
				// Same reuse rules as in trailButton's agent branch.
				bool fromSaved = true;
				
                if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
                {
					if(lastTrail==null)
						fromSaved = false;
				}
				else if(conditionComboBox.SelectedItem.ToString()=="Termination")
                {
					if(lastTrail==null)
						fromSaved = false;
				}
				else
				{
					if(lastExample!=null)
						fromSaved = false;
				}
				
				if(lastAgList==null)
					fromSaved = false;
				else
					if(list.Count != lastAgList.Count)
						fromSaved = false;
			
				if(fromSaved)
				for(int i=0; i<list.Count; i++)
					if(list[i]!=lastAgList[i])
						fromSaved = false;
			
				lastAgList = list;

                Configuration conf;
				if(fromSaved)
				{
					conf = lastTrail;
					// Needed because the Termination branch below reads verifier.exampleTerm.
					verifier.exampleTerm = lastExample;
				}
                else if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
					conf = verifier.agDeadlock(list);
				else if(conditionComboBox.SelectedItem.ToString()=="Termination")
					conf = verifier.agTermination2(list);
				else
					conf = verifier.agPossTerm(list);
				if(!fromSaved)
				{
					lastTrail = conf;
					lastExample = verifier.exampleTerm;
				}

		        d2 = DateTime.Now;
				statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

                for (int i = 0; i < typListView.Items.Count; i++) if (list.Contains(typListView.Items[i].Text))
				{
					if (conf == null)
					{
						if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Ok");
							else
								typListView.Items[i].SubItems[2].Text = "Ok";
						}
						else if (conditionComboBox.SelectedItem.ToString() == "Termination")	
						{
							if (verifier.exampleTerm != null)
							{
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Yes");
								else
									typListView.Items[i].SubItems[2].Text = "Yes";
							}
							else
							{
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Not_");
								else
									typListView.Items[i].SubItems[2].Text = "Not_";
							}
						}
						else
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
					}
					else
					{
						if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Deadlock");
							else 
								typListView.Items[i].SubItems[2].Text = "Deadlock";
						}
						else if (conditionComboBox.SelectedItem.ToString() == "Termination")	
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
						else
						{
							if (typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Yes");
							else 
								typListView.Items[i].SubItems[2].Text = "Yes";
						}
					}
				}
				
				if (conf == null)
				{
					// As in trailButton, a null result is shown only under Termination with an
					// example.
					if (conditionComboBox.SelectedItem.ToString() == "Termination" && verifier.exampleTerm != null)
					{
						List<Configuration> list2 = new List<Configuration>();
						conf = verifier.exampleTerm;
						list2.Add(conf);				
						while(conf!=verifier.iniConf)
						{
							int minLev = -1; Configuration minConf = null;
							foreach(Configuration pred in conf.prevConfs)
							{
							  if(minLev<0 || (minLev>=0 && pred.level < minLev))
							  {	
							  	minLev = pred.level;
							  	minConf = pred;
							  }
							}
							conf = minConf;

							list2.Add(conf);		
						}
						
	                    string resName = "";
	                    
	                    for(int i=0; i<typListView.Items.Count; i++) 
	                    if(typListView.Items[i].Checked && typListView.Items[i].SubItems.Count>2)
	                    {
							if(typListView.Items[i].SubItems[2].Text=="Deadlock")
								resName="Deadlock";
							else
							if(typListView.Items[i].SubItems[2].Text=="Yes")
								resName="Termination";
							else
								resName="No_term";
						}
						
						// Collects the servers that the selected agents' messages go to in the
						// first trail entry. A server named by several messages is added once per
						// message.
						List<String> list1 = new List<String>();
		                for(int i=0; i<list2[0].messages.Length; i++)
		                {
							if(Model_S.In(list2[0].messages[i].ag.name, list) && list2[0].messages[i].serv!=null)
								list1.Add(list2[0].messages[i].serv.name);
						}
						// With no such server, every server instance is listed, named as in
						// PrepareControls: index 0 gives the bare name, and index 2 of "buf" gives
						// "buf[2]".
						if(list1.Count==0)
						{
							for(int i=0; i<model_S.serverVars.Count; i++)
							{
								Model_S.ServerVar servervar = model_S.serverVars[i];
								for(int j=0; j<servervar.servInstances.Count; j++)
								{
									if(servervar.servInstances[j].servInd == 0)
										list1.Add(servervar.name);
									else
										list1.Add(servervar.name + "[" + servervar.servInstances[j].servInd.ToString() + "]");
								}
							}
						}

		                // Flags: Deadlock false and Termination true, with no loop configuration.
		                Trail.ViewTrail_Server(model_S, verifier, list1, conditionComboBox.SelectedItem.ToString()=="Deadlock", 
		                conditionComboBox.SelectedItem.ToString()=="Termination", list2, null, resName, false);
					}					
				}
				else
				{
					// Same trail layout as trailButton: found configuration, loop entries, then
					// the path back to iniConf.
					List<Configuration> list2 = new List<Configuration>();
					Configuration conf2 = null;
					list2.Add(conf);
					
                    if(conditionComboBox.SelectedItem.ToString()=="Termination")
                    {
						if(verifier.noTermLoop.Count>0) 
						{
							conf2 = verifier.noTermLoop[verifier.noTermLoop.Count-1];
							for(int i=0; i<verifier.noTermLoop.Count; i++)
								list2.Add(verifier.noTermLoop[i]);
						}
					}
					
					while(conf!=verifier.iniConf)
					{
						int minLev = -1; Configuration minConf = null;
						foreach(Configuration pred in conf.prevConfs)
						{
						  if(minLev<0 || (minLev>=0 && pred.level < minLev))
						  {	
						  	minLev = pred.level;
						  	minConf = pred;
						  }
						}
						conf = minConf;

						list2.Add(conf);		
					}
					
                    string resName = "";
                    
                    for(int i=0; i<typListView.Items.Count; i++) 
                    if(typListView.Items[i].Checked && typListView.Items[i].SubItems.Count>2)
                    {
						if(typListView.Items[i].SubItems[2].Text=="Deadlock")
							resName="Deadlock";
						else
						if(typListView.Items[i].SubItems[2].Text=="Yes")
							resName="Termination";
						else
							resName="No_term";
					}
                	
					// The first entry is the found configuration, so the servers are taken from
					// the state the check stopped in.
					List<String> list1 = new List<String>();
	                for(int i=0; i<list2[0].messages.Length; i++)
	                {
						if(Model_S.In(list2[0].messages[i].ag.name, list) && list2[0].messages[i].serv!=null)
							list1.Add(list2[0].messages[i].serv.name);
					}
						
					// Same fallback to all server instances when no selected agent has a message
					// to a server.
					if(list1.Count==0)
					{
						for(int i=0; i<model_S.serverVars.Count; i++)
						{
							Model_S.ServerVar servervar = model_S.serverVars[i];
							for(int j=0; j<servervar.servInstances.Count; j++)
							{
								if(servervar.servInstances[j].servInd == 0)
									list1.Add(servervar.name);
								else
									list1.Add(servervar.name + "[" + servervar.servInstances[j].servInd.ToString() + "]");
							}
						}
					}

	                // Passes conf2 so the server view can mark the loop's last configuration.
	                Trail.ViewTrail_Server(model_S, verifier, list1, conditionComboBox.SelectedItem.ToString()=="Deadlock", 
	                conditionComboBox.SelectedItem.ToString()=="Possible termination", list2, conf2, resName, false);
				}
			}	
		
		}
		//=====================================================		
		private void simulateButton_Click(object sender, System.EventArgs e)
		{
			// ShowDialog blocks this window until the simulator closes.
			Simulator simform = new Simulator(verifier);
			simform.ShowDialog();
		}
		//=====================================================		
		private void fsmButton_Click(object sender, System.EventArgs e)
		{
			// The state space is drawn before the dialog opens, so it is already drawn when the
			// form first appears.
			FSM fsmform = new FSM(verifier);
			fsmform.DrawSpace();				
			fsmform.ShowDialog();
		}
		//=====================================================
		private void trailSimButton_Click(object sender, System.EventArgs e)
		{
			// No cache is used here; each press runs the check again.
			statStates = verifier.maxStates;
			statLevels = verifier.maxLevel;

			statVerif = 0.0;

			DateTime d1 = DateTime.Now;
			DateTime d2;
			int s = 0;

			// Stays null unless a trail is built; a clean result opens nothing.
			Counterex_Witness form = null;
			
			if(!agentView)
			{
				List<String> list = new List<String>();
			
				if(togetherCheckBox.Checked)
				{
					for(int i=0; i<typListView.Items.Count; i++)
						if(typListView.Items[i].Checked)
							list.Add(typListView.Items[i].Text);
							
					if(list.Count==0) return;
				}				
				else
				{
					if(typListView.SelectedIndices.Count==0)
					{
						int ckd = 0; int chosen = -1;
						for(int i=0; i<typListView.Items.Count; i++)
							if(typListView.Items[i].Checked)
							{	
								ckd++; chosen = i;
							}				
						
						if(ckd==1)
							typListView.Items[chosen].Selected=true;
						else
						{
							System.Windows.Forms.MessageBox.Show("Select a server !", "",
							        System.Windows.Forms.MessageBoxButtons.OK,
							        System.Windows.Forms.MessageBoxIcon.Warning,
							        System.Windows.Forms.MessageBoxDefaultButton.Button1);
							return;						
						}
					}

					list.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
				}
		
				Configuration conf = verifier.servDeadlock(list);

				d2 = DateTime.Now;
				statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

				// Rows named in the list get the same labels as in RUN's server branch.
				for(int i=0; i<typListView.Items.Count; i++) if(list.Contains(typListView.Items[i].Text))
					if(conf==null)
					{
						if(typListView.Items[i].SubItems.Count < 3) 
							typListView.Items[i].SubItems.Add("Ok");
						else 
							typListView.Items[i].SubItems[2].Text = "Ok";
					}
					else
					{
						if(typListView.Items[i].SubItems.Count < 3) 
							typListView.Items[i].SubItems.Add("Deadlock");
						else 
							typListView.Items[i].SubItems[2].Text = "Deadlock";
					}		    
			        
			    if(conf!=null)
			    {
					// Same lowest-level backward walk, ending at iniConf.
					List<Configuration> confTrail = new List<Configuration>();
					confTrail.Add(conf);
					while(conf!=verifier.iniConf)
					{
						int minLev = -1; Configuration minConf = null;
						foreach(Configuration pred in conf.prevConfs)
						{
						  if(minLev<0 || (minLev>=0 && pred.level < minLev))
						  {	
						  	minLev = pred.level;
						  	minConf = pred;
						  }
						}
						conf = minConf;
					
						confTrail.Add(conf);		
					}
					// The last argument is a base path made of the model's folder and its file
					// name without extension. For example, dir/model.ext becomes dir/model. The
					// boolean is false only under Deadlock.
					form = new Counterex_Witness(model_S, verifier, list, null, confTrail, null,
					                             conditionComboBox.SelectedItem.ToString()!="Deadlock",
					                             Path.Combine(Path.GetDirectoryName(model_S.modelFile), Path.GetFileNameWithoutExtension(model_S.modelFile)));
				}
			}
			else
			{
				List<String> list = new List<String>();
			
				if(togetherCheckBox.Checked)
				{
					for(int i=0; i<typListView.Items.Count; i++)
						if(typListView.Items[i].Checked)
							list.Add(typListView.Items[i].Text);
							
					if(list.Count==0) return;
				}				
				else
				{
					if(typListView.SelectedIndices.Count==0)
					{
						int ckd = 0; int chosen = -1;
						for(int i=0; i<typListView.Items.Count; i++)
							if(typListView.Items[i].Checked)
							{	
								ckd++; chosen = i;
							}				
						
						if(ckd==1)
							typListView.Items[chosen].Selected=true;
						else
						{
							System.Windows.Forms.MessageBox.Show("Select an agent !", "",
							        System.Windows.Forms.MessageBoxButtons.OK,
							        System.Windows.Forms.MessageBoxIcon.Warning,
							        System.Windows.Forms.MessageBoxDefaultButton.Button1);
							return;						
						}
					}

					list.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
				}
                // The verifier call is chosen by the condition combo, as elsewhere.
                Configuration conf;

                if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
					conf = verifier.agDeadlock(list);
				else if(conditionComboBox.SelectedItem.ToString()=="Termination")
					conf = verifier.agTermination2(list);
				else
					conf = verifier.agPossTerm(list);

				d2 = DateTime.Now;
				statVerif = (Convert.ToDouble(statVerif)*s + (d2.Subtract(d1)).TotalSeconds)/(s+1); s++; d1 = d2;

				for(int i=0; i<typListView.Items.Count; i++) if(list.Contains(typListView.Items[i].Text))
					if(conf==null)
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Ok");
							else 
								typListView.Items[i].SubItems[2].Text = "Ok";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")	
						{
							// The conditional keeps the "Yes" / "Not_" rule of RUN for a null
							// Termination result.
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add(verifier.exampleTerm!=null ? "Yes" : "Not_");
							else 
								typListView.Items[i].SubItems[2].Text = verifier.exampleTerm!=null ? "Yes" : "Not_";
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
					}
					else
					{
						if(conditionComboBox.SelectedItem.ToString()=="Deadlock")
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Deadlock");
							else 
								typListView.Items[i].SubItems[2].Text = "Deadlock";
						}
						else if(conditionComboBox.SelectedItem.ToString()=="Termination")	
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Not");
							else 
								typListView.Items[i].SubItems[2].Text = "Not";
						}
						else
						{
							if(typListView.Items[i].SubItems.Count < 3) 
								typListView.Items[i].SubItems.Add("Yes");
							else 
								typListView.Items[i].SubItems[2].Text = "Yes";
						}
					}
				
				if(conf==null)
				{
					if(conditionComboBox.SelectedItem.ToString()=="Termination" && verifier.exampleTerm!=null)
					{
						List<Configuration> confTrail = new List<Configuration>();
						conf = verifier.exampleTerm;
						confTrail.Add(conf);
						while(conf!=verifier.iniConf)
						{
							int minLev = -1; Configuration minConf = null;
							foreach(Configuration pred in conf.prevConfs)
							{
							  if(minLev<0 || (minLev>=0 && pred.level < minLev))
							  {	
							  	minLev = pred.level;
							  	minConf = pred;
							  }
							}
							conf = minConf;

							confTrail.Add(conf);		
						}
						// Agent names go in the fourth argument with the server list null, the
						// reverse of the server branch.
						form = new Counterex_Witness(model_S, verifier, null, list, confTrail, null,
						                             conditionComboBox.SelectedItem.ToString()!="Deadlock",
					                             Path.Combine(Path.GetDirectoryName(model_S.modelFile), Path.GetFileNameWithoutExtension(model_S.modelFile)));
					}
				}
				else
				{
				  List<Configuration> confTrail = new List<Configuration>();
				  // Set only under Termination when the verifier recorded a loop; it marks the
				  // loop's last configuration.
				  Configuration confLoop = null;
				  confTrail.Add(conf);
				  if(conditionComboBox.SelectedItem.ToString()=="Termination")
				  {
				  	if(verifier.noTermLoop.Count>0) 
				  	{
				  		confLoop = verifier.noTermLoop[verifier.noTermLoop.Count-1];
				  		for(int i=0; i<verifier.noTermLoop.Count; i++)
				  			confTrail.Add(verifier.noTermLoop[i]);
				  	}
				  }
				  while(conf!=verifier.iniConf)
				  {
					  int minLev = -1; Configuration minConf = null;
					  foreach(Configuration pred in conf.prevConfs)
					  {
					    if(minLev<0 || (minLev>=0 && pred.level < minLev))
					    {	
					    	minLev = pred.level;
					    	minConf = pred;
					    }
					  }
					  conf = minConf;

					  confTrail.Add(conf);		
				  }
				  // The flag is true for any condition except Deadlock, and the base path is the
				  // model's folder plus its file name without extension.
				  form = new Counterex_Witness(model_S, verifier, null, list, confTrail, confLoop,
					                           conditionComboBox.SelectedItem.ToString()!="Deadlock",
						                       Path.Combine(Path.GetDirectoryName(model_S.modelFile), Path.GetFileNameWithoutExtension(model_S.modelFile)));
				}
			}
			// Opens the witness only when one of the branches built a trail.
			if(form!=null) form.ShowDialog();	
		}
		//=====================================================
		private void PrepareControls()
		{
			// Clearing the rows also drops every result cell; the cache fields are left untouched.
			typListView.Items.Clear();
		
		if(!agentView)
		{
			typListView.Columns[0].Text = "SERVER VAR";
            // Server checks use Deadlock only, so the combo is locked and its text reset to the
            // first item.
            conditionComboBox.Enabled = false;
            conditionComboBox.Text = conditionComboBox.Items[0].ToString();
			
			// One row per server instance: instance index 0 uses the bare name, and any other
			// index is added in brackets, such as "q[1]".
			for(int i=0; i<model_S.serverVars.Count; i++)
			{
				Model_S.ServerVar servervar = model_S.serverVars[i];
				for(int j=0; j<servervar.servInstances.Count; j++)
				{
					if(servervar.servInstances[j].servInd == 0)
					    typListView.Items.Add(servervar.name);
					else
					    typListView.Items.Add(servervar.name + "[" + servervar.servInstances[j].servInd.ToString() + "]");
					// The second column shows the declared server type.
					typListView.Items[typListView.Items.Count-1].SubItems.Add(servervar.serverType);
				}
			}
			
			switchButton.Text = "SWITCH TO AGENT VERIFICATION";
		}
		else
		{
			typListView.Columns[0].Text = "AGENT VAR";
            // The combo is re-enabled and keeps whatever condition was last shown.
            conditionComboBox.Enabled = true;
			
			// Agent rows follow the same naming rule, using agInd.
			for(int i=0; i<model_S.agentVars.Count; i++)
			{
				Model_S.AgentVar agentvar = model_S.agentVars[i];
				for(int j=0; j<agentvar.agInstances.Count; j++)
				{
					if(agentvar.agInstances[j].agInd == 0)
					    typListView.Items.Add(agentvar.name);
					else
					    typListView.Items.Add(agentvar.name + "[" + agentvar.agInstances[j].agInd.ToString() + "]");
					typListView.Items[typListView.Items.Count-1].SubItems.Add(agentvar.agentType);
				}
			}
			
			switchButton.Text = "SWITCH TO SERVER VERIFICATION";
		}
		}
		//=====================================================
		private void switchButton_Click(object sender, EventArgs e)
		{
            // Flips the view and rebuilds the rows; lastTrail and the name lists are not reset
            // here.
            agentView = !agentView;
            PrepareControls();
        }
		//=====================================================
		private void statsButton_Click(object sender, EventArgs e)
		{
			statStates = verifier.maxStates;
			statLevels = verifier.maxLevel;
			
			// Sums the action counts of every stored configuration to give the total number of
			// actions.
			long maxAct = 0;
			foreach(Configuration conf in verifier.configurations)
				maxAct+=conf.actions.Count;
				
			// The max space and depth figures come from the verifier's limits, and "Act space" is
			// the number of configurations actually stored.
			string text = "Model creation time = " + statCreate.ToString()
				+ "\nMax space = " + statStates.ToString()
				+ "\nAct space = " + verifier.configurations.Count.ToString()
				+ "\nMax actions = " + maxAct.ToString()
				+ "\nMax depth = " + statLevels.ToString()
				+ "\nAvg verification time = " + statVerif.ToString()
				+ "\n";
					
			MessageBox.Show(text, "",
			        MessageBoxButtons.OK,
			        MessageBoxIcon.Information,
			        MessageBoxDefaultButton.Button1);
		}		
		//=====================================================
		private void clipButton_Click(object sender, EventArgs e)
		{
			// Uses the stored stat fields without refreshing them, so it copies the values left by
			// the last check, trail or STATS press.
			string text = "Model creation time = " + statCreate.ToString()
				+ "\nMax search space = " + statStates.ToString()
				+ "\nMax depth = " + statLevels.ToString()
				+ "\nAvg verification time = " + statVerif.ToString()
				+ "\n";
					
			Clipboard.SetText(text);
		}
		//=====================================================
		private void showConfButton_Click(object sender, EventArgs e)
		{
			// Does nothing unless the verifier holds allConfigurations, which the all-conf setting
			// passed to it during RUN governs.
			if(verifier.allConfigurations!=null)
			{
				// Exactly one of these is filled: list1 with servers in server view, or list2 with
				// agents in agent view.
				List<String> list1 = null;
				List<String> list2 = null;


				if(!agentView)
				{
					list1 = new List<String>();
					if(togetherCheckBox.Checked)
					{
						for(int i=0; i<typListView.Items.Count; i++)
							if(typListView.Items[i].Checked)
								list1.Add(typListView.Items[i].Text);							
						if(list1.Count==0) return;
					}				
					else
					{
						if(typListView.SelectedIndices.Count==0)
						{
							int ckd = 0; int chosen = -1;
							for(int i=0; i<typListView.Items.Count; i++)
								if(typListView.Items[i].Checked)
								{	
									ckd++; chosen = i;
								}				
						
							if(ckd==1)
								typListView.Items[chosen].Selected=true;
							else
							{
								System.Windows.Forms.MessageBox.Show("Select a server !", "",
								        System.Windows.Forms.MessageBoxButtons.OK,
								        System.Windows.Forms.MessageBoxIcon.Warning,
								        System.Windows.Forms.MessageBoxDefaultButton.Button1);
								return;						
							}
						}

						list1.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
					}
				}
				else
				{
					list2 = new List<String>();
					if(togetherCheckBox.Checked)
					{
						for(int i=0; i<typListView.Items.Count; i++)
							if(typListView.Items[i].Checked)
								list2.Add(typListView.Items[i].Text);							
						if(list2.Count==0) return;
					}				
					else
					{
						if(typListView.SelectedIndices.Count==0)
						{
							int ckd = 0; int chosen = -1;
							for(int i=0; i<typListView.Items.Count; i++)
								if(typListView.Items[i].Checked)
								{	
									ckd++; chosen = i;
								}				
						
							if(ckd==1)
								typListView.Items[chosen].Selected=true;
							else
							{
								System.Windows.Forms.MessageBox.Show("Select an agent !", "",
								        System.Windows.Forms.MessageBoxButtons.OK,
								        System.Windows.Forms.MessageBoxIcon.Warning,
								        System.Windows.Forms.MessageBoxDefaultButton.Button1);
								return;						
							}
						}

						list2.Add(typListView.Items[typListView.SelectedIndices[0]].Text);
					}
				}
						
				Counterex_Witness form;
			// Shows every stored configuration rather than a trail, with no loop configuration.
			form = new Counterex_Witness(model_S, verifier, list1, list2, verifier.allConfigurations, null,
				                             conditionComboBox.SelectedItem.ToString()!="Deadlock",
					                             Path.Combine(Path.GetDirectoryName(model_S.modelFile), Path.GetFileNameWithoutExtension(model_S.modelFile)));
			if(form!=null) form.ShowDialog();	
 			}
		}
		//=====================================================
        private void allCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The all-conf setting changes what the verifier produces, so the cache and every
            // result cell are dropped.
            lastTrail = null;
            lastExample = null;
            lastServList = null;
            lastAgList = null;
            for (int i = 0; i < typListView.Items.Count; i++)
                if (typListView.Items[i].SubItems.Count > 2)
                    typListView.Items[i].SubItems.RemoveAt(2); 
        }
        //=====================================================
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout. The condition item texts set here are matched literally by every
		/// handler, so renaming one changes which verifier call runs and which labels appear.
		/// </summary>
		private void InitializeComponent()
		{
            this.fFairParamUpDown = new System.Windows.Forms.NumericUpDown();
            this.configButton = new System.Windows.Forms.Button();
            this.fFairCheckBox = new System.Windows.Forms.CheckBox();
            this.fairCheckBox = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.togetherCheckBox = new System.Windows.Forms.CheckBox();
            this.promelaFileTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.gccPathTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.noneButton = new System.Windows.Forms.Button();
            this.allButton = new System.Windows.Forms.Button();
            this.resultColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.typeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.varColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.runButton = new System.Windows.Forms.Button();
            this.typListView = new System.Windows.Forms.ListView();
            this.tempFileCheckBox = new System.Windows.Forms.CheckBox();
            this.filePathTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.spinPathTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.conditionComboBox = new System.Windows.Forms.ComboBox();
            this.modelLabel = new System.Windows.Forms.Label();
            this.trailButton = new System.Windows.Forms.Button();
            this.simButton = new System.Windows.Forms.Button();
            this.trailSimButton = new System.Windows.Forms.Button();
            this.switchButton = new System.Windows.Forms.Button();
            this.fsmButton = new System.Windows.Forms.Button();
            this.statsButton = new System.Windows.Forms.Button();
            this.clipButton = new System.Windows.Forms.Button();
            this.reverseTrailButton = new System.Windows.Forms.Button();
            this.allCheckBox = new System.Windows.Forms.CheckBox();
            this.showConfButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // fFairParamUpDown
            // 
            this.fFairParamUpDown.Location = new System.Drawing.Point(379, 367);
            this.fFairParamUpDown.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.fFairParamUpDown.Name = "fFairParamUpDown";
            this.fFairParamUpDown.Size = new System.Drawing.Size(38, 20);
            this.fFairParamUpDown.TabIndex = 47;
            this.fFairParamUpDown.Visible = false;
            // 
            // configButton
            // 
            this.configButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.configButton.Location = new System.Drawing.Point(442, 264);
            this.configButton.Name = "configButton";
            this.configButton.Size = new System.Drawing.Size(82, 26);
            this.configButton.TabIndex = 46;
            this.configButton.Text = "SAVE PATHS";
            this.configButton.UseVisualStyleBackColor = true;
            this.configButton.Visible = false;
            // 
            // fFairCheckBox
            // 
            this.fFairCheckBox.AutoSize = true;
            this.fFairCheckBox.Location = new System.Drawing.Point(142, 368);
            this.fFairCheckBox.Name = "fFairCheckBox";
            this.fFairCheckBox.Size = new System.Drawing.Size(231, 17);
            this.fFairCheckBox.TabIndex = 45;
            this.fFairCheckBox.Text = "forced fairness in femporary file with param.:";
            this.fFairCheckBox.UseVisualStyleBackColor = true;
            this.fFairCheckBox.Visible = false;
            // 
            // fairCheckBox
            // 
            this.fairCheckBox.AutoSize = true;
            this.fairCheckBox.Location = new System.Drawing.Point(430, 368);
            this.fairCheckBox.Name = "fairCheckBox";
            this.fairCheckBox.Size = new System.Drawing.Size(94, 17);
            this.fairCheckBox.TabIndex = 44;
            this.fairCheckBox.Text = "strong fairness";
            this.fairCheckBox.UseVisualStyleBackColor = true;
            this.fairCheckBox.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(127, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 13);
            this.label5.TabIndex = 42;
            this.label5.Text = "condition";
            this.label5.Visible = false;
            // 
            // togetherCheckBox
            // 
            this.togetherCheckBox.AutoSize = true;
            this.togetherCheckBox.Location = new System.Drawing.Point(456, 12);
            this.togetherCheckBox.Name = "togetherCheckBox";
            this.togetherCheckBox.Size = new System.Drawing.Size(65, 17);
            this.togetherCheckBox.TabIndex = 41;
            this.togetherCheckBox.Text = "together";
            this.togetherCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.togetherCheckBox.UseVisualStyleBackColor = true;
            this.togetherCheckBox.CheckedChanged += new System.EventHandler(this.togetherCheckBox_CheckedChanged);
            // 
            // promelaFileTextBox
            // 
            this.promelaFileTextBox.Location = new System.Drawing.Point(98, 342);
            this.promelaFileTextBox.Name = "promelaFileTextBox";
            this.promelaFileTextBox.Size = new System.Drawing.Size(337, 20);
            this.promelaFileTextBox.TabIndex = 40;
            this.promelaFileTextBox.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 345);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 39;
            this.label4.Text = "Promela model";
            this.label4.Visible = false;
            // 
            // gccPathTextBox
            // 
            this.gccPathTextBox.Location = new System.Drawing.Point(98, 290);
            this.gccPathTextBox.Name = "gccPathTextBox";
            this.gccPathTextBox.Size = new System.Drawing.Size(337, 20);
            this.gccPathTextBox.TabIndex = 38;
            this.gccPathTextBox.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 293);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 13);
            this.label3.TabIndex = 37;
            this.label3.Text = "path to GCC";
            this.label3.Visible = false;
            // 
            // noneButton
            // 
            this.noneButton.Location = new System.Drawing.Point(70, 8);
            this.noneButton.Name = "noneButton";
            this.noneButton.Size = new System.Drawing.Size(51, 23);
            this.noneButton.TabIndex = 36;
            this.noneButton.Text = "NONE";
            this.noneButton.UseVisualStyleBackColor = true;
            this.noneButton.Click += new System.EventHandler(this.noneButton_Click);
            // 
            // allButton
            // 
            this.allButton.Location = new System.Drawing.Point(12, 8);
            this.allButton.Name = "allButton";
            this.allButton.Size = new System.Drawing.Size(51, 23);
            this.allButton.TabIndex = 35;
            this.allButton.Text = "ALL";
            this.allButton.UseVisualStyleBackColor = true;
            this.allButton.Click += new System.EventHandler(this.allButton_Click);
            // 
            // resultColumnHeader
            // 
            this.resultColumnHeader.Text = "RESULT";
            // 
            // typeColumnHeader
            // 
            this.typeColumnHeader.Text = "TYPE";
            this.typeColumnHeader.Width = 105;
            // 
            // varColumnHeader
            // 
            this.varColumnHeader.Text = "SERVER VAR";
            this.varColumnHeader.Width = 105;
            // 
            // runButton
            // 
            this.runButton.Location = new System.Drawing.Point(401, 8);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(49, 23);
            this.runButton.TabIndex = 34;
            this.runButton.Text = "RUN";
            this.runButton.UseVisualStyleBackColor = true;
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            // 
            // typListView
            // 
            this.typListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.typListView.CheckBoxes = true;
            this.typListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.varColumnHeader,
            this.typeColumnHeader,
            this.resultColumnHeader});
            this.typListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.typListView.FullRowSelect = true;
            this.typListView.HideSelection = false;
            this.typListView.Location = new System.Drawing.Point(12, 41);
            this.typListView.MultiSelect = false;
            this.typListView.Name = "typListView";
            this.typListView.Size = new System.Drawing.Size(509, 183);
            this.typListView.TabIndex = 33;
            this.typListView.UseCompatibleStateImageBehavior = false;
            this.typListView.View = System.Windows.Forms.View.Details;
            // 
            // tempFileCheckBox
            // 
            this.tempFileCheckBox.AutoSize = true;
            this.tempFileCheckBox.Location = new System.Drawing.Point(15, 368);
            this.tempFileCheckBox.Name = "tempFileCheckBox";
            this.tempFileCheckBox.Size = new System.Drawing.Size(121, 17);
            this.tempFileCheckBox.TabIndex = 32;
            this.tempFileCheckBox.Text = "create temporary file";
            this.tempFileCheckBox.UseVisualStyleBackColor = true;
            this.tempFileCheckBox.Visible = false;
            // 
            // filePathTextBox
            // 
            this.filePathTextBox.Location = new System.Drawing.Point(98, 316);
            this.filePathTextBox.Name = "filePathTextBox";
            this.filePathTextBox.Size = new System.Drawing.Size(337, 20);
            this.filePathTextBox.TabIndex = 31;
            this.filePathTextBox.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 319);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 30;
            this.label2.Text = "path to file";
            this.label2.Visible = false;
            // 
            // spinPathTextBox
            // 
            this.spinPathTextBox.Location = new System.Drawing.Point(98, 264);
            this.spinPathTextBox.Name = "spinPathTextBox";
            this.spinPathTextBox.Size = new System.Drawing.Size(337, 20);
            this.spinPathTextBox.TabIndex = 29;
            this.spinPathTextBox.Visible = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 268);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "path to Spin";
            this.label1.Visible = false;
            // 
            // conditionComboBox
            // 
            this.conditionComboBox.FormattingEnabled = true;
            this.conditionComboBox.Items.AddRange(new object[] {
            "Deadlock",
            "Termination",
            "Possible termination"});
            this.conditionComboBox.Location = new System.Drawing.Point(183, 9);
            this.conditionComboBox.Name = "conditionComboBox";
            this.conditionComboBox.Size = new System.Drawing.Size(146, 21);
            this.conditionComboBox.TabIndex = 141;
            this.conditionComboBox.Text = "Deadlock";
            this.conditionComboBox.SelectedIndexChanged += new System.EventHandler(this.conditionComboBox_SelectedIndexChanged);
            // 
            // modelLabel
            // 
            this.modelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.modelLabel.AutoSize = true;
            this.modelLabel.Location = new System.Drawing.Point(12, 268);
            this.modelLabel.Name = "modelLabel";
            this.modelLabel.Size = new System.Drawing.Size(35, 13);
            this.modelLabel.TabIndex = 142;
            this.modelLabel.Text = "model";
            // 
            // trailButton
            // 
            this.trailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.trailButton.Location = new System.Drawing.Point(109, 230);
            this.trailButton.Name = "trailButton";
            this.trailButton.Size = new System.Drawing.Size(110, 23);
            this.trailButton.TabIndex = 143;
            this.trailButton.Text = "MESSAGE TRAIL";
            this.trailButton.UseVisualStyleBackColor = true;
            this.trailButton.Click += new System.EventHandler(this.trailButton_Click);
            // 
            // simButton
            // 
            this.simButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simButton.Location = new System.Drawing.Point(372, 230);
            this.simButton.Name = "simButton";
            this.simButton.Size = new System.Drawing.Size(78, 23);
            this.simButton.TabIndex = 144;
            this.simButton.Text = "SIMULATE";
            this.simButton.UseVisualStyleBackColor = true;
            this.simButton.Click += new System.EventHandler(this.simulateButton_Click);
            // 
            // trailSimButton
            // 
            this.trailSimButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.trailSimButton.Location = new System.Drawing.Point(225, 230);
            this.trailSimButton.Name = "trailSimButton";
            this.trailSimButton.Size = new System.Drawing.Size(141, 23);
            this.trailSimButton.TabIndex = 146;
            this.trailSimButton.Text = "CONFIGURATION TRAIL";
            this.trailSimButton.UseVisualStyleBackColor = true;
            this.trailSimButton.Click += new System.EventHandler(this.trailSimButton_Click);
            // 
            // switchButton
            // 
            this.switchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.switchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.switchButton.ForeColor = System.Drawing.Color.Blue;
            this.switchButton.Location = new System.Drawing.Point(225, 258);
            this.switchButton.Name = "switchButton";
            this.switchButton.Size = new System.Drawing.Size(296, 23);
            this.switchButton.TabIndex = 147;
            this.switchButton.Text = "SWITCH TO AGENT VERIFICATION";
            this.switchButton.UseVisualStyleBackColor = true;
            this.switchButton.Click += new System.EventHandler(this.switchButton_Click);
            // 
            // fsmButton
            // 
            this.fsmButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.fsmButton.Location = new System.Drawing.Point(456, 230);
            this.fsmButton.Name = "fsmButton";
            this.fsmButton.Size = new System.Drawing.Size(65, 23);
            this.fsmButton.TabIndex = 145;
            this.fsmButton.Text = "FSM";
            this.fsmButton.UseVisualStyleBackColor = true;
            this.fsmButton.Click += new System.EventHandler(this.fsmButton_Click);
            // 
            // statsButton
            // 
            this.statsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.statsButton.Location = new System.Drawing.Point(12, 230);
            this.statsButton.Name = "statsButton";
            this.statsButton.Size = new System.Drawing.Size(51, 23);
            this.statsButton.TabIndex = 175;
            this.statsButton.Text = "STATS";
            this.statsButton.UseVisualStyleBackColor = true;
            this.statsButton.Click += new System.EventHandler(this.statsButton_Click);
            // 
            // clipButton
            // 
            this.clipButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.clipButton.Location = new System.Drawing.Point(69, 230);
            this.clipButton.Name = "clipButton";
            this.clipButton.Size = new System.Drawing.Size(34, 23);
            this.clipButton.TabIndex = 176;
            this.clipButton.Text = "-> clipbrd";
            this.clipButton.UseVisualStyleBackColor = true;
            this.clipButton.Click += new System.EventHandler(this.clipButton_Click);
            // 
            // reverseTrailButton
            // 
            this.reverseTrailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.reverseTrailButton.Location = new System.Drawing.Point(98, 258);
            this.reverseTrailButton.Name = "reverseTrailButton";
            this.reverseTrailButton.Size = new System.Drawing.Size(121, 23);
            this.reverseTrailButton.TabIndex = 177;
            this.reverseTrailButton.Text = "TRAIL opposed view";
            this.reverseTrailButton.UseVisualStyleBackColor = true;
            this.reverseTrailButton.Click += new System.EventHandler(this.reverseTrailButton_Click);
            // 
            // allCheckBox
            // 
            this.allCheckBox.AutoSize = true;
            this.allCheckBox.Location = new System.Drawing.Point(335, 12);
            this.allCheckBox.Name = "allCheckBox";
            this.allCheckBox.Size = new System.Drawing.Size(60, 17);
            this.allCheckBox.TabIndex = 178;
            this.allCheckBox.Text = "all conf";
            this.allCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.allCheckBox.UseVisualStyleBackColor = true;
            this.allCheckBox.CheckedChanged += new System.EventHandler(this.allCheckBox_CheckedChanged);
            // 
            // showConfButton
            // 
            this.showConfButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showConfButton.Location = new System.Drawing.Point(12, 258);
            this.showConfButton.Name = "showConfButton";
            this.showConfButton.Size = new System.Drawing.Size(80, 23);
            this.showConfButton.TabIndex = 179;
            this.showConfButton.Text = "SHOW conf";
            this.showConfButton.UseVisualStyleBackColor = true;
            this.showConfButton.Click += new System.EventHandler(this.showConfButton_Click);
            // 
            // OwnVerif
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(536, 287);
            this.Controls.Add(this.showConfButton);
            this.Controls.Add(this.allCheckBox);
            this.Controls.Add(this.reverseTrailButton);
            this.Controls.Add(this.clipButton);
            this.Controls.Add(this.statsButton);
            this.Controls.Add(this.switchButton);
            this.Controls.Add(this.trailSimButton);
            this.Controls.Add(this.simButton);
            this.Controls.Add(this.fsmButton);
            this.Controls.Add(this.trailButton);
            this.Controls.Add(this.modelLabel);
            this.Controls.Add(this.conditionComboBox);
            this.Controls.Add(this.fFairParamUpDown);
            this.Controls.Add(this.configButton);
            this.Controls.Add(this.fFairCheckBox);
            this.Controls.Add(this.fairCheckBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.togetherCheckBox);
            this.Controls.Add(this.promelaFileTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.gccPathTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.noneButton);
            this.Controls.Add(this.allButton);
            this.Controls.Add(this.runButton);
            this.Controls.Add(this.typListView);
            this.Controls.Add(this.tempFileCheckBox);
            this.Controls.Add(this.filePathTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.spinPathTextBox);
            this.Controls.Add(this.label1);
            this.Name = "OwnVerif";
            this.Text = "TempoRG Verification";
            ((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
