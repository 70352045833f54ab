/*
 * Window that runs Vagabond verification over a SASSY model's server or agent variables and shows
 * a result per list row. The constructor rebuilds the shared Kripke verifier's servers, agents and
 * initial configuration from model_S, then fills the list with one row per variable instance. On
 * RUN, a timed run first builds channelBoundsList from model_S.channelBounds if it does not exist
 * yet. Then the checked rows, either together or one by one, go to a modal RunVagab dialog; its
 * trail decides each row's result and is kept for the trail buttons. Running averages of time,
 * steps and per-depth steps restart on each RUN and are read by the STATS, clipboard and depth
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DedAn;

namespace DedAn
	{
	//###################################################
	// Vagabonds with 2 algorithms
	//###################################################
	public class Vagabonds: Form
		{
		private SysEdit sysEdit;				// edited SASSY system
		private Model_S model_S;				// SASSY model

		/// <summary>
		/// Shared Kripke structure: create_Vagab_model replaces its servers, agents and
		/// configurations, and the same object is handed to every RunVagab and trail view.
		/// </summary>
		private Kripke verifier= null;			// verifier

		/// <summary>
		/// False lists server instances and runs only deadlock checks; true lists agent instances
		/// and enables the condition box. Toggled by switchButton_Click.
		/// </summary>
		bool agentView;							// option for verification of all server variables or agent variables

		/// <summary>
		/// Trail of the most recent run that returned one; runs returning null leave it unchanged.
		/// Cleared when the view, the condition or the timed option changes, so the trail buttons
		/// do nothing until a later run stores a trail.
		/// </summary>
		private List<Kripke.Configuration> lastTrail= null;				// last verified trail
		/// <summary>
		/// Row texts given to the run that stored lastTrail, passed on as the variable list when
		/// the trail is shown.
		/// </summary>
		private List<string> lastList= null;							// last verified variable(s)
		/// <summary>
		/// Records which view produced lastTrail: true for agent runs, false for server runs.
		/// </summary>
		bool lastAgView= false;														// option for verification of last trail

		//
		// Statistical data
		//
		long statMaxSpace= 0;								// max reachable configurations
		/// <summary>
		/// Running means over the runs of one RUN click, each updated as avg = (avg*count +
		/// x)/(count+1); e.g. runs of 10 and 16 steps give 10 then 13, and a third run of 7 gives
		/// (13*2+7)/3 = 11.
		/// </summary>
		double statVagab1= 0;								// average number of action in vagabond 1
		double statVagab2= 0;								// average number of action in vagabond 2
		double statVerif= 0;								// average verification time

		/// <summary>
		/// Per-depth statistics in three pairs (1, 2a, 2r): the PartLimit lists hold depth limits
		/// reported by RunVagab, the StepsDepth lists the running mean of steps at the same index.
		/// Filled only when Model_S.countDepth is set.
		/// </summary>
		List<double> avgStepsDepth1= null;					// non abstracted search
		List<double> avgPartLimit1= null;

		List<double> avgStepsDepth2a= null;
		List<double> avgPartLimit2a= null;

		List<double> avgStepsDepth2r= null;
		List<double> avgPartLimit2r= null;

		/// <summary>
		/// Timed channel entries keyed by receiver variable and index and sender variable and
		/// index; an empty sender with index 0 holds the bounds of the receiver itself, and an
		/// empty receiver the global bounds. Null until the first timed RUN builds it, then reused
		/// by later runs.
		/// </summary>
		List<Model_S.ChannelToFrom> channelBoundsList= null;

		public Vagabonds(SysEdit sysEdit, Model_S model_S, Kripke verifier, bool agentView)
			{
			InitializeComponent();

			this.sysEdit= sysEdit;
			this.model_S= model_S;
			this.verifier= verifier;
			this.agentView= agentView;

			// Needs the controls made by InitializeComponent and agentView set just above.
			PrepareControls();

			typListView.MouseDown += typListView_MouseDown;

			// The model's Promela text goes into a hidden box when it is non-empty.
			if (model_S.promelaModel_S != null && model_S.promelaModel_S !="")
				promelaFileTextBox.Text= model_S.promelaModel_S;

			// Rebuilds the verifier from model_S, so runs in this window start from a fresh
			// initial configuration.
			create_Vagab_model();
			fairCheckBox.Checked= true;
			}

		//--------------------------------------------------
		void typListView_MouseDown(object sender, MouseEventArgs e)
			{
			}

		//--------------------------------------------------
		// creates Kripke structure for verification
		public void create_Vagab_model()
			{
			// reset Kripke structure
			verifier.configurations= new List<Kripke.Configuration>();

			// create servers
			verifier.servers= new List<Kripke.Kripke_server>();
			// Each instance of each server variable becomes one Kripke_server; the last argument
			// is the running count, so indices run 0, 1, 2 and so on across all variables in
			// declaration order. E.g. variables with 2 and 3 instances get 0-1 and 2-4.
			for (int i= 0; i<model_S.serverVars.Count; i++)
				{
				Model_S.ServerVar sv= model_S.serverVars[i];
				Model_S.ServerType st= null;
				// The type lookup by name stops at the first match; if no type has that name, st
				// stays null and is passed on as is.
				for (int j= 0; j<model_S.serverTypes.Count && st==null; j++)
					if (model_S.serverTypes[j].name == sv.serverType)
						st= model_S.serverTypes[j];

				for (int j= 0; j<sv.servInstances.Count; j++)
					{
					Kripke.Kripke_server server= new Kripke.Kripke_server(st, sv, sv.servInstances[j], verifier.servers.Count);
					verifier.servers.Add(server);
					}
				}	// end of prepare servers

			// create agents
			verifier.agents= new List<Kripke.Kripke_agent>();
			// Agents are built the same way: one Kripke_agent per instance, indexed by the running
			// count, with the type found by name or left null.
			for (int i= 0; i<model_S.agentVars.Count; i++)
				{
				Model_S.AgentVar av= model_S.agentVars[i];
				Model_S.AgentType at= null;
				for (int j= 0; j<model_S.agentTypes.Count && at==null; j++)
					if (model_S.agentTypes[j].name == av.agentType)
						at= model_S.agentTypes[j];

				for (int j= 0; j<av.agInstances.Count; j++)
					{
					Kripke.Kripke_agent agent= new Kripke.Kripke_agent(at, av, av.agInstances[j], verifier.agents.Count);
					verifier.agents.Add(agent);
					}
				}	// end of prepare agents

			// Starts the model's global action list empty for this build.
			model_S.globalActions= new List<Model_S.Action>();

			// Prepare initial configuration
			verifier.prepare_iniState();
			// Check_action gets the initial configuration together with the verifier's own lists
			// and counters passed by ref, so whatever it adds or updates lands directly in
			// verifier.
			verifier.toCheck= new List<Kripke.Configuration>();
			verifier.Check_action(ref verifier.iniConf, verifier.iniConf.level, ref verifier.maxLevel,
				ref verifier.maxStates, ref verifier.configurations, ref verifier.toCheck);
			}

		//--------------------------------------------------
		// prepares controls for agent/server verification
		private void PrepareControls()
			{
			// The rows and the kept trail are dropped because the list switches between server and
			// agent variables.
			typListView.Items.Clear();
			lastTrail= null;

			if (!agentView)				// server verification
				{
				typListView.Columns[0].Text= "SERVER VAR";

				// Server runs only check deadlock, so the condition box is locked to its first
				// item.
				conditionComboBox.Enabled= false;
				conditionComboBox.Text= conditionComboBox.Items[0].ToString();

				for (int i= 0; i<model_S.serverVars.Count; i++)
					{
					Model_S.ServerVar sv= model_S.serverVars[i];

					for (int j= 0; j<sv.servInstances.Count; j++)
						{
						// Instance index 0 shows the bare variable name, any other index is shown
						// as name[index]; e.g. index 2 of Buf gives Buf[2]. These texts are what
						// runs receive in fields.
						if (sv.servInstances[j].servInd == 0)
							typListView.Items.Add(sv.name);
						else
							typListView.Items.Add(sv.name+"["+sv.servInstances[j].servInd.ToString()+"]");

						// The type goes to subitem 1; subitem 2 is left for the result written by
						// runs.
						typListView.Items[typListView.Items.Count-1].SubItems.Add(sv.serverType);
						}
					}

				switchButton.Text= "SWITCH TO AGENT VERIFICATION";
				}
			else		// agent verification
				{
				typListView.Columns[0].Text= "AGENT VAR";

				conditionComboBox.Enabled= true;

				for (int i= 0; i<model_S.agentVars.Count; i++)
					{
					Model_S.AgentVar av= model_S.agentVars[i];

					for (int j= 0; j<av.agInstances.Count; j++)
						{
						// Agent rows use the same naming rule with agInd, and the agent type in
						// subitem 1.
						if (av.agInstances[j].agInd == 0)
							typListView.Items.Add(av.name);
						else
							typListView.Items.Add(av.name+"["+av.agInstances[j].agInd.ToString()+"]");

						typListView.Items[typListView.Items.Count-1].SubItems.Add(av.agentType);
						}
					}

				switchButton.Text= "SWITCH TO SERVER VERIFICATION";
				}
			}

		//--------------------------------------------------
		// adds timed channel to list
		private void AddToChannelList(string servTo, int instTo, string servFrom, int instFrom, Model_S.ChanBounds bounds,
			int num)
			{
			// Created on first use. A key already present is ignored, so the first bounds added
			// for a channel win and only ReplaceInChannelList can change them afterwards.
			if (channelBoundsList == null)
				channelBoundsList= new List<Model_S.ChannelToFrom>();

			foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
				if (ctf.toServ == servTo && ctf.toInd == instTo && ctf.fromServ == servFrom &&
					ctf.fromInd == instFrom)
					return;

			Model_S.ChannelToFrom c= new Model_S.ChannelToFrom(servTo, instTo, servFrom, instFrom, bounds, num);
			channelBoundsList.Add(c);
			}

		//--------------------------------------------------
		// replaces global channel bounds in list
		private void ReplaceInChannelList(string servTo, Model_S.ChanBounds bounds)
			{
			if (channelBoundsList == null)
				return;

			// Only the receiver-wide entry (servTo, 0, "", 0) is touched: its four bound fields
			// are overwritten in place and its numPars is kept.
			foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
				if (ctf.toServ == servTo && ctf.toInd == 0 && ctf.fromServ == "" && ctf.fromInd == 0)
					{
					ctf.lowerBound= bounds.lowerTimeBound;
					ctf.lowerBounfEQ= bounds.lowerTimeBoundEQ;
					ctf.upperBound= bounds.upperTimeBound;
					ctf.upperBoundEQ= bounds.upperTimeBoundEQ;
					}
			}

		//--------------------------------------------------
		// checks if the channel is in the list
		private bool ChannelInList(string servTo, int instTo, string servFrom, int instFrom)
			{
			// Before any timed build the list is null and every channel counts as absent.
			if (channelBoundsList == null)
				return false;

			foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
				if (ctf.toServ == servTo && ctf.toInd == instTo && ctf.fromServ == servFrom &&
					ctf.fromInd == instFrom)
					return true;
			return false;
			}

		//--------------------------------------------------
		private Model_S.ChannelToFrom FindChannelInList(string servTo, int instTo, string servFrom, int instFrom)
			{
			// Same key match as ChannelInList, but returns the entry so callers can change it;
			// null when it is absent or before the list exists.
			if (channelBoundsList == null)
				return null;

			foreach (Model_S.ChannelToFrom ctf in channelBoundsList)
				if (ctf.toServ == servTo && ctf.toInd == instTo && ctf.fromServ == servFrom &&
					ctf.fromInd == instFrom)
					return ctf;
			return null;
			}

		//--------------------------------------------------
		// add a parameter to a channel
		private int AddInstToChannel(int inst, Model_S.ChanBounds bounds)
			{
			// Looks up the receiver's own entry (serverTo, servToInst, no sender) and counts one
			// more sender channel on it; the new count numbers the sender channel being added.
			// E.g. the first two senders added to one receiver get 1 and 2; with no receiver entry
			// nothing is counted and 0 is returned.
			Model_S.ChannelToFrom c= FindChannelInList(bounds.serverTo, bounds.servToInst, "", 0);
			if (c != null)
				c.numPars++;
			return c != null ? c.numPars : 0;
			}

		//--------------------------------------------------
		// adds timed channels to list
		private void AddToChannel(Model_S.ServerVar servVar, Model_S.ChanBounds bounds)
			{
			// Sender instances run from 1 through the count of the sending variable.
			int fromCount= 0;
			// If several server variables share the name, the last one's count is used; with no
			// match fromCount stays 0 and the loops below add nothing.
			foreach (Model_S.ServerVar fromVar in model_S.serverVars)
				if (fromVar.name == bounds.serverFrom)
					fromCount= fromVar.count;
			// No sender index and no modulo: one entry for the whole sender variable, stored with
			// sender index 0.
			if (bounds.servFromInst == 0 && bounds.moduloFrom == 0)
				{
				// Each branch checks ChannelInList before AddInstToChannel, so a key seen before
				// neither adds an entry nor bumps the receiver's counter.
				if (!ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, 0))
					{
					int num= AddInstToChannel(0, bounds);
					AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, 0, bounds, num);
					}
				}
			else if (bounds.moduloFrom == 0 && !bounds.exceptFrom)
				{
				// A single named sender instance.
				if (!ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, bounds.servFromInst))
					{
					int num= AddInstToChannel(bounds.servFromInst, bounds);
					AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, bounds.servFromInst, bounds, num);
					}
				}
			else if (bounds.moduloFrom > 0 && !bounds.exceptFrom)
				{
				// Example: moduloFrom 3, servFromInst 1 and a sender count of 7 select 1, 4 and 7.
				for (int i= 1; i<=fromCount; i++)
					if (i%bounds.moduloFrom == bounds.servFromInst%bounds.moduloFrom &&
						!ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, i))
						{
						int num= AddInstToChannel(i, bounds);
						AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, i, bounds, num);
						}
				}
			else if (bounds.moduloFrom == 0 && bounds.exceptFrom)
				{
				// Every sender instance except servFromInst; e.g. count 4 and servFromInst 2 add
				// 1, 3 and 4.
				for (int i= 1; i<=fromCount; i++)
					if (i != bounds.servFromInst &&
						!ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, i))
						{
						int num= AddInstToChannel(i, bounds);
						AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, i, bounds, num);
						}
				}
			else if (bounds.moduloFrom > 0 && bounds.exceptFrom)
				{
				// Sender instances whose remainder differs from servFromInst's; e.g. modulo 2,
				// servFromInst 1 and count 5 add 2 and 4.
				for (int i= 1; i<=fromCount; i++)
					if (i%bounds.moduloFrom != bounds.servFromInst%bounds.moduloFrom &&
						!ChannelInList(servVar.name, bounds.servToInst, bounds.serverFrom, i))
						{
						int num= AddInstToChannel(i, bounds);
						AddToChannelList(servVar.name, bounds.servToInst, bounds.serverFrom, i, bounds, num);
						}
				}
			}

		//--------------------------------------------------
		// replaces global channel bounds of a server variable
		private void ReplaceInChannel(Model_S.ServerVar servVar, Model_S.ChanBounds bounds)
			{
			// Replacement is always on the variable-wide entry with index 0, whatever instance the
			// caller is handling.
			ReplaceInChannelList(servVar.name, bounds);
			}

		//---------------------------------------------------
		// comparing two ChannelToFrom structures
		private static int CompareChannels(Model_S.ChannelToFrom x, Model_S.ChannelToFrom y)
			{
			// Orders by receiver name, receiver index, sender name, sender index. The empty name
			// sorts before any other, so the global entry comes first, and a receiver's own entry
			// precedes its sender entries.
			if (x.toServ != y.toServ)
				return x.toServ.CompareTo(y.toServ);
			if (x.toInd != y.toInd)
				return x.toInd.CompareTo(y.toInd);
			if (x.fromServ != y.fromServ)
				return x.fromServ.CompareTo(y.fromServ);

			return x.fromInd.CompareTo(y.fromInd);
			}

		//--------------------------------------------------
		// runs Vagabond verification
		private void runButton_Click(object sender, EventArgs e)
			{
			// prepare timed channels list
			if (timedCheckBox.Checked && model_S.channelBounds != null && channelBoundsList == null)
				{
				// choosing a channel specification valid for all channels

				// case no specification '*'
				bool done= false;
				// The list is built only on the first timed RUN that finds channel bounds; later
				// runs reuse it. Only the first spec with an empty receiver is taken as the global
				// one and stored as ("", 0, "", 0).
				foreach (Model_S.ChanBounds cb in model_S.channelBounds)
					if (!done && cb.serverTo == "")
						{
						done= true;
						AddToChannelList("", 0, "", 0, cb, 0);
						}
				// case present specification '*'
				for (int i= 0; i<model_S.serverVars.Count; i++)
					{
					Model_S.ServerVar sv= model_S.serverVars[i];

					// A variable with count 0 is handled as one unindexed receiver: only its first
					// sender-less spec is used, and its sender specs are added only when such a
					// spec exists.
					if (sv.count == 0)
						{
						done= false;
						foreach (Model_S.ChanBounds cb in model_S.channelBounds)
							if (!done && cb.serverTo == sv.name && cb.serverFrom == "")
								{
								done= true;
								AddToChannelList(sv.name, 0, "", 0, cb, 0);
								}

						if (done)
							{
							foreach (Model_S.ChanBounds cb in model_S.channelBounds)
								if (cb.serverTo == sv.name && cb.serverFrom != "")
									AddToChannel(sv, cb);
							}
						}
					else
						{
						// Indexed variable: each instance gets at most one receiver entry, from
						// the first spec that matches in this order: exact index, same remainder
						// modulo, any index but one, any remainder but one.
						for (int j= 0; j<sv.servInstances.Count; j++)
							{
							Model_S.ServerInstance si= sv.servInstances[j];

							// case no specification 'var'
							done= false;
							foreach (Model_S.ChanBounds cb in model_S.channelBounds)
								if (!done && sv.name == cb.serverTo && si.servInd == cb.servToInst &&
									cb.moduloTo == 0 && !cb.exceptTo && cb.serverFrom == "")
									{
									done= true;
									AddToChannelList(sv.name, si.servInd, "", 0, cb, 0);
									}

							// case no specification 'var{modulo/inst}'
							if (!done)
								foreach (Model_S.ChanBounds cb in model_S.channelBounds)
									if (!done && sv.name == cb.serverTo && cb.moduloTo != 0 && !cb.exceptTo &&
										si.servInd%cb.moduloTo == cb.servToInst%cb.moduloTo && cb.serverFrom == "")
										{
										// E.g. moduloTo 2 with servToInst 1 matches instances 1, 3
										// and 5.
										done= true;
										AddToChannelList(sv.name, si.servInd, "", 0, cb, 0);
										}

							// case no specification 'var~{inst}'
							if (!done)
								foreach (Model_S.ChanBounds cb in model_S.channelBounds)
									if (!done && sv.name == cb.serverTo && cb.exceptTo && cb.moduloTo == 0 &&
										si.servInd != cb.servToInst && cb.serverFrom == "")
										{
										// E.g. servToInst 2 over instances 1 to 3 matches 1 and 3.
										done= true;
										AddToChannelList(sv.name, si.servInd, "", 0, cb, 0);
										}

							// Excludes the instances that share servToInst's remainder; e.g.
							// moduloTo 3, servToInst 1 over 1 to 4 matches 2 and 3.
							if (!done)
								foreach (Model_S.ChanBounds cb in model_S.channelBounds)
									if (!done && sv.name == cb.serverTo && cb.exceptTo && cb.moduloTo != 0 &&
										si.servInd%cb.moduloTo != cb.servToInst%cb.moduloTo && cb.serverFrom == "")
										{
										done= true;
										AddToChannelList(sv.name, si.servInd, "", 0, cb, 0);
										}

							// A spec for the whole variable (index 0, no modulo, no sender) goes
							// to the shared entry (var, 0, "", 0). This runs again for each
							// instance, so from the second one on the entry exists and is
							// overwritten with the same first matching spec.
							bool var= false;
							foreach (Model_S.ChanBounds cb in model_S.channelBounds)
								if (!var && sv.name == cb.serverTo && cb.servToInst == 0 &&
									cb.moduloTo == 0 && cb.serverFrom == "")
									{
									if (ChannelInList(sv.name, 0, "", 0))
										{
										// warning: multiple specification for channel to (name, 0)!
										var= true;
										ReplaceInChannel(sv, cb);
										}
									else
										{
										var= true;
										AddToChannelList(sv.name, 0, "", 0, cb, 0);
										}
									}

							// case present specification 'var*'
							bool separate= false;
							bool general= false;
							// separate becomes true when a sender spec targets this instance,
							// general when one targets the whole variable (index 0).
							foreach (Model_S.ChanBounds cb in model_S.channelBounds)
								{
								if (cb.serverTo == sv.name && cb.servToInst == si.servInd && cb.serverFrom != "")
									separate= true;
								if (cb.serverTo == sv.name && cb.servToInst == 0 && cb.serverFrom != "")
									general= true;
								}

							// Sender entries for the whole variable are counted on a (var, 0)
							// receiver entry; if none exists yet, a copy of the global spec under
							// this variable's name is added. Without a global spec nothing is
							// added and AddInstToChannel later returns 0.
							if (general && !var)
								{
								if (ChannelInList(sv.name, 0, "", 0))
									var= true;
								else
									foreach (Model_S.ChanBounds cb in model_S.channelBounds)
										if (!var && cb.serverTo == "")
											{
											var= true;
											Model_S.ChanBounds cbCopy= new Model_S.ChanBounds(cb);
											cbCopy.serverTo= sv.name;
											AddToChannelList(sv.name, 0, "", 0, cbCopy, 0);
											}
								}

							// Likewise a sender spec for this instance needs an instance entry; if
							// none of the four cases gave one, the global spec is copied with
							// receiver and index set. Copies keep model_S.channelBounds unchanged.
							if (separate && !done)
								{
								foreach (Model_S.ChanBounds cb in model_S.channelBounds)
									if (!done && cb.serverTo == "")
										{
										done= true;
										Model_S.ChanBounds cbCopy= new Model_S.ChanBounds(cb);
										cbCopy.serverTo= sv.name;
										cbCopy.servToInst= si.servInd;
										AddToChannelList(sv.name, si.servInd, "", 0, cbCopy, 0);
										}
								}

							// Sender specs for the whole variable or this instance are expanded
							// into sender entries; keys repeated for later instances are skipped
							// by ChannelInList.
							foreach (Model_S.ChanBounds cb in model_S.channelBounds)
								if (cb.serverTo == sv.name && cb.serverFrom != "" &&
									(cb.servToInst == 0 || cb.servToInst == si.servInd))
									AddToChannel(sv, cb);
							}
						}
					}
				}

			// Sorting an already sorted list keeps its order, so repeating this on later runs
			// changes nothing.
			if (channelBoundsList != null)
				channelBoundsList.Sort(CompareChannels);

			// Statistics restart on each RUN, so STATS and the depth text cover only this click's
			// runs.
			statMaxSpace= 0;
			statVagab1= 0;
			statVagab2= 0;
			statVerif= 0;

			avgStepsDepth1= new List<double>();
			avgPartLimit1= new List<double>();

			avgStepsDepth2a= new List<double>();
			avgPartLimit2a= new List<double>();

			avgStepsDepth2r= new List<double>();
			avgPartLimit2r= new List<double>();

			DateTime atBeg, atEnd;
			// Each run's time spans from atBeg to the moment its dialog closes; atBeg then moves
			// to atEnd, so row and statistics updates count into the next run's time.
			atBeg= DateTime.Now;
			// Runs finished so far in this click, used as n in the running means.
			int count= 0;

			if (!agentView)				// verification of server variables
				{
				List<string> fields;
				// Together: one run over all checked rows; otherwise one run per checked row.
				if(togetherCheckBox.Checked)
					{
					fields= new List<string>();

					for (int i= 0; i<typListView.Items.Count; i++)
						if (typListView.Items[i].Checked)
							{
							fields.Add(typListView.Items[i].Text);

							// Drops any earlier result, so each row shows only this run's outcome.
							if (typListView.Items[i].SubItems.Count > 2)
								typListView.Items[i].SubItems.RemoveAt(2);
							}

					// Server variables are only checked for deadlock (check_dd_s). factorUpDown
					// has a minimum of 1 and a default of 4, and is passed as int.
					RunVagab vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_dd_s, timedCheckBox.Checked, fields,
						Convert.ToInt32(factorUpDown.Value),
						redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);
					// Modal: execution resumes here only after the dialog closes, and then trail
					// and step counts are read.
					vg_1.ShowDialog();
					List<Kripke.Configuration> vgTrail= vg_1.trail;			// trail by Vagabond

					// A null trail means none was found; lastTrail then keeps whatever an earlier
					// run stored.
					if (vgTrail != null)
						{
						lastTrail= vgTrail;
						lastList= fields;
						lastAgView= false;
						}

					atEnd= DateTime.Now;

					// Uses count before it is incremented at the end of this run, so the mean
					// includes this run exactly once.
					statVerif= (Convert.ToDouble(statVerif)*count+atEnd.Subtract(atBeg).TotalSeconds) /
						(count+1);

					// Overwritten, not averaged.
					statMaxSpace= vg_1.maxSteps;
					statVagab1= (Convert.ToDouble(statVagab1)*count+vg_1.vagab1Steps) / (count+1);
					statVagab2= (Convert.ToDouble(statVagab2)*count+vg_1.vagab2Steps) / (count+1);

					// When a run reports more depth limits than seen so far, the new limits are
					// appended with a zero mean; limits this run did not report are averaged in as
					// 0 steps. E.g. a mean of 6 over 2 runs at a depth the third run lacks becomes
					// 6*2/3 = 4.
					if (Model_S.countDepth)
						{
						// Limits are matched by position; an existing position keeps the limit of
						// the run that first reported it.
						while (avgPartLimit1.Count < vg_1.partLimit1.Count)
							{
							avgPartLimit1.Add(vg_1.partLimit1[avgPartLimit1.Count]);
							avgStepsDepth1.Add(0);
							}

						for (int j= 0; j < avgPartLimit1.Count; j++)
							if (j < vg_1.stepsDepth1.Count)
								avgStepsDepth1[j]= (avgStepsDepth1[j]*count + vg_1.stepsDepth1[j])/(count+1);
							else
								avgStepsDepth1[j]= avgStepsDepth1[j]*count/(count+1);

						while (avgPartLimit2a.Count < vg_1.partLimit2a.Count)
							{
							avgPartLimit2a.Add(vg_1.partLimit2a[avgPartLimit2a.Count]);
							avgStepsDepth2a.Add(0);
							}

						for (int j= 0; j < avgPartLimit2a.Count; j++)
							if (j < vg_1.stepsDepth2a.Count)
								avgStepsDepth2a[j]= (avgStepsDepth2a[j]*count + vg_1.stepsDepth2a[j])/(count+1);
							else
								avgStepsDepth2a[j]= avgStepsDepth2a[j]*count/(count+1);

						while (avgPartLimit2r.Count < vg_1.partLimit2r.Count)
							{
							avgPartLimit2r.Add(vg_1.partLimit2r[avgPartLimit2r.Count]);
							avgStepsDepth2r.Add(0);
							}

						for (int j= 0; j < avgPartLimit2r.Count; j++)
							if (j < vg_1.stepsDepth2r.Count)
								avgStepsDepth2r[j]= (avgStepsDepth2r[j]*count + vg_1.stepsDepth2r[j])/(count+1);
							else
								avgStepsDepth2r[j]= avgStepsDepth2r[j]*count/(count+1);
						}

					count++;
					atBeg= atEnd;
					vg_1= null;

					// Every checked row gets the shared outcome: Ok without a trail, Deadlock with
					// one.
					for (int i= 0; i<typListView.Items.Count; i++)
						if (typListView.Items[i].Checked)
							{
							if (vgTrail == null)
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Ok");
								else
									typListView.Items[i].SubItems[2].Text= "Ok";
							else
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Deadlock");
								else
									typListView.Items[i].SubItems[2].Text= "Deadlock";
							}
					}
				else
					{
					for (int i= 0; i<typListView.Items.Count; i++)
						if (typListView.Items[i].Checked)
							{
							if (typListView.Items[i].SubItems.Count > 2)
								typListView.Items[i].SubItems.RemoveAt(2);

							// fields is a new list for each row, so lastList keeps the one from
							// the run that stored the trail.
							fields= new List<string>();
							fields.Add(typListView.Items[i].Text);

							RunVagab vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_dd_s, timedCheckBox.Checked,
								fields, Convert.ToInt32(factorUpDown.Value),
								redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);
							vg_1.ShowDialog();
							List<Kripke.Configuration> vgTrail= vg_1.trail;			// trail by Vagabond

							if (vgTrail != null)
								{
								lastTrail= vgTrail;
								lastList= fields;
								lastAgView= false;
								}

							atEnd= DateTime.Now;

							statVerif= (Convert.ToDouble(statVerif)*count+atEnd.Subtract(atBeg).TotalSeconds) /
								(count+1);

							statMaxSpace= vg_1.maxSteps;
							statVagab1= (Convert.ToDouble(statVagab1)*count+vg_1.vagab1Steps) / (count+1);
							statVagab2= (Convert.ToDouble(statVagab2)*count+vg_1.vagab2Steps) / (count+1);

							if (Model_S.countDepth)
								{
								while (avgPartLimit1.Count < vg_1.partLimit1.Count)
									{
									avgPartLimit1.Add(vg_1.partLimit1[avgPartLimit1.Count]);
									avgStepsDepth1.Add(0);
									}

								for (int j= 0; j < avgPartLimit1.Count; j++)
									if (j < vg_1.stepsDepth1.Count)
										avgStepsDepth1[j]= (avgStepsDepth1[j]*count + vg_1.stepsDepth1[j])/(count+1);
									else
										avgStepsDepth1[j]= avgStepsDepth1[j]*count/(count+1);

								while (avgPartLimit2a.Count < vg_1.partLimit2a.Count)
									{
									avgPartLimit2a.Add(vg_1.partLimit2a[avgPartLimit2a.Count]);
									avgStepsDepth2a.Add(0);
									}

								for (int j= 0; j < avgPartLimit2a.Count; j++)
									if (j < vg_1.stepsDepth2a.Count)
										avgStepsDepth2a[j]= (avgStepsDepth2a[j]*count + vg_1.stepsDepth2a[j])/(count+1);
									else
										avgStepsDepth2a[j]= avgStepsDepth2a[j]*count/(count+1);

								while (avgPartLimit2r.Count < vg_1.partLimit2r.Count)
									{
									avgPartLimit2r.Add(vg_1.partLimit2r[avgPartLimit2r.Count]);
									avgStepsDepth2r.Add(0);
									}

								for (int j= 0; j < avgPartLimit2r.Count; j++)
									if (j < vg_1.stepsDepth2r.Count)
										avgStepsDepth2r[j]= (avgStepsDepth2r[j]*count + vg_1.stepsDepth2r[j])/(count+1);
									else
										avgStepsDepth2r[j]= avgStepsDepth2r[j]*count/(count+1);
								}

							count++;
							atBeg= atEnd;
							vg_1= null;

							// The result goes to subitem 2, which is added if the row does not
							// have it yet.
							if (vgTrail == null)
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Ok");
								else
									typListView.Items[i].SubItems[2].Text= "Ok";
							else
								if (typListView.Items[i].SubItems.Count < 3)
									typListView.Items[i].SubItems.Add("Deadlock");
								else
									typListView.Items[i].SubItems[2].Text= "Deadlock";
							}
					}
				}
			else							// verification of agent variables
				{
				List<string> fields= new List<string>();
				if(togetherCheckBox.Checked)
					{
					for (int i= 0; i<typListView.Items.Count; i++)
						if (typListView.Items[i].Checked)
							{
							fields.Add(typListView.Items[i].Text);

							if (typListView.Items[i].SubItems.Count > 2)
								typListView.Items[i].SubItems.RemoveAt(2);
							}

					RunVagab vg_1= null;
					// The condition text picks the check: Deadlock gives check_dd_a, Termination
					// gives check_term, and any other text gives check_poss_term.
					if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
						vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_dd_a, timedCheckBox.Checked, fields,
							Convert.ToInt32(factorUpDown.Value),
							redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);
					else if (conditionComboBox.SelectedItem.ToString() == "Termination")
						vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_term, timedCheckBox.Checked, fields,
							Convert.ToInt32(factorUpDown.Value),
							redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);
					else
						vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_poss_term, timedCheckBox.Checked, fields,
							Convert.ToInt32(factorUpDown.Value),
							redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);

					vg_1.ShowDialog();

					List<Kripke.Configuration> vgTrail= vg_1.trail;			// trail by Vagabond

					if (vgTrail != null)
						{
						lastTrail= vgTrail;
						lastList= fields;
						lastAgView= true;
						}

					atEnd= DateTime.Now;

					statVerif= (Convert.ToDouble(statVerif)*count+atEnd.Subtract(atBeg).TotalSeconds) /
						(count+1);

					statMaxSpace= vg_1.maxSteps;
					statVagab1= (Convert.ToDouble(statVagab1)*count+vg_1.vagab1Steps) / (count+1);
					statVagab2= (Convert.ToDouble(statVagab2)*count+vg_1.vagab2Steps) / (count+1);

					if (Model_S.countDepth)
						{
						while (avgPartLimit1.Count < vg_1.partLimit1.Count)
							{
							avgPartLimit1.Add(vg_1.partLimit1[avgPartLimit1.Count]);
							avgStepsDepth1.Add(0);
							}

						for (int j= 0; j < avgPartLimit1.Count; j++)
							if (j < vg_1.stepsDepth1.Count)
								avgStepsDepth1[j]= (avgStepsDepth1[j]*count + vg_1.stepsDepth1[j])/(count+1);
							else
								avgStepsDepth1[j]= avgStepsDepth1[j]*count/(count+1);

						while (avgPartLimit2a.Count < vg_1.partLimit2a.Count)
							{
							avgPartLimit2a.Add(vg_1.partLimit2a[avgPartLimit2a.Count]);
							avgStepsDepth2a.Add(0);
							}

						for (int j= 0; j < avgPartLimit2a.Count; j++)
							if (j < vg_1.stepsDepth2a.Count)
								avgStepsDepth2a[j]= (avgStepsDepth2a[j]*count + vg_1.stepsDepth2a[j])/(count+1);
							else
								avgStepsDepth2a[j]= avgStepsDepth2a[j]*count/(count+1);

						while (avgPartLimit2r.Count < vg_1.partLimit2r.Count)
							{
							avgPartLimit2r.Add(vg_1.partLimit2r[avgPartLimit2r.Count]);
							avgStepsDepth2r.Add(0);
							}

						for (int j= 0; j < avgPartLimit2r.Count; j++)
							if (j < vg_1.stepsDepth2r.Count)
								avgStepsDepth2r[j]= (avgStepsDepth2r[j]*count + vg_1.stepsDepth2r[j])/(count+1);
							else
								avgStepsDepth2r[j]= avgStepsDepth2r[j]*count/(count+1);
						}

					count++;
					atBeg= atEnd;
					vg_1= null;
					bool term= conditionComboBox.SelectedItem.ToString() == "Termination";

					for (int i= 0; i<typListView.Items.Count; i++)
						if (typListView.Items[i].Checked)
							{
							// As for a single row: a trail under possible termination is a
							// terminating run ("Yes"), under termination a run that does not end.
							if (vgTrail == null)
								if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Ok");
									else
										typListView.Items[i].SubItems[2].Text= "Ok";
								else
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add(term ? "Yes" : "Not");
									else
										typListView.Items[i].SubItems[2].Text= term ? "Yes" : "Not";
							else
								if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Deadlock");
									else
										typListView.Items[i].SubItems[2].Text= "Deadlock";
								else
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add(term ? "Not" : "Yes");
									else
										typListView.Items[i].SubItems[2].Text= term ? "Not" : "Yes";
							}
					}
				else
					{
					for (int i= 0; i<typListView.Items.Count; i++)
						if (typListView.Items[i].Checked)
							{
							if (typListView.Items[i].SubItems.Count > 2)
								typListView.Items[i].SubItems.RemoveAt(2);

							fields= new List<string>();
							fields.Add(typListView.Items[i].Text);

							RunVagab vg_1= null;
							// Same choice of check as in the together branch, made again for each
							// row.
							if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
								vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_dd_a, timedCheckBox.Checked, fields,
									Convert.ToInt32(factorUpDown.Value),
									redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);
							else if (conditionComboBox.SelectedItem.ToString() == "Termination")
								vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_term, timedCheckBox.Checked, fields,
									Convert.ToInt32(factorUpDown.Value),
									redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);
							else
								vg_1= new RunVagab(model_S, verifier, RunVagab.Check.check_poss_term, timedCheckBox.Checked, fields,
									Convert.ToInt32(factorUpDown.Value),
									redCheckBox.Checked, toRootCheckBox.Checked, channelBoundsList);
							vg_1.ShowDialog();
							List<Kripke.Configuration> vgTrail= vg_1.trail;			// trail by Vagabond

							if (vgTrail != null)
								{
								lastTrail= vgTrail;
								lastList= fields;
								lastAgView= true;
								}

							atEnd= DateTime.Now;

							statVerif= (Convert.ToDouble(statVerif)*count+atEnd.Subtract(atBeg).TotalSeconds) /
								(count+1);

							statMaxSpace= vg_1.maxSteps;
							statVagab1= (Convert.ToDouble(statVagab1)*count+vg_1.vagab1Steps) / (count+1);
							statVagab2= (Convert.ToDouble(statVagab2)*count+vg_1.vagab2Steps) / (count+1);

							if (Model_S.countDepth)
								{
								while (avgPartLimit1.Count < vg_1.partLimit1.Count)
									{
									avgPartLimit1.Add(vg_1.partLimit1[avgPartLimit1.Count]);
									avgStepsDepth1.Add(0);
									}

								for (int j= 0; j < avgPartLimit1.Count; j++)
									if (j < vg_1.stepsDepth1.Count)
										avgStepsDepth1[j]= (avgStepsDepth1[j]*count + vg_1.stepsDepth1[j])/(count+1);
									else
										avgStepsDepth1[j]= avgStepsDepth1[j]*count/(count+1);

								while (avgPartLimit2a.Count < vg_1.partLimit2a.Count)
									{
									avgPartLimit2a.Add(vg_1.partLimit2a[avgPartLimit2a.Count]);
									avgStepsDepth2a.Add(0);
									}

								for (int j= 0; j < avgPartLimit2a.Count; j++)
									if (j < vg_1.stepsDepth2a.Count)
										avgStepsDepth2a[j]= (avgStepsDepth2a[j]*count + vg_1.stepsDepth2a[j])/(count+1);
									else
										avgStepsDepth2a[j]= avgStepsDepth2a[j]*count/(count+1);

								while (avgPartLimit2r.Count < vg_1.partLimit2r.Count)
									{
									avgPartLimit2r.Add(vg_1.partLimit2r[avgPartLimit2r.Count]);
									avgStepsDepth2r.Add(0);
									}

								for (int j= 0; j < avgPartLimit2r.Count; j++)
									if (j < vg_1.stepsDepth2r.Count)
										avgStepsDepth2r[j]= (avgStepsDepth2r[j]*count + vg_1.stepsDepth2r[j])/(count+1);
									else
										avgStepsDepth2r[j]= avgStepsDepth2r[j]*count/(count+1);
								}

							count++;
							atBeg= atEnd;
							vg_1= null;

							// Labels per condition: Deadlock gives Ok or Deadlock; Termination
							// gives Yes without a trail and Not with one; Possible termination
							// gives the reverse.
							if (vgTrail == null)
								if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Ok");
									else
										typListView.Items[i].SubItems[2].Text= "Ok";
								else
								if (conditionComboBox.SelectedItem.ToString() == "Termination")
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Yes");
									else
										typListView.Items[i].SubItems[2].Text= "Yes";
								else
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Not");
									else
										typListView.Items[i].SubItems[2].Text= "Not";
							else
								if (conditionComboBox.SelectedItem.ToString() == "Deadlock")
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Deadlock");
									else
										typListView.Items[i].SubItems[2].Text= "Deadlock";
								else
								if (conditionComboBox.SelectedItem.ToString() == "Termination")
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Not");
									else
										typListView.Items[i].SubItems[2].Text= "Not";
								else
									if (typListView.Items[i].SubItems.Count < 3)
										typListView.Items[i].SubItems.Add("Yes");
									else
										typListView.Items[i].SubItems[2].Text= "Yes";
							}
					}
				}
			}

		//--------------------------------------------------
		private void allButton_Click(object sender, EventArgs e)
			{
			foreach (ListViewItem lt in typListView.Items)
				lt.Checked= true;
			}

		//--------------------------------------------------
		private void noneButton_Click(object sender, EventArgs e)
			{
			foreach (ListViewItem lt in typListView.Items)
				lt.Checked= false;
			}

		//--------------------------------------------------
		private void switchButton_Click(object sender, EventArgs e)
			{
			// Switching rebuilds the list and drops lastTrail, so results and trail never refer to
			// the other view's variables.
			agentView= !agentView;
			PrepareControls();
			}

		//-------------------------------------------------
		private void statsButton_Click(object sender, EventArgs e)
			{
			// Values use the default ToString of the current culture; the verification time is in
			// seconds.
			string text= "Max search space = "+statMaxSpace.ToString()+
				"\nVagabond 1 avg steps = "+statVagab1.ToString()+
				"\nVagabond 2 avg steps = "+statVagab2.ToString()+
				"\nAvg verification time = "+statVerif.ToString()+"\n";

			MessageBox.Show(text, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}

		//-------------------------------------------------
		private void clipButton_Click(object sender, EventArgs e)
			{
			string text= "Max search space = "+statMaxSpace.ToString()+
				"\nVagabond 1 avg steps = "+statVagab1.ToString()+
				"\nVagabond 2 avg steps = "+statVagab2.ToString()+
				"\nAvg verification time = "+statVerif.ToString()+"\n";

			// Copies the same text the STATS box shows.
			Clipboard.SetText(text);
			}

		//-------------------------------------------------
		private void Vagabonds_FormClosing(object sender, FormClosingEventArgs e)
			{
			}

		//--------------------------------------------------
		// show trail for last verification
		private void trailButton_Click(object sender, EventArgs e)
			{
			// There is nothing to show until a run has stored a trail.
			if (lastTrail == null)
				return;

			// The branch follows the current agentView; since switching views clears lastTrail,
			// this is the view that produced the trail.
			if (!agentView)
				// verification of servers trail to be reversed
				Trail.ViewTrail_Server(model_S, verifier, lastList, true, false, lastTrail, null, "Deadlock", false);
			else
				{
				string condition= "";
				// condition comes from the result column of checked rows, the last such row
				// winning: Deadlock stays Deadlock, Yes becomes Termination, and any other text
				// becomes No_term. It stays empty when no checked row has a result.
				for (int i= 0; i < typListView.Items.Count; i++)
					if (typListView.Items[i].Checked && typListView.Items[i].SubItems.Count > 2)
						if (typListView.Items[i].SubItems[2].Text == "Deadlock")
							condition= "Deadlock";
						else if (typListView.Items[i].SubItems[2].Text == "Yes")
							condition= "Termination";
					else
						condition= "No_term";

				// Assigned null and passed on unchanged.
				Kripke.Configuration toRoot= null;

				if (lastList != null)
					Trail.ViewTrail_Agent(model_S, verifier, lastList,
					   conditionComboBox.SelectedItem.ToString() == "Deadlock",
					   conditionComboBox.SelectedItem.ToString() == "Possible termination", lastTrail, toRoot, condition, false);
				}
			}

		//-----------------------------------------------------
		// show trail in reverse direction
		private void reverseTrailButton_Click(object sender, EventArgs e)
			{
			if (lastTrail == null)
				return;

			if (!agentView)
				{
				// verification of servers, trail in reverse direction means agent trail
				List<string> ags= new List<string>();
				// Agents are collected from the messages of the trail's first configuration that
				// are addressed to a server in lastList; messages without a server are skipped.
				for (int i= 0; i<lastTrail[0].messages.Length; i++)
					{
					if (lastTrail[0].messages[i].serv != null && Model_S.In(lastTrail[0].messages[i].serv.name, lastList))
						ags.Add(lastTrail[0].messages[i].ag.name);
					}

				Trail.ViewTrail_Agent(model_S, verifier, ags,
					true, false, lastTrail, null, "Deadlock", false);
				}
			else
				{
				// Same rule for condition as in trailButton_Click.
				string condition= "";
				for (int i= 0; i < typListView.Items.Count; i++)
					if (typListView.Items[i].Checked && typListView.Items[i].SubItems.Count > 2)
						if (typListView.Items[i].SubItems[2].Text == "Deadlock")
							condition= "Deadlock";
						else if (typListView.Items[i].SubItems[2].Text == "Yes")
							condition= "Termination";
					else
						condition= "No_term";

				Kripke.Configuration toRoot= null;

				if (lastList != null)
					{
					// verification of agents, trail in reverse direction means server trail
					// however, only first server is considered and only on the last level
					List<string> servs= new List<string>();
					for (int i= 0; i<lastTrail[0].messages.Length; i++)
						{
						// Messages whose server is null are skipped.
						if (Model_S.In(lastTrail[0].messages[i].ag.name, lastList) &&
							lastTrail[0].messages[i].serv != null)
							servs.Add(lastTrail[0].messages[i].serv.name);
						}

					// When no server was found, every server instance is listed, named as the
					// server view rows are.
					if (servs.Count == 0)
						{
						for (int i= 0; i<model_S.serverVars.Count; i++)
							{
							Model_S.ServerVar sv= model_S.serverVars[i];

							for (int j= 0; j<sv.servInstances.Count; j++)
								{
								if (sv.servInstances[j].servInd == 0)
									servs.Add(sv.name);
								else
									servs.Add(sv.name+"["+sv.servInstances[j].servInd.ToString()+"]");
								}
							}
						}

					Trail.ViewTrail_Server(model_S, verifier, servs, conditionComboBox.SelectedItem.ToString() == "Deadlock",
					   conditionComboBox.SelectedItem.ToString() == "Possible termination", lastTrail, toRoot, condition, false);
					}
				}
			}

		//--------------------------------------------------
		// reset result of last verification
		private void conditionComboBox_SelectedIndexChanged(object sender, EventArgs e)
			{
			// Results and trail belong to the old condition, so both are cleared.
			for (int i= 0; i < typListView.Items.Count; i++)
				if (typListView.Items[i].SubItems.Count > 2)
					typListView.Items[i].SubItems.RemoveAt(2);
			lastTrail= null;
			}

		//===============================================
		// prepares data for creating experimental diagram
		private void depthButton_Click(object sender, EventArgs e)
			{
			// Does nothing unless countDepth is set. The text pairs each depth limit with its
			// averaged steps in list order; the 2a and 2r sections only appear when they have
			// entries.
			if (Model_S.countDepth)
				{
				string text= "Search depth 1 vagab.\n";

				if (avgPartLimit1 != null && avgPartLimit1.Count > 0)
					{
					for (int i= 0; i<avgPartLimit1.Count; i++)
						text+= " depth "+avgPartLimit1[i].ToString()+" steps "+avgStepsDepth1[i].ToString();
					}

				if (avgPartLimit2a != null && avgPartLimit2a.Count > 0)
					{
					text+= "\r\nSearch depth 2 vagab. abs. \n";
					for (int i= 0; i<avgPartLimit2a.Count; i++)
						text+= " depth "+avgPartLimit2a[i].ToString()+" steps "+avgStepsDepth2a[i].ToString();
					}

				if (avgPartLimit2r != null && avgPartLimit2r.Count > 0)
					{
					text+= "\r\nSearch depth 2 vagab. rel. \n";
					for (int i= 0; i<avgPartLimit2r.Count; i++)
						text+= " depth "+avgPartLimit2r[i].ToString()+" steps "+avgStepsDepth2r[i].ToString();
					}

				Clipboard.SetText(text);
				}
			}

		//---------------------------------------------
		// reset result of last verification in timed mode
		private void timedCheckBox_CheckedChanged(object sender, EventArgs e)
			{
			// checkBoxChanging stops this handler from reacting to its own change of the other
			// box.
			if (checkBoxChanging)
				return;

			// Toggling timed drops lastTrail, while channelBoundsList is kept.
			this.lastTrail= null;
			// Timed and reduction are mutually exclusive: turning one on clears the other.
			if (timedCheckBox.Checked)
				{
				checkBoxChanging= true;
				redCheckBox.Checked= false;
				checkBoxChanging= false;
				}
			}

		//---------------------------------------------
		bool checkBoxChanging= false;

		//---------------------------------------------
		private void redCheckBox_CheckedChanged(object sender, EventArgs e)
			{
			// Unlike timed, toggling reduction leaves lastTrail as it is.
			if (checkBoxChanging)
				return;

			if (redCheckBox.Checked)
				{
				checkBoxChanging= true;
				timedCheckBox.Checked= false;
				checkBoxChanging= false;
				}
			}

		// Required designer variable.
		private System.ComponentModel.IContainer components = null;

		//--------------------------------------------------
		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
			{
 			// components is disposed only on the Dispose() path, where disposing is true.
 			if (disposing && (components != null))
				{
				components.Dispose();
				}
			base.Dispose(disposing);
			}

		// This method is required by the Designer
		private void InitializeComponent()
			{
			this.switchButton = new System.Windows.Forms.Button();
			this.trailSimButton = new System.Windows.Forms.Button();
			this.simButton = new System.Windows.Forms.Button();
			this.trailButton = new System.Windows.Forms.Button();
			this.conditionComboBox = new System.Windows.Forms.ComboBox();
			this.runButton = new System.Windows.Forms.Button();
			this.typListView = new System.Windows.Forms.ListView();
			this.varColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.typeColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.resultColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.tempFileCheckBox = new System.Windows.Forms.CheckBox();
			this.filePathTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.spinPathTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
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
			this.fFairParamUpDown = new System.Windows.Forms.NumericUpDown();
			this.statsButton = new System.Windows.Forms.Button();
			this.clipButton = new System.Windows.Forms.Button();
			this.depthButton = new System.Windows.Forms.Button();
			this.factorUpDown = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.redCheckBox = new System.Windows.Forms.CheckBox();
			this.timedCheckBox = new System.Windows.Forms.CheckBox();
			this.toRootCheckBox = new System.Windows.Forms.CheckBox();
			this.reverseTrailButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.factorUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// switchButton
			// 
			this.switchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.switchButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.switchButton.ForeColor = System.Drawing.Color.Blue;
			this.switchButton.Location = new System.Drawing.Point(263, 257);
			this.switchButton.Name = "switchButton";
			this.switchButton.Size = new System.Drawing.Size(258, 23);
			this.switchButton.TabIndex = 173;
			this.switchButton.Text = "SWITCH TO AGENT VERIFICATION";
			this.switchButton.UseVisualStyleBackColor = true;
			this.switchButton.Click += new System.EventHandler(this.switchButton_Click);
			// 
			// trailSimButton
			// 
			this.trailSimButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.trailSimButton.Location = new System.Drawing.Point(296, 228);
			this.trailSimButton.Name = "trailSimButton";
			this.trailSimButton.Size = new System.Drawing.Size(141, 23);
			this.trailSimButton.TabIndex = 172;
			this.trailSimButton.Text = "CONFIGURATION TRAIL";
			this.trailSimButton.UseVisualStyleBackColor = true;
			// 
			// simButton
			// 
			this.simButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.simButton.Location = new System.Drawing.Point(443, 228);
			this.simButton.Name = "simButton";
			this.simButton.Size = new System.Drawing.Size(78, 23);
			this.simButton.TabIndex = 170;
			this.simButton.Text = "SIMULATE";
			this.simButton.UseVisualStyleBackColor = true;
			// 
			// trailButton
			// 
			this.trailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.trailButton.Location = new System.Drawing.Point(180, 228);
			this.trailButton.Name = "trailButton";
			this.trailButton.Size = new System.Drawing.Size(110, 23);
			this.trailButton.TabIndex = 169;
			this.trailButton.Text = "MESSAGE TRAIL";
			this.trailButton.UseVisualStyleBackColor = true;
			this.trailButton.Click += new System.EventHandler(this.trailButton_Click);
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
			this.conditionComboBox.Size = new System.Drawing.Size(134, 21);
			this.conditionComboBox.TabIndex = 167;
			this.conditionComboBox.Text = "Deadlock";
			this.conditionComboBox.SelectedIndexChanged += new System.EventHandler(this.conditionComboBox_SelectedIndexChanged);
			// 
			// runButton
			// 
			this.runButton.Location = new System.Drawing.Point(401, 8);
			this.runButton.Name = "runButton";
			this.runButton.Size = new System.Drawing.Size(49, 23);
			this.runButton.TabIndex = 154;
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
			this.typListView.Location = new System.Drawing.Point(12, 40);
			this.typListView.MultiSelect = false;
			this.typListView.Name = "typListView";
			this.typListView.Size = new System.Drawing.Size(509, 182);
			this.typListView.TabIndex = 153;
			this.typListView.UseCompatibleStateImageBehavior = false;
			this.typListView.View = System.Windows.Forms.View.Details;
			// 
			// varColumnHeader
			// 
			this.varColumnHeader.Text = "SERVER VAR";
			this.varColumnHeader.Width = 105;
			// 
			// typeColumnHeader
			// 
			this.typeColumnHeader.Text = "TYPE";
			this.typeColumnHeader.Width = 105;
			// 
			// resultColumnHeader
			// 
			this.resultColumnHeader.Text = "RESULT";
			// 
			// tempFileCheckBox
			// 
			this.tempFileCheckBox.AutoSize = true;
			this.tempFileCheckBox.Location = new System.Drawing.Point(15, 368);
			this.tempFileCheckBox.Name = "tempFileCheckBox";
			this.tempFileCheckBox.Size = new System.Drawing.Size(121, 17);
			this.tempFileCheckBox.TabIndex = 152;
			this.tempFileCheckBox.Text = "create temporary file";
			this.tempFileCheckBox.UseVisualStyleBackColor = true;
			this.tempFileCheckBox.Visible = false;
			// 
			// filePathTextBox
			// 
			this.filePathTextBox.Location = new System.Drawing.Point(98, 316);
			this.filePathTextBox.Name = "filePathTextBox";
			this.filePathTextBox.Size = new System.Drawing.Size(337, 20);
			this.filePathTextBox.TabIndex = 151;
			this.filePathTextBox.Visible = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 319);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 13);
			this.label2.TabIndex = 150;
			this.label2.Text = "path to file";
			this.label2.Visible = false;
			// 
			// spinPathTextBox
			// 
			this.spinPathTextBox.Location = new System.Drawing.Point(98, 264);
			this.spinPathTextBox.Name = "spinPathTextBox";
			this.spinPathTextBox.Size = new System.Drawing.Size(337, 20);
			this.spinPathTextBox.TabIndex = 149;
			this.spinPathTextBox.Visible = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(473, 248);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 13);
			this.label1.TabIndex = 148;
			this.label1.Text = "path to Spin";
			this.label1.Visible = false;
			// 
			// configButton
			// 
			this.configButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.configButton.Location = new System.Drawing.Point(442, 264);
			this.configButton.Name = "configButton";
			this.configButton.Size = new System.Drawing.Size(82, 26);
			this.configButton.TabIndex = 165;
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
			this.fFairCheckBox.TabIndex = 164;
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
			this.fairCheckBox.TabIndex = 163;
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
			this.label5.TabIndex = 162;
			this.label5.Text = "condition";
			this.label5.Visible = false;
			// 
			// togetherCheckBox
			// 
			this.togetherCheckBox.AutoSize = true;
			this.togetherCheckBox.Location = new System.Drawing.Point(456, 12);
			this.togetherCheckBox.Name = "togetherCheckBox";
			this.togetherCheckBox.Size = new System.Drawing.Size(65, 17);
			this.togetherCheckBox.TabIndex = 161;
			this.togetherCheckBox.Text = "together";
			this.togetherCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.togetherCheckBox.UseVisualStyleBackColor = true;
			// 
			// promelaFileTextBox
			// 
			this.promelaFileTextBox.Location = new System.Drawing.Point(98, 342);
			this.promelaFileTextBox.Name = "promelaFileTextBox";
			this.promelaFileTextBox.Size = new System.Drawing.Size(337, 20);
			this.promelaFileTextBox.TabIndex = 160;
			this.promelaFileTextBox.Visible = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 345);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(76, 13);
			this.label4.TabIndex = 159;
			this.label4.Text = "Promela model";
			this.label4.Visible = false;
			// 
			// gccPathTextBox
			// 
			this.gccPathTextBox.Location = new System.Drawing.Point(98, 290);
			this.gccPathTextBox.Name = "gccPathTextBox";
			this.gccPathTextBox.Size = new System.Drawing.Size(337, 20);
			this.gccPathTextBox.TabIndex = 158;
			this.gccPathTextBox.Visible = false;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 293);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(65, 13);
			this.label3.TabIndex = 157;
			this.label3.Text = "path to GCC";
			this.label3.Visible = false;
			// 
			// noneButton
			// 
			this.noneButton.Location = new System.Drawing.Point(70, 8);
			this.noneButton.Name = "noneButton";
			this.noneButton.Size = new System.Drawing.Size(51, 23);
			this.noneButton.TabIndex = 156;
			this.noneButton.Text = "NONE";
			this.noneButton.UseVisualStyleBackColor = true;
			this.noneButton.Click += new System.EventHandler(this.noneButton_Click);
			// 
			// allButton
			// 
			this.allButton.Location = new System.Drawing.Point(12, 8);
			this.allButton.Name = "allButton";
			this.allButton.Size = new System.Drawing.Size(51, 23);
			this.allButton.TabIndex = 155;
			this.allButton.Text = "ALL";
			this.allButton.UseVisualStyleBackColor = true;
			this.allButton.Click += new System.EventHandler(this.allButton_Click);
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
			this.fFairParamUpDown.TabIndex = 166;
			this.fFairParamUpDown.Visible = false;
			// 
			// statsButton
			// 
			this.statsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.statsButton.Location = new System.Drawing.Point(15, 228);
			this.statsButton.Name = "statsButton";
			this.statsButton.Size = new System.Drawing.Size(61, 23);
			this.statsButton.TabIndex = 174;
			this.statsButton.Text = "STATS";
			this.statsButton.UseVisualStyleBackColor = true;
			this.statsButton.Click += new System.EventHandler(this.statsButton_Click);
			// 
			// clipButton
			// 
			this.clipButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.clipButton.Location = new System.Drawing.Point(82, 228);
			this.clipButton.Name = "clipButton";
			this.clipButton.Size = new System.Drawing.Size(61, 23);
			this.clipButton.TabIndex = 175;
			this.clipButton.Text = "-> clipbrd";
			this.clipButton.UseVisualStyleBackColor = true;
			this.clipButton.Click += new System.EventHandler(this.clipButton_Click);
			// 
			// depthButton
			// 
			this.depthButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.depthButton.Location = new System.Drawing.Point(146, 228);
			this.depthButton.Name = "depthButton";
			this.depthButton.Size = new System.Drawing.Size(28, 23);
			this.depthButton.TabIndex = 176;
			this.depthButton.Text = "-> depth";
			this.depthButton.UseVisualStyleBackColor = true;
			this.depthButton.Click += new System.EventHandler(this.depthButton_Click);
			// 
			// factorUpDown
			// 
			this.factorUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.factorUpDown.Location = new System.Drawing.Point(69, 283);
			this.factorUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.factorUpDown.Name = "factorUpDown";
			this.factorUpDown.Size = new System.Drawing.Size(45, 20);
			this.factorUpDown.TabIndex = 178;
			this.factorUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(18, 285);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(45, 13);
			this.label6.TabIndex = 179;
			this.label6.Text = "factor D";
			// 
			// redCheckBox
			// 
			this.redCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.redCheckBox.AutoSize = true;
			this.redCheckBox.Location = new System.Drawing.Point(119, 284);
			this.redCheckBox.Name = "redCheckBox";
			this.redCheckBox.Size = new System.Drawing.Size(70, 17);
			this.redCheckBox.TabIndex = 180;
			this.redCheckBox.Text = "reduction";
			this.redCheckBox.UseVisualStyleBackColor = true;
			this.redCheckBox.CheckedChanged += new System.EventHandler(this.redCheckBox_CheckedChanged);
			// 
			// timedCheckBox
			// 
			this.timedCheckBox.AutoSize = true;
			this.timedCheckBox.Location = new System.Drawing.Point(344, 11);
			this.timedCheckBox.Name = "timedCheckBox";
			this.timedCheckBox.Size = new System.Drawing.Size(51, 17);
			this.timedCheckBox.TabIndex = 181;
			this.timedCheckBox.Text = "timed";
			this.timedCheckBox.UseVisualStyleBackColor = true;
			this.timedCheckBox.CheckedChanged += new System.EventHandler(this.timedCheckBox_CheckedChanged);
			// 
			// toRootCheckBox
			// 
			this.toRootCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.toRootCheckBox.AutoSize = true;
			this.toRootCheckBox.Location = new System.Drawing.Point(195, 285);
			this.toRootCheckBox.Name = "toRootCheckBox";
			this.toRootCheckBox.Size = new System.Drawing.Size(61, 17);
			this.toRootCheckBox.TabIndex = 182;
			this.toRootCheckBox.Text = "to Root";
			this.toRootCheckBox.UseVisualStyleBackColor = true;
			// 
			// reverseTrailButton
			// 
			this.reverseTrailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.reverseTrailButton.Location = new System.Drawing.Point(180, 257);
			this.reverseTrailButton.Name = "reverseTrailButton";
			this.reverseTrailButton.Size = new System.Drawing.Size(77, 23);
			this.reverseTrailButton.TabIndex = 183;
			this.reverseTrailButton.Text = "^ opposed view";
			this.reverseTrailButton.UseVisualStyleBackColor = true;
			this.reverseTrailButton.Click += new System.EventHandler(this.reverseTrailButton_Click);
			// 
			// Vagabonds
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(536, 309);
			this.Controls.Add(this.reverseTrailButton);
			this.Controls.Add(this.toRootCheckBox);
			this.Controls.Add(this.timedCheckBox);
			this.Controls.Add(this.redCheckBox);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.factorUpDown);
			this.Controls.Add(this.depthButton);
			this.Controls.Add(this.clipButton);
			this.Controls.Add(this.statsButton);
			this.Controls.Add(this.switchButton);
			this.Controls.Add(this.trailSimButton);
			this.Controls.Add(this.simButton);
			this.Controls.Add(this.trailButton);
			this.Controls.Add(this.conditionComboBox);
			this.Controls.Add(this.runButton);
			this.Controls.Add(this.typListView);
			this.Controls.Add(this.tempFileCheckBox);
			this.Controls.Add(this.filePathTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.spinPathTextBox);
			this.Controls.Add(this.label1);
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
			this.Controls.Add(this.fFairParamUpDown);
			this.Name = "Vagabonds";
			this.Text = "Vagabonds";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Vagabonds_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.fFairParamUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.factorUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			}

		private System.Windows.Forms.Button switchButton;
		private System.Windows.Forms.Button trailSimButton;
		private System.Windows.Forms.Button simButton;
		private System.Windows.Forms.Button trailButton;
		/// <summary>
		/// Items are Deadlock, Termination and Possible termination in that order; PrepareControls
		/// selects item 0 for server runs, and the run and trail code compares these texts.
		/// </summary>
		private System.Windows.Forms.ComboBox conditionComboBox;
		private System.Windows.Forms.Button runButton;
		/// <summary>
		/// Checkbox rows with three columns: variable text, type and result; the result is subitem
		/// 2.
		/// </summary>
		private System.Windows.Forms.ListView typListView;
		private System.Windows.Forms.ColumnHeader varColumnHeader;
		private System.Windows.Forms.ColumnHeader typeColumnHeader;
		private System.Windows.Forms.ColumnHeader resultColumnHeader;
		private System.Windows.Forms.CheckBox tempFileCheckBox;
		private System.Windows.Forms.TextBox filePathTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox spinPathTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button configButton;
		private System.Windows.Forms.CheckBox fFairCheckBox;
		private System.Windows.Forms.CheckBox fairCheckBox;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// When checked, all checked rows go into one RunVagab run.
		/// </summary>
		private System.Windows.Forms.CheckBox togetherCheckBox;
		private System.Windows.Forms.TextBox promelaFileTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox gccPathTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button noneButton;
		private System.Windows.Forms.Button allButton;
		private System.Windows.Forms.NumericUpDown fFairParamUpDown;
		private System.Windows.Forms.Button statsButton;
		private System.Windows.Forms.Button clipButton;
		private System.Windows.Forms.Button depthButton;
		/// <summary>
		/// Minimum 1, default 4; passed to RunVagab as int.
		/// </summary>
		private System.Windows.Forms.NumericUpDown factorUpDown;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// Reduction option passed to RunVagab; exclusive with timedCheckBox.
		/// </summary>
		private System.Windows.Forms.CheckBox redCheckBox;
		/// <summary>
		/// When checked, RUN builds channelBoundsList and passes it to RunVagab.
		/// </summary>
		private System.Windows.Forms.CheckBox timedCheckBox;
		private System.Windows.Forms.CheckBox toRootCheckBox;
		private System.Windows.Forms.Button reverseTrailButton;
		}
	}
