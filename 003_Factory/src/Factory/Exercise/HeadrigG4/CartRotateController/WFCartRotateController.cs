/*
 * Drives the cart's trunk-rotation mechanism from validated actions: raising or lowering the
 * rotate meca, turning the billon with an analog input, and moving four locks. The mAllowRotation
 * flag links these calls. Analog rotate actions only turn the billon after a meca-up action has
 * set the flag, and they stop once a meca-down action clears it. update runs each frame for two
 * jobs. It pauses the locks once the billon touches both the claws and the caissons, and it
 * completes a rotation-only consign step when the billon's orientation is within tolerance.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartRotateController
{
    public class WFCartRotateController : WFExerciseAController<WFHeadrigG4Tool>
    {
		public WFCartRotateController(WFHeadrigG4Tool pTool)
			: base(pTool)
		{
		}

		protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
		{
			// Scaling by frame time keeps the turn rate per second steady. For example, an input
			// of 1 at deltaTime 0.02 becomes 1.4, so the billon turns by 4 × 1.4 = 5.6 in that
			// frame.
			pValue *= UnityEngine.Time.deltaTime * 70f; // The rotation speed is seen as frame independant to match with the meca rotation speed

			if (pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW)
			{
				// A zero input or a disallowed rotation pauses the wheel animation if it is still
				// moving, so it does not keep spinning after input stops.
				if (pValue != 0f && mAllowRotation)
				{
					// Clockwise passes a negative angle to the billon while the wheel animation
					// plays forward; the counter-clockwise branch inverts both signs.
					mTool.doRotateBillon(-C_CART_ROTATE_ANGLE * pValue);
					mTool.RotateMecaWheel.Animation.play(pValue);
				}
				else if (mTool.RotateMecaWheel.Animation.getSpeed() != 0f)
				{
					mTool.RotateMecaWheel.Animation.pause();
				}
			}
			else if (pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CCW)
			{
				if (pValue != 0f && mAllowRotation)
				{
					mTool.doRotateBillon(C_CART_ROTATE_ANGLE * pValue);
					mTool.RotateMecaWheel.Animation.play(-pValue);
				}
				else if (mTool.RotateMecaWheel.Animation.getSpeed() != 0f)
				{
					mTool.RotateMecaWheel.Animation.pause();
				}
			}
			else if (pAction == WFAction.ACT_CART_TRUNK_MECA_ROTATE_TOGGLE)
			{
				// The toggle picks the opposite of the current meca position and re-enters this
				// method with that action, so all the effects live in the up and down branches.
				if (mTool.isRotateMecaDown())
				{
					onValidatedEventImpl(WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP, pValue, pSender);
				}
				else
				{
					onValidatedEventImpl(WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN, pValue, pSender);
				}
			}
			else if (pAction == WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP)
			{
				// Rotation stays allowed until a meca-down action. The field starts false, so
				// analog rotation does nothing before the first meca-up.
				mAllowRotation = true;
				mTool.beginRotateBillon();
				
				mTool.RotateMeca.Animation.play(WFCartRotateController.C_CART_ROTATE_PLAY_SPEED);

			}
			else if (pAction == WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN)
			{
				// Lowering also pauses the wheel, so it stops at once instead of waiting for the
				// next analog event.
				mAllowRotation = false;
				mTool.endRotateBillon();
				
				mTool.RotateMeca.Animation.playReverse(WFCartRotateController.C_CART_ROTATE_PLAY_SPEED);
				mTool.RotateMecaWheel.Animation.pause();
			}
			else if (pAction == WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_UP)
			{
				// The four locks share one speed so they move together, and update pauses all four
				// based on the first lock's speed.
				mTool.RotateLock1.Animation.play(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
				mTool.RotateLock2.Animation.play(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
				mTool.RotateLock3.Animation.play(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
				mTool.RotateLock4.Animation.play(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
			}
			else if (pAction == WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN)
			{
				mTool.RotateLock1.Animation.playReverse(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
				mTool.RotateLock2.Animation.playReverse(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
				mTool.RotateLock3.Animation.playReverse(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
				mTool.RotateLock4.Animation.playReverse(WFCartRotateController.C_CART_ROTATE_CLAWS_PLAY_SPEED);
			}
		}
		
		

		public override void update()
		{
			// Contact counts only when the billon collides with both the rotate claws and the
			// caissons.
			bool lockButtress = mTool.getProcessedBillon().getState().CollideCartRotateClaws && mTool.getProcessedBillon().getState().CollideCartCaissons;

			if (lockButtress)
			{
				// Only a forward-playing lock animation is paused on contact, so a reverse play is
				// not stopped here.
				if (mTool.RotateLock1.Animation.getSpeed() > 0f)
				{
					mTool.RotateLock1.Animation.pause();
                	mTool.RotateLock2.Animation.pause();
                	mTool.RotateLock3.Animation.pause();
                	mTool.RotateLock4.Animation.pause();
				}
			}

			// A rotation-only step is completed once the billon is cutting and its orientation
			// error is within the 360° tolerance. The step is then popped, the division program is
			// told, and the texts are refreshed.
			bool validRotationStepNotDone = mTool.getConsignManager().hasActiveStep()
				&& mTool.getConsignManager().getActiveStep().isRotationOnly();
			if (validRotationStepNotDone && mTool.getProcessedBillon().getState().IsCutting
				&& WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
			{
				mTool.getConsignManager().unstackStep();
				mTool.getDivisionProgram().onRotateStepPerformed();
				mTool.updateDivisionTexts();
			}
		}
        
        protected bool mAllowRotation;

		protected static readonly float C_CART_ROTATE_PLAY_SPEED = 4f;
		protected static readonly float C_CART_ROTATE_CLAWS_PLAY_SPEED = 4f;
		protected static readonly float C_CART_ROTATE_ANGLE = 4f;
    }
}
