using UnityEngine;

using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Factory.StateMachine
{
	/// <summary>
	/// Objet permettant de transmettre les messages UI_MSG_GET_CURSUS
	/// pour l'affichage du cursus sur l'IHM
	/// </summary>
	public static class UI_MSG_GET_CURSUS
	{
		/********************* Construction des données du message **********************/
		public static readonly string C_DOMAIN_UID_S_KEY = "DOMAIN_UID";
		public static readonly string C_ID_S_KEY = "ID";
		public static readonly string C_UID_S_KEY = "UID";
		public static readonly string C_NAME_S_KEY = "NAME";
		public static readonly string C_LEVEL_S_KEY = "LEVEL";
		public static readonly string C_SUPPORTED_S_KEY = "SUPPORTED";
		public static readonly string C_COUNT_S_KEY = "COUNT";
		public static readonly string C_VALIDATED_COUNT_S_KEY = "VALIDATED_COUNT";
		public static readonly string C_PROGRESSION_S_KEY = "PROGRESSION";

		/// <summary>
		/// Builds the recommended-exercise payload. The fields are filled only for an ordered
		/// cursus with an exercise, and otherwise an empty object is sent.
		/// </summary>
		public static JSONNode BuildData(MbCursus pCV, MbExerciseVariation pExercise, bool pIsSupported)
		{
			JSONClass lData = new JSONClass();
			
			// on construit les données de l'exercice recommandé et de la progression du cursus
			if (pCV.Ordered && pExercise != null)
			{
				lData.Add(C_DOMAIN_UID_S_KEY, new JSONData(pExercise.Domain.UId));
				lData.Add(C_ID_S_KEY, new JSONData(pExercise.Id));
				lData.Add(C_UID_S_KEY, new JSONData(pExercise.UId));
				lData.Add(C_NAME_S_KEY, new JSONData(pExercise.Name));
				lData.Add(C_LEVEL_S_KEY, new JSONData(pExercise.Level.ToString()));
				lData.Add(C_SUPPORTED_S_KEY, new JSONData(pIsSupported));
				lData.Add(C_COUNT_S_KEY, new JSONData(pCV.Results.Total));
				lData.Add(C_VALIDATED_COUNT_S_KEY, new JSONData(pCV.Results.Succeed));
				// The progression percent comes from the cursus, beside the total and succeeded
				// result counts.
				lData.Add(C_PROGRESSION_S_KEY, new JSONData(pCV.getProgressionPercent()));
			}

			return lData;
		}
	}
}
