/*
 * Lists the server or agent instances of a model, runs Spin verification for the checked ones and
 * shows each counterexample as a trail. The constructor fills typListView with one row per
 * instance and loads tool paths from an INI file next to the executable. runButton_Click can first
 * write a temporary Promela model through PromelaText. It then switches to the model directory and
 * runs spin -a, gcc and pan for each checked row. When pan leaves a trail, Spin replays it into a
 * per-row text file. Double-clicking such a row sends that file to CreateTrail_Server or
 * CreateTrail_Agent, which read it through the static ReadWrite scanner and feed a Trail;
 * agentView selects the mode throughout.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;

namespace DedAn
{
	/// <summary>
	/// This class enables server and agent model Spin verification</summary>
	public class SpinVerif : Form
	{
		/// <summary>
		/// The model whose variables, types and instances are listed and traced. runButton_Click
		/// also stores the generated model's file name in it.
		/// </summary>
		private Model_S					model_S;
		/// <summary>
		/// Generator used only by runButton_Click, to write the temporary model file.
		/// </summary>
		private	PromelaText				promelaText;
		/// <summary>
		/// False for server mode, true for agent mode. It picks which instances are listed, which
		/// model part is generated and which trail parser a double-click uses.
		/// </summary>
		private	bool					agentView;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox spinPathTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox filePathTextBox;
		private System.Windows.Forms.CheckBox tempFileCheckBox;
		/// <summary>
		/// Rows hold four sub-items by index: 0 the instance name, 1 the Promela type name with an
		/// index when the type repeats, 2 the result ("Ok" or "Deadlock") and 3 the replay file
		/// name. Index 3 exists only after a deadlock was found in some run.
		/// </summary>
		private System.Windows.Forms.ListView typListView;
		private System.Windows.Forms.ColumnHeader varColumnHeader;
		private System.Windows.Forms.ColumnHeader resultColumnHeader;
		private System.Windows.Forms.ColumnHeader trailColumnHeader;
		private System.Windows.Forms.Button runButton;
		private System.Windows.Forms.Button allButton;
		private System.Windows.Forms.Button noneButton;
		private System.Windows.Forms.TextBox gccPathTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox promelaFileTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox stepCheckBox;
		private System.Windows.Forms.TextBox depthTextBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox fairCheckBox;
		private System.Windows.Forms.ColumnHeader typeColumnHeader;
		private System.Windows.Forms.CheckBox fFairCheckBox;
		private System.Windows.Forms.Button configButton;
		/// <summary>
		/// Its value is cast to int and passed to serverTypePromela when the temporary server model
		/// is written. The designer sets its Maximum to 5.
		/// </summary>
		private System.Windows.Forms.NumericUpDown fFairParamUpDown;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds the instance list for the chosen view and prefills the fields. The model file
		/// name, the search depth, strong fairness and the three tool paths are set here; the paths
		/// come from the INI file only if it exists.
		/// </summary>
		public SpinVerif(Model_S model_S, PromelaText promelaText, bool agentView)
		{
			InitializeComponent();

			this.model_S = model_S;
			this.promelaText = promelaText;
			this.agentView = agentView;

			// Server view: one row per server instance, in the order of model_S.serverVars and
			// then of each variable's servInstances.
			if(!agentView)
			{
				for(int i=0; i<model_S.serverVars.Count; i++)
				{
					Model_S.ServerVar sv = model_S.serverVars[i];
					for(int j=0; j<sv.servInstances.Count; j++)
					{
						// An instance index of 0 marks a variable with a single instance, shown
						// without brackets.
						if(sv.servInstances[j].servInd == 0)
							typListView.Items.Add(sv.name);
						else
							typListView.Items.Add(sv.name + "[" + sv.servInstances[j].servInd.ToString() + "]");
						// The type column starts as the bare type name; the block below may add an
						// index to it.
						typListView.Items[typListView.Items.Count-1].SubItems.Add(sv.serverType);

						// Numbers repeated types. ExtractNameInd splits each earlier row's type
						// text into st and the index num. A matching bare row is renamed to
						// "T[1]", svNum keeps the index of the last matching row, and the new row
						// gets svNum+1. Example with three instances of T: row 1 is "T". Row 2
						// renames row 1 to "T[1]" and becomes "T[2]". Row 3 finds T[1] and T[2],
						// so svNum=2 and it becomes "T[3]".
						int svNum = 0;
						if(typListView.Items.Count > 1)
						{
							for(int k=0; k<typListView.Items.Count-1; k++)
							{
								string st = typListView.Items[k].SubItems[1].Text;
								int num = 0;
								Model_S.ExtractNameInd(ref st, ref num);
								if(st == sv.serverType)
								{
									if(num == 0)
									{
										num = 1;
										typListView.Items[k].SubItems[1].Text = st + "[" + num.ToString() + "]";
									}
									svNum = num;
								}
							}
						}
						if(svNum > 0)
							typListView.Items[typListView.Items.Count-1].SubItems[1].Text = sv.serverType + "[" + (svNum+1).ToString() + "]";
					}
				}
			}
			else
			{
				// Agent view: same scheme over model_S.agentVars and their agInstances, using the
				// agent type for the second column.
				for(int i=0; i<model_S.agentVars.Count; i++)
				{
					Model_S.AgentVar av = model_S.agentVars[i];
					for(int j=0; j<av.agInstances.Count; j++)
					{
						if(av.agInstances[j].agInd == 0)
							typListView.Items.Add(av.name);
						else
							typListView.Items.Add(av.name + "[" + av.agInstances[j].agInd.ToString() + "]");
						typListView.Items[typListView.Items.Count-1].SubItems.Add(av.agentType);

						// Same numbering as the server loop: a bare earlier row of the same agent
						// type becomes "[1]" and the new row gets the last index plus one.
						int svNum = 0;
						if(typListView.Items.Count > 1)
						{
							for(int k=0; k<typListView.Items.Count-1; k++)
							{
								string st = typListView.Items[k].SubItems[1].Text;
								int num = 0;
								Model_S.ExtractNameInd(ref st, ref num);
								if(st == av.agentType)
								{
									if(num == 0)
									{
										num = 1;
										typListView.Items[k].SubItems[1].Text = st + "[" + num.ToString() + "]";
									}
									svNum = num;
								}
							}
						}
						if(svNum > 0)
							typListView.Items[typListView.Items.Count-1].SubItems[1].Text = av.agentType + "[" + (svNum+1).ToString() + "]";
					}
				}
			}

			// The double-click handler is attached here, not in InitializeComponent.
			typListView.MouseDown += new MouseEventHandler(typListView_MouseDown);

			// Prefills the model name with the server model's stored file name, if one is set.
			if(model_S.promelaModel_S != null && model_S.promelaModel_S != "")
				promelaFileTextBox.Text = model_S.promelaModel_S;
			// Default depth passed to pan as -m; runButton_Click rejects values that do not parse
			// as a positive int.
			depthTextBox.Text = "100000";

			fairCheckBox.Checked = true;

			// Settings file in the executable's directory. Section "verif" keys SpinPath, GCCpath
			// and ModelPath fill the three path fields; configButton_Click writes the same keys.
			if(File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DedAn.INI")))
			{
				Directories dirStruct = new Directories(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DedAn.INI"));
				spinPathTextBox.Text = dirStruct.GetSetting("verif", "SpinPath");
				gccPathTextBox.Text = dirStruct.GetSetting("verif", "GCCpath");
				filePathTextBox.Text = dirStruct.GetSetting("verif", "ModelPath");
			}
		}

		/// <summary>
		/// Opens the counterexample of a double-clicked row. It finds the row by summing row
		/// heights itself rather than asking the ListView. It then checks that the row has a replay
		/// file and hands that file, taken from the model directory, to the trail viewer for the
		/// current mode.
		/// </summary>
		private void typListView_MouseDown(object sender, MouseEventArgs e)
		{
			// Reacts only to a left-button double-click.
			if(e.Button != MouseButtons.Left || e.Clicks != 2)
				return;

			if(typListView.Items.Count == 0)
				return;

			// The header height is taken to be the height of the first row.
			int hHeader = typListView.Items[0].Bounds.Height;

			// Total height is all rows plus the header; clicks at or below it are ignored.
			int height = 0;
			for(int i=0; i<typListView.Items.Count; i++)
			{
				height = height + typListView.Items[i].Bounds.Height;
			}
			height = height + hHeader;

			int width = 0;
			for(int i=0; i<typListView.Columns.Count; i++)
			{
				width = width + typListView.Columns[i].Width;
			}

			// Clicks right of the last column or below the last row are ignored.
			if(e.X >= width || e.Y >= height)
				return;

			int colCount = 0;
			int itemNum = 0;
			int wTest = typListView.Columns[0].Width;
			// hTest starts at the bottom of the first row. Example with 17-pixel rows and a click
			// at Y=40: hTest is 34, so itemNum becomes 1 and hTest 51. The loop stops and row 1 is
			// picked.
			int hTest = hHeader + typListView.Items[0].Bounds.Height;

			// Walks column widths until the click's X falls inside one; colCount ends as that
			// column's index.
			while(e.X > wTest)
			{
				colCount++;
				wTest = wTest + typListView.Columns[colCount].Width;
			}

			// Walks row bottoms the same way to get the row index itemNum.
			while(e.Y > hTest)
			{
				itemNum++;
				hTest = hTest + typListView.Items[itemNum].Bounds.Height;
			}

			if(!agentView)
			{
				// Guards the index before the row is read.
				if(itemNum >= typListView.Items.Count)
					return;

				// The row's text is split by ExtractNameInd into a variable name and instance
				// index, then matched against the server variables.
				string sv = typListView.Items[itemNum].Text;
				int svNum = 0;
				Model_S.ExtractNameInd(ref sv, ref svNum);
				Model_S.ServerVar SV = null;
				for(int k=0; k<model_S.serverVars.Count; k++)
					if(model_S.serverVars[k].name == sv)
						SV = model_S.serverVars[k];

				// A row without sub-item 3 never got a replay file, because runButton_Click adds
				// it only on the deadlock path.
				if(typListView.Items[itemNum].SubItems.Count < 4)
				{
					MessageBox.Show("No deadlock in this server !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					return;
				}
			}
			else
			{
				if(itemNum >= typListView.Items.Count)
					return;

				// Agent view: the same lookup against model_S.agentVars.
				string av = typListView.Items[itemNum].Text;
				int avNum = 0;
				Model_S.ExtractNameInd(ref av, ref avNum);
				Model_S.AgentVar AV = null;
				for(int k=0; k<model_S.agentVars.Count; k++)
					if(model_S.agentVars[k].name == av)
						AV = model_S.agentVars[k];

				if(typListView.Items[itemNum].SubItems.Count < 4)
				{
					MessageBox.Show("No deadlock in this agent !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					return;
				}
			}

			// Sub-item 3 holds a bare file name, resolved against the current model directory
			// field.
			string pathx = typListView.Items[itemNum].SubItems[3].Text;
			if(!File.Exists(Path.Combine(filePathTextBox.Text, pathx)))
			{
				MessageBox.Show("No such file !", pathx, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
			else
			{
				// The first view is shown with pdf false; the viewer may redo it with pdf true.
				if(!agentView)
					ViewTrail_Server(Path.Combine(filePathTextBox.Text, pathx), false);
				else
					ViewTrail_Agent(Path.Combine(filePathTextBox.Text, pathx), false);
			}
		}

		/// <summary>
		/// Runs the verification chain. First it checks inputs and optionally writes tmp.pml. It
		/// then sets the current directory to the model directory and finds gcc. Next it runs spin
		/// -a to produce pan.c and gcc to build pan. Finally, for each checked row, it runs pan
		/// against that row's claim and replays any trail. Every exit after the directory change
		/// restores the original directory, and each tool failure shows a message and stops the
		/// whole run.
		/// </summary>
		private void runButton_Click(object sender, System.EventArgs e)
		{
			// A model name is required unless the temporary file will supply one.
			if(promelaFileTextBox.Text == "" && !tempFileCheckBox.Checked)
			{
				MessageBox.Show("Enter model (.pml) name !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}

			// int.Parse failures and non-positive values both end here with the same message.
			int depth;
			try
			{
				depth = int.Parse(depthTextBox.Text);
				if(depth <= 0)
					throw new Exception("Invalid value");
			}
			catch(Exception)
			{
				MessageBox.Show("Invalid depth value !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}

			// Temporary model: writes tmp.pml into the model directory, overwriting any earlier
			// one, in the order mtype declarations, then one block per type, then the variable
			// section. With an empty directory field the file lands in the current directory
			// before the directory check below stops the run.
			if(tempFileCheckBox.Checked)
			{
				// Setting the text box makes every later step, including the trail names, use
				// tmp.pml.
				promelaFileTextBox.Text = "tmp.pml";
				string pathG = Path.Combine(filePathTextBox.Text, promelaFileTextBox.Text);
				ViewText vt = new ViewText();
				vt.ClearText();
				// The ViewText only collects the generated text; it is read back from codeTextBox
				// below.
				promelaText.mtypePromela(model_S, agentView, vt);
				if(!agentView)
				{
					for(int i=0; i<model_S.serverTypes.Count; i++)
						promelaText.serverTypePromela(model_S, model_S.serverTypes[i].name, fFairCheckBox.Checked, (int)fFairParamUpDown.Value, vt);
					promelaText.varPromela_Server(model_S, vt);
					// The file name is stored as the server model (promelaModel_S) or, in the
					// agent branch, as promelaModel_T.
					model_S.promelaModel_S = (Path.GetFileName(pathG));
				}
				else
				{
					for(int i=0; i<model_S.agentTypes.Count; i++)
						promelaText.agentTypePromela(model_S, model_S.agentTypes[i].name, vt);
					promelaText.varPromela_Agent(model_S, vt);
					model_S.promelaModel_T = (Path.GetFileName(pathG));
				}

				// Copies the generated text line by line, so each line ends with StreamWriter's
				// newline whatever the text box used.
				StreamWriter sw = new StreamWriter(pathG);

				using(StringReader reader1 = new StringReader(vt.codeTextBox.Text))
				{
					string line1 = string.Empty;
					do 
					{
						line1 = reader1.ReadLine();
						if(line1 != null)
							sw.WriteLine(line1);

					} while(line1 != null);
				}
				sw.Close();
			}
			else
			{
				// These characters have meaning to sh, and the model name is placed inside the sh
				// command lines of step mode below. The temporary file skips the check because its
				// name is fixed.
				if(promelaFileTextBox.Text.IndexOfAny(new char[] {'&', '|', '<', '>', '"', ';', '$', '`', '\''}) >= 0)
				{
					MessageBox.Show("Invalid model (.pml) name !", promelaFileTextBox.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					return;
				}
				// A named model must already exist in the model directory.
				if(!File.Exists(Path.Combine(filePathTextBox.Text, promelaFileTextBox.Text)))
				{
					MessageBox.Show("No such model file !", Path.Combine(filePathTextBox.Text, promelaFileTextBox.Text), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					return;
				}
			}

			// Saved so every return path below can put the process's current directory back.
			string pathOrig = Directory.GetCurrentDirectory();

			if(filePathTextBox.Text == "")
			{
				MessageBox.Show("Enter model (.pml) directory !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				Directory.SetCurrentDirectory(pathOrig);
				return;
			}

			// From here on pan.c, pan and the trail files are named without a directory, so
			// they resolve in the model directory. The original directory is put back on the paths
			// that return.
			Directory.SetCurrentDirectory(filePathTextBox.Text);

			// Removes results of an earlier run, so the existence checks after spin and gcc
			// reflect only this run. File.Delete does not fail on a missing file.
			File.Delete("pan.c");
			File.Delete("pan");

			string path = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);

			// PATH entries are searched for a file named gcc.
			string[] pathArray = path.Split(Path.PathSeparator);

			bool gcc = false;
			int pat = -1;

			// The last PATH entry holding gcc is taken as the compiler directory and written into
			// the GCC field. Otherwise the field's directory is appended to this process's PATH,
			// so gcc, started by bare name below, can be found. The change lasts for this process
			// and its children.
			for(int i=0; i<pathArray.Length; i++)
				if(File.Exists(Path.Combine(pathArray[i], "gcc")))
				{
					gcc = true;
					pat = i;
				}

			if(gcc)
				gccPathTextBox.Text = pathArray[pat];
			else
			{
				if(gccPathTextBox.Text == "")
				{
					MessageBox.Show("Enter GCC directory !", "", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					Directory.SetCurrentDirectory(pathOrig);
					return;
				}
				path = path + Path.PathSeparator + gccPathTextBox.Text;
				Environment.SetEnvironmentVariable("PATH", path, EnvironmentVariableTarget.Process);
			}

			// Step 1: spin -a turns the model into pan.c in the current (model) directory.
			Process process = new Process();
			try
			{
				// In step mode each tool runs in a terminal that stays open until Enter is pressed.
				// WaitForExit then holds until the user does so, and the exit code checked is the
				// terminal's.
				if(stepCheckBox.Checked)
				{
					process.StartInfo.FileName = "x-terminal-emulator"; 
					process.StartInfo.Arguments = "-e sh -c \"spin -a " + promelaFileTextBox.Text + "; read x\"";
				}
				else
				{
					// An empty Spin field leaves the bare name "spin".
					process.StartInfo.FileName = Path.Combine(spinPathTextBox.Text, "spin"); 
					process.StartInfo.Arguments = "-a " + promelaFileTextBox.Text;
				}
				process.StartInfo.CreateNoWindow = true;
				process.Start();
				process.WaitForExit();
				// Only positive exit codes count as failure; the thrown message is shown as the
				// caption of the warning below.
				if(process.ExitCode > 0)
					throw new Exception("Spin -model preparation- exit code: " + process.ExitCode.ToString());
			}
			catch(Exception except)
			{
				MessageBox.Show("Spin cannot be called !", except.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				Directory.SetCurrentDirectory(pathOrig);

				return;
			}
		
			// Spin can exit normally without writing pan.c, so the file is checked separately.
			if(!File.Exists("pan.c"))
			{
				MessageBox.Show("Spin model file not generated !", "pan.c", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				Directory.SetCurrentDirectory(pathOrig);
				return;
			}

			// Step 2: gcc builds the verifier executable pan from pan.c, with NFAIR defined as 3
			// at compile time.
			process = new Process();
			try
			{
				if(stepCheckBox.Checked)
				{
					process.StartInfo.FileName = "x-terminal-emulator"; 
					process.StartInfo.Arguments = "-e sh -c \"gcc -o pan -DNFAIR=3 pan.c; read x\"";
				}
				else
				{
					// Started by bare name, which is why PATH was extended above when gcc was not
					// already on it.
					process.StartInfo.FileName = "gcc"; 
					process.StartInfo.Arguments = "-o pan -DNFAIR=3 pan.c";
				}
				process.StartInfo.CreateNoWindow = true;
				process.Start();
				process.WaitForExit();
				if(process.ExitCode > 0)
					throw new Exception("PAN compilation exit code: " + process.ExitCode.ToString());
			}
			catch(Exception except)
			{
				MessageBox.Show("GCC cannot be called !", except.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				Directory.SetCurrentDirectory(pathOrig);

				return;
			}
		
			// The pan file was deleted earlier, so its presence proves this compilation produced
			// it.
			if(!File.Exists("pan"))
			{
				MessageBox.Show("Spin model file not compiled !", "pan.c", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				Directory.SetCurrentDirectory(pathOrig);
				return;
			}

			// Step 3: one pan run per checked row. Earlier results are cleared first, so a failed
			// run leaves the row blank.
			for(int i=0; i<typListView.Items.Count; i++)
				if(typListView.Items[i].Checked)
				{
					if(typListView.Items[i].SubItems.Count > 2)
						typListView.Items[i].SubItems[2].Text = "";
					if(typListView.Items[i].SubItems.Count > 3)
						typListView.Items[i].SubItems[3].Text = "";

					// Claim and file names come from the type column. Example: "T[2]" gives tmodul
					// "T_2", so pan gets -NT_2_dd and the replay file for model tmp.pml is
					// "tmp_T_2_dd.trail". A bare "T" stays "T". Only the part of the model name
					// before its first dot is used.
					string tmodult = typListView.Items[i].SubItems[1].Text;
					string tmodul = tmodult;
					int tnum = 0;
					Model_S.ExtractNameInd(ref tmodul, ref tnum);
					if(tnum > 0)
						tmodul = tmodul + "_" + tnum.ToString();

					string[] rootext = promelaFileTextBox.Text.Split('.');
					string trailfiletmp = rootext[0] + "_" + tmodul + "_dd.trail";

					// Removes Spin's trail "<model>.trail" and this row's old replay, so a trail
					// existing after pan means this run found an error.
					File.Delete(promelaFileTextBox.Text + ".trail");
					File.Delete(trailfiletmp);

					process = new Process();
					try
					{
						string freq;

						// The strong-fairness checkbox adds pan's -f flag.
						if(fairCheckBox.Checked)
							freq = " -f";
						else
							freq = "";

						if(stepCheckBox.Checked)
						{
							process.StartInfo.FileName = "x-terminal-emulator"; 
							// Example with depth 100000, fairness on and row T[2]: "./pan -a -f
							// -m100000 -NT_2_dd".
							process.StartInfo.Arguments = "-e sh -c \"./pan -a" + freq + " -m" + depth.ToString() + " -N" + tmodul + "_dd; read x\"";
						}
						else
						{
							process.StartInfo.FileName = "./pan"; 
							process.StartInfo.Arguments = "-a" + freq + " -m" + depth.ToString() + " -N" + tmodul + "_dd";
						}
						process.StartInfo.CreateNoWindow = true;
						process.Start();
						process.WaitForExit();
						if(process.ExitCode > 0)
							throw new Exception(tmodult + ": PAN exit code " + process.ExitCode.ToString());
					}
					catch(Exception except)
					{
						MessageBox.Show("Model cannot be executed !", except.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						Directory.SetCurrentDirectory(pathOrig);

						return;
					}

					// No trail file after pan means no counterexample for this claim. Sub-item 2
					// is added or overwritten depending on how many sub-items the row has.
					if(!File.Exists(promelaFileTextBox.Text + ".trail"))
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

						// A trail exists: spin -t -p replays it, and the replay text becomes the
						// file that double-clicking this row opens.
						process = new Process();
						try
						{
							// The replay of "<model>.trail" is written into trailfiletmp: by sh in
							// step mode, otherwise from Spin's captured standard output.
							if(stepCheckBox.Checked)
							{
								process.StartInfo.FileName = "x-terminal-emulator"; 
								process.StartInfo.Arguments = "-e sh -c \"spin -t -p " + promelaFileTextBox.Text + " >" + trailfiletmp + "; read x\"";
							}
							else
							{
								process.StartInfo.FileName = Path.Combine(spinPathTextBox.Text, "spin"); 
								process.StartInfo.Arguments = "-t -p " + promelaFileTextBox.Text;
								// Redirecting standard output requires UseShellExecute to be
								// false.
								process.StartInfo.UseShellExecute = false;
								process.StartInfo.RedirectStandardOutput = true;
							}
							process.StartInfo.CreateNoWindow = true;
							process.Start();
							if(!stepCheckBox.Checked)
								File.WriteAllText(trailfiletmp, process.StandardOutput.ReadToEnd());
							process.WaitForExit();
							if(process.ExitCode > 0)
								throw new Exception(tmodult + ": Spin exit code " + process.ExitCode.ToString());
						}
						catch(Exception except)
						{
							MessageBox.Show("Spin cannot be called (counterexample generation) !", except.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							Directory.SetCurrentDirectory(pathOrig);

							return;
						}

						// Sub-item 3 now holds the replay file name relative to the model
						// directory, which typListView_MouseDown uses to find the file.
						if(typListView.Items[i].SubItems.Count < 4)
							typListView.Items[i].SubItems.Add(trailfiletmp);
						else
							typListView.Items[i].SubItems[3].Text = trailfiletmp;
					}
				}

			// Restores the directory saved before the tool chain ran.
			Directory.SetCurrentDirectory(pathOrig);
		}

		/// <summary>
		/// Parses a server-mode replay file into trail. It uses the static ReadWrite scanner:
		/// getSymbol advances, and ReadWrite.symbol holds the current kind, text and value. Any
		/// unexpected token sets ReadWrite.rdOk false, calls DispError with a code, and returns,
		/// leaving trail with what was added so far. When the deadlock claim is found, serverName
		/// and featureText are set through the ref parameters. Parsing has three phases: step lines
		/// up to a '#' line, a variable dump, then trailing process lines.
		/// </summary>
		private void CreateTrail_Server(string path, bool pdf, Trail trail, ref string serverName, ref string featureText)
		{
			using(StreamReader sr =  File.OpenText(path))
			{
				// Binds the scanner to this reader; the reader must stay open for every getSymbol
				// below, which the using block ensures.
				ReadWrite.InitReading(sr);

				// Skips everything before the first identifier "Starting"; an STerror symbol
				// before it aborts.
				do
				{
					ReadWrite.getSymbol(model_S);
					if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
					{
						ReadWrite.rdOk = false;
						ReadWrite.DispError(1);
						return;
					}
				} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "Starting");

				// Index 0 holds a placeholder, so server instance k sits at index k. Step lines
				// ("proc N") index this list directly, while the pid in "Starting ... with pid N"
				// is checked against index N-1.
				ArrayList serverProcs = new ArrayList();
				Trail.TrailInstaceServer	dummyPms = new Trail.TrailInstaceServer(null, null, null);
				serverProcs.Add(dummyPms);

				int TrailProcess = 0;
				// Registers every server instance, in model order, as a trail process numbered
				// from 1 by TrailProcess.
				for(int i=0; i<model_S.serverVars.Count; i++)
				{
					Model_S.ServerVar sv = model_S.serverVars[i];

					Model_S.ServerType svtype = null;
					for(int j=0; j<model_S.serverTypes.Count; j++)
						if(model_S.serverTypes[j].name == model_S.serverVars[i].serverType)
							svtype = model_S.serverTypes[j];

					// modNum counts the instances of this type declared by earlier variables: a
					// count of 0 counts as one instance, otherwise the count. Example: A:T with
					// count 0 and B:T with count 3 give modNum 4 for a later C:T.
					int modNum = 0;
					for(int j=0; j<i; j++)
						if(model_S.serverVars[j].serverType == svtype.name)
						{
							if(model_S.serverVars[j].count == 0)
								modNum++;
							else
								modNum = modNum + model_S.serverVars[j].count;
						}

					// Expands the type's used servers and agents into one entry per index: count 0
					// gives a single copy, count 2 gives copies with count 1 and 2. Later lookups
					// read instanceInTrail.usedServers[j] and usedAgents[j] at the same j, so the
					// expansion must line up with those lists.
					for(int j=0; j<sv.servInstances.Count; j++)
					{
						dummyPms = new Trail.TrailInstaceServer(svtype, sv, sv.servInstances[j]);
						for(int k=0; k<svtype.usesServers.Count; k++)
							if(svtype.usesServers[k].count == 0)
							{
								Model_S.UsedServer usedServ = new Model_S.UsedServer(svtype.usesServers[k]);
								dummyPms.usedServEnum.Add(usedServ);
							}
							else
							{
								for(int l=0; l<svtype.usesServers[k].count; l++)
								{
									Model_S.UsedServer usedServ = new Model_S.UsedServer(svtype.usesServers[k]);
									usedServ.count = l + 1;
									dummyPms.usedServEnum.Add(usedServ);
								}
							}
						for(int k=0; k<svtype.usesAgents.Count; k++)
							if(svtype.usesAgents[k].count == 0)
							{
								Model_S.UsedAgent usedAg = new Model_S.UsedAgent(svtype.usesAgents[k]);
								dummyPms.usedAgEnum.Add(usedAg);
							}
							else
							{
								for(int l=0; l<svtype.usesAgents[k].count; l++)
								{
									Model_S.UsedAgent usedAg = new Model_S.UsedAgent(svtype.usesAgents[k]);
									usedAg.count = l + 1;
									dummyPms.usedAgEnum.Add(usedAg);
								}
							}

						// Number of the instance within its type. Continuing the example: B's
						// instances with servInd 1..3 get 2, 3 and 4, and C gets 1+4=5. Dump
						// entries with an index and "_dd" claim names are matched against this.
						if(sv.servInstances.Count > 1)
							dummyPms.procIdInType = sv.servInstances[j].servInd + modNum;
						else
							dummyPms.procIdInType = 1 + modNum;
						TrailProcess++;
						dummyPms.trailProcessId = TrailProcess;
						serverProcs.Add(dummyPms);
						string now = sv.name;
						if(sv.servInstances.Count > 1)
							now = now + "[" + sv.servInstances[j].servInd.ToString() + "]";
						// Adds the instance as a trail column labelled name or name[index],
						// starting in its initial state.
						trail.AddVarServ(TrailProcess, now, sv.servInstances[j].iniState);
					}
				}

				// Records each agent instance's first service request. iniServer is split into a
				// variable name and index and matched to a server instance's trail number. pnum
				// stays 0 if none matches, and the last match wins.
				for(int i=0; i<model_S.agentVars.Count; i++)
				{
					Model_S.AgentVar av = model_S.agentVars[i];
					for(int j=0; j<av.agInstances.Count; j++)
					{
						string name = av.agInstances[j].iniServer;
						int num = 0; 
						Model_S.ExtractNameInd(ref name, ref num);

						int pnum = 0;
						for(int k=1; k<serverProcs.Count; k++)
							if(((Trail.TrailInstaceServer)serverProcs[k]).instanceVar.name == name
								&& ((Trail.TrailInstaceServer)serverProcs[k]).instanceInTrail.servInd == num)
								pnum = k;

						string now = av.name;
						if(av.agInstances.Count > 1)
							now = now + "[" + av.agInstances[j].agInd.ToString() + "]";

						trail.AddIniSend(true, pnum, now, av.agInstances[j].iniService);
					}
				}

				// Step phase. It runs until a '#' line ends it or the scanner yields STerror.
				// Branches handle "Starting" lines, numbered step lines, "Never" lines, cycle
				// markers and "spin" messages; any other token is skipped.
				bool ende = false;
				while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STerror && !ende)
				{
					// Validates "Starting T with pid N". N must be at least 2 and at most
					// serverProcs.Count, and serverProcs[N-1] must have type T. Example with three
					// servers: Count is 4, so pid 2..4 map to indexes 1..3.
					if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "Starting")
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(2);
							return;
						}

						string modType = ReadWrite.symbol.text;

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "with")
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(6);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "pid")
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(7);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(8);
							return;
						}
						if(serverProcs.Count < ReadWrite.symbol.value)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(27);
							return;
						}
						if(ReadWrite.symbol.value <= 1)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(28);
							return;
						}
						if(((Trail.TrailInstaceServer)serverProcs[ReadWrite.symbol.value-1]).instanceType.name != modType)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(5);
							return;
						}

						ReadWrite.getSymbol(model_S);
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STnumber)
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STcolon)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(3);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "proc")
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(2);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(25);
							return;
						}

						if(ReadWrite.symbol.value > 0)
						{
							int ProcInTrail = ReadWrite.symbol.value;
							// p must be a valid index into serverProcs.
							if(serverProcs.Count < (ProcInTrail+1))
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(9);
								return;
							}

							ReadWrite.getSymbol(model_S);

							// Skips to the '[' that opens the executed statement.
							while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackOpen)
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(10);
									return;
								}
							}

							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident)
							{
								// An identifier ending in "_state" is a state assignment. A double
								// underscore marks a numbered type: "T__3_state" splits into T,
								// "", 3 and state, giving the type name "T__3".
								string[] servName = ReadWrite.symbol.text.Split('_');

								if(servName.Length >= 2 && servName[servName.Length-1] == "state")
								{
									Model_S.ServerType svtype = null;
									string name = servName[0];
									if(servName[1] == "")
									{
										if(servName.Length < 4)
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(16);
											return;
										}
										if(! Model_S.isNumber(servName[2]))
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(17);
											return;
										}
										name = name + "__" + servName[2];
									}

									for(int i=0; i<model_S.serverTypes.Count; i++)
										if(model_S.serverTypes[i].name == name)
											svtype = model_S.serverTypes[i];
									if(svtype == null)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(11);
										return;
									}

									ReadWrite.getSymbol(model_S);
									// An optional "[num]" subscript is accepted and skipped.
									if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
									{
										ReadWrite.getSymbol(model_S);
										if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "num")
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(12);
											return;
										}
										ReadWrite.getSymbol(model_S);
										if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(13);
											return;
										}
										ReadWrite.getSymbol(model_S);
									}

									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(14);
										return;
									}

									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(15);
										return;
									}
									string current = "";
									bool ini = false;
									// "inistate" means the instance's own initial state, which was
									// already shown by AddVarServ, so no new state is added. Any
									// other value gets its index in brackets: ExtractNameInd
									// yielding s and 2 gives "s[2]".
									if(ReadWrite.symbol.text == "inistate")
									{
										current = ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.iniState;
										ini = true;
									}
									else
									{
										current = ReadWrite.symbol.text;
										int dge = 0;
										Model_S.ExtractNameInd(ref current, ref dge);
										if(dge > 0)
											current = current + "[" + dge.ToString() + "]";
									}

									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(26);
										return;
									}
									ReadWrite.getSymbol(model_S);

									string now = ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.name;
									if(((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.servInstances.Count > 1)
										now = now + "[" + ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.servInd.ToString() + "]";
									now = now + ".state=" + current;
									if(!ini)
										trail.AddState(true, ProcInTrail, current, -1.0d);
								}
								else
								{
									// Any other identifier is a channel name; the next token
									// decides between send, receive and other statements.
									string type = ReadWrite.symbol.text;
									ReadWrite.getSymbol(model_S);

									if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STsend)
									{
										ReadWrite.getSymbol(model_S);
										if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(21);
											return;
										}
										// A message name whose second part is a number also gets
										// it in brackets, e.g. "ok_2" becomes "ok_2[2]".
										string mess = ReadWrite.symbol.text;
										int mnum = 0;
										string[] messtext = mess.Split('_');
										if(messtext.Length > 1 && Model_S.isNumber(messtext[1]))
											mnum = int.Parse(messtext[1]);
										if(mnum > 0)
											mess = mess + "[" + mnum.ToString() + "]";

										string now = ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.name;
										if(((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.servInstances.Count > 1)
											now = now + "[" + ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.servInd.ToString() + "]";
										now = now + ".send(" + mess + ")";

										// Splits the channel name into an agent parameter (memod,
										// index memoi) and a server parameter (memeo, index memi).
										// Example "a_1_s_2": memod a, memoi 1, memeo s, memi 2.
										// Example "a_s_x": memoi 0; "x" is not a number, so memeo
										// becomes "s_x" with memi 0.
										messtext = type.Split('_');
										string memod = messtext[0];
										int memoi = 0;
										int mein = 1;
										if(messtext.Length >= 3 && messtext[1] == "")
										{
											memod = memod + "__" + messtext[2];
											mein = 3;
										}
										if(messtext.Length >= mein+1 && Model_S.isNumber(messtext[mein]))
										{
											memoi = int.Parse(messtext[mein]);
											mein++;
										}

										string memeo;
										int memi;
										if(messtext.Length <= mein)
										{
											memeo = "";
											memi = 0;
										}
										else
										{
											memeo = messtext[mein];
											if(messtext.Length >= mein+2 && Model_S.isNumber(messtext[mein+1]))
												memi = int.Parse(messtext[mein+1]);
											else
											{
												for(int j=mein+1; j<messtext.Length; j++)
													memeo = memeo + "_" + messtext[j];
												memi = 0;
											}
										}
										// Maps the formal server parameter to the actual server
										// through the aligned lists. The expanded entry at j gives
										// the formal name and count, and
										// instanceInTrail.usedServers[j] gives the actual variable
										// and instance. dem is that instance's trail number, 0 if
										// none is found.
										string uses = "";
										int dem;
										int unum = 0;
										for(int j=0; j<((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).usedServEnum.Count; j++)
										{
											Model_S.UsedServer usedServ = (Model_S.UsedServer)((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).usedServEnum[j];
											if(usedServ.formalActualParam == memeo && usedServ.count == memi)
											{
												uses = ((Model_S.UsedServer)((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.usedServers[j]).formalActualParam;
												unum = ((Model_S.UsedServer)((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.usedServers[j]).count;
											}
										}
										dem = 0;
										for(int j=1; j<=TrailProcess; j++)
											if(((Trail.TrailInstaceServer)serverProcs[j]).instanceVar.name == uses
												&& ((Trail.TrailInstaceServer)serverProcs[j]).instanceInTrail.servInd == unum)
												dem = j;
										
										// The actual agent bound to the formal agent parameter,
										// with [count] when its count is positive, labels the
										// send.
										string rendezvous = "";
										for(int j=0; j<((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).usedAgEnum.Count; j++)
										{
											Model_S.UsedAgent usedAg = (Model_S.UsedAgent)((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).usedAgEnum[j];
											if(usedAg.formalActualParam == memod && usedAg.count == memoi)
											{
												rendezvous = ((Model_S.UsedAgent)((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.usedAgents[j]).formalActualParam;
												if(((Model_S.UsedAgent)((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.usedAgents[j]).count > 0)
													rendezvous = rendezvous + "[" + ((Model_S.UsedAgent)((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.usedAgents[j]).count.ToString() + "]";
											}
										}

										// Adds an arrow from this server to server dem, labelled
										// with the agent and message; -1.0d is passed as the last
										// argument.
										trail.AddSend(true, ProcInTrail, dem, rendezvous, mess, -1.0d);
										// The rest of the statement is skipped; a failed skip
										// clears rdOk and parsing stops.
										ReadWrite.OmitToBracket(model_S, 1);
										if(! ReadWrite.rdOk)
											return;
									}
									else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STrec)
									{
										ReadWrite.getSymbol(model_S);
										if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(21);
											return;
										}
										string now = ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.name;
										if(((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.servInstances.Count > 1)
											now = now + "[" + ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.servInd.ToString() + "]";
										now = now + ".receive()";

										ReadWrite.OmitToBracket(model_S, 1);
										if(! ReadWrite.rdOk)
											return;
									}
									else
									{
										// Statements that are neither send nor receive are
										// skipped, with a deeper OmitToBracket level when another
										// '[' follows.
										if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
											ReadWrite.OmitToBracket(model_S, 2);
										else
											ReadWrite.OmitToBracket(model_S, 1);
										if(! ReadWrite.rdOk)
											return;
									}
								}
							}
							else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STparOpen)
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STparOpen)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(16);
									return;
								}
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STparOpen)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(16);
									return;
								}

								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STparOpen)
									ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(58);
									return;
								}

								string[] rcvEcv = ReadWrite.symbol.text.Split('_');

								if(rcvEcv[rcvEcv.Length-1] != "service")
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(18);
									return;
								}

								string mod1 = rcvEcv[0];
								int oglasGr = 1;
								int iglatGr = 2;
								if(rcvEcv[1] == "")
								{
									if(rcvEcv.Length < 5)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(16);
										return;
									}
									if(! Model_S.isNumber(rcvEcv[2]))
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(17);
										return;
									}
									mod1 = mod1 + "__" + rcvEcv[2];
									oglasGr = 3;
									iglatGr = 4;
								}

								string oglas1 = rcvEcv[oglasGr];
								if(rcvEcv[oglasGr+1] == "")
								{
									if(rcvEcv.Length < oglasGr+3)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(18);
										return;
									}
									if(! Model_S.isNumber(rcvEcv[oglasGr+2]))
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(19);
										return;
									}
									oglas1 = oglas1 + "__" + rcvEcv[oglasGr+2];
									iglatGr = oglasGr+3;
								}
								int iglat1 = 0;
								if(Model_S.isNumber(rcvEcv[iglatGr]))
									iglat1 = int.Parse(rcvEcv[iglatGr]);


								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
								{
									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "num")
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(12);
										return;
									}
									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(13);
										return;
									}
									ReadWrite.getSymbol(model_S);
								}

								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STcompare)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(19);
									return;
								}

								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(20);
									return;
								}
								string caller1 = ReadWrite.symbol.text;
								int gnum1 = 0;
								Model_S.ExtractNameInd(ref caller1, ref gnum1);
								if(gnum1 > 0)
									caller1 = caller1 + "[" + gnum1.ToString() + "]";

								string now1 = ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.name;
								if(((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceVar.servInstances.Count > 1)
									now1 = now1 + "[" + ((Trail.TrailInstaceServer)serverProcs[ProcInTrail]).instanceInTrail.servInd.ToString() + "]";
								now1 = now1 + ".accept(" + caller1 + ")";

								ReadWrite.OmitToBracket(model_S, 1);
								if(! ReadWrite.rdOk)
									return;
							}
						}
						else
						{
							// Lines of process 0 are passed over whole.
							ReadWrite.OmitToBracket(model_S, 0);
							if(! ReadWrite.rdOk)
								return;
						}
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "Never")
					{
						ReadWrite.OmitToBracket(model_S, 0);
						if(! ReadWrite.rdOk)
							return;
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STangleOpen)
					{
						trail.AddCycle();
						
						int angleCount = 0;
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(22);
								return;
							}
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STangleClose)
								angleCount++;

						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STangleClose || angleCount < 5);

						ReadWrite.getSymbol(model_S);
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "spin")
					{
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(23);
								return;
							}
						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "steps");
						ReadWrite.getSymbol(model_S);
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.SThash)
					{
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(24);
								return;
							}
						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber);
						ReadWrite.getSymbol(model_S);
						ende = true;
					}
					else
						ReadWrite.getSymbol(model_S);
				}

				// Closes the step part in trail before the final values are added.
				trail.UnderlineServer();

				// Final dump of global variables, one "name[k] = value" per entry. "_service"
				// entries add pending requests and "_state" entries set final states; any other
				// entry is checked and skipped. The loop stops at the first token that is not an
				// identifier.
				while(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident)
				{
					string curr = ReadWrite.symbol.text;
					string[] sendrcv = curr.Split('_');

					if(sendrcv[sendrcv.Length-1] == "service")
					{
						string multype = sendrcv[0];
						int onumber = 0;
						int ongra = 1;
						int inigra = 2;

						// Same double-underscore rule as above for numbered types; oglas is the
						// service name and iglat its optional numeric index.
						if(sendrcv[1] == "")
						{
							if(sendrcv.Length < 5)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(16);
								return;
							}
							if(! Model_S.isNumber(sendrcv[2]))
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(17);
								return;
							}
							multype = multype + "__" + sendrcv[2];
							ongra = 3;
							inigra = 4;
						}

						string oglas = sendrcv[ongra];
						if(sendrcv[ongra+1] == "")
						{
							if(sendrcv.Length < ongra+3)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(18);
								return;
							}
							if(! Model_S.isNumber(sendrcv[ongra+2]))
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(19);
								return;
							}
							oglas = oglas + "__" + sendrcv[ongra+2];
							inigra = ongra+3;
						}
						int iglat = 0;
						if(Model_S.isNumber(sendrcv[inigra]))
							iglat = int.Parse(sendrcv[inigra]);

						ReadWrite.getSymbol(model_S);
						// Subscript [0] turns onumber into -1, which marks an entry whose value
						// must be a number and is otherwise ignored.
						if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(29);
								return;
							}
							onumber = ReadWrite.symbol.value;
							if(onumber == 0)
								onumber = -1;
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(13);
								return;
							}
							ReadWrite.getSymbol(model_S);
						}

						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(30);
							return;
						}

						ReadWrite.getSymbol(model_S);

						// For other entries a numeric value also sets onumber to -1, so only
						// identifier values are recorded.
						if(onumber >= 0)
						{
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STnumber)
								onumber = -1;
							else if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(31);
								return;
							}
						}
						else
						{
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(34);
								return;
							}
						}

						if(onumber >= 0)
						{
							string current = ReadWrite.symbol.text;
							int gnum = 0;
							// A numeric second part of the variable name is appended to the value
							// as an index.
							string[] abc = curr.Split('_');
							if(abc.Length > 1 && Model_S.isNumber(abc[1]))
								gnum = int.Parse(abc[1]);
							if(gnum > 0)
								current = current + "[" + gnum.ToString() + "]";
							if(iglat > 0)
								oglas = oglas + "[" + iglat.ToString() + "]";

							// With no subscript (onumber 0) any instance of the type matches,
							// otherwise only the one whose procIdInType equals the subscript; the
							// last match wins. Values of "none" are not recorded.
							int serverNum = 0;
							if(current != "none")
							{
								for(int i=1; i<=TrailProcess; i++)
									if(((Trail.TrailInstaceServer)serverProcs[i]).instanceType.name == multype && (onumber == 0 || ((Trail.TrailInstaceServer)serverProcs[i]).procIdInType == onumber))
										serverNum = i;
								trail.AddSend(true, serverNum, 0, oglas, current, -1.0d);
							}
						}

						ReadWrite.getSymbol(model_S);
					}
					else if(sendrcv[sendrcv.Length-1] == "state")
					{
						string multype = sendrcv[0];
						int onumber = 0;
						if(sendrcv[1] == "")
						{
							if(sendrcv.Length < 3)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(32);
								return;
							}
							if(! Model_S.isNumber(sendrcv[2]))
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(33);
								return;
							}
							multype = multype + "__" + sendrcv[2];
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(29);
								return;
							}
							onumber = ReadWrite.symbol.value;
							if(onumber == 0)
								onumber = -1;
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(13);
								return;
							}
							ReadWrite.getSymbol(model_S);
						}

						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(30);
							return;
						}

						ReadWrite.getSymbol(model_S);

						if(onumber >= 0)
						{
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(31);
								return;
							}
						}
						else
						{
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(34);
								return;
							}
						}

						string current = ReadWrite.symbol.text;
						int gnum = 0;
						string[] abc = curr.Split('_');
						if(abc.Length > 1 && Model_S.isNumber(abc[1]))
							gnum = int.Parse(abc[1]);
						if(gnum > 0)
							current = current + "[" + gnum.ToString() + "]";

						int serverNum = 0;
						if(onumber >= 0)
						{
							for(int i=1; i<=TrailProcess; i++)
								if(((Trail.TrailInstaceServer)serverProcs[i]).instanceType.name == multype && (onumber == 0 || ((Trail.TrailInstaceServer)serverProcs[i]).procIdInType == onumber))
									serverNum = i;
							trail.AddState(true, serverNum, current, -1.0d);
						}

						ReadWrite.getSymbol(model_S);
					}
					else
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(29);
								return;
							}
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(13);
								return;
							}
							ReadWrite.getSymbol(model_S);
						}

						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(30);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident && ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(35);
							return;
						}

						ReadWrite.getSymbol(model_S);
					}
				}

				// Trailing section: numbered "proc" lines and '<' blocks. Only a process named
				// "..._dd" is used; everything else is skipped with OmitToPar.
				while(ReadWrite.symbol.kind == ReadWrite.SymbolType.STnumber || ReadWrite.symbol.kind == ReadWrite.SymbolType.STangleOpen)
				{
					if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STnumber)
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STcolon)
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "proc")
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STminus)
								{
									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STparOpen)
									{
										ReadWrite.getSymbol(model_S);
										if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident)
										{
											// The claim name gives the deadlocked instance.
											// Example: "T_2_dd" gives type T and index 2, and
											// "T__1_2_dd" gives type T__1 and index 2. Without an
											// index any instance of the type matches, and the last
											// one wins.
											string[] deadlpid = ReadWrite.symbol.text.Split('_');
											if(deadlpid[deadlpid.Length-1] == "dd")
											{
												string deadlp = deadlpid[0];
												int depid = 0;
												int digra = 1;
												if(deadlpid[1] == "")
												{
													if(deadlpid.Length < 4)
													{
														ReadWrite.rdOk = false;
														ReadWrite.DispError(36);
														return;
													}
													if(! Model_S.isNumber(deadlpid[2]))
													{
														ReadWrite.rdOk = false;
														ReadWrite.DispError(17);
														return;
													}
													deadlp = deadlp + "__" + deadlpid[2];
													digra = 3;
												}
												if(deadlpid.Length >= digra+1 && Model_S.isNumber(deadlpid[digra]))
													depid = int.Parse(deadlpid[digra]);

												int dpnum = 0;
												for(int j=1; j<=TrailProcess; j++)
													if(((Trail.TrailInstaceServer)serverProcs[j]).instanceType.name == deadlp 
														&& (depid == 0 || ((Trail.TrailInstaceServer)serverProcs[j]).procIdInType == depid))
														dpnum = j;

												trail.AddState(true, dpnum, "DEADLOCK !", -1.0d);

												// Reports the deadlocked instance's trail label and
												// the finding to the caller.
												serverName = trail.servers[dpnum];
												featureText = "Deadlock";
											}
											else
												ReadWrite.OmitToPar(model_S, 1);
										}
										else
											ReadWrite.OmitToPar(model_S, 1);
									}
									else
										ReadWrite.OmitToPar(model_S, 0);
								}
								else
									ReadWrite.OmitToPar(model_S, 0);
							}
							else
								ReadWrite.OmitToPar(model_S, 0);
						}
						else
							ReadWrite.OmitToPar(model_S, 0);
					}
					else
					{
						// Blocks opened by '<' are skipped through their '>'.
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(23);
								return;
							}
						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STangleClose);
						ReadWrite.getSymbol(model_S);
					}
				}
			}
		}

		/// <summary>
		/// Shows the trail of a server-mode replay file. The Trail is sized by the total number of
		/// server instances and named after the file path without its extension. If Finish returns
		/// Yes, the file is parsed again into a new Trail created with pdf true.
		/// </summary>
		public void ViewTrail_Server(string path, bool pdf)
		{
			string serverName = "";
			string featureText = "";

			int instanceCount = 0;
			for(int i=0; i<model_S.serverVars.Count; i++)
				instanceCount = instanceCount + model_S.serverVars[i].servInstances.Count;

			Trail trail = new Trail(model_S, null, null, null, null, pdf, instanceCount, Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)),  "", "", false);

			// The parser opens the file itself, so parsing a second time starts again from the
			// beginning.
			CreateTrail_Server(path, true, trail, ref serverName, ref featureText);

			DialogResult diaRes = trail.Finish();

			if(diaRes == DialogResult.Yes)
			{
				trail = new Trail(model_S, null, null, null, null, true, instanceCount, Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)), "", "", false);

				CreateTrail_Server(path, true, trail, ref serverName, ref featureText);

				trail.Finish();
			}
		}

		/// <summary>
		/// Parses an agent-mode replay file into trail. The scanner rules and the three phases
		/// match CreateTrail_Server. Servers only label columns here, while step and pid numbers
		/// index agentProcs, whose index 0 is also a placeholder. When the deadlock claim is found,
		/// agentName and featureText are set.
		/// </summary>
		private void CreateTrail_Agent(string path, bool pdf, Trail trail, ref string agentName, ref string featureText)
		{
			using(StreamReader sr =  File.OpenText(path))
			{
				ReadWrite.InitReading(sr);

				do
				{
					ReadWrite.getSymbol(model_S);
					if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
					{
						ReadWrite.rdOk = false;
						ReadWrite.DispError(1);
						return;
					}
				} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "Starting");

				ArrayList serverProcs = new ArrayList();
				Trail.TrailInstaceServer	dummySrvrPms = new Trail.TrailInstaceServer(null, null, null);
				serverProcs.Add(dummySrvrPms);

				int TrailSrvrProcess = 0;

				// Servers are added as trail columns in the same order as in server mode, without
				// used-server lists, so serverProcs[k] is server column k.
				for(int i=0; i<model_S.serverVars.Count; i++)
				{
					Model_S.ServerVar sv = model_S.serverVars[i];

					Model_S.ServerType svtype = null;
					for(int j=0; j<model_S.serverTypes.Count; j++)
						if(model_S.serverTypes[j].name == model_S.serverVars[i].serverType)
							svtype = model_S.serverTypes[j];

					int modNum = 0;
					for(int j=0; j<i; j++)
						if(model_S.serverVars[j].serverType == svtype.name)
						{
							if(model_S.serverVars[j].count == 0)
								modNum++;
							else
								modNum = modNum + model_S.serverVars[j].count;
						}

					for(int j=0; j<sv.servInstances.Count; j++)
					{
						dummySrvrPms = new Trail.TrailInstaceServer(svtype, sv, sv.servInstances[j]);
						TrailSrvrProcess++;
						serverProcs.Add(dummySrvrPms);
						string now = sv.name;
						if(sv.servInstances.Count > 1)
							now = now + "[" + sv.servInstances[j].servInd.ToString() + "]";
						trail.AddVarServ(TrailSrvrProcess, now, sv.servInstances[j].iniState);
					}
				}

				// agents

				ArrayList agentProcs = new ArrayList();
				Trail.TrailInstaceAgent	dummyAgPms = new Trail.TrailInstaceAgent(null, null, null);
				agentProcs.Add(dummyAgPms);

				int TrailAgProcess = 0;
				// Agent instances get trail numbers from 1, an expanded used-server list and
				// procIdInType, built as in CreateTrail_Server. The second argument to AddVarAg
				// joins the initial server and service with a comma.
				for(int i=0; i<model_S.agentVars.Count; i++)
				{
					Model_S.AgentVar av = model_S.agentVars[i];

					Model_S.AgentType avtype = null;
					for(int j=0; j<model_S.agentTypes.Count; j++)
						if(model_S.agentTypes[j].name == model_S.agentVars[i].agentType)
							avtype = model_S.agentTypes[j];

					int modNum = 0;
					for(int j=0; j<i; j++)
						if(model_S.agentVars[j].agentType == avtype.name)
						{
							if(model_S.agentVars[j].count == 0)
								modNum++;
							else
								modNum = modNum + model_S.agentVars[j].count;
						}

					for(int j=0; j<av.agInstances.Count; j++)
					{
						dummyAgPms = new Trail.TrailInstaceAgent(avtype, av, av.agInstances[j]);
						for(int k=0; k<avtype.usesServers.Count; k++)
							if(avtype.usesServers[k].count == 0)
							{
								Model_S.UsedServer usedServ = new Model_S.UsedServer(avtype.usesServers[k]);
								dummyAgPms.usedServEnum.Add(usedServ);
							}
							else
							{
								for(int l=0; l<avtype.usesServers[k].count; l++)
								{
									Model_S.UsedServer usedServ = new Model_S.UsedServer(avtype.usesServers[k]);
									usedServ.count = l + 1;
									dummyAgPms.usedServEnum.Add(usedServ);
								}
							}

						if(av.agInstances.Count > 1)
							dummyAgPms.procIdInType = av.agInstances[j].agInd + modNum;
						else
							dummyAgPms.procIdInType = 1 + modNum;
						TrailAgProcess++;
						dummyAgPms.trailProcessId = TrailAgProcess;
						agentProcs.Add(dummyAgPms);

						string now = av.name;
						if(av.agInstances.Count > 1)
							now = now + "[" + av.agInstances[j].agInd.ToString() + "]";

						string name = av.agInstances[j].iniServer;
						int num = 0; 
						Model_S.ExtractNameInd(ref name, ref num);

						int pnum = 0;
						for(int k=1; k<serverProcs.Count; k++)
							if(((Trail.TrailInstaceServer)serverProcs[k]).instanceVar.name == name
								&& ((Trail.TrailInstaceServer)serverProcs[k]).instanceInTrail.servInd == num)
								pnum = k;

						trail.AddVarAg(TrailAgProcess, now, av.agInstances[j].iniServer + "," + av.agInstances[j].iniService);
					}
				}

				bool ende = false;
				while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STerror && !ende)
				{
					// Same "Starting" check as in server mode, against agentProcs.
					if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "Starting")
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(2);
							return;
						}

						string modType = ReadWrite.symbol.text;

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "with")
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(6);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "pid")
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(7);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(8);
							return;
						}
						if(agentProcs.Count < ReadWrite.symbol.value)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(27);
							return;
						}
						if(ReadWrite.symbol.value <= 1)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(28);
							return;
						}
						if(((Trail.TrailInstaceAgent)agentProcs[ReadWrite.symbol.value-1]).instanceType.name != modType)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(5);
							return;
						}

						ReadWrite.getSymbol(model_S);
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STnumber)
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STcolon)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(3);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "proc")
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(2);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(25);
							return;
						}

						if(ReadWrite.symbol.value > 0)
						{
							int ProcInTrail = ReadWrite.symbol.value;
							if(agentProcs.Count < (ProcInTrail+1))
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(9);
								return;
							}

							ReadWrite.getSymbol(model_S);

							while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackOpen)
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(10);
									return;
								}
							}

							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident)
							{
								// "state[X] = s" in an agent's step moves the agent to a server. X
								// names a formal server parameter: "s_2" gives s and 2, and
								// "s__1_2" gives s__1 and 2. It is mapped to the actual server
								// instance through the aligned lists and then to its column snum.
								if(ReadWrite.symbol.text == "state")
								{
									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackOpen)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(37);
										return;
									}
									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(38);
										return;
									}
									string[] srvrNmNum = ReadWrite.symbol.text.Split('_');

									string srvrName = srvrNmNum[0];
									int srvrInd = 0;
									int srvrGraph = 1;
									if(srvrNmNum[1] == "")
									{
										if(srvrNmNum.Length < 4)
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(16);
											return;
										}
										if(! Model_S.isNumber(srvrNmNum[2]))
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(17);
											return;
										}
										srvrName = srvrName + "__" + srvrNmNum[2];
										srvrGraph = 3;
									}

									if(Model_S.isNumber(srvrNmNum[srvrGraph]))
										srvrInd = int.Parse(srvrNmNum[srvrGraph]);

									string srvrUsesName = "";
									int onum = 0;
									for(int j=0; j<((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).usedServEnum.Count; j++)
									{
										Model_S.UsedServer usedServ = (Model_S.UsedServer)((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).usedServEnum[j];
										if(usedServ.formalActualParam == srvrName && usedServ.count == srvrInd)
										{
											srvrUsesName = ((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceInTrail.usedServers[j].formalActualParam;
											onum = ((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceInTrail.usedServers[j].count;
										}
									}
									
									int snum = 0;
									for(int j=1; j<=TrailSrvrProcess; j++)
										if(((Trail.TrailInstaceServer)serverProcs[j]).instanceVar.name == srvrUsesName
											&& ((Trail.TrailInstaceServer)serverProcs[j]).instanceInTrail.servInd == onum)
											snum = j;

									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(39);
										return;
									}

									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(40);
										return;
									}

									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
									{
										ReadWrite.rdOk = false;
										ReadWrite.DispError(41);
										return;
									}
									// A numeric second part of the value is appended as an index,
									// e.g. "r_1" becomes "r_1[1]".
									string rField = ReadWrite.symbol.text;
									int modin = 0;
									srvrNmNum = rField.Split('_');
									if(srvrNmNum.Length > 1 && Model_S.isNumber(srvrNmNum[1]))
										modin = int.Parse(srvrNmNum[1]);
									if(modin > 0)
										rField = rField + "[" + modin.ToString() + "]";

									// The agent label is the variable name with agInd appended
									// directly when positive, e.g. "a" with index 2 gives "a2".
									string now = ((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceVar.name;
									if(((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceInTrail.agInd > 0)
										now = now + ((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceInTrail.agInd.ToString();
									trail.AddStateAg(true, ProcInTrail, now, snum, rField, -1.0d);

									ReadWrite.OmitToBracket(model_S, 1);
									if(! ReadWrite.rdOk)
										return;
								}
								else
								{
									string type = ReadWrite.symbol.text;
									ReadWrite.getSymbol(model_S);

									if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STsend)
									{
										// A send on channel "Ag_srv_n": the middle part, possibly
										// "srv__k", names a formal server parameter and n its
										// index. This pair is mapped to a server column as for
										// states.
										string[] tipir = type.Split('_');
										string tip = tipir[0];
										int tip1 = 1;
										if(tipir[1] == "")
										{
											if(tipir.Length < 4)
											{
												ReadWrite.rdOk = false;
												ReadWrite.DispError(42);
												return;
											}
											if(! Model_S.isNumber(tipir[2])) 
											{
												ReadWrite.rdOk = false;
												ReadWrite.DispError(43);
												return;
											}
											tip = tip + "__" + tipir[2];
											tip1 = 3;
										}

										string type1 = tipir[tip1];
										int tnum = 0;
										int gnum = tip1+1;
										if(tipir.Length > tip1+1 && tipir[tip1+1] == "")
										{
											if(tipir.Length < tip1+3)
											{
												ReadWrite.rdOk = false;
												ReadWrite.DispError(44);
												return;
											}
											if(! Model_S.isNumber(tipir[tip1+2])) 
											{
												ReadWrite.rdOk = false;
												ReadWrite.DispError(45);
												return;
											}
											type1 = type1 + "__" + tipir[tip1+2];
											gnum = tip1+3;
										}
										if(tipir.Length > gnum && Model_S.isNumber(tipir[gnum]))
											tnum = int.Parse(tipir[gnum]);

										int onum = 0;
										string tipservName = "";
										for(int j=0; j<((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).usedServEnum.Count; j++)
										{
											Model_S.UsedServer usedServ = (Model_S.UsedServer)((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).usedServEnum[j];
											if(usedServ.formalActualParam == type1 && usedServ.count == tnum)
											{
												tipservName = ((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceInTrail.usedServers[j].formalActualParam;
												onum = ((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceInTrail.usedServers[j].count;
											}
										}

										int snum = 0;
										for(int j=1; j<=TrailSrvrProcess; j++)
											if(((Trail.TrailInstaceServer)serverProcs[j]).instanceVar.name == tipservName
												&& ((Trail.TrailInstaceServer)serverProcs[j]).instanceInTrail.servInd == onum)
												snum = j;

										ReadWrite.getSymbol(model_S);
										if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
										{
											ReadWrite.rdOk = false;
											ReadWrite.DispError(46);
											return;
										}
										string loop = "";
										// "inimes" stands for the agent's initial service; any
										// other message gets its numeric second part in brackets.
										if(ReadWrite.symbol.text == "inimes")
											loop = ((Trail.TrailInstaceAgent)agentProcs[ProcInTrail]).instanceInTrail.iniService;
										else
										{
											loop = ReadWrite.symbol.text;
											int vfek = 0;
											tipir = loop.Split('_');
											if(tipir.Length > 1 && Model_S.isNumber(tipir[1]))
												vfek = int.Parse(tipir[1]);
											if(vfek > 0)
												loop = loop + "[" + vfek.ToString() + "]";
										}

										trail.AddSendAg(true, ProcInTrail, snum, loop);
										ReadWrite.OmitToBracket(model_S, 1);
										if(! ReadWrite.rdOk)
											return;
									}
									else
									{
										// Non-send statements are skipped; a ']' right after the
										// identifier just ends the statement.
										if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackClose)
											ReadWrite.getSymbol(model_S);
										else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
											ReadWrite.OmitToBracket(model_S, 2);
										else
											ReadWrite.OmitToBracket(model_S, 1);
										if(! ReadWrite.rdOk)
											return;
									}
								}
							}
							else
							{
								ReadWrite.OmitToBracket(model_S, 1);
								if(! ReadWrite.rdOk)
									return;
							}
						}
						else
						{
							ReadWrite.OmitToBracket(model_S, 0);
							if(! ReadWrite.rdOk)
								return;
						}
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "Never")
					{
						ReadWrite.OmitToBracket(model_S, 0);
						if(! ReadWrite.rdOk)
							return;
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STangleOpen)
					{
						trail.AddCycle();
						
						int angleCount = 0;
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(22);
								return;
							}
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STangleClose)
								angleCount++;

						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STangleClose || angleCount < 5);

						ReadWrite.getSymbol(model_S);
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "spin")
					{
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(23);
								return;
							}
						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident || ReadWrite.symbol.text != "steps");
						ReadWrite.getSymbol(model_S);
					}
					else if(ReadWrite.symbol.kind == ReadWrite.SymbolType.SThash)
					{
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(24);
								return;
							}
						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber);
						ReadWrite.getSymbol(model_S);
						ende = true;
					}
					else
						ReadWrite.getSymbol(model_S);
				}

				// Closes the step part before the final values.
				trail.UnderlineAgent();

				// currServer and onumber carry the server set by the last "_server" entry over to
				// the "_service" entries that follow it, so dump order matters here.
				string currServer = "";
				int onumber = 0;
				while(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident)
				{
					string curr = ReadWrite.symbol.text;

					// "state[n] = v" with n > 0 sets server column n's final state; v must then be
					// an identifier and gets its numeric second part as an index.
					if(curr == "state")
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackOpen)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(52);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(53);
							return;
						}
						int servNum = ReadWrite.symbol.value;

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(54);
							return;
						}

						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(55);
							return;
						}

						ReadWrite.getSymbol(model_S);

						if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident && ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
						{
							ReadWrite.rdOk = false;
							ReadWrite.DispError(56);
							return;
						}

						if(servNum > 0)
						{
							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(57);
								return;
							}
							string service = ReadWrite.symbol.text;
							int gnum = 0;
							string[] sgt = service.Split('_');
							if(sgt.Length > 1 && Model_S.isNumber(sgt[1]))
								gnum = int.Parse(sgt[1]);
							if(gnum > 0)
								service = service + "[" + gnum.ToString() + "]";

							trail.AddState(true, servNum, service, -1.0d);
						}

						ReadWrite.getSymbol(model_S);
					}
					else
					{
						string[] sendrcv = curr.Split('_');

						// "Ag_server[k] = n": n is the server trail number an agent is attached
						// to. The subscript defaults to 1 when absent. For non-zero n, currServer
						// becomes that server's label, with [servInd] when the index is positive.
						if(sendrcv[sendrcv.Length-1] == "server")
						{
							string mod1 = sendrcv[0];
							if(sendrcv[1] == "")
							{
								if(sendrcv.Length < 4)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(16);
									return;
								}
								if(! Model_S.isNumber(sendrcv[2]))
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(17);
									return;
								}
								mod1 = mod1 + "__" + sendrcv[2];
							}

							ReadWrite.getSymbol(model_S);
							int eht = 1;
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(47);
									return;
								}

								eht = ReadWrite.symbol.value;

								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(48);
									return;
								}

								ReadWrite.getSymbol(model_S);
							}

							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(30);
								return;
							}

							ReadWrite.getSymbol(model_S);

							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(49);
								return;
							}

							onumber = ReadWrite.symbol.value;

							if(eht >= 0 && onumber != 0)
							{
								int pnum = 0;
								for(int j=1; j<=TrailAgProcess; j++)
								{
									Model_S.AgentInstance inst = ((Trail.TrailInstaceAgent)agentProcs[j]).instanceInTrail;

									if(((Trail.TrailInstaceAgent)agentProcs[j]).instanceVar.name == mod1
										&& (inst.agInd == eht || (inst.agInd <= 1 && eht <= 1)))
											pnum = j;
								}
								currServer = ((Trail.TrailInstaceServer)serverProcs[onumber]).instanceVar.name;
								if(((Trail.TrailInstaceServer)serverProcs[onumber]).instanceInTrail.servInd > 0)
									currServer = currServer + "[" + ((Trail.TrailInstaceServer)serverProcs[onumber]).instanceInTrail.servInd.ToString() + "]";
							}

							ReadWrite.getSymbol(model_S);
						}
						else if(sendrcv[sendrcv.Length-1] == "service")
						{
							string mod1 = sendrcv[0];
							if(sendrcv[1] == "")
							{
								if(sendrcv.Length < 4)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(16);
									return;
								}
								if(! Model_S.isNumber(sendrcv[2]))
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(17);
									return;
								}
								mod1 = mod1 + "__" + sendrcv[2];
							}

							ReadWrite.getSymbol(model_S);
							int eht = 1;
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(50);
									return;
								}

								eht = ReadWrite.symbol.value;

								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(51);
									return;
								}

								ReadWrite.getSymbol(model_S);
							}

							if(eht > 0)
							{

								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(30);
									return;
								}

								ReadWrite.getSymbol(model_S);

								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(31);
									return;
								}

								string service = ReadWrite.symbol.text;
								int gnum = 0;
								string[] sgt = curr.Split('_');
								if(sgt.Length > 1 && Model_S.isNumber(sgt[1]))
									gnum = int.Parse(sgt[1]);
								if(gnum > 0)
									service = service + "[" + gnum.ToString() + "]";

								if(eht >= 0 && service != "none")
								{
									int pnum = 0;
									// The dump names the agent type (Ag_service[k]), k numbering its instances.
									for(int j=1; j<=TrailAgProcess; j++)
										if(((Trail.TrailInstaceAgent)agentProcs[j]).instanceType.name == mod1
											&& ((Trail.TrailInstaceAgent)agentProcs[j]).procIdInType == eht)
												pnum = j;

									// Adds the pending service for agent pnum, 0 if no instance
									// matches, at server onumber.
									trail.AddPendServiceAg(true, pnum, onumber, currServer, service);
								}

								ReadWrite.getSymbol(model_S);
							}
							else
							{
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(30);
									return;
								}

								ReadWrite.getSymbol(model_S);

								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(34);
									return;
								}

								ReadWrite.getSymbol(model_S);
							}
						}
						else
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STbrackOpen)
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(29);
									return;
								}

								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STbrackClose)
								{
									ReadWrite.rdOk = false;
									ReadWrite.DispError(13);
									return;
								}

								ReadWrite.getSymbol(model_S);
							}

							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STequals)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(30);
								return;
							}

							ReadWrite.getSymbol(model_S);

							if(ReadWrite.symbol.kind != ReadWrite.SymbolType.STident && ReadWrite.symbol.kind != ReadWrite.SymbolType.STnumber)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(35);
								return;
							}

							ReadWrite.getSymbol(model_S);
						}
					}
				}

				// Trailing section as in server mode; the "_dd" process marks the deadlocked
				// agent.
				while(ReadWrite.symbol.kind == ReadWrite.SymbolType.STnumber || ReadWrite.symbol.kind == ReadWrite.SymbolType.STangleOpen)
				{
					if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STnumber)
					{
						ReadWrite.getSymbol(model_S);
						if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STcolon)
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident && ReadWrite.symbol.text == "proc")
							{
								ReadWrite.getSymbol(model_S);
								if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STminus)
								{
									ReadWrite.getSymbol(model_S);
									if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STparOpen)
									{
										ReadWrite.getSymbol(model_S);
										if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STident)
										{
											string[] deadlp = ReadWrite.symbol.text.Split('_');
											if(deadlp[deadlp.Length-1] == "dd")
											{
												string ndeadl = deadlp[0];
												int ndept = 0;
												int ndig = 1;
												if(deadlp[1] == "")
												{
													if(deadlp.Length < 4)
													{
														ReadWrite.rdOk = false;
														ReadWrite.DispError(36);
														return;
													}
													if(! Model_S.isNumber(deadlp[2]))
													{
														ReadWrite.rdOk = false;
														ReadWrite.DispError(17);
														return;
													}
													ndeadl = ndeadl + "__" + deadlp[2];
													ndig = 3;
												}
												if(deadlp.Length >= ndig+1 && Model_S.isNumber(deadlp[ndig]))
													ndept = int.Parse(deadlp[ndig]);

												int dpnum = 0;
												// The claim names the agent type, matched as for
												// servers: an index is procIdInType, none any agent.
												for(int j=1; j<=TrailAgProcess; j++)
													if(((Trail.TrailInstaceAgent)agentProcs[j]).instanceType.name == ndeadl 
														&& (ndept == 0 || ((Trail.TrailInstaceAgent)agentProcs[j]).procIdInType == ndept))
														dpnum = j;

												// Marks the deadlock in the agent's column and
												// reports its label through agentName.
												trail.AddDeadlockAg(true, dpnum, "DEADLOCK !");

												agentName = trail.agents[dpnum];
												featureText = "Deadlock";
											}
											else
												ReadWrite.OmitToPar(model_S, 1);
										}
										else
											ReadWrite.OmitToPar(model_S, 1);
									}
									else
										ReadWrite.OmitToPar(model_S, 0);
								}
								else
									ReadWrite.OmitToPar(model_S, 0);
							}
							else
								ReadWrite.OmitToPar(model_S, 0);
						}
						else
							ReadWrite.OmitToPar(model_S, 0);
					}
					else
					{
						// Blocks opened by '<' are skipped through their '>'.
						do
						{
							ReadWrite.getSymbol(model_S);
							if(ReadWrite.symbol.kind == ReadWrite.SymbolType.STerror)
							{
								ReadWrite.rdOk = false;
								ReadWrite.DispError(23);
								return;
							}
						} while(ReadWrite.symbol.kind != ReadWrite.SymbolType.STangleClose);
						ReadWrite.getSymbol(model_S);
					}
				}
			}
		}

		/// <summary>
		/// Agent-mode viewer. The Trail is sized by server plus agent instances because both appear
		/// as columns. As in ViewTrail_Server, a Yes from Finish reparses the file into a new Trail
		/// with pdf true.
		/// </summary>
		public void ViewTrail_Agent(string path, bool pdf)
		{
			string agentName = "";
			string featureText = "";

			int instanceCount = 0;
			for(int i=0; i<model_S.serverVars.Count; i++)
				instanceCount = instanceCount + model_S.serverVars[i].servInstances.Count;
			for(int i=0; i<model_S.agentVars.Count; i++)
				instanceCount = instanceCount + model_S.agentVars[i].agInstances.Count;


			Trail trail = new Trail(model_S, null, null, null, null, pdf, instanceCount, Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)), "", "", true);

			CreateTrail_Agent(path, pdf, trail, ref agentName, ref featureText);

			DialogResult diaRes = trail.Finish();

			if(diaRes == DialogResult.Yes)
			{
				trail = new Trail(model_S, null, null, null, null, true, instanceCount, Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)), "", "", true);

				CreateTrail_Agent(path, true, trail, ref agentName, ref featureText);

				trail.Finish();
			}
		}

		/// <summary>
		/// Checks every row so the next run verifies all instances.
		/// </summary>
		private void allButton_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem it in typListView.Items)
				it.Checked = true;
		}

		/// <summary>
		/// Unchecks every row.
		/// </summary>
		private void noneButton_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem it in typListView.Items)
				it.Checked = false;
		}

		/// <summary>
		/// Saves the three path fields to the INI file in the executable's directory, loading it
		/// first when it exists so other settings remain. The old values are deleted before the new
		/// ones are added, so each key appears once.
		/// </summary>
		private void configButton_Click(object sender, System.EventArgs e)
		{
			Directories strukt;
			if(File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DedAn.INI")))
				strukt = new Directories(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DedAn.INI"));
			else
				strukt = new Directories();
			strukt.DeleteSetting("verif", "SpinPath");
			strukt.DeleteSetting("verif", "GCCpath");
			strukt.DeleteSetting("verif", "ModelPath");
			strukt.AddSetting("verif", "SpinPath", spinPathTextBox.Text);
			strukt.AddSetting("verif", "GCCpath", gccPathTextBox.Text);
			strukt.AddSetting("verif", "ModelPath", filePathTextBox.Text);
			strukt.SaveSettings(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DedAn.INI"));
		}

		/// <summary>
		/// Attached to fFairParamUpDown in InitializeComponent; runButton_Click reads the control's
		/// value directly.
		/// </summary>
		private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
		{
		
		}


		/// <summary>
		/// Disposes the designer's component container when disposing, then the form itself.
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
		/// This method is required for Windows.Forms Designer support.
		/// Do not change the contents of this method with the editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.spinPathTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.filePathTextBox = new System.Windows.Forms.TextBox();
			this.tempFileCheckBox = new System.Windows.Forms.CheckBox();
			this.typListView = new System.Windows.Forms.ListView();
			this.varColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.typeColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.resultColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.trailColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.runButton = new System.Windows.Forms.Button();
			this.allButton = new System.Windows.Forms.Button();
			this.noneButton = new System.Windows.Forms.Button();
			this.gccPathTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.promelaFileTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.stepCheckBox = new System.Windows.Forms.CheckBox();
			this.depthTextBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.fairCheckBox = new System.Windows.Forms.CheckBox();
			this.fFairCheckBox = new System.Windows.Forms.CheckBox();
			this.configButton = new System.Windows.Forms.Button();
			this.fFairParamUpDown = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).BeginInit();
			this.SuspendLayout();
			// label1
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "path to Spin";
			// spinPathTextBox
			this.spinPathTextBox.Location = new System.Drawing.Point(98, 12);
			this.spinPathTextBox.Name = "spinPathTextBox";
			this.spinPathTextBox.Size = new System.Drawing.Size(337, 20);
			this.spinPathTextBox.TabIndex = 5;
			// label2
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 67);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "path to file";
			// filePathTextBox
			this.filePathTextBox.Location = new System.Drawing.Point(98, 64);
			this.filePathTextBox.Name = "filePathTextBox";
			this.filePathTextBox.Size = new System.Drawing.Size(337, 20);
			this.filePathTextBox.TabIndex = 7;
			// tempFileCheckBox
			this.tempFileCheckBox.AutoSize = true;
			this.tempFileCheckBox.Location = new System.Drawing.Point(15, 116);
			this.tempFileCheckBox.Name = "tempFileCheckBox";
			this.tempFileCheckBox.Size = new System.Drawing.Size(121, 17);
			this.tempFileCheckBox.TabIndex = 8;
			this.tempFileCheckBox.Text = "create temporary file";
			this.tempFileCheckBox.UseVisualStyleBackColor = true;
			// typListView
			this.typListView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.typListView.CheckBoxes = true;
			this.typListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.varColumnHeader,
																						  this.typeColumnHeader,
																						  this.resultColumnHeader,
																						  this.trailColumnHeader});
			this.typListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.typListView.FullRowSelect = true;
			this.typListView.HideSelection = false;
			this.typListView.Location = new System.Drawing.Point(15, 172);
			this.typListView.MultiSelect = false;
			this.typListView.Name = "typListView";
			this.typListView.Size = new System.Drawing.Size(509, 208);
			this.typListView.TabIndex = 12;
			this.typListView.UseCompatibleStateImageBehavior = false;
			this.typListView.View = System.Windows.Forms.View.Details;
			// varColumnHeader
			this.varColumnHeader.Text = "SERVER VAR";
			this.varColumnHeader.Width = 105;
			// typeColumnHeader
			this.typeColumnHeader.Text = "PROMELA";
			this.typeColumnHeader.Width = 105;
			// resultColumnHeader
			this.resultColumnHeader.Text = "RESULT";
			// trailColumnHeader
			this.trailColumnHeader.Text = "COUNTEREXAMPLE";
			this.trailColumnHeader.Width = 338;
			// runButton
			this.runButton.Location = new System.Drawing.Point(386, 143);
			this.runButton.Name = "runButton";
			this.runButton.Size = new System.Drawing.Size(49, 23);
			this.runButton.TabIndex = 13;
			this.runButton.Text = "RUN";
			this.runButton.UseVisualStyleBackColor = true;
			this.runButton.Click += new System.EventHandler(this.runButton_Click);
			// allButton
			this.allButton.Location = new System.Drawing.Point(15, 143);
			this.allButton.Name = "allButton";
			this.allButton.Size = new System.Drawing.Size(51, 23);
			this.allButton.TabIndex = 14;
			this.allButton.Text = "ALL";
			this.allButton.UseVisualStyleBackColor = true;
			this.allButton.Click += new System.EventHandler(this.allButton_Click);
			// noneButton
			this.noneButton.Location = new System.Drawing.Point(73, 143);
			this.noneButton.Name = "noneButton";
			this.noneButton.Size = new System.Drawing.Size(51, 23);
			this.noneButton.TabIndex = 15;
			this.noneButton.Text = "NONE";
			this.noneButton.UseVisualStyleBackColor = true;
			this.noneButton.Click += new System.EventHandler(this.noneButton_Click);
			// gccPathTextBox
			this.gccPathTextBox.Location = new System.Drawing.Point(98, 38);
			this.gccPathTextBox.Name = "gccPathTextBox";
			this.gccPathTextBox.Size = new System.Drawing.Size(337, 20);
			this.gccPathTextBox.TabIndex = 17;
			// label3
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 41);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(65, 13);
			this.label3.TabIndex = 16;
			this.label3.Text = "path to GCC";
			// promelaFileTextBox
			this.promelaFileTextBox.Location = new System.Drawing.Point(98, 90);
			this.promelaFileTextBox.Name = "promelaFileTextBox";
			this.promelaFileTextBox.Size = new System.Drawing.Size(337, 20);
			this.promelaFileTextBox.TabIndex = 19;
			// label4
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 93);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(76, 13);
			this.label4.TabIndex = 18;
			this.label4.Text = "Promela model";
			// stepCheckBox
			this.stepCheckBox.AutoSize = true;
			this.stepCheckBox.Location = new System.Drawing.Point(441, 147);
			this.stepCheckBox.Name = "stepCheckBox";
			this.stepCheckBox.Size = new System.Drawing.Size(83, 17);
			this.stepCheckBox.TabIndex = 20;
			this.stepCheckBox.Text = "step by step";
			this.stepCheckBox.UseVisualStyleBackColor = true;
			// depthTextBox
			this.depthTextBox.Location = new System.Drawing.Point(264, 145);
			this.depthTextBox.Name = "depthTextBox";
			this.depthTextBox.Size = new System.Drawing.Size(102, 20);
			this.depthTextBox.TabIndex = 22;
			// label5
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(178, 148);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(69, 13);
			this.label5.TabIndex = 21;
			this.label5.Text = "search depth";
			// fairCheckBox
			this.fairCheckBox.AutoSize = true;
			this.fairCheckBox.Location = new System.Drawing.Point(430, 116);
			this.fairCheckBox.Name = "fairCheckBox";
			this.fairCheckBox.Size = new System.Drawing.Size(94, 17);
			this.fairCheckBox.TabIndex = 23;
			this.fairCheckBox.Text = "strong fairness";
			this.fairCheckBox.UseVisualStyleBackColor = true;
			// fFairCheckBox
			this.fFairCheckBox.AutoSize = true;
			this.fFairCheckBox.Location = new System.Drawing.Point(142, 116);
			this.fFairCheckBox.Name = "fFairCheckBox";
			this.fFairCheckBox.Size = new System.Drawing.Size(231, 17);
			this.fFairCheckBox.TabIndex = 24;
			this.fFairCheckBox.Text = "forced fairness in femporary file with param.:";
			this.fFairCheckBox.UseVisualStyleBackColor = true;
			// configButton
			this.configButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.configButton.Location = new System.Drawing.Point(442, 12);
			this.configButton.Name = "configButton";
			this.configButton.Size = new System.Drawing.Size(82, 26);
			this.configButton.TabIndex = 25;
			this.configButton.Text = "SAVE PATHS";
			this.configButton.UseVisualStyleBackColor = true;
			this.configButton.Click += new System.EventHandler(this.configButton_Click);
			// fFairParamUpDown
			this.fFairParamUpDown.Location = new System.Drawing.Point(379, 115);
			this.fFairParamUpDown.Maximum = new System.Decimal(new int[] {
																			 5,
																			 0,
																			 0,
																			 0});
			this.fFairParamUpDown.Name = "fFairParamUpDown";
			this.fFairParamUpDown.Size = new System.Drawing.Size(38, 20);
			this.fFairParamUpDown.TabIndex = 27;
			this.fFairParamUpDown.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
			// SpinVerif
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(536, 392);
			this.Controls.Add(this.fFairParamUpDown);
			this.Controls.Add(this.configButton);
			this.Controls.Add(this.fFairCheckBox);
			this.Controls.Add(this.fairCheckBox);
			this.Controls.Add(this.depthTextBox);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.stepCheckBox);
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
			this.Name = "SpinVerif";
			this.Text = "Spin Verification";
			((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
