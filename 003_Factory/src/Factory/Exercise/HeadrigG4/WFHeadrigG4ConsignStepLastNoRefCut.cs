/*
 * A no-reference cut that also reports isLastClaw. It keeps the text key "consign_NoRefCut" of its
 * base, so the consign JSON does not tell it apart from other no-reference cuts. Like them, it is
 * kept out of the cut list but counted as an evaluated step.
 */
using Quarevo.Tools;


//-------------------------------------- Step 1 -------------------------------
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
  // WFHeadrigG4ConsignStepLastNoRefCut()
  //
  public
  class
  WFHeadrigG4ConsignStepLastNoRefCut
  :
  WFHeadrigG4ConsignStepNoRefCut
  {
    /// <summary>
    /// Size and angle both default to 0.
    /// </summary>
    public
    WFHeadrigG4ConsignStepLastNoRefCut( WFCutContext pCutType )
    :
    base( pCutType )
    { }
    /// <summary>
    /// Angle only; the size stays 0. In WFd600 it is always built with 180.
    /// </summary>
    public
    WFHeadrigG4ConsignStepLastNoRefCut( WFCutContext pCutType, float pCutOrientation )
    :
    base( pCutType , pCutOrientation )
    {}

    /// <summary>
    /// The size is stored but buildCutList still skips this step, because isNoReferenceCut is
    /// inherited as true.
    /// </summary>
    public
    WFHeadrigG4ConsignStepLastNoRefCut( WFCutContext pCutType, float pCutConsign, float pCutOrientation )
    :
    base(pCutType, pCutConsign, pCutOrientation)
    { }

    public
    override
    bool
    isLastClaw()
    {
      return true;
    }

  } // class WFHeadrigG4ConsignStepLastNoRefCut
} // namespace Factory.Exercise.HeadrigG4
