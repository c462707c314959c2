using Quarevo.Tools;

namespace Quarevo.Exercise
{
    /// <summary>
    /// Sent by a step when it is over: the exercise moves on to its next step. No data.
    /// </summary>
    public static class EX_MSG_STEP_ENDED
    {
        public static readonly int ID = 1;
    }

    /// <summary>
    /// Sent when the run cannot go on: the exercise ends as failed. The data hold the cause.
    /// </summary>
    public static class EX_MSG_FATAL_ERROR
    {
        public static readonly int ID = 2;

        public static JSONNode BuildData(string pCause)
        {
            JSONClass lData = new JSONClass();

            lData.Add("VALUE", new JSONData(pCause));
            return lData;
        }
    }

    /// <summary>
    /// Sent by the interface when the trainee leaves the exercise before its end. No data.
    /// </summary>
    public static class EX_MSG_LEAVE_BEFORE_END
    {
        public static readonly int ID = 3;
    }
}
