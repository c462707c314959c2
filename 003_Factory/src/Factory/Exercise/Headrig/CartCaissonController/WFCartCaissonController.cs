/*
 * Drives the two cart caisson animations and the two claw supports from validated actions, and
 * runs the division program when autopilot is off. A shift action pulls both caissons back a short
 * bounded distance. Forward/backward actions nudge the caisson positions directly by value / 50.
 * The claw actions move the supports between a weak and a strong horizontal position. Each update
 * releases the shift bounds once both caissons have stopped, and steps the caissons toward the
 * division program's target. It also samples Claw1Caisson's position each update to start and stop
 * the caisson move sound.
 */
using UnityEngine;

using System;

namespace Factory.Exercise.Headrig.CartCaissonController
{
	public class WFCartCaissonController : WFExerciseAController<WFHeadrigTool>
	{
		/// <summary>
		/// Strong position 0.4; the weak position below is half of it, 0.2. The constructor bounds
		/// both support animations to [0.2, 0.4].
		/// </summary>
		protected static readonly float C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG = 0.4f;
		protected static readonly float C_CLAWS_SUPPORT_HORIZONTAL_POS_WEAK = C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG / 2;
		/// <summary>
		/// Evaluates to 2. It is the speed passed to play/playReverse when the supports move
		/// between weak and strong.
		/// </summary>
		protected static readonly float C_CLAWS_SUPPORT_HORIZONTAL_SPEED = 1f / 0.5f;
		/// <summary>
		/// The shift retreats each caisson by 0.05 of animation position, played backward at speed
		/// 0.2.
		/// </summary>
		protected static readonly float C_CLAWS_BACKWARD_SHIFT_DELTA = 0.05f;
		protected static readonly float C_CLAWS_BACKWARD_SHIFT_SPEED = 0.2f;
		/// <summary>
		/// Forward/backward values are divided by this before being added to the caisson position.
		/// For example, a value of 1 moves a caisson by 0.02 per event.
		/// </summary>
		protected static readonly float C_CAISSONS_SPEED_DIVISOR = 50f;
		/// <summary>
		/// The division program sends 0.4 when far from the target and 0.1 when close. After the
		/// /50 divisor these become steps of 0.008 and 0.002 per update.
		/// </summary>
		protected static readonly float C_CAISSONS_DIVISION_HIGH_SPEED = C_CLAWS_BACKWARD_SHIFT_SPEED * 2;
		protected static readonly float C_CAISSONS_DIVISION_LOW_SPEED = C_CAISSONS_DIVISION_HIGH_SPEED / 4;
		protected static readonly string C_TOOL_SND_CAISSON_MOVE = "caissonMove";
		/// <summary>
		/// The move sound stops on the third consecutive update with an unchanged position. The
		/// counter goes 0→1, then 1→2, and then the stop branch runs.
		/// </summary>
		protected static readonly int C_STOP_MOVE_DETECTION_FRAME_QUANTITY = 2;
		/// <summary>
		/// Sentinel for "no position sampled yet". The first update after construction only records
		/// the position.
		/// </summary>
		protected static readonly float C_ANIM_POS_NULL_VALUE = -100f;

		/// <summary>
		/// Set by a shift action and cleared only by a nonzero caisson command. While it is true,
		/// further shift actions are ignored, even after update has removed the bounds.
		/// </summary>
		protected bool mShifted;
		/// <summary>
		/// True while the caisson move sound is playing.
		/// </summary>
		protected bool mIsMoving;
		protected float mLastAnimPos;
		protected int mUnchangedAnimPosFrameQuantity;

		public WFCartCaissonController( WFHeadrigTool pTool ) : base( pTool )
		{
			mIsMoving = false;
			mLastAnimPos = C_ANIM_POS_NULL_VALUE;
			mUnchangedAnimPosFrameQuantity = 0;

			// Both supports are paused and bounded to [weak, strong] with FORCE_NEAREST, then
			// placed at strong. They therefore start in the strong position.
			mTool.Claw1Support.Animation.pause();
			mTool.Claw2Support.Animation.pause();
			mTool.Claw1Support.Animation.setPosBounds( C_CLAWS_SUPPORT_HORIZONTAL_POS_WEAK, C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG, Quarevo.Animations.MbAnimation.MbPosBoundsMode.FORCE_NEAREST );
			mTool.Claw2Support.Animation.setPosBounds( C_CLAWS_SUPPORT_HORIZONTAL_POS_WEAK, C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG, Quarevo.Animations.MbAnimation.MbPosBoundsMode.FORCE_NEAREST );
			mTool.Claw1Support.Animation.setPositionImmediately( C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG );
			mTool.Claw2Support.Animation.setPositionImmediately( C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG );
		}

		/// <summary>
		/// Strong plays the supports forward toward the 0.4 upper bound; weak plays them in reverse
		/// toward the 0.2 lower bound.
		/// </summary>
		protected void setClawsHorizontalPosStrong( bool pStrong )
		{
			if( pStrong == true )
			{
				mTool.Claw1Support.Animation.play( C_CLAWS_SUPPORT_HORIZONTAL_SPEED );
				mTool.Claw2Support.Animation.play( C_CLAWS_SUPPORT_HORIZONTAL_SPEED );
			}
			else
			{
				mTool.Claw1Support.Animation.playReverse( C_CLAWS_SUPPORT_HORIZONTAL_SPEED );
				mTool.Claw2Support.Animation.playReverse( C_CLAWS_SUPPORT_HORIZONTAL_SPEED );
			}
		}

		/// <summary>
		/// Only Claw1Support is read. This class always commands both supports with the same calls.
		/// </summary>
		public bool isClawsHorizontalPosStrong()
		{
			if( mTool.Claw1Support.Animation.getPosition() >= C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG )
				return true;
			else
				return false;
		}

		protected override void onValidatedEventImpl( Application.WFAction pAction, float pValue, Application.WFEventSender pSender )
		{
			// The division program's internal action is remapped so that it takes the same
			// all-caissons branch as the operator action.
			if( pAction == Application.WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD )
				pAction = Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD;

			if( pAction == Application.WFAction.ACT_CART_SHIFT )
			{
				if( mShifted == false )
				{
					setClawsPosBoundsEnabled( true );
					mShifted = true;
				}
			}
			else if( pAction == Application.WFAction.ACT_CART_CLAWS_POS_STRONG )
			{
				setClawsHorizontalPosStrong( true );
			}
			else if( pAction == Application.WFAction.ACT_CART_CLAWS_POS_WEAK )
			{
				setClawsHorizontalPosStrong( false );
			}
			else if( pAction == Application.WFAction.ACT_CART_CLAWS_POS_TOGGLE )
			{
				setClawsHorizontalPosStrong( !isClawsHorizontalPosStrong() );
			}
			else if( pAction == Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
				pAction == Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
				pAction == Application.WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD ||
				pAction == Application.WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV ||
				pAction == Application.WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD ||
				pAction == Application.WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV )
			{
				// The INV variants negate the value, so 0.5 on CAISSON_1_INV moves caisson 1 by
				// -0.5 / 50 = -0.01.
				float forwardSpeed = pValue;
				if( pAction == Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
					pAction == Application.WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV ||
					pAction == Application.WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV )
				{
					forwardSpeed = -pValue;
				}

				// A zero value changes nothing and leaves an ongoing shift active.
				if( forwardSpeed != 0 )
				{
					// A real caisson move cancels the shift first: the caissons are paused and
					// unbounded so the new position is not clamped to the shift range.
					if( mShifted == true )
					{
						mShifted = false;
						setClawsPosBoundsEnabled( false );
					}

					// The ALL actions fall into both of the following blocks, so the two caissons
					// move by the same step.
					if( pAction == Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
						pAction == Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
						pAction == Application.WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD ||
						pAction == Application.WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV )
					{
						mTool.Claw1Caisson.Animation.setPosition( mTool.Claw1Caisson.Animation.getPosition() + forwardSpeed / C_CAISSONS_SPEED_DIVISOR );
					}
					if( pAction == Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
						pAction == Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
						pAction == Application.WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD ||
						pAction == Application.WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV )
					{
						mTool.Claw2Caisson.Animation.setPosition( mTool.Claw2Caisson.Animation.getPosition() + forwardSpeed / C_CAISSONS_SPEED_DIVISOR );
					}
				}
			}
		}

		public bool isShifted()
		{
			return mShifted;
		}

		/// <summary>
		/// Enabling bounds each caisson between its current position minus 0.05 and its current
		/// position, then plays it backward at 0.2. For example, a caisson at 0.30 retreats within
		/// [0.25, 0.30]. Only Claw1Caisson's bounds state guards both caissons.
		/// </summary>
		protected void setClawsPosBoundsEnabled( bool pIsEnabled )
		{
			if( pIsEnabled == true )
			{
				if( mTool.Claw1Caisson.Animation.isPosBoundsEnabled() == false )
				{
					mTool.Claw1Caisson.Animation.setPosBounds( mTool.Claw1Caisson.Animation.getPosition() - C_CLAWS_BACKWARD_SHIFT_DELTA, mTool.Claw1Caisson.Animation.getPosition(), Quarevo.Animations.MbAnimation.MbPosBoundsMode.FORCE_NEAREST );
					mTool.Claw2Caisson.Animation.setPosBounds( mTool.Claw2Caisson.Animation.getPosition() - C_CLAWS_BACKWARD_SHIFT_DELTA, mTool.Claw2Caisson.Animation.getPosition(), Quarevo.Animations.MbAnimation.MbPosBoundsMode.FORCE_NEAREST );
					mTool.Claw1Caisson.Animation.play( -C_CLAWS_BACKWARD_SHIFT_SPEED );
					mTool.Claw2Caisson.Animation.play( -C_CLAWS_BACKWARD_SHIFT_SPEED );
				}
			}
			else
			{
				// Disabling pauses before unbounding, so the caissons stay where they are.
				if( mTool.Claw1Caisson.Animation.isPosBoundsEnabled() == true )
				{
					mTool.Claw1Caisson.Animation.pause();
					mTool.Claw2Caisson.Animation.pause();
					mTool.Claw1Caisson.Animation.unsetPosBounds();
					mTool.Claw2Caisson.Animation.unsetPosBounds();
				}
			}
		}

		public override void update()
		{
			base.update();

			// Once both caisson animations report zero speed, the shift bounds are removed.
			// mShifted itself stays true.
			if( mShifted == true && mTool.Claw1Caisson.Animation.getSpeed() == 0 && mTool.Claw2Caisson.Animation.getSpeed() == 0 )
			{
				setClawsPosBoundsEnabled( false );
			}

			// The division program only runs while autopilot is disabled.
			if( isAutopilotEnabled() == false )
				applyDivisionProgram();

			// Movement detection for the sound follows Claw1Caisson alone.
			float currentAnimPos = mTool.Claw1Caisson.Animation.getPosition();
			if( mLastAnimPos == C_ANIM_POS_NULL_VALUE )
			{
				mIsMoving = false;
				mLastAnimPos = currentAnimPos;
				mUnchangedAnimPosFrameQuantity = 0;
			}
			else if( mLastAnimPos == currentAnimPos )
			{
				if( mUnchangedAnimPosFrameQuantity < C_STOP_MOVE_DETECTION_FRAME_QUANTITY )
				{
					mUnchangedAnimPosFrameQuantity++;
				}
				else if( mIsMoving == true )
				{
					// Fin de déplacement
					mTool.getSoundManager().getSound( C_TOOL_SND_CAISSON_MOVE ).stop();
					mIsMoving = false;
				}
			}
			else
			{
				// Animation des caissons
				mLastAnimPos = currentAnimPos;
				mUnchangedAnimPosFrameQuantity = 0;

				// The first changed position after a stop starts the sound once; mIsMoving
				// prevents a restart on every frame.
				if( mIsMoving == false )
				{
					// Début de déplacement
					mTool.getSoundManager().getSound( C_TOOL_SND_CAISSON_MOVE ).play();
					mIsMoving = true;
				}
			}
		}

		/// <summary>
		/// This acts only for a valid, locked billon with a positive command that is not yet
		/// applied. Each update sends one internal all-caissons step toward the target: high speed,
		/// then low speed within 50 mm. When the remaining distance falls within the global
		/// tolerance, it logs the command and calls onApplyed, which ends the stepping until
		/// isApplyed turns false again.
		/// </summary>
		protected void applyDivisionProgram()
		{
			WFHeadrigBillon processedBillon = mTool.getProcessedBillon();
			if( processedBillon != null )
			{
				if( processedBillon.isValid() == true )
				{
					if( processedBillon.isLocked() == true )
					{
						float uiCommand = mTool.getDivisionProgram().getCurrentCommand();
						if( uiCommand > 0 && mTool.getDivisionProgram().isApplyed() == false )
						{
							bool hasError;
							// A getDeltaPosition error (no cut reference in flottant mode) skips
							// the step for this update.
							float deltaPosition = getDeltaPosition( uiCommand, mTool.getDivisionProgram().getMode() == WFHeadrigDivisionProgram.WFMode.WF_FLOTTANT, mTool.getRefDistanceMM(), out hasError );
							if( hasError == false )
							{
								var deltaPositionAbs = Math.Abs( deltaPosition );
								if( deltaPositionAbs > WFConstants.C_GLOBAL_POSITION_TOLERANCE )
								{
									float speed = C_CAISSONS_DIVISION_HIGH_SPEED;
									if( deltaPositionAbs <= 50 * WFConstants.C_MM_TO_UNITY )
									{
										speed = C_CAISSONS_DIVISION_LOW_SPEED;
									}

									// A positive delta sends a positive, forward speed and a
									// negative delta a negative one. The sign follows (reference −
									// target).
									if( deltaPosition > 0.0f )
									{
										checkAndSendIfValid( Application.WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD, speed, Application.WFEventSender.INTERNAL );
									}
									else if( deltaPosition < 0.0f )
									{
										checkAndSendIfValid( Application.WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD, -speed, Application.WFEventSender.INTERNAL );
									}
								}
								else
								{
									Quarevo.Logger.MbLogger.LogInfo( "Applying division program command with value " + uiCommand + " mm in " + mTool.getDivisionProgram().getMode() + " mode" );
									mTool.getDivisionProgram().onApplyed();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Computes the same delta as applyDivisionProgram, using the division program's current
		/// command and mode.
		/// </summary>
		protected float getDeltaPositionFromDivisionProgram( out bool pHasError )
		{
			return getDeltaPosition(
				mTool.getDivisionProgram().getCurrentCommand(),
				mTool.getDivisionProgram().getMode() == WFHeadrigDivisionProgram.WFMode.WF_FLOTTANT,
				mTool.getRefDistanceMM(),
				out pHasError );
		}


		/// <summary>
		/// Fixed mode returns (ref − command) mm converted to Unity units: ref 120, command 100
		/// gives 20 mm. Flottant mode targets cutReference − command − saw thickness: cutRef 300,
		/// command 100 and thickness 5 give 195, so ref 250 yields 55 mm. Flottant mode needs a
		/// processed billon; without a cut reference it returns 0 and sets pHasError.
		/// </summary>
		public float getDeltaPosition( float pCommand, bool pIsFlottant, float pCurrentRef, out bool pHasError )
		{
			pHasError = false;
			if( pIsFlottant == true )
			{
				WFHeadrigBillon processedBillon = mTool.getProcessedBillon();
				if( processedBillon.hasCutReference() == false )
				{
					pHasError = true;
					return 0f;
				}

				float cutReference = processedBillon.getCutReference();
				return (pCurrentRef - (cutReference - pCommand - mTool.getStation().getSawTickness()) ) * WFConstants.C_MM_TO_UNITY;
			}
			else
			{
				return (pCurrentRef - pCommand) * WFConstants.C_MM_TO_UNITY;
			}
		}
	}
}
