/*
 * Warps textured boards so that a projected image lands undistorted on a box-shaped object. The
 * constructor builds a left and a right quad board for each index, each with its own render
 * texture, and hooks a named scene camera to render into that texture. configure sizes five named
 * screen boards to the object and places eight corner markers on it. update, called each frame,
 * projects the corners of one face from the projector lens down to the screen's height and writes
 * the results as the vertices of both boards. destroy releases the helper objects and is also
 * reached when a board camera is missing.
 */
using Quarevo.Rendering;
using UnityEngine;


namespace Quarevo.Tracking.VR
{
    public class MbVRProjectionCorrection
    {
        /// <summary>
        /// Five rows of four corner markers, one row per box face, filled by buildVertices; update
        /// reads row i for board i.
        /// </summary>
        protected GameObject[][] mVertex;

        protected MeshFilter[] mMeshLeft;

        protected MeshFilter[] mMeshRight;

        /// <summary>
        /// Sits at the lens position and is turned toward each corner in update, so offsets
        /// measured under it lie along the projector ray.
        /// </summary>
        protected GameObject mProjectorTmp;

        protected GameObject mBoardVertex;

        protected GameObject mScreen;

        /// <summary>
        /// Per board, the vertex array written to both meshes; the constructor replaces each row
        /// with the quad mesh's own vertices, so the row length follows the mesh.
        /// </summary>
        protected Vector3[][] mVertices;

        protected GameObject mBoardParent;

        protected GameObject mVerticesParent;

        /// <summary>
        /// Number of left/right board pairs; with 1, update only reads row 0 of mVertex, the North
        /// face.
        /// </summary>
        protected readonly int C_COUNT = 1;

        protected readonly int C_RTT_TEX_SIZE = 1024;


        public MbVRProjectionCorrection()
        {
            mVertex = MbUtilities.InitializeTwoDimArray<GameObject>(5, 4);
            mVertices = MbUtilities.InitializeTwoDimArray<Vector3>(C_COUNT, 4);

            mMeshLeft = new MeshFilter[C_COUNT];
            mMeshRight = new MeshFilter[C_COUNT];
            mBoardParent = MbGameObjectTools.BuildGameObject("BoardParent", GameObject.Find(MbVRConstants.C_TRACKING_ROOT_NAME), MbAttachOptions.AO_NONE);
            // Zero local position puts the projector helper exactly on the object named
            // projectorLensPosition.
            mProjectorTmp = MbGameObjectTools.BuildGameObject("projector.tmp", GameObject.Find("projectorLensPosition"), Vector3.zero, MbAttachOptions.AO_NONE);
            mBoardVertex = MbGameObjectTools.BuildGameObject("board.projectedVertex");
            mScreen = GameObject.Find("Screen");

            for (int i = 0; i < C_COUNT; ++i)
            {
                GameObject lLBoard = buildAndConfigureBoard(i, "Left", LayerMask.NameToLayer(MbVRConstants.C_STEREO_LEFT_MASK), mBoardParent);
                // configureBoardCamera calls destroy() when a board camera is missing, and
                // destroy() hands mBoardParent by reference to the release helper; these checks
                // end construction in that case, before the mesh filters are read.
                if (mBoardParent == null)
                    return;
                GameObject lRBoard = buildAndConfigureBoard(i, "Right", LayerMask.NameToLayer(MbVRConstants.C_STEREO_RIGHT_MASK), mBoardParent);
                if (mBoardParent == null)
                    return;

                mMeshLeft[i] = lLBoard.GetComponent<MeshFilter>();
                mMeshRight[i] = lRBoard.GetComponent<MeshFilter>();

                // Seeds the working vertex array from the left quad, so update can overwrite it in
                // place.
                mVertices[i] = mMeshLeft[i].mesh.vertices;
            }
        }


        /// <summary>
        /// Must be called before update has any effect; if the object is not found on the first
        /// call, mVerticesParent stays null and update returns at once.
        /// </summary>
        public void configure(Vector3 pObjectSize, string pObjectName, Quaternion pLocalRotOffset)
        {
            configureBoardScreen(pObjectSize);
            GameObject lObject = GameObject.Find(pObjectName);

            if (lObject != null)
            {
                buildVertices(pObjectSize / 2, lObject, pLocalRotOffset);
            }
            else
            {
                Quarevo.Logger.MbLogger.LogError("The object name " + pObjectName + " could not be found in current scene. Correction disabled.");
            }
        }


        /// <summary>
        /// Releases any previous Vertices hierarchy and then builds eight corner markers on
        /// pObject. The parent is offset by (-hx, -2hy, -hz), so the corners span from the object's
        /// origin to minus the full size on each axis. For size (2,4,6), the half size is (1,2,3),
        /// the parent sits at (-1,-4,-3), and v00 at (1,4,-3) lands at (0,0,-6) before any rotation
        /// offset. The v0x corners lie at the object's origin height and the v1x corners a full
        /// height below.
        /// </summary>
        protected void buildVertices(Vector3 pObjectHalfSize, GameObject pObject, Quaternion pLocalRotOffset)
        {
            MbGameObjectTools.DestroyImmediate<GameObject>(ref mVerticesParent);

            mVerticesParent = MbGameObjectTools.BuildGameObject("Vertices", pObject, new Vector3(-pObjectHalfSize.x, -pObjectHalfSize.y * 2, -pObjectHalfSize.z), pLocalRotOffset, MbAttachOptions.AO_NONE);
            GameObject lV00 = MbGameObjectTools.BuildGameObject("v00", mVerticesParent, new Vector3(pObjectHalfSize.x, pObjectHalfSize.y * 2, -pObjectHalfSize.z), MbAttachOptions.AO_NONE);
            GameObject lV01 = MbGameObjectTools.BuildGameObject("v01", mVerticesParent, new Vector3(-pObjectHalfSize.x, pObjectHalfSize.y * 2, pObjectHalfSize.z), MbAttachOptions.AO_NONE);
            GameObject lV02 = MbGameObjectTools.BuildGameObject("v02", mVerticesParent, new Vector3(-pObjectHalfSize.x, pObjectHalfSize.y * 2, -pObjectHalfSize.z), MbAttachOptions.AO_NONE);
            GameObject lV03 = MbGameObjectTools.BuildGameObject("v03", mVerticesParent, new Vector3(pObjectHalfSize.x, pObjectHalfSize.y * 2, pObjectHalfSize.z), MbAttachOptions.AO_NONE);
            GameObject lV10 = MbGameObjectTools.BuildGameObject("v10", mVerticesParent, new Vector3(pObjectHalfSize.x, 0, -pObjectHalfSize.z), MbAttachOptions.AO_NONE);
            GameObject lV11 = MbGameObjectTools.BuildGameObject("v11", mVerticesParent, new Vector3(-pObjectHalfSize.x, 0, pObjectHalfSize.z), MbAttachOptions.AO_NONE);
            GameObject lV12 = MbGameObjectTools.BuildGameObject("v12", mVerticesParent, new Vector3(-pObjectHalfSize.x, 0, -pObjectHalfSize.z), MbAttachOptions.AO_NONE);
            GameObject lV13 = MbGameObjectTools.BuildGameObject("v13", mVerticesParent, new Vector3(pObjectHalfSize.x, 0, pObjectHalfSize.z), MbAttachOptions.AO_NONE);

            // update pairs mVertex[i][j] with mesh vertex j, so the order inside each row decides
            // which quad corner each box corner drives.
            int lIndex = 0;
            mVertex[lIndex][0] = lV03;  // North
            mVertex[lIndex][1] = lV02;
            mVertex[lIndex][2] = lV01;
            mVertex[lIndex][3] = lV00;

            ++lIndex;
            mVertex[lIndex][0] = lV12;  // West
            mVertex[lIndex][1] = lV01;    
            mVertex[lIndex][2] = lV02;
            mVertex[lIndex][3] = lV11;

            ++lIndex;
            mVertex[lIndex][0] = lV11;  // South
            mVertex[lIndex][1] = lV03;    
            mVertex[lIndex][2] = lV13;
            mVertex[lIndex][3] = lV01;

            ++lIndex;
            mVertex[lIndex][0] = lV02;  // East
            mVertex[lIndex][1] = lV10;
            mVertex[lIndex][2] = lV00;
            mVertex[lIndex][3] = lV12;

            ++lIndex;
            mVertex[lIndex][0] = lV00;  // Top
            mVertex[lIndex][1] = lV13;
            mVertex[lIndex][2] = lV10;
            mVertex[lIndex][3] = lV03;
        }


        /// <summary>
        /// Flattens each of the five named boards (y scale 0), sizes it from two of the object's
        /// dimensions and centres it on one face of the same box that buildVertices uses. For
        /// example, Top sits at (-x/2, 0, -z/2), and Right sits at x = 0 while Left sits at x =
        /// -size.x. All five objects must exist in the scene, since each lookup is used without a
        /// check.
        /// </summary>
        protected void configureBoardScreen(Vector3 pObjectSize)
        {
            GameObject lBoardScr1Top = GameObject.Find("ScreenBoardTop");
            lBoardScr1Top.transform.localScale = new Vector3(pObjectSize.x, 0, pObjectSize.z);
            lBoardScr1Top.transform.localPosition = new Vector3(-pObjectSize.x / 2, 0, -pObjectSize.z / 2);

            GameObject lBoardScr1Left = GameObject.Find("ScreenBoardLeft");
            lBoardScr1Left.transform.localScale = new Vector3(pObjectSize.y, 0, pObjectSize.z);
            lBoardScr1Left.transform.localPosition = new Vector3(-pObjectSize.x, -pObjectSize.y / 2, -pObjectSize.z / 2);

            GameObject lBoardScr1Front = GameObject.Find("ScreenBoardFront");
            lBoardScr1Front.transform.localScale = new Vector3(pObjectSize.x, 0, pObjectSize.y);
            lBoardScr1Front.transform.localPosition = new Vector3(-pObjectSize.x / 2, -pObjectSize.y / 2, -pObjectSize.z);

            GameObject lBoardScr1Back = GameObject.Find("ScreenBoardBack");
            lBoardScr1Back.transform.localScale = new Vector3(pObjectSize.x, 0, pObjectSize.y);
            lBoardScr1Back.transform.localPosition = new Vector3(-pObjectSize.x / 2, -pObjectSize.y / 2, 0);

            GameObject lBoardScr1Right = GameObject.Find("ScreenBoardRight");
            lBoardScr1Right.transform.localScale = new Vector3(pObjectSize.y, 0, pObjectSize.z);
            lBoardScr1Right.transform.localPosition = new Vector3(0, -pObjectSize.y / 2, -pObjectSize.z / 2);
        }


        protected void configureBoardCamera(int pIndex, string pSide, RenderTexture pTexture)
        {
            // For index 0 and side Left this looks up CameraStereoBoard1.Left.
            GameObject lCamBoard = GameObject.Find("CameraStereoBoard" + (pIndex + 1) + "." + pSide);

            if (lCamBoard != null)
            {
                lCamBoard.GetComponent<Camera>().targetTexture = pTexture;

                // Quad camera player mask
                lCamBoard.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer(MbVRConstants.C_STEREO_LEFT_MASK));
                // Clears the layer bits of both eye boards, the background and the uncorrected
                // layer, so the board camera does not film the boards it feeds. If a layer name is
                // undefined, NameToLayer gives -1, and C# masks the shift count, so bit 31 is
                // cleared.
                lCamBoard.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer(MbVRConstants.C_STEREO_RIGHT_MASK));
                lCamBoard.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer(MbVRConstants.C_STEREO_NO_PJ_MASK));
                lCamBoard.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer(MbVRConstants.C_STEREO_NO_CORRECTION));

                lCamBoard.GetComponent<Camera>().backgroundColor = MbVRConstants.C_STEREO_BKGD_COLOR;
                lCamBoard.GetComponent<Camera>().enabled = true;
            }
            else
            {
                Quarevo.Logger.MbLogger.LogError("Camera " + pIndex + " could not be found in the scene. Please check configuration");
                destroy();
            }
        }


        /// <summary>
        /// Builds a quad named like board2D_1.Left on the given per-eye layer, textured with a
        /// fresh 1024x1024 render texture (24-bit depth) through the correction shader. That
        /// texture also becomes the matching board camera's target.
        /// </summary>
        protected GameObject buildAndConfigureBoard(int pIndex, string pSide, int pLayer, GameObject pParent)
        {
            // Build the board that needs projective mapping texturing
            GameObject lBoard = MbGameObjectTools.BuildGameObject("board2D_" + (pIndex + 1) + "." + pSide, pParent, MbAttachOptions.AO_NONE);
            lBoard.AddComponent<MeshFilter>().mesh = MbMeshTools.BuildQuad();
            lBoard.AddComponent<MeshRenderer>();

            // Configure its material and texture
            RenderTexture lBoardTexture = new RenderTexture(C_RTT_TEX_SIZE, C_RTT_TEX_SIZE, 24);
            lBoard.GetComponent<Renderer>().material = new Material(Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_PROJ_CORRECTION_Q2));
            lBoard.GetComponent<Renderer>().material.mainTexture = lBoardTexture;
            lBoard.GetComponent<Renderer>().material.color = Color.white;
            lBoard.layer = pLayer;

            // Configure the associated RTT camera
            configureBoardCamera(pIndex, pSide, lBoardTexture);

            return lBoard;
        }


        public void update()
        {
            // Requires both a built board set and a successful configure.
            if (mBoardParent == null || mVerticesParent == null)
                return;
            for (int i = 0; i < mMeshLeft.Length; ++i)
            {
                // For each corner, the helper vertex is parented under the projector, the
                // projector looks at the corner, and the helper takes the corner's world position,
                // so its local position is the offset along the ray. u = (projectorY - screenY) /
                // (projectorY - cornerY) then stretches that offset until it reaches the screen's
                // height. With the projector at y 3, the screen at 0 and the corner at 1, u is
                // 1.5, and the 2-unit drop becomes 3, ending at y 0. Reparenting keeps the world
                // position, so the stored value is that point in board-parent space.
                for (int j = 0; j < mVertices[i].Length; ++j)
                {
                    // Ensure the vertex is not rotated (i.e. rotate projector)
                    mBoardVertex.transform.parent = mProjectorTmp.transform;
                    
                    // Rotate projector
                    mProjectorTmp.transform.LookAt(mVertex[i][j].transform);
                    
                    // Move projected vertex
                    mBoardVertex.transform.position = mVertex[i][j].transform.position;

                    // Ratio of heights between projector, screen and vertex
                    float u = (mProjectorTmp.transform.position.y - mScreen.transform.position.y) / (mProjectorTmp.transform.position.y - mVertex[i][j].transform.position.y);

                    // Apply scaling
                    mBoardVertex.transform.localPosition *= u;

                    // Stick to screen orientation
                    mBoardVertex.transform.parent = mBoardParent.transform;

                    // Get projection position
                    mVertices[i][j] = mBoardVertex.transform.localPosition;
                }

                // Apply to textured mesh dedicated to correction
                mMeshLeft[i].mesh.vertices = mVertices[i];
                // Both eyes receive the same corrected vertices.
                mMeshRight[i].mesh.vertices = mVertices[i];
            }
        }


        /// <summary>
        /// Shows or hides every board at once through their common parent.
        /// </summary>
        public void setRenderingStatus(bool pStatus)
        {
            if (mBoardParent != null)
                mBoardParent.SetActive(pStatus);
        }


        /// <summary>
        /// Releases the four helper hierarchies; the board textures and materials are not touched
        /// here.
        /// </summary>
        public void destroy()
        {
            MbGameObjectTools.DestroyImmediate(ref mBoardVertex);
            MbGameObjectTools.DestroyImmediate(ref mProjectorTmp);
            MbGameObjectTools.DestroyImmediate(ref mBoardParent);
            MbGameObjectTools.DestroyImmediate(ref mVerticesParent);
        }
    }
}
