/*
 * Wraps a gauge mesh whose shader reads a fill level and a full color. The constructor picks the
 * color or texture gauge shader, makes the empty color fully transparent and sets the level to 0.
 * Afterwards, setLevel jumps straight to a value, while updateLevelSmoothly moves a small step per
 * call, so callers repeat it to animate. The level lives only in the renderer's material, so the
 * class keeps no state of its own.
 */
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFGauge
    {
        public enum WFType{
            T_COLOR,
            T_TEXTURE,
        }
        
        protected static readonly string C_SHADER_COLOR = "Quarevo/Factory/Gauge Color";
        protected static readonly string C_SHADER_TEXTURE = "Quarevo/Factory/Gauge Texture";
        protected static readonly string C_FIELD_LEVEL = "_Level";
        protected static readonly string C_FIELD_FULL_COLOR = "_FullColor";
        protected static readonly float C_ANIM_SMOOTH_DELTA = 0.01f;

        private GameObject mObject;

        public WFGauge(GameObject pObject) : this(pObject, WFType.T_COLOR)
        {
            
        }

        public WFGauge(GameObject pObject, WFType pType)
        {
            mObject = pObject;
            
            // pType == 0 is T_COLOR, the first enum member; any other value selects the texture
            // shader.
            MbGameObjectTools.SetShader(mObject, pType == 0 ? C_SHADER_COLOR : C_SHADER_TEXTURE);
            
            setEmptyColor(new Color(0, 0, 0, 0));
            setLevel(0);
        }

        public void setEmptyColor(Color pEmptyColor)
        {
            mObject.GetComponent<Renderer>().material.color = pEmptyColor;
        }

        public void setFullColor(Color pFullColor)
        {
            mObject.GetComponent<Renderer>().material.SetColor(C_FIELD_FULL_COLOR, pFullColor);
        }

        public void setLevel(float pLevel)
        {
            mObject.GetComponent<Renderer>().material.SetFloat(C_FIELD_LEVEL, pLevel);
        }

        public float getLevel()
        {
            return mObject.GetComponent<Renderer>().material.GetFloat(C_FIELD_LEVEL);
        }

        /// <summary>
        /// Moves at most 0.01 per call and snaps once within 0.01 of the target; going from 0.20 to
        /// 0.50 takes about thirty calls.
        /// </summary>
        public void updateLevelSmoothly(float pLevel)
        {
            float lCurrentLevel = getLevel();
            float lDiff = pLevel - lCurrentLevel;
            if (MbMathTools.IsEqual(lDiff, 0, C_ANIM_SMOOTH_DELTA))
            {
                setLevel(pLevel);
            }
            else if (lDiff > 0)
            {
                setLevel(lCurrentLevel + C_ANIM_SMOOTH_DELTA);
            }
            else
            {
                setLevel(lCurrentLevel - C_ANIM_SMOOTH_DELTA);
            }
        }
    }
}
