/*
 * Turns a parsed model of server types, agent types and their variables into Promela text, which
 * it writes line by line to a ViewText panel through AddText. mtypePromela writes the shared mtype
 * list. serverTypePromela and agentTypePromela write, for one type each, the globals, one proctype
 * and the ltl properties. varSMV_Server and varPromela_Agent write the instantiation block with
 * chan, run and init lines. Action indices are expanded by the FindPairs and FindTuples helpers:
 * each walks up to three repeater ranges, turns each index expression into a numeric "_n" suffix
 * and fills one of the class's list fields. A generator reads that list right after the helper
 * fills it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
    // jezik smv

namespace DedAn
{
	/// <summary>
	/// Keeps only working lists between calls. Each helper replaces its list when it starts, so a
	/// list is meaningful only right after the call that filled it.
	/// </summary>
	class SMVtext
	{		
		/// <summary>
		/// Filled by FindPairsInAgentTypes with one entry per distinct pair of resolved server
		/// label and continuation-server label taken from an agent type's actions.
		/// </summary>
		public List<AgServPair> serv_serv_pairs;
		/// <summary>
		/// Filled by FindPairsInServerTypes. serverTypePromela turns its entries into channel
		/// parameters, and varSMV_Server turns them into the matching run arguments.
		/// </summary>
		private List<AgServPair> ag_serv_pairs;
		/// <summary>
		/// Rebuilt by every FindTuplesInServerVar call, so it holds tuples only for the last action
		/// and agent instance passed in.
		/// </summary>
		private List<ActionTupleServer> action_tuples_Server;
		/// <summary>
		/// Rebuilt by every FindTuplesInAgentVar call, so it holds tuples only for the last action
		/// and server instance passed in.
		/// </summary>
		private List<ActionTupleAgent> action_tuples_Agent;

		/// <summary>
		/// Walks every action of the agent type that has a continuation server different from its
		/// own server parameter. For each combination of up to three repeater values it resolves
		/// the server and continuation-server labels and records each distinct pair. A label is a
		/// base name, followed by "_n" when the resolved index n is positive.
		/// </summary>
		public void FindPairsInAgentTypes(Model_S.AgentType agType)
		{
			serv_serv_pairs = new List<AgServPair>();
			for(int aind=0; aind<agType.actions.Count; aind++)
			{
				// Slots beyond the action's repeaters keep the name "" and the range 0..0, so
				// their loop runs once with index 0. An action with no repeaters runs the body
				// once, with all three indices 0.
				string[] reps = {"","",""};
				int[] from = new int[3];
				int[] to = new int[3];
				Model_S.Action action = agType.actions[aind];
				string serverL = action.serverTypeOrParam;
				string contServerL = action.continServ;
				
				for(int k=0; k<action.repeaters.Count; k++)
				{
					Model_S.Repeater rep = action.repeaters[k];
					// Repeaters past the third are ignored, since there are only three nested
					// loops.
					if(k<3)
					{
						reps[k] = rep.name;
						from[k] = rep.from;
						to[k] = rep.to;
					}
				}
				bool found = false;
				// An action with no continuation server, or one that continues at its own server
				// parameter, produces no pair.
				if(contServerL != "" && contServerL != action.serverTypeOrParam)
				{
					for(int i0=from[0]; i0<=to[0]; i0++)
						for(int i1=from[1]; i1<=to[1]; i1++)
							for(int i2=from[2]; i2<=to[2]; i2++)
							{
								// prevedi u S brojeve sve u strane
								// obradi sve razlicite slucajeve i1,i2,i3
								// obradi u konacnom obliku
								string servLabel = "";
								int servLabelInt = 0;
								// ParseIndInAct fills a first name and number, a sign of ' ', '-'
								// or '+', and a second name and number. A name equal to a repeater
								// name is replaced by that repeater's current loop value. Example:
								// the first name matches the second repeater at i1=3, the sign is
								// '-' and the second number is 1, giving 2 and the label "_2".
								if(action.serverParamInd != "")
								{
									// prvi - proucitaj i dodatno obradi
									string ind1N = "";
									int ind1Num = 0;
									char sign = ' ';
									string ind2N = "";
									int ind2Num = 0;
									Model_S.ParseIndInAct(
										action.serverParamInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
									if(ind1N == reps[0]) ind1Num = i0;
									else if(ind1N == reps[1]) ind1Num = i1;
									else if(ind1N == reps[2]) ind1Num = i2;
									if(ind2N == reps[0]) ind2Num = i0;
									else if(ind2N == reps[1]) ind2Num = i1;
									else if(ind2N == reps[2]) ind2Num = i2;
									// nadji krajnji indeks agenta (da li s1 ili s2)
									if(sign == ' ') servLabelInt = ind1Num;
									else if(sign == '-') servLabelInt = ind1Num - ind2Num;
									else if(sign == '+') servLabelInt = ind1Num + ind2Num;
									// A zero or negative result adds no suffix, so the label is
									// the plain base name. servLabelInt still keeps the raw value
									// for the pair.
									if(servLabelInt>0) servLabel = "_" + servLabelInt.ToString();
								}
								string agentC = serverL + servLabel;
								// servLabel is reused for the continuation side, so it is cleared
								// here; otherwise the server suffix would be carried into the
								// continuation label.
								servLabel = "";
								int contSLabelInt = 0;
								if(action.continServInd != "")
								{
									// prvi - proucitaj i dodatno obradi
									string ind1N = "";
									int ind1Num = 0;
									char sign = ' ';
									string ind2N = "";
									int ind2Num = 0;
									Model_S.ParseIndInAct(
										action.continServInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
									if(ind1N == reps[0]) ind1Num = i0;
									else if(ind1N == reps[1]) ind1Num = i1;
									else if(ind1N == reps[2]) ind1Num = i2;
									if(ind2N == reps[0]) ind2Num = i0;
									else if(ind2N == reps[1]) ind2Num = i1;
									else if(ind2N == reps[2]) ind2Num = i2;
									// nadji krajnji indeks agenta (da li s1 ili s2)
									if(sign == ' ') contSLabelInt = ind1Num;
									else if(sign == '-') contSLabelInt = ind1Num - ind2Num;
									else if(sign == '+') contSLabelInt = ind1Num + ind2Num;
									if(contSLabelInt>0) servLabel = "_" + contSLabelInt.ToString();
								}
								string contServerC = contServerL + servLabel;
								// Duplicates are judged by the two resolved labels only. A later
								// iteration that gives the same labels is dropped, even if its raw
								// indices differ.
								found = false;
								foreach(AgServPair ag_servPair in serv_serv_pairs)
								{
									if(agentC == ag_servPair.agent && contServerC == ag_servPair.contServer) found = true;
								}
								if(!found)
								{
									// The pair stores both the suffixed labels and the base names
									// with their raw indices; varSMV_Server maps the base names to
									// actual parameters.
									AgServPair ag_serv_pair = new AgServPair(agentC,serverL,servLabelInt,contServerC,contServerL,contSLabelInt);
									serv_serv_pairs.Add(ag_serv_pair);
								}									
							}					
				}
			}
		}
		// nalazi sve parove u datom agentk varijabli po tipu agenta (one na koje se treba vezati)
		private void FindPairsAgVar(Model_S model_S, Model_S.AgentVar agVar)
		{
			// FindPairsInAgentTypes starts a new list on every call. If several agent types carry
			// the variable's type name, the list ends up holding only the last match's pairs.
			serv_serv_pairs = new List<AgServPair>();
			for(int i=0; i<model_S.agentTypes.Count; i++)
				if(model_S.agentTypes[i].name == agVar.agentType)
				{
					Model_S.AgentType agType = model_S.agentTypes[i];
					FindPairsInAgentTypes(agType);
				}
		}
		/// <summary>
		/// Same expansion as FindPairsInAgentTypes, seen from a server type: the first label comes
		/// from the action's agent parameter and agent index. serverTypePromela uses the result as
		/// extra channel parameters named agent_contServer.
		/// </summary>
		public void FindPairsInServerTypes(Model_S.ServerType servType)
		{
			ag_serv_pairs = new List<AgServPair>();
			for(int aind=0; aind<servType.actions.Count; aind++)
			{
				string[] reps = {"","",""};
				int[] from = new int[3];
				int[] to = new int[3];
				Model_S.Action action = servType.actions[aind];
				string agentL = action.agentTypeOrParam;
				string contServerL = action.continServ;
				
				for(int k=0; k<action.repeaters.Count; k++)
				{
					Model_S.Repeater rep = action.repeaters[k];
					if(k<3)
					{
						reps[k] = rep.name;
						from[k] = rep.from;
						to[k] = rep.to;
					}
				}
				bool found = false;
				// The comparison is with this server type's name, not with the agent parameter, so
				// an action that continues at the same server type creates no extra channel.
				if(contServerL != "" && contServerL != servType.name)
				{
					for(int i0=from[0]; i0<=to[0]; i0++)
						for(int i1=from[1]; i1<=to[1]; i1++)
							for(int i2=from[2]; i2<=to[2]; i2++)
							{
								// prevedi u S brojeve sve u strane
								// obradi sve razlicite slucajeve i1,i2,i3
								// obradi u konacnom obliku
								string servLabel = "";
								int servLabelInt = 0;
								// Same resolution as in FindPairsInAgentTypes, but from the agent
								// index. For example, index value 0 leaves agentC as the bare
								// agent name.
								if(action.agentParamInd != "")
								{
									// prvi - proucitaj i dodatno obradi
									string ind1N = "";
									int ind1Num = 0;
									char sign = ' ';
									string ind2N = "";
									int ind2Num = 0;
									Model_S.ParseIndInAct(
										action.agentParamInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
									if(ind1N == reps[0]) ind1Num = i0;
									else if(ind1N == reps[1]) ind1Num = i1;
									else if(ind1N == reps[2]) ind1Num = i2;
									if(ind2N == reps[0]) ind2Num = i0;
									else if(ind2N == reps[1]) ind2Num = i1;
									else if(ind2N == reps[2]) ind2Num = i2;
									// nadji krajnji indeks agenta (da li s1 ili s2)
									if(sign == ' ') servLabelInt = ind1Num;
									else if(sign == '-') servLabelInt = ind1Num - ind2Num;
									else if(sign == '+') servLabelInt = ind1Num + ind2Num;
									if(servLabelInt>0) servLabel = "_" + servLabelInt.ToString();
								}
								string agentC = agentL + servLabel;
								// Cleared before the continuation index is resolved, so the agent
								// suffix does not carry over.
								servLabel = "";
								int contSLabelInt = 0;
								if(action.continServInd != "")
								{
									// prvi - proucitaj i dodatno obradi
									string ind1N = "";
									int ind1Num = 0;
									char sign = ' ';
									string ind2N = "";
									int ind2Num = 0;
									Model_S.ParseIndInAct(
										action.continServInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
									if(ind1N == reps[0]) ind1Num = i0;
									else if(ind1N == reps[1]) ind1Num = i1;
									else if(ind1N == reps[2]) ind1Num = i2;
									if(ind2N == reps[0]) ind2Num = i0;
									else if(ind2N == reps[1]) ind2Num = i1;
									else if(ind2N == reps[2]) ind2Num = i2;
									// nadji krajnji indeks agenta (da li s1 ili s2)
									if(sign == ' ') contSLabelInt = ind1Num;
									else if(sign == '-') contSLabelInt = ind1Num - ind2Num;
									else if(sign == '+') contSLabelInt = ind1Num + ind2Num;
									if(contSLabelInt>0) servLabel = "_" + contSLabelInt.ToString();
								}
								string contServerC = contServerL + servLabel;
								// Checks the whole list for the same agent and continuation labels
								// before adding, which keeps each channel parameter unique in the
								// proctype header.
								found = false;
								foreach(AgServPair ag_servPair in ag_serv_pairs)
								{
									if(agentC == ag_servPair.agent && contServerC == ag_servPair.contServer) found = true;
								}
								if(!found)
								{
									AgServPair ag_serv_pair = new AgServPair(agentC,agentL,servLabelInt,contServerC,contServerL,contSLabelInt);
									ag_serv_pairs.Add(ag_serv_pair);
								}									
							}					
				}
			}
		}
		// nalazi sve parove u datom serverk varijabli po tipu servera (one na koje se treba vezati)
		private void FindPairsServVar(Model_S model_S, Model_S.ServerVar servVar)
		{
			// FindPairsInServerTypes starts a new list on every call. If several server types
			// share the name, only the last one's pairs remain.
			ag_serv_pairs = new List<AgServPair>();
			for(int i=0; i<model_S.serverTypes.Count; i++)
				if(model_S.serverTypes[i].name == servVar.serverType)
				{
					Model_S.ServerType servType = model_S.serverTypes[i];
					FindPairsInServerTypes(servType);
				}
		}
		// nalazi sve tuple akcija u datom tipu servera u kojima ucestvuje data varijabla
		// svaka tuple ima sva svoja stanja izrazena u S
		private void FindTuplesInServerVar(Model_S.Action action, string agName, int agInst)
		{
			// lazirano resenje - akcije su napisane u finalnom obliku
			action_tuples_Server = new List<ActionTupleServer>();
			// Expands one server-type action for one agent instance into fully suffixed tuples:
			// agent, state, service, continuation state, continuation server and continuation
			// service. Only iterations whose agent resolves to agName with index agInst produce a
			// tuple, and an identical tuple is added once.
			string[] reps = {"","",""};
			int[] from = new int[3];
			int[] to = new int[3];

			string agent = action.agentTypeOrParam;
			string state = action.serverState;
			string service = action.serverService;
			string contState = action.continState;
			string contServer = action.continServ;
			string contService = action.continService;
			for(int k=0; k<action.repeaters.Count; k++)
			{
				Model_S.Repeater rep = action.repeaters[k];
				if(k<3)
				{
					reps[k] = rep.name;
					from[k] = rep.from;
					to[k] = rep.to;
				}
			}
			bool found = false;
			// An empty range, with from above to, makes this action yield no tuples.
			if(from[0]<=to[0])
			for(int i1=from[0]; i1<=to[0]; i1++)
				if(from[1]<=to[1])
				for(int i2=from[1]; i2<=to[1]; i2++)
					if(from[2]<=to[2])
					for(int i3=from[2]; i3<=to[2]; i3++)
					{
						// prevedi u S brojeve sve u strane
						// obradi sve razlicite slucajeve i1,i2,i3
						// obradi u konacnom obliku
						string labels = "";
						// Starts at 1, so an action with no agent index matches only instance 1.
						// With agInst 2, such an action yields nothing.
						int labelI = 1;
						if(action.agentParamInd != "") 
						{
							// prvi - proucitaj i dodatno obradi
							string ind1N = "";
							int ind1Num = 0;
							char sign = ' ';
							string ind2N = "";
							int ind2Num = 0;
							Model_S.ParseIndInAct(
								action.agentParamInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
							if(ind1N == reps[0]) ind1Num = i1;
							else if(ind1N == reps[1]) ind1Num = i2;
							else if(ind1N == reps[2]) ind1Num = i3;
							if(ind2N == reps[0]) ind2Num = i1;
							else if(ind2N == reps[1]) ind2Num = i2;
							else if(ind2N == reps[2]) ind2Num = i3;
							// nadji krajnji indeks agenta (da li s1 ili s2)
							int tempLabI = 0;
							if(sign == ' ') tempLabI = ind1Num;
							else if(sign == '-') tempLabI = ind1Num - ind2Num;
							else if(sign == '+') tempLabI = ind1Num + ind2Num;
							if(tempLabI>0) labels = "_" + tempLabI.ToString();
							// labelI takes the raw value even when it is 0 or negative. In that
							// case no suffix is added, and instance 1 no longer matches.
							labelI = tempLabI;
						}
						// Iterations that resolve to a different agent or instance are skipped, so
						// each call yields only this instance's alternatives.
						if(agent == agName && labelI == agInst)
						{
							string labelA = agent + labels;
							// labels is cleared before each following field, so one field's suffix
							// never carries into the next.
							labels = "";
							// The state, service and continuation fields below all use the same
							// ParseIndInAct resolution, each against its own index expression.
							if(action.serverStateInd != "") 
							{
								string ind1N = "";
								int ind1Num = 0;
								char sign = ' ';
								string ind2N = "";
								int ind2Num = 0;
								Model_S.ParseIndInAct(
									action.serverStateInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
								if(ind1N == reps[0]) ind1Num = i1;
								else if(ind1N == reps[1]) ind1Num = i2;
								else if(ind1N == reps[2]) ind1Num = i3;
								if(ind2N == reps[0]) ind2Num = i1;
								else if(ind2N == reps[1]) ind2Num = i2;
								else if(ind2N == reps[2]) ind2Num = i3;
								int tempLabI = 0;
								if(sign == ' ') tempLabI = ind1Num;
								else if(sign == '-') tempLabI = ind1Num - ind2Num;
								else if(sign == '+') tempLabI = ind1Num + ind2Num;
								if(tempLabI>0) labels = "_" + tempLabI.ToString();
							}
							string labelS = state + labels;
							labels = "";
							if(action.serverServiceInd != "") 
							{
								// prvi - proucitaj i dodatno obradi
								string ind1N = "";
								int ind1Num = 0;
								char sign = ' ';
								string ind2N = "";
								int ind2Num = 0;
								Model_S.ParseIndInAct(
									action.serverServiceInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
								if(ind1N == reps[0]) ind1Num = i1;
								else if(ind1N == reps[1]) ind1Num = i2;
								else if(ind1N == reps[2]) ind1Num = i3;
								if(ind2N == reps[0]) ind2Num = i1;
								else if(ind2N == reps[1]) ind2Num = i2;
								else if(ind2N == reps[2]) ind2Num = i3;
								int tempLabI = 0;
								if(sign == ' ') tempLabI = ind1Num;
								else if(sign == '-') tempLabI = ind1Num - ind2Num;
								else if(sign == '+') tempLabI = ind1Num + ind2Num;
								if(tempLabI>0) labels = "_" + tempLabI.ToString();
							}
							string labelSer = service + labels;
							labels = "";
							if(action.continStateInd != "") 
							{
								// prvi - proucitaj i dodatno obradi
								string ind1N = "";
								int ind1Num = 0;
								char sign = ' ';
								string ind2N = "";
								int ind2Num = 0;
								Model_S.ParseIndInAct(
									action.continStateInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
								if(ind1N == reps[0]) ind1Num = i1;
								else if(ind1N == reps[1]) ind1Num = i2;
								else if(ind1N == reps[2]) ind1Num = i3;
								if(ind2N == reps[0]) ind2Num = i1;
								else if(ind2N == reps[1]) ind2Num = i2;
								else if(ind2N == reps[2]) ind2Num = i3;
								int tempLabI = 0;
								if(sign == ' ') tempLabI = ind1Num;
								else if(sign == '-') tempLabI = ind1Num - ind2Num;
								else if(sign == '+') tempLabI = ind1Num + ind2Num;
								if(tempLabI>0) labels = "_" + tempLabI.ToString();
							}
							string labelCS = contState + labels;
							labels = "";
							if(action.continServInd != "") 
							{
								// prvi - proucitaj i dodatno obradi
								string ind1N = "";
								int ind1Num = 0;
								char sign = ' ';
								string ind2N = "";
								int ind2Num = 0;
								Model_S.ParseIndInAct(
									action.continServInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
								if(ind1N == reps[0]) ind1Num = i1;
								else if(ind1N == reps[1]) ind1Num = i2;
								else if(ind1N == reps[2]) ind1Num = i3;
								if(ind2N == reps[0]) ind2Num = i1;
								else if(ind2N == reps[1]) ind2Num = i2;
								else if(ind2N == reps[2]) ind2Num = i3;
								int tempLabI = 0;
								if(sign == ' ') tempLabI = ind1Num;
								else if(sign == '-') tempLabI = ind1Num - ind2Num;
								else if(sign == '+') tempLabI = ind1Num + ind2Num;
								if(tempLabI>0) labels = "_" + tempLabI.ToString();
							}
							// With no continuation server and no index, this label stays empty;
							// serverTypePromela reads an empty label as no onward send.
							string labelCSer = contServer + labels;
							labels = "";
							if(action.continServiceInd != "") 
							{
								// prvi - proucitaj i dodatno obradi
								string ind1N = "";
								int ind1Num = 0;
								char sign = ' ';
								string ind2N = "";
								int ind2Num = 0;
								Model_S.ParseIndInAct(
									action.continServiceInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
								if(ind1N == reps[0]) ind1Num = i1;
								else if(ind1N == reps[1]) ind1Num = i2;
								else if(ind1N == reps[2]) ind1Num = i3;
								if(ind2N == reps[0]) ind2Num = i1;
								else if(ind2N == reps[1]) ind2Num = i2;
								else if(ind2N == reps[2]) ind2Num = i3;
								int tempLabI = 0;
								if(sign == ' ') tempLabI = ind1Num;
								else if(sign == '-') tempLabI = ind1Num - ind2Num;
								else if(sign == '+') tempLabI = ind1Num + ind2Num;
								if(tempLabI>0) labels = "_" + tempLabI.ToString();
							}
							string labelCServ = contService + labels;
							// A tuple is added only if no stored tuple matches on all six labels.
							found = false;
							foreach(ActionTupleServer ta_tup in action_tuples_Server)
							{
								if(labelA == ta_tup.agent && labelS == ta_tup.state && labelSer == ta_tup.service &&
									labelCS == ta_tup.contState && labelCSer == ta_tup.contServer && labelCServ == ta_tup.contService)
									found = true;
							}
							if(!found) 
							{
								ActionTupleServer atup = new ActionTupleServer
									(labelA,labelS,labelSer,labelCS,labelCSer,labelCServ);
								action_tuples_Server.Add(atup);
							}
						}
					}
		}
		// nalazi sve tuple akcija u datom tipu agenta u kojima ucestvuje data varijabla
		// svaka tuple ima sva svoja stanja izrazena u S
		private void FindTuplesInAgentVar(Model_S.Action action, string servName, int servInst)
		{
			// lazirano resenje - akcije su napisane u finalnom obliku
			action_tuples_Agent = new List<ActionTupleAgent>();
			// Mirror of FindTuplesInServerVar for agent-type actions. The first label is the
			// server parameter with its index, and a tuple is made only when it resolves to
			// servName and instance servInst. agentTypePromela uses the state, service and
			// continuation labels as guards and sends.
			string[] reps = {"","",""};
			int[] from = new int[3];
			int[] to = new int[3];

			string server = action.serverTypeOrParam;
			string state = action.serverState;
			string service = action.serverService;
			string contState = action.continState;
			string contServer = action.continServ;
			string contService = action.continService;
			for(int k=0; k<action.repeaters.Count; k++)
			{
				Model_S.Repeater rep = action.repeaters[k];
				if(k<3)
				{
					reps[k] = rep.name;
					from[k] = rep.from;
					to[k] = rep.to;
				}
			}
			bool found = false;
			if(from[0]<=to[0])
				for(int i1=from[0]; i1<=to[0]; i1++)
					if(from[1]<=to[1])
						for(int i2=from[1]; i2<=to[1]; i2++)
							if(from[2]<=to[2])
								for(int i3=from[2]; i3<=to[2]; i3++)
								{
									// prevedi u S brojeve sve u strane
									// obradi sve razlicite slucajeve i1,i2,i3
									// obradi u konacnom obliku
									string labels = "";
									// Starts at 1, so an action with no server index matches only
									// server instance 1.
									int labelI = 1;
									if(action.serverParamInd != "") 
									{
										// prvi - proucitaj i dodatno obradi
										string ind1N = "";
										int ind1Num = 0;
										char sign = ' ';
										string ind2N = "";
										int ind2Num = 0;
										Model_S.ParseIndInAct(
											action.serverParamInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
										if(ind1N == reps[0]) ind1Num = i1;
										else if(ind1N == reps[1]) ind1Num = i2;
										else if(ind1N == reps[2]) ind1Num = i3;
										if(ind2N == reps[0]) ind2Num = i1;
										else if(ind2N == reps[1]) ind2Num = i2;
										else if(ind2N == reps[2]) ind2Num = i3;
										// nadji krajnji indeks agenta (da li s1 ili s2)
										int tempLabI = 0;
										if(sign == ' ') tempLabI = ind1Num;
										else if(sign == '-') tempLabI = ind1Num - ind2Num;
										else if(sign == '+') tempLabI = ind1Num + ind2Num;
										if(tempLabI>0) labels = "_" + tempLabI.ToString();
										labelI = tempLabI;
									}
									// Only iterations that resolve to the requested server name
									// and instance continue; others add nothing.
									if(server == servName && labelI == servInst)
									{
										// Here labelA is the resolved server label; it is stored
										// in the tuple's server field.
										string labelA = server + labels;
										labels = "";
										if(action.serverStateInd != "") 
										{
											string ind1N = "";
											int ind1Num = 0;
											char sign = ' ';
											string ind2N = "";
											int ind2Num = 0;
											Model_S.ParseIndInAct(
												action.serverStateInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
											if(ind1N == reps[0]) ind1Num = i1;
											else if(ind1N == reps[1]) ind1Num = i2;
											else if(ind1N == reps[2]) ind1Num = i3;
											if(ind2N == reps[0]) ind2Num = i1;
											else if(ind2N == reps[1]) ind2Num = i2;
											else if(ind2N == reps[2]) ind2Num = i3;
											int tempLabI = 0;
											if(sign == ' ') tempLabI = ind1Num;
											else if(sign == '-') tempLabI = ind1Num - ind2Num;
											else if(sign == '+') tempLabI = ind1Num + ind2Num;
											if(tempLabI>0) labels = "_" + tempLabI.ToString();
										}
										string labelS = state + labels;
										labels = "";
										if(action.serverServiceInd != "") 
										{
											// prvi - proucitaj i dodatno obradi
											string ind1N = "";
											int ind1Num = 0;
											char sign = ' ';
											string ind2N = "";
											int ind2Num = 0;
											Model_S.ParseIndInAct(
												action.serverServiceInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
											if(ind1N == reps[0]) ind1Num = i1;
											else if(ind1N == reps[1]) ind1Num = i2;
											else if(ind1N == reps[2]) ind1Num = i3;
											if(ind2N == reps[0]) ind2Num = i1;
											else if(ind2N == reps[1]) ind2Num = i2;
											else if(ind2N == reps[2]) ind2Num = i3;
											int tempLabI = 0;
											if(sign == ' ') tempLabI = ind1Num;
											else if(sign == '-') tempLabI = ind1Num - ind2Num;
											else if(sign == '+') tempLabI = ind1Num + ind2Num;
											if(tempLabI>0) labels = "_" + tempLabI.ToString();
										}
										string labelSer = service + labels;
										labels = "";
										if(action.continStateInd != "") 
										{
											// prvi - proucitaj i dodatno obradi
											string ind1N = "";
											int ind1Num = 0;
											char sign = ' ';
											string ind2N = "";
											int ind2Num = 0;
											Model_S.ParseIndInAct(
												action.continStateInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
											if(ind1N == reps[0]) ind1Num = i1;
											else if(ind1N == reps[1]) ind1Num = i2;
											else if(ind1N == reps[2]) ind1Num = i3;
											if(ind2N == reps[0]) ind2Num = i1;
											else if(ind2N == reps[1]) ind2Num = i2;
											else if(ind2N == reps[2]) ind2Num = i3;
											int tempLabI = 0;
											if(sign == ' ') tempLabI = ind1Num;
											else if(sign == '-') tempLabI = ind1Num - ind2Num;
											else if(sign == '+') tempLabI = ind1Num + ind2Num;
											if(tempLabI>0) labels = "_" + tempLabI.ToString();
										}
										string labelCS = contState + labels;
										labels = "";
										if(action.continServInd != "") 
										{
											// prvi - proucitaj i dodatno obradi
											string ind1N = "";
											int ind1Num = 0;
											char sign = ' ';
											string ind2N = "";
											int ind2Num = 0;
											Model_S.ParseIndInAct(
												action.continServInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
											if(ind1N == reps[0]) ind1Num = i1;
											else if(ind1N == reps[1]) ind1Num = i2;
											else if(ind1N == reps[2]) ind1Num = i3;
											if(ind2N == reps[0]) ind2Num = i1;
											else if(ind2N == reps[1]) ind2Num = i2;
											else if(ind2N == reps[2]) ind2Num = i3;
											int tempLabI = 0;
											if(sign == ' ') tempLabI = ind1Num;
											else if(sign == '-') tempLabI = ind1Num - ind2Num;
											else if(sign == '+') tempLabI = ind1Num + ind2Num;
											if(tempLabI>0) labels = "_" + tempLabI.ToString();
										}
										string labelCSer = contServer + labels;
										labels = "";
										if(action.continServiceInd != "") 
										{
											// prvi - proucitaj i dodatno obradi
											string ind1N = "";
											int ind1Num = 0;
											char sign = ' ';
											string ind2N = "";
											int ind2Num = 0;
											Model_S.ParseIndInAct(
												action.continServiceInd,ref ind1N,ref ind1Num,ref sign,ref ind2N,ref ind2Num);
											if(ind1N == reps[0]) ind1Num = i1;
											else if(ind1N == reps[1]) ind1Num = i2;
											else if(ind1N == reps[2]) ind1Num = i3;
											if(ind2N == reps[0]) ind2Num = i1;
											else if(ind2N == reps[1]) ind2Num = i2;
											else if(ind2N == reps[2]) ind2Num = i3;
											int tempLabI = 0;
											if(sign == ' ') tempLabI = ind1Num;
											else if(sign == '-') tempLabI = ind1Num - ind2Num;
											else if(sign == '+') tempLabI = ind1Num + ind2Num;
											if(tempLabI>0) labels = "_" + tempLabI.ToString();
										}
										string labelCServ = contService + labels;
										// The same six-label duplicate check as on the server
										// side, so repeated iterations give one branch.
										found = false;
										foreach(ActionTupleAgent ta_tup in action_tuples_Agent)
										{
											if(labelA == ta_tup.server && labelS == ta_tup.state && labelSer == ta_tup.service &&
												labelCS == ta_tup.contState && labelCSer == ta_tup.contServer && labelCServ == ta_tup.contService)
												found = true;
										}
										if(!found) 
										{
											ActionTupleAgent atup = new ActionTupleAgent
												(labelA,labelS,labelSer,labelCS,labelCSer,labelCServ);
											action_tuples_Agent.Add(atup);
										}
									}
								}
		}
		/// <summary>
		/// Writes the header comment and one mtype declaration. The declaration lists none, then
		/// every service and state name of every server type, expanded to name_1..name_count when
		/// count is positive. A name shared by several types is listed once. In agent view it also
		/// lists each type's services and states as comments, and numbers every server-variable
		/// instance for the global state array.
		/// </summary>
		public void mtypePromela(Model_S model_S, bool agentView, ViewText panel)
		{
			List<string> serviceStates = new List<string>();
			for(int i=0; i<model_S.serverTypes.Count; i++)
			{
				Model_S.ServerType servType = model_S.serverTypes[i];
				for(int k=0; k<servType.services.Count; k++)
				{
					// A count of 0 or less gives one name with no suffix. A count of 3 gives
					// name_1, name_2 and name_3.
					int n = 1;
					if(servType.services[(int)k].count > 0)
						n = servType.services[(int)k].count;
					for(int n1=1; n1<=n; n1++)
					{
						string newMtype = servType.services[k].name;
						if(servType.services[k].count > 0)	 
							newMtype = newMtype + "_" + n1.ToString();
						// Linear search through the names collected so far; an existing name is
						// not added again.
						bool contains = false;
						for(int kk=0; kk<serviceStates.Count; kk++)
							if(serviceStates[kk] == newMtype) contains = true;
						if(!contains) serviceStates.Add(newMtype);
					}	
				}
				for(int k=0; k<servType.states.Count; k++)
				{
					int n = 1;
					if(servType.states[k].count > 0)
						n = servType.states[k].count;
					for(int n1=1; n1<=n; n1++)
					{
						string newMtype = servType.states[k].name;
						if(servType.states[k].count > 0)	 
							newMtype = newMtype + "_" + n1.ToString();
						bool contains = false;
						for(int kk=0; kk<serviceStates.Count; kk++)
							if(serviceStates[kk] == newMtype) contains = true;
						if(!contains) serviceStates.Add(newMtype);
					}	
				}
			}
			// Each name is written with a leading comma, which fits after the none that opens the
			// declaration.
			string sststr = "";
			foreach(string s in serviceStates)
				sststr = sststr + "," + s;
			if(!agentView) panel.AddText("// SYSTEM " + model_S.modelName + " - resident viev (servers)");
			else panel.AddText("// SYSTEM " + model_S.modelName + " - traveler viev (agents)");
			panel.AddText("mtype {none" + sststr + "};");
			sststr = "";
			if(agentView)
			{
				// Each server type gets two comment lines that list its expanded services and
				// states; they are not declarations.
				for(int i=0; i<model_S.serverTypes.Count; i++)
				{
					Model_S.ServerType st = model_S.serverTypes[i];
					for(int k=0; k<st.services.Count; k++)
					{
						int n = 1;
						if(st.services[(int)k].count > 0)
							n = st.services[(int)k].count;
						for(int n1=1; n1<=n; n1++)
						{
							if(sststr != "") sststr += ",";
							sststr += st.services[k].name;
							if(st.services[k].count > 0)
								sststr = sststr + "_" + n1.ToString();
						}
					}
					panel.AddText("//" + st.name + "_services = {" + sststr + "}; -> mtype");
					sststr = "";
					for(int k=0; k<st.states.Count; k++)
					{
						int n = 1;
						if(st.states[k].count > 0)
							n = st.states[k].count;
						for(int n1=1; n1<=n; n1++)
						{
							if(sststr != "") sststr += ",";
							sststr += st.states[k].name;
							if(st.states[k].count > 0)
								sststr = sststr + "_" + n1.ToString();
						}
					}
					panel.AddText("//" + st.name + "_states = {" + sststr + "}; -> mtype");
					sststr = "";
				}
				// Numbering starts at 1, so index 0 of state is not used. Example: an unindexed
				// var A and a var B with instances 1 and 2 give A 1, B_1 2, B_2 3 and state[4].
				int stateInd = 1;
				for(int i=0; i<model_S.serverVars.Count; i++)
				{
					Model_S.ServerVar svar = model_S.serverVars[i];
					// The first instance's servInd alone decides between one plain define and one
					// define per indexed instance.
					if(svar.servInstances[0].servInd == 0)
					{
						panel.AddText("#define " + svar.name + " " + stateInd.ToString());
						stateInd++;
					}
					else
					{
						for(int k=0; k<svar.servInstances.Count; k++)
						{
							panel.AddText("#define " + svar.name + "_" + 
								svar.servInstances[k].servInd.ToString() + 
								" " + (stateInd).ToString());
							stateInd++;
						}
					}
				}
				// stateInd is now one past the last number, so the array covers indices 1 to
				// stateInd-1.
				panel.AddText("mtype state[" + (stateInd).ToString() + "];");
			}
			panel.AddText("");
		}
		/// <summary>
		/// Orders actions by agent parameter, then by server service, using string CompareTo.
		/// Actions with the same agent and service end up next to each other.
		/// </summary>
		private static int CompareActions(Model_S.Action x, Model_S.Action y)
		{
			if(x.agentTypeOrParam != y.agentTypeOrParam)
				return x.agentTypeOrParam.CompareTo(y.agentTypeOrParam);
			else return x.serverService.CompareTo(y.serverService);
		}
		/// <summary>
		/// Gives the same ordering as CompareActions through the non-generic IComparer. Both
		/// arguments are cast to Model_S.Action, and any other type throws InvalidCastException.
		/// </summary>
		public class FairComparer : IComparer 
		{
			int IComparer.Compare(Object xx, Object yy)
			{
				Model_S.Action x = (Model_S.Action)xx;
				Model_S.Action y = (Model_S.Action)yy;
				if(x.agentTypeOrParam != y.agentTypeOrParam)
					return x.agentTypeOrParam.CompareTo(y.agentTypeOrParam);
				else return x.serverService.CompareTo(y.serverService);
			}
		}
 
		/// <summary>
		/// Writes everything for one server type name: comment lists of its services and states,
		/// the global service, action and state variables, the c_ macros, the proctype and one ltl
		/// property per instance. If no type has the name, nothing is written. With enforceFair,
		/// alternatives that share an agent and service get a counter that makes them take turns,
		/// and nonDetParam widens each turn.
		/// </summary>
		public void serverTypePromela(Model_S model_S, string servTyp, bool enforceFair, int nonDetParam, ViewText panel)
		{
			string definesS = "";
			string s1 = "";
			for(int i=0; i<model_S.serverTypes.Count; i++)
				if(model_S.serverTypes[i].name == servTyp)
				{
					// broj instanci
					int numArrayServInts = 0;
					// Each server variable of this type adds its count, and a count of 0 counts as
					// one instance. Example: variables with counts 0 and 3 give four instances.
					for(int k=0; k<model_S.serverVars.Count; k++)
					{
						if(model_S.serverVars[k].serverType == servTyp) 
						{
							if(model_S.serverVars[k].count == 0)
								numArrayServInts++;
							else numArrayServInts += model_S.serverVars[k].count;
						}
					}
					int numServInts = numArrayServInts;
					// With two or more instances the globals become arrays of size numServInts+1,
					// indexed by num from 1; with one instance they stay scalars.
					if(numServInts == 0) numServInts = 1;
					Model_S.ServerType servT = model_S.serverTypes[i];
					for(int k=0; k<servT.services.Count; k++)
					{
						 int n = 1;
						 if(servT.services[(int)k].count > 0)
							 n = servT.services[k].count;
						 for(int n1=1; n1<=n; n1++)
						 {	
							 if(definesS != "") definesS += ",";
							 definesS += servT.services[k].name;
							 if(servT.services[k].count > 0)	 
								 definesS = definesS + "_" + n1.ToString();
						 }
					}
					panel.AddText("//" + servT.name + "_services = {" + definesS + "}; -> mtype");
					definesS = "";
					for(int k=0; k<servT.states.Count; k++)
					{
						int n = 1;
						if(servT.states[k].count > 0)
							n = servT.states[k].count;
						for(int n1=1; n1<=n; n1++)
						{	
							if(definesS != "") definesS += ",";
							definesS += servT.states[k].name;
							if(servT.states[k].count > 0)	 
								definesS = definesS + "_" + n1.ToString();
						}
					}
					panel.AddText("//" + servT.name + "_states = {" + definesS + "}; -> mtype");
					definesS = "";
					// Declares one mtype per used agent and per index, named type_param_service,
					// with a _k suffix only when that agent has more than one index.
					foreach(Model_S.UsedAgent uag in servT.usesAgents)
					{
						int n = 1;
						if(uag.count > 0) n = uag.count;
						for(int k=1; k<=n; k++)
						{
							if(definesS != "") definesS += ",";
							definesS = definesS + servT.name + "_";
							definesS += uag.formalActualParam;
							// specificni tumac
							if(n>1) definesS = definesS + "_" + k.ToString();
							definesS += "_service";
							if(numServInts > 1) 
								definesS = definesS + "[" + (numServInts+1).ToString() + "]";
						}
					}
					panel.AddText("mtype " + definesS + ";");
					// action
					definesS = "";
					if(numServInts > 1) definesS = "[" + (numServInts+1).ToString() + "]";
					panel.AddText("bool " + servT.name + "_action" + definesS + ";");
					definesS = "";
					// state
					definesS = "";
					if(numServInts > 1) definesS = "[" + (numServInts+1).ToString() + "]";
					panel.AddText("mtype " + servT.name + "_state" + definesS + ";");
					definesS = "";
					definesS = "";
					s1 = ""; 
					// Each c_ macro is true while its service variable holds a value other than
					// none and 0. The ltl properties at the end are built from these macros.
					for(int n=1; n<=numServInts; n++)
					{
						foreach(Model_S.UsedAgent uag in servT.usesAgents)
						{
							int n1 = 1;
							if(uag.count > 0) n1 = uag.count;
							for(int k=1; k<=n1; k++)
							{
								definesS = servT.name + "_";
								if(numServInts > 1) 
									definesS = definesS + n.ToString() + "_";
								definesS = definesS + "c_" + uag.formalActualParam;
								if(n1>1) definesS = definesS + "_" + k.ToString();
								s1 = servT.name + "_";
								s1 = s1 + uag.formalActualParam + "_";
								if(n1>1) s1 = s1 + k.ToString() + "_";
								s1 += "service";
								if(numServInts > 1) 
									s1 = s1 + "[" + n.ToString() + "]";
								panel.AddText("#define " + definesS + " (" + s1 + "!=none && " + s1 + "!=0)");
							}
						}
					}
					// Refills ag_serv_pairs for this type. The pair channels come first in the
					// header and the used-agent channels second; varSMV_Server passes its run
					// arguments in that order.
					FindPairsInServerTypes(servT);
					definesS = "";
					foreach(AgServPair su in ag_serv_pairs)
					{
						if(definesS != "") definesS += ",";
						definesS = definesS + su.agent + "_" + su.contServer;
					}
					foreach(Model_S.UsedAgent uag in servT.usesAgents)
					{
						int n = 1;
						if(uag.count > 0) n = uag.count;
						for(int k=1; k<=n; k++)
						{
							if(definesS != "") definesS += ",";
							definesS += uag.formalActualParam;
							if(n>1) definesS = definesS + "_" + k.ToString();
						}
					}
					s1 = "byte num; ";
					// s1 is inserted into the header, giving proctype Name(byte num; byte
					// inistate; chan ...).
					s1 = "proctype " + servT.name + "(" + s1 + "byte inistate; chan " + definesS + ")";
					panel.AddText(s1);
					s1 = "";
					panel.AddText("{\tmtype mes;");
					s1 = servT.name + "_state";
					if(numServInts > 1) s1 += "[num]";
					s1 += "=inistate;";
					panel.AddText("\t" + s1);
					// invalidacija agenata (service=none)
					foreach(Model_S.UsedAgent uag in servT.usesAgents)
					{
						int n = 1;
						if(uag.count > 0) n = uag.count;
						for(int k=1; k<=n; k++)
						{
							// Each service variable of this instance starts as none, so no c_
							// macro holds before the first receive.
							s1 = servT.name + "_";
							s1 += uag.formalActualParam;
							// specificni tumac
							if(n>1) s1 = s1 + "_" + k.ToString();
							s1 += "_service";
							if(numServInts > 1) s1 += "[num]";
							s1 += "=none";
							panel.AddText("\t" + s1 + ";");
						}
					}
					s1 = servT.name + "_action";
					if(numServInts > 1) s1 += "[num]";
					panel.AddText("\t" + s1 + "=0;");
					// za forceFair svaka akcija dobija svoj byte brojac na pocetku pobrojane duzine i globalno je definisana
					// prvo mozda da se sortiraju akcije u smislu da akcije sa istim serviceom budu jedna za drugom
					// za svaku akciju koja se deli tako na nivou tupla generisem forceFair brojac tako da je:
					//    <agentTypeOrParam == serverTypeOrParam> && <svi ostali parametri mogu da budu razliciti>
					List<NonDet> nondetsN = null;
					// Sorts the type's actions in place, so their order also changes in the model
					// for later callers. List.Sort is not stable, so actions equal on both keys
					// may change their relative order.
					if(enforceFair)
					{
						// sortiranje u istom prolazu mozda
						servT.actions.Sort(new Comparison<Model_S.Action>(CompareActions));
						// sada su sve akcije poredjane
						nondetsN = new List<NonDet>();
						// First pass: counts how many tuples share each resolved agent label and
						// service label, across all used agents, instances and actions. The output
						// pass below walks the same loops in the same order, and the per-group ind
						// counter depends on that.
						foreach(Model_S.UsedAgent uag in servT.usesAgents)
						{
							int n = 1;
							if(uag.count > 0) n = uag.count;
							for(int k=1; k<=n; k++)
							{
								for(int l=0; l<servT.actions.Count; l++)
								{
									Model_S.Action action = servT.actions[l];
									if(action.agentTypeOrParam == uag.formalActualParam)
									{
										FindTuplesInServerVar(action,uag.formalActualParam,k);
										foreach(ActionTupleServer atup in action_tuples_Server)
										{
											bool served = false;
											// The search stops at the first matching group, which
											// gets one more alternative.
											for(int s=0; s<nondetsN.Count && !served; s++)
											{
												if(nondetsN[s].agent == atup.agent && nondetsN[s].service == atup.service)
												{
													served = true;
													((NonDet)nondetsN[s]).count++;
												}
											}
											if(!served)
											{
												NonDet nd = new NonDet(atup.agent,atup.service);
												nondetsN.Add(nd);
											}
										}
									}
								}
							}
						}
						foreach(NonDet nd in nondetsN)
						{
							// Only groups with two or more alternatives get a counter. A bit is
							// enough for exactly two with nonDetParam 0, because the counter then
							// takes only the values 0 and 1.
							if(nd.count > 1)
							{
								// ukupan domen
								// na kojoj string poziciji se tu pojavljuje
								// define na odredjenoj stringposition nd.ind u stringu za nd.
								if(nd.count>2 || nonDetParam>0)
									panel.AddText("\tbyte " + ((NonDet)nd).agent + "_" + ((NonDet)nd).service + "_forceFair=0;");
								else
									panel.AddText("\tbit " + ((NonDet)nd).agent + "_" + ((NonDet)nd).service + "_forceFair=0;");
								// ranges[1] is 0, the start of the first turn; for r of 2 or more,
								// ranges[r] is 1+(r-2)*(nonDetParam+1). Example: count 3 with
								// nonDetParam 0 gives 0,0,1,2,3; with nonDetParam 1 it gives
								// 0,0,1,3,5.
								nd.ranges = new int[nd.count+2];
								nd.ranges[0] = 0;
								nd.ranges[1] = 0;
								int Si = 1;
								for(int r=2; r<nd.ranges.Length; r++)
								{
									nd.ranges[r] = Si;
									Si += nonDetParam+1;
								}
							}
						}
					}
					// For each used-agent instance, one receive branch stores the incoming message
					// in that instance's service variable; the action branches for that agent
					// follow.
					panel.AddText("\tdo");
					foreach(Model_S.UsedAgent uag in servT.usesAgents)
					{
						int n = 1;
						if(uag.count > 0) n = uag.count;
						for(int k=1; k<=n; k++)
						{
							s1 = uag.formalActualParam;
							if(n>1) s1 = s1 + "_" + k.ToString();
							s1 += "?mes -> " + servT.name + "_";
							s1 += uag.formalActualParam;
							// specificni tumac
							if(n>1)	s1 = s1 + "_" + k.ToString();
							s1 += "_service";
							if(numServInts > 1) s1 += "[num]";
							s1 += "=mes";
							panel.AddText("\t   :: " + s1 + ";");	// *
						}
						// azuriranje
						for(int k=1; k<=n; k++)
						{
							for(int l=0; l<servT.actions.Count; l++)
							{
								Model_S.Action action = servT.actions[l];
								if(action.agentTypeOrParam == uag.formalActualParam)
								{
									FindTuplesInServerVar(action,uag.formalActualParam,k);
									foreach(ActionTupleServer atup in action_tuples_Server)
									{
										// The guard requires this instance's service to equal the
										// tuple's service and the server state to equal the
										// tuple's state.
										s1 = "(" + servT.name + "_";
										s1 += uag.formalActualParam;
										// specificni tumac
										if(n>1) s1 = s1 + "_" + k.ToString();
										s1 += "_service";
										if(numServInts > 1) s1 += "[num]";
										s1 = s1 + "==" + atup.service + ") && (";
										s1 = s1 + servT.name + "_state";
										if(numServInts > 1) s1 += "[num]";
										s1 = s1 + "==" + atup.state;
										// prosired uslov
										int ndiAct = -1;
										if(enforceFair)
										{
											// Finds the fairness group of this tuple by its agent
											// and service labels; a tuple with no group, or in a
											// group of one, gets no extra condition.
											for(int nd=0; nd<nondetsN.Count && ndiAct<0; nd++)
											{
												if(nondetsN[nd].agent == atup.agent && nondetsN[nd].service == atup.service)
													ndiAct = nd;
											}
											if(ndiAct >= 0 && nondetsN[ndiAct].count > 1)
											{
												// The ind-th alternative is enabled only while the
												// counter is in its window. When nonDetParam is 0,
												// or for the first alternative, the counter must
												// equal ranges[ind]. Otherwise it must be at least
												// ranges[ind] and, except for the last alternative,
												// below ranges[ind+1]. Example with count 3 and
												// nonDetParam 1: alternative 1 needs 0, alternative
												// 2 needs 1 or 2, and alternative 3 needs 3 or more.
												if(nonDetParam == 0 || nondetsN[ndiAct].ind == 1) 
													s1 = s1 + " && " + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
														"_forceFair==" + nondetsN[ndiAct].ranges[nondetsN[ndiAct].ind].ToString();
												else
												{
													s1 = s1 + " && " + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
														"_forceFair>=" + nondetsN[ndiAct].ranges[nondetsN[ndiAct].ind].ToString();
													if(nondetsN[ndiAct].ind < nondetsN[ndiAct].count)
														s1 = s1 + " && " + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
															"_forceFair<" + nondetsN[ndiAct].ranges[nondetsN[ndiAct].ind+1].ToString();
												}
											}
										}
										s1 += ") -> ";
										// With nonDetParam 0 the counter jumps to the next
										// alternative's value, or back to 0 after the last one;
										// count 2 gives guards 0 and 1 with updates to 1 and 0.
										// Otherwise the counter increments, and the last
										// alternative wraps it to 0 once it equals
										// ranges[count+1].
										if(enforceFair && ndiAct >= 0 && nondetsN[ndiAct].count > 1)
										{
											if(nonDetParam == 0)
												if(nondetsN[ndiAct].ind < nondetsN[ndiAct].count)
													s1 = s1 + " " + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
														"_forceFair=" + nondetsN[ndiAct].ranges[nondetsN[ndiAct].ind+1].ToString() + "; ";
												else s1 = s1 + " " + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
														 "_forceFair=0; ";
											else 
												if(nondetsN[ndiAct].ind < nondetsN[ndiAct].count)
													s1 = s1 + " " + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
														"_forceFair++; ";
												else s1 = s1 + " " + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
														 "_forceFair=(" + nondetsN[ndiAct].agent + "_" + nondetsN[ndiAct].service + 
														 "_forceFair==" + nondetsN[ndiAct].ranges[nondetsN[ndiAct].count+1].ToString() 
														 + "->0:" + nondetsN[ndiAct].agent + 
														 "_" + nondetsN[ndiAct].service + "_forceFair+1); ";
											// ind moves on once per alternative written and is
											// never reset, so each alternative in a group gets the
											// next window in the order it is written.
											nondetsN[ndiAct].ind++;
										}
										// The effects run in this order: action set to 1, state
										// moved to the continuation state, service cleared to
										// none, action back to 0, then the optional send.
										s1 = s1 + servT.name + "_action";
										if(numServInts > 1) s1 += "[num]";
										s1 += "=1; ";
										s1 = s1 + servT.name + "_state";
										if(numServInts > 1) s1 += "[num]";
										s1 = s1 + "=" + atup.contState + "; ";
										s1 = s1 + servT.name + "_";
										s1 += uag.formalActualParam;
										// specificni tumac
										if(n>1) s1 = s1 + "_" + k.ToString();
										s1 += "_service";
										if(numServInts > 1) s1 += "[num]";
										s1 += "=none; ";
										s1 = s1 + servT.name + "_action";
										if(numServInts > 1) s1 += "[num]";
										s1 += "=0";
										// Sends the continuation service on the agent's channel.
										// When the continuation is another server, that server's
										// label is added to the channel name, which matches a pair
										// parameter built from ag_serv_pairs.
										if(atup.contServer != "")
										{
											s1 += "; ";
											s1 += uag.formalActualParam;
											if(n>1) s1 = s1 + "_" + k.ToString();
											if(atup.contServer != servT.name)
												s1 = s1 + "_" + atup.contServer;
											s1 = s1 + "!" + atup.contService;
										}
										panel.AddText("\t   :: " + s1);
									}
								}
							}
						}
					}
					panel.AddText("\tod");
					panel.AddText("}");
					// One ltl per instance, named type_k1_dd, stating that it never becomes
					// permanently true that some c_ macro holds while action is 0.
					for(int k1=1; k1<=numServInts; k1++)
					{
						s1 = "";
						foreach(Model_S.UsedAgent uag in servT.usesAgents)
						{
							int n1 = 1;
							if(uag.count > 0) n1 = uag.count;
							for(int k=1; k<=n1; k++)
							{
								if(s1 != "") s1 += " || ";
								s1 = s1 + servT.name + "_";
								if(numServInts > 1) s1 = s1 + k1.ToString() + "_";
								s1 = s1 + "c_" + uag.formalActualParam;
								if(n1>1) s1 = s1 + "_" + k.ToString();
							}
						}
						// The opening parentheses of this formula are in definesS, which is
						// written before s1.
						s1 = s1 + ") && " + servT.name + "_action";
						if(numServInts > 1) s1 = s1 + "[" + k1.ToString() + "]";
						s1 += "==0))}";
						definesS = "ltl " + servT.name;
						if(numServInts > 1) definesS = definesS + "_" + k1.ToString();
						definesS += "_dd {!(<>[]((";
						panel.AddText(definesS + s1);
					}
					panel.AddText("");
				}
		}
		/// <summary>
		/// Writes the globals, call_ macros, proctype and ltl properties for one agent type name.
		/// The proctype has one channel per used server and index. It first forwards its initial
		/// message to the channel of its initial server, then loops: it peeks at a message, records
		/// the server and service, and atomically runs the matching action for that server's
		/// current state. If no type has the name, nothing is written.
		/// </summary>
		public void agentTypePromela(Model_S model_S, string agTyp, ViewText panel)
		{
			string definesS = "";
			string s1 = "";
			for(int i=0; i<model_S.agentTypes.Count; i++)
				if(model_S.agentTypes[i].name == agTyp)
				{
					// broj instanci
					int numTravInts = 0;
					// Counts instances across agent variables of this type, and a count of 0
					// counts as one. numAgentInts is the same number, but at least 1.
					for(int k=0; k<model_S.agentVars.Count; k++)
					{
						if(model_S.agentVars[k].agentType == agTyp) 
						{
							if(model_S.agentVars[k].count == 0)
								numTravInts++;
							else numTravInts += model_S.agentVars[k].count;
						}
					}
					int numAgentInts = numTravInts;
					if(numAgentInts == 0) numAgentInts = 1;
					Model_S.AgentType agT = model_S.agentTypes[i];
					// action
					definesS = "bool " + agT.name + "_action";
					// With two or more instances, action, server and service are arrays of size
					// count+1, indexed by num from 1.
					if(numAgentInts > 1) definesS = definesS + "[" + (numAgentInts+1).ToString() + "]";
					panel.AddText(definesS + ";");
					definesS = "byte " + agT.name + "_server";
					if(numAgentInts > 1) definesS = definesS + "[" + (numAgentInts+1).ToString() + "]";
					panel.AddText(definesS + ";");
					definesS = "mtype " + agT.name + "_service";
					if(numAgentInts > 1) definesS = definesS + "[" + (numAgentInts+1).ToString() + "]";
					panel.AddText(definesS + ";");
					// makro #define ili union
					for(int n=1; n<=numTravInts; n++)
					{
						// One call_ macro per counted instance, true while that instance's service
						// is not none. With no agent variable of this type, no macro is written.
						definesS = "call_" + agT.name;
						if(numTravInts > 1) definesS = definesS + "_" + n.ToString();
						definesS = definesS + " " + agT.name + "_service";
						if(numTravInts > 1) definesS = definesS + "[" + n.ToString() + "]";
						definesS += "!=none";
						panel.AddText("#define " + definesS);
					}
					// The header parameters are iniserver, then one byte per used server and
					// index, named param_k_nr; the body compares the server variable against these
					// numbers.
					definesS = "iniserver";
					foreach(Model_S.UsedServer usv in agT.usesServers)
					{
						int n = 1;
						if(usv.count > 0) n = usv.count;
						for(int k=1; k<=n; k++)
						{
							definesS = definesS + "," + usv.formalActualParam;
							// specificni tumac
							if(n>1) definesS = definesS + "_" + k.ToString();
							definesS += "_nr";
						}
					}
					s1 = "byte num; ";
					s1 = "proctype " + agT.name + "(" + s1 + "mtype inimes; byte " + definesS + ")";
					panel.AddText(s1);
					s1 = "";
					panel.AddText("{\tmtype mes;");
					foreach(Model_S.UsedServer usv in agT.usesServers)
					{
						int n = 1;
						if(usv.count > 0) n = usv.count;
						for(int k=1; k<=n; k++)
						{
							s1 = usv.formalActualParam;
							if(n>1) s1 = s1 + "_" + k.ToString();
							// The channels are local to each process, have capacity one and are
							// named agenttype_param, with _k when that server has more than one
							// index.
							panel.AddText("\tchan " + agT.name + "_" + s1 + " = [1] of {mtype};");
						}
					}
					panel.AddText("\tmes=inimes;");
					s1 = agT.name + "_server";
					if(numAgentInts > 1) s1 += "[num]";
					s1 += "=iniserver;";
					panel.AddText("\t" + s1);
					// Sends inimes on the channel whose _nr parameter equals iniserver. If no
					// parameter equals it, the if has no open branch and the process blocks there.
					panel.AddText("\tif");
					foreach(Model_S.UsedServer usv in agT.usesServers)
					{
						int n = 1;
						if(usv.count > 0) n = usv.count;
						for(int k=1; k<=n; k++)
						{
							s1 = agT.name + "_server";
							if(numAgentInts > 1) s1 += "[num]";
							s1 = s1 + "==" + usv.formalActualParam;
							// specificni tumac
							if(n>1) s1 = s1 + "_" + k.ToString();
							s1 = s1 + "_nr -> " + agT.name + "_" + usv.formalActualParam;
							// specificni tumac
							if(n>1)	s1 = s1 + "_" + k.ToString();
							s1 += "!inimes;";
							panel.AddText("\t:: " + s1);
						}
					}
					panel.AddText("\tfi;");
					panel.AddText("\tdo");
					foreach(Model_S.UsedServer usv in agT.usesServers)
					{
						int n = 1;
						if(usv.count > 0) n = usv.count;
						for(int k=1; k<=n; k++)
						{
							s1 = agT.name + "_" + usv.formalActualParam;
							if(n>1) s1 = s1 + "_" + k.ToString();
							// ?<mes> copies the head message without removing it, so mes can be
							// checked in the guards below before an action removes it with ?mes.
							s1 = s1 + "?<mes> ->";
							panel.AddText("\t:: " + s1);
							s1 = usv.formalActualParam;
							if(n>1) s1 = s1 + "_" + k.ToString();
							s1 = s1 + "_nr; " + agT.name + "_service";
							if(numAgentInts > 1) s1 += "[num]";
							s1 += "=mes";
							// After the peek, the server variable is set to this server's _nr
							// parameter and the service to mes, so call_ holds until an action
							// clears it.
							string s2 = agT.name + "_server";
							if(numAgentInts > 1) s2 += "[num]";
							panel.AddText("\t   " + s2 + "=" + s1 + "; atomic {");	// dodata atomic zbog definicija sa &&
							panel.AddText("\t   if");

							foreach(Model_S.Action action in agT.actions)
							{
								int servNum = 0;
								// An index that is not a plain number is matched per instance by
								// FindTuplesInAgentVar. An index of 0 or an empty index is treated as server 1.
								if(action.serverParamInd != "" && !int.TryParse(action.serverParamInd, out servNum))
									servNum = k;
								if(servNum == 0) servNum = 1;
								// Inside this server's if, only actions addressed to this used
								// server and this index get branches.
								if(action.serverTypeOrParam == usv.formalActualParam && servNum == k)
								{
									FindTuplesInAgentVar(action, usv.formalActualParam,k);
									foreach(ActionTupleAgent atup in action_tuples_Agent)
									{
										// The guard reads the global state array at the server's
										// _nr slot, which varPromela_Agent fills before it starts
										// the agents.
										s1 = "(state[" + atup.server;
										s1 = s1 + "_nr]==" + atup.state;
										s1 = s1 + ") && (mes==" + atup.service;
										s1 = s1 + ") -> " + agT.name + "_action";
										if(numAgentInts > 1) s1 += "[num]";
										// The effects are: action set to 1, the peeked message
										// consumed, the server's state moved on, service cleared,
										// action back to 0, then a send of the continuation
										// service on the continuation server's channel if there is
										// one.
										s1 = s1 + "=1; " + agT.name + "_" + atup.server;
										s1 = s1 + "?mes; state[" + atup.server;
										s1 = s1 + "_nr]=" + atup.contState + "; " + agT.name + "_service";
										if(numAgentInts > 1) s1 += "[num]";
										s1 = s1 + "=none; " + agT.name + "_action";
										if(numAgentInts > 1) s1 += "[num]";
										s1 += "=0; ";
										if(atup.contServer != "")
										{
											s1 = s1 + agT.name + "_" + atup.contServer;
											s1 = s1 + "!" + atup.contService;
										}
										panel.AddText("\t   :: " + s1);
									}
								}
							}
							panel.AddText("\t   fi }");
						}
					}
					panel.AddText("\tod");
					panel.AddText("}");
					// This loop is bounded by numTravInts while numAgentInts picks the suffixes;
					// whenever the loop runs, the two are equal.
					for(int k1=1; k1<=numTravInts; k1++)
					{
						s1 = agT.name;
						if(numAgentInts > 1) s1 = s1 + "_" + k1.ToString();
						s1 = s1 + "_dd {!(<>[](call_" + agT.name;
						if(numAgentInts > 1) s1 = s1 + "_" + k1.ToString();
						s1 = s1 + " && " + agT.name + "_action";
						if(numAgentInts > 1) s1 = s1 + "[" + k1.ToString() + "]";
						panel.AddText("ltl " + s1 + "==0))}");
					}
					panel.AddText("");
				}
		}
		// ********************
		// SMV deo
		// ********************
		public class AgServPair
		{
			/// <summary>
			/// agent and contServer are the suffixed labels used for duplicate checks. agentName
			/// with agentInd, and contServerName with contServerInd, keep the base name and the raw
			/// resolved index, which may be 0 or negative when no suffix was added.
			/// </summary>
			public string agent;
			public string agentName;
			public int agentInd;
			public string contServer;
			public string contServerName;
			public int contServerInd;

			public AgServPair(string agent, string agentName, int agentInd, string contServer, string contServerName, int contServerInd)
			{
				this.agent = agent;
				this.agentName = agentName;
				this.agentInd = agentInd;
				this.contServer = contServer;
				this.contServerName = contServerName;
				this.contServerInd = contServerInd;
			}
		}
		private class ActionTupleServer
		{
			/// <summary>
			/// One resolved server-side alternative; every field is a final label with its suffix,
			/// and contServer may be empty.
			/// </summary>
			public string agent;
			public string state;
			public string service;
			public string contState;
			public string contServer;
			public string contService;
			public ActionTupleServer(string agent, string state, string service, string contState, string contServer, string contService)
			{
				this.agent = agent;
				this.state = state;
				this.service = service;
				this.contState = contState;
				this.contServer = contServer;
				this.contService = contService;
			}
		}
		private class ActionTupleAgent
		{
			/// <summary>
			/// server holds the resolved server label, which agentTypePromela uses to start both
			/// the _nr state index and the channel name.
			/// </summary>
			public string server;
			public string state;
			public string service;
			public string contState;
			public string contServer;
			public string contService;
			public ActionTupleAgent(string server, string state, string service, string contState, string contServer, string contService)
			{
				this.server = server;
				this.state = state;
				this.service = service;
				this.contState = contState;
				this.contServer = contServer;
				this.contService = contService;
			}
		}
		private class NonDet
		{
			/// <summary>
			/// Groups fairness alternatives by their resolved agent label and service label.
			/// </summary>
			public string agent;
			public string service;
			/// <summary>
			/// count starts at 1, for the tuple that creates the entry.
			/// </summary>
			public int count;
			/// <summary>
			/// ind is the 1-based position of the next alternative to be written; serverTypePromela
			/// moves it on after each one.
			/// </summary>
			public int ind;
			/// <summary>
			/// ranges is set only for groups with a count above 1; other entries keep null and are
			/// not read.
			/// </summary>
			public int[] ranges;
			public NonDet(string agent, string service)
			{
				this.agent = agent;
				this.service = service;
				count = 1;
				ind = 1;
				ranges = null;
			}
		}
		/// <summary>
		/// Writes the instantiation block for the resident view: channel declarations for each
		/// server instance, a run for each server instance with its number, initial state and
		/// channel arguments, and an initial send for each agent instance.
		/// </summary>
		public void varSMV_Server(Model_S model_S, ViewText panel)
		{
			panel.AddText("MODULE main");
			panel.AddText("VAR");
			panel.AddText("");

			string varS;
			for(int i=0; i<model_S.agentVars.Count; i++)
			{
				for(int k=0; k<model_S.agentVars[i].agInstances.Count; k++)
				{
					varS = "";
					// postoji li server koji je osim glavnog sa ovim iniserver
					for(int n=0; n<model_S.serverVars.Count; n++)
					{
						for(int k1=0; k1<model_S.serverVars[n].servInstances.Count; k1++)
						{
							Model_S.ServerInstance si = model_S.serverVars[n].servInstances[k1];
							for(int n1=0; n1<si.usedAgents.Count; n1++)
							{
								Model_S.UsedAgent ua = (Model_S.UsedAgent)si.usedAgents[n1]; 
								string un = ua.formalActualParam;
								int ui = 0;
								Model_S.ExtractNameInd(ref un, ref ui);
								if(un == model_S.agentVars[i].name &&
									ui == model_S.agentVars[i].agInstances[k].agInd)
								{
									//je li to glavni agent?
									for(int j=0; j<model_S.serverTypes.Count; j++)
										if(model_S.serverTypes[j].name ==
											model_S.serverVars[n].serverType)
										{
											varS += ",";
										}
								}
							}
						}
					}
				}
			}
			// Declares one capacity-one channel per server instance and per formal-actual pair
			// marked ifAgent, named actual_i_server_i. The pairs are read from
			// model_S.formalActualPairs right after findFormalActualPairs_Server is called for
			// that instance.
			for(int i=0; i<model_S.serverVars.Count; i++)
			{
				Model_S.ServerVar servV = model_S.serverVars[i];
				int cnt = 1;
				if(servV.count > 0) cnt = servV.count;
				for(int j=0; j<model_S.serverTypes.Count; j++)
				if(model_S.serverTypes[j].name == 
					model_S.serverVars[i].serverType) 
				{
					// A count of 0 means one instance, read from servInstances[0]; a positive
					// count indexes servInstances up to count-1.
					for(int k=0; k<cnt; k++)
					{
						Model_S.ServerInstance servI = servV.servInstances[k];
						FindPairsInServerTypes((Model_S.ServerType)model_S.serverTypes[j]);
						model_S.findFormalActualPairs_Server(
							model_S.serverTypes[j], servV, servI);
						// za svaki svaki chan
						for(int k1=0; k1<model_S.formalActualPairs.Count; k1++)
							if(model_S.formalActualPairs[k1].ifAgent)
							{
								String agsn = servV.name;
								int agsi = servI.servInd;
								String contagsn = model_S.formalActualPairs[k1].actualParam;
								int contagsi = model_S.formalActualPairs[k1].actualParamInd;
								// An index of 0 adds no suffix on either side of the channel name.
								if(contagsi > 0) contagsn = contagsn + "_" + contagsi.ToString();
								if(agsi > 0) agsn = agsn + "_" + agsi.ToString();
								panel.AddText("\tchan " + contagsn + "_" + agsn + " = [1] of {mtype};");
							}
					}
				}
			}
			panel.AddText("");
			for(int i=0; i<model_S.serverVars.Count; i++)
			{
				Model_S.ServerVar servV = model_S.serverVars[i];
				// The offset is the number of instances of the same type among earlier variables,
				// which keeps num values unique. Example: one earlier variable of this type with
				// count 0 gives offset 1, so this variable's single instance runs with num 2.
				int numArrayServInts = 0;
				for(int k=0; k<i; k++)
				{
					if(model_S.serverVars[k].serverType ==
						model_S.serverVars[i].serverType) 
					{
						if(model_S.serverVars[k].count == 0)
							numArrayServInts++;
						else numArrayServInts += model_S.serverVars[k].count;
					}
				}
				int cnt = 1;
				if(servV.count > 0) cnt = servV.count;
				for(int j=0; j<model_S.serverTypes.Count; j++)
					if(model_S.serverTypes[j].name == 
						model_S.serverVars[i].serverType) 
					{
						for(int k=0; k<cnt; k++)
						{
							varS = "";
							Model_S.ServerInstance servI = servV.servInstances[k];
							// With several instances, num is servInd plus the offset; a single
							// instance gets offset+1.
							if(servV.servInstances.Count > 1) varS = varS + (servI.servInd + numArrayServInts) + ",";
							else varS = varS + (numArrayServInts + 1) + ",";
							string iniS = servI.iniState;
							int iniInd = 0;
							// ExtractNameInd updates the name and index through ref. A positive
							// index is joined back as _n, the form the mtype names use.
							Model_S.ExtractNameInd(ref iniS, ref iniInd);
							if(iniInd > 0) iniS = iniS + "_" + iniInd.ToString();
							varS = varS + iniS;
							FindPairsInServerTypes((Model_S.ServerType)model_S.serverTypes[j]);
							model_S.findFormalActualPairs_Server(
								model_S.serverTypes[j] ,servV, servI);
							foreach(AgServPair su in ag_serv_pairs)
							{
								String contagsn = "";
								int contagsi = 0;
								int contpari = 0;
								String contparn = "";
								String agsn = "";
								int agsi = 0;
								int agi = 0;
								String agn = "";
								// Maps the pair's formal agent and its continuation server to
								// actual names and numbers, which build the channel argument.
								model_S.findActualforFormal(
									true,su.agentName, su.agentInd, 
									ref agsn, ref agsi, ref agi, ref agn);
								model_S.findActualforFormal(
									false,su.contServerName, su.contServerInd, 
									ref contagsn, ref contagsi, ref contpari,ref contparn);
								// The number suffix is added only when it is positive and either
								// it or the other returned number is at least 2. Example: agsi 1
								// with agi 1 gives no suffix, agsi 1 with agi 3 gives _1, and agsi
								// 2 always gives _2.
								if(agsi>0 && (agsi>=2 || !(agi<2)))
									agsn = agsn + "_" + agsi.ToString();
								if(contagsi>0 && (contagsi>=2 || !(contpari<2)))
									contagsn = contagsn + "_" + contagsi.ToString();
								// These arguments fill the pair channels of the proctype header,
								// in ag_serv_pairs order.
								varS = varS + "," + agsn + "_" + contagsn;
							}
							// za svaki svaki chan
							for(int k1=0; k1<model_S.formalActualPairs.Count; k1++)
								if(model_S.formalActualPairs[k1].ifAgent)
								{
									// Then come the used-agent channels, named the same way as in
									// the chan declarations above.
									String agsn = servV.name;
									int agsi = servI.servInd;
									String contagsn = model_S.formalActualPairs[k1].actualParam;
									int contagsi = model_S.formalActualPairs[k1].actualParamInd;
									if(contagsi > 0) contagsn = contagsn + "_" + contagsi.ToString();
									if(agsi > 0) agsn = agsn + "_" + agsi.ToString();
									varS = varS + "," + contagsn + "_" + agsn;
								}
							panel.AddText("\trun " + model_S.serverTypes[j].name
								+ "(" + varS + ");");
						}
					}
			}
			// Each agent instance has its first service sent on its agent_server channel. With a
			// count of 0, the single instance is read from agInstances[0] and named without a
			// suffix.
			for(int i=0; i<model_S.agentVars.Count; i++)
			{
				Model_S.AgentVar agentV = model_S.agentVars[i];
				int cnt = 1;
				if(agentV.count > 0) cnt = agentV.count;
				for(int k=1; k<=cnt; k++)
				{
					Model_S.AgentInstance agentI = agentV.agInstances[k-1];
					string preName = agentV.name;
					if(cnt > 1) preName = preName + "_" + k.ToString();
					string iniS = agentI.iniServer;
					int iniInd = 0;
					Model_S.ExtractNameInd(ref iniS, ref iniInd);
					if(iniInd > 0) iniS = iniS + "_" + iniInd.ToString();
					string iniServ = agentI.iniService;
					Model_S.ExtractNameInd(ref iniServ, ref iniInd);
					if(iniInd > 0) iniServ = iniServ + "_" + iniInd.ToString();
					panel.AddText("\t" + preName + "_" + iniS + "!" + iniServ + ";");
				}
			}
			panel.AddText("}");
			panel.AddText("");
		}
		/// <summary>
		/// Writes the init block for the traveler view: the initial state of every server-variable
		/// instance in the state array, then a run for each agent instance with its number, initial
		/// service, initial server and used-server arguments.
		/// </summary>
		public void varPromela_Agent(Model_S model_S, ViewText panel)
		{
			panel.AddText("init\t{");
			for(int i=0; i<model_S.serverVars.Count; i++)
			{
				Model_S.ServerVar servV = model_S.serverVars[i];
				// servInd 0 on the first instance marks an unindexed variable with a single state
				// slot, named as the variable itself.
				if(servV.servInstances[0].servInd == 0)
					panel.AddText("\tstate[" + servV.name + "] = " + 
						servV.servInstances[0].iniState + ";");
				else
				{
					// Every indexed instance is given its own iniState.
					for(int k=0; k<servV.servInstances.Count; k++)
						panel.AddText("\tstate[" + servV.name + "_" + 
							servV.servInstances[k].servInd.ToString() + 
							"] = " + 
							servV.servInstances[k].iniState + ";");
				}
			}
			panel.AddText("");
			string varS;
			for(int i=0; i<model_S.agentVars.Count; i++)
			{
				Model_S.AgentVar agentV = model_S.agentVars[i];
				// Counts instances of the same type among earlier agent variables, with a count of
				// 0 as one, so num values stay unique in the same way as for servers.
				int numArrayTravInts = 0;
				for(int k=0; k<i; k++)
				{
					if(model_S.agentVars[k].agentType ==
						model_S.agentVars[i].agentType) 
					{
						if(model_S.agentVars[k].count == 0)
							numArrayTravInts++;
						else numArrayTravInts += model_S.agentVars[k].count;
					}
				}
				int cnt = 1;
				if(agentV.count > 0) cnt = agentV.count;
				for(int j=0; j<model_S.agentTypes.Count; j++)
					if(model_S.agentTypes[j].name == 
						model_S.agentVars[i].agentType) 
					{
						for(int k=0; k<cnt; k++)
						{
							Model_S.AgentInstance agentI = agentV.agInstances[k];
							varS = agentV.agentType;
							// With several instances, num is agInd plus the offset; otherwise it
							// is offset+1, matching the array indices agentTypePromela declares.
							if(agentV.agInstances.Count > 1) 
								varS = varS + "(" + (agentI.agInd + numArrayTravInts) + ",";
							else varS = varS + "(" + (numArrayTravInts + 1) + ",";
							// The initial service comes before the initial server, matching inimes
							// and iniserver in agentTypePromela's header.
							string parS = agentI.iniService;
							int parInd = 0;
							Model_S.ExtractNameInd(ref parS, ref parInd);
							varS += parS;
							if(parInd>0) varS = varS + "_" + parInd.ToString();
							varS += ",";
							parS = agentI.iniServer;
							parInd = 0;
							Model_S.ExtractNameInd(ref parS, ref parInd);
							varS += parS;
							if(parInd>0) varS = varS + "_" + parInd.ToString();
							// Each used-server argument is its formal-actual name, with _count
							// appended when count is positive; these fill the parameters after
							// iniserver.
							for(int k1=0; k1<agentI.usedServers.Count; k1++)
								{
									varS = varS + "," + 
										agentI.usedServers[k1].formalActualParam;
									if(agentI.usedServers[k1].count > 0) 
										varS = varS + "_" +
											agentI.usedServers[k1].count.ToString();
								}
							panel.AddText("\trun " + varS + ");");
						}
					}
			}
			panel.AddText("}");
			panel.AddText("");
		}
	}
}
