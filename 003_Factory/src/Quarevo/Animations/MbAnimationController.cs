/*
 * Keeps an MbAnimation inside a [StartPosition, EndPosition] window of normalized time and reports
 * its state. Construction and setBounds pause the animation at the start bound; onUpdate, when
 * called, snaps it back to the bound it passed and pauses it there.
 */
namespace Quarevo.Animations {
public class MbAnimationController {
	public enum MbState {PAUSE_AT_START, PAUSE_AT_END, PAUSE, RUNNING}
	public MbAnimation Object        {get; protected set;}
	public float       StartPosition {get; protected set;}
	public float       EndPosition   {get; protected set;}

	public MbAnimationController (MbAnimation pObject) : this(pObject, 0.0f, 1.0f) {}

	public MbAnimationController (MbAnimation pObject, float pStartPosition, float pEndPosition) {
		Object = pObject;
		setBounds(pStartPosition, pEndPosition);
	}

	public void setBounds (float pStartPosition, float pEndPosition) {
		// A reversed range collapses to one point, e.g. (0.8, 0.2) becomes [0.8, 0.8].
		if (pEndPosition < pStartPosition) {pEndPosition = pStartPosition;}
		StartPosition = pStartPosition;
		EndPosition   = pEndPosition;
		pauseAtPosition(StartPosition);
	}

	public MbState onUpdate () {
		float lPosition = Object.getPosition();
		float lSpeed    = Object.getSpeed();
		if (lPosition < StartPosition) {
			pauseAtPosition(StartPosition);
			return MbState.PAUSE_AT_START;
		}
		if (lPosition > EndPosition) {
			pauseAtPosition(EndPosition);
			return MbState.PAUSE_AT_END;
		}
		if (lSpeed == 0.0f) {
			// Exact float equality, so a paused position slightly off a bound reports PAUSE.
			if (lPosition == StartPosition) {return MbState.PAUSE_AT_START;}
			if (lPosition == EndPosition) {return MbState.PAUSE_AT_END;}
			return MbState.PAUSE;
		}
		return MbState.RUNNING;
	}

	/// <summary>
	/// Speed is zeroed first so the new position holds, and sample applies the pose right away.
	/// </summary>
	protected void pauseAtPosition (float pPosition) {
		Object.pause();
		Object.setPosition(pPosition);
		Object.sample();
	}

}

} // namespace Quarevo.Animations
