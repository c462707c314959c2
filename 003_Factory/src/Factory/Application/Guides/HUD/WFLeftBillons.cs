/*
 * Shows one integer as grey 3D text on the HUD, right-anchored and turned 90 degrees about Y, on a
 * root object moved by a fixed offset. The constructor builds and registers the root, then creates
 * and styles the text, then sets layers. Afterwards synchronize only swaps the displayed number.
 * Every method checks mObject first, so a failed build leaves an inert guide.
 */
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFLeftBillons : WFHUDGuide
    {
        public WFLeftBillons()
        {
            mObject = MbGameObjectTools.BuildGameObject("LeftBillonRoot");

            if (mObject != null)
            {
                register(true);

                GameObject goLeftBillon = create3DText("leftBillons_text");
                mTextMesh = goLeftBillon.GetComponent<TextMesh>();
                mTextMesh.text = "0";
                mTextMesh.fontStyle = FontStyle.Normal;
                mTextMesh.fontSize = 15;
                mTextMesh.anchor = TextAnchor.MiddleRight;
                mTextMesh.color = WFConstants.C_DEFAULT_GRAY;
                mTextMesh.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));

                setLayer();
            }
            // Runs even when the root failed to build; addRelativePosition then does nothing.
            addRelativePosition(0.41f, -0.60f);
        }

        protected void addRelativePosition(float pX, float pY)
        {
            if (mObject != null)
            {
                // The offset is added to the current local position, so repeated calls accumulate.
                // X is kept, pX moves Y and pY moves Z; the constructor's call shifts Y by 0.41
                // and Z by -0.60.
                mObject.transform.localPosition = mObject.transform.localPosition + new Vector3(0f, pX, pY);
            }
        }

        public void synchronize(int pLeftCount)
        {
            if (mObject == null)
                return;

            // Plain decimal text with no padding or unit, e.g. 7 shows "7".
            mTextMesh.text = pLeftCount.ToString();
        }

        protected TextMesh mTextMesh;
    }
}
