/*
 * Holds the settings shared across the program: folder names and extensions for data, config,
 * custom and model files, log naming and limits, default animation timing, name prefixes that mark
 * collider meshes, shader paths, tag names, outline shader property names and a highlight colour.
 * Every field is static readonly, so the initializers run in textual order when the class is first
 * used. The fields built from other fields depend on that order.
 */
namespace Quarevo
{
	public static class MbConstants
	{
		#region File manager paths

		public static readonly string C_DATA_FOLDER = "Data/";
		/// <summary>
		/// Built from C_DATA_FOLDER, which must stay declared above this line. If it were moved
		/// below, it would still be null here and the result would be just "/StreamingAssets/".
		/// </summary>
		public static readonly string C_STREAMING_ASSETS_FOLDER = "/StreamingAssets/" + C_DATA_FOLDER;
		public static readonly string C_APP_DATA_FOLDER = "/Quarevo/";
		public static readonly string C_CONFIG_FOLDER = "Config/";
		public static readonly string C_CUSTOM_FOLDER = "Custom/";
		public static readonly string C_RES_MODELS_FOLDER = "Models/";
		public static readonly string C_RES_MODELS_EXT = ".prefab";

		#endregion
		#region Logs

		static public readonly string C_LOG_FOLDER = "./Logs/";
		static public readonly string C_LOG_NAME = "quarevo";
		static public readonly string C_LOG_EXTENSION = ".log";
		static public readonly int C_MAX_LOG_FILES = 10;
		static public readonly int C_LOG_FILE_MAX_SIZE = 10480000;

		#endregion
		#region 3D Animations

		public static readonly int C_ANIM_DEFAULT_FPS = 30;
		/// <summary>
		/// The float cast makes this a float division, so 100 / 30 gives about 3.33 s rather than
		/// the integer 3; the short duration is 30 / 30 = 1 s. C_ANIM_DEFAULT_FPS must be declared
		/// first, or it would read 0 here and both durations would become infinity.
		/// </summary>
		public static readonly float C_ANIM_DEFAULT_LONG_DURATION_S = (float)(100) / C_ANIM_DEFAULT_FPS;
		public static readonly float C_ANIM_DEFAULT_SHORT_DURATION_S = (float)(30) / C_ANIM_DEFAULT_FPS;

		#endregion
		#region 3D Colliders

		public static readonly string C_MESH_COLLIDERS_PATTERN = "col_";
		public static readonly string C_MESH_VISIBLE_COLLIDERS_PATTERN = "vcol_";
		public static readonly string C_BOX_COLLIDERS_PATTERN = "colbox_";
		public static readonly string C_BOX_VISIBLE_COLLIDERS_PATTERN = "vcolbox_";
		public static readonly string C_MOVABLE_COLLIDER_KEY = "mov_";
		/// <summary>
		/// Each movable prefix is the key placed in front of a plain pattern, giving "mov_col_",
		/// "mov_vcol_", "mov_colbox_" and "mov_vcolbox_". The key and the plain patterns must be
		/// declared above these lines.
		/// </summary>
		public static readonly string C_MOVABLE_MESH_COLLIDERS_PATTERN = C_MOVABLE_COLLIDER_KEY + C_MESH_COLLIDERS_PATTERN;
		public static readonly string C_MOVABLE_MESH_VISIBLE_COLLIDERS_PATTERN = C_MOVABLE_COLLIDER_KEY + C_MESH_VISIBLE_COLLIDERS_PATTERN;
		public static readonly string C_MOVABLE_BOX_COLLIDERS_PATTERN = C_MOVABLE_COLLIDER_KEY + C_BOX_COLLIDERS_PATTERN;
		public static readonly string C_MOVABLE_BOX_VISIBLE_COLLIDERS_PATTERN = C_MOVABLE_COLLIDER_KEY + C_BOX_VISIBLE_COLLIDERS_PATTERN;

		#endregion
		#region 3D Shaders
		
		/// <summary>
		/// Full shader paths, including the folder part before each slash; spaces and case are part
		/// of each name.
		/// </summary>
		public static readonly string C_SHADER_QUAREVO_UNLIT_COLOR = "Quarevo/Unlit/Color";
		public static readonly string C_SHADER_QUAREVO_UNLIT_DIFFUSE = "Quarevo/Unlit/Diffuse";
		public static readonly string C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE = "Quarevo/Unlit/Transparent/Diffuse";
		public static readonly string C_SHADER_QUAREVO_UNLIT_TRANSPARENT_TEXTURE_ZTESTOFF = "Quarevo/Unlit/Transparent/TextureZTestOff";
		public static readonly string C_SHADER_QUAREVO_UNLIT_PROJ_CORRECTION_Q2 = "Quarevo/Unlit/ProjCorrectionQ2";
		public static readonly string C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_ALPHA_MASK_ZTESTOFF = "Quarevo/Unlit/Transparent/Blend Diffuse Alpha Mask";
		public static readonly string C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF = "Quarevo/Unlit/Transparent/Blend Diffuse Mask"; 
		public static readonly string C_SHADER_QUAREVO_BUMPED_DIFFUSE_SPECULAR = "Quarevo/Bumped Diffuse Specular";
		public static readonly string C_SHADER_QUAREVO_TRANSPARENT_BUMPED_DIFFUSE_SPECULAR = "Quarevo/Transparent/Bumped Diffuse Specular";
		public static readonly string C_SHADER_QUAREVO_TRANSPARENT_DIFFUSE_ZWRITE = "Quarevo/Transparent/Diffuse ZWrite";
		public static readonly string C_SHADER_QUAREVO_GUI_3DTEXT = "Quarevo/GUI/3D Text";

		public static readonly string C_SHADER_DIFFUSE = "Legacy Shaders/Diffuse";
		public static readonly string C_SHADER_TRANSPARENT_DIFFUSE = "Legacy Shaders/Transparent/Diffuse";
		public static readonly string C_SHADER_UNLIT_TRANSPARENT = "Unlit/Transparent";
		public static readonly string C_SHADER_UNLIT_TEXTURE = "Unlit/Texture";

		public static readonly string C_SHADER_FADE_BLACK = "Fade/Fade Black";		
		public static readonly string C_SHADER_VIVE_MOVEMENT_BORDER = "Fade/Vive Movement Border";
		public static readonly string C_SHADER_SIHLOUETTE = "Valve/VR/Silhouette";
		
		#endregion
		#region Game Object Tag

		/// <summary>
		/// Unity's built-in tag names, so they need no entry in the project's tag list.
		/// </summary>
		public static readonly string C_MAIN_CAMERA_TAG = "MainCamera";
		public static readonly string C_UNTAGGED_TAG = "Untagged";

		#endregion
		#region Shader Properties

		/// <summary>
		/// Names of material properties, not of shaders; the g_ prefix is part of each name.
		/// </summary>
		public static readonly string C_OUTLINE_COLOR = "g_vOutlineColor";
		public static readonly string C_OUTLINE_WIDTH = "g_flOutlineWidth";

		#endregion
		#region Colors

		/// <summary>
		/// A UnityEngine.Color value rather than a string, set from Color.yellow when the class
		/// initializes.
		/// </summary>
		public static readonly UnityEngine.Color C_INVENTORY_HELP_OUTLINE_COLOR = UnityEngine.Color.yellow;

		#endregion
	}
}
