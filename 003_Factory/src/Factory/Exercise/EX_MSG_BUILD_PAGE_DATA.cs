/*
 * Packs the exercise context into one JSON object for a UI page. It holds the step count and
 * current step number, the domain and exercise UIDs, the exercise name, the level as text and the
 * execution time divided by 1000.
 */
using Quarevo.Tools;


namespace Factory.Exercise
{
    public static class EX_MSG_BUILD_PAGE_DATA
    {
        public static JSONNode BuildData(WFExerciseContext pDatas)
        {
            JSONClass lRet = new JSONClass();

            lRet.Add("stepsCount", new JSONData(pDatas.getStepsCount()));
            lRet.Add("currentStep", new JSONData(pDatas.getCurrentStepNumber()));

            lRet.Add("domainUID", new JSONData(pDatas.getExercise().Domain.UId));
            lRet.Add("exerciseUID", new JSONData(pDatas.getExercise().UId));
            lRet.Add("exerciseName", new JSONData(pDatas.getExercise().Name));
            lRet.Add("exerciseLevel", new JSONData(pDatas.getExercise().Level.ToString()));

            lRet.Add("currentTime", new JSONData(pDatas.getExecutionTime() / 1000));

            return lRet;
        }
    }
}
