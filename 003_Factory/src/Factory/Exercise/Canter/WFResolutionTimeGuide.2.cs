/*
 * HUD gauge for incident resolution time, drawn in red. It fills with elapsed time and its text
 * shows the seconds remaining out of the maximum.
 */
using Factory.Application.Guides.HUD;
using Factory.Application;

namespace Factory.Exercise.Canter
{
  public class WFResolutionTimeGuide : WFGaugeTextIcon
  {
    // see WFConstants.C_RESOURCES_GUIDES_FOLDER in path constructor
    protected static readonly string C_PREFAB_NAME = "resolutionTime";

    public WFResolutionTimeGuide() : 
        base(
          WFConstants.C_RESOURCES_GUIDES_FOLDER + C_PREFAB_NAME + "/" + C_PREFAB_NAME, 
          C_PREFAB_NAME,
          C_PREFAB_NAME,
          false
        )
    {
    }

    protected override void onInit(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
    {
      base.onInit(pPrefabName, pObjectName, pIconName, pFreePlacement);

      setGaugeColor(WFConstants.C_DEFAULT_RED);
    }

    /// <summary>
    /// Elapsed time is clamped to the maximum. For example, 12 of 30 gives a gauge of 0.4 and text
    /// for 18 of 30 seconds. Nothing happens when the guide is not correctly set up.
    /// </summary>
    public void synchronize(float pCurrent, float pMax)
    {
      if (isCorrect())
      {
        if (pCurrent > pMax)
        {
          pCurrent = pMax;
        }
        setGaugeNormalizedValue(pCurrent / pMax);
        setTextFromCurrentAndMaxValue(pMax - pCurrent, pMax, " " + WFConstants.C_SI_SECOND);
      }
    }
  }
}
