/*
 * Turns headrig cutting results into JSON for the page. Each log cut gives one object, in list
 * order, with the log type, length and diameter, a running total of order percentage, an optional
 * yield and one ratio of valid cuts to target per product.
 */
namespace Factory.StateSendResults
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Factory.Application;
	using Factory.Exercise.HeadrigG4;
	using static Factory.WFComConstants;
	using Quarevo.Tools;
	using Quarevo.Vulcan.Object;

	public static class UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS
	{
		public static readonly string C_BILLON_TYPE_KEY = "TYPE";
		public static readonly string C_BILLON_LENGTH_KEY = "LENGTH";
		public static readonly string C_BILLON_DIAMETER_KEY = "DIAMETER";
		public static readonly string C_BILLON_PRODUCTS_KEY = "PRODUCTS";
		public static readonly string C_BILLON_CUMULATIVE_PROGRESS = "PROGRESS";
		public static readonly string C_CUT_EFFICIENCY_KEY = "EFFICIENCY";
		public static readonly string C_PRODUCT_DIMENSIONS_KEY = "DIMENSIONS";
		public static readonly string C_PRODUCT_RATIO_KEY = "RATIO";

		public static JSONNode BuildData(List<BillonCutResults> pCuts, MbExerciseVariation pExercise)
		{
			float cumulativeProgress = 0;
			// Yield is added only when the exercise variation has a learning variable whose UId
			// equals the headrig G4 yield constant.
			bool withYield = pExercise.LearningVars.Values.Any(lvar => lvar.UId == C_LEARN_VAR_HEADRIG_G4_YIELD);

			JSONArray bilJSONArray = new JSONArray();
			foreach (BillonCutResults cut in pCuts)
			{
				var b = cut.billon; // Billon
				JSONClass bilJSON = new JSONClass();

				// Running sum across cuts, e.g. cuts at 30 and 20 percent report PROGRESS 30 then
				// 50.
				cumulativeProgress += cut.GetOrderPercentage();
				
				// The type is sent with an underscore prefix.
				bilJSON.Add(C_BILLON_TYPE_KEY, "_" + b.Type);
				bilJSON.Add(C_BILLON_LENGTH_KEY, new JSONData(b.getLengthMM()));
				bilJSON.Add(C_BILLON_DIAMETER_KEY, new JSONData(b.getDiameterMM()));
				bilJSON.Add(C_BILLON_CUMULATIVE_PROGRESS, new JSONData(cumulativeProgress));
				if (withYield)
				{
					bilJSON.Add(C_CUT_EFFICIENCY_KEY, new JSONData(cut.yield));
				}

				JSONArray prodJSONArray = new JSONArray();
				for (var i = 0; i < cut.results.Count; i++)
				{
					var p = cut.results[i]; // Results
					JSONClass prodJSON = new JSONClass();

					// The product name has every underscore removed; the ratio is valid cuts over
					// target, e.g. 3 valid of 5 gives "3/5".
					prodJSON.Add(C_PRODUCT_DIMENSIONS_KEY, p.product.ToString().Replace("_", ""));
					prodJSON.Add(C_PRODUCT_RATIO_KEY, string.Format("{0}/{1}", p.totalValidCut, p.targetResult));
					prodJSONArray.Add(prodJSON);
				}

				bilJSON.Add(C_BILLON_PRODUCTS_KEY, prodJSONArray);
				bilJSONArray.Add(bilJSON);
			}

			// The bare array is returned, not wrapped under a key.
			return bilJSONArray;
		}
	}
}
