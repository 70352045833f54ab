/*
 * Reads a text model file into a Model_S, in either a server view or an agent view, and then
 * checks that the model makes sense. Parsing goes through a shared static scanner: getSymbol
 * advances `symbol`, and the section readers consume keyword-introduced blocks in a fixed order.
 * Any reader or check that finds an error calls DispError or DispSemError and clears the shared
 * `rdOk` flag. Every later step is guarded by `rdOk`, so reading stops at the first error.
 * openTXT_Server and reloadTXT_Server build a fresh server-view model, and CheckModelCorrectness
 * runs only after a clean parse.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace DedAn
{
  static partial class ReadWrite
  {
    #region CheckModelCorrectness
    /// <summary>
    /// Checks run in a fixed order: the four top-level lists, then server variables, then agent
    /// variables, then the type checks for the chosen view. Each failure sets rdOk false, reports
    /// one code and returns at once, so at most one semantic error is reported per load.
    /// `agentView` selects the view-specific work. In server view, instances' used-server and
    /// used-agent counts are compared with their type, and server types are checked. In agent view,
    /// agent instances' used-server counts are compared with their type, and agent types are
    /// checked.
    /// </summary>
    static void CheckModelCorrectness(Model_S model_S, bool agentView)
	  { // Check model correctness: same server types in servers and agents
        // Because of the else-if chain, only the first empty list is reported, and the semantic
        // checks below run only when all four lists are non-empty.
        if (model_S.serverTypes.Count == 0)
        {
            rdOk = false;  DispError(315);  // There is no defined server type
        }
        else if (model_S.serverVars.Count == 0)
        {
            rdOk = false;  DispError(316);  // There is no defined server variable
        }
        else if (model_S.agentTypes.Count == 0)
        {
            rdOk = false;  DispError(317);  // There is no defined agent type
        }
        else if (model_S.agentVars.Count == 0)
        {
            rdOk = false;  DispError(318);  // There is no defined agent variable
        }
        else
        { bool hasType, hasState;
		  // Server variables
          foreach (Model_S.ServerVar servVar in model_S.serverVars)
          { if (servVar.serverType == "")
            { rdOk = false; DispSemError(400,servVar.name);// Type name of server in variable
              return;
            }
            // Reference inequality skips the variable itself, so any second variable with the same
            // name fails. The error is reported under whichever duplicate comes first in list
            // order.
            foreach (Model_S.ServerVar servVar1 in model_S.serverVars)  // Unique identifiers
                 if (servVar1 != servVar && servVar1.name == servVar.name)
                 { rdOk = false;  DispSemError(401, servVar.name);
                   return;
                 }
            // A server variable name must also differ from every agent type name and every agent
            // variable name. Both lists are scanned in full for each server variable.
            foreach (Model_S.AgentType agType in model_S.agentTypes)     // Unique identifiers
                 if (agType.name == servVar.name)
                 { rdOk = false;  DispSemError(402, servVar.name);
                   return;
                 }
            foreach (Model_S.AgentVar agVar in model_S.agentVars)        // Unique identifiers
                 if (agVar.name == servVar.name)
                 { rdOk = false;  DispSemError(403, servVar.name);
                   return;
                 }
			// A count of 0 marks a single (non-array) variable, which may hold only one instance.
			// For example, count 0 with two instances gives 522.
			if (servVar.count == 0 && servVar.servInstances.Count > 1)     // Semantic error
			{ rdOk = false;  DispSemError(522, servVar.name);
			  return;
			}
            foreach (Model_S.ServerInstance servInst in servVar.servInstances)
            { int nrUsedServers = 0, nrUsedAgents = 0;
			  // In agent view both counts stay 0, which is harmless because they are only compared
			  // inside the server-view branch further down.
			  if (!agentView)
			  { nrUsedServers = servInst.usedServers.Count;
                nrUsedAgents = servInst.usedAgents.Count;
			  }
              // Index rule: instances of a single variable must carry index 0, and instances of an
              // array variable must carry a non-zero index. An index above the variable's count is
              // not tested here.
              if (servVar.count == 0 && servInst.servInd > 0)    // Index error
	            { rdOk = false;  DispSemError(404,servVar.name);
	              return;
	            }
              if (servVar.count > 0 && servInst.servInd == 0)    // Index error
	            { rdOk = false;  DispSemError(405, servVar.name + "[" + servInst.servInd.ToString() + "]");
	              return;
	            }
			  if (servInst.iniState == "")						 // Missing initial state name
			    { if (servInst.servInd == 0)
				  { rdOk = false;  DispSemError(414, servVar.name);
                  }
				  else
				  { rdOk = false;  DispSemError(414, servVar.name + "[" + servInst.servInd.ToString() + "]");
                  }
                  return;
				}
			  // A copy of the initial-state text is passed to ExtractNameInd. Afterwards `state`
			  // is matched against state names and `iniStateInd` against the matching state's
			  // count.
			  string state = servInst.iniState;
			  int iniStateInd = 0;
			  Model_S.ExtractNameInd(ref state, ref iniStateInd);
			  hasType = false;  hasState = false;
              // The parameter counts are reset for each instance and summed only from the type
              // whose name matches. A used entry with count 0 counts as one parameter, otherwise
              // it counts `count`. Example: usesServers with counts 0 and 3 gives uses = 4, so the
              // instance must list exactly 4 used servers, else 466.
              int uses, uses1;   uses = 0; uses1 = 0;
              foreach (Model_S.ServerType servType in model_S.serverTypes)  // Type of server  
              { if (servType.name == servVar.serverType)
			    { hasType = true;
				  foreach (Model_S.State stat in servType.states)  // State of server
				    if (stat.name == state)
					{ hasState = true;
					  // Only an index above the state's count fails; an equal index passes. For a
					  // state with count 3, index 3 is accepted and index 4 gives 415.
					  if (iniStateInd > stat.count)
					  { if (servInst.servInd == 0)  // Index over count
					    { rdOk = false;  DispSemError(415, servVar.name + " state: " + stat.name); 
					    }
					    else
					    { rdOk = false;  DispSemError(415,  servVar.name + "[" + servInst.servInd.ToString() + "]" + " state: " + stat.name); 
					    }
						return;
					  }
					}
				  if (!agentView)
				  { foreach (Model_S.UsedServer servUsed in servType.usesServers)
					  if (servUsed.count == 0) uses++; else uses += servUsed.count;
                    foreach (Model_S.UsedAgent agUsed in servType.usesAgents)
					  if (agUsed.count == 0) uses1++; else uses1 += agUsed.count;
                    // This comparison happens inside the type loop, right after summing, so a
                    // mismatch is caught before the type and state presence checks below.
                    if (uses != nrUsedServers)					// # of uses
					  { if (servInst.servInd == 0)
					    { rdOk = false;  DispSemError(466, servVar.name); 
					    }
					    else
					    { rdOk = false;  DispSemError(466, servVar.name + "[" + servInst.servInd.ToString() + "]"); 
					    }
					    return;
					  }
					  if (uses1 != nrUsedAgents)		// # of used agents
					  { if (servInst.servInd == 0)
					    { rdOk = false;  DispSemError(467, servVar.name); 
					    }
					    else
					    { rdOk = false;  DispSemError(467, servVar.name + "[" + servInst.servInd.ToString() + "]"); 
					    }
					    return;
					  }
					}
				}
			  }
			  // `hasType` stays false when no server type carries the variable's type name, and
			  // `hasState` stays false when the matched type has no state of that name. The type
			  // check runs first, so 417 is reported before 416.
			  if (!hasType)
			    { if (servInst.servInd == 0)			 // Server type not defined
				  { rdOk = false;  DispSemError(417, servVar.name); 
                  }
				  else
				  { rdOk = false;  DispSemError(417, servVar.name + "[" + servInst.servInd.ToString() + "]"); 
                  }
                  return;
				}
			  if (!hasState)
			    { if (servInst.servInd == 0)
				  { rdOk = false;  DispSemError(416, servVar.name);  
                  }
				  else
				  { rdOk = false;  DispSemError(416, servVar.name + "[" + servInst.servInd.ToString() + "]"); 
                  }
                  return;
				}
              // CheckServerUsedObjects reports only through rdOk, so the flag must be tested right
              // after the call to stop the loop.
              if (!agentView)
              { CheckServerUsedObjects(model_S,servVar, servInst);
                if (!rdOk) return;
              }
			}
          }
          // Agent variables
          foreach (Model_S.AgentVar agVar in model_S.agentVars)
          { if (agVar.agentType == "")
            { rdOk = false; DispSemError(420, agVar.name);// Type name of agent in variable
              return;
            }
            foreach (Model_S.AgentVar agVar1 in model_S.agentVars)  // Unique identifiers
                 if (agVar1 != agVar && agVar1.name == agVar.name)
                 { rdOk = false;  DispSemError(421, agVar.name);
                   return; 
                 }
			// The same single-variable rule as for servers, with its own error code.
			if (agVar.count == 0 && agVar.agInstances.Count > 1)     // Semantic error
			{ rdOk = false;  DispSemError(439, agVar.name);
			  return;
			}
			hasType = false;
			int agUses = 0;
			// `agUses` is summed once per agent variable from its type's usesServers (count 0
			// counts as one), and only in agent view. In server view it stays 0 and is never
			// compared.
			foreach (Model_S.AgentType agType in model_S.agentTypes)      // Type of agent
                 if (agType.name == agVar.agentType)
                 { hasType = true;
				   if (agentView)
				   { foreach (Model_S.UsedServer servUsed in agType.usesServers)
					   if (servUsed.count == 0) agUses++; else agUses += servUsed.count;
				   }
                 }
            if (!hasType)			 // Type not defined
			  { rdOk = false;  DispSemError(437, agVar.name);  
                return;
			  }
            foreach (Model_S.AgentInstance agInst in agVar.agInstances)
            { int agUsed = 0;
			  if (agentView)
              { agUsed = agInst.usedServers.Count;
				// Example: a type using two servers with counts 2 and 0 gives agUses = 3, so every
				// instance must list exactly 3 used servers, else 468. This count check comes
				// before the index checks below.
				if (agUses != agUsed)
				{ if (agInst.agInd == 0)
				  { rdOk = false;  DispSemError(468, agVar.name); 
			      }
				  else
				  { rdOk = false;  DispSemError(468, agVar.name + "[" + agInst.agInd.ToString() + "]"); 
				  }
                  return;
                }
              }
              // The index rule is the same as for server instances: single variables use index 0
              // and array variables a non-zero index.
              if (agVar.count == 0 && agInst.agInd > 0)    // Index error
	            { rdOk = false;  DispSemError(424,agVar.name);
	              return;
	            }
              if (agVar.count > 0 && agInst.agInd == 0)    // Index error
	            { rdOk = false;  DispSemError(425, agVar.name + "[" + agInst.agInd.ToString() + "]");
	              return;
	            }
			  if (agInst.iniServer == "")			 // Missing initial server name
			    { if (agInst.agInd == 0)
				  { rdOk = false;  DispSemError(434, agVar.name); 
                  }
				  else
				  { rdOk = false;  DispSemError(434, agVar.name + "[" + agInst.agInd.ToString() + "]"); 
                  }
                  return;
				}
			  // Both the initial server and the initial service text are split by ExtractNameInd.
			  // The resulting names and indices are used for the lookups below and are passed on
			  // to CheckAgentUsedObjects.
			  string iniServ = agInst.iniServer;
			  int iniServInd = 0;
			  Model_S.ExtractNameInd(ref iniServ, ref iniServInd);
              string iniServ1 = agInst.iniService;
              int iniServInd1 = 0;
              Model_S.ExtractNameInd(ref iniServ1, ref iniServInd1);
                hasType = false;  hasState = false;
              // The scan covers every server variable. Any server variable sharing the agent
              // variable's name fails with 436, whatever its position in the list and whether or
              // not the initial server was already found.
              foreach (Model_S.ServerVar servVar in model_S.serverVars)// Type of initial server
			  {	if (servVar.name == agVar.name)			// Initial server of agent server
				  { if (agInst.agInd == 0)
				    { rdOk = false;  DispSemError(436, agVar.name);  
                    }
				    else
				    { rdOk = false;  DispSemError(436, agVar.name + "[" + agInst.agInd.ToString() + "]"); 
				    }
				    return;
				  }
				if (servVar.name == iniServ)
				  { hasType = true;
					// As with states, an index equal to the server variable's count passes and
					// only a larger one fails.
					if (iniServInd > servVar.count)    // Index over count
	                { if (agInst.agInd == 0)             
				      { rdOk = false;  DispSemError(438, agVar.name); 
				      }
				      else
				      { rdOk = false;  DispSemError(438, agVar.name + "[" + agInst.agInd.ToString() + "]"); 
				      }
	                  return;
	                }
					// Inside the initial server's type, a type named like the agent variable fails
					// with 422, reported under the server variable's name. Otherwise `hasState` is
					// reused to mean that the initial service exists in that type.
					foreach (Model_S.ServerType servType in model_S.serverTypes)
						if (servType.name == servVar.serverType)
						{ if (servType.name == agVar.name)
						  { rdOk = false;  DispSemError(422, servVar.name);  
                            return;
				          }
						  foreach (Model_S.Service servServ in servType.services)  // Service of initial server
						    { if (servServ.name == iniServ1)
							  { hasState = true;
                                // A service index equal to the service's count passes, and only a
                                // larger one gives 435.
                                if (iniServInd1 > servServ.count)    // Index over count
	                            { if (agInst.agInd == 0)             
				                  { rdOk = false;  DispSemError(435, agVar.name); 
				                  }
				                  else
				                  { rdOk = false;  DispSemError(435, agVar.name + "[" + agInst.agInd.ToString() + "]"); 
				                  }
	                              return;
	                            }
							   }
					        }
					    }
				  }
              }
			  // If no server variable matched, `hasState` is also still false, but 446 is reported
			  // first because this test comes before the service test.
			  if (!hasType)							// Missing name of initial server
			    { if (agInst.agInd == 0)
				  { rdOk = false;  DispSemError(446, agVar.name);  
                  }
				  else
				  { rdOk = false;  DispSemError(446, agVar.name + "[" + agInst.agInd.ToString() + "]"); 
				  }
                  return;
				}
			  if (!hasState)						// Missing name of service
			    { if (agInst.agInd == 0)
				  { rdOk = false;  DispSemError(445, agVar.name);  
                  }
				  else
				  { rdOk = false;  DispSemError(445, agVar.name + "[" + agInst.agInd.ToString() + "]"); 
                  }
                  return;
                }
			  // CheckAgentUsedObjects gets the already split names and indices and reports only
			  // through rdOk.
			  if (agentView)
              { CheckAgentUsedObjects(model_S, agVar, agInst, iniServ, iniServInd, iniServ1, iniServInd1); 
			    if (!rdOk) return;
              }
            }
		  }
		  // Server types and agent types
		  if (!agentView)   // for server view
		  { foreach (Model_S.ServerType servType in model_S.serverTypes)
		    { foreach (Model_S.ServerType servType1 in model_S.serverTypes)		// Unique identifiers
              { if (servType1 != servType && servType1.name == servType.name)
			    { rdOk = false; DispSemError(450, servType.name);	
			      return;
			    }
			  }
			  foreach (Model_S.AgentType agType in model_S.agentTypes)		// Unique identifiers
                 if (agType.name == servType.name)
				 { rdOk = false;  DispSemError(451, servType.name);  
                   return;
				 }
              foreach (Model_S.AgentVar agVar in model_S.agentVars)			// Unique identifiers
                 if (agVar.name == servType.name)
                 { rdOk = false;  DispSemError(452, servType.name);  
                   return;
                 }
		      // Used-server parameters are checked for a non-empty and unique formal name only;
		      // their server type is not looked up here.
		      foreach (Model_S.UsedServer usedServ in servType.usesServers)
		      { if (usedServ.formalActualParam == "")				// Name of formal parameter
			    { rdOk = false;  DispSemError(453, servType.name);  
                  return;
				}
				foreach (Model_S.UsedServer usedServ1 in servType.usesServers)	// 2+ formal parameters
				  if (usedServ1 != usedServ &&  
                      usedServ1.formalActualParam == usedServ.formalActualParam)
				  { rdOk = false;  DispSemError(454, servType.name + " parameter: " + usedServ.formalActualParam);  
                    return;
				  }
				hasType = (usedServ.serverType == "self");	// Type of required server (self -> server type)
              }
              // Used-agent parameters get the same name checks, plus a type check against declared
              // agent types.
              foreach (Model_S.UsedAgent usedAgent in servType.usesAgents)
		      { if (usedAgent.formalActualParam == "")				// Name of formal parameter
			    { rdOk = false;  DispSemError(456, servType.name);  
                  return;
				}
				foreach (Model_S.UsedAgent usedAgent1 in servType.usesAgents)	// 2+ formal parameters
				  if (usedAgent1 != usedAgent &&
				      usedAgent1.formalActualParam == usedAgent.formalActualParam)
				  { rdOk = false;  DispSemError(457, servType.name);  
                    return;
				  }
				// An agent parameter typed "self" is accepted; any other name only if it matches a
				// declared agent type.
				hasType = (usedAgent.agentType == "self");  // self -> server type
				foreach (Model_S.AgentType agType in model_S.agentTypes)
				  if (agType.name == usedAgent.agentType) hasType = true;
				if (!hasType)											// Undefined agent type
			    { rdOk = false;  DispSemError(458, servType.name);  
                  return;
				}
              }
              // Action checks run once per server type, and rdOk is tested after each so the loop
              // stops at the first failing type.
              CheckServActionsCorrectness(model_S, servType);
              if (!rdOk) return;
		    }
		  }
		  // Agent view mirrors the server-view checks for agent types. A used-server parameter's
		  // type must equal a declared server type name; unlike agent parameters in server view,
		  // no "self" exception applies.
		  if (agentView)  	// for agent view
		  { foreach (Model_S.AgentType agType in model_S.agentTypes)
		      { foreach (Model_S.AgentType agType1 in model_S.agentTypes)	// Unique identifiers
                  if (agType1 !=  agType && agType1.name == agType.name)
				  { rdOk = false; DispSemError(460, agType.name);	
			        return;
			      }
			foreach (Model_S.ServerType servType in model_S.serverTypes)		// Unique identifiers
                 if (servType.name == agType.name)
                 { rdOk = false;  DispSemError(461, agType.name);  
                   return;
                 }
			foreach (Model_S.ServerVar servVar in model_S.serverVars)		// Unique identifiers
                 if (servVar.name == agType.name)
                 { rdOk = false;  DispSemError(462, agType.name);  
                   return;
                 }
		      foreach (Model_S.UsedServer usedServ in agType.usesServers)
		      { if (usedServ.formalActualParam == "")				        // Name of formal parameter
			    { rdOk = false;  DispSemError(463, agType.name);  
                  return;
				}
				foreach (Model_S.UsedServer usedServ1 in agType.usesServers) // 2+ formal parameters
				  if (usedServ1 != usedServ &&
						usedServ1.formalActualParam == usedServ.formalActualParam)
					  { rdOk = false;  DispSemError(464, agType.name + " parameter: " + usedServ.formalActualParam);  
                        return;
					  }
				// `hasType` is reset for each parameter, so one parameter's match cannot carry
				// over to the next.
				hasType = false;
				foreach (Model_S.ServerType servType in model_S.serverTypes)
				  if (servType.name == usedServ.serverType) hasType = true;
				if (!hasType)											// Missing name of server
				{ rdOk = false;  DispSemError(465, agType.name);  
                  return;
				}
              }
			  // Agent actions are checked per type after its parameters pass; the result is read
			  // from rdOk.
			  CheckAgActionsCorrectness(model_S,agType);
              if (!rdOk) return;
		    }
		  }
        }
       }
    #endregion
    #region ReadChannels
    /// <summary>
    /// Builds `channelBounds` from the channels section. Each entry takes one of three forms. A
    /// bare bound leaves both server names empty. "- &gt; target[...] bound" sets only the target.
    /// "source[...] - &gt; target[...] bound" sets both. The scanner returns "-" and "&gt;" as
    /// separate symbols. Any malformed token clears rdOk and returns in the middle of an entry.
    /// </summary>
    static void ReadChannels(Model_S model_S)
    { // channels* =: "channels" "{" {  "-"| bounds ident "[" serverToInd "]" bounds
      //                             | bounds} "}".
      //  bounds =	intervOpen number [","  number] intervClose 
	//  intervOpen=	"(" | "<"  
	//  intervClose = ")" | ">"   
      //  servToIn =  "-" | ["-"] number ["%" modulo].
      model_S.channelBounds = new List<Model_S.ChanBounds>();
	  // A semicolon in place of a brace block means an empty channel list. The list was created
	  // just above, so it exists either way.
	  if (symbol.kind == SymbolType.STsemicolon) 
	   { getSymbol(model_S);
	     return;
       }
	  if (symbol.kind != SymbolType.STbraceOpen)
        { rdOk = false;  DispError(357);
          return; 
        }
	  getSymbol(model_S);
	  // The loop runs while the current symbol can start an entry; any other symbol ends the list
	  // and must then be the closing brace.
	  while (symbol.kind == SymbolType.STparOpen 
	      || symbol.kind == SymbolType.STangleOpen || symbol.kind == SymbolType.STminus
		  || symbol.kind == SymbolType.STident)
      { if (symbol.kind == SymbolType.STparOpen || symbol.kind == SymbolType.STangleOpen)
        { Model_S.ChanBounds chanBounds = new Model_S.ChanBounds();
		  chanBounds.serverFrom = "";  chanBounds.serverTo = "";
          // "<" makes the lower bound inclusive and "(" exclusive. The same convention applies to
          // every bound in all three forms.
          if (symbol.kind == SymbolType.STangleOpen) 
          { chanBounds.lowerTimeBoundEQ = true;
          }
          else 
          { chanBounds.lowerTimeBoundEQ = false; 
          }
		  getSymbol(model_S);
          if (symbol.kind != SymbolType.STnumber)
          { rdOk = false;  DispError(359);
            return; 
          }
          chanBounds.lowerTimeBound = symbol.value;
	      getSymbol(model_S);
	      // With a comma, the closing bracket sets whether the upper bound is inclusive. For
	      // example, "(2,5>" gives lower 2 exclusive and upper 5 inclusive.
	      if (symbol.kind == SymbolType.STcomma)		// Interval
		  { getSymbol(model_S);
		    if (symbol.kind != SymbolType.STnumber)
		    { rdOk = false;  DispError(359);
              return; 
		    }
            chanBounds.upperTimeBound = symbol.value;
		    getSymbol(model_S);
		    if (!(symbol.kind == SymbolType.STparClose || symbol.kind == SymbolType.STangleClose))
		    { rdOk = false;  DispError(360);
              return;
		    }
            if (symbol.kind == SymbolType.STangleClose)
            { chanBounds.upperTimeBoundEQ = true;
            }
            else 
            { chanBounds.upperTimeBoundEQ = false;
            }
		    getSymbol(model_S);
		  }
		  else	// Single point
		  { chanBounds.upperTimeBound = chanBounds.lowerTimeBound;
            chanBounds.lowerTimeBoundEQ = true;
            chanBounds.upperTimeBoundEQ = true;
		    if (!(symbol.kind == SymbolType.STparClose || symbol.kind == SymbolType.STangleClose))
		    { rdOk = false;  DispError(360);
              return;
		    }
			getSymbol(model_S);
		  }
		  model_S.channelBounds.Add(chanBounds);
		  }
		else if (symbol.kind == SymbolType.STminus)	// - allowed
		  { Model_S.ChanBounds chanBounds = new Model_S.ChanBounds();
		    chanBounds.serverFrom = "";
		    getSymbol(model_S);
		    if (symbol.kind != SymbolType.STangleClose)	//  ">"
		    { rdOk = false;  DispError(361);
              return;
		    }
		    getSymbol(model_S);
		    if (symbol.kind != SymbolType.STident)
		    { rdOk = false;  DispError(362);
              return;
		    }
		    string identif = symbol.text;
		    bool isTo1 = false;
		    int servToInst = -1;
		    // The search stops at the first server variable with the name and keeps its position,
		    // which is used to check whether an index may follow.
		    for (int ii = 0; ii < model_S.serverVars.Count && !isTo1; ii++)
		       if (model_S.serverVars[ii].name == identif)
		        { isTo1 = true;  servToInst = ii;
		        }
		    if (!isTo1)
		    { rdOk = false;  DispError(363);
              return;
		    }
		    chanBounds.serverTo = identif;
		    chanBounds.servToInst = 0;		// all instances unless "[n]" follows
		    getSymbol(model_S);
		    // A bracket suffix is allowed only on an array variable (count > 0), else 364. Inside
		    // it come an optional "-" (exceptTo), a number, and an optional "% m". For example,
		    // "[-2%3]" gives exceptTo true, servToInst 2 and moduloTo 3.
		    if (symbol.kind == SymbolType.STbrackOpen)
		    { if (model_S.serverVars[servToInst].count == 0)
              { rdOk = false;  DispError(364);
                return;
		      }
		      getSymbol(model_S);
              if (symbol.kind == SymbolType.STminus)
              { chanBounds.exceptTo = true;
                getSymbol(model_S);
              }
              if (symbol.kind != SymbolType.STnumber)
              { rdOk = false;  DispError(366);
                return;
		      }
              // The written instance number; servToInst (the local) stays the serverVars position.
              chanBounds.servToInst = symbol.value;
              getSymbol(model_S);
			  if (symbol.kind == SymbolType.STpercent)		// %
              { getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)		// greater than 0
                { rdOk = false;  DispError(367);
                  return;
		        }
                // A modulus must be a number (367) and non-zero (368).
                if (symbol.value == 0)						// greater than 0
                { rdOk = false;  DispError(368);
                  return;
		        }
                chanBounds.moduloTo = symbol.value;
                getSymbol(model_S);
              }
			  if (symbol.kind != SymbolType.STbrackClose)
              { rdOk = false;  DispError(370);
                return;
		      }
			  getSymbol(model_S);
			}
			  // After the target, a time bound opening with "(" or "<" is required; its parsing
			  // repeats the bare-bound form.
			  if (symbol.kind != SymbolType.STparOpen && symbol.kind != SymbolType.STangleOpen)
		    { rdOk = false;  DispError(369);
              return;
		    }
		    if (symbol.kind == SymbolType.STangleOpen) 
            { chanBounds.lowerTimeBoundEQ = true;
            }
            else 
            { chanBounds.lowerTimeBoundEQ = false; 
            }
		    getSymbol(model_S);
            if (symbol.kind != SymbolType.STnumber)
            { rdOk = false;  DispError(359);
              return; 
            }
            chanBounds.lowerTimeBound = symbol.value;
	        getSymbol(model_S);
	        if (symbol.kind == SymbolType.STcomma)		// Interval
		    { getSymbol(model_S);
		      if (symbol.kind != SymbolType.STnumber)
		      { rdOk = false;  DispError(359);
                return; 
		      }
              chanBounds.upperTimeBound = symbol.value;
		      getSymbol(model_S);
		      if (!(symbol.kind == SymbolType.STparClose || symbol.kind == SymbolType.STangleClose))
		      { rdOk = false;  DispError(360);
                return;
		      }
              if (symbol.kind == SymbolType.STangleClose)
              { chanBounds.upperTimeBoundEQ = true;
              }
              else 
              { chanBounds.upperTimeBoundEQ = false;
              }
		      getSymbol(model_S);
		    }
		    else	// Single point
		    { chanBounds.upperTimeBound = chanBounds.lowerTimeBound;
              chanBounds.lowerTimeBoundEQ = true;
              chanBounds.upperTimeBoundEQ = true;
		      if (!(symbol.kind == SymbolType.STparClose || symbol.kind == SymbolType.STangleClose))
		      { rdOk = false;  DispError(360);
                return;
		      }
			  getSymbol(model_S);
		    }
		    model_S.channelBounds.Add(chanBounds);
     	  }
		   else      // symbol.kind = SymbolType.STident)
		   {
		    // Full form: the source is parsed like the target, with exceptFrom and moduloFrom, and
		    // 365 when the source is a single variable. Then "-" and ">" must follow, each failing
		    // with 361.
		    Model_S.ChanBounds chanBounds = new Model_S.ChanBounds();
		    string identif = symbol.text;
		    bool isFrom = false;
		    int servFromInst = -1;
		    for (int ii = 0; ii < model_S.serverVars.Count && !isFrom; ii++)
		       if (model_S.serverVars[ii].name == identif)
		        { isFrom = true;  servFromInst = ii;
		        }
		    if (!isFrom)
		    { rdOk = false;  DispError(363);
              return;
		    }
		    chanBounds.serverFrom = identif;
		    chanBounds.servFromInst = 0;		// all instances unless "[n]" follows
		    getSymbol(model_S);
		    if (symbol.kind == SymbolType.STbrackOpen) 
		    { if (model_S.serverVars[servFromInst].count == 0)
              { rdOk = false;  DispError(365);
                return;
		      }
		      getSymbol(model_S);
		      if (symbol.kind == SymbolType.STminus)
              { chanBounds.exceptFrom = true;
                getSymbol(model_S);
              }
              if (symbol.kind != SymbolType.STnumber)
              { rdOk = false;  DispError(366);
                return;
		      }
              // As with the target, the written instance number.
              chanBounds.servFromInst = symbol.value;
              getSymbol(model_S);	
			  if (symbol.kind == SymbolType.STpercent)		// %
              { getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)		// greater than 0
                { rdOk = false;  DispError(367);
                  return;
		        }
                if (symbol.value == 0)						// greater than 0
                { rdOk = false;  DispError(368);
                  return;
		        }
                chanBounds.moduloFrom = symbol.value;
                getSymbol(model_S);
              }
			  if (symbol.kind != SymbolType.STbrackClose)
              { rdOk = false;  DispError(370);
                return;
		      }
			  getSymbol(model_S);
			}
			// Both arrow symbols report the same code, 361.
			if (symbol.kind != SymbolType.STminus)
		    { rdOk = false;  DispError(361);
              return;
		    }
		    getSymbol(model_S);
		    if (symbol.kind != SymbolType.STangleClose)	//  ">"
		    { rdOk = false;  DispError(361);
              return;
		    }
		    getSymbol(model_S);
		    if (symbol.kind != SymbolType.STident)
		    { rdOk = false;  DispError(362);
              return;
		    }
		    identif = symbol.text;
		    bool isTo = false;
		    int servToInst = -1;
		    for (int ii = 0; ii < model_S.serverVars.Count && !isTo; ii++)
		       if (model_S.serverVars[ii].name == identif)
		        { isTo = true;  servToInst = ii;
		        }
		    if (!isTo)
		    { rdOk = false;  DispError(363);
              return;
		    }
		    chanBounds.serverTo = identif;
		    chanBounds.servToInst = 0;		// all instances unless "[n]" follows
		    getSymbol(model_S);
		    if (symbol.kind == SymbolType.STbrackOpen)
		    { if (model_S.serverVars[servToInst].count == 0)
              { rdOk = false;  DispError(364);
                return;
		      }
		      getSymbol(model_S);
              if (symbol.kind == SymbolType.STminus)
              { chanBounds.exceptTo = true;
                getSymbol(model_S);
              }
              if (symbol.kind != SymbolType.STnumber)
              { rdOk = false;  DispError(366);
                return;
		      }
              chanBounds.servToInst = symbol.value;
              getSymbol(model_S);
			  if (symbol.kind == SymbolType.STpercent)		// %
              { getSymbol(model_S);
                if (symbol.kind != SymbolType.STnumber)		// greater than 0
                { rdOk = false;  DispError(367);
                  return;
		        }
                if (symbol.value == 0)						// greater than 0
                { rdOk = false;  DispError(368);
                  return;
		        }
                chanBounds.moduloTo = symbol.value;
                getSymbol(model_S);
              }
			  if (symbol.kind != SymbolType.STbrackClose)
              { rdOk = false;  DispError(370);
                return;
		      }
			  getSymbol(model_S);
			}
			  if (symbol.kind != SymbolType.STparOpen && symbol.kind != SymbolType.STangleOpen)
		    { rdOk = false;  DispError(369);
              return;
		    }
		    if (symbol.kind == SymbolType.STangleOpen) 
            { chanBounds.lowerTimeBoundEQ = true;
            }
            else 
            { chanBounds.lowerTimeBoundEQ = false; 
            }
		    getSymbol(model_S);
            if (symbol.kind != SymbolType.STnumber)
            { rdOk = false;  DispError(359);
              return; 
            }
            chanBounds.lowerTimeBound = symbol.value;
	        getSymbol(model_S);
	        if (symbol.kind == SymbolType.STcomma)		// Interval
		    { getSymbol(model_S);
		      if (symbol.kind != SymbolType.STnumber)
		      { rdOk = false;  DispError(359);
                return; 
		      }
              chanBounds.upperTimeBound = symbol.value;
		      getSymbol(model_S);
		      if (!(symbol.kind == SymbolType.STparClose || symbol.kind == SymbolType.STangleClose))
		      { rdOk = false;  DispError(360);
                return;
		      }
              if (symbol.kind == SymbolType.STangleClose)
              { chanBounds.upperTimeBoundEQ = true;
              }
              else 
              { chanBounds.upperTimeBoundEQ = false;
              }
		      getSymbol(model_S);
		    }
		    else	// Single point
		    { chanBounds.upperTimeBound = chanBounds.lowerTimeBound;
              chanBounds.lowerTimeBoundEQ = true;
              chanBounds.upperTimeBoundEQ = true;
		      if (!(symbol.kind == SymbolType.STparClose || symbol.kind == SymbolType.STangleClose))
		      { rdOk = false;  DispError(360);
                return;
		      }
			  getSymbol(model_S);
		    }
		    // Only in this full form, an interval written with equal ends is made a closed point.
		    // For example, "(4,4)" becomes inclusive 4 to 4. In the other two forms such an
		    // interval keeps its bracket flags.
		    if (chanBounds.upperTimeBound == chanBounds.lowerTimeBound)
		    { chanBounds.lowerTimeBoundEQ = true;
		      chanBounds.upperTimeBoundEQ = true;
            }
		    model_S.channelBounds.Add(chanBounds);
          }
	      // A comma between entries is optional, so entries may also follow one another directly.
	      if (symbol.kind == SymbolType.STcomma) getSymbol(model_S); 
      }
      // The block must end with a closing brace, optionally followed by a semicolon.
      if (symbol.kind != SymbolType.STbraceClose)
	    { rdOk = false;  DispError(358);
          return;
	    }
	  getSymbol(model_S);
	  if (symbol.kind == SymbolType.STsemicolon) getSymbol(model_S);
     }
    #endregion ReadChannels
    #region loadTXT_Server
    /// <summary>
    /// Server-view loader. The expected order is: an optional "system" header; one or more "server"
    /// type blocks; an optional "agent" block; any mix of "servers" and "agents" sections; an
    /// optional "channels" section; and "init". The static `sr` refers to this file's reader only
    /// inside the using block. The semantic check runs only if parsing and the presence checks
    /// succeed.
    /// </summary>
    public static void loadTXT_Server(ref Model_S model_S)
    //# txt-file
    {
      using (StreamReader inputStream_S = File.OpenText(model_S.modelFile))
      { sr = inputStream_S;
		// Scanner state is static and shared by both loaders and the preprocessor, so it is reset
		// before the first symbol is read.
		line = ""; lineNr = 0; currChar = ' '; chPos = 1; linesFromCopy = false;
        getSymbol(model_S);
        rdOk = true;
		bool okServers = false, okAgents = false, okInit = false;
        if (rdOk && symbol.kind == SymbolType.STsystem)
		{ getSymbol(model_S);
		  ReadHeader(model_S);
        }
        // The "server" keyword must follow right after the optional header, otherwise error 321.
        if (rdOk && !(symbol.kind == SymbolType.STserver))
        { rdOk = false;  DispError(321);   // KEY word server is missing
        }
	    while (rdOk && symbol.kind == SymbolType.STserver)
        { getSymbol(model_S);
          ReadServerType_Server(model_S);     // Type of server      
        }
        // In this view a single "agent" keyword introduces all agent types, which ReadAgentTypes
        // reads.
        if (rdOk && symbol.kind == SymbolType.STagent)      // agent is used
        { getSymbol(model_S);
          ReadAgentTypes(model_S);     // Type of agent
        }
        // The variable sections may appear in any order and repeat. The flags only record whether
        // each kind appeared at least once.
        while (rdOk && (symbol.kind == SymbolType.STservers
                 || symbol.kind == SymbolType.STagents))
          if (symbol.kind == SymbolType.STservers) 
          { getSymbol(model_S);
            okServers = true;
            ReadServerVars(model_S, false);       // Server variables
          }
          else
          { getSymbol(model_S);
            okAgents = true;
            ReadAgentVars(model_S, false);       //  Agent variables
          }

        if (rdOk && symbol.kind == SymbolType.STchannels)      // channels are used
        { getSymbol(model_S);
          ReadChannels(model_S);     // Read channels
        }
		if (rdOk && symbol.kind == SymbolType.STinit)
		{ getSymbol(model_S);
		  okInit = true;
          ReadInit_Server(model_S);     // Initial states
		}
        // The missing-section errors are tested in a fixed order, and because each is guarded by
        // rdOk, only the first missing section is reported.
        if (rdOk && !okServers)
        { rdOk = false;  DispError(322);   // No SERVER VARS
        }
        if (rdOk && !okAgents)
        { rdOk = false;  DispError(323);   // No AGENT VARS
        }
        if (rdOk && !okInit)
        { rdOk = false;  DispError(324);   // No initialisaton
        }
        if (rdOk) CheckModelCorrectness(model_S, false);
	  }
    }
    #endregion 
	#region loadTXT_Agent
    /// <summary>
    /// Agent-view loader. It differs from the server view in four ways: it uses
    /// ReadServerType_Agent; at least one "agent" block is required (326), each read by
    /// ReadAgentType; the variable readers get `true`; and there is no channels step. After the
    /// variable sections, only "init" is recognised, and any other symbol leads to error 324.
    /// </summary>
    public static void loadTXT_Agent(ref Model_S model_S)
    //# txt-file
    {
      using (StreamReader inputStream_S = File.OpenText(model_S.modelFile))
      { sr = inputStream_S;
		// The scanner state is reset here as well, so a previous load leaves nothing behind.
		line = ""; lineNr = 0; currChar = ' '; chPos = 1; linesFromCopy = false;
        getSymbol(model_S);
        rdOk = true;
		bool okServers = false, okAgents = false, okInit = false;
        if (rdOk && symbol.kind == SymbolType.STsystem)
		{ getSymbol(model_S);
		  ReadHeader(model_S);
        }
        if (rdOk && !(symbol.kind == SymbolType.STserver))
        { rdOk = false;  DispError(321);   // KEY word server is missing
        }
	    while (rdOk && symbol.kind == SymbolType.STserver)
        { getSymbol(model_S);
          ReadServerType_Agent(model_S);     // Server type
        }
        if (rdOk && !(symbol.kind == SymbolType.STagent))
        { rdOk = false;  DispError(326);   // Kernel word agent expected
        }
        while (rdOk && symbol.kind == SymbolType.STagent)
        { getSymbol(model_S);
          ReadAgentType(model_S);     // Agent type
        }
        while (rdOk && (symbol.kind == SymbolType.STservers
                 || symbol.kind == SymbolType.STagents))
          if (symbol.kind == SymbolType.STservers) 
          { getSymbol(model_S);
            okServers = true;
            ReadServerVars(model_S, true);      // Server variables
          }
          else
          { getSymbol(model_S);
            okAgents = true;
            ReadAgentVars(model_S, true);       // Agent variables
          }

		if (rdOk && symbol.kind == SymbolType.STinit)
		{ getSymbol(model_S);
		  okInit = true;
          ReadInit_Agent(model_S);     // Initial states
		}
        if (rdOk && !okServers)
        { rdOk = false;  DispError(322);   // No SERVER VARS
        }
        if (rdOk && !okAgents)
        { rdOk = false;  DispError(323);   // No AGENT VARS
        }
        if (rdOk && !okInit)
        { rdOk = false;  DispError(324);   // No initialisaton
        }
        // The semantic check runs in agent view, so agent-side counts and actions are checked
        // instead of server-side ones.
        if (rdOk) CheckModelCorrectness(model_S, true);
	  }
    }
    #endregion
    #region openTXT_Server
    /// <summary>
    /// Asks the user for a file, then loads it in server view. On cancel or a missing file,
    /// `model_S` and `agentView` are left untouched. Otherwise the caller's model is replaced
    /// before loading, so the caller must read rdOk to see whether the new model is usable.
    /// </summary>
    public static void openTXT_Server(ref Model_S model_S, 
		         ref bool agentView)
    { OpenFileDialog ofd = new OpenFileDialog();
      ofd.AutoUpgradeEnabled = true;
      ofd.CheckFileExists = true;
      ofd.CheckPathExists = true;
      ofd.DereferenceLinks = true;
      ofd.Filter = "Text files (*.txt)|*.txt|All (*.*)|*.*";
      ofd.FilterIndex = 1;
      // The dialog opens in the folder of the current model's file.
      ofd.InitialDirectory = Path.GetDirectoryName(model_S.modelFile);
      ofd.Multiselect = false;
      ofd.Title = "Model file (server view)";
      DialogResult dR = ofd.ShowDialog();
      if (dR != DialogResult.OK) return;
      String modelFile = ofd.FileName;
      // If the file is missing, a warning box captioned with the chosen path is shown and the
      // method returns without touching the model.
      if (!File.Exists(modelFile))
      {MessageBox.Show("No such file !", modelFile
                       , MessageBoxButtons.OK, MessageBoxIcon.Warning
                       , MessageBoxDefaultButton.Button1); return;
      }
      // The new model replaces the caller's reference before parsing. A failed load therefore
      // leaves a partly filled model rather than the previous one.
      model_S = new Model_S();
      model_S.modelFile = modelFile;
      model_S.serverView = true; 
      agentView = false;
      loadTXT_Server(ref model_S);
    }
    #endregion
   #region reloadTXT_Server
    /// <summary>
    /// Re-reads the current model's file path into a fresh model, always in server view, whatever
    /// view the previous model used. `agentView` is reset to false to match.
    /// </summary>
    public static void reloadTXT_Server(ref Model_S model_S, 
		         ref bool agentView)
    { string modelFile = model_S.modelFile;
      // If the file no longer exists, a warning is shown and the existing model is kept.
      if (!File.Exists(modelFile))
      {MessageBox.Show("No such file !", modelFile
                       , MessageBoxButtons.OK, MessageBoxIcon.Warning
                       , MessageBoxDefaultButton.Button1); return;
      }
      // Only the file path carries over from the old model; everything else is rebuilt by
      // loadTXT_Server.
      model_S = new Model_S();
      model_S.modelFile = modelFile;
      model_S.serverView = true; 
      agentView = false;
      loadTXT_Server(ref model_S);
    }
    #endregion
   }
}
