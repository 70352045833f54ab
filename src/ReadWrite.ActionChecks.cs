/*
 * Validates the actions declared on server types and agent types once a model has been read, and
 * formats an action as text for error messages. Each check method walks the actions of one type in
 * order. On the first problem it clears the shared rdOk flag, reports a numbered semantic error
 * through DispSemError with the owner name plus the strAct text, and returns, so later actions of
 * that type go unchecked. Each non-empty index is turned into a range, either by parsing a number
 * or by calling GetMinMaxFromInd, and the upper end of that range is compared with the count
 * declared for the matching service, state or used server or agent.
 */
using PdfFileWriter;
using System;
using System.Windows.Forms;

namespace DedAn
{
	static partial class ReadWrite
	{
		/// <summary>
		/// Builds the action text used in every error report, in the form {agent.server.service,
		/// server.state} -&gt; {agent.continServ.continService, server.continState}. A part gets a
		/// bracketed index only when its index string is non-empty. For example, agent A, server S
		/// with index 2, service get, state idle, continState busy and no continServ give
		/// "\naction: {A.S[2].get, S[2].idle} -&gt; {S[2].busy}".
		/// </summary>
		internal static string strAct(Model_S.Action action)
		{
			string ret = "\naction: {" + action.agentTypeOrParam;
			if (action.agentParamInd != "")
				ret += "[" + action.agentParamInd + "]";
			ret += "." + action.serverTypeOrParam;
			if (action.serverParamInd != "")
				ret += "[" + action.serverParamInd + "]";
			ret += "." + action.serverService;
			if (action.serverServiceInd != "")
				ret += "[" + action.serverServiceInd + "]";
			// The server name and index are written again before its state and once more on the
			// right-hand side, so the server shows the same index in all three places and only its
			// state differs.
			ret += ", " + action.serverTypeOrParam;
			if (action.serverParamInd != "")
				ret += "[" + action.serverParamInd + "]";
			ret += "." + action.serverState;
			if (action.serverStateInd != "")
				ret += "[" + action.serverStateInd + "]";
			ret += "} -> {"; 
			// With no continuation server, the whole agent part and its trailing comma are left
			// out, and the right-hand side holds only the server's new state.
			if (action.continServ != "")
			{
				ret += action.agentTypeOrParam;
				if (action.agentParamInd != "")
					ret += "[" + action.agentParamInd + "]";
				ret += "." + action.continServ;
				if (action.continServInd != "")
					ret += "[" + action.continServInd + "]";
				ret += "." + action.continService;
				if (action.continServiceInd != "")
					ret += "[" + action.continServiceInd + "]";
				ret += ", ";
			}
			ret += action.serverTypeOrParam;
			if (action.serverParamInd != "")
				ret += "[" + action.serverParamInd + "]";
			ret += "." + action.continState;
			if (action.continStateInd != "")
				ret += "[" + action.continStateInd + "]";
			ret += "}";
			return ret;
		}

		/// <summary>
		/// Turns an index expression of an action into an inclusive range in indMin and indMax. An
		/// empty string gives 0..0, a plain number n gives n..n, and a repeater name gives that
		/// repeater's from..to. A number combined with a number or a repeater gives a shifted
		/// range. On any error it clears rdOk, reports the error with objName and the action text,
		/// and returns with indMin and indMax left as they were.
		/// </summary>
		private static void GetMinMaxFromInd(Model_S.Action action, bool repOnly, string ind, ref int indMin, ref int indMax, string objName)
		{
			if (ind == "")
				indMin = indMax = 0;
			else
			{
				string repName = "";
				int repInd = 0;
				char c = ' ';
				string plusObj = "";
				int plusNum = 0;
				// The code below treats repName as the left operand, with repInd as its numeric
				// value, and c as the operator, which stays ' ' when there is none. It treats
				// plusObj as the right operand, with plusNum as its numeric value.
				Model_S.ParseIndInAct(ind, ref repName, ref repInd, ref c, ref plusObj, ref plusNum);

				// With repOnly set, only a bare number or a bare repeater name is accepted, so any
				// operator, right operand or positive offset is error 510.
				if (repOnly && ((c != ' ' || plusObj != "") || plusNum > 0))
				{
					rdOk = false;
					ReadWrite.DispSemError(510, objName + strAct(action));
					return;
				}
				// A right operand without an operator (511) or an operator without a right operand
				// (512) is malformed.
				if (c == ' ' && plusObj != "")
				{
					rdOk = false;
					ReadWrite.DispSemError(511, objName + strAct(action));
					return;
				}
				if (c != ' ' && plusObj == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(512, objName + strAct(action));
					return;
				}
				if (plusObj != "")
				{
					// Two repeater names combined, as in i+j, are rejected with 513; at least one
					// side must be a number.
					if (!Model_S.isNumber(repName) && !Model_S.isNumber(plusObj))
					{
						rdOk = false;
						ReadWrite.DispSemError(513, objName + strAct(action));
						return;
					}
				}
				if (plusObj == "")
				{ // działa dla liczby i indeksu powtorzeniowego
					// Without an operator, the whole string is either a number or a repeater name.
					// The first repeater with that name supplies the range; if none matches, the
					// result is error 514.
					if (Model_S.isNumber(ind))
					{
						indMin = int.Parse(ind);
						indMax = indMin;
						return;
					}
					bool repFound = false;
					foreach (Model_S.Repeater rep in action.repeaters)
						if (rep.name == ind)
						{
							repFound = true;
							indMin = rep.from;
							indMax = rep.to;
							return;
						}
					if (!repFound)
					{
						rdOk = false;
						ReadWrite.DispSemError(514, objName + strAct(action));
						return;
					}
				}
				// With two numbers, '+' adds them and any other operator subtracts. A difference
				// below 1 is error 515: 2-3 gives -1 and fails, while 5-2 gives 3..3.
				if (Model_S.isNumber(repName) && Model_S.isNumber(plusObj))
				{
					if (c == '+')
					{
						indMin = repInd + plusNum;
						indMax = indMin;
						return;
					}
					else
					{
						if (repInd - plusNum < 1)
						{
							rdOk = false;
							ReadWrite.DispSemError(515, objName + strAct(action));
							return;
						}
						indMin = repInd - plusNum;
						indMax = indMin;
						return;
					}
				}
				// With a repeater on the left and a number on the right, both ends of the repeater
				// range move by plusNum. For example, i over 2..4 written as i-1 gives 1..3, and
				// i-2 reaches 0 and is error 520.
				if (Model_S.isNumber(plusObj))
				{
					bool repOk = false;
					foreach (Model_S.Repeater rep in action.repeaters)
						if (rep.name == repName)
						{
							repOk = true;
							int indRepMin = rep.from;
							int indRepMax = rep.to;
							if (c == '+')
							{
								indRepMin += plusNum;
								indRepMax += plusNum;
							}
							else
							{
								indRepMin -= plusNum;
								indRepMax -= plusNum;
							}

							if (indRepMin < 1 || indRepMax < 1)
							{
								rdOk = false;
								ReadWrite.DispSemError(520, objName + strAct(action));
								return;
							}
							// Ordering the two ends keeps indMin at or below indMax whichever way
							// the arithmetic left them.
							if (indRepMin < indRepMax)
							{
								indMin = indRepMin;
								indMax = indRepMax;
							}
							else
							{
								indMin = indRepMax;
								indMax = indRepMin;
							}
							return;
						}
					if (!repOk)
					{
						rdOk = false;
						ReadWrite.DispSemError(514, objName + strAct(action));
						return;
					}
				}
				else
				{
					// With a number on the left and a repeater on the right, '+' adds the number
					// to both ends, and any other operator subtracts each end from the number,
					// which reverses the range. For example, 5-j with j over 1..3 gives 4 and 2,
					// which are swapped below into 2..4; 3-j over 1..3 reaches 0 and is error 520.
					bool repOk = false;
					foreach (Model_S.Repeater rep in action.repeaters)
						if (rep.name == plusObj)
						{
							repOk = true;
							int indRepMin = rep.from;
							int indRepMax = rep.to;
							if (c == '+')
							{
								indRepMin += repInd;
								indRepMax += repInd;
							}
							else
							{
								indRepMin = repInd - indRepMin;
								indRepMax = repInd - indRepMax;
							}

							if (indRepMin < 1 || indRepMax < 1)
							{
								rdOk = false;
								ReadWrite.DispSemError(520, objName + strAct(action));
								return;
							}
							if (indRepMin < indRepMax)
							{
								indMin = indRepMin;
								indMax = indRepMax;
							}
							else
							{
								indMin = indRepMax;
								indMax = indRepMin;
							}
							return;
						}
					// A right operand that names no repeater of the action is error 514, as in the
					// bare-name case.
					if (!repOk)
					{
						rdOk = false;
						ReadWrite.DispSemError(514, objName + strAct(action));
						return;
					}
				}
			}
		}
		/// <summary>
		/// Checks each action declared on a server type against the model and stops at the first
		/// error. The server of the action must be this type itself, written without an index.
		/// Every service and state the action names must exist on the right type, with an index
		/// that fits its declared count.
		/// </summary>
		private static void CheckServActionsCorrectness(Model_S model_S, Model_S.ServerType servType)
		{
			foreach (Model_S.Action action in servType.actions)
			{
				// The server part must name this type (469) and carry no index (470).
				if (action.serverTypeOrParam != servType.name)
				{
					rdOk = false;
					ReadWrite.DispSemError(469, servType.name + strAct(action));
					return;
				}
				if (action.serverParamInd != "")
				{
					rdOk = false;
					ReadWrite.DispSemError(470, servType.name + strAct(action));
					return;
				}
				//   sprawdzenie poprawności powtórzeń 

				bool repOk;
				bool repOk1;
				// Up to three repeaters are examined. A named third repeater needs named first and
				// second ones (471) and a name different from both (472). A named second repeater
				// needs a named first one (474) with a different name (475).
				if (action.repeaters.Count > 2 && action.repeaters[2].name != "")
				{
					if (action.repeaters[1].name == "" || action.repeaters[0].name == "")
					{
						rdOk = false;
						ReadWrite.DispSemError(471, servType.name + strAct(action));
						return;
					}
					if (action.repeaters[1].name == action.repeaters[2].name ||
						action.repeaters[0].name == action.repeaters[2].name)
					{
						rdOk = false;
						ReadWrite.DispSemError(472, servType.name + strAct(action));
						return;
					}
					// A repeater whose to is below its from ends the whole check here without
					// touching rdOk, so the rest of this action and all later actions of the type
					// are not examined.
					if (action.repeaters[2].to < action.repeaters[2].from)
						return;
				}

				if (action.repeaters.Count > 1 && action.repeaters[1].name != "")
				{
					if (action.repeaters[0].name == "")
					{
						rdOk = false;
						ReadWrite.DispSemError(474, servType.name + strAct(action));
						return;
					}
					if (action.repeaters[0].name == action.repeaters[1].name)
					{
						rdOk = false;
						ReadWrite.DispSemError(475, servType.name + strAct(action));
						return;
					}
					if (action.repeaters[1].to < action.repeaters[1].from)
						return;
				}

				if (action.repeaters.Count > 0 && action.repeaters[0].name != "")
				{
					if (action.repeaters[0].to < action.repeaters[0].from)
						return;
				}
				int serInd1 = 0, serInd2 = 0;
				// With no continuation server, a continuation service or its index is error 478.
				// The else binds to the inner if, so error 479 for a bare continuation-server
				// index is reached only when neither continuation-service field is set.
				if (action.continServ == "")
					if (action.continService != "" || action.continServiceInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(478, servType.name + strAct(action));
						return;
					}
					else
						if (action.continServInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(479, servType.name + strAct(action));
						return;
					}
				// Each index below follows one pattern: a number must be non-zero and gives n..n,
				// anything else becomes a range through GetMinMaxFromInd, and an empty index keeps
				// 0..0. The continuation-server and agent indexes pass repOnly, so they may only
				// be a number or a repeater name.
				if (action.continServInd != "")
					if (Model_S.isNumber(action.continServInd))
					{
						if (int.Parse(action.continServInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(480, servType.name + strAct(action));
							return;
						}
						serInd1 = serInd2 = int.Parse(action.continServInd);
					}
					else
					{
						GetMinMaxFromInd(action, true, action.continServInd, ref serInd1, ref serInd2, servType.name);
						if (!rdOk)
							return;
					}

				int serviceInd1 = 0, serviceInd2 = 0;
				// Together with the check above, this makes continServ and continService both set
				// or both empty. A continuation server or its index without a service is error
				// 481, and a service index without a service is error 482.
				if (action.continService == "")
					if (action.continServ != "" || action.continServInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(481, servType.name + strAct(action));
						return;
					}
					else
						if (action.continServiceInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(482, servType.name + strAct(action));
						return;
					}
				if (action.continServiceInd != "")
					if (Model_S.isNumber(action.continServiceInd))
					{
						if (int.Parse(action.continServiceInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(483, servType.name + strAct(action));
							return;
						}
						serviceInd1 = serviceInd2 = int.Parse(action.continServiceInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.continServiceInd, ref serviceInd1, ref serviceInd2, servType.name);
						if (!rdOk)
							return;
					}
				int agTypeParInd1 = 0, agTypeParInd2 = 0;
				// The agent, server service, server state and continuation state are all required,
				// giving errors 484, 486, 488 and 490 when empty.
				if (action.agentTypeOrParam == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(484, servType.name + strAct(action));
					return;
				}
				else if (action.agentParamInd != "")
					if (Model_S.isNumber(action.agentParamInd))
					{
						if (int.Parse(action.agentParamInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(485, servType.name + strAct(action));
							return;
						}
						agTypeParInd1 = agTypeParInd2 = int.Parse(action.agentParamInd);
					}
					else
					{
						GetMinMaxFromInd(action, true, action.agentParamInd, ref agTypeParInd1, ref agTypeParInd2, servType.name);
						if (!rdOk)
							return;
					}

				int serverServInd1 = 0, serverServInd2 = 0;
				if (action.serverService == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(486, servType.name + strAct(action));
					return;
				}
				if (action.serverServiceInd != "")
					if (Model_S.isNumber(action.serverServiceInd))
					{
						if (int.Parse(action.serverServiceInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(487, servType.name + strAct(action));
							return;
						}
						serverServInd1 = serverServInd2 = int.Parse(action.serverServiceInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.serverServiceInd, ref serverServInd1, ref serverServInd2, servType.name);
						if (!rdOk)
							return;
					}

				int servStateInd1 = 0, servStateInd2 = 0;
				if (action.serverState == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(488, servType.name + strAct(action));
					return;
				}
				if (action.serverStateInd != "")
					if (Model_S.isNumber(action.serverStateInd))
					{
						if (int.Parse(action.serverStateInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(489, servType.name + strAct(action));
							return;
						}
						servStateInd1 = servStateInd2 = int.Parse(action.serverStateInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.serverStateInd, ref servStateInd1, ref servStateInd2, servType.name);
						if (!rdOk)
							return;
					}

				int continStateInd1 = 0, continStateInd2 = 0;
				if (action.continState == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(490, servType.name + strAct(action));
					return;
				}
				if (action.continStateInd != "")
					if (Model_S.isNumber(action.continStateInd))
					{
						if (int.Parse(action.continStateInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(491, servType.name + strAct(action));
							return;
						}
						continStateInd1 = continStateInd2 = int.Parse(action.continStateInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.continStateInd, ref continStateInd1, ref continStateInd2, servType.name);
						if (!rdOk)
							return;
					}

				// The server service must be one of this type's services (494). Only the upper end
				// is compared with the service count, and 0 there means no index. An indexed
				// service (count above 0) needs an index (492), while an index on a service with
				// count 0, or a range past the count, is error 493. For example, count 3 with
				// range 2..4 fails.
				repOk = false;
				foreach (Model_S.Service service in servType.services)
				{
					if (service.name == action.serverService)
					{
						repOk = true;
						if (serverServInd2 == 0 && service.count > 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(492, servType.name + strAct(action));
							return;
						}
						if (serverServInd2 > service.count)
						{
							rdOk = false;
							ReadWrite.DispSemError(493, servType.name + strAct(action));
							return;
						}
					}
				}
				if (!repOk)
				{
					rdOk = false;
					ReadWrite.DispSemError(494, servType.name + strAct(action));
					return;
				}

				repOk = false;
				repOk1 = false;
				// One pass over the states checks both serverState (repOk, errors 501/502/503) and
				// continState (repOk1, errors 504/505/506) with the same count rule as services,
				// and both may name the same state.
				foreach (Model_S.State state in servType.states)
				{
					if (state.name == action.serverState)
					{
						repOk = true;
						if (servStateInd2 == 0 && state.count > 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(501, servType.name + strAct(action));
							return;
						}
						if (servStateInd2 > state.count)
						{
							rdOk = false;
							ReadWrite.DispSemError(502, servType.name + strAct(action));
							return;
						}
					}
					if (state.name == action.continState)
					{
						repOk1 = true;
						if (continStateInd2 == 0 && state.count > 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(504, servType.name + strAct(action));
							return;
						}
						if (continStateInd2 > state.count)
						{
							rdOk = false;
							ReadWrite.DispSemError(505, servType.name + strAct(action));
							return;
						}
					}
				}
				if (!repOk)
				{
					rdOk = false;
					ReadWrite.DispSemError(503, servType.name + strAct(action));
					return;
				}
				if (!repOk1)
				{
					rdOk = false;
					ReadWrite.DispSemError(506, servType.name + strAct(action));
					return;
				}

				// When the continuation server is this type itself, it must carry no index (495),
				// and its service is looked up among this type's own services (498, with index
				// errors 496/497).
				if (action.continServ == action.serverTypeOrParam)
				{
					if (action.continServInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(495, servType.name + strAct(action));
						return;
					}
					repOk = action.continService == "";
					foreach (Model_S.Service service in servType.services)
						if (service.name == action.continService)
						{
							repOk = true;
							if (serviceInd2 == 0 && service.count > 0)
							{
								rdOk = false;
								ReadWrite.DispSemError(496, servType.name + strAct(action));
								return;
							}
							if (serviceInd2 > service.count)
							{
								rdOk = false;
								ReadWrite.DispSemError(497, servType.name + strAct(action));
								return;
							}
						}
					if (!repOk)
					{
						rdOk = false;
						ReadWrite.DispSemError(498, servType.name + strAct(action));
						return;
					}
				}
				else
					if (action.continServ != "")
				{
					repOk = false;
					foreach (Model_S.UsedServer uses in servType.usesServers)
						if (uses.formalActualParam == action.continServ)
						{
							repOk = true;
							// If no server type carries the used name, the usesServers match still
							// counts and nothing further is checked.
							foreach (Model_S.ServerType servType1 in model_S.serverTypes)
							{
								if (servType1.name == uses.serverType)
								{
									repOk = true;
									if (serInd2 == 0 && uses.count > 0)
									{
										rdOk = false;
										ReadWrite.DispSemError(500, servType.name + strAct(action));
										return;
									}
									if (serInd2 > uses.count)
									{
										rdOk = false;
										ReadWrite.DispSemError(496, servType.name + strAct(action));
										return;
									}
									repOk1 = action.continService == "";
									foreach (Model_S.Service service in servType1.services)
										if (service.name == action.continService)
										{
											repOk1 = true;
											if (serviceInd2 == 0 && service.count > 0)
											{
												rdOk = false;
												ReadWrite.DispSemError(499, servType.name + strAct(action));
												return;
											}
											if (serviceInd2 > service.count)
											{
												rdOk = false;
												ReadWrite.DispSemError(497, servType.name + strAct(action));
												return;
											}
										}
									if (!repOk1)
									{
										rdOk = false;
										ReadWrite.DispSemError(498, servType.name + strAct(action));
										return;
									}
								}
							}
						}
					if (!repOk)
					{
						rdOk = false;
						ReadWrite.DispSemError(523, servType.name + strAct(action));
						return;
					}
				}

				// The agent index is checked only when the agent matches a usesAgents entry whose
				// agentType names a known agent type. Then the upper end must be non-zero when
				// uses.count is above 0 (507) and must not exceed it (508). An agent with no such
				// entry passes without error.
				foreach (Model_S.UsedAgent uses in servType.usesAgents)
					if (uses.formalActualParam == action.agentTypeOrParam)
						foreach (Model_S.AgentType agType1 in model_S.agentTypes)
							if (agType1.name == uses.agentType)
							{
								if (agTypeParInd2 == 0 && uses.count > 0)
								{
									rdOk = false;
									ReadWrite.DispSemError(507, servType.name + strAct(action));
									return;
								}
								if (agTypeParInd2 > uses.count)
								{
									rdOk = false;
									ReadWrite.DispSemError(508, servType.name + strAct(action));
									return;
								}
							}
			}
		}

		/// <summary>
		/// Checks each action declared on an agent type and stops at the first error. The agent
		/// part must be this type without an index. The server, its services and states, and any
		/// continuation service are resolved through the agent's usesServers entries and the
		/// model's server types.
		/// </summary>
		private static void CheckAgActionsCorrectness(Model_S model_S, Model_S.AgentType agType)
		{
			foreach (Model_S.Action action in agType.actions)
			{
				// The agent part must name this type (521) and carry no index (516).
				if (action.agentTypeOrParam != agType.name)
				{
					rdOk = false;
					ReadWrite.DispSemError(521, agType.name + strAct(action));
					return;
				}
				if (action.agentParamInd != "")
				{
					rdOk = false;
					ReadWrite.DispSemError(516, agType.name + strAct(action));
					return;
				}
				//   sprawdzenie poprawności powtórzeń 

				bool repOk;
				bool repOk1;
				bool repOk2;
				bool repOk3;
				// The repeater rules, and the early return on an empty repeater range, are the
				// same as for server actions.
				if (action.repeaters.Count > 2 && action.repeaters[2].name != "")
				{
					if (action.repeaters[1].name == "" || action.repeaters[0].name == "")
					{
						rdOk = false;
						ReadWrite.DispSemError(471, agType.name + strAct(action));
						return;
					}
					if (action.repeaters[1].name == action.repeaters[2].name ||
						action.repeaters[0].name == action.repeaters[2].name)
					{
						rdOk = false;
						ReadWrite.DispSemError(472, agType.name + strAct(action));
						return;
					}
					if (action.repeaters[2].to < action.repeaters[2].from)
						return;
				}

				if (action.repeaters.Count > 1 && action.repeaters[1].name != "")
				{
					if (action.repeaters[0].name == "")
					{
						rdOk = false;
						ReadWrite.DispSemError(474, agType.name + strAct(action));
						return;
					}
					if (action.repeaters[0].name == action.repeaters[1].name)
					{
						rdOk = false;
						ReadWrite.DispSemError(475, agType.name + strAct(action));
						return;
					}
					if (action.repeaters[1].to < action.repeaters[1].from)
						return;
				}

				if (action.repeaters.Count > 0 && action.repeaters[0].name != "")
				{
					if (action.repeaters[0].to < action.repeaters[0].from)
						return;
				}
				int serInd1 = 0, serInd2 = 0;
				if (action.continServ == "")
					if (action.continService != "" || action.continServiceInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(478, agType.name + strAct(action));
						return;
					}
					else
						if (action.continServInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(479, agType.name + strAct(action));
						return;
					}
				if (action.continServInd != "")
					if (Model_S.isNumber(action.continServInd))
					{
						if (int.Parse(action.continServInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(480, agType.name + strAct(action));
							return;
						}
						serInd1 = int.Parse(action.continServInd);
					}
					else
					{
						GetMinMaxFromInd(action, true, action.continServInd, ref serInd1, ref serInd2, agType.name);
						if (!rdOk)
							return;
					}

				int serviceInd1 = 0, serviceInd2 = 0;
				if (action.continService == "")
					if (action.continServ != "" || action.continServInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(481, agType.name + strAct(action));
						return;
					}
					else
						if (action.continServiceInd != "")
					{
						rdOk = false;
						ReadWrite.DispSemError(482, agType.name + strAct(action));
						return;
					}
				if (action.continServiceInd != "")
					if (Model_S.isNumber(action.continServiceInd))
					{
						if (int.Parse(action.continServiceInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(483, agType.name + strAct(action));
							return;
						}
						serviceInd1 = int.Parse(action.continServiceInd);
						serviceInd2 = int.Parse(action.continServiceInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.continServiceInd, ref serviceInd1, ref serviceInd2, agType.name);
						if (!rdOk)
							return;
					}
				int serverTypeOrParInd1 = 0, serverTypeOrParInd2 = 0;
				// The server is required (517). A numeric index must be non-zero (509); any other
				// index may only be a repeater name.
				if (action.serverTypeOrParam == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(517, agType.name + strAct(action));
					return;
				}
				else if (action.serverParamInd != "")
					if (Model_S.isNumber(action.serverParamInd))
					{
						if (int.Parse(action.serverParamInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(509, agType.name + strAct(action));
							return;
						}
						serverTypeOrParInd1 = int.Parse(action.serverParamInd);
						serverTypeOrParInd2 = int.Parse(action.serverParamInd);
					}
					else
					{
						GetMinMaxFromInd(action, true, action.serverParamInd, ref serverTypeOrParInd1, ref serverTypeOrParInd2, agType.name);
						if (!rdOk)
							return;
					}

				int serverServInd1 = 0, serverServInd2 = 0;
				if (action.serverService == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(486, agType.name + strAct(action));
					return;
				}
				if (action.serverServiceInd != "")
					if (Model_S.isNumber(action.serverServiceInd))
					{
						if (int.Parse(action.serverServiceInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(487, agType.name + strAct(action));
							return;
						}
						serverServInd1 = int.Parse(action.serverServiceInd);
						serverServInd2 = int.Parse(action.serverServiceInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.serverServiceInd, ref serverServInd1, ref serverServInd2, agType.name);
						if (!rdOk)
							return;
					}

				int servStateInd1 = 0, servStateInd2 = 0;
				if (action.serverState == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(488, agType.name + strAct(action));
					return;
				}
				if (action.serverStateInd != "")
					if (Model_S.isNumber(action.serverStateInd))
					{
						if (int.Parse(action.serverStateInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(489, agType.name + strAct(action));
							return;
						}
						servStateInd1 = int.Parse(action.serverStateInd);
						servStateInd2 = int.Parse(action.serverStateInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.serverStateInd, ref servStateInd1, ref servStateInd2, agType.name);
						if (!rdOk)
							return;
					}

				int continStateInd1 = 0, continStateInd2 = 0;
				if (action.continState == "")
				{
					rdOk = false;
					ReadWrite.DispSemError(490, agType.name + strAct(action));
					return;
				}
				if (action.continStateInd != "")
					if (Model_S.isNumber(action.continStateInd))
					{
						if (int.Parse(action.continStateInd) == 0)
						{
							rdOk = false;
							ReadWrite.DispSemError(491, agType.name + strAct(action));
							return;
						}
						continStateInd1 = int.Parse(action.continStateInd);
						continStateInd2 = int.Parse(action.continStateInd);
					}
					else
					{
						GetMinMaxFromInd(action, false, action.continStateInd, ref continStateInd1, ref continStateInd2, agType.name);
						if (!rdOk)
							return;
					}

				// The four flags record that serverService, serverState, continState and
				// continService were found. repOk3 starts true when there is no continuation
				// service, so that case needs no match.
				repOk = false;
				repOk1 = false;
				repOk2 = false;
				repOk3 = action.continService == "";
				foreach (Model_S.UsedServer uses in agType.usesServers)
				{
					// For the usesServers entry naming the action's server, the index range must
					// fit uses.count (518 when missing, 519 when above). The server type that
					// entry names supplies the services and states, which are checked with the
					// same count rule as for server actions.
					if (uses.formalActualParam == action.serverTypeOrParam)
					{
						foreach (Model_S.ServerType servType in model_S.serverTypes)
							if (servType.name == uses.serverType)
							{
								if (serverTypeOrParInd2 == 0 && uses.count > 0)
								{
									rdOk = false;
									ReadWrite.DispSemError(518, agType.name + strAct(action));
									return;
								}
								if (serverTypeOrParInd2 > uses.count)
								{
									rdOk = false;
									ReadWrite.DispSemError(519, agType.name + strAct(action));
									return;
								}
								foreach (Model_S.Service service in servType.services)
								{
									if (service.name == action.serverService)
									{
										repOk = true;
										if (serverServInd2 == 0 && service.count > 0)
										{
											rdOk = false;
											ReadWrite.DispSemError(492, agType.name + strAct(action));
											return;
										}
										if (serverServInd2 > service.count)
										{
											rdOk = false;
											ReadWrite.DispSemError(493, agType.name + strAct(action));
											return;
										}
									}
									// When the continuation goes to the same server, continService
									// is looked up in the same service list during the same pass.
									if (action.continServ == action.serverTypeOrParam &&
										service.name == action.continService)
									{
										repOk3 = true;
										if (serviceInd2 == 0 && service.count > 0)
										{
											rdOk = false;
											ReadWrite.DispSemError(496, agType.name + strAct(action));
											return;
										}
										if (serviceInd2 > service.count)
										{
											rdOk = false;
											ReadWrite.DispSemError(497, agType.name + strAct(action));
											return;
										}
									}
								}
								// States belong to the server, so both serverState and continState
								// are looked up in the server type's states.
								foreach (Model_S.State state in servType.states)
								{
										if (state.name == action.serverState)
									{
										repOk1 = true;
										if (servStateInd2 == 0 && state.count > 0)
										{
											rdOk = false;
											ReadWrite.DispSemError(501, agType.name + strAct(action));
											return;
										}
										if (servStateInd2 > state.count)
										{
											rdOk = false;
											ReadWrite.DispSemError(502, agType.name + strAct(action));
											return;
										}
									}
									if (state.name == action.continState)
									{
										repOk2 = true;
										if (continStateInd2 == 0 && state.count > 0)
										{
											rdOk = false;
											ReadWrite.DispSemError(504, agType.name + strAct(action));
											return;
										}
										if (continStateInd2 > state.count)
										{
											rdOk = false;
											ReadWrite.DispSemError(505, agType.name + strAct(action));
											return;
										}
									}
								}
							}
					}
					// A continuation to a different server is resolved through its own usesServers
					// entry, and only continService and its index are checked there (496/497).
					if (uses.formalActualParam == action.continServ &&
						uses.formalActualParam != action.serverTypeOrParam)
					{
						foreach (Model_S.ServerType servType in model_S.serverTypes)
							if (servType.name == uses.serverType)
							{
								foreach (Model_S.Service service in servType.services)
								if (service.name == action.continService)
									{
										repOk3 = true;
										if (serviceInd2 == 0 && service.count > 0)
										{
											rdOk = false;
											ReadWrite.DispSemError(496, agType.name + strAct(action));
											return;
										}
										if (serviceInd2 > service.count)
										{
											rdOk = false;
											ReadWrite.DispSemError(497, agType.name + strAct(action));
											return;
										}
									}
							}
					}

				}
				// Missing items are reported in a fixed order after the scan: service 494, server
				// state 503, continuation state 506, continuation service 498. A server matching
				// no usesServers entry leaves repOk false and so ends at 494.
				if (!repOk)
				{
					rdOk = false;
					ReadWrite.DispSemError(494, agType.name + strAct(action));
					return;
				}
				if (!repOk1)
				{
					rdOk = false;
					ReadWrite.DispSemError(503, agType.name + strAct(action));
					return;
				}
				if (!repOk2)
				{
					rdOk = false;
					ReadWrite.DispSemError(506, agType.name + strAct(action));
					return;
				}
				if (!repOk3)
				{
					rdOk = false;
					ReadWrite.DispSemError(498, agType.name + strAct(action));
					return;
				}
			}
		}
	}
}
