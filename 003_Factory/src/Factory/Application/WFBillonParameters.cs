/*
 * Describes one log (billon) by wood type, deformation, length and diameter, and maps cut products
 * to their dimensions in millimetres. WFData takes the enum values, derives the millimetre sizes
 * from the enum member names, and builds resource paths and an identifier string by joining those
 * names. WFAutopilotDosseCutSize carries two cut sizes, with a shared default that WFData uses
 * when none is given. ConvertToValue turns a Product into an (x, y) pair and marks a missing
 * dimension with -1.
 */
using System;
using UnityEngine;

namespace Factory.Application
{
	public class WFBillonParameters
	{
		public class WFAutopilotDosseCutSize
		{
			/// <summary>
			/// Shared instance used by the shorter WFData constructor: a cut size of 20 and a first
			/// HB cut size of 50.
			/// </summary>
			public static readonly WFBillonParameters.WFAutopilotDosseCutSize Default = new WFBillonParameters.WFAutopilotDosseCutSize(20f, 50f);

			public float CutSizeMM { get; protected set; }

			public float HBFirstCutSizeMM { get; protected set; }

			public WFAutopilotDosseCutSize(float pCutSize, float pHBFirstCutSize)
			{
				CutSizeMM = pCutSize;
				HBFirstCutSizeMM = pHBFirstCutSize;
			}
		}

		public enum WFWoodType
		{
			PINUS_PINASTER,
			HARDWOOD,
			SOFTWOOD,
			AYOUS,
			AZOBE,
			SAPELE,
			NOT_SPECIFIED
		}

		public enum WFDeformation
		{
			STD,
			HB,
			CON
		}

		public enum BillonType
		{
			STD,
			HB,
			CON,
			TRAP
		}

		/// <summary>
		/// The member values run 0 to 5, so code that needs millimetres reads the member name, not
		/// the numeric value.
		/// </summary>
		public enum WFDiameter
		{
			_600,
			_500,
			_400,
			_350,
			_300,
			_240
		}

		public enum WFLength
		{
			_5000 = 5000,
			_3000 = 3000,
			_2000 = 2000
		}

		public enum WFQuality
		{
			Frame,
			Joinery
		}

		public enum CutMethod
		{
			Plot,
			Quartelot
		}

		public enum Product
		{
			_60x42,
			_90x27,
			_90x32,
			_90x55,
			_90x90,
			_140x42,
			_180x32,
			_190x27,
			_200x100,
			_220x42,
			_250x250,
			_270x27,
			_300x27,
			_15,
			_20,
			_27,
			_32,
			_42,
			UNKNOWN
		}

		public class WFData
		{
			public int LengthMM { get; protected set; }

			public int DiameterMM { get; protected set; }

			public WFWoodType WoodType { get; protected set; }

			public WFDeformation Deformation { get; protected set; }

			public WFLength Length { get; protected set; }

			public WFDiameter Diameter { get; protected set; }

			public WFAutopilotDosseCutSize AutopilotDosseCutSize { get; protected set; }

			public WFData(WFWoodType pWoodType, WFDeformation pDeformation, WFLength pLength, WFDiameter pDiameter, WFAutopilotDosseCutSize pAutopilotDosseCutSize, bool trap = false)
			{
				WoodType = pWoodType;
				Deformation = pDeformation;
				Length = pLength;
				Diameter = pDiameter;
				AutopilotDosseCutSize = pAutopilotDosseCutSize;
				// Drops the leading underscore of the member name and parses the rest, so _5000
				// gives 5000. The Diameter name is used the same way, so _600 gives 600 even
				// though its value is 0.
				LengthMM = Convert.ToInt32(Length.ToString().Substring(1));
				DiameterMM = Convert.ToInt32(Diameter.ToString().Substring(1));
			}

			public WFData(WFWoodType pWoodType, WFDeformation pDeformation, WFLength pLength, WFDiameter pDiameter)
				: this(pWoodType, pDeformation, pLength, pDiameter, WFAutopilotDosseCutSize.Default, false)
			{
			}

			/// <summary>
			/// Joins the three member names directly, so HB, _5000 and _600 give "HB_5000_600".
			/// </summary>
			public string getMeshPrefabPath()
			{
				return Deformation.ToString() + Length.ToString() + Diameter.ToString();
			}

			public string getDiffuseTexturePath()
			{
				return "Textures/" + WoodType.ToString();
			}

			public string getConicPaintTexturePath()
			{
				return "Textures/conicPaint";
			}

			/// <summary>
			/// Prefixes the wood type name, followed by " _ ", to the same string as the mesh path,
			/// for example "AYOUS _ STD_3000_400".
			/// </summary>
			public string getID()
			{
				return WoodType.ToString() + " _ " + Deformation.ToString() + Length.ToString() + Diameter.ToString();
			}
		}

		/// <summary>
		/// Two-sided products return width and thickness, such as _90x27 giving (90, 27).
		/// Single-size products set only x and keep y at -1, and UNKNOWN gives (-1, -1).
		/// </summary>
		public static Vector2Int ConvertToValue(Product source)
		{
			Vector2Int result = default(Vector2Int);
			result.y = -1;
			switch (source)
			{
			case Product._60x42:
				result.x = 60;
				result.y = 42;
				break;
			case Product._90x27:
				result.x = 90;
				result.y = 27;
				break;
			case Product._90x32:
				result.x = 90;
				result.y = 32;
				break;
			case Product._90x55:
				result.x = 90;
				result.y = 55;
				break;
			case Product._90x90:
				result.x = 90;
				result.y = 90;
				break;
			case Product._140x42:
				result.x = 140;
				result.y = 42;
				break;
			case Product._180x32:
				result.x = 180;
				result.y = 32;
				break;
			case Product._190x27:
				result.x = 190;
				result.y = 27;
				break;
			case Product._200x100:
				result.x = 200;
				result.y = 100;
				break;
			case Product._220x42:
				result.x = 220;
				result.y = 42;
				break;
			case Product._250x250:
				result.x = 250;
				result.y = 250;
				break;
			case Product._270x27:
				result.x = 270;
				result.y = 27;
				break;
			case Product._300x27:
				result.x = 300;
				result.y = 27;
				break;
			case Product._15:
				result.x = 15;
				break;
			case Product._20:
				result.x = 20;
				break;
			case Product._27:
				result.x = 27;
				break;
			case Product._32:
				result.x = 32;
				break;
			case Product._42:
				result.x = 42;
				break;
			case Product.UNKNOWN:
				result.x = -1;
				break;
			default:
				// Every member of Product has a case, so this branch is reached only by an integer
				// cast to Product that matches no member.
				throw new NotImplementedException($"Error : {source} is not implemented yet.");
			}

			return result;
		}
	}
}
