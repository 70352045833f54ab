using System;
using System.Collections;

namespace DedAn
{
	/// <summary>
	/// Emitted Promela source for one model, built as text through ViewText.AddText. The
	/// server-view output needs the emitting order mtypePromela, then serverTypePromela per type,
	/// then varPromela_Server. The agent view uses agentTypePromela and varPromela_Agent instead.
	/// </summary>
	public class PromelaText
	{
		// COMMON 

		private class NonDet
		{
			public string agent;
			public string service;
			/// <summary>
			/// Number of transitions sharing this (agent, service) pair. It starts at 1 because the
			/// object is created when the first one is found. A Promela counter is declared only
			/// when this exceeds 1.
			/// </summary>
			public int count;
			/// <summary>
			/// 1-based cursor over those transitions. It is advanced each time one of them is
			/// emitted, so the emitting loop must visit them in the same order as the counting
			/// loop.
			/// </summary>
			public int ind;
			/// <summary>
			/// Guard thresholds for the counter, filled only when count &gt; 1. Slots 0 and 1 are
			/// 0, and slot i+1 is the lower bound of the i-th transition.
			/// </summary>
			public int[] ranges;

			public NonDet(string agent, string service)
			{
				this.agent = agent;
				this.service = service;
				this.count = 1;
				this.ind = 1;
				this.ranges = null;
			}
		}

		/// <summary>
		/// Writes the header comment and the global mtype declaration. In agent view it also writes
		/// per-type service and state lists, one #define index per server instance, and the global
		/// state array.
		/// </summary>
		public void mtypePromela(Model_S model_S, bool agentView, ViewText panel)
		{
			//
			// Begining of the Promela model - definition of mtypes (servers, services, agents).
			//

			ArrayList mtypes = new ArrayList();  // a temporary container for mtypes
			string mtype;                        // a string of collected mtypes - from mtypes

			// collecting mtypes into the container mtypes
			for (int i=0; i<model_S.serverTypes.Count; i++)
			{
				// adding all service names from all service/state headers having definite numbers of instances
				Model_S.ServerType serverType = model_S.serverTypes[i];
				for (int j=0; j<serverType.services.Count; j++)
				{
					// A count of 0 or less means one unnumbered name. A positive count n gives
					// names suffixed _1.._n.
					int cnt = 1;
					if (serverType.services[j].count > 0) cnt = serverType.services[j].count;
					for (int k=1; k <= cnt; k++)
					{
						string srvName = serverType.services[j].name;
						if (serverType.services[j].count > 0) srvName += "_" + k.ToString();
						// Different server types may share service or state names, and an mtype
						// may list a name only once, so duplicates are skipped.
						bool ex = false;
						for (int l=0; l<mtypes.Count; l++)
							if ((string)mtypes[l] == srvName) ex = true;
						if (!ex) mtypes.Add(srvName);
					}
				}

				// adding all state names from all service/state headers having definite numbers of instances
				for (int j=0; j<serverType.states.Count; j++)
				{
					int cnt = 1;
					if (serverType.states[j].count > 0) cnt = serverType.states[j].count;
					for (int k=1; k <= cnt; k++)
					{
						string stName = serverType.states[j].name;
						if (serverType.states[j].count > 0) stName += "_" + k.ToString();
						bool ex = false;
						for (int l=0; l<mtypes.Count; l++)
							if ((string)mtypes[l] == stName) ex = true;
						if (!ex) mtypes.Add(stName);
					}
				}
			}

			// create the mtype string from the container mtypes
			mtype = "";
			foreach (string mt in mtypes) mtype += "," + mt;

			// add comment1
			if (!agentView) panel.AddText("// SYSTEM " + model_S.modelName + " - resident viev (servers)");
				else panel.AddText("// SYSTEM " + model_S.modelName + " - traveler viev (agents)");

			// Creation of the resulting Promela code - mtype
			panel.AddText("mtype {none" + mtype + "};");
			
			// Creation of the total list of services and states for mtype in agent view
			mtype = "";
			if (agentView)
			{
				for (int i=0; i<model_S.serverTypes.Count; i++)
				{
					// Create a list of all services and add it for a server type as a comment (it can be useful e.g for saving Data Types)
					Model_S.ServerType serverType = model_S.serverTypes[i];
					for (int j=0; j<serverType.services.Count; j++)
					{
						int cnt = 1;
						if (serverType.services[j].count > 0) cnt = serverType.services[j].count;
						for (int k=1; k <= cnt; k++)
						{
							if (mtype != "") mtype += ",";
							mtype += serverType.services[j].name;
							if (serverType.services[j].count > 0) mtype += "_" + k.ToString();
						}
					}
					panel.AddText("//" + serverType.name + "_services = {" + mtype + "}; -> mtype");
					mtype = "";

					// Create a list of all states and add it for a server type as a comment (it can be useful e.g for saving Data Types)
					for (int j=0; j<serverType.states.Count; j++)
					{
						int cnt = 1;
						if (serverType.states[j].count > 0) cnt = serverType.states[j].count;
						for (int k=1; k <= cnt; k++)
						{
							if (mtype != "") mtype += ",";
							mtype += serverType.states[j].name;
							if (serverType.states[j].count > 0) mtype += "_" + k.ToString();
						}
					}
					panel.AddText("//" + serverType.name + "_states = {" + mtype + "}; -> mtype");
					mtype = "";
				}

				// Creation of "define"
				int ind = 1;
				for (int i=0; i<model_S.serverVars.Count; i++)
				{
					Model_S.ServerVar serverVar = model_S.serverVars[i];
					// A first instance index of 0 marks a single unnumbered instance, which gets
					// one define without a suffix.
					if (serverVar.servInstances[0].servInd == 0)
					{
						panel.AddText("#define " + serverVar.name + " " + ind.ToString());
						ind++;
					}
					else
					{
						for (int j=0; j<serverVar.servInstances.Count; j++)
						{
							panel.AddText("#define " + serverVar.name + "_" + serverVar.servInstances[j].servInd.ToString() + " " + ind.ToString());
							ind++;
						}
					}
				}
				panel.AddText("mtype state[" + ind.ToString() + "];");
			}
			panel.AddText("");
		}

		/// <summary>
		/// Orders actions by agent type or parameter, then by service. This puts transitions that
		/// fire on the same service next to each other before the fairness counters are assigned.
		/// </summary>
		static int CompareActions(Model_S.Action x, Model_S.Action y)
		{
			if (x.agentTypeOrParam != y.agentTypeOrParam) return x.agentTypeOrParam.CompareTo(y.agentTypeOrParam);
			return x.serverService.CompareTo(y.serverService);
		}

		/// <summary>
		/// Writes the globals, propositions, proctype and deadlock LTL properties for the server
		/// type named servTyp. nonDetParam sets how many extra counter values each fair-choice turn
		/// spans. With 0, every turn is a single value.
		/// </summary>
		public void serverTypePromela(Model_S model_S, string servTyp, bool enforceFair, int nonDetParam, ViewText panel)
		{
			string actions = "";
			string stateInAction = "";

			// loop through the server types
			for (int i=0; i<model_S.serverTypes.Count; i++)
			{
				if (model_S.serverTypes[i].name == servTyp)
				{
					// Find the total number of all server instances. Minimum is 1
					int numInst=0;
					for (int j=0; j<model_S.serverVars.Count; j++)	
					{
						if (model_S.serverVars[j].serverType == servTyp)
						{
							// A variable with count 0 still stands for one instance.
							if (model_S.serverVars[j].count == 0) numInst++;
							else numInst += model_S.serverVars[j].count;
						}
					}
					// numInstEnd is never below 1, so the proposition and LTL loops emit at least
					// one set even when no variable uses this type.
					int numInstEnd = numInst;
					if (numInstEnd == 0) numInstEnd = 1;
					

					Model_S.ServerType serverType = model_S.serverTypes[i];

					// Create a list of all services and add it for a server type (it can be useful e.g for saving Data Types)
					int cnt;
					for (int j=0; j<serverType.services.Count; j++)
					{
						cnt = 1;
						if (serverType.services[j].count > 0) cnt = serverType.services[j].count;
						for (int k=1; k <= cnt; k++)
						{
							if (actions != "") actions += ",";
							actions += serverType.services[j].name;
							if (serverType.services[j].count > 0) actions += "_" + k.ToString();
						}
					}
					panel.AddText("//" + serverType.name + "_services = {" + actions + "}; -> mtype");
					actions = "";

					// Create a list of all states and add it for a server type (it can be useful e.g for saving Data Types)
					for (int j=0; j<serverType.states.Count; j++)
					{
						cnt = 1;
						if (serverType.states[j].count > 0) cnt = serverType.states[j].count;
						for (int k=1; k <= cnt; k++)
						{
							if (actions != "") actions += ",";
							actions += serverType.states[j].name;
							if (serverType.states[j].count > 0) actions += "_" + k.ToString();
						}
					}
					panel.AddText("//" + serverType.name + "_states = {" + actions + "}; -> mtype");
					actions = "";

					// Create the resulting Promela code - channels of incoming messages from agents
					foreach (Model_S.UsedAgent agent in serverType.usesAgents)
					{
						int cnt1 = 1;
						if (agent.count > 0) cnt1 = agent.count;
						for (int j=1; j <= cnt1; j++)
						{
							if (actions != "") actions += ",";
							actions += serverType.name + "_" + agent.formalActualParam;
							if (cnt1 > 1) actions += "_" + j.ToString();

							actions += "_service";
							// Arrays are sized numInst+1 because the generated code indexes them
							// by num, which runs from 1 to numInst. With one instance, plain
							// scalars are declared and no index is used.
							if (numInst > 1) actions +=  "[" + (numInst + 1).ToString() + "]";
						}
					}
					panel.AddText("mtype " + actions + ";");
					actions = "";

					if (numInst > 1) actions = "[" + (numInst + 1).ToString() + "]";
					panel.AddText("bool " + serverType.name + "_action" + actions + ";");
					actions = "";

					actions = "";
					if (numInst > 1) actions = "[" + (numInst + 1).ToString() + "]";
					panel.AddText("mtype " + serverType.name + "_state" + actions + ";");
					actions = "";

					// Creation of the resulting Promela code - definition of propositions
					actions = "";
					string ser;
					for (int j=1; j <= numInstEnd; j++)
					{
						foreach (Model_S.UsedAgent agent in serverType.usesAgents)
						{
							int cnt1 = 1;
							if (agent.count > 0) cnt1 = agent.count;
							for (int k=1; k <= cnt1; k++)
							{
								actions = serverType.name; 
								if (numInstEnd > 1) actions += "_" + j.ToString();
								actions = actions + "_" + "c_" + agent.formalActualParam;
								if (cnt1 > 1) actions += "_" + k.ToString();

								ser = serverType.name; 
								ser += "_" + agent.formalActualParam + "_";
								if (cnt1 > 1) ser += k.ToString() + "_";
								ser += "service";
								if (numInstEnd > 1) ser += "[" + j.ToString() + "]";

								// The proposition holds while a request from this agent is
								// pending, meaning the service slot is neither none nor 0.
								panel.AddText("#define " + actions + " (" + ser + "!=none && " + ser + "!=0)");
							}
						}
					}

					// Create the resulting Promela code - the server definition

					// find the tuples to the server type
					model_S.FindPairsInServerTypes(serverType, false);

					// create the parameter list for the server type as a string
					// in agents view omit actual parameters of the server type
					actions = "";
					// Parameter order is agent/server pair channels first, then agent channels.
					// varPromela_Server passes run arguments in this same order, so both must
					// change together.
					foreach (Model_S.AgServPair asp in model_S.ag_serv_pairs)
					{
						if (actions != "") actions += ",";
						actions += asp.agent + "_" + asp.contServer;
					}
					foreach (Model_S.UsedAgent agent in serverType.usesAgents)
					{
						int cnt1 = 1;
						if (agent.count > 0) cnt1 = agent.count;
						for (int k=1; k <= cnt1; k++) 
						{
							if (actions != "") actions += ",";
							actions += agent.formalActualParam;
							if (cnt1 > 1) actions +=  "_" + k.ToString();
						}
					}

					// create the beginning of the server
					ser = "byte num; ";
					actions = "proctype " + serverType.name + 
						"(" + ser + "byte inistate; chan " + actions + ")";
					panel.AddText(actions);
					actions = "";
					panel.AddText("{	mtype mes;");

					// create the initialization of the state
					actions = serverType.name + "_state";
					if (numInst > 1) actions += "[num]";
					actions += "=inistate;";
					panel.AddText("	" + actions);

					// create the initialization of services
					foreach (Model_S.UsedAgent agent in serverType.usesAgents)
					{
						int cnt1 = 1;
						if (agent.count > 0) cnt1 = agent.count;
						for (int k=1; k <= cnt1; k++)
						{
							actions = serverType.name; 
							actions += "_" + agent.formalActualParam;
							if (cnt1 > 1) actions += "_" + k.ToString();
							actions += "_service";
							if (numInst > 1) actions += "[num]";

							actions += "=none";
							panel.AddText("	" + actions + ";");
						}
					}

					// create the initialization of the action
					actions = serverType.name + "_action";
					if (numInst > 1) actions += "[num]";
					panel.AddText("	" + actions + "=0;");

					// create the auxiliary variable used only when fairness is enforced
					ArrayList nondets = null;
					if (enforceFair)
					{
						// Sorting happens before both the counting loop and the emitting loop.
						// Both then walk the actions in the same order, which keeps each NonDet
						// cursor in step with its transitions.
						serverType.actions.Sort(new Comparison<Model_S.Action>(CompareActions));
						
						// find all possible different (agent, service) pairs on which there are transitions depending
						// on which the nondeterministic choice is made to enforce fairness
						nondets = new ArrayList(); // here will be the tuples (agent, service) and the numbers of transitions depending on them
						foreach (Model_S.UsedAgent agent in serverType.usesAgents) // go through all used agents
						{
							int cnt1 = 1;
							if (agent.count > 0) cnt1 = agent.count;
							for (int k=1; k <= cnt1; k++)
							{
								for (int j=0; j < serverType.actions.Count; j++) // go through the actions searching transitions depending on the corresponding agent type
								{
									Model_S.Action ac = serverType.actions[j];
									if (ac.agentTypeOrParam == agent.formalActualParam)
									{
										Model_S.FindTuplesInServerVar(ac, agent.formalActualParam, k);
										foreach(Model_S.ActionTupleServer ats in Model_S.action_tuples_Server)
										{
											bool got = false;
											for (int i1=0; i1<nondets.Count && !got; i1++)
												if (((PromelaText.NonDet)nondets[i1]).agent == ats.agent
													&& ((PromelaText.NonDet)nondets[i1]).service == ats.service)
												{
													got = true;
													((PromelaText.NonDet)nondets[i1]).count++;
												}

											// if the (agent, service) tuple has not been registered yet
											if (!got)
											{
												PromelaText.NonDet nonDet = new PromelaText.NonDet(ats.agent, ats.service);
												nondets.Add(nonDet);
											}
										}
									}
								}
							}		
						}

						// declare auxiliary variables for nondeterministic choice enforcing fairness
						foreach(PromelaText.NonDet nonDet in nondets)
							if (nonDet.count > 1)
							{
								// A bit suffices only for two transitions with nonDetParam 0,
								// since the counter then takes only the values 0 and 1. Otherwise
								// a byte is used.
								if (nonDet.count > 2 || nonDetParam > 0) // byte type is used to declare the nondeterministic choice enforcing fairness
									panel.AddText("	byte " + nonDet.agent + "_" + nonDet.service + "_forceFair=0;");
								else // bit is used when forceFair only has two values, i.e. force and dont force
									panel.AddText("	bit " + nonDet.agent + "_" + nonDet.service + "_forceFair=0;");

								// compute the "range" to which the variable must be compared in different transitions
								nonDet.ranges = new int[nonDet.count+2];
								nonDet.ranges[0] = 0;  // zero range means dont force in all states
								nonDet.ranges[1] = 0;
								int range = 1;         // first range number
								// Each turn is nonDetParam+1 values wide. With count 3:
								// nonDetParam 0 gives ranges {0,0,1,2,3}, and nonDetParam 1 gives
								// {0,0,1,3,5}.
								for (int i1=2; i1<nonDet.ranges.Length; i1++)
								{
									nonDet.ranges[i1] = range;
									range = range + nonDetParam + 1;
								}
							}
					}

					// create the control loop of the server
					panel.AddText("	do");

					// create receiving incoming messages from agents
					foreach (Model_S.UsedAgent agent in serverType.usesAgents)
					{
						int cnt1 = 1;
						if (agent.count > 0) cnt1 = agent.count;
						for (int k=1; k <= cnt1; k++)
						{
							actions = agent.formalActualParam;
							if (cnt1 > 1) actions += "_" + k.ToString();
							// Each agent channel read stores the received service into this
							// server's slot. A transition then consumes it.
							actions += "?mes -> ";
							
							actions = actions + serverType.name + "_" + agent.formalActualParam;
							if (cnt1 > 1) actions += "_" + k.ToString();
							actions += "_service";
							if (numInst > 1) actions += "[num]";

							actions += "=mes";
							panel.AddText("	   :: " + actions + ";");
						}

						// create valid transitions
						for (int k1=1; k1 <= cnt1; k1++)
						{
							for (int j=0; j < serverType.actions.Count; j++) 
							{
								Model_S.Action ac = serverType.actions[j];
								if (ac.agentTypeOrParam == agent.formalActualParam)
								{
									Model_S.FindTuplesInServerVar(ac, agent.formalActualParam, k1);
									foreach(Model_S.ActionTupleServer ats in Model_S.action_tuples_Server)
									{
										// condition for transition firing
										actions	= "(" + serverType.name + "_" + agent.formalActualParam;
										if (cnt1 > 1) actions += "_" + k1.ToString();
										actions	= actions + "_service";
										if (numInst > 1) actions += "[num]";
										actions	= actions + "==" + ats.service + ") && (";

										actions	= actions + serverType.name + "_state";
										if (numInst > 1) actions += "[num]";
										actions	= actions + "==" + ats.state;

										// plus condition for enforced fair nondeterministic choice
										// find the index of the array 
										int ind = -1;
										// This guard admits only the transition whose turn the
										// counter is at. It only works if the cursor was advanced
										// by every earlier transition on the same pair.
										if (enforceFair)
										{
											for (int l=0; l<nondets.Count && ind < 0; l++)
												if (((PromelaText.NonDet)nondets[l]).agent == ats.agent
													&& ((PromelaText.NonDet)nondets[l]).service == ats.service)
													ind = l;

											if (ind >= 0 && ((PromelaText.NonDet)nondets[ind]).count > 1)
											{
												// condition for fair nondeterministic choice for choosing transitions according to the value
												// of the auxiliary flag variable; the nondetParam value defines how many values make dont force
												if (nonDetParam == 0 || ((PromelaText.NonDet)nondets[ind]).ind == 1)
													actions = actions + " && " + ((PromelaText.NonDet)nondets[ind]).agent + "_" +
														((PromelaText.NonDet)nondets[ind]).service + "_forceFair==" +
														((PromelaText.NonDet)nondets[ind]).ranges[((PromelaText.NonDet)nondets[ind]).ind];
												else
												{
													actions = actions + " && " + ((PromelaText.NonDet)nondets[ind]).agent + "_" +
														((PromelaText.NonDet)nondets[ind]).service + "_forceFair>=" +
														((PromelaText.NonDet)nondets[ind]).ranges[((PromelaText.NonDet)nondets[ind]).ind];
													// The last turn has no upper bound. Its band runs
													// from its lower bound up to where the counter wraps
													// back to 0.
													if (((PromelaText.NonDet)nondets[ind]).ind < ((PromelaText.NonDet)nondets[ind]).count)
														actions = actions + " && " + ((PromelaText.NonDet)nondets[ind]).agent + "_" +
															((PromelaText.NonDet)nondets[ind]).service + "_forceFair<" +
															((PromelaText.NonDet)nondets[ind]).ranges[((PromelaText.NonDet)nondets[ind]).ind+1];
												}
											}
										}
										actions = actions + ") -> ";

										// adding the auxiliary command incrementing the auxiliary flag variables in the actions of the transition
										if (enforceFair && ind >= 0 && ((PromelaText.NonDet)nondets[ind]).count > 1)
										{
											// With nonDetParam 0 the counter jumps to the next
											// turn's value, and after the last turn it returns to
											// 0. With count 3 the sequence is 0, 1, 2, 0.
											if (nonDetParam == 0)
											{
												if (((PromelaText.NonDet)nondets[ind]).ind < ((PromelaText.NonDet)nondets[ind]).count)
													actions = actions + " " + ((PromelaText.NonDet)nondets[ind]).agent + "_" +
														((PromelaText.NonDet)nondets[ind]).service + "_forceFair=" +
														((PromelaText.NonDet)nondets[ind]).ranges[((PromelaText.NonDet)nondets[ind]).ind+1] + "; ";
												else
													actions = actions + " " + ((PromelaText.NonDet)nondets[ind]).agent + "_" +
														((PromelaText.NonDet)nondets[ind]).service + "_forceFair=0; ";
											}
											else
											{
												// Otherwise the counter steps by one, so each turn
												// spans several values before passing to the next.
												// The last turn wraps to 0 once the counter reaches
												// ranges[count+1]. For count 3 and nonDetParam 1
												// that value is 5.
												if (((PromelaText.NonDet)nondets[ind]).ind < ((PromelaText.NonDet)nondets[ind]).count)
													actions = actions + " " + ((PromelaText.NonDet)nondets[ind]).agent + "_" +
														((PromelaText.NonDet)nondets[ind]).service + "_forceFair++; ";
												else
													actions = actions + " " + 
														((PromelaText.NonDet)nondets[ind]).agent + "_" +
														((PromelaText.NonDet)nondets[ind]).service + "_forceFair=(" +
														((PromelaText.NonDet)nondets[ind]).agent + "_" + ((PromelaText.NonDet)nondets[ind]).service + "_forceFair==" +
														((PromelaText.NonDet)nondets[ind]).ranges[((PromelaText.NonDet)nondets[ind]).count+1] + "->0:" + 
														((PromelaText.NonDet)nondets[ind]).agent + "_" +
														((PromelaText.NonDet)nondets[ind]).service + "_forceFair+1); ";
											}
											((PromelaText.NonDet)nondets[ind]).ind++;
										}
										
									
										// In the transition body the action flag is raised, the
										// state is changed, the service slot is cleared and the
										// flag is lowered again, in that order.
										actions = actions	+ serverType.name + "_action";
										if (numInst > 1) actions += "[num]";
										actions	= actions + "=1; ";

										actions	= actions	+ serverType.name + "_state";
										if (numInst > 1) actions += "[num]";
										actions	= actions	+ "=" + ats.contState + "; ";

										actions	= actions	+ serverType.name + "_" + agent.formalActualParam;
										if (cnt1 > 1) actions += "_" + k1.ToString();
										actions	= actions	+ "_service";
										if (numInst > 1) actions += "[num]";
										actions	= actions	+ "=none; ";

										actions	= actions	+ serverType.name + "_action";
										if (numInst > 1) actions += "[num]";
										actions	= actions	+ "=0";

										// if the action synchronizes with a server, then output a message to the server channel
										if (ats.contServer != "")
										{
											actions	= actions	+ "; ";
											actions	= actions	+ agent.formalActualParam;
											if (cnt1 > 1) actions += "_" + k1.ToString();
											// answer to the calling server: the server type is missing
											if (ats.contServer != serverType.name) actions	= actions	+ "_" + ats.contServer;
											actions	= actions	+ "!" + ats.contService;
										}
										panel.AddText("	   :: " + actions);
									}
								}
							}
						}
					}
					panel.AddText("	od");
					panel.AddText("}");

					// creation of dependent propositions for verification
					for (int k=1; k <= numInstEnd; k++)
					{
						// The LTL formula claims the server cannot end up forever with some agent
						// request pending while the action flag stays 0. For example, type S with
						// one agent a gives: ltl S_dd {!(<>[]((S_c_a) && S_action==0))}.
						actions = "";
						foreach (Model_S.UsedAgent agent in serverType.usesAgents)
						{
							int cnt1 = 1;
							if (agent.count > 0) cnt1 = agent.count;
							for (int j=1; j <= cnt1; j++)
							{
								if (actions != "") actions += " || ";
								actions	= actions + serverType.name;
								if (numInst > 1) actions += "_" + k.ToString();
								actions	= actions + "_" + "c_" + agent.formalActualParam;
								if (cnt1 > 1) actions += "_" + j.ToString();
							}
						}
						actions	= actions + ") && " + serverType.name + "_action";
						if (numInst > 1) actions += "[" + k.ToString() + "]";
						actions	= actions + "==0))}";
						stateInAction	= "ltl " + serverType.name;
						if (numInst > 1) stateInAction += "_" + k.ToString();
						stateInAction	= stateInAction + "_dd {!(<>[]((";
						panel.AddText(stateInAction + actions);
					}

					panel.AddText("");
				}
			}
		}

		/// <summary>
		/// Writes the globals, call propositions, proctype and deadlock LTL properties for the
		/// agent type named agTyp. When no variable uses the type, no propositions or LTL formulas
		/// are written, because those loops run up to numInst and not numInstEnd.
		/// </summary>
		public void agentTypePromela(Model_S model_S, string agTyp, ViewText panel)
		{
			string actions = "";
			string stateInAction = "";

			// loops through the agent types
			for (int i=0; i<model_S.agentTypes.Count; i++)
			{
				if (model_S.agentTypes[i].name == agTyp)
				{
					// Find the total number of all agent instances. Minimum is 1
					int numInst=0;
					for (int j=0; j<model_S.agentVars.Count; j++)	
					{
						if (model_S.agentVars[j].agentType == agTyp)
						{
							if (model_S .agentVars[j].count == 0) numInst++;
							else numInst += model_S.agentVars[j].count;
						}
					}
					int numInstEnd = numInst;
					if (numInstEnd == 0) numInstEnd = 1;
					
					Model_S.AgentType agentType = model_S.agentTypes[i];

					//Creation of the Promela code - action
					actions = "bool " + agentType.name + "_action";
					if (numInst > 1) actions +=  "[" + (numInst + 1).ToString() + "]";
					panel.AddText(actions + ";");

					actions = "byte " + agentType.name + "_server";
					if (numInst > 1) actions +=  "[" + (numInst + 1).ToString() + "]";
					panel.AddText(actions + ";");

					actions = "mtype " + agentType.name + "_service";
					if (numInst > 1) actions +=  "[" + (numInst + 1).ToString() + "]";
					panel.AddText(actions + ";");

					// Creation of the resulting Promela code - definition of propositions
					for (int j=1; j <= numInst; j++)
					{
						actions = "call_" + agentType.name; 
						if (numInst > 1) actions += "_" + j.ToString();
						actions	= actions + " " + agentType.name + "_service";
						if (numInst > 1) actions += "[" + j.ToString() + "]";
						actions	= actions + "!=none";
						panel.AddText("#define " + actions);
					}

					// creation of the agent definition
					actions = "iniserver";
					foreach (Model_S.UsedServer used_server in agentType.usesServers)
					{
						int cnt = 1;
						if (used_server.count > 0) cnt = used_server.count;
						for (int j=1; j <= cnt; j++)
						{
							actions	= actions + "," + used_server.formalActualParam;
							if (cnt > 1) actions += "_" + j.ToString();
							actions	= actions + "_nr";
						}
					}
					string ser = "byte num; ";
					actions = "proctype " + agentType.name + "(" + ser + "mtype inimes; byte " + actions  + ")";
					panel.AddText(actions);
					panel.AddText("{	mtype mes;");
					// create channels
					
					foreach (Model_S.UsedServer used_server in agentType.usesServers)
					{
						int cnt = 1;
						if (used_server.count > 0) cnt = used_server.count;
						for (int j=1; j <= cnt; j++)
						{
							actions	= used_server.formalActualParam;
							if (cnt > 1) actions += "_" + j.ToString();
							// Each agent process owns one buffered slot per used server. An
							// incoming message waits there until a transition consumes it.
							panel.AddText("	chan " + agentType.name + "_" + actions + " = [1] of {mtype};");
						}
					}
					panel.AddText("	mes=inimes;");
					actions = agentType.name + "_server";
					if (numInst > 1) actions +=  "[num]";
					actions	= actions + "=iniserver;";
					panel.AddText("	" + actions);

					// create transition to the initial state over the delta relation
					panel.AddText("	if");
					foreach (Model_S.UsedServer used_server in agentType.usesServers)
					{
						int cnt = 1;
						if (used_server.count > 0) cnt = used_server.count;
						for (int j=1; j <= cnt; j++)
						{
							actions = agentType.name + "_server";
							if (numInst > 1) actions +=  "[num]";
							actions	= actions + "==" + used_server.formalActualParam;
							if (used_server.count > 1) actions += "_" + j.ToString();
							actions	= actions + "_nr -> " + agentType.name + "_" + used_server.formalActualParam;
							if (used_server.count > 1) actions += "_" + j.ToString();
							actions	= actions + "!inimes;";
							panel.AddText("	:: " + actions);
						}
					}
					panel.AddText("	fi;");

					// creation of the control loop of the agent

					// create receiving incoming messages from servers
					panel.AddText("	do");
					foreach (Model_S.UsedServer used_server in agentType.usesServers)
					{
						int cnt = 1;
						if (used_server.count > 0) cnt = used_server.count;
						for (int j=1; j <= cnt; j++)
						{
							actions = agentType.name + "_" + used_server.formalActualParam;
							if (used_server.count > 1) actions += "_" + j.ToString();
							// The ?<mes> form copies the message without removing it. It is
							// removed only inside the atomic block by the transition that handles
							// it.
							actions	= actions + "?<mes> ->";
							panel.AddText("	:: " + actions);
							actions = used_server.formalActualParam;
							if (used_server.count > 1) actions += "_" + j.ToString();
							actions	= actions + "_nr; " + agentType.name + "_service";
							if (numInst > 1) actions +=  "[num]";
							actions	= actions + "=mes";
							stateInAction = agentType.name + "_server";
							if (numInst > 1) stateInAction +=  "[num]";
							panel.AddText("	   " + stateInAction + "=" + actions + "; atomic {");

							panel.AddText("	   if");

							// create valid transitions according to the delta relation
							foreach (Model_S.Action ac in agentType.actions)
							{
								int parInd = 0;
 								// An empty or zero server parameter index counts as instance 1, so
 								// it matches the first instance of the used server. An index that is
 								// not a plain number is matched per instance by FindTuplesInAgentVar.
 								if (ac.serverParamInd != "" && !int.TryParse(ac.serverParamInd, out parInd)) parInd = j;
								if (parInd == 0) parInd = 1;

								if (ac.serverTypeOrParam == used_server.formalActualParam && parInd == j)
								{
									Model_S.FindTuplesInAgentVar(ac, used_server.formalActualParam, j);
									foreach(Model_S.ActionTupleAgent ata in Model_S.action_tuples_Agent)
									{
										// The state array is indexed through the #define numbers
										// produced in mtypePromela for each server instance.
										actions	= "(state[" + ata.server; // no mtype!!!
										actions	= actions + "_nr]==" + ata.state;

										actions	= actions + ") && (mes==" + ata.service; // in MTYPE!

										actions	= actions + ") -> " + agentType.name + "_action";
										if (numInst > 1) actions += "[num]";
										actions	= actions + "=1; " + agentType.name + "_" + ata.server;
										actions	= actions + "?mes; state[" + ata.server; // no mtype!!!
										actions	= actions + "_nr]=" + ata.contState;

										actions	= actions + "; " + agentType.name + "_service";
										if (numInst > 1) actions +=  "[num]";
										actions	= actions + "=none; " + agentType.name + "_action";
										if (numInst > 1) actions +=  "[num]";
										actions	= actions + "=0; ";
										// if the action synchronizes with a server, then output a message to the server channel
										if (ata.contServer != "")
										{
											actions	= actions	+ agentType.name + "_" + ata.contServer;
											actions	= actions	+ "!" + ata.contService;
										}
										panel.AddText("	   :: " + actions);
									}
								}
							}
							panel.AddText("	   fi }");
						}	
					}
					panel.AddText("	od");
					panel.AddText("}");

					// creation of dependent propositions for verification
					for (int k=1; k <= numInst; k++)
					{
						actions = agentType.name;
						if (numInst > 1) actions += "_" + k.ToString();
						actions	= actions + "_dd {!(<>[](call_" + agentType.name;
						if (numInst > 1) actions += "_" + k.ToString();
						actions	= actions + " && " + agentType.name + "_action";
						if (numInst > 1) actions += "[" + k.ToString() + "]";
						panel.AddText("ltl " + actions + "==0))}");
					}

					panel.AddText("");
				}
			}
		}

		
		/// <summary>
		/// Writes the init block for the server view. All channels are declared first and only then
		/// are the processes started, because each run call takes those channels as arguments.
		/// </summary>
		public void varPromela_Server(Model_S model_S, ViewText panel)
		{
			// **************************** Creation of the Promela code - Definition of initial states EXTRA VERSION- TO BE REWRITTEN

			panel.AddText("init	{");


			// create channels
			string actions;
			for (int i=0; i<model_S.serverVars.Count; i++)
			{
				Model_S.ServerVar serverVar = model_S.serverVars[i];

				int cnt = 1;
				if (serverVar.count > 0) cnt = serverVar.count;
				for (int j=0; j<model_S.serverTypes.Count; j++)
					if (model_S.serverTypes[j].name == model_S.serverVars[i].serverType)
					{
						for (int k=0; k < cnt; k++)
						{
							Model_S.ServerInstance inst = serverVar.servInstances[k];
							model_S.FindPairsInServerTypes(model_S.serverTypes[j], false);
							model_S.findFormalActualPairs_Server(model_S.serverTypes[j], serverVar, inst);

							for (int l=0; l<model_S.formalActualPairs.Count; l++)
								if (model_S.formalActualPairs[l].ifAgent)
								{
									// instance index of the variable = serverVar.servInstances[j].servInd
									
									string serVar = serverVar.name;
									// The channel name joins the actual agent parameter with the
									// server variable name. Each part gets an instance suffix only
									// when its index is above 0.
									int serInd = inst.servInd;
									string actPar = model_S.formalActualPairs[l].actualParam;
									int actInd = model_S.formalActualPairs[l].actualParamInd;
									if (actInd > 0) actPar += "_" + actInd.ToString();
									if (serInd > 0) serVar += "_" + serInd.ToString();
									panel.AddText("	chan " + actPar + "_" + serVar + " = [1] of {mtype};");
								}
						}
					}
			}

			// create above all to split the channels creation against the inifial states creation

			panel.AddText("");

			//Creation of the Promela code - Definition of initial states
			// loop through the server variables
			for (int i=0; i<model_S.serverVars.Count; i++)
			{
				Model_S.ServerVar serverVar = model_S.serverVars[i];

				// nextId counts the instances of earlier variables of the same type. This keeps
				// each process's num unique across variables. For example, variables with counts 2
				// and 0 give the second variable num 3.
				int nextId = 0;
				for (int k=0; k<i; k++) if (model_S.serverVars[k].serverType == model_S.serverVars[i].serverType)
					if (model_S.serverVars[k].count == 0) nextId++;
					else nextId += model_S.serverVars[k].count;

				int cnt = 1;
				if (serverVar.count > 0) cnt = serverVar.count;

				for (int j=0; j<model_S.serverTypes.Count; j++)
					if (model_S.serverTypes[j].name == model_S.serverVars[i].serverType)
					{
						for (int k=0; k < cnt; k++)
						{
							actions = "";
							Model_S.ServerInstance inst = serverVar.servInstances[k];
							if (serverVar.servInstances.Count > 1) actions = actions + (inst.servInd+nextId).ToString() + "";
								else actions = actions + (nextId+1).ToString() + "";
							string iniState = inst.iniState;
							int iniInd = 0;
							Model_S.ExtractNameInd(ref iniState, ref iniInd);
							if (iniInd > 0) iniState = iniState + "_" + iniInd.ToString();
							actions = actions + "," + iniState;

							model_S.FindPairsInServerTypes(model_S.serverTypes[j], false);
							model_S.findFormalActualPairs_Server(model_S.serverTypes[j], serverVar, inst);

							foreach (Model_S.AgServPair asp in model_S.ag_serv_pairs)
							{
								// write first the agent name and then the server name
								string contServerName = "";
								int contServerInd = 0, contServerCnt = 0;
								string contServerInstName = "";
								string agentName = "";
								int agentInd = 0, agentCnt = 0;
								string agentInstName = "";
								model_S.findActualforFormal(true, asp.agentName, asp.agentInd,
									ref agentName, ref agentInd, ref agentCnt, ref agentInstName);
								model_S.findActualforFormal(false, asp.contServerName, asp.contServerInd,
									ref contServerName, ref contServerInd, ref contServerCnt, ref contServerInstName);

								// A suffix is added only when the index is at least 2 or the name
								// has two or more instances, so a single instance keeps its plain
								// name.
								if (agentInd > 0 && (agentInd >= 2 || agentCnt >= 2)) agentName = agentName + "_" + agentInd.ToString();
								if (contServerInd > 0 && (contServerInd >= 2 || contServerCnt >= 2)) contServerName = contServerName + "_" + contServerInd.ToString();
								actions = actions + "," + agentName + "_" + contServerName;
							}

							for (int l=0; l<model_S.formalActualPairs.Count; l++) // output all ch_ chennels (ch_ prefix inserted already!)
								if (model_S.formalActualPairs[l].ifAgent)
								{
									// instance index of the variable = serverVar.servInstances[j].servInd
									string serVar = serverVar.name;
									int serInd = inst.servInd;
									string actPar = model_S.formalActualPairs[l].actualParam;
									int actInd = model_S.formalActualPairs[l].actualParamInd;
									if (actInd > 0) actPar += "_" + actInd.ToString();
									if (serInd > 0) serVar += "_" + serInd.ToString();
									actions = actions + "," + actPar + "_" + serVar;
								}

							panel.AddText("	run " + model_S.serverTypes[j].name + "(" + actions + ");"); 
						}
					}
			}

			// then the traveler agents
			for (int i=0; i<model_S.agentVars.Count; i++)
			{
				Model_S.AgentVar agentVar = model_S.agentVars[i];

				// in varible serverVar actual params correspond to the instances of used servers; formal params don't exist;
				// variable actual params actual params correspond to the instances of servers the initial servers are chosen from
				int cnt = 1;
				if (agentVar.count > 0) cnt = agentVar.count; // number of variable instances
				for (int j=1; j <= cnt; j++)
				{
					Model_S.AgentInstance inst = agentVar.agInstances[j-1];

					string serName = agentVar.name;
					if (cnt > 1) serName = serName + "_" + j.ToString(); 
					string actPar = inst.iniServer;
					int ind=0;
					Model_S.ExtractNameInd(ref actPar, ref ind);
					if (ind > 0) actPar = actPar + "_" + ind.ToString();

					string inMes = inst.iniService;
					Model_S.ExtractNameInd(ref inMes, ref ind);
					if (ind > 0) inMes = inMes + "_" + ind.ToString();
					// make output from initial server to the environment 
					panel.AddText("	" + serName + "_" + actPar + "!" + inMes  + ";"); 
				}
			}

			panel.AddText("}");
			panel.AddText("");
		}

		/// <summary>
		/// Writes the init block for the agent view. It sets the initial state of each server
		/// instance in the global state array, then starts one process per agent instance.
		/// </summary>
		public void varPromela_Agent(Model_S model_S, ViewText panel)
		{
			// **************************** Creation of the Promela code - Definition of initial states SHORT FOR AGENT VIEW!

			panel.AddText("init	{");


			// first the resident servers
			for (int i=0; i<model_S.serverVars.Count; i++)
			{
				Model_S.ServerVar serverVar = model_S.serverVars[i];
				// Single-instance servers are global in Spin and are indexed by their unnumbered
				// #define.
				if (serverVar.servInstances[0].servInd == 0) // just one instance of the server -- globals in Spin!
				{
					string iniState = serverVar.servInstances[0].iniState;
					int iniInd = 0;
					Model_S.ExtractNameInd(ref iniState, ref iniInd);
					if (iniInd > 0) iniState = iniState + "_" + iniInd.ToString();
					panel.AddText("	state[" + serverVar.name + "] = " + iniState + ";");
				}
				else
				{
					for (int j=0; j<serverVar.servInstances.Count; j++)
					{
						string iniState = serverVar.servInstances[j].iniState;
						int iniInd = 0;
						Model_S.ExtractNameInd(ref iniState, ref iniInd);
						if (iniInd > 0) iniState = iniState + "_" + iniInd.ToString();
						panel.AddText("	state[" + serverVar.name + "_" + serverVar.servInstances[j].servInd.ToString()
							+ "] = " + iniState + ";");
					}
				}
			}
			panel.AddText("");

			string actions;
			// then the traveler agents
			for (int i=0; i<model_S.agentVars.Count; i++)
			{
				Model_S.AgentVar agentVar = model_S.agentVars[i];

				// Find the total number of all agent instances preceeding in the same type
				int nextId=0;
				// This counts the instances of earlier variables of the same agent type, so that
				// num values stay unique across variables of that type.
				for (int k=0; k<i; k++) if (model_S.agentVars[k].agentType == model_S.agentVars[i].agentType)
					if (model_S.agentVars[k].count == 0) nextId++;
					else nextId += model_S.agentVars[k].count;

				// in variable serverVar actual params correspond to the instances of used servers; formal params don't exist;
				// variable actual params actual params correspond to the instances of servers the initial servers are chosen from
				int cnt = 1;
				if (agentVar.count > 0) cnt = agentVar.count; // number of variable instances
				for (int j=0; j<model_S.agentTypes.Count; j++)
					if (model_S.agentTypes[j].name == model_S.agentVars[i].agentType)
					{
						for (int k=1; k <= cnt; k++)
						{
							Model_S.AgentInstance inst = agentVar.agInstances[k-1];
							actions = agentVar.agentType;
							if (agentVar.agInstances.Count > 1) actions = actions + "(" + (inst.agInd+nextId).ToString() + "";
								else actions = actions + "(" + (nextId+1).ToString() + "";
				
							string inMes = inst.iniService;
							int ind = 0;
							Model_S.ExtractNameInd(ref inMes, ref ind);
							actions = actions + "," + inMes;
							if (ind > 0) actions = actions + "_" + ind.ToString();
							actions = actions + ",";
							string actPar = inst.iniServer;
							ind=0;
							Model_S.ExtractNameInd(ref actPar, ref ind);
							actions = actions + actPar;
							if (ind > 0) actions = actions + "_" + ind.ToString();
							for (int l=0; l<inst.usedServers.Count; l++)
							{
								actions = actions + "," + inst.usedServers[l].formalActualParam;
								if (inst.usedServers[l].count > 0) actions = actions + "_" + inst.usedServers[l].count.ToString();
							}
							panel.AddText("	run " + actions + ");");
						}
					}
			}

			panel.AddText("}");
			panel.AddText("");
		}

		/// <summary>
		/// The same ordering as CompareActions, for the non-generic IComparer interface.
		/// </summary>
		public class FairComparer : IComparer
		{
			int IComparer.Compare(object xx, object yy)
			{
				Model_S.Action x = (Model_S.Action)xx;
				Model_S.Action y = (Model_S.Action)yy;
				if (x.agentTypeOrParam != y.agentTypeOrParam)
					return x.agentTypeOrParam.CompareTo(y.agentTypeOrParam);
				else return x.serverService.CompareTo(y.serverService);
			}
		}

	}
}
