/*
 * Builds the JSON payload for the success-results page. It holds the same exercise identifiers as
 * the failure message, plus the obtained score, the exercise's success threshold, the duration and
 * the sequence flag. It also holds an array with one entry per sampled learning variable, giving
 * its UId and score.
 */
using UnityEngine;

using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Factory.StateMachine
{
	/// <summary>
	/// Class giving an interface to send to the IHM a message
	/// specifing his exercise score
	/// </summary>
	public static class UI_MSG_GET_RESULTS_SUCCESS
	{
		/********************* Construction des données du message **********************/
		public static readonly string C_DOMAIN_UID_S_KEY = "DOMAIN_UID";
		public static readonly string C_EXERCISE_ID_S_KEY = "EXERCISE_ID";
		public static readonly string C_EXERCISE_UID_S_KEY = "EXERCISE_UID";
		public static readonly string C_EXERCISE_NAME_S_KEY = "EXERCISE_NAME";
		public static readonly string C_EXERCISE_LEVEL_S_KEY = "EXERCISE_LEVEL";
		public static readonly string C_SUCCESS_RATE_S_KEY = "SUCCESS_RATE";
		public static readonly string C_MIN_SUCCESS_RATE_S_KEY = "MIN_SUCCESS_RATE";
		public static readonly string C_DURATION_S_KEY = "DURATION";
		public static readonly string C_IS_SEQUENCE_S_KEY = "IS_SEQUENCE";

		public static readonly string C_LEARNING_VARS_S_KEY = "LEARNING_VARS";
		/// <summary>
		/// These two keys name fields inside each element of the LEARNING_VARS array, so this "UID"
		/// sits beside the top-level EXERCISE_UID without clashing.
		/// </summary>
		public static readonly string C_LEARNING_VARS_S_KEY_UID_S_KEY = "UID";
		public static readonly string C_LEARNING_VARS_S_KEY_SUCCESS_S_KEY = "SUCCESS";


		public static JSONNode BuildData(MbExerciseVariation pExercise, MbScore pResult, bool pIsCVSequence)
		{
			JSONClass lData = new JSONClass();
			JSONArray lLVs = new JSONArray();
			// Each sampled learning variable becomes one small object, in the sampling set's
			// iteration order. An empty set still adds an empty LEARNING_VARS array.
			foreach (MbLearningVarSampling lLV in pResult.Sampling.LearningVarSamplingSet)
			{
				JSONClass lADatum = new JSONClass();
				lADatum.Add(C_LEARNING_VARS_S_KEY_UID_S_KEY, new JSONData(lLV.UId));
				lADatum.Add(C_LEARNING_VARS_S_KEY_SUCCESS_S_KEY, new JSONData(lLV.Score));

				lLVs.Add(lADatum);
			}


			lData.Add(C_DOMAIN_UID_S_KEY, new JSONData(pExercise.Domain.UId));
			lData.Add(C_EXERCISE_ID_S_KEY, new JSONData(pExercise.Id));
			lData.Add(C_EXERCISE_UID_S_KEY, new JSONData(pExercise.UId));
			lData.Add(C_EXERCISE_NAME_S_KEY, new JSONData(pExercise.Name));
			lData.Add(C_EXERCISE_LEVEL_S_KEY, new JSONData(pExercise.Level.ToString()));
			// SUCCESS_RATE comes from the result, while MIN_SUCCESS_RATE comes from the exercise's
			// own threshold. This puts both values the page can compare into one message.
			lData.Add(C_SUCCESS_RATE_S_KEY, new JSONData(pResult.Score));
			lData.Add(C_MIN_SUCCESS_RATE_S_KEY, new JSONData(pExercise.SuccessThreshold));
			lData.Add(C_DURATION_S_KEY, new JSONData(pResult.Duration));
			lData.Add(C_IS_SEQUENCE_S_KEY, new JSONData(pIsCVSequence));
			lData.Add(C_LEARNING_VARS_S_KEY, lLVs);

			return lData;
		}
	}
}
