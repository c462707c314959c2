/*
 * Splits a triangle mesh taken from a Unity GameObject into the parts on either side of a plane,
 * then closes each opening with new cap triangles. Build(GameObject, ...) sets up the first
 * material and copies the mesh into lists of WFVertex and WFFace. cut and the internalCut
 * overloads clip every triangle against the plane into front and back polygons of at most four
 * vertices, which fill two WFCutData objects that start with empty vertex and face lists.
 * CloseCutSurfaces welds positions, groups the connected on-plane vertices, fans each group into
 * triangles and orients them against a cap normal. Build(MbTransform), UpdateObject and
 * ReBuildMesh turn the lists back into a Unity Mesh through BuildMesh, and the first two can bake
 * a rotation into the vertices first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Quarevo.Logger;
using Quarevo.Rendering;

namespace Factory.Application {
  /// <summary>
  /// Class to cut a mesh.
  /// It is an approximative adaptation of the Winged Edge algorithm.
  /// It assumes:
  /// - faces are triangular
  /// - model is composed only of one mesh (no sub-mesh)
  ///</summary>
  public class WFCuttableObject {
// in world scale
    protected static readonly float     C_EPSILON = 0.0005f;
    /// <summary>
    /// Shader name resolved with Shader.Find in Build(GameObject, ...) and assigned to the first
    /// material before its textures and floats are set.
    /// </summary>
    protected static readonly string    C_BILLON_SHADER = "Quarevo/Factory/Billon";
    /// <summary>
    /// Every vertex created for a cut cap gets this UV, so the whole cap maps to one point of the
    /// 2D texture coordinates.
    /// </summary>
    protected static readonly Vector2   C_CUT_SURFACE_MAINTEX_UV = new Vector2(0.9f,0.9f);

    #region WFVertex
    /// <summary>
    /// Mutable per-vertex attributes. Instances are held by reference in the vertex lists, so
    /// in-place edits such as RecenterMesh and SetRotation change every list that holds the same
    /// instance; clone gives an independent copy.
    /// </summary>
    public class WFVertex {
      public Vector3 mPosition;
      public Vector2 mUV;                      // Normalized texture coordinates [0:1] for Texture 2d
      public Vector3 mNormal;
      public Color   mTexCoord;                // Normalized texture coordinates [0:1[ for Texture 3d

      /// <summary>
      /// Takes the 3D texture coordinate as given; clone and the edge interpolation in internalCut
      /// use it to carry an existing or lerped value over unchanged.
      /// </summary>
      public WFVertex(Vector3 pPosition, Vector2 pUV, Vector3 pNormal, Color pTexCoord3) {
        mPosition = pPosition;
        mUV = pUV;
        mNormal = pNormal;
        mTexCoord = pTexCoord3;
      }

      /// <summary>
      /// Derives the 3D texture coordinate from the position instead of taking one, as used for
      /// mesh import and for cap vertices.
      /// </summary>
      public WFVertex(Vector3 pPosition, Vector2 pUV, Vector3 pNormal, Vector3 pBoundsSize) {
        mPosition = pPosition;
        mUV = pUV;
        mNormal = pNormal;

        // pBoundsSize must have no zero component, since each coordinate is divided by it.
        RecalculateTexCoord3(pBoundsSize);
      }

      /// <summary>
      /// Vector2, Vector3 and Color are structs, so the new vertex owns its own copies of all four
      /// values.
      /// </summary>
      public WFVertex clone() {
        return new WFVertex(mPosition, mUV, mNormal, mTexCoord);
      }

      /// <summary>
      /// Maps a position inside a box of pBoundsSize centered on the origin into [0;1] per channel.
      /// Example: position (0.2, -0.5, 1) with size (2, 1, 4) gives r = 1/4 + 0.5 = 0.75, g =
      /// -0.5/1 + 0.5 = 0, b = 0.2/2 + 0.5 = 0.6. Returns this so the call can be chained.
      /// </summary>
      public WFVertex RecalculateTexCoord3(Vector3 pBoundsSize) {
        //- % texCoord3 needs to be in [0;1[ BUT NOT 1
        //- Z and  Y are inverted - X too, but as the model is mirrored, it compensates
        mTexCoord = new Color( mPosition.z / pBoundsSize.z + 0.5f ,  mPosition.y / pBoundsSize.y + 0.5f, mPosition.x / pBoundsSize.x + 0.5f);

        return this;
      }


      // comparers
      public static bool IsEqual(WFVertex pA, WFVertex pB, float pEpsilon) {
              return MbMathTools.IsEqual(pA.mPosition, pB.mPosition, pEpsilon)
          && MbMathTools.IsEqual(pA.mUV, pB.mUV, pEpsilon)
          && MbMathTools.IsEqual(pA.mNormal, pB.mNormal, pEpsilon)
          && MbMathTools.IsEqual(pA.mTexCoord, pB.mTexCoord, pEpsilon);
      }

      /// <summary>
      /// Compare positions
      /// </summary>
      /// <returns>The difference between the squared position magnitudes of a and b.</returns>
      public static float ComparePositionMagnitude(WFVertex a, WFVertex b) {
      // Used as the ordering function of WFVertexToIntMap. Example: (1,0,0) against (0,2,0) gives
      // 1 - 4 = -3. Vertices equal within epsilon have nearly equal squared magnitudes.
      return a.mPosition.sqrMagnitude - b.mPosition.sqrMagnitude;
      }
    }

    /// <summary>
    /// Maps vertices to vertex indices using WFVertex.IsEqual with C_EPSILON as equality and
    /// ComparePositionMagnitude as ordering; it welds attribute-identical vertices while a mesh is
    /// being rebuilt.
    /// </summary>
    public class WFVertexToIntMap : MbSimilarKeyToValueMap<WFVertex, int> {
      public WFVertexToIntMap() : base(WFVertex.IsEqual, WFCuttableObject.C_EPSILON, WFVertex.ComparePositionMagnitude) {
      }

      public WFVertexToIntMap(float pEpsilon) : base(WFVertex.IsEqual, WFCuttableObject.C_EPSILON, WFVertex.ComparePositionMagnitude) {
      }
    }
    #endregion

    #region WFFace
    /// <summary>
    /// Triangle stored as three indices into the mVertices list of the object that owns it; the
    /// indices mean nothing against any other list.
    /// </summary>
    public class WFFace {
      public int V0 {
        get { return mIndices[0]; }
        set { mIndices[0] = value; }
      }
      public int V1 {
        get { return mIndices[1]; }
        set { mIndices[1] = value; }
      }
      public int V2 {
        get { return mIndices[2]; }
        set { mIndices[2] = value; }
      }

      public int[] mIndices = new int[3];   // Array of vertex indexes from WFCuttableObject.mVertices

      public WFFace(int pV0, int pV1, int pV2) {
        mIndices[0] = pV0;
        mIndices[1] = pV1;
        mIndices[2] = pV2;
      }

      /// <summary>
      /// True when any of the three corners uses index pV.
      /// </summary>
      public bool contains(int pV) {
        if (mIndices[0] == pV || mIndices[1] == pV || mIndices[2] == pV)
          return true;
        return false;
      }

      /// <summary>
      /// Rewrites the indices in place and returns this. pIndexToNewIndexMap must cover every index
      /// the face uses. Example: face (0,2,5) with map [3,_,1,_,_,0] becomes (3,1,0).
      /// </summary>
      public WFFace remap(int[] pIndexToNewIndexMap) {
        // Replacing vertex indices with the new value
        mIndices[0] = pIndexToNewIndexMap[mIndices[0]];
        mIndices[1] = pIndexToNewIndexMap[mIndices[1]];
        mIndices[2] = pIndexToNewIndexMap[mIndices[2]];
        return this;
      }

      public WFFace clone() {
        return new WFFace(mIndices[0], mIndices[1], mIndices[2]);
      }

      /// <summary>
      /// Formats each index with pFormat; with "D3" the face (1,2,5) prints as (001, 002, 005).
      /// </summary>
      public string ToString(string pFormat) {
        return string.Format("({0}, {1}, {2})",
          mIndices[0].ToString(pFormat),
          mIndices[1].ToString(pFormat),
          mIndices[2].ToString(pFormat));
      }

      public override string ToString() {
        return string.Format("({0:D}, {1:D}, {2:D})", mIndices[0], mIndices[1], mIndices[2]);
      }

      /// <summary>
      /// Compares corner by corner in order, so (0,1,2) and (1,2,0), the same triangle rotated, are
      /// not equal.
      /// </summary>
      public static bool IsEqual(WFFace pA, WFFace pB) {
        return     (pA.mIndices[0] == pB.mIndices[0])
                && (pA.mIndices[1] == pB.mIndices[1])
                && (pA.mIndices[2] == pB.mIndices[2]);
      }
    }
    #endregion

    /// <summary>
    /// One corner of a clipped polygon, tagged with its side of the plane. mIsNew marks
    /// intersection vertices made on a crossed edge, and these are what later decide whether a cap
    /// must be built.
    /// </summary>
    protected class WFCutVertex {
      public WFVertex                  mVertex;      // Vertex
      public MbPlane.MbSide            mSide;        // Side relative to the cut plane
      public bool                      mIsNew;       // New vertex created to fit the cut shape

      /// <summary>
      /// Vertices copied from the original triangle are never new.
      /// </summary>
      public WFCutVertex(WFVertex pVertex, MbPlane.MbSide pSide) : this(pVertex, pSide, false) {
      }

      public WFCutVertex(WFVertex pVertex, MbPlane.MbSide pSide, bool pIsNew) {
        mVertex = pVertex;
        mSide = pSide;
        mIsNew = pIsNew;
      }
    }

    /// <summary>
    /// Accumulates one side of a single cut: the output object, the indices of its vertices lying
    /// on the plane, the normal to give the cap, and corner counts summed over all clipped
    /// polygons.
    /// </summary>
    protected class WFCutData {
      public List<int>                 mCutVertexIndices;     // Vertex on CutPlane
      public Vector3                   mCutVertexNormal;      // Normal to apply on cut vertices

      public WFCuttableObject          mObject;
      public int                       mNewVerticesQuantity;
      public int                       mOverVerticesQuantity;
      public int                       mInsideVerticesQuantity;

      public WFCutData(WFCuttableObject pObjectToCut) {
        mCutVertexIndices               = new List<int>();
        // A triangle adds at most three distinct on-plane corners, so three per source face is an
        // upper bound.
        mCutVertexIndices.Capacity      = pObjectToCut.mFaces.Count * 3; // maximum nb possible vertex in a polygon
        mCutVertexNormal                = Vector3.up;
        // clone(false) copies name, materials and bounds size but leaves the vertex and face lists
        // empty; createCutPolygon fills them afterwards.
        mObject                         = pObjectToCut.clone(false);
        mNewVerticesQuantity            = 0;
        mOverVerticesQuantity           = 0;
        mInsideVerticesQuantity         = 0;
      }

      /// <summary>
      /// Returns false when CloseCutSurfaces finds every vertex of the piece on the plane;
      /// internalCut then drops this side.
      /// </summary>
      public bool closeCutSurfaces() {
        return CloseCutSurfaces(mObject, mCutVertexIndices, mCutVertexNormal);
      }
    }

    protected string                  mName;
    /// <summary>
    /// The array reference is handed to clones and rebuilt objects, so every piece shares the same
    /// Material instances.
    /// </summary>
    protected Material[]              mMaterials;

    /// <summary>
    /// Vertex store indexed by WFFace.mIndices; entries are appended, and no code here removes or
    /// reorders them.
    /// </summary>
    protected List<WFVertex>          mVertices;
    protected List<WFFace>            mFaces;

    /// <summary>
    /// Bounds size of the source mesh, kept through clones so cap vertices of every piece get 3D
    /// coordinates on the original scale.
    /// </summary>
    protected Vector3                 mInitialMeshBoundsSize;

    /// <summary>
    /// A unit bounds size keeps the 3D coordinate division away from zero until Build replaces it.
    /// </summary>
    public WFCuttableObject() {
      mName = "CuttableObject";
      mMaterials = null;
      mVertices = new List<WFVertex>();
      mFaces = new List<WFFace>();
      mInitialMeshBoundsSize = Vector3.one;
    }

    public void setName(string pName) {
      mName = pName;
    }

    /// <summary>
    /// True when at least one face exists; a piece with vertices but no faces is not valid.
    /// </summary>
    public bool isValid() {
      if (mFaces.Count > 0)
        return true;
      return false;
    }

    /// <summary>
    /// With pCloneTopology false the result has the same name, materials and bounds and empty lists
    /// sized to this object's capacity, which is how WFCutData starts each side of a cut. With
    /// true, every vertex and face is deep-copied.
    /// </summary>
    public WFCuttableObject clone(bool pCloneTopology) {
      WFCuttableObject lClone = new WFCuttableObject();
      lClone.mName = mName;
      lClone.mMaterials = mMaterials;
      lClone.mInitialMeshBoundsSize = mInitialMeshBoundsSize;
      if (pCloneTopology) {
        lClone.mVertices.Capacity = mVertices.Capacity;
        for (int vIndex = 0; vIndex < mVertices.Count; vIndex++) {
          lClone.mVertices.Add(mVertices[vIndex].clone());
        }

        lClone.mFaces.Capacity = mFaces.Capacity;
        for (int fIndex = 0; fIndex < mFaces.Count; fIndex++) {
          lClone.mFaces.Add(mFaces[fIndex].clone());
        }
      } else {
        lClone.mVertices.Capacity = mVertices.Capacity;
        lClone.mFaces.Capacity = mFaces.Capacity;
      }
      return lClone;
    }

    /// <summary>
    /// Sets the shader and its properties on the first material of pGO, then copies the mesh into a
    /// new object. extrusionAmount is written to both _Amount and _PaintAmount.
    /// </summary>
    public static WFCuttableObject Build(GameObject pGO, Texture2D pDiffuse, Texture2D conicPaint, Texture3D pTexture3D, Color innerColor, float extrusionAmount) {
      pGO.GetComponent<Renderer>().materials[0].shader = Shader.Find(C_BILLON_SHADER);
     pGO.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", pDiffuse);
     pGO.GetComponent<Renderer>().materials[0].SetTexture("_PaintTex", conicPaint);
     pGO.GetComponent<Renderer>().materials[0].SetColor("_TrapColor", innerColor);
     pGO.GetComponent<Renderer>().materials[0].SetTexture("_Tex3D", pTexture3D);
     pGO.GetComponent<Renderer>().materials[0].SetFloat("_Amount", extrusionAmount);
     pGO.GetComponent<Renderer>().materials[0].SetFloat("_PaintAmount", extrusionAmount);
      WFCuttableObject cTarget = new WFCuttableObject();
      Mesh lMesh = pGO.GetComponent<MeshFilter>().mesh;

      cTarget.mName = pGO.name;
      cTarget.mMaterials = pGO.GetComponent<MeshRenderer>().materials;
      // Bounds size is taken before any vertex is built, because each WFVertex constructor reads
      // it for the 3D coordinate.
      cTarget.mInitialMeshBoundsSize = lMesh.bounds.size;

      cTarget.mVertices.Capacity = lMesh.vertices.Length;
      for (int vIndex = 0; vIndex < lMesh.vertices.Length; vIndex++) {
        // The mesh must have uv and normals arrays as long as its vertex array, since all three
        // are read with the same index.
        cTarget.mVertices.Add(new WFVertex(lMesh.vertices[vIndex],
                                           lMesh.uv[vIndex],
                                           lMesh.normals[vIndex],
                                           cTarget.mInitialMeshBoundsSize));
      }

      cTarget.mFaces.Capacity = lMesh.triangles.Length;
      // Steps by three because each triangle occupies three entries; triangles [0,1,2,2,3,0] yield
      // faces (0,1,2) and (2,3,0).
      for (int fIndex = 0; fIndex < lMesh.triangles.Length; fIndex += 3) {
        cTarget.mFaces.Add(new WFFace(lMesh.triangles[fIndex + 0],
                                      lMesh.triangles[fIndex + 1],
                                      lMesh.triangles[fIndex + 2]));
      }
      return cTarget;
    }
    /// <summary>
    /// Replaces the mesh and materials of pGO with the current state, without recentering or
    /// rotating. pGO must already carry a MeshFilter and a MeshRenderer, because GetComponent gives
    /// null otherwise.
    /// </summary>
    public void ReBuildMesh(GameObject pGO){
      Mesh lMesh = BuildMesh();
      pGO.GetComponent<MeshFilter>().mesh = lMesh;
      pGO.GetComponent<MeshRenderer>().materials = mMaterials;
    }
     /// <summary>
     /// Rewrites the mesh of an existing GameObject. When recentering applies, it first moves the
     /// vertices to their box center and bakes pLocalTransform.R into them, then shifts the object
     /// so it stays in place and resets its local rotation.
     /// </summary>
     public void UpdateObject(GameObject gameObject, MbTransform pLocalTransform, bool recenter = false) {
       Vector3 lRecenterDelta = Vector3.zero;

       // A rotation-free object never recenters, whatever the caller passed.
       if (gameObject.transform.localRotation.Equals(Quaternion.identity)) {
        recenter = false;
       }

       // Recentering runs before the rotation so the returned delta stays in unrotated local
       // space; it is rotated into world space when the position is corrected below.
       if (recenter) {
         lRecenterDelta = RecenterMesh();
         SetRotation(pLocalTransform.R);
       }
       #region create mesh
       // Built after the vertex edits so the mesh reflects them.
       Mesh lMesh = BuildMesh();
        #endregion

       #region build or update updateObject

       var sgo = gameObject;
       var d = sgo.GetOrAddComponent<MeshFilter>();
       d.mesh = lMesh;
       var e = sgo.GetOrAddComponent<MeshRenderer>();
       e.materials = mMaterials;
        #endregion

       // if we recenter, it means we had a rotation, we must reconpensate further
       if (recenter) {
         // Example: a center of (1,0,0) and an object rotated 90 degrees about Y give a shift of
         // (0,0,-1), which keeps the geometry where it appeared. The rotation is then cleared
         // because the vertices already hold it.
         gameObject.transform.position = gameObject.transform.position + gameObject.transform.rotation * lRecenterDelta;
         gameObject.transform.localRotation = Quaternion.identity;
       }
     }

    /// <summary>
    /// Creates a new GameObject from the current lists, with the same optional recenter and
    /// rotation baking as UpdateObject, but tested on pLocalTransform.R rather than on an existing
    /// object.
    /// </summary>
    public GameObject Build(MbTransform pLocalTransform, bool recenter = false) {
      Vector3 lRecenterDelta = Vector3.zero;

      if (pLocalTransform.R.Equals(Quaternion.identity)) {
        recenter = false;
      }

      if (recenter) {
        lRecenterDelta = RecenterMesh();
        SetRotation(pLocalTransform.R);
      }
      #region create mesh
      Mesh lMesh = BuildMesh();
      #endregion

      GameObject gameObject = new GameObject(mName);
      var d = gameObject.AddComponent<MeshFilter>();
      d.mesh = lMesh;
      var e = gameObject.AddComponent<MeshRenderer>();
      e.materials = mMaterials;

      // The recenter delta below is rotated by the object's rotation as it stands after setWorld.
      pLocalTransform.setWorld(gameObject);
      if (recenter) {
        gameObject.transform.position = gameObject.transform.position + gameObject.transform.rotation * lRecenterDelta;
        gameObject.transform.rotation = Quaternion.identity;
        // R is cleared as well, because the rotation now lives in the vertex positions and
        // normals.
        pLocalTransform.R = Quaternion.identity;
      }
      return gameObject;
    }


    #region Protected members
    /// <summary>
    /// The two tests are independent, so with limits seeded at +infinity and -infinity the first
    /// value sets both min and max.
    /// </summary>
    private void UpdateMinMax(ref float min, ref float max, float value) {
      if (value < min)
        min = value;
      if (value > max)
        max = value;
    }

    /// <summary>
    /// Only widens the bounds passed in; callers must seed them, as RecenterMesh does with positive
    /// and negative infinity.
    /// </summary>
    private void GetBounds(ref Vector3 minBound, ref Vector3 maxBound) {
      for (int vIndex = 0; vIndex < mVertices.Count; vIndex++) {
        Vector3 lPosition = mVertices[vIndex].mPosition;

        UpdateMinMax(ref minBound.x, ref maxBound.x, lPosition.x);
        UpdateMinMax(ref minBound.y, ref maxBound.y, lPosition.y);
        UpdateMinMax(ref minBound.z, ref maxBound.z, lPosition.z);
      }
    }

    /// <summary>
    /// sets all vertices to be centered at it's origin
    /// </summary>
    /// <remarks>NOTE: we do not compute the bounds directly from the vertices,
    /// but from the limit/extreme of each positions (the 8 points composing the box)
    /// It could lead to an inconsistancy compared to unity's boundsbox cause as we may have a "hole"
    /// should we switch to a comparison with the orinial WFOBJ file ?
    /// We should besure not to change the behaviour... but we may do some calculation with rotation...
    /// But is it not more logic ?? (
    /// </remarks>
    /// <returns> returns the delta needed to be added on top of the object in order to maintain visual consistancy</returns>
    protected Vector3 RecenterMesh() {
      Vector3 minBound = Vector3.positiveInfinity;
      Vector3 maxBound = Vector3.negativeInfinity;

      // compute the size of the box holding the mesh
      GetBounds(ref minBound, ref maxBound);

      //get the center of the box
      Vector3 center = (minBound + maxBound) * 0.5f;

      //recenter it at 0,0,0;
      for (int vIndex = 0; vIndex < mVertices.Count; vIndex++) {
        // Edits the WFVertex instances in place, so any other list holding the same instances
        // moves too.
        mVertices[vIndex].mPosition -= center;
      }

      // The offset is in local space before any rotation; callers rotate it into world space
      // before moving the GameObject.
      return center;
    }

    /// <summary>
    /// Rotates positions and normals in place. The 3D coordinates are not recomputed, so the volume
    /// texture keeps following the pre-rotation positions.
    /// </summary>
    protected void SetRotation(Quaternion rotation) {
      for (int vIndex = 0; vIndex < mVertices.Count; vIndex++) {
        mVertices[vIndex].mPosition = rotation * mVertices[vIndex].mPosition;
        mVertices[vIndex].mNormal = rotation * mVertices[vIndex].mNormal;
      }
    }

    //Convert from abstraction to Unity Geometry
    protected Mesh BuildMesh() {
      // Copies the parallel attributes of mVertices into arrays and flattens the faces into a
      // triangle index list three entries per face.
      Mesh lMesh = new Mesh();

      Vector3[] vertices = new Vector3[mVertices.Count];
      Vector3[] normals = new Vector3[mVertices.Count];
      Vector2[] uvs = new Vector2[mVertices.Count];
      Color[] texcoords = new Color[mVertices.Count];

      int[] triangles = new int[mFaces.Count * 3];

      WFVertex lVertex;
      for (int vIndex = 0; vIndex < mVertices.Count; vIndex++) {
        lVertex = mVertices[vIndex];

        vertices[vIndex] = lVertex.mPosition;
        normals[vIndex] = lVertex.mNormal;
        uvs[vIndex] = lVertex.mUV;
        texcoords[vIndex] = lVertex.mTexCoord;
      }

      // Triangle list better suited for Unity's Mesh class
      WFFace lFace;
      for (int fIndex = 0; fIndex < mFaces.Count; fIndex++) {
        lFace = mFaces[fIndex];
        triangles[fIndex * 3 + 0] = lFace.V0;
        triangles[fIndex * 3 + 1] = lFace.V1;
        triangles[fIndex * 3 + 2] = lFace.V2;
      }

      lMesh.vertices = vertices;
      lMesh.uv = uvs;
      // The color channel carries the 3D texture coordinate kept in mTexCoord.
      lMesh.colors = texcoords;
      lMesh.normals = normals;
      // Triangles are assigned after the vertices because Unity checks the indices against the
      // vertex array already set.
      lMesh.triangles = triangles;
      lMesh.name = "Built from " + mName;
      lMesh.Optimize();
      // RecalculateNormals replaces the normals just assigned, including the cap normals, so
      // mNormal only affects the cutting and winding logic, not the rendered shading.
      lMesh.RecalculateNormals();
      lMesh.RecalculateTangents();
      return lMesh;
    }
    #endregion


    // GOAL: not modify the current model neither mVertices.
    // first cut, generate two mesh (mFront & mBack)  some base cut
    // seconde cut, cut mBack without the base part : so the part freshly cutted return to mScape
    //from all the slightly differents cut we obtain differents mFront & accursed part is cumulatting in mScape
    public bool cut(MbPlane pPlane, out WFCuttableObject pFront, out WFCuttableObject pBack) {
      // Returns false when the cut hands back this object itself as the front piece, which happens
      // when everything lies on the front side. It returns true in every other case, including
      // when one output is null.
      internalCut(pPlane, out pFront, out pBack);
      if (pFront == this) {
        return false;
      }
      return true;
    }

    protected void internalCut(MbPlane pPlane, out WFCuttableObject pFront, out WFCuttableObject pBack) {
      pFront      = null;
      pBack       = null;
      // A zero thickness is cut once against the plane; any other thickness is handled by two
      // cuts, at the front plane and then the back plane.
      if (pPlane.Tickness == 0f) {
        WFCutData lFrontCutData;
        WFCutData lBackCutData;

        // The WFCutData overload is picked by the out parameter types and does the clipping of
        // every triangle.
        internalCut(pPlane, out lFrontCutData, out lBackCutData);

        // A side with no corner strictly on its side of the plane gets no object, since only
        // on-plane geometry reached it.
        if (lFrontCutData.mInsideVerticesQuantity > 0) {
          bool lFrontCutIsValid = true;
          if (lFrontCutData.mNewVerticesQuantity > 0)
            lFrontCutIsValid = lFrontCutData.closeCutSurfaces();
          if (lFrontCutIsValid)
            pFront = lFrontCutData.mObject;
        }

        if (lBackCutData.mInsideVerticesQuantity > 0) {
          // The back piece is named as scrap before closing so CloseCutSurfaces logs it under that
          // name.
          lBackCutData.mObject.mName += ":SCRAP";
          bool lBackCutIsValid = true;
          if (lBackCutData.mNewVerticesQuantity > 0)
            lBackCutIsValid = lBackCutData.closeCutSurfaces();
          if (lBackCutIsValid)
            pBack = lBackCutData.mObject;
        }

        // Everything on the front and nothing crossing the plane: this object is returned
        // unchanged, and the rebuilt clone is discarded.
        if (pFront != null && pBack == null && lBackCutData.mNewVerticesQuantity == 0) {
          pFront = this;
          return;
        } else if (pFront == null && pBack != null) {
          pBack = this;
          pBack.mName += ":SCRAP";
          return;
        }
      } else {
        WFCuttableObject lFront;
        WFCuttableObject lBack;

        internalCut(pPlane.getFrontPlane(), out lFront, out lBack);

        // Whatever lies in front of the front plane is the final front piece.
        pFront = lFront;

        if (lBack != null) {
          // The remainder behind the front plane is renamed before the second cut.
          lBack.mName = mName + ":2";

          WFCuttableObject lBackMostBack;
          WFCuttableObject lBackMostFront;

          // cut returns its front piece in the first out parameter, so lBackMostBack receives the
          // part of the remainder in front of the back plane, meaning the slab between the two
          // planes, and that becomes pBack.
          lBack.cut(pPlane.getBackPlane(), out lBackMostBack, out lBackMostFront);

          if (lBackMostBack != null) {
            lBackMostBack.mName += ":SCRAP";
            pBack = lBackMostBack;
          }
        }
      }
    }

    // Performs a cut, returning front and back cut objects.
    protected void internalCut(MbPlane pPlane, out WFCutData pFront, out WFCutData pBack) {
      // Both sides start as empty-topology clones of this object and are filled face by face
      // below.
      pFront = new WFCutData(this);
      pBack = new WFCutData(this);
      // The two caps get opposite normals, the negated plane normal for the front and the plane
      // normal for the back. These feed the cap vertex normals and the winding test in
      // CloseCutSurfaces.
      pFront.mCutVertexNormal = -pPlane.getNormal();
      pBack.mCutVertexNormal = pPlane.getNormal();

      int lCurrentIndex;
      int lPrevIndex;
      WFVertex lCurrentVertex;
      WFVertex lPrevVertex;
      Vector3 lCurrentVertexPosition;
      Vector3 lPrevVertexPosition;
      MbPlane.MbSide lCurrentVertexSide;
      MbPlane.MbSide lPrevVertexSide;
      Vector3 lSegmentVector;
      WFFace lCurrentTriangle;
      // Using a static buffer to store cut polygon, to avoid dynamic resizing of list
      WFCutVertex[] lFrontVertexBuffer = new WFCutVertex[4];
      WFCutVertex[] lBackVertexBuffer = new WFCutVertex[4];
      int lFrontVertexCount;
      int lBackVertexCount;

      // Each map lives across all faces, so corners shared by neighbouring triangles, including
      // intersection points on a shared edge, weld to one index when their attributes match within
      // C_EPSILON.
      WFVertexToIntMap lFrontVertexMap = new WFVertexToIntMap();
      WFVertexToIntMap lBackVertexMap = new WFVertexToIntMap();

      for (int fIndex = 0, fCount = mFaces.Count; fIndex < fCount; fIndex++) {
        lCurrentTriangle = mFaces[fIndex];

        lFrontVertexCount = 0;
        lBackVertexCount = 0;

        // Starting with the previous corner at 2 makes the loop visit edges (2,0), (0,1) and
        // (1,2), so every edge is tested once and corners keep the triangle's order.
        lPrevIndex = 2;
        lCurrentIndex = 0;

        lPrevVertex = mVertices[lCurrentTriangle.mIndices[lPrevIndex]];
        lPrevVertexPosition = lPrevVertex.mPosition;
        // The tolerance classifies points within C_EPSILON of the plane as PS_OVER, so they are
        // shared by both sides instead of producing very thin slivers.
        lPrevVertexSide = pPlane.getPointSide(lPrevVertexPosition, C_EPSILON);

        for (; lCurrentIndex < 3; lCurrentIndex++) {
          lCurrentVertex = mVertices[lCurrentTriangle.mIndices[lCurrentIndex]];
          lCurrentVertexPosition = lCurrentVertex.mPosition;
          lCurrentVertexSide = pPlane.getPointSide(lCurrentVertexPosition, C_EPSILON);

          if (lCurrentVertexSide == MbPlane.MbSide.PS_FRONT) {
            if (lPrevVertexSide == MbPlane.MbSide.PS_BACK) {
              // Cutting segment, creating intersection vertex
              lSegmentVector = lCurrentVertexPosition - lPrevVertexPosition;

              // The raycast returns a distance along a unit direction; dividing by the segment
              // length turns it into a fraction t. Example: prev (0,-1,0), current (0,3,0) and
              // plane y=0 give distance 1 over length 4, so t = 0.25 and the point is (0,0,0).
              Ray lRay = new Ray(lPrevVertexPosition, Vector3.Normalize(lSegmentVector));

              float intersection;

              // CRASH FIX: sometimes we're getting no plane intersection,
              // which causes us to index into the segment at 1f...
              if (pPlane.raycast(lRay, out intersection)) {
                intersection = intersection / Vector3.Distance(lPrevVertexPosition, lCurrentVertexPosition);
              } else {
                // Without a hit the midpoint of the edge is used and an error is logged, which
                // keeps t inside [0;1].
                intersection = 0.5f;
                MbLogger.LogError("SHOULD NEVER HAPPEN!");
              }

              WFVertex lInterVertex;

              // UV, normal and 3D coordinate are interpolated with the same t as the position; the
              // lerped normal is not renormalized.
              lInterVertex = new WFVertex(lPrevVertexPosition + lSegmentVector * intersection,
                Vector2.Lerp(lPrevVertex.mUV, lCurrentVertex.mUV, intersection),
              Vector3.Lerp(lPrevVertex.mNormal, lCurrentVertex.mNormal, intersection),
              Color.Lerp(lPrevVertex.mTexCoord, lCurrentVertex.mTexCoord, intersection));

              // The intersection point is added before the current corner so each side's polygon
              // keeps the triangle's winding. The back side gets its own clone, so no vertex
              // instance is shared between the two pieces.
              lFrontVertexBuffer[lFrontVertexCount++] = new WFCutVertex(lInterVertex, MbPlane.MbSide.PS_OVER, true);
              lBackVertexBuffer[lBackVertexCount++] = new WFCutVertex(lInterVertex.clone(), MbPlane.MbSide.PS_OVER, true);
            }

            // Adding current vertex in split
            lFrontVertexBuffer[lFrontVertexCount++] = new WFCutVertex(lCurrentVertex.clone(), MbPlane.MbSide.PS_FRONT);
          } else if (lCurrentVertexSide == MbPlane.MbSide.PS_BACK) {
            // Mirror of the front case: an edge crossing from front to back adds the same
            // intersection to both sides before the back corner.
            if (lPrevVertexSide == MbPlane.MbSide.PS_FRONT) {
              // Cutting segment, creating intersection vertex

              lSegmentVector = lCurrentVertexPosition - lPrevVertexPosition;

              Ray lRay = new Ray(lPrevVertexPosition, Vector3.Normalize(lSegmentVector));

              float intersection;

              // CRASH FIX: sometimes we're getting no plane intersection,
              // which causes us to index into the segment at 1f...
              if (pPlane.raycast(lRay, out intersection)) {
                intersection = intersection / Vector3.Distance(lPrevVertexPosition, lCurrentVertexPosition);
              } else {
                intersection = 0.5f;
                MbLogger.LogError("SHOULD NEVER HAPPEN!");
              }

              WFVertex lInterVertex;

              lInterVertex = new WFVertex(lPrevVertexPosition + lSegmentVector * intersection,
                Vector2.Lerp(lPrevVertex.mUV, lCurrentVertex.mUV, intersection),
              Vector3.Lerp(lPrevVertex.mNormal, lCurrentVertex.mNormal, intersection),
              Color.Lerp(lPrevVertex.mTexCoord, lCurrentVertex.mTexCoord, intersection));

              lFrontVertexBuffer[lFrontVertexCount++] = new WFCutVertex(lInterVertex, MbPlane.MbSide.PS_OVER, true);

              lBackVertexBuffer[lBackVertexCount++] = new WFCutVertex(lInterVertex.clone(), MbPlane.MbSide.PS_OVER, true);
            }

            //Adding current vertex in split
            lBackVertexBuffer[lBackVertexCount++] = new WFCutVertex(lCurrentVertex.clone(), MbPlane.MbSide.PS_BACK);
          } else {
            // Adding current vertex in split
            lFrontVertexBuffer[lFrontVertexCount++] = new WFCutVertex(lCurrentVertex.clone(), MbPlane.MbSide.PS_OVER);
            // A corner on the plane goes to both sides as PS_OVER without being marked new; it
            // joins both caps but does not by itself trigger a cap.
            lBackVertexBuffer[lBackVertexCount++] = new WFCutVertex(lCurrentVertex.clone(), MbPlane.MbSide.PS_OVER);
          }

          lPrevIndex = lCurrentIndex;
          lPrevVertex = lCurrentVertex;
          lPrevVertexPosition = lCurrentVertexPosition;
          lPrevVertexSide = lCurrentVertexSide;
        }

        // Re-create triangles
        createCutPolygon(lFrontVertexCount, lFrontVertexBuffer, pFront, lFrontVertexMap);
        createCutPolygon(lBackVertexCount, lBackVertexBuffer, pBack, lBackVertexMap);

        // Counts are per polygon corner, so a vertex shared by several triangles is counted once
        // for each of them. internalCut reads these counts to decide whether a side exists and
        // whether it needs a cap.
        for (int i = 0, lCount = lFrontVertexCount; i < lCount; i++) {
          if (lFrontVertexBuffer[i].mIsNew)
            pFront.mNewVerticesQuantity++;
          if (lFrontVertexBuffer[i].mSide == MbPlane.MbSide.PS_OVER)
            pFront.mOverVerticesQuantity++;
          else
            pFront.mInsideVerticesQuantity++;
        }
        for (int i = 0, lCount = lBackVertexCount; i < lCount; i++) {
          if (lBackVertexBuffer[i].mIsNew)
            pBack.mNewVerticesQuantity++;
          if (lBackVertexBuffer[i].mSide == MbPlane.MbSide.PS_OVER)
            pBack.mOverVerticesQuantity++;
          else
            pBack.mInsideVerticesQuantity++;
        }
      }
    }

    /// <summary>
    /// Turns one clipped polygon of three or four corners into faces of the side's object, welding
    /// its corners to existing indices through pVertexToIndexMap.
    /// </summary>
    private void createCutPolygon(int pNbVertices, WFCutVertex[] pVertices, WFCutData pCutData, WFVertexToIntMap pVertexToIndexMap) {
      if (pNbVertices > 4) {
        MbLogger.LogError("Error split: " + pNbVertices);
        return;
      }

      // Zero to two corners make no area, as when only an edge lies on the plane.
      if (pNbVertices == 0 || pNbVertices == 1 || pNbVertices == 2)
        return;

      WFVertex lVertex;
      int[] lIndices = new int[4];
      int lIndex;
      for (int i = 0; i < pNbVertices; i++) {
        lVertex = pVertices[i].mVertex;
        MbSimilarKeyToValueMap<WFVertex, int>.MbEntry entry = pVertexToIndexMap.getEntry(lVertex, false, true);
        if (entry != null) {
          lIndex = entry.Value;
        } else {
          // Only this method adds to both the map and the side's vertex list, which start empty
          // together, so the map's count is also the index the vertex gets in the list.
          lIndex = pVertexToIndexMap.Count;
          pVertexToIndexMap.addEntry(lVertex, lIndex, true);
          pCutData.mObject.mVertices.Add(lVertex);
        }

        // On-plane corners are recorded once each; these indices seed the cap construction in
        // CloseCutSurfaces.
        if (pVertices[i].mSide == MbPlane.MbSide.PS_OVER && !pCutData.mCutVertexIndices.Contains(lIndex))
          pCutData.mCutVertexIndices.Add(lIndex);

        lIndices[i] = lIndex;
      }

      // A quad [A,B,C,D] becomes (A,B,C) and (C,D,A), keeping the corners' winding in both
      // triangles.
      if (pNbVertices == 3) {
        pCutData.mObject.mFaces.Add(new WFFace(lIndices[0], lIndices[1], lIndices[2]));
      } else {
        pCutData.mObject.mFaces.Add(new WFFace(lIndices[0], lIndices[1], lIndices[2]));
        pCutData.mObject.mFaces.Add(new WFFace(lIndices[2], lIndices[3], lIndices[0]));
      }
    }

    // @note: pCObject must not have flat faces
    // Close cut triggering the creation of a new surface on the cut surface
    protected static bool CloseCutSurfaces(WFCuttableObject pCObject, List<int> pCutVertexIndices, Vector3 pCutSurfaceNormal) {
      // Builds the cap in stages: weld by position, group the on-plane vertices by connectivity,
      // fan each group into triangles, map them back to real vertices with the cap normal, then
      // fix the winding.
      List<Vector3>                         lNewVertices = new List<Vector3>();
      List<WFFace>                          lNewFaceList = new List<WFFace>();
      List<int>                             lRealIndexList = new List<int>();

      // Update faces' indices and fill lNewVertices according to WFVertex redundancies found
      int lFacequantity =  pCObject.mFaces.Count;
      lNewFaceList.Capacity = lFacequantity;
      lNewVertices.Capacity = pCObject.mVertices.Count;
      lRealIndexList.Capacity = lFacequantity * 3;
      // Position-only welding merges vertices that differ only by UV or normal, so the graph
      // follows geometry rather than attribute seams.
      MbVector3ToIntMap lMapWFVerticesVersusNewVerticesIndices = new MbVector3ToIntMap(WFCuttableObject.C_EPSILON);
      MbSimilarKeyToValueMap<Vector3, int>.MbEntry lVerticesToIntExistingEntry;
      for (int fIndex = 0; fIndex < lFacequantity; fIndex++) {
        WFFace lFace = pCObject.mFaces[fIndex];
        WFFace lNewFace = lFace.clone();
        for (int fVertIndex = 0; fVertIndex < 3; fVertIndex++) {
          int index = lFace.mIndices[fVertIndex];
          Vector3 lVertexPosition = pCObject.mVertices[index].mPosition;

          lVerticesToIntExistingEntry = lMapWFVerticesVersusNewVerticesIndices.getEntry(lVertexPosition, false, true);
          if (lVerticesToIntExistingEntry != null) {
            index = lVerticesToIntExistingEntry.Value;
          } else {
            int lNextId = lNewVertices.Count;
            lMapWFVerticesVersusNewVerticesIndices.addEntry(lVertexPosition, lNextId, true);
            lNewVertices.Add(lVertexPosition);
            index = lNextId;
          }

          lNewFace.mIndices[fVertIndex] = index;
        }
        lNewFaceList.Add(lNewFace);
      }

      int lCutVertexIndex;
      int lMappedCutVertexIndex = 0;
      int lCutVerticesQuantity = pCutVertexIndices.Count;
      for (lCutVertexIndex = 0; lCutVertexIndex < lCutVerticesQuantity; lCutVertexIndex++) {
        // Each cut index comes from a corner that createCutPolygon placed in a face, so its
        // position was entered in the loop above and the lookup finds it.
        lMappedCutVertexIndex = lMapWFVerticesVersusNewVerticesIndices.getEntry(pCObject.mVertices[pCutVertexIndices[lCutVertexIndex]].mPosition, false, true).Value;
        lRealIndexList.Add(lMappedCutVertexIndex);
      }

      //if all vertices are on the cut surface then nothing to display
      if (lRealIndexList.Distinct().Count() == lNewVertices.Count) {
        MbLogger.LogWarning("All vertices are on the cut plane - removing object [" + pCObject.mName + "]");
        return false;
      }

      //Generate 2 graphs/multiGraph. One which vertices are connected according to faces (not used here)
      //and one which vertices are connected according to the polygons
      List<List<int>> lVertexIdToPolygonIndexList; // faces to polygons mapping
      List<List<int>> lGraph; // final polygon mapping

      GenerateGraph(lNewVertices, lNewFaceList, out lVertexIdToPolygonIndexList, out lGraph);

      List<List<int>> lPolygonList = new List<List<int>>();
      // Per welded vertex: lFoundArr holds the polygon it joined or -1, and lAddedArr stops a
      // vertex from being pushed twice.
      int[] lGraphParentArr = new int[lNewVertices.Count];
      int[] lFoundArr = new int[lNewVertices.Count];
      bool[] lAddedArr = new bool[lNewVertices.Count];

      for (int i = 0; i < lNewVertices.Count; i++) {
        lFoundArr[i] = -1;
        lGraphParentArr[i] = -1;
      }

      //first element starts at a 'cut surface'
      int lCurrentIndex = -1;
      // The first polygon starts at the on-plane vertex with the lowest welded index.
      for (int i = 0; i < lFoundArr.Length && lCurrentIndex == -1; i++) {
        if (lRealIndexList.Contains(i)) {
          lCurrentIndex = i;
        }
      }

      //to generate the n polygons, starting at the first point, we run through all the connected points
      Stack<int> lStack = new Stack<int>();
      int lCurrentPolygonIndex = 0;
      // Depth-first walk restricted to on-plane vertices; each connected group becomes one
      // polygon, its vertices in the order they are popped from the stack.
      while (lCurrentIndex != -1) {
        List<int> lCurrentPolygon = new List<int>();
        lStack.Push(lCurrentIndex);

        while (lStack.Count > 0) {
          int lPointIdx = lStack.Pop();
          lCurrentPolygon.Add(lPointIdx);
          lFoundArr[lPointIdx] = lCurrentPolygonIndex;
          List<int> lPointList = lGraph[lPointIdx];
          for (int lPointListIndex = 0; lPointListIndex < lPointList.Count; lPointListIndex++) {
            int lOtherIdx = lPointList[lPointListIndex];

            // Only on-plane neighbours not yet placed in a polygon are followed, so the walk stays
            // on the cap outline.
            if (lRealIndexList.Contains(lOtherIdx) && lFoundArr[lOtherIdx] == -1) {
              if (!lAddedArr[lOtherIdx]) {
                lStack.Push(lOtherIdx);
                lAddedArr[lOtherIdx] = true;
                lGraphParentArr[lOtherIdx] = lPointIdx;
              }
              lGraphParentArr[lPointIdx] = lOtherIdx;
            }
          }
        }

        //if there is another set of points not connected to the current one
        //we start a new current polygon at this point
        lCurrentIndex = -1;
        // Any on-plane vertex still unassigned belongs to a separate outline, as when the plane
        // crosses two disconnected parts, and starts the next polygon.
        for (int i = 0; i < lFoundArr.Length && lCurrentIndex == -1; i++) {
          if (lFoundArr[i] == -1 && lRealIndexList.Contains(i)) {
            lCurrentIndex = i;
          }
        }

        lCurrentPolygonIndex++;

        lPolygonList.Add(lCurrentPolygon);
      }

      List<WFFace> lCutSurfaceFaceList = new List<WFFace>();

      //for each n polygons we generate a mesh - triangle fan on the cut surface
      for (int lPolygonIndex = 0; lPolygonIndex < lPolygonList.Count; lPolygonIndex++) {
        // Alternating fan: [a,b,c,d,e] gives (a,b,e) and drops a, then (b,d,e) and drops e, then
        // (b,c,d) and drops b, leaving two vertices. A polygon of k vertices yields k-2 triangles.
        List<int> lCurrentPolygon = new List<int>(lPolygonList[lPolygonIndex]);
        bool lFlipFace = true;
        while (lCurrentPolygon.Count > 2) {
          WFFace lFace; ;
          if (lFlipFace) {
            lFace = new WFFace(lCurrentPolygon.First(), lCurrentPolygon[1], lCurrentPolygon.Last());
            lCurrentPolygon.RemoveAt(0);
          } else {
            lFace = new WFFace(lCurrentPolygon.First(), lCurrentPolygon[lCurrentPolygon.Count - 2], lCurrentPolygon.Last());
            lCurrentPolygon.RemoveAt(lCurrentPolygon.Count - 1);
          }
          lCutSurfaceFaceList.Add(lFace);
          lFlipFace = !lFlipFace;
        }
      }

      // Using *plane* normal for texture mapping
      // Generates new vertex list and range new cut triangles using them
      WFVertexToIntMap lVerticesToIndexMap = new WFVertexToIntMap();
      for (int lIndex = 0; lIndex < pCObject.mVertices.Count; lIndex++) {
        WFVertex lVertex = pCObject.mVertices[lIndex];
        MbSimilarKeyToValueMap<WFVertex, int>.MbEntry lExistingVertexEntry = lVerticesToIndexMap.getEntry(lVertex, false, true);
        if (lExistingVertexEntry == null) {
          lVerticesToIndexMap.addEntry(lVertex, lIndex, true);
        }
      }
      // Each cap corner is rebuilt at its welded position with the fixed cap UV, the cap normal
      // and a 3D coordinate from the original bounds. A side vertex is reused only if all those
      // attributes also match, so caps usually get their own vertices and a hard edge.
      for (int i = 0; i < lCutSurfaceFaceList.Count; i++) {
        WFFace lFace = lCutSurfaceFaceList[i];
        for (int fVertIndex = 0; fVertIndex < 3; fVertIndex++) {
          int lIndex = lFace.mIndices[fVertIndex];
          WFVertex lVertex = new WFVertex(lNewVertices[lIndex], C_CUT_SURFACE_MAINTEX_UV, pCutSurfaceNormal, pCObject.mInitialMeshBoundsSize);
          MbSimilarKeyToValueMap<WFVertex, int>.MbEntry lExistingVertexEntry = lVerticesToIndexMap.getEntry(lVertex, false, true);
          int lIndexToUse;
          if (lExistingVertexEntry == null) {
            lIndexToUse = pCObject.mVertices.Count;
            lVerticesToIndexMap.addEntry(lVertex, lIndexToUse, true);
            pCObject.mVertices.Add(lVertex);
          } else {
            lIndexToUse = lExistingVertexEntry.Value;
          }
          // Indices so far pointed into the welded position list; from here on they point into
          // pCObject.mVertices.
          lFace.mIndices[fVertIndex] = lIndexToUse;
        }
      }

      // Final correction of the cut surface
      // lCutSurface[i].v0 and lCutSurface[i].v2 are swapped if normal compute with
      // v1v0 cross v1v2 agrees with the v0 vertex normal
      for (int i = 0; i < lCutSurfaceFaceList.Count; i++) {
        WFFace lFace = lCutSurfaceFaceList[i];
        // The product is the negative of Cross(v1 - v0, v2 - v0). When it agrees with the cap
        // normal held by v0, the winding faces the other way, and swapping v0 and v2 reverses it.
        // Degenerate triangles give a zero vector and are left alone.
        Vector3 lComputedNormal = Vector3.Cross(Vector3.Normalize(pCObject.mVertices[lFace.V0].mPosition - pCObject.mVertices[lFace.V1].mPosition), Vector3.Normalize(pCObject.mVertices[lFace.V2].mPosition - pCObject.mVertices[lFace.V1].mPosition));
        if (!MbMathTools.IsEqual(lComputedNormal, Vector3.zero, C_EPSILON) &&
          Vector3.Dot(lComputedNormal, pCObject.mVertices[lFace.V0].mNormal) > C_EPSILON) {
          lCutSurfaceFaceList[i] = new WFFace(lFace.V2, lFace.V1, lFace.V0); // Swapping
        }
      }

      // Adding only new faces - not displaced ones
      pCObject.mFaces.AddRange(lCutSurfaceFaceList);
      return true;
    }

    /// <summary>
    /// Generates a vertex based graph, according to the given faces.
    /// pVertexIndexToFaceIndexMap
    ///   Given a VertexIndex of pPosition, index is list of faces (triangle) using this vertex
    /// pNeighbouringVertices
    ///   Given a VertexIndex of pPosition, lists neighbour ones, see
    ///   http://en.wikipedia.org/wiki/Adjacency_list for representation
    /// </summary>
    /// <param name="pPositions">Vertices.</param>
    /// <param name="pFaces">Faces.</param>
    /// <param name="pVertexIndexToFaceIndexMap">Graph E.</param>
    /// <param name="pNeighbouringVertices">Graph V.</param>
    protected static void GenerateGraph(List<Vector3> pPositions, List<WFFace> pFaces, out List<List<int>> pVertexIndexToFaceIndexMap, out List<List<int>> pNeighbouringVertices) {
      // Two adjacency lists, one per position: the faces using each vertex, and its distinct
      // neighbours across those faces.
      pVertexIndexToFaceIndexMap = new List<List<int>>();
      pNeighbouringVertices = new List<List<int>>();

      pVertexIndexToFaceIndexMap.Capacity = pPositions.Count;
      pNeighbouringVertices.Capacity = pPositions.Count;

      // Every position gets a list, so a vertex used by no face ends with empty lists instead of a
      // missing entry.
      for (int i = 0; i < pPositions.Count; i++) {
        pVertexIndexToFaceIndexMap.Add(new List<int>());
        pNeighbouringVertices.Add(new List<int>());
      }

      for (int i = 0; i < pFaces.Count; i++) {
        WFFace lFace = pFaces[i];

        pVertexIndexToFaceIndexMap[lFace.V0].Add(i);
        pVertexIndexToFaceIndexMap[lFace.V1].Add(i);
        pVertexIndexToFaceIndexMap[lFace.V2].Add(i);
      }

      List<int> lVertexIndexToFaceIndexList;
      // Neighbours are kept unique with a linear Contains. Example: faces (0,1,2) and (2,1,3) give
      // vertex 1 the neighbours [0,2,3].
      for (int lVertexIndex = 0; lVertexIndex < pPositions.Count; lVertexIndex++) {
        lVertexIndexToFaceIndexList = pVertexIndexToFaceIndexMap[lVertexIndex];
        for (int lFaceIndexIndex = 0; lFaceIndexIndex < lVertexIndexToFaceIndexList.Count; lFaceIndexIndex++) {
          WFFace lFace = pFaces[lVertexIndexToFaceIndexList[lFaceIndexIndex]];
          List<int> lFaceNeighbouringVertices = pNeighbouringVertices[lVertexIndex];

          if (lFace.V0 != lVertexIndex && !lFaceNeighbouringVertices.Contains(lFace.V0)) {
            lFaceNeighbouringVertices.Add(lFace.V0);
          }
          if (lFace.V1 != lVertexIndex && !lFaceNeighbouringVertices.Contains(lFace.V1)) {
            lFaceNeighbouringVertices.Add(lFace.V1);
          }
          if (lFace.V2 != lVertexIndex && !lFaceNeighbouringVertices.Contains(lFace.V2)) {
            lFaceNeighbouringVertices.Add(lFace.V2);
          }
        }
      }
    }
  }
}
