/*
 * Holds a grid of voxels for one object, keyed by a flat index, together with a GameObject that
 * carries its mesh and material. The constructor fills the grid with solid voxels, skipping cells
 * inside static regions, and then flags border voxels. The dig methods clear voxels below a height
 * or depth field taken from a texture or a function, recording sub-voxel distances on the first
 * surviving layer. The two recalc passes spread those fractional distances sideways to voxels next
 * to cleared cells, and the border methods keep the list of exposed solid voxels current, fully or
 * incrementally.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quarevo.Rendering
{
	/// <summary>
	/// A plain class, not a component: it creates mObject itself, and destroy is the method here
	/// that removes it.
	/// </summary>
	public class MbVoxelizedObject
	{
		public string		mName;
		/// <summary>
		/// Grid dimensions in voxels; the flat key of a voxel is z*mWidth*mHeight + y*mWidth + x.
		/// </summary>
		public int			mWidth;
		public int			mHeight;
		public int			mDepth;
		/// <summary>
		/// World-space extent of the grid, divided by (count − 1) per axis to get mVoxelSize.
		/// </summary>
		public Vector3		mSize;
		public Color32		mMeshBaseColor;
		public Texture2D	mColorTexture;
		public Texture2D	mHardnessTexture;
		
		public GameObject	mObject;
		/// <summary>
		/// Only cells outside every static region have an entry, so lookups by key can miss;
		/// getVoxel returns null then.
		/// </summary>
		public Dictionary<int, MbVoxelAttributes> 	mData;

		/// <summary>
		/// Spacing between neighbouring voxels in world units, set once in the constructor.
		/// </summary>
		public Vector3						mVoxelSize;
		/// <summary>
		/// Each entry is {x, y, z, key} of a solid voxel flagged as on the border.
		/// </summary>
		public List<int[]>					mOnBorderVoxelsId;
		public List<MbStaticVoxelsRegion>	mStaticRegions;

		public MbVoxelizedObject(	string						pName,
									int							pWidth,
									int							pHeight,
									int							pDepth,
									Vector3						pSize,
									Color32						pMeshBaseColor,
									Texture2D					pColorTexture,
									Texture2D					pHardnessTexture,
									bool						pInitialState,
									List<MbStaticVoxelsRegion>	pStaticRegions)
		{
			mName				= pName;
			mWidth				= pWidth;
			mHeight				= pHeight;
			mDepth				= pDepth;
			mSize				= pSize;
			mMeshBaseColor		= pMeshBaseColor;
			mColorTexture		= pColorTexture;
			mHardnessTexture	= pHardnessTexture;
			mStaticRegions		= pStaticRegions;
			mObject				= null;
			mOnBorderVoxelsId	= new List<int[]>();

			// n voxels span the size as lattice points with n − 1 gaps: width 11 and size.x 5 give
			// a spacing of 0.5.
			mVoxelSize	= new Vector3(mSize.x / (mWidth  - 1), mSize.y / (mHeight - 1), mSize.z / (mDepth  - 1));
			mData		= new Dictionary<int, MbVoxelAttributes>();
			
			// Voxels must exist before border flags are computed, since the refresh reads
			// neighbours from mData.
			createVoxels();
			refreshOnBorderFlagsFull();
			
			// The mesh starts empty; a converter's updateMesh fills it later through the
			// MeshFilter.
			Material oMaterial 		= MbMaterialTools.CreateDiffuse(mMeshBaseColor, pColorTexture);
			mObject					= new GameObject(mName);
			mObject.AddComponent<MeshFilter>();
			mObject.GetComponent<MeshFilter>().mesh		= new Mesh();
			mObject.AddComponent<MeshRenderer>();
			mObject.GetComponent<Renderer>().material	= oMaterial;	
		}
		
		/// <summary>
		/// Adds a solid voxel for each cell not inside a static region; Dictionary.Add throws on an
		/// existing key, so this can only run on an empty mData.
		/// </summary>
		public void createVoxels()
		{
			for( int z = 0; z < mDepth; ++z )
			{
				for( int y = 0; y < mHeight; ++y )
				{
					for( int x = 0; x < mWidth; ++x )
					{
						if( !testVoxelBelongsToOneOfTheStaticRegions( x, y, z ) )
						{
							// Key example: width 4, height 3 and cell (1, 2, 1) give 12 + 8 + 1 =
							// 21.
							mData.Add( z * mWidth * mHeight + y * mWidth + x, new MbVoxelAttributes( x, y, z, true ) ); 
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns true as soon as any region claims the cell; with an empty region list, every
		/// cell is dynamic.
		/// </summary>
		public bool testVoxelBelongsToOneOfTheStaticRegions( int pVoxelX, int pVoxelY, int pVoxelZ )
		{
			foreach( MbStaticVoxelsRegion oRegion in mStaticRegions )
			{
				if( oRegion.testVoxelBelongsToRegion( pVoxelX, pVoxelY, pVoxelZ ) )
				{
					return true;
				}
			}
			return false;
		}
		
		public void destroy()
		{
			MbGameObjectTools.DestroyImmediate( ref mObject );
		}
		
		/// <summary>
		/// Uses the indexer, so unlike getVoxel it throws KeyNotFoundException for a key with no
		/// entry, such as a static cell.
		/// </summary>
		public MbVoxelAttributes getVoxemData(int pX, int pY, int pZ)
		{
			return mData[pZ * mWidth * mHeight + pY * mWidth + pX];
		}
		
		/// <summary>
		/// For each solid voxel whose left, right, back or front neighbour is empty, looks
		/// diagonally at the voxel below that empty neighbour, else at the one above. If that
		/// diagonal voxel is solid, the x or z distance is lowered to dist.y / (dist.y + (1 −
		/// diag.y)). The pass reads only y distances and writes only x and z, so the dictionary's
		/// iteration order does not change the result.
		/// </summary>
		public void recalcDistXZBasedOnDistY()
		{
			foreach(KeyValuePair<int, MbVoxelAttributes> oItem in mData)
			{
				MbVoxelAttributes	oVoxel	= (MbVoxelAttributes)oItem.Value;
				
				if( oVoxel.mState )
				{
					// A copy taken before any write, so every neighbour test below uses the
					// voxel's original distances.
					Vector3	oDist			= oVoxel.mDistToSurface;
					int		nVoxelIndex		= oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX;
					int		oOtherIndex;
					float 	oOtherDist;
					bool	bSkipTop;
					
					// Left Neighbour
					if( oVoxel.mVoxelX > 0 )
					{
						// oOtherIndex keeps the empty neighbour's key, so the diagonal cells below
						// and above it are one row (mWidth) away.
						MbVoxelAttributes oLeft = getVoxel( oOtherIndex = nVoxelIndex - 1 );
						if( oLeft != null && !oLeft.mState )
						{
							bSkipTop = false;
							if( oVoxel.mVoxelY > 0 )
							{
								MbVoxelAttributes oBot = getVoxel( oOtherIndex - mWidth );
								if( oBot != null && oBot.mState )
								{
									// Example: an own y distance of 0.2 and a diagonal's 0.6 give
									// 0.2 / (0.2 + 0.4) ≈ 0.33; the Min keeps the smaller of this
									// and the current x distance.
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oBot.mDistToSurface.y));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
									// Once the lower diagonal has been used, the upper one is not
									// tested for this neighbour.
									bSkipTop					= true;
								}
							}
							if( !bSkipTop && oVoxel.mVoxelY < mHeight - 1 )
							{
								MbVoxelAttributes oTop = getVoxel( oOtherIndex + mWidth );
								if( oTop != null && oTop.mState )
								{
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oTop.mDistToSurface.y));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
								}
							}
						}
					}
					
					// Right Neighbour
					if( oVoxel.mVoxelX < mWidth - 1 )
					{
						MbVoxelAttributes oRight = getVoxel( oOtherIndex = nVoxelIndex + 1 );
						if( oRight != null && !oRight.mState )
						{
							bSkipTop = false;
							if( oVoxel.mVoxelY > 0 )
							{
								MbVoxelAttributes oBot = getVoxel( oOtherIndex - mWidth );
								if( oBot != null && oBot.mState )
								{
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oBot.mDistToSurface.y));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
									bSkipTop					= true;
								}
							}
							if( !bSkipTop && oVoxel.mVoxelY < mHeight - 1 )
							{
								MbVoxelAttributes oTop = getVoxel( oOtherIndex + mWidth );
								if( oTop != null && oTop.mState )
								{
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oTop.mDistToSurface.y));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
								}
							}
						}
					}
					
					// Back Neighbour
					if( oVoxel.mVoxelZ > 0 )
					{
						// One z slice is mWidth*mHeight keys, so this is the neighbour at z − 1.
						MbVoxelAttributes oBack = getVoxel( oOtherIndex = nVoxelIndex - mWidth * mHeight );
						if( oBack != null && !oBack.mState )
						{
							bSkipTop = false;
							if( oVoxel.mVoxelY > 0 )
							{
								MbVoxelAttributes oBot = getVoxel( oOtherIndex - mWidth );
								if( oBot != null && oBot.mState )
								{
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oBot.mDistToSurface.y));
									oVoxel.mDistToSurface.z		= Mathf.Min( oVoxel.mDistToSurface.z, oOtherDist );
									bSkipTop					= true;
								}
							}
							if( !bSkipTop && oVoxel.mVoxelY < mHeight - 1 )
							{
								MbVoxelAttributes oTop = getVoxel( oOtherIndex + mWidth );
								if( oTop != null && oTop.mState )
								{
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oTop.mDistToSurface.y));
									oVoxel.mDistToSurface.z		= Mathf.Min( oVoxel.mDistToSurface.z, oOtherDist );
								}
							}
						}
					}
					
					// Front Neighbour
					if( oVoxel.mVoxelZ < mDepth - 1 )
					{
						MbVoxelAttributes oFront = getVoxel( oOtherIndex = nVoxelIndex + mWidth * mHeight );
						if( oFront != null && !oFront.mState )
						{
							if( oVoxel.mVoxelY > 0 )
							{
								MbVoxelAttributes oBot = getVoxel( oOtherIndex - mWidth );
								if( oBot != null && oBot.mState )
								{
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oBot.mDistToSurface.y));
									oVoxel.mDistToSurface.z		= Mathf.Min( oVoxel.mDistToSurface.z, oOtherDist );
									// The front test is the last one for this voxel, so continue
									// here has the same effect as the bSkipTop flag in the other
									// three blocks.
									continue;
								}
							}
							if( oVoxel.mVoxelY < mHeight - 1 )
							{
								MbVoxelAttributes oTop = getVoxel( oOtherIndex + mWidth );
								if( oTop != null && oTop.mState )
								{
									oOtherDist					= oDist.y / (oDist.y + (1.0f - oTop.mDistToSurface.y));
									oVoxel.mDistToSurface.z		= Mathf.Min( oVoxel.mDistToSurface.z, oOtherDist );
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Same scheme as recalcDistXZBasedOnDistY with the roles swapped: empty neighbours along x
		/// or y, diagonal cells at z − 1 (tested first) and then z + 1, and the z distance feeding
		/// the ratio. It reads only z and writes only x and y, so order again does not matter.
		/// </summary>
		public void recalcDistXYBasedOnDistZ()
		{
			foreach(KeyValuePair<int, MbVoxelAttributes> oItem in mData)
			{
				MbVoxelAttributes	oVoxel	= (MbVoxelAttributes)oItem.Value;
				
				if( oVoxel.mState )
				{
					Vector3	oDist			= oVoxel.mDistToSurface;
					int		nVoxelIndex		= oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX;
					int		oOtherIndex;
					float 	oOtherDist;
					bool	bSkipFront;
					
					// Left Neighbour
					if( oVoxel.mVoxelX > 0 )
					{
						MbVoxelAttributes oLeft = getVoxel( oOtherIndex = nVoxelIndex - 1 );
						if( oLeft != null && !oLeft.mState )
						{
							bSkipFront = false;
							if( oVoxel.mVoxelZ > 0 )
							{
								MbVoxelAttributes oBack = getVoxel( oOtherIndex - mWidth * mHeight );
								if( oBack != null && oBack.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oBack.mDistToSurface.z));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
									bSkipFront					= true;
								}
							}
							if( !bSkipFront && oVoxel.mVoxelZ < mDepth - 1 )
							{
								MbVoxelAttributes oFront = getVoxel( oOtherIndex + mWidth * mHeight );
								if( oFront != null && oFront.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oFront.mDistToSurface.z));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
								}
							}
						}
					}
					
					// Right Neighbour
					if( oVoxel.mVoxelX < mWidth - 1 )
					{
						MbVoxelAttributes oRight = getVoxel( oOtherIndex = nVoxelIndex + 1 );
						if( oRight != null && !oRight.mState )
						{
							bSkipFront = false;
							if( oVoxel.mVoxelZ > 0 )
							{
								MbVoxelAttributes oBack = getVoxel( oOtherIndex - mWidth * mHeight );
								if( oBack != null && oBack.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oBack.mDistToSurface.z));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
									bSkipFront					= true;
								}
							}
							if( !bSkipFront && oVoxel.mVoxelZ < mDepth - 1 )
							{
								MbVoxelAttributes oFront = getVoxel( oOtherIndex + mWidth * mHeight );
								if( oFront != null && oFront.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oFront.mDistToSurface.z));
									oVoxel.mDistToSurface.x		= Mathf.Min( oVoxel.mDistToSurface.x, oOtherDist );
								}
							}
						}
					}
					
					// Bottom Neighbour
					if( oVoxel.mVoxelY > 0 )
					{
						// When the empty neighbour lies below or above, the result lands in the y
						// distance.
						MbVoxelAttributes oBot = getVoxel( oOtherIndex = nVoxelIndex - mWidth );
						if( oBot != null && !oBot.mState )
						{
							bSkipFront = false;
							if( oVoxel.mVoxelZ > 0 )
							{
								MbVoxelAttributes oBack = getVoxel( oOtherIndex - mWidth * mHeight );
								if( oBack != null && oBack.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oBack.mDistToSurface.z));
									oVoxel.mDistToSurface.y		= Mathf.Min( oVoxel.mDistToSurface.y, oOtherDist );
									bSkipFront					= true;
								}
							}
							if( !bSkipFront && oVoxel.mVoxelZ < mDepth - 1 )
							{
								MbVoxelAttributes oFront = getVoxel( oOtherIndex + mWidth * mHeight );
								if( oFront != null && oFront.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oFront.mDistToSurface.z));
									oVoxel.mDistToSurface.y		= Mathf.Min( oVoxel.mDistToSurface.y, oOtherDist );
								}
							}
						}
					}
					
					// Top Neighbour
					if( oVoxel.mVoxelY < mHeight - 1 )
					{
						MbVoxelAttributes oTop = getVoxel( oOtherIndex = nVoxelIndex + mWidth );
						if( oTop != null && !oTop.mState )
						{
							if( oVoxel.mVoxelZ > 0 )
							{
								MbVoxelAttributes oBack = getVoxel( oOtherIndex - mWidth * mHeight );
								if( oBack != null && oBack.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oBack.mDistToSurface.z));
									oVoxel.mDistToSurface.y		= Mathf.Min( oVoxel.mDistToSurface.y, oOtherDist );
									// This is the last block for this voxel, so continue only
									// skips the z + 1 diagonal.
									continue;
								}
							}
							if( oVoxel.mVoxelZ < mDepth - 1 )
							{
								MbVoxelAttributes oFront = getVoxel( oOtherIndex + mWidth * mHeight );
								if( oFront != null && oFront.mState )
								{
									oOtherDist					= oDist.z / (oDist.z + (1.0f - oFront.mDistToSurface.z));
									oVoxel.mDistToSurface.y		= Mathf.Min( oVoxel.mDistToSurface.y, oOtherDist );
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Uses the red channel of the texture as a height map over the x–z plane: each column's
		/// dig height is pDigOffset + pDigHeight * red, converted to voxel layers. Solid voxels
		/// below that level are cleared; the first layer above it, within one voxel, stays solid
		/// but records the fractional gap. GetPixels32 needs a texture that is readable on the CPU.
		/// </summary>
		public void digShapeTextureBottom(Texture2D pTexture, float pDigOffset, float pDigHeight)
		{
			Color32[]	oData	= pTexture.GetPixels32();
			float		oARate;
			int			oTX, oTY;
			float		oVHeight;
			
			foreach(KeyValuePair<int, MbVoxelAttributes> oItem in mData)
			{
				MbVoxelAttributes	oVoxel		= (MbVoxelAttributes)oItem.Value;
				// The texel lookup scales by the voxel count, not count − 1, so the column stays
				// below the texture width: width 10 on a 64-texel texture maps x 9 to column 57.
				oTX								= (int)((float)oVoxel.mVoxelX / (float)mWidth  * pTexture.width);
				oTY								= (int)((float)oVoxel.mVoxelZ / (float)mDepth * pTexture.height);
				oARate							= oData[oTY * pTexture.width + oTX].r / 255.0f;
				// Example: offset 0, dig height 1, red 255 and voxel spacing 0.4 give 2.5 layers;
				// layers 0 to 2 are cleared and layer 3 gets a gap of 0.5.
				oVHeight						= (pDigOffset + pDigHeight * oARate) / mVoxelSize.y;
				
				if( oVoxel.mState )
				{
					if( oVoxel.mVoxelY < oVHeight )
					{
						// Cleared voxels get a zero distance; mState false is what the border and
						// recalc passes test.
						mData[ oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX ].mState				= false;
						mData[ oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX ].mDistToSurface		= Vector3.zero;
					}
					else if( oVoxel.mVoxelY - oVHeight < 1.0f )
					{
						// Min keeps any smaller distance left by an earlier dig, and the sculpt
						// offset then follows the kept value, negated.
						oVoxel.mDistToSurface.y			= Mathf.Min( oVoxel.mDistToSurface.y, oVoxel.mVoxelY - oVHeight );
						oVoxel.mSculptedOnBuild			= true;
						oVoxel.mSculptOffset.y			= -oVoxel.mDistToSurface.y;
					}
				}
			}
		}

		/// <summary>
		/// Same as digShapeTextureBottom but along z: the texture is laid over the x–y plane, and
		/// voxels with z below the dig depth are cleared from the back.
		/// </summary>
		public void digShapeTextureBack(Texture2D pTexture, float pDigOffset, float pDigDepth)
		{
			Color32[]	oData	= pTexture.GetPixels32();
			float		oARate;
			int			oTX, oTY;
			float		oVDepth;
			
			foreach(KeyValuePair<int, MbVoxelAttributes> oItem in mData)
			{
				MbVoxelAttributes	oVoxel		= (MbVoxelAttributes)oItem.Value;
				oTX								= (int)((float)oVoxel.mVoxelX / (float)mWidth  * pTexture.width);
				oTY								= (int)((float)oVoxel.mVoxelY / (float)mHeight * pTexture.height);
				oARate							= oData[oTY * pTexture.width + oTX].r / 255.0f;
				oVDepth							= (pDigOffset + pDigDepth * oARate) / mVoxelSize.z;
				
				if( oVoxel.mState )
				{
					if( oVoxel.mVoxelZ < oVDepth )
					{
						mData[ oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX ].mState				= false;
						mData[ oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX ].mDistToSurface		= Vector3.zero;
					}
					else if( oVoxel.mVoxelZ - oVDepth < 1.0f )
					{
						oVoxel.mDistToSurface.z			= Mathf.Min( oVoxel.mDistToSurface.z, oVoxel.mVoxelZ - oVDepth );
						oVoxel.mSculptedOnBuild			= true;
						oVoxel.mSculptOffset.z			= -oVoxel.mDistToSurface.z;
					}
				}
			}
		}
		
		/// <summary>
		/// Like digShapeTextureBottom, but each column's height comes from pCalcShapeFunc. It is
		/// called with the column's x–z position centred on the grid, the maximum dig height and
		/// the grid's x–z size; negative results are clamped to zero, so such columns are not dug.
		/// </summary>
		public void digBottomShape(float pMaxDigHeight, System.Func<Vector2, float, Vector2, float> pCalcShapeFunc)
		{
			Vector2	oCoord = Vector2.zero;
			float 	oVHeight;

			foreach(KeyValuePair<int, MbVoxelAttributes> oItem in mData)
			{
				MbVoxelAttributes	oVoxel	= (MbVoxelAttributes)oItem.Value;
				
				// Lattice positions run from −size/2 to +size/2: width 5 and size.x 4 put x 0 at
				// −2 and x 4 at 2.
				oCoord.x						= (float)oVoxel.mVoxelX / (float)(mWidth - 1) * mSize.x - mSize.x / 2;
				oCoord.y						= (float)oVoxel.mVoxelZ / (float)(mDepth - 1) * mSize.z - mSize.z / 2;
				oVHeight						= pCalcShapeFunc(oCoord, pMaxDigHeight, new Vector2( mSize.x, mSize.z ) ) / mVoxelSize.y;
				oVHeight						= Mathf.Max(0, oVHeight);
				
				if( oVoxel.mState )
				{
					if( oVoxel.mVoxelY < oVHeight )
					{
						oVoxel.mState				= false;
						oVoxel.mDistToSurface		= Vector3.zero;
					}
					else if( oVoxel.mVoxelY - oVHeight < 1.0f )
					{
						oVoxel.mDistToSurface.y		= Mathf.Min( oVoxel.mDistToSurface.y, oVoxel.mVoxelY - oVHeight );
						oVoxel.mSculptedOnBuild		= true;
						oVoxel.mSculptOffset.y		= -oVoxel.mDistToSurface.y;
					}
				}
			}
		}

		/// <summary>
		/// Z counterpart of digBottomShape over the x–y plane, with the depth from pCalcShapeFunc
		/// clamped at zero.
		/// </summary>
		public void digBackShape(float pMaxDigDepth, System.Func<Vector2, float, Vector2, float> pCalcShapeFunc)
		{
			Vector2	oCoord = Vector2.zero;
			float 	oVDepth;

			foreach(KeyValuePair<int, MbVoxelAttributes> oItem in mData)
			{
				MbVoxelAttributes	oVoxel	= (MbVoxelAttributes)oItem.Value;
				
				// Positions here are cell centres rather than lattice points: width 4 and size.x 4
				// put x 0 at −1.5 and x 3 at 1.5.
				oCoord.x						= (oVoxel.mVoxelX + 0.5f) / mWidth  * mSize.x - mSize.x / 2;
				oCoord.y						= (oVoxel.mVoxelY + 0.5f) / mHeight * mSize.y - mSize.y / 2;
				// The depth is divided by the Z voxel size, as it is compared against Z.
				oVDepth							= pCalcShapeFunc(oCoord, pMaxDigDepth, new Vector2( mSize.x, mSize.y ) ) / mVoxelSize.z;
				oVDepth							= Mathf.Max(0, oVDepth);
				
				if( oVoxel.mState )
				{
					if( oVoxel.mVoxelZ < oVDepth )
					{
						mData[ oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX ].mState				= false;
						mData[ oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX ].mDistToSurface		= Vector3.zero;
					}
					else if( oVoxel.mVoxelZ - oVDepth < 1.0f )
					{
						oVoxel.mDistToSurface.z		= Mathf.Min( oVoxel.mDistToSurface.z, oVoxel.mVoxelZ - oVDepth );
						oVoxel.mSculptedOnBuild		= true;
						oVoxel.mSculptOffset.z		= -oVoxel.mDistToSurface.z;
					}
				}
			}
		}

		/// <summary>
		/// Updates the border list after voxels were cleared, without scanning the whole grid.
		/// Border voxels that are still solid are kept; each one that turned empty is dropped,
		/// while its solid face neighbours not yet flagged are added and flagged. The mIsOnBorder
		/// check keeps a neighbour from being added twice when several cleared voxels touch it.
		/// Only cells already on the list are examined.
		/// </summary>
		public void refreshOnBorderFlagsIncremental()
		{
			List<int[]> oNewOnBorderVoxelsId = new List<int[]>();
			for( int i = 0; i < mOnBorderVoxelsId.Count; ++i )
			{
				int[] oVoxel = mOnBorderVoxelsId[i];
				if( getVoxel( oVoxel[ 3 ] ).mState )
				{
					oNewOnBorderVoxelsId.Add( oVoxel );
				}
				else
				{
					// Neighbour keys come from the stored x, y, z; keys with no entry in mData
					// yield null from getVoxel and are skipped.
					int oLeftVoxelIndex		= oVoxel[2] * mWidth * mHeight + oVoxel[1] * mWidth + oVoxel[0] - 1;
					int oRightVoxelIndex	= oVoxel[2] * mWidth * mHeight + oVoxel[1] * mWidth + oVoxel[0] + 1;
					int oBottomVoxelIndex	= oVoxel[2] * mWidth * mHeight + ( oVoxel[1] - 1 ) * mWidth + oVoxel[0];
					int oTopVoxelIndex		= oVoxel[2] * mWidth * mHeight + ( oVoxel[1] + 1 ) * mWidth + oVoxel[0];
					int oFrontVoxelIndex	= ( oVoxel[2] - 1 ) * mWidth * mHeight + oVoxel[1] * mWidth + oVoxel[0];
					int oBackVoxelIndex		= ( oVoxel[2] + 1 ) * mWidth * mHeight + oVoxel[1] * mWidth + oVoxel[0];
					
					MbVoxelAttributes oLeftVoxel	= getVoxel( oLeftVoxelIndex		);
					MbVoxelAttributes oRightVoxel	= getVoxel( oRightVoxelIndex	);
					MbVoxelAttributes oBottomVoxel	= getVoxel( oBottomVoxelIndex	);
					MbVoxelAttributes oTopVoxel 	= getVoxel( oTopVoxelIndex		);
					MbVoxelAttributes oFrontVoxel	= getVoxel( oFrontVoxelIndex	);
					MbVoxelAttributes oBackVoxel 	= getVoxel( oBackVoxelIndex		);
					
					if( oLeftVoxel != null && !oLeftVoxel.mIsOnBorder && oLeftVoxel.mState )
					{
						oNewOnBorderVoxelsId.Add( new int[4]{ oLeftVoxel.mVoxelX, oLeftVoxel.mVoxelY, oLeftVoxel.mVoxelZ, oLeftVoxelIndex	} );
						oLeftVoxel.mIsOnBorder	= true;
					}
					if( oRightVoxel != null && !oRightVoxel.mIsOnBorder && oRightVoxel.mState )
					{
						oNewOnBorderVoxelsId.Add( new int[4]{ oRightVoxel.mVoxelX, oRightVoxel.mVoxelY, oRightVoxel.mVoxelZ, oRightVoxelIndex	} );
						oRightVoxel.mIsOnBorder	= true;
					}
					if( oBottomVoxel != null && !oBottomVoxel.mIsOnBorder && oBottomVoxel.mState )
					{
						oNewOnBorderVoxelsId.Add( new int[4]{ oBottomVoxel.mVoxelX, oBottomVoxel.mVoxelY, oBottomVoxel.mVoxelZ, oBottomVoxelIndex } );
						oBottomVoxel.mIsOnBorder	= true;
					}
					if( oTopVoxel != null && !oTopVoxel.mIsOnBorder && oTopVoxel.mState )
					{
						oNewOnBorderVoxelsId.Add( new int[4]{ oTopVoxel.mVoxelX, oTopVoxel.mVoxelY, oTopVoxel.mVoxelZ, oTopVoxelIndex	} );
						oTopVoxel.mIsOnBorder	= true;
					}
					if( oFrontVoxel != null && !oFrontVoxel.mIsOnBorder && oFrontVoxel.mState )
					{
						oNewOnBorderVoxelsId.Add( new int[4]{ oFrontVoxel.mVoxelX, oFrontVoxel.mVoxelY, oFrontVoxel.mVoxelZ, oFrontVoxelIndex	} );
						oFrontVoxel.mIsOnBorder	= true;
					}
					if( oBackVoxel != null && !oBackVoxel.mIsOnBorder && oBackVoxel.mState )
					{
						oNewOnBorderVoxelsId.Add( new int[4]{ oBackVoxel.mVoxelX, oBackVoxel.mVoxelY, oBackVoxel.mVoxelZ, oBackVoxelIndex	} );
						oBackVoxel.mIsOnBorder	= true;
					}
				}
			}
			// The list is replaced rather than edited in place, so the indexes stay valid during
			// the loop above.
			mOnBorderVoxelsId = oNewOnBorderVoxelsId;
		}

		/// <summary>
		/// Rebuilds the border list from scratch: a solid voxel is on the border when it sits on an
		/// outer face of the grid or has an empty face neighbour. Neighbours missing from mData,
		/// such as static cells, do not make it a border. mIsOnBorder is only ever set to true
		/// here.
		/// </summary>
		public void refreshOnBorderFlagsFull()
		{
			mOnBorderVoxelsId.Clear();
			foreach(KeyValuePair<int, MbVoxelAttributes> oItem in mData)
			{
				MbVoxelAttributes	oVoxel	= (MbVoxelAttributes)oItem.Value;
				
				int oLeftVoxelIndex		= oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX - 1;
				int oRightVoxelIndex	= oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX + 1;
				int oBottomVoxelIndex	= oVoxel.mVoxelZ * mWidth * mHeight + ( oVoxel.mVoxelY - 1 ) * mWidth + oVoxel.mVoxelX;
				int oTopVoxelIndex		= oVoxel.mVoxelZ * mWidth * mHeight + ( oVoxel.mVoxelY + 1 ) * mWidth + oVoxel.mVoxelX;
				int oFrontVoxelIndex	= ( oVoxel.mVoxelZ - 1 ) * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX;
				int oBackVoxelIndex		= ( oVoxel.mVoxelZ + 1 ) * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX;
				
				MbVoxelAttributes oLeftVoxel	= getVoxel( oLeftVoxelIndex		);
				MbVoxelAttributes oRightVoxel	= getVoxel( oRightVoxelIndex	);
				MbVoxelAttributes oBottomVoxel	= getVoxel( oBottomVoxelIndex	);
				MbVoxelAttributes oTopVoxel 	= getVoxel( oTopVoxelIndex		);
				MbVoxelAttributes oFrontVoxel	= getVoxel( oFrontVoxelIndex	);
				MbVoxelAttributes oBackVoxel 	= getVoxel( oBackVoxelIndex		);

				if( oVoxel.mState )
				{
					// The grid-edge tests also cover the cases where an x ± 1 key would wrap into
					// the neighbouring row.
					if( oVoxel.mVoxelX == 0 || oVoxel.mVoxelX == mWidth - 1 ||
						oVoxel.mVoxelY == 0 || oVoxel.mVoxelY == mHeight - 1 ||
						oVoxel.mVoxelZ == 0 || oVoxel.mVoxelZ == mDepth  - 1 ||
						(!mData[oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX ].mState) || 
						(oLeftVoxel		!= null && !oLeftVoxel.mState)		||
						(oRightVoxel	!= null && !oRightVoxel.mState)		||
						(oBottomVoxel	!= null && !oBottomVoxel.mState)	||
						(oTopVoxel		!= null && !oTopVoxel.mState)		||
						(oFrontVoxel	!= null && !oFrontVoxel.mState)		||
						(oBackVoxel		!= null && !oBackVoxel.mState)
					)
					{
						oVoxel.mIsOnBorder	= true;
						// The key is stored as the fourth element so the incremental refresh can
						// look the voxel up directly.
						mOnBorderVoxelsId.Add( new int[4]{ oVoxel.mVoxelX, oVoxel.mVoxelY, oVoxel.mVoxelZ, oVoxel.mVoxelZ * mWidth * mHeight + oVoxel.mVoxelY * mWidth + oVoxel.mVoxelX } );
					}
				}
			}
		}
		
		/// <summary>
		/// Relies on the renderer added in the constructor.
		/// </summary>
		public void setVisible(bool pStatus)
		{
			mObject.GetComponent<Renderer>().enabled = pStatus;
		}

		/// <summary>
		/// The coordinates are combined into the key without range checks; a key with no entry
		/// returns null.
		/// </summary>
		public MbVoxelAttributes getVoxel(int pVoxelX, int pVoxelY, int pVoxelZ)
		{
			MbVoxelAttributes oVoxel;
			return mData.TryGetValue(pVoxelZ * mWidth * mHeight + pVoxelY * mWidth + pVoxelX, out oVoxel ) ? oVoxel : null;
		}

		public MbVoxelAttributes getVoxel(int pVoxelId)
		{
			MbVoxelAttributes oVoxel;
			return mData.TryGetValue(pVoxelId, out oVoxel ) ? oVoxel : null;
		}
	}
}
