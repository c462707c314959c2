/*
 * Models one cutting consign as a template queue of steps, which a subclass builds once in the
 * constructor through buildSteps, and a working copy that generateSteps refills from that
 * template. Callers read the head of the working copy with getCurrentStep, drop it with
 * unstackStep and serialize it with getConsign. The cut list in that JSON is always tallied from
 * the full template, however far the working copy has advanced. Result products are loaded lazily
 * through an overridable hook.
 */
using Factory.Application;
using Quarevo.Logger;
using Quarevo.Tools;
using System.Collections.Generic;
using static Factory.Application.WFBillonParameters;

//-------------------------------------- Headrig - Consign --------------------------
//
// Création le 26/05/2021 
//
// Contient une instance d'une classe de consigne pour Headrig G4
//
//------------------------------------------------------------------------------

namespace Factory.Exercise.HeadrigG4
{
	// *****************************************
	// WFAHeadrigG4Consign()
	//
	public
	abstract
	class
	WFAHeadrigG4Consign
	{
		/// <summary>
		/// Template order of the consign; the code shown only reads it, so it can restore the
		/// working copy any number of times.
		/// </summary>
		protected System.Collections.Generic.Queue< WFHeadrigG4ConsignStep > mSteps ;
		/// <summary>
		/// Working copy that steps are dequeued from; it stays empty until generateSteps runs, so
		/// getCurrentStep returns null before that.
		/// </summary>
		protected System.Collections.Generic.Queue< WFHeadrigG4ConsignStep > mCurrentSteps ;
		/// <summary>
		/// Stays null unless a LoadResultProducts override assigns it.
		/// </summary>
		protected System.Collections.Generic.Dictionary<Product, int> m_ResultProduct ;

		public
		abstract
		WFBillonParameters.WFDiameter
		diameter { get; }

		public
		abstract
		WFBillonParameters.CutMethod
		cutMethod { get; }


		public 
		WFAHeadrigG4Consign()
		{
			// buildSteps is virtual and runs before any derived constructor body, so a derived
			// class can build its steps only from what is available at that point.
			mSteps = buildSteps() ;
			mCurrentSteps = new Queue<WFHeadrigG4ConsignStep>();
		}

		protected 
		abstract
		System.Collections.Generic.Queue< WFHeadrigG4ConsignStep > 
		buildSteps() ;

		protected
		virtual
		void
		LoadResultProducts()
		{
			// should be overriden
		}

		public
		System.Collections.Generic.Dictionary<Product,int>
		GetResultProducts()
		{
			// If the override never sets the field, this returns null and calls the hook again on
			// every call.
			if ( m_ResultProduct == null )
			{
				LoadResultProducts();
			}

			return m_ResultProduct;
		}
		
		public 
		WFHeadrigG4ConsignStep
		getCurrentStep()
		{
				if ( mCurrentSteps.Count > 0 )
				{
					return mCurrentSteps.Peek();
				}
			return null ;
		}

		/// <summary>
		/// Counts the remaining working steps except rotations and evacuations; no-reference cuts
		/// are counted. For WFd600_Trap right after generateSteps there are 21 steps, one rotate
		/// and one evacuate, which gives 19.
		/// </summary>
		public
		int
		getEvaluatedStepsCount()
		{
			int countResult = 0;

			foreach (WFHeadrigG4ConsignStep step in mCurrentSteps)
			{
				if (!(step is WFHeadrigG4ConsignStepRotate))
				{
					if (!(step is WFHeadrigG4ConsignStepEvacuate))
					{
						countResult = countResult + 1;
					}
				}
			}
			return countResult;
		}

		public
		System.Collections.Generic.Queue< WFHeadrigG4ConsignStep >	
		getRemainingSteps()
		{
			if ( mCurrentSteps.Count > 0 )
			{
				// Returns the live queue, not a copy, so a caller that dequeues from it advances
				// this consign.
				return mCurrentSteps ;
			}
			return null ;
			
		}

		public
		void
		unstackStep()
		{
			if ( mCurrentSteps.Count > 0 )
			{
				mCurrentSteps.Dequeue();
			}
			
		}

		public 
		void
		generateSteps()
		{
			// Copies the template in the same order into a new queue while sharing the step
			// objects; calling it again restarts the consign from its first step.
			mCurrentSteps = new Queue<WFHeadrigG4ConsignStep>(mSteps);
		}

		public
		JSONNode
		getConsign()
		{
			JSONClass resultConsign = new JSONClass();

			JSONArray consigns = new JSONArray();

			// Each remaining step becomes an object with its text key, relative angle, cut size
			// and cut context name.
			foreach ( WFHeadrigG4ConsignStep step in mCurrentSteps )
			{

				JSONClass jsonStep = new JSONClass();
				jsonStep.Add("TEXT", new JSONData(step.getStepText()));
				jsonStep.Add("ANGLE", new JSONData(step.getRelativeAngle()));
				jsonStep.Add("CUT", new JSONData(step.getCutSize()));
				jsonStep.Add("TYPE", new JSONData(step.getCutType().ToString()));
				consigns.Add("ARRAY", jsonStep);
			}
			resultConsign.Add("CONSIGNS", consigns);

			// The cut list comes from mSteps rather than mCurrentSteps, so it does not shrink as
			// steps are unstacked.
			resultConsign.Add("CUTLIST", buildCutList());

			return resultConsign;
		}

		protected
		virtual
		JSONArray buildCutList()
		{
			Dictionary<string, int> cutList = new Dictionary<string , int>();

			foreach ( WFHeadrigG4ConsignStep step in mSteps )
			{
				// Skips no-reference cuts and rotations; evacuation steps are counted. For
				// WFd600_01 this gives "15" 4, "27" 4 and "75" 8, the rotation value 300 being
				// left out.
				if ( !step.isNoReferenceCut() && !step.isRotationOnly() )
				{
					// Keys are the float cut sizes as strings, so 27f becomes "27".
					string key = step.getCutSize().ToString();
					if (cutList.ContainsKey( key ))
					{
						cutList[step.getCutSize().ToString()]++;
					}
					else
					{
						cutList[step.getCutSize().ToString()] = 1;
					}
				}
			}

			return BuildJSONCutList( ref cutList );
		}

		protected
		JSONArray
		BuildJSONCutList( ref Dictionary<string , int> cutList )
		{
			JSONArray jsonCutList = new JSONArray();
			foreach ( var item in cutList )
			{
				JSONClass cutElement = new JSONClass();
				// Every entry carries the same TEXT value; only CUT and COUNT differ.
				cutElement.Add("TEXT", new JSONData("cutList"));
				cutElement.Add("CUT", new JSONData(item.Key));
				cutElement.Add("COUNT", new JSONData(item.Value));
				jsonCutList.Add("ARRAY", cutElement);
			}

			return jsonCutList;
		}

		public
		string
		getName()
		{
			// Drops the first two characters of the runtime type name, so WFd600_01 yields
			// "d600_01", which is the key the manager registers and filters on.
			return this.GetType().Name.Substring(2);
		}

		public
		WFBillonParameters.WFDiameter
		GetDiameter()
		{
			return diameter ;
		}

	}// class WFAHeadrigG4Consign()
} // namespace Factory.Exercise.HeadrigG4
