/*
 * Builds the flat JSON payload for the failed-results page: the domain UId, the Id, UId, name and
 * level of the exercise variation, the failure code taken from the score, and a sequence flag. The
 * public key constants name each field, so the page reads the same strings that are written here.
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
	public static class UI_MSG_GET_RESULTS_FAIL
	{
		/********************* Construction des données du message **********************/
		public static readonly string C_DOMAIN_UID_S_KEY = "DOMAIN_UID";
		public static readonly string C_EXERCISE_ID_S_KEY = "EXERCISE_ID";
		public static readonly string C_EXERCISE_UID_S_KEY = "EXERCISE_UID";
		public static readonly string C_EXERCISE_NAME_S_KEY = "EXERCISE_NAME";
		public static readonly string C_EXERCISE_LEVEL_S_KEY = "EXERCISE_LEVEL";
		public static readonly string C_ERROR_CODE_S_KEY = "ERROR_CODE";
		public static readonly string C_IS_SEQUENCE_S_KEY = "IS_SEQUENCE";

		public static JSONNode BuildData(MbExerciseVariation pExercise, MbScore pResult, bool pIsCVSequence)
		{
			JSONClass lData = new JSONClass();
			lData.Add(C_DOMAIN_UID_S_KEY, new JSONData(pExercise.Domain.UId));
			lData.Add(C_EXERCISE_ID_S_KEY, new JSONData(pExercise.Id));
			lData.Add(C_EXERCISE_UID_S_KEY, new JSONData(pExercise.UId));
			lData.Add(C_EXERCISE_NAME_S_KEY, new JSONData(pExercise.Name));
			// Level is sent in its string form rather than as a number.
			lData.Add(C_EXERCISE_LEVEL_S_KEY, new JSONData(pExercise.Level.ToString()));
			lData.Add(C_ERROR_CODE_S_KEY, new JSONData(pResult.FailureCode));
			// The failed-results state passes the logged user's cursus Ordered flag here.
			lData.Add(C_IS_SEQUENCE_S_KEY, new JSONData(pIsCVSequence));

			return lData;
		}
	}
}
