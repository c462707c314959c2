/*
 * Shows an object's bounds as a transparent cube, in world or local space, and rebuilds the cube
 * when the bounds, colour or mode change beyond a small tolerance. The cube hangs under a holder
 * GameObject that Start creates and OnDestroy removes; Update calls the two in that order to
 * rebuild it.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
	public class MbDrawBoundsComponent : MonoBehaviour 
	{ 
		public enum DrawOption
		{
			B_LOCAL,
			B_WORLD
		}
		
		public DrawOption	mDrawOption				= DrawOption.B_WORLD;
		public Color		mWorldBoundsColor		= new Color(1, 0, 0, 0.5f);
		public Color		mLocalBoundsColor		= new Color(0, 1, 0, 0.5f);
		private GameObject	mCube					= null;
		private DrawOption	mLastDrawOption;
		private Bounds		mLastBounds;
		private Color		mLastColor;

		public void Start()
		{
			GameObject	oGameObject 			= gameObject;
			mLastBounds							= getTargetBounds(mDrawOption);
			mLastColor							= getBoundsColor(mDrawOption);
			mLastDrawOption						= mDrawOption;
			mCube								= new GameObject();
			mCube.name							= oGameObject.name + ":BOUNDS";
			GameObject oBoundsGameObject		= MbPrimitives.BuildTransparentCubeFromBounds(mCube.name + ":" + mDrawOption.ToString(), mLastBounds, mLastColor, mLastColor.a, mCube, null);
			// The collider on the built cube is removed at once, so the helper shape carries no
			// collider.
			DestroyImmediate( oBoundsGameObject.GetComponent<Collider>() );
		}
		
		public void Update() 
		{			
			Bounds	oCurBounds		= getTargetBounds(mDrawOption);
			Color	oCurColor		= getBoundsColor(mDrawOption);
			if( !MbMathTools.IsEqual(oCurBounds.center, mLastBounds.center, MbMathTools.C_EPSILON) ||
				!MbMathTools.IsEqual(oCurBounds.size, mLastBounds.size, MbMathTools.C_EPSILON) ||
				!MbMathTools.IsEqual(oCurColor, mLastColor, MbMathTools.C_EPSILON) ||
				mLastDrawOption != mDrawOption
			)
			{
				// OnDestroy runs first so the old holder is gone before Start makes a new one.
				OnDestroy();
				Start();
			}
			// In local mode the holder copies the object's position, rotation and lossy scale
			// every frame, so the local-space cube follows it; in world mode the holder is left
			// where it is.
			if(mDrawOption == DrawOption.B_LOCAL)
			{
				mCube.transform.position	= gameObject.transform.position;
				mCube.transform.rotation	= gameObject.transform.rotation;
				mCube.transform.localScale	= gameObject.transform.lossyScale;
			}
		}
		
		protected Bounds getTargetBounds(DrawOption pOption)
		{
			if(mDrawOption == DrawOption.B_WORLD)
			{
				return MbGameObjectTools.GetBounds(gameObject);
			}
			else
			{
				return MbGameObjectTools.GetLocalBounds(gameObject);
			}
		}
		
		protected Color getBoundsColor(DrawOption pOption)
		{
			if(mDrawOption == DrawOption.B_WORLD)
			{
				return mWorldBoundsColor;
			}
			else
			{
				return mLocalBoundsColor;
			}
		}
		
		public void OnDestroy()
		{
			MbGameObjectTools.Destroy(ref mCube);
		}
	}
}
