/*
 * Base for classes that turn a MbVoxelizedObject into a mesh: subclasses implement updateMesh, and
 * updateGameObject passes it the mesh of the voxel object's MeshFilter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarevo.Rendering
{
	public abstract class MbVoxelsToMeshConverter
	{
		public MbVoxelizedObject						mVoxels;
		public MbVoxelsToMeshVerticesUVSide				mUVMode;
		public Dictionary<MbVoxelsToMeshVerticesUVSide, Vector4>	mUVModesTexturePortions;
		
		public abstract Mesh updateMesh(Mesh pMesh);
		
		public MbVoxelsToMeshConverter()
		{
		}
		
		public MbVoxelsToMeshConverter(MbVoxelizedObject pVoxels)
		{
			mVoxels	= pVoxels;
		}
		
		public virtual void setVoxels(MbVoxelizedObject pVoxels)
		{
			mVoxels	= pVoxels;
		}
		
		protected virtual void init()
		{
			// init reads mVoxels, so the voxels must be set first. r = size.z / (size.z + size.y)
			// splits the V range: size.z 1 and size.y 3 give r 0.25, so XZ gets 0.75 to 1 and XY
			// gets 0 to 0.75.
			float oRateYZFrontBack 	= mVoxels.mSize.z / (mVoxels.mSize.z + mVoxels.mSize.y);

			mUVModesTexturePortions = new Dictionary<MbVoxelsToMeshVerticesUVSide, Vector4>();
			mUVModesTexturePortions.Add(MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ, new Vector4(0,	1.0f - oRateYZFrontBack,	1.0f,	oRateYZFrontBack	));
			mUVModesTexturePortions.Add(MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XY, new Vector4(0,	0.0f, 						1.0f, 	1.0f - oRateYZFrontBack	));

			mUVMode					= MbVoxelsToMeshVerticesUVSide.VTMV_SIDE_XZ;
		}
		
		public void updateGameObject()
		{
			updateMesh(mVoxels.mObject.GetComponent<MeshFilter>().mesh);
		}
	}
}
