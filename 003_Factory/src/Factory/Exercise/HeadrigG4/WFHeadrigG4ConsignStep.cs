/*
 * A single step of a cutting consign, holding a cut size, a relative angle, a cut context and a
 * text key. Its constructor is protected, so steps are made only through subclasses, which fix the
 * text key and override one of the virtual kind checks. The base versions of those checks all
 * return false.
 */
using Quarevo.Tools;


//-------------------------------------- Headrig - Consign --------------------------
//
// Création le 26/05/2021 
//
// Contient une étape d'une consigne de découpe (optimisé pour Headrig G5)
//
//-----------------------------------------------------------------------------
#region doc

// ****************************************************************************
//
//
#endregion doc

namespace Factory.Exercise.HeadrigG4
{
	// ****************************************************************************
	//
	// WFHeadrigG4ConsignStep()
	//
	public
	class
	WFHeadrigG4ConsignStep
	{
		/// <summary>
		/// Cut context of the step; isDosse compares it with CC_DOSSE.
		/// </summary>
		protected WFCutContext mCutType ;
		/// <summary>
		/// Cut size; rotation steps reuse it for their second value, and no-reference cuts default
		/// it to 0.
		/// </summary>
		protected float mCutConsign ;
    /// <summary>
    /// Angle relative to the previous position, read through getRelativeAngle and written to the
    /// ANGLE field of the consign JSON.
    /// </summary>
    protected float mCutOrientation;

    /// <summary>
    /// Key emitted as TEXT in the consign JSON, such as "consign_Cut".
    /// </summary>
    protected string mStepText;


		/// <summary>
		/// Note the order: cut size first, then orientation, whereas the subclasses put the cut
		/// context first.
		/// </summary>
		protected
		WFHeadrigG4ConsignStep( float pCutConsign , float pCutOrientation , WFCutContext pCutType , string pStepText) 
		{
			mCutType       = pCutType  ;
			mCutConsign    = pCutConsign ;
      mCutOrientation = pCutOrientation;

			mStepText = pStepText;
		}

		public 
		float
		getRelativeAngle()
		{
			return mCutOrientation;
		}

    public
    float
		getCutSize()
		{
			return mCutConsign;
		}

		public
		WFCutContext
		getCutType()
		{
			return mCutType;
		}

		public
		bool
		isDosse()
		{
			return getCutType() == WFCutContext.CC_DOSSE;
		}

    public
    string
    getStepText()
    {
			return mStepText;
    }

		public
    virtual
    bool
    isEvacuation()
    {
			return false;
    }

		public
		virtual
		bool
		isRotationOnly()
    {
			return false;
    }

    public
    virtual
    bool
    isNoReferenceCut()
    {
			return false;
    }

		/// <summary>
		/// Returns true only for WFHeadrigG4ConsignStepLastNoRefCut among the classes shown.
		/// </summary>
		public
		virtual
		bool
		isLastClaw()
		{
			return false;
		}

	}// class WFHeadrigG4ConsignStep()
} // namespace Factory.Exercise.HeadrigG4
