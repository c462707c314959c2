/*
 * Keeps every named consign, keyed by its getName value, plus at most one trap consign per
 * diameter, all registered by the WFdNNN classes in the constructor. setConsignFilter narrows the
 * named consigns to a list that selectConsign picks from when no programming order is given.
 * SetTrapConsign can then override the selected consign with the trap of the same diameter. Step
 * access goes through m_CurrentConsign, which prefers the trap, while name and JSON access use
 * mActiveConsign.
 */
using Quarevo.Logger;
using Quarevo.Tools;
using System.Collections.Generic;
using System.Linq;
using Factory.Application;
using System.Text.RegularExpressions;
using static Factory.Application.WFBillonParameters;

namespace Factory.Exercise.HeadrigG4
{
	public class WFHeadrigG4ConsignsManager
	{
		/// <summary>
		/// Keys come from getName, so WFd600_01 is stored as "d600_01".
		/// </summary>
		protected System.Collections.Generic.Dictionary<string, WFAHeadrigG4Consign> mConsigns ;

		/// <summary>
		/// Never empty after a filter is set while at least one consign is registered, because of
		/// the fallback at the end of setConsignFilter.
		/// </summary>
		protected List<WFAHeadrigG4Consign> mFilteredConsigns;

		protected WFAHeadrigG4Consign mActiveConsign ;
		/// <summary>
		/// Filled by AddTrap; the first trap for a diameter wins.
		/// </summary>
		protected Dictionary<WFBillonParameters.WFDiameter , WFAHeadrigG4Consign> m_TrapConsigns ;
		protected WFAHeadrigG4Consign m_TrapConsign;
		/// <summary>
		/// A trap set by SetTrapConsign takes precedence until selectConsign clears it, so every
		/// step method follows the trap while it is set.
		/// </summary>
		protected WFAHeadrigG4Consign m_CurrentConsign
    {
      get
      {
				if (m_TrapConsign == null)
        {
					return mActiveConsign;
        }
				return m_TrapConsign;
      }
    }
		public WFAHeadrigG4Consign currentConsign { get => m_CurrentConsign; }

		/// <summary>
		/// When addRetakesInstructions is true, WFd600 registers only its trap and no named
		/// consigns. setConsignFilter(null) then puts every registered consign into the filtered
		/// list.
		/// </summary>
		public WFHeadrigG4ConsignsManager(bool addRetakesInstructions)
		{
			mConsigns = new System.Collections.Generic.Dictionary<string, WFAHeadrigG4Consign>();
			m_TrapConsigns = new System.Collections.Generic.Dictionary<WFBillonParameters.WFDiameter, WFAHeadrigG4Consign>();

			// gestion des masters
			WFd400.Register(this, addRetakesInstructions);
			WFd350.Register(this, addRetakesInstructions);
			WFd300.Register(this, addRetakesInstructions);
			WFd240.Register(this, addRetakesInstructions);
			WFd500.Register(this, addRetakesInstructions);
			WFd600.Register(this, addRetakesInstructions);

			// filters all consigns
			setConsignFilter(null);
		}

		/// <summary>
		/// Define consign filters : whitelist patterns that include consigns in the managers, * widlcard is accepted
		/// if an invalid filter ( non existing consign ) is defined AND at least one filter maches, an error is logged
		/// if all filters are invalid, no filtering is applied and all the defined consigns are avaliable
		/// </summary>
		/// <param name="pFilter"></param>
		public void setConsignFilter(string pFilter)
		{
			// clean patterns
			List<string> patterns = new List<string>();

			if (pFilter != null)
      {
				// Spaces, commas, semicolons and colons all separate patterns, and empty pieces
				// are dropped, so "d600_* , d400_01" gives the two patterns "d600_*" and
				// "d400_01".
				foreach(var rawPattern in pFilter.Split(new char[] { ' ', ',', ';', ':' }))
        {
					var trimmed = rawPattern.Trim();
					if (trimmed.Length > 0)
						patterns.Add(trimmed);
				}
      }

			// set fileter
			mFilteredConsigns = new List<WFAHeadrigG4Consign>();
			if ( patterns.Count > 0 )
			{
				foreach ( string rfilter in patterns )
				{
					MbLogger.LogInfo("WFAHeadrigG4Consign.setConsignFilter: applying filter '" + rfilter + "'");
					bool hasMatch = false;

					// wildcard : RegEx matching
					if( rfilter.Contains("*") )
					{
						// Each * becomes a lazy run of letters, digits or underscores, anchored at
						// both ends, so "d600_*" becomes ^(d600_[_a-zA-Z0-9]*?)$ and matches both
						// "d600_01" and "d600_02".
						Regex r = new Regex("^(" + rfilter.Replace("*", "[_a-zA-Z0-9]*?") + ")$");
						foreach( string s in mConsigns.Keys )
						{
							if( r.Match( s ).Success )
							{
								hasMatch = true;
								// Wildcard matches are added once each, but the exact-name branch
								// does no such check, so a name listed twice is added twice.
								if ( ! mFilteredConsigns.Contains( mConsigns[s] ) )
								{
									MbLogger.LogInfo("WFAHeadrigG4Consign.setConsignFilter: adding '" + s + "' consign");
									mFilteredConsigns.Add( mConsigns[s] );
								}
							}
						}
					}
					// consign name
					else
					{
						if ( mConsigns.ContainsKey( rfilter ) )
						{
							MbLogger.LogInfo("WFAHeadrigG4Consign.setConsignFilter: adding '" + rfilter + "' consign");							
							mFilteredConsigns.Add( mConsigns[rfilter] );
							hasMatch = true;
						}
					}

					if (!hasMatch)
					{
						MbLogger.LogWarning("WFAHeadrigG4Consign.setConsignFilter: invalid '" + rfilter + "' filter");							
					}
					
				}
			}

			// no valid filter : add all the stack
			if ( mFilteredConsigns.Count == 0 )
			{
				MbLogger.LogInfo("WFAHeadrigG4Consign.setConsignFilter: no filter defined");
				// Also reached when the argument is null or contains only separators; the order
				// follows the dictionary's enumeration.
				foreach ( string rkey in mConsigns.Keys )
				{
					MbLogger.LogInfo("WFAHeadrigG4Consign.setConsignFilter: adding '" + rkey + "' consign");
					mFilteredConsigns.Add( mConsigns[rkey] );
				}
			}
				
		}
		//End consign filters

		public void AddTrap(WFAHeadrigG4Consign consign)
		{
			// The trap is keyed by its diameter, so a second trap with the same diameter is logged
			// and dropped.
			WFBillonParameters.WFDiameter key = consign.GetDiameter();

			if ( m_TrapConsigns.ContainsKey( key ) )
			{
				MbLogger.LogError( $"WFHeadrigG4ConsignsManager.AddTrap: found duplicated entry '{ key }' - this entry is ignored" );
				return;
			}

			m_TrapConsigns.Add( key, consign );
		}

		public
		void
		add( WFAHeadrigG4Consign pConsign )
		{
			// Duplicate names keep the first registration.
			if ( mConsigns.ContainsKey( pConsign.getName() ) )
			{
				MbLogger.LogError("WFHeadrigG4ConsignsManager.add: found duplicated entry '" + pConsign.getName() + "' - this entry is ignored");
				return;
			}

			mConsigns.Add( pConsign.getName() , pConsign );
		}

		/// <summary>
		/// Select the diameter correct trap consigns to use. Call selectConsign() before using this method !
		/// </summary>
		/// <param name="sneaky">if true, do not display the new Trap consigns in HMI</param>
		public void SetTrapConsign(bool sneaky = true)
		{
			// selectConsign must run first; otherwise mActiveConsign is null and only an error is
			// logged.
			if (m_CurrentConsign == null)
			{
				MbLogger.LogError($"WFHeadrigG4ConsignsManager.SetTrapConsign: no consign set");
				return;
			}
			WFDiameter diameter = m_CurrentConsign.GetDiameter();

			if ( m_TrapConsigns.ContainsKey( diameter ) )
			{
				// generateSteps restarts the trap from its first step each time this is called.
				m_TrapConsign = m_TrapConsigns[diameter];
				m_TrapConsign.generateSteps();

				// With sneaky left true, getActiveConsignName and getActiveConsign keep reporting
				// the selected consign while steps come from the trap.
				if (!sneaky) 
					mActiveConsign = m_TrapConsign; // publish trap consigns on premier and in HMI

				MbLogger.LogInfo( $"WFHeadrigG4ConsignsManager.SetTrapConsign: using trap consign '{ diameter }'" );
				return;
			}

			MbLogger.LogError( $"WFHeadrigG4ConsignsManager.SetTrapConsign: key '{ diameter }' not found - this entry is ignored" );
		}

		public void
		selectConsign( WFUIHeadrigG4ProgrammingOrder.Order order )
		{
			// The order branch ignores the filter contents and only needs the list to be
			// non-empty.
			if ( mFilteredConsigns.Count > 0 )
			{
				WFAHeadrigG4Consign consign;
				if ( order != null )
				{
					WFUIHeadrigG4ProgrammingOrder.BillonOrder nextBillon = order.PeekNextBillon();
					consign = nextBillon.GetConsign();
				}
				else
				{
					// Without an order, the index comes from MbRandom.Range over 0 to Count - 1.
					int resultIndex = MbRandom.Range( 0 , mFilteredConsigns.Count - 1 );
					consign = mFilteredConsigns[resultIndex];
            }
				setConsign( consign );

				// Clearing the trap after setConsign makes the new selection's steps current.
				m_TrapConsign = null;
				MbLogger.LogInfo("WFHeadrigG4ConsignsManager.selectConsign: using consign '" + getActiveConsignName() + "'");
			
				return ;
			}

			MbLogger.LogError("WFHeadrigG4ConsignsManager.selectConsign: no available registered consign!");
			return ;
		}

		protected
		void
		setConsign( WFAHeadrigG4Consign pConsign )
		{
			mActiveConsign = pConsign ;
			// Reselecting the same consign also restarts it from its first step.
			mActiveConsign.generateSteps();
		}

		public
		bool
		hasActiveConsign()
		{
			if (m_CurrentConsign != null)
				return true ;
			return false ;
		}
	
		public
		WFBillonParameters.WFDiameter
		getActiveConsignDiameter()
		{
			if (m_CurrentConsign != null)
				return m_CurrentConsign.GetDiameter();
			// Returns _400 when no consign is set, the same value a real d400 consign would
			// return.
			return WFBillonParameters.WFDiameter._400;
		}

		public
		bool
		hasActiveStep()
		{
			return ( getActiveStep() != null ) ;
		}

		public
		WFHeadrigG4ConsignStep
		getActiveStep()
		{
			if( m_CurrentConsign != null )
			{
				return m_CurrentConsign.getCurrentStep() ;
			}
			return null ;
		}

		// with stack no more under here
		public
		System.Collections.Generic.Queue< WFHeadrigG4ConsignStep	>
		getActiveRemainingSteps()
		{
			if ( m_CurrentConsign != null )
			{
				// Returns null once the current consign's working queue is empty.
				return m_CurrentConsign.getRemainingSteps();
			}
			return null;
		}

		public
		int
		getEvaluatedStepsCount()
		{
			if ( m_CurrentConsign != null )
			{
				return m_CurrentConsign.getEvaluatedStepsCount();
			}
			return 0;
		}

		// with stack no more under here
		public
		void
		unstackStep()
		{
			if ( m_CurrentConsign != null )
			{
				m_CurrentConsign.unstackStep();
			}
		}

		public
		string
		getActiveConsignName()
		{
			// Reads mActiveConsign rather than m_CurrentConsign, so a sneaky trap is not reported
			// here.
			if ( mActiveConsign != null )
			{
				return mActiveConsign.getName();
			}
			return string.Empty ;
		}

		public
		JSONNode
		getActiveConsign()
		{
			if ( mActiveConsign != null )
			{
				return mActiveConsign.getConsign();
			}

			// An empty object rather than null when nothing is selected.
			return new JSONClass() ;
		}
	}// class WFHeadrigG4ConsignsManager
} // namespace Factory.Exercise.HeadrigG4
