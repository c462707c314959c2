namespace Quarevo.Exercise
{
    /// <summary>
    /// Base of the machine that an exercise drives: the station with its 3D model, built for one
    /// run and destroyed with its context when the run ends.
    /// </summary>
    public abstract class MbExerciseTool
    {
        protected string mName;

        protected MbExerciseTool(string pName)
        {
            mName = pName;
        }

        /// <summary>
        /// Whether the tool was built whole (its model loaded) and can run an exercise.
        /// </summary>
        public abstract bool isValid();

        /// <summary>
        /// Frees what the tool made in the scene. Nothing to free here.
        /// </summary>
        public virtual void destroy()
        {
        }

        /// <summary>
        /// The engine's look-up of the first object of a type (active only, unless told), offered to
        /// tools as a MonoBehaviour has it, since a tool is no component.
        /// </summary>
        protected static T FindObjectOfType<T>(bool pIncludeInactive = false) where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>(pIncludeInactive);
        }
    }
}
