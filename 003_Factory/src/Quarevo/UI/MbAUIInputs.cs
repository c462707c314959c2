/*
 * Base for input sources that turn Unity mouse state into Coherent UI mouse events. Subclasses
 * implement update to find a view and a pixel position, then call forwardMouseEventToView.
 */
using UnityEngine;
using Coherent.UI;

namespace Quarevo.UI
{
    public abstract class MbAUIInputs : MbIUIInputs
    {
        /// <summary>
        /// Last hover position sent. Only the no-button branch reads and updates it, and it starts
        /// at (0,0), so a first hover exactly at (0,0) sends nothing.
        /// </summary>
        protected Vector2 mLastMouseCoordinates;
        protected MbAUIInputs()
        {
            mLastMouseCoordinates = new Vector2();
        }

        /// <summary>
        /// Compute all inputs events
        /// </summary>
        public abstract void update();

        /// <summary>
        /// Sends at most one event per call, chosen in a fixed priority: presses on left, right and
        /// middle, then releases in the same order, then held buttons as a move carrying that
        /// button. If left and right go down in the same frame, only the left press is sent.
        /// </summary>
        protected void forwardMouseEventToView(CoherentUIView pView, Vector2 pMouseCoordinates)
        {
            MouseEventData lMouseEvent = new MouseEventData();
            // The cast truncates toward zero, so 12.9 becomes 12.
            lMouseEvent.X = (int)(pMouseCoordinates.x);
            lMouseEvent.Y = (int)(pMouseCoordinates.y);

            if (Input.GetMouseButtonDown(0))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseDown;
                lMouseEvent.Button = MouseEventData.MouseButton.Left;
            }
            else if (Input.GetMouseButtonDown(1))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseDown;
                lMouseEvent.Button = MouseEventData.MouseButton.Right;
            }
            else if (Input.GetMouseButtonDown(2))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseDown;
                lMouseEvent.Button = MouseEventData.MouseButton.Middle;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseUp;
                lMouseEvent.Button = MouseEventData.MouseButton.Left;
            }
            else if (Input.GetMouseButtonUp(1))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseUp;
                lMouseEvent.Button = MouseEventData.MouseButton.Right;
            }
            else if (Input.GetMouseButtonUp(2))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseUp;
                lMouseEvent.Button = MouseEventData.MouseButton.Middle;
            }
            else if (Input.GetMouseButton(0))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseMove;
                lMouseEvent.Button = MouseEventData.MouseButton.Left;
            }
            else if (Input.GetMouseButton(1))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseMove;
                lMouseEvent.Button = MouseEventData.MouseButton.Right;
            }
            else if (Input.GetMouseButton(2))
            {
                lMouseEvent.Type = MouseEventData.EventType.MouseMove;
                lMouseEvent.Button = MouseEventData.MouseButton.Middle;
            }
            else
            {
                // With no button active, a plain move is sent only when the position has changed,
                // so a still mouse produces no events.
                if (pMouseCoordinates != mLastMouseCoordinates)
                {
                    lMouseEvent.Type = MouseEventData.EventType.MouseMove;
                    lMouseEvent.Button = MouseEventData.MouseButton.NoButton;
                    pView.View.MouseEvent(lMouseEvent);
                    mLastMouseCoordinates = pMouseCoordinates;
                }

                return;
            }
            pView.View.MouseEvent(lMouseEvent);
        }
    }
}
