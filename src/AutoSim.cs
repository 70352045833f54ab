/*
 * Runs a step-by-step simulation of server automata in a window. The constructor builds one
 * bordered, draggable panel per server instance, and each panel paints its own states and arcs. It
 * also fills each panel's message list from the initial server and service of every agent
 * instance. Clicking a panel lists its current state and outgoing arcs in statePanel;
 * double-clicking an arc that matches a pending message consumes that message, moves the automaton
 * to the arc's new state and may forward the message to another automaton. An automaton's index in
 * automata is also its panel Tag and its labels' Tags, and every handler relies on that.
 */
namespace DedAn {
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


public class AutoSim : System.Windows.Forms.Form {
	/// <summary>
	/// One simulated server instance. It holds the automaton built for it, its panel and labels,
	/// the current state, the initial state name and index that Reset restores, and the agent
	/// messages waiting at it.
	/// </summary>
	protected class Auto {
		public List<AutoShape.Arc> arcs;
		public List<AutoShape.State> states;
		public List<Model_S.State> stateList;
		public Model_S.ServerVar servVar;
		/// <summary>
		/// Instance index. It is 0 when the server variable's count is 0, otherwise the instance's
		/// servInd; names and messages are matched on it.
		/// </summary>
		public int ind;
		public Model_S.ServerType servType;
		public Panel panel;
		public AutoShape.TransparentLabel autoNameLab;
		public string iniSt;
		public int iniInd;
		public AutoShape.State currState;
		/// <summary>
		/// Painted with the black pen and 6-pixel arrow arms; every other arc uses the grey pen and
		/// 4-pixel arms.
		/// </summary>
		public AutoShape.Arc chosenArc;
		public List<Message> messages;
		public AutoShape.TransparentLabel messLab;
		/// <summary>
		/// An agent instance waiting at this automaton for a service. Each index is 0 when the name
		/// carries none, which is also how DispMessages and DispSelState read it.
		/// </summary>
		public class Message {
			public string agent;
			public int agInd;
			public string service;
			public int serviceInd;
		};
	};
	
	private Model_S model_S;
	/// <summary>
	/// Kept in panel-creation order, so AddPanel can tag each new panel with automata.Count just
	/// before adding it.
	/// </summary>
	protected List<Auto> automata;
	/// <summary>
	/// Both pens are 2 pixels wide with round caps; penSelArc differs only in colour and is used
	/// for chosenArc.
	/// </summary>
	private Pen penArc;
	private Pen penSelArc;
	private System.Windows.Forms.Panel simPanel;
	private System.ComponentModel.IContainer components = null;
	
	/// <summary>
	/// The window without automata; the agent view's simulation adds its own.
	/// </summary>
	protected AutoSim(Model_S model_S, string title) {
		InitializeComponent();
		penArc = new Pen(Color.DarkGray, 2);
		penArc.StartCap = LineCap.Round;
		penArc.EndCap = LineCap.Round;
		penSelArc = new Pen(Color.Black, 2);
		penSelArc.StartCap = LineCap.Round;
		penSelArc.EndCap = LineCap.Round;
		
		this.model_S = model_S;
		
		Text = title;
		automata = new List<Auto>();
		ControlMoverOrResizer.WorkType = ControlMoverOrResizer.MoveOrResize.MoveAndResize;
		ControlMoverOrResizer.Init(panel1);
	}

	/// <summary>
	/// Builds the automaton of each server instance from one shared AutoShape builder. Each result
	/// is placed as a panel in rows across simPanel. Agent messages are then attached to the
	/// automata named by each agent's initial server.
	/// </summary>
	public AutoSim(Model_S model_S) : this(model_S, "Simulation on individual server automata") {
		Point maxNextPos;
		maxNextPos = new Point(0,0);
		Point prevPos;
		prevPos = new Point(0,0);
		AutoShape auto_S = new AutoShape(model_S, "", new List<Model_S.Action>());
		for (int i = 0; i < model_S.serverVars.Count; i++) {
			int count;
			if (model_S.serverVars[i].count == 0)
				count = 1;
			else
				count = model_S.serverVars[i].count;
			// Takes the first server type whose name matches; if none does, serverType stays null
			// and is passed on as such.
			Model_S.ServerType serverType = null;
			for (int j = 0; j < model_S.serverTypes.Count && serverType == null; j++)
				if (model_S.serverTypes[j].name == model_S.serverVars[i].serverType)
					serverType = model_S.serverTypes[j];
				for (int j = 0; j < model_S.serverVars[i].servInstances.Count; j++) {
					Auto auto = new Auto();
					auto.servVar = model_S.serverVars[i];
					if (model_S.serverVars[i].count == 0)
						auto.ind = 0;
					else
						auto.ind = model_S.serverVars[i].servInstances[j].servInd;
					auto.servType = serverType;
					auto.messages = new List<Auto.Message>();
					
					Panel panel = new Panel();
					panel.Location = new Point(maxNextPos.X, maxNextPos.Y);
					
					// Runs for each instance before its automaton is built.
					Conversion.expandActionsServVar(model_S, model_S.serverVars[i], 
						model_S.serverVars[i].servInstances[j], true, true, true);
					// The builder is reused for every instance, so stateList is cleared first; the
					// new Auto then takes the builder's states, arcs and stateList as they stand
					// after this build.
					auto_S.stateList = null;
					auto_S.BuildAutomaton(serverType, model_S.globalActions, panel);

					auto.stateList = auto_S.stateList;
					auto.states = auto_S.states;
					// The initial state text is split into name and index, e.g. "q[2]" into "q"
					// and 2, presumably. Only a state matching both becomes currState; if several
					// match, the last one wins, and if none does, currState stays null.
					string sinSt = model_S.serverVars[i].servInstances[j].iniState;
					int sinInd = 0;
					Model_S.ExtractNameInd(ref sinSt, ref sinInd);
					foreach (AutoShape.State state in auto.states)
						if (state.state.name == sinSt && state.ind == sinInd) {
							auto.currState = state;
							auto.iniSt = sinSt;
							auto.iniInd = sinInd;
						}
					auto.arcs = auto_S.arcs;
					auto.panel = panel;
					string name = auto.servVar.name;
					// Only indexed server variables show an index, e.g. "S[1]", while a variable
					// with count 0 shows just "S".
					if (auto.servVar.count > 0)
						name += "[" + auto.ind.ToString() + "]";
					AddPanel(auto, name, ref maxNextPos, ref prevPos);
				}
		}
		auto_S = null;
		// Each agent instance becomes one message on every automaton whose name and index equal
		// its initial server. Its service name and index come from iniService split the same way.
		for (int i = 0; i < model_S.agentVars.Count; i++) {
			for (int j = 0; j < model_S.agentVars[i].agInstances.Count; j++) {
				var agInst = model_S.agentVars[i].agInstances[j];
				string iniServer = agInst.iniServer;
				int iniServInd = 0;
				Model_S.ExtractNameInd(ref iniServer, ref iniServInd);
				string iniService = agInst.iniService;
				int iniServServInd = 0;
				Model_S.ExtractNameInd(ref iniService, ref iniServServInd);
				for (int k = 0; k < automata.Count; k++)
					if (automata[k].servVar.name == iniServer && automata[k].ind == iniServInd) {
						Auto.Message message = new Auto.Message();
						message.agent = model_S.agentVars[i].name;
						message.agInd = model_S.agentVars[i].agInstances[j].agInd;
						message.service = iniService;
						message.serviceInd = iniServServInd;
						automata[k].messages.Add(message);
					}
			}
		}
		// Message labels are created only after all agents have been placed, so the first
		// DispMessages shows the full start situation. The label stops short of the states at
		// x = 100, which it would hide.
		for (int i = 0; i < automata.Count; i++) {
			AutoShape.TransparentLabel messLab = new AutoShape.TransparentLabel();
			messLab.ForeColor = Color.Green;
			messLab.Location = new Point(0, 30);
			messLab.Size = new Size(90, 250);
			messLab.Tag = i;
			messLab.MouseClick += new System.Windows.Forms.MouseEventHandler(lab_Click);
			automata[i].panel.Controls.Add(messLab);
			automata[i].messLab = messLab;
			DispMessages(i);
		}
	}
	/// <summary>
	/// Sizes the automaton's panel to its states, places it after the earlier panels, hooks its
	/// handlers and adds it to the list with a name label that also drags it.
	/// </summary>
	protected void AddPanel(Auto auto, string name, ref Point maxNextPos, ref Point prevPos) {
		// The panel size follows selState. selState starts at (100,100) and is replaced by a
		// state's position, raised to at least 100 per axis, whenever that position lies beyond
		// selState on either axis. States at (300,50) then (150,400) give (300,100) then
		// (150,400), so the panel becomes 200 by 450.
		Panel panel = auto.panel;
		Point selState = new Point(100, 100);
		foreach (AutoShape.State state in auto.states) {
			int x = state.statePos.X;
			int y = state.statePos.Y;
			if (x < selState.X)
				x = selState.X;
			if (y < selState.Y)
				y = selState.Y;
			if (x > selState.X || y > selState.Y)
				selState = new Point(x, y);
		}
		panel.Size = new Size(selState.X+50, selState.Y+50);
		// Wraps to a new row when the panel would pass simPanel's right edge. The new row starts
		// at the bottom of the previously placed panel, not of the tallest panel in the row.
		if (maxNextPos.X + panel.Width > simPanel.Width)
			maxNextPos = new Point(0, prevPos.Y);
		panel.Location = maxNextPos;
		// Runs before this panel is added, so automata.Count covers exactly the earlier panels.
		// Any shift it makes is reflected in prevPos and maxNextPos below.
		CheckOverlapping(panel, automata.Count);
		prevPos = new Point(panel.Location.X + panel.Width, panel.Location.Y + panel.Height);
		maxNextPos = new Point(panel.Location.X + panel.Width, panel.Location.Y);
		panel.BorderStyle = BorderStyle.FixedSingle;
		panel.Paint += new PaintEventHandler(panel_Paint);
		panel.Move += new System.EventHandler(panel_Move);
		panel.Resize += new System.EventHandler(panel_Resize);
		panel.MouseClick += new MouseEventHandler(panel_Click);
		// This Tag is the index the Auto gets in the Add below; panel_Paint, panel_Click and the
		// labels read it back.
		panel.Tag = automata.Count;
		
		ControlMoverOrResizer.Init(panel);
		automata.Add(auto);
		simPanel.Controls.Add(panel);

		AutoShape.TransparentLabel avarLab = new AutoShape.TransparentLabel();
		avarLab.Location = new Point(0, 0);
		avarLab.Size = new Size(150, 25);
		avarLab.Text = name;
		avarLab.Font = 
			new Font(avarLab.Font.FontFamily, 13f, FontStyle.Bold);
		avarLab.ForeColor = Color.Red;
		// Shares the panel's index, so clicking the name selects the automaton and pressing on it
		// drags the whole panel.
		avarLab.Tag = panel.Tag;
		avarLab.MouseClick += new System.Windows.Forms.MouseEventHandler(lab_Click);
		avarLab.MouseDown += new System.Windows.Forms.MouseEventHandler(lab_MouseDown);
		panel.Controls.Add(avarLab);
		auto.autoNameLab = avarLab;
	}
	/// <summary>
	/// First grows the label 5 pixels at a time until the text height fits. Then shrinks the font
	/// 0.5 points at a time, switching it to Arial, until the width fits. The height is not
	/// rechecked after the font shrinks.
	/// </summary>
	protected void CheckLabSize(Label lab) {
		while (lab.Height < TextRenderer.MeasureText(lab.Text, lab.Font).Height)
			lab.Height += 5;
		while (lab.Width < TextRenderer.MeasureText(lab.Text, lab.Font).Width)
			lab.Font = new Font("Arial", lab.Font.Size - 0.5f);
	}
	/// <summary>
	/// Same fitting rule as CheckLabSize, applied to the transparent message labels.
	/// </summary>
	void CheckTransLabSize(AutoShape.TransparentLabel lab) {
		while (lab.Height < TextRenderer.MeasureText(lab.Text, lab.Font).Height)
			lab.Height += 5;
		while (lab.Width < TextRenderer.MeasureText(lab.Text, lab.Font).Width)
			lab.Font = new Font("Arial", lab.Font.Size - 0.5f);
	}
	/// <summary>
	/// Rebuilds the message label with one line per message, written as
	/// agent[agInd].service[serviceInd]. An index is omitted when it is 0, so agent "A" with index
	/// 2 and service "s" with index 0 gives "A[2].s".
	/// </summary>
	void DispMessages(int ind) {
		automata[ind].messLab.Text = "";
		for (int i = 0; i < automata[ind].messages.Count; i++) {
			if (automata[ind].messLab.Text != "") 
				automata[ind].messLab.Text += "\n";
			automata[ind].messLab.Text += automata[ind].messages[i].agent;
			if (automata[ind].messages[i].agInd > 0)
				automata[ind].messLab.Text += "[" + 
					automata[ind].messages[i].agInd.ToString() + "]";
			automata[ind].messLab.Text += "." + automata[ind].messages[i].service;
			if (automata[ind].messages[i].serviceInd > 0)
				automata[ind].messLab.Text += "[" + 
					automata[ind].messages[i].serviceInd.ToString() + "]";
		}
		CheckTransLabSize(automata[ind].messLab);
	}
	/// <summary>
	/// Pushes the panel down by the intersection height of each of the first prev panels it
	/// overlaps. The test rectangle stays at the starting position, so later checks do not see
	/// earlier shifts. A panel at y 0, height 100, over an earlier one spanning y 80 to 150 moves
	/// down 20 to y 20.
	/// </summary>
	void CheckOverlapping(Panel panel, int prev) {
		Rectangle rPrev = new Rectangle(panel.Location, panel.Size);
		for (int i = 0; i < prev; i++) {
			Rectangle r = new Rectangle(automata[i].panel.Location, automata[i].panel.Size);
			if (rPrev.IntersectsWith(r)) {
				Rectangle ri = Rectangle.Intersect(rPrev, r);
				panel.Location = 
					new Point(panel.Location.X, panel.Location.Y + ri.Height);
			}
		}
	}
	protected override void Dispose(bool disposing) {
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}
	/// <summary>
	/// Designer layout. stateSizeUpDown sets the state circle diameter (5 to 20, default 9). panel1
	/// is a hidden template panel, and the nail controls are hidden.
	/// </summary>
	private void InitializeComponent() {
		this.simPanel = new System.Windows.Forms.Panel();
		this.panel1 = new System.Windows.Forms.Panel();
		this.reorgButton = new System.Windows.Forms.Button();
		this.statePanel = new System.Windows.Forms.Panel();
		this.toolsTabControl = new System.Windows.Forms.TabControl();
		this.arcsTabPage = new System.Windows.Forms.TabPage();
		this.allStructTabPage = new System.Windows.Forms.TabPage();
		this.label3 = new System.Windows.Forms.Label();
		this.stateSizeUpDown = new System.Windows.Forms.NumericUpDown();
		this.label1 = new System.Windows.Forms.Label();
		this.nailSizeUpDown = new System.Windows.Forms.NumericUpDown();
		this.propLabel1 = new System.Windows.Forms.Label();
		this.resetButton = new System.Windows.Forms.Button();
		this.simPanel.SuspendLayout();
		this.toolsTabControl.SuspendLayout();
		this.arcsTabPage.SuspendLayout();
		this.allStructTabPage.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.stateSizeUpDown)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.nailSizeUpDown)).BeginInit();
		this.SuspendLayout();
		// 
		// simPanel
		// 
		this.simPanel.Anchor = ((AnchorStyles)(((((AnchorStyles.Top | AnchorStyles.Bottom) 
					| AnchorStyles.Left) 
					| AnchorStyles.Right))));
		this.simPanel.AutoScroll = true;
		this.simPanel.Controls.Add(this.panel1);
		this.simPanel.Location = new System.Drawing.Point(267, 1);
		this.simPanel.Name = "simPanel";
		this.simPanel.Size = new System.Drawing.Size(657, 391);
		this.simPanel.TabIndex = 0;
		// 
		// panel1
		// 
		this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.panel1.Location = new System.Drawing.Point(18, 24);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(200, 100);
		this.panel1.TabIndex = 0;
		this.panel1.Visible = false;
		this.panel1.Paint += panel_Paint;
		this.panel1.Move += new System.EventHandler(panel_Move);
		this.panel1.Resize += new System.EventHandler(panel_Resize);
		// 
		// reorgButton
		// 
		this.reorgButton.Location = new System.Drawing.Point(12, 12);
		this.reorgButton.Name = "reorgButton";
		this.reorgButton.Size = new System.Drawing.Size(75, 23);
		this.reorgButton.TabIndex = 1;
		this.reorgButton.Text = "Reorganize";
		this.reorgButton.UseVisualStyleBackColor = true;
		this.reorgButton.Click += new System.EventHandler(this.reorgButton_Click);
		// 
		// statePanel
		// 
		this.statePanel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
					| AnchorStyles.Left)));
		this.statePanel.AutoScroll = true;
		this.statePanel.Location = new System.Drawing.Point(0, 3);
		this.statePanel.Name = "statePanel";
		this.statePanel.Size = new System.Drawing.Size(234, 340);
		this.statePanel.TabIndex = 1;
		this.toolsTabControl.Alignment = TabAlignment.Left;
		this.toolsTabControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
			| AnchorStyles.Left)));
		// 
		// toolsTabControl
		// 
		this.toolsTabControl.Controls.Add(this.arcsTabPage);
		this.toolsTabControl.Controls.Add(this.allStructTabPage);
		this.toolsTabControl.Location = new System.Drawing.Point(2, 41);
		this.toolsTabControl.Multiline = true;
		this.toolsTabControl.Name = "toolsTabControl";
		this.toolsTabControl.SelectedIndex = 0;
		this.toolsTabControl.Size = new System.Drawing.Size(264, 351);
		this.toolsTabControl.TabIndex = 2;
		// 
		// arcsTabPage
		// 
		this.arcsTabPage.Controls.Add(this.statePanel);
		this.arcsTabPage.Location = new System.Drawing.Point(23, 4);
		this.arcsTabPage.Name = "arcsTabPage";
		this.arcsTabPage.Padding = new System.Windows.Forms.Padding(3);
		this.arcsTabPage.Size = new System.Drawing.Size(237, 343);
		this.arcsTabPage.TabIndex = 2;
		this.arcsTabPage.Text = "Transitions";
		this.arcsTabPage.UseVisualStyleBackColor = true;
		// 
		// allStructTabPage
		// 
		this.allStructTabPage.BackColor = System.Drawing.Color.Gainsboro;
		this.allStructTabPage.Controls.Add(this.label3);
		this.allStructTabPage.Controls.Add(this.stateSizeUpDown);
		this.allStructTabPage.Controls.Add(this.label1);
		this.allStructTabPage.Controls.Add(this.nailSizeUpDown);
		this.allStructTabPage.Controls.Add(this.propLabel1);
		this.allStructTabPage.Location = new System.Drawing.Point(23, 4);
		this.allStructTabPage.Name = "allStructTabPage";
		this.allStructTabPage.Padding = new System.Windows.Forms.Padding(3);
		this.allStructTabPage.Size = new System.Drawing.Size(237, 343);
		this.allStructTabPage.TabIndex = 1;
		this.allStructTabPage.Tag = "1";
		this.allStructTabPage.Text = "All structures";
		this.allStructTabPage.UseVisualStyleBackColor = true;
		// 
		// label3
		// 
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(9, 8);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(53, 13);
		this.label3.TabIndex = 328;
		this.label3.Text = "State size";
		// 
		// stateSizeUpDown
		// 
		this.stateSizeUpDown.Location = new System.Drawing.Point(97, 6);
		this.stateSizeUpDown.Maximum = new decimal(new Int32[] {
					20, 
					0, 
					0, 
					0});
		this.stateSizeUpDown.Minimum = new decimal(new Int32[] {
					5, 
					0, 
					0, 
					0});
		this.stateSizeUpDown.Name = "stateSizeUpDown";
		this.stateSizeUpDown.Size = new System.Drawing.Size(56, 20);
		this.stateSizeUpDown.TabIndex = 327;
		this.stateSizeUpDown.Value = 9;
		this.stateSizeUpDown.ValueChanged +=
			new System.EventHandler(this.stateSizeUpDown_ValueChanged);
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(9, 34);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(63, 13);
		this.label1.TabIndex = 324;
		this.label1.Text = "Nail diverge";
		this.label1.Visible = false;
		// 
		// nailSizeUpDown
		// 
		this.nailSizeUpDown.Location = new System.Drawing.Point(97, 32);
		this.nailSizeUpDown.Maximum = new decimal(new Int32[] {
					20, 
					0, 
					0, 
					0});
		this.nailSizeUpDown.Name = "nailSizeUpDown";
		this.nailSizeUpDown.Size = new System.Drawing.Size(56, 20);
		this.nailSizeUpDown.TabIndex = 323;
		this.nailSizeUpDown.Visible = false;
		// 
		// propLabel1
		// 
		this.propLabel1.AutoSize = true;
		this.propLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.propLabel1.Font =
			new System.Drawing.Font("Microsoft Sans Serif", 10.25F,
				FontStyle.Regular, GraphicsUnit.Point,
				((Byte)(238)));
		this.propLabel1.Location = new System.Drawing.Point(9, 569);
		this.propLabel1.Name = "propLabel1";
		this.propLabel1.Size = new System.Drawing.Size(14, 19);
		this.propLabel1.TabIndex = 100;
		this.propLabel1.Text = " ";
		// 
		// resetButton
		// 
		this.resetButton.Location = new System.Drawing.Point(93, 12);
		this.resetButton.Name = "resetButton";
		this.resetButton.Size = new System.Drawing.Size(83, 23);
		this.resetButton.TabIndex = 1;
		this.resetButton.Text = "Reset";
		this.resetButton.UseVisualStyleBackColor = true;
		this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
		// 
		// AutoSim
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(924, 393);
		this.Controls.Add(this.resetButton);
		this.Controls.Add(this.toolsTabControl);
		this.Controls.Add(this.reorgButton);
		this.Controls.Add(this.simPanel);
		this.Name = "AutoSim";
		this.Text = "AutoSim";
		this.simPanel.ResumeLayout(false);
		this.toolsTabControl.ResumeLayout(false);
		this.arcsTabPage.ResumeLayout(false);
		this.allStructTabPage.ResumeLayout(false);
		this.allStructTabPage.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.stateSizeUpDown)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.nailSizeUpDown)).EndInit();
		this.ResumeLayout(false);
	}
	
	private System.Windows.Forms.Button reorgButton;

	/// <summary>
	/// Holds the selected automaton's pink state label followed by one label per outgoing arc.
	/// Highlight empties it.
	/// </summary>
	protected System.Windows.Forms.Panel statePanel;

	private System.Windows.Forms.TabControl toolsTabControl;
	private System.Windows.Forms.TabPage arcsTabPage;
	private System.Windows.Forms.TabPage allStructTabPage;

	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.NumericUpDown stateSizeUpDown;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.NumericUpDown nailSizeUpDown;

	private Label propLabel1;
	private System.Windows.Forms.Panel panel1;
	private System.Windows.Forms.Button resetButton;

	/// <summary>
	/// Draws the visual-style status gripper in a 20-pixel square at the form's bottom-right
	/// corner. It draws nothing when the current theme lacks that element.
	/// </summary>
	public void DrawGripper(PaintEventArgs e)
	{
		if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Status.Gripper.Normal))
		{
			var renderer =
				new VisualStyleRenderer(VisualStyleElement.Status.Gripper.Normal);
			var rect =
				new Rectangle(Width - 20 + 2, Height - 20,
						20, 20);
			renderer.DrawBackground(e.Graphics, rect);
		}
	}
		
	private void picAvatar_Paint(object sender, PaintEventArgs e)
	{
		DrawGripper(e);
	}
	
	/// <summary>
	/// Repaints one automaton panel. Each arc is drawn as two straight segments through the bend
	/// point from AutoShape.PlaceNail, with an arrowhead at the middle of the second segment. All
	/// coordinates are shifted by AutoScrollPosition.
	/// </summary>
	private void panel_Paint(object sender, PaintEventArgs e) {
		e.Graphics.Clear(((Panel)sender).BackColor);
		Rectangle barea = new Rectangle(0, 0, ((Panel)sender).Width, ((Panel)sender).Height);
		ControlPaint.DrawSizeGrip(e.Graphics, SystemColors.Control, barea.Width - 10, barea.Height - 10, 10, 10);
		// Child labels are invalidated so the transparent labels redraw over the freshly cleared
		// background.
		foreach (Control control in ((Panel)sender).Controls) {
			control.Invalidate();
		}

		int ind;
		ind = (int)((Panel)sender).Tag;
		bool hideAct;
		hideAct = false;
		foreach (AutoShape.Arc arc_ in automata[ind].arcs) {
			if (!hideAct) {
				Pen pen;
				// lw1 is the length of each arrowhead arm: 4 for ordinary arcs and 6 for
				// chosenArc.
				long lw;
				long lw1;
				if (arc_ != automata[ind].chosenArc) {
					pen = penArc;
					lw = 2;
					lw1 = 4;
				}
				else {
					pen = penSelArc;
					lw = 4;
					lw1 = 6;
				}
				long xFrom, yFrom;
				long xTo, yTo;
				if (arc_.from.X > arc_.to.X) {
					xTo = arc_.to.X;
					xFrom = arc_.from.X;
				}
				else {
					xFrom = arc_.from.X;
					xTo = arc_.to.X;
				}
				long yFromFrom, yFromTo;
				if (arc_.from.Y > arc_.to.Y) {
					yFromTo = arc_.to.Y;
					yFromFrom = arc_.from.Y;
				}
				else {
					yFromFrom = arc_.from.Y;
					yFromTo = arc_.to.Y;
				}
				long h, w;
				long hx, hy;
				h = arc_.from.X;
				w = arc_.to.X;
				hx = arc_.from.Y;
				hy = arc_.to.Y;
				float slFrom;
				slFrom = (float)hx - hy;
				float slTo;
				slTo = (float)w - h;
				int sdiry, sdirx;
				if (slFrom == 0)
					sdiry = 0;
				else if (slFrom > 0)
					sdiry = -1;
				else
					sdiry = +1;
				if (slTo == 0)
					sdirx = 0;
				else if (slTo > 0)
					sdirx = -1;
				else
					sdirx = +1;
				long x1From, y1From;
				float c2From;
				float dy, dx;
				Point pn_ = AutoShape.PlaceNail(arc_, automata[ind].chosenArc, 0);
				// Pass 0 draws from the source state to the bend point, and pass 1 from the bend
				// point to the target; only pass 1 gets an arrowhead.
				for (int t = 0; t <= 1; t++) {
					if (t == 0) {
						xFrom = arc_.from.X;
						xTo = pn_.X;
						yFrom = arc_.from.Y;
						yTo = pn_.Y;
					}	
					else {
						xFrom = pn_.X;
						xTo = arc_.to.X;
						yFrom = pn_.Y;
						yTo = arc_.to.Y;
					}
					e.Graphics.DrawLine(pen, xFrom + ((Panel)sender).AutoScrollPosition.X, yFrom + ((Panel)sender).AutoScrollPosition.Y, xTo + ((Panel)sender).AutoScrollPosition.X, yTo + ((Panel)sender).AutoScrollPosition.Y);
					// dy is measured upward (start minus end in screen y), so dy > 0 means the
					// segment rises on screen.
					dy = yFrom - yTo;
					dx = xTo - xFrom;
					h = xFrom;
					w = xTo;
					hx = yFrom;
					hy = yTo;
					if (t == 1) {
						// A zero-length second segment happens when the bend point equals the
						// target; it has no direction, so no head is drawn.
						if (dy == 0 && dx == 0)
						{ // empty segment, no arrow head
							continue;
						}

						if (dx == 0) { // vertical
							// The tip sits at the segment's midpoint. For a segment from (10,50)
							// to (10,10), dx is 0 and dy is 40, giving tip (10,30) with both arms
							// below it, so the head points up.
							x1From = System.Convert.ToInt64(h + dx / 2.0);
							y1From = System.Convert.ToInt64(hx + (-dy / 2.0));
							if (dy > 0) {
								e.Graphics.DrawLine(pen, x1From - lw1 + ((Panel)sender).AutoScrollPosition.X, y1From + lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
								e.Graphics.DrawLine(pen, x1From + lw1 + ((Panel)sender).AutoScrollPosition.X, y1From + lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
							} else {
								e.Graphics.DrawLine(pen, x1From - lw1 + ((Panel)sender).AutoScrollPosition.X, y1From - lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
								e.Graphics.DrawLine(pen, x1From + lw1 + ((Panel)sender).AutoScrollPosition.X, y1From - lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
							}
						} else if (dy == 0) { // horizontal
							x1From = System.Convert.ToInt64(h + dx / 2.0);
							y1From = System.Convert.ToInt64(hx + (-dy / 2.0));
							if (dx > 0) {
								e.Graphics.DrawLine(pen, x1From - lw1 + ((Panel)sender).AutoScrollPosition.X, y1From - lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
								e.Graphics.DrawLine(pen, x1From - lw1 + ((Panel)sender).AutoScrollPosition.X, y1From + lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
							} else {
								e.Graphics.DrawLine(pen, x1From + lw1 + ((Panel)sender).AutoScrollPosition.X, y1From - lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
								e.Graphics.DrawLine(pen, x1From + lw1 + ((Panel)sender).AutoScrollPosition.X, y1From + lw1 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
							}
						} else { // diagonal
							// Both dx and dy are nonzero here, so the float divisions below never
							// divide by zero. Steep segments (|dy| > |dx|) step the arm start lw1
							// along x, and flatter ones step it along y. Each arm is then drawn to
							// the midpoint tip.
							x1From = System.Convert.ToInt64(h + dx / 2.0);
							y1From = System.Convert.ToInt64(hx + (-dy / 2.0));
							c2From = System.Convert.ToSingle(-dx / dy * x1From + y1From);
							if (Math.Abs(dy) > Math.Abs(dx)) {
								long x3;
								if (dx > 0)
									x3 = x1From - lw1;
								else
									x3 = x1From + lw1;
								long y3;
								y3 = System.Convert.ToInt64(dx / dy * x3 + c2From);
								long y4;
								if (dy > 0)
									y4 = y3 + lw1;
								else
									y4 = y3 - lw1;
								float c3;
								c3 = System.Convert.ToSingle(dy / dx * x3 + y3);
								long x4;
								x4 = System.Convert.ToInt64(-dx / dy * (y4 - c3));
								e.Graphics.DrawLine(pen, x4 + ((Panel)sender).AutoScrollPosition.X, y4 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
								if (dx > 0)
									x3 = x1From + lw1;
								else
									x3 = x1From - lw1;
								y3 = System.Convert.ToInt64(dx / dy * x3 + c2From);
								if (dy > 0)
									y4 = y3 + lw1;
								else
									y4 = y3 - lw1;
								c3 = System.Convert.ToSingle(dy / dx * x3 + y3);
								x4 = System.Convert.ToInt64(-dx / dy * (y4 - c3));
								e.Graphics.DrawLine(pen, x4 + ((Panel)sender).AutoScrollPosition.X, y4 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
							} else {
								long y3;
								if (dy > 0)
									y3 = y1From - lw1;
								else
									y3 = y1From + lw1;
								long x3;
								x3 = System.Convert.ToInt64(dy / dx * (y3 - c2From));
								long x4;
								if (dx < 0)
									x4 = x3 + lw1;
								else
									x4 = x3 - lw1;
								float c3;
								c3 = System.Convert.ToSingle(dy / dx * x3 + y3);
								long y4;
								y4 = System.Convert.ToInt64(-dy / dx * x4 + c3);
								e.Graphics.DrawLine(pen, x4 + ((Panel)sender).AutoScrollPosition.X, y4 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
								if (dy > 0)
									y3 = y1From + lw1;
								else
									y3 = y1From - lw1;
								x3 = System.Convert.ToInt64(dy / dx * (y3 - c2From));
								if (dx < 0)
									x4 = x3 + lw1;
								else
									x4 = x3 - lw1;
								c3 = System.Convert.ToSingle(dy / dx * x3 + y3);
								y4 = System.Convert.ToInt64(-dy / dx * x4 + c3);
								e.Graphics.DrawLine(pen, x4 + ((Panel)sender).AutoScrollPosition.X, y4 + ((Panel)sender).AutoScrollPosition.Y, x1From + ((Panel)sender).AutoScrollPosition.X, y1From + ((Panel)sender).AutoScrollPosition.Y);
							}
						}
					}
				}
			}
			// This loop sits inside the arc loop, so states are repainted after every arc and stay
			// on top of the lines. A panel with no arcs paints no states. The current state is
			// blue, the others red, each a circle of the chosen size centred on statePos.
			foreach (AutoShape.State st in automata[ind].states) {
				if (st == automata[ind].currState)
					e.Graphics.FillEllipse(Brushes.Blue, 
						new Rectangle(st.statePos.X - (int)stateSizeUpDown.Value / 2 + ((Panel)sender).AutoScrollPosition.X, 
						st.statePos.Y - (int)stateSizeUpDown.Value / 2 + ((Panel)sender).AutoScrollPosition.Y,
						(int)stateSizeUpDown.Value, (int)stateSizeUpDown.Value));
				else
					e.Graphics.FillEllipse(Brushes.Red,
						new Rectangle(st.statePos.X - (int)stateSizeUpDown.Value / 2 + ((Panel)sender).AutoScrollPosition.X, 
						st.statePos.Y - (int)stateSizeUpDown.Value / 2 + ((Panel)sender).AutoScrollPosition.Y,
						(int)stateSizeUpDown.Value, (int)stateSizeUpDown.Value));
			}
		}
	}

	/// <summary>
	/// Arcs are painted, not controls, so a moved or resized panel must repaint them itself.
	/// </summary>
	void panel_Move(object sender, System.EventArgs e) {
		((Panel)sender).Invalidate();
	}
	
	void panel_Resize(object sender, EventArgs e) {
		((Panel)sender).Invalidate();
	}
	
	void panel_Click(object sender, MouseEventArgs e) {
		DispSelState((int)((Panel)sender).Tag);
	}
	/// <summary>
	/// Labels with a Tag forward the click to their automaton's panel, so clicking a name or
	/// message list selects that automaton.
	/// </summary>
	void lab_Click(object sender, MouseEventArgs e) {
		if (((AutoShape.TransparentLabel)sender).Tag != null)
			panel_Click(automata[(int)((AutoShape.TransparentLabel)sender).Tag].panel, e);
	}
	/// <summary>
	/// Hands the label press to ControlMoverOrResizer with the owning panel, so dragging the name
	/// moves the panel.
	/// </summary>
	void lab_MouseDown(object sender, MouseEventArgs e) {
		if (((AutoShape.TransparentLabel)sender).Tag != null)
			ControlMoverOrResizer.StartMovingOrResizing(automata[(int)((AutoShape.TransparentLabel)sender).Tag].panel, e);
	}
	
	/// <summary>
	/// Lays all panels out again in list order, using the same row-wrapping rule as AddPanel. Each
	/// panel is checked for overlap only against the panels placed before it.
	/// </summary>
	private void reorgButton_Click(object sender, EventArgs e) {
		Point maxNextPos;
		maxNextPos = new Point(0,0);
		Point prevPos;
		prevPos = new Point(0,0);
		int i = 0;
		while (i < automata.Count) {
			if (maxNextPos.X + automata[i].panel.Width > simPanel.Width)
				maxNextPos = new Point(0, prevPos.Y);
			automata[i].panel.Location = maxNextPos;
			prevPos = new Point(automata[i].panel.Location.X + automata[i].panel.Width, automata[i].panel.Location.Y + automata[i].panel.Height);
			maxNextPos = new Point(automata[i].panel.Location.X + automata[i].panel.Width, automata[i].panel.Location.Y);
			
			// prevPos was taken before this shift, so a wrapped row starts at the unshifted
			// bottom; maxNextPos is recomputed afterwards to follow the shifted panel.
			CheckOverlapping(automata[i].panel, i);
			maxNextPos = new Point(automata[i].panel.Location.X + automata[i].panel.Width, automata[i].panel.Location.Y);
			i++;
		}
	}
	
	/// <summary>
	/// Highlights the chosen automaton and clears the transition list.
	/// </summary>
	protected void Highlight(int ind) {
		for (int i = 0; i < automata.Count; i++) {
			if (i == ind) {
				automata[i].autoNameLab.ForeColor = Color.Blue;
				automata[i].panel.BackColor = Color.White;
			}
			else {
				automata[i].autoNameLab.ForeColor = Color.Red;
				automata[i].panel.BackColor = SystemColors.ControlLight;
			}
			automata[i].autoNameLab.Invalidate();
		}
		// Removes controls from the end so the indexes still to be visited stay valid. Tags are
		// cleared and the labels disposed as they go.
		for (int i = statePanel.Controls.Count-1; i >= 0; i--) {
			Control control = statePanel.Controls[i];
			statePanel.Controls.RemoveAt(i);
			control.Tag = null;
			control.Dispose();
		}
		statePanel.Invalidate();
	}

	/// <summary>
	/// Lists the selected automaton's current state and every arc leaving it. It needs currState to
	/// be set. The pink first label carries the automaton index, which arcLab_Click and Reset use
	/// to find the selection.
	/// </summary>
	protected virtual void DispSelState(int ind) {
		Highlight(ind);
		Label lab = new Label();
		lab.Location = new Point(0, 0);
		lab.Size = new Size(200, 30);
		lab.BackColor = Color.Pink;
		lab.ForeColor = Color.Black;
		lab.Font = new Font(lab.Font, FontStyle.Regular);
		lab.Tag = ind;
		lab.Text = automata[ind].servVar.name;
		if (automata[ind].ind > 0)
			lab.Text += "[" + automata[ind].ind.ToString() + "]";
		// The state index is shown only for states whose count is nonzero.
		if (automata[ind].currState.state.count == 0)
			lab.Text += "\nState: " + automata[ind].currState.state.name;
		else
			lab.Text += "\nState: " + automata[ind].currState.state.name + 
				"[" + automata[ind].currState.ind.ToString() + "]";
		CheckLabSize(lab);
		statePanel.Controls.Add(lab);
		int loc = 0;
		// An arc leaves the current state when both its source name and its source index match
		// currState. The arc labels are stacked 40 pixels apart below the state label.
		foreach (AutoShape.Arc arc in automata[ind].arcs)
			if (arc.nameFrom == automata[ind].currState.state.name && 
				arc.indFrom == automata[ind].currState.ind) {
				loc += 40;
				lab = new Label();
				lab.Location = new Point(0, loc);
				lab.Size = new Size(200, 30);
				lab.BackColor = Color.LightGreen;
				lab.ForeColor = Color.Black;
				// Builds text such as "3. a[1]: s -> T[0].t\nNew state: q". When the arc has no
				// continuation server, " -> STOP" replaces the target part.
				string lText = arc.action.actionNr.ToString() + ". ";
				lText += arc.action.agentTypeOrParam;
				if (arc.action.agentParamInd != "")
					lText += "[" + arc.action.agentParamInd + "]";
				lText += ": " + arc.action.serverService;
				if (arc.action.serverServiceInd != "")
					lText += "[" + arc.action.serverServiceInd + "]";
				if (arc.action.continServ == "")
					lText += " -> STOP";
				else {
					lText += " -> " + arc.action.continServ;
					if (arc.action.continServInd != "")
						lText += "[" + arc.action.continServInd + "]";
					lText += "." + arc.action.continService;
					if (arc.action.continServiceInd != "")
						lText += "[" + arc.action.continServiceInd + "]";
				}
				lText += "\nNew state: " + arc.action.continState;
				if (arc.action.continStateInd != "")
					lText += "[" + arc.action.continStateInd + "]";
				lab.Text = lText;
				// Empty index strings count as 0, and any other value is parsed, so a non-numeric
				// index makes Int32.Parse throw. A label matching a pending message on agent,
				// agent index, service and service index gets a bold font and a border.
				// arcLab_Click only acts on labels with that border.
				foreach (Auto.Message message in automata[ind].messages) {
					int agInd;
					if (arc.action.agentParamInd == "")
						agInd = 0;
					else
						agInd = Int32.Parse(arc.action.agentParamInd);
					int servInd;
					if (arc.action.serverServiceInd == "")
						servInd = 0;
					else
						servInd = Int32.Parse(arc.action.serverServiceInd);
					if (arc.action.agentTypeOrParam == message.agent &&
						agInd == message.agInd &&
						arc.action.serverService == message.service &&
						servInd == message.serviceInd) {
						lab.Font = new Font(lab.Font, FontStyle.Bold);
						lab.BackColor = Color.LightSeaGreen;
						lab.BorderStyle = BorderStyle.FixedSingle;
					}
				}
				CheckLabSize(lab);
				lab.Tag = arc;
				lab.MouseDoubleClick += new MouseEventHandler(arcLab_Click);
				statePanel.Controls.Add(lab);
			}
	}
	
	/// <summary>
	/// Fires the transition for a bordered arc label. The selected automaton is found through the
	/// pink label's Tag.
	/// </summary>
	void arcLab_Click(object sender, MouseEventArgs e) {
		if (((Label)sender).BorderStyle == BorderStyle.FixedSingle) {
			int autoInd = -1;
			foreach (Control control in statePanel.Controls)
				if (control.BackColor == Color.Pink)
					autoInd = (int)control.Tag;
			// Only the first message matching the arc's agent and service is consumed.
			foreach (Auto.Message message in automata[autoInd].messages) {
				int agInd;
				if (((AutoShape.Arc)((Label)sender).Tag).action.agentParamInd == "")
					agInd = 0;
				else
					agInd = Int32.Parse(((AutoShape.Arc)((Label)sender).Tag).action.agentParamInd);
				int servInd;
				if (((AutoShape.Arc)((Label)sender).Tag).action.serverServiceInd == "")
					servInd = 0;
				else
					servInd = Int32.Parse(((AutoShape.Arc)((Label)sender).Tag).action.serverServiceInd);
				int nStateInd;
				if (((AutoShape.Arc)((Label)sender).Tag).action.continStateInd == "")
					nStateInd = 0;
				else
					nStateInd = Int32.Parse(((AutoShape.Arc)((Label)sender).Tag).action.continStateInd);
				int nServInd;
				if (((AutoShape.Arc)((Label)sender).Tag).action.continServInd == "")
					nServInd = 0;
				else
					nServInd = Int32.Parse(((AutoShape.Arc)((Label)sender).Tag).action.continServInd);
				int nServiceInd;
				if (((AutoShape.Arc)((Label)sender).Tag).action.continServiceInd == "")
					nServiceInd = 0;
				else
					nServiceInd = Int32.Parse(((AutoShape.Arc)((Label)sender).Tag).action.continServiceInd);
				
				if (((AutoShape.Arc)((Label)sender).Tag).action.agentTypeOrParam == message.agent && agInd == message.agInd && 
					((AutoShape.Arc)((Label)sender).Tag).action.serverService == message.service &&
						servInd == message.serviceInd) {
					automata[autoInd].messages.Remove(message);
					DispMessages(autoInd);
					// The automaton moves to the state matching the arc's new state name and
					// index; if no state matches, currState is left unchanged.
					foreach (AutoShape.State state in automata[autoInd].states)
						if (state.state.name == ((AutoShape.Arc)((Label)sender).Tag).action.continState &&
							state.ind == nStateInd) {
							automata[autoInd].currState = state;
							automata[autoInd].panel.Invalidate();
						}
					// The message is forwarded with the same agent to every automaton matching the
					// continuation server and index, under the continuation service. Each forward
					// reselects that target, so the last match ends up shown.
					if (((AutoShape.Arc)((Label)sender).Tag).action.continServ != "") {
						for (int i = 0; i < automata.Count; i++)
							if (((AutoShape.Arc)((Label)sender).Tag) != null &&
									automata[i].servVar.name == 
										((AutoShape.Arc)((Label)sender).Tag).action.continServ &&
									automata[i].ind == nServInd) {
								Auto.Message m = new Auto.Message();
								m.agent = message.agent;
								m.agInd = message.agInd;
								m.service = 
									((AutoShape.Arc)((Label)sender).Tag).action.continService;
								m.serviceInd = nServiceInd;
								automata[i].messages.Add(m);
								DispMessages(i);
								DispSelState(i);
							}
					}
					else
						DispSelState(autoInd);
					// Returning here is required: the message list was changed during its own
					// foreach, and continuing the loop would throw.
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// The circle diameter is read while painting, so every panel is simply repainted.
	/// </summary>
	private void stateSizeUpDown_ValueChanged(object sender, System.EventArgs e) {
		foreach (Auto auto in automata)
			auto.panel.Invalidate();
	}

	/// <summary>
	/// Restores the start of the simulation. Messages are rebuilt from the agent instances exactly
	/// as the constructor does, and each automaton returns to its stored initial state.
	/// </summary>
	protected virtual void resetButton_Click(object sender, EventArgs e) {
		for (int i = 0; i < automata.Count; i++)
			automata[i].messages = new List<Auto.Message>();
		for (int i = 0; i < model_S.agentVars.Count; i++) {
			for (int j = 0; j < model_S.agentVars[i].agInstances.Count; j++) {
				var agInst = model_S.agentVars[i].agInstances[j];
				string iniServer = agInst.iniServer;
				int iniServInd = 0;
				Model_S.ExtractNameInd(ref iniServer, ref iniServInd);
				string iniService = agInst.iniService;
				int iniServServInd = 0;
				Model_S.ExtractNameInd(ref iniService, ref iniServServInd);
				for (int k = 0; k < automata.Count; k++)
					if (automata[k].servVar.name == iniServer && automata[k].ind == iniServInd) {
						Auto.Message message = new Auto.Message();
						message.agent = model_S.agentVars[i].name;
						message.agInd = model_S.agentVars[i].agInstances[j].agInd;
						message.service = iniService;
						message.serviceInd = iniServServInd;
						automata[k].messages.Add(message);
					}
			}
		}
		for (int i = 0; i < automata.Count; i++) {
			foreach (AutoShape.State state in automata[i].states) {
				if (state.state.name == automata[i].iniSt && state.ind == automata[i].iniInd)
					automata[i].currState = state;
				automata[i].panel.Invalidate();
			}
			DispMessages(i);
		}
		// If an automaton was selected, its label list is rebuilt so the arcs shown match the
		// restored state and messages.
		int sel = -1;
		foreach (Control control in statePanel.Controls)
			if (control.BackColor == Color.Pink)
				sel = (int)control.Tag;
		if (sel >= 0)
			DispSelState(sel);
	}		
}
}
