
/*
 * Drives the blade guide animation from the validated guide-up and guide-down actions. The
 * animation's end counts as guide up and its start as guide down.
 */
namespace Factory.Exercise.Headrig.BladeController
{
	public class WFBladeController : WFExerciseAController<WFHeadrigTool>
	{
		public WFBladeController( WFHeadrigTool pTool ) : base( pTool )
		{
		}

		protected override void onValidatedEventImpl( Application.WFAction pAction, float pValue, Application.WFEventSender pSender )
		{
			if( pAction == Application.WFAction.ACT_BLADE_GUIDE_DOWN )
			{
				// Down plays the animation backward toward its start, which is the state
				// isGuideDown checks.
				mTool.BladeGuide.Animation.playReverse();
			}
			else if( pAction == Application.WFAction.ACT_BLADE_GUIDE_UP )
			{
				mTool.BladeGuide.Animation.play( 1.0f );
			}
		}

		public bool isGuideUp()
		{
			return mTool.BladeGuide.Animation.isAtEnd();
		}

		public bool isGuideDown()
		{
			return mTool.BladeGuide.Animation.isAtStart();
		}
	}
}
