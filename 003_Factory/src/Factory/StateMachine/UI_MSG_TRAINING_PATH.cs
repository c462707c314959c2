/*
 * Builds the message that tells the interface which exercise is running, which of its steps is
 * current and which learning variables each step covers, and reads back the step UID the interface
 * validates. The current step is the exercise's first step by default; in an ordered cursus, the
 * current variation's step overrides it. pCV is read even when pEx is null, so it must be given.
 */
using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Factory.StateMachine
{
	//FROM SIMULATOR TO INTERFACE
	public static class UI_MSG_GET_TRAINING_PATH
	{
		public static readonly string C_IS_SEQUENCE_S_KEY = "IS_SEQUENCE";
		public static readonly string C_DOMAIN_UID_S_KEY = "DOMAIN_UID";
		public static readonly string C_EXERCISE_ID_S_KEY = "EXERCISE_ID";
		public static readonly string C_EXERCISE_UID_S_KEY = "EXERCISE_UID";
		public static readonly string C_EXERCISE_NAME_S_KEY = "EXERCISE_NAME";
		public static readonly string C_EXERCISE_LEVEL_S_KEY = "EXERCISE_LEVEL";
		public static readonly string C_STEPS_S_KEY = "STEPS";
		public static readonly string C_STEPS_S_KEY_UID_S_KEY = "UID";
		public static readonly string C_STEPS_S_KEY_STATUS_S_KEY = "STATUS";
		public static readonly string C_STEPS_S_KEY_VARS_S_KEY = "VARS";

		public static JSONNode BuildData(MbCursus pCV, MbExercise pEx)
		{
			JSONClass lData = new JSONClass();
			JSONArray lListSteps = new JSONArray();

			if (pEx != null)
			{
				// FIRST STEP BY DEFAULT
				string lCurrentStepUId = string.Empty;
				if (pEx.Steps.isDefined())
				{
					lCurrentStepUId = pEx.Steps.Values[0].UId;
				}

				// CURRENT STEP CASE EXO ORDER
				if (pCV.Ordered)
				{
					MbExerciseVariation exoVariation = pCV.getCurrent();
					if (exoVariation != null)
					{
						// With steps A, B and C and the current variation on B, B is marked
						// current instead of A; a UId matching no step leaves every STATUS false.
						lCurrentStepUId = exoVariation.ExerciseStepUId;
					}
				}

				foreach (MbExerciseStep mbExerciseStep in pEx.Steps)
				{
					JSONClass lStep = new JSONClass();
					// stepUid
					lStep.Add(C_STEPS_S_KEY_UID_S_KEY, (JSONData)mbExerciseStep.UId);
					// stepStatut
					lStep.Add(C_STEPS_S_KEY_STATUS_S_KEY, (JSONData)(mbExerciseStep.UId == lCurrentStepUId));

					JSONArray pVarsArray = new JSONArray();
					// VARS lists only the UIDs of the step's learning variables, in the step's own
					// order.
					foreach (MbLearningVar mbLearningVar in mbExerciseStep.LearningVars)
					{
						pVarsArray.Add((JSONData)mbLearningVar.UId);
					}
					lStep.Add(C_STEPS_S_KEY_VARS_S_KEY, pVarsArray);

                    lListSteps.Add(lStep);
				}
			}

			// The sequence flag and step list are always written; the exercise header fields
			// are written only when pEx is not null.
			lData.Add(C_IS_SEQUENCE_S_KEY, (JSONData)pCV.Ordered);
			if (pEx != null)
			{
				lData.Add(C_DOMAIN_UID_S_KEY, (JSONData) pEx.Domain.UId);
				lData.Add(C_EXERCISE_ID_S_KEY, (JSONData)pEx.Id);
				lData.Add(C_EXERCISE_UID_S_KEY, (JSONData)pEx.UId);
				lData.Add(C_EXERCISE_NAME_S_KEY, (JSONData)pEx.Name);
				lData.Add(C_EXERCISE_LEVEL_S_KEY, (JSONData)pEx.Level.ToString());
			}
			lData.Add(C_STEPS_S_KEY, lListSteps);

			return lData;
		}
	}

	//FROM INTERFACE TO SIMULATOR
	public static class UI_MSG_TRAINING_PATH_VALIDATE
	{
        public static readonly string C_UID_R_KEY = "UID";

        public static void ExtractData(JSONNode pData, ref string pUId)
        {		
        	// Overwrites pUId with the UID field's string, whatever it held before.
        	pUId = (string)pData[C_UID_R_KEY];
        }
    }
}
