using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Quarevo.Tools
{
	/// <summary>
	/// Base of every JSON node. Each member has a harmless default, so a subclass overrides only
	/// what it holds: JSONClass the keyed members, JSONArray the indexed ones, JSONData a value
	/// kept as text.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string pKey]
		{
			get
			{
				// A node without members answers every key as missing, like JSONClass does.
				return new JSONLazyCreator(this, pKey);
			}
			set { }
		}

		public virtual JSONNode this[int pIndex]
		{
			get { return new JSONLazyCreator(this); }
			set { }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(string pKey, JSONNode pItem)
		{
		}

		/// <summary>
		/// Adds without a key: JSONArray appends, JSONClass stores the item under a generated key.
		/// </summary>
		public virtual void Add(JSONNode pItem)
		{
			Add(string.Empty, pItem);
		}

		public virtual JSONNode Remove(string pKey)
		{
			return null;
		}

		public virtual JSONNode Remove(int pIndex)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode pNode)
		{
			return pNode;
		}

		public virtual IEnumerable<JSONNode> Childs
		{
			get { yield break; }
		}

		/// <summary>
		/// Compact JSON text that Parse reads back. A node without content prints as null.
		/// </summary>
		public override string ToString()
		{
			return "null";
		}

		/// <summary>
		/// Indented JSON text; pPrefix is the indentation of the line the node starts on.
		/// </summary>
		public virtual string ToString(string pPrefix)
		{
			return ToString();
		}

		/// <summary>
		/// Nodes that keep only their JSON text (JSONBigDoubleArray, MbJSONArray) are written as the
		/// node that text parses to, so a container holding one still writes a readable stream.
		/// </summary>
		public virtual void Serialize(BinaryWriter pWriter)
		{
			JSONNode lNode = Parse(ToString());
			if ((object)lNode != null && lNode.GetType() != GetType())
			{
				lNode.Serialize(pWriter);
			}
		}

		#region Typed access
		// Numbers are read and written in the invariant culture, whatever the machine's culture;
		// text that does not parse reads as 0 or false.

		public virtual int AsInt
		{
			get
			{
				int lValue;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) ? lValue : 0;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public virtual long AsLong
		{
			get
			{
				long lValue;
				return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) ? lValue : 0L;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public virtual float AsFloat
		{
			get
			{
				float lValue;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out lValue) ? lValue : 0f;
			}
			// "R" keeps every digit needed to read the same float back ("0.1", not 0.100000001).
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}

		public virtual double AsDouble
		{
			get
			{
				double lValue;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out lValue) ? lValue : 0.0;
			}
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}

		public virtual bool AsBool
		{
			get
			{
				bool lValue;
				return bool.TryParse(Value, out lValue) && lValue;
			}
			// Lower case, because JSON reads only true and false.
			set { Value = value ? "true" : "false"; }
		}

		/// <summary>
		/// This node as an array, or null when it is not one.
		/// </summary>
		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		/// <summary>
		/// This node as an object, or null when it is not one.
		/// </summary>
		public virtual JSONClass AsObject
		{
			get { return this as JSONClass; }
		}
		#endregion

		#region Conversions and comparison
		public static implicit operator JSONNode(string pValue)
		{
			return new JSONData(pValue);
		}

		/// <summary>
		/// A missing member (null or JSONLazyCreator) gives null, so callers can test the text.
		/// </summary>
		public static implicit operator string(JSONNode pNode)
		{
			return (pNode == null) ? null : pNode.Value;
		}

		public static implicit operator JSONNode(int pValue)
		{
			return new JSONData(pValue);
		}

		public static implicit operator JSONNode(long pValue)
		{
			return new JSONData(pValue);
		}

		public static implicit operator JSONNode(float pValue)
		{
			return new JSONData(pValue);
		}

		public static implicit operator JSONNode(double pValue)
		{
			return new JSONData(pValue);
		}

		public static implicit operator JSONNode(bool pValue)
		{
			return new JSONData(pValue);
		}

		/// <summary>
		/// Reference equality, except that a JSONLazyCreator (a member that is not there) is equal
		/// to null. Cast to object to compare references only.
		/// </summary>
		public static bool operator ==(JSONNode pA, object pB)
		{
			bool lAIsNull = (object)pA == null || pA is JSONLazyCreator;
			bool lBIsNull = pB == null || pB is JSONLazyCreator;
			if (lAIsNull || lBIsNull)
			{
				return lAIsNull && lBIsNull;
			}
			return ReferenceEquals(pA, pB);
		}

		public static bool operator !=(JSONNode pA, object pB)
		{
			return !(pA == pB);
		}

		public override bool Equals(object pObj)
		{
			return this == pObj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		#region Text
		/// <summary>
		/// Escapes a string for use between JSON quotes: quote, backslash and control characters.
		/// Null gives an empty string.
		/// </summary>
		public static string Escape(string pText)
		{
			if (pText == null)
			{
				return string.Empty;
			}

			StringBuilder lResult = new StringBuilder(pText.Length);
			foreach (char lChar in pText)
			{
				switch (lChar)
				{
					case '\\': lResult.Append("\\\\"); break;
					case '\"': lResult.Append("\\\""); break;
					case '\n': lResult.Append("\\n"); break;
					case '\r': lResult.Append("\\r"); break;
					case '\t': lResult.Append("\\t"); break;
					case '\b': lResult.Append("\\b"); break;
					case '\f': lResult.Append("\\f"); break;
					default:
						if (lChar < ' ')
						{
							lResult.Append("\\u").Append(((int)lChar).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							lResult.Append(lChar);
						}
						break;
				}
			}
			return lResult.ToString();
		}

		/// <summary>
		/// Reads JSON text: objects give JSONClass, arrays JSONArray, strings a quoted JSONData,
		/// numbers, true, false and null an unquoted JSONData holding their text as written.
		/// Blank text gives null; malformed text throws an Exception naming the position.
		/// </summary>
		public static JSONNode Parse(string pJSON)
		{
			if (pJSON == null)
			{
				return null;
			}

			int lPos = 0;
			skipWhiteSpace(pJSON, ref lPos);
			if (lPos >= pJSON.Length)
			{
				return null;
			}

			JSONNode lRoot = parseValue(pJSON, ref lPos);
			skipWhiteSpace(pJSON, ref lPos);
			if (lPos < pJSON.Length)
			{
				throw parseError(pJSON, lPos, "unexpected text after the value");
			}
			return lRoot;
		}

		private static JSONNode parseValue(string pJSON, ref int pPos)
		{
			skipWhiteSpace(pJSON, ref pPos);
			if (pPos >= pJSON.Length)
			{
				throw parseError(pJSON, pPos, "value expected");
			}

			switch (pJSON[pPos])
			{
				case '{': return parseObject(pJSON, ref pPos);
				case '[': return parseArray(pJSON, ref pPos);
				case '"': return new JSONData(parseString(pJSON, ref pPos), true);
				default: return new JSONData(parseLiteral(pJSON, ref pPos), false);
			}
		}

		private static JSONClass parseObject(string pJSON, ref int pPos)
		{
			JSONClass lObject = new JSONClass();
			// Skips the '{'.
			pPos++;
			skipWhiteSpace(pJSON, ref pPos);
			if (pPos < pJSON.Length && pJSON[pPos] == '}')
			{
				pPos++;
				return lObject;
			}

			while (true)
			{
				skipWhiteSpace(pJSON, ref pPos);
				if (pPos >= pJSON.Length || pJSON[pPos] != '"')
				{
					throw parseError(pJSON, pPos, "quoted key expected");
				}
				string lKey = parseString(pJSON, ref pPos);

				skipWhiteSpace(pJSON, ref pPos);
				if (pPos >= pJSON.Length || pJSON[pPos] != ':')
				{
					throw parseError(pJSON, pPos, "':' expected");
				}
				pPos++;

				// The indexer, not Add: a repeated key keeps its last value and an empty key stays
				// empty instead of getting a generated one.
				lObject[lKey] = parseValue(pJSON, ref pPos);

				skipWhiteSpace(pJSON, ref pPos);
				if (pPos < pJSON.Length && pJSON[pPos] == ',')
				{
					pPos++;
					continue;
				}
				if (pPos < pJSON.Length && pJSON[pPos] == '}')
				{
					pPos++;
					return lObject;
				}
				throw parseError(pJSON, pPos, "',' or '}' expected");
			}
		}

		private static JSONArray parseArray(string pJSON, ref int pPos)
		{
			JSONArray lArray = new JSONArray();
			// Skips the '['.
			pPos++;
			skipWhiteSpace(pJSON, ref pPos);
			if (pPos < pJSON.Length && pJSON[pPos] == ']')
			{
				pPos++;
				return lArray;
			}

			while (true)
			{
				lArray.Add(parseValue(pJSON, ref pPos));

				skipWhiteSpace(pJSON, ref pPos);
				if (pPos < pJSON.Length && pJSON[pPos] == ',')
				{
					pPos++;
					continue;
				}
				if (pPos < pJSON.Length && pJSON[pPos] == ']')
				{
					pPos++;
					return lArray;
				}
				throw parseError(pJSON, pPos, "',' or ']' expected");
			}
		}

		/// <summary>
		/// Reads a quoted string starting on its opening quote and returns it unescaped.
		/// </summary>
		private static string parseString(string pJSON, ref int pPos)
		{
			StringBuilder lText = new StringBuilder();
			int lStart = pPos;
			// Skips the opening quote.
			pPos++;
			while (pPos < pJSON.Length)
			{
				char lChar = pJSON[pPos++];
				if (lChar == '"')
				{
					return lText.ToString();
				}
				if (lChar != '\\')
				{
					lText.Append(lChar);
					continue;
				}

				if (pPos >= pJSON.Length)
				{
					break;
				}
				char lEscaped = pJSON[pPos++];
				switch (lEscaped)
				{
					case '"': lText.Append('"'); break;
					case '\\': lText.Append('\\'); break;
					case '/': lText.Append('/'); break;
					case 'b': lText.Append('\b'); break;
					case 'f': lText.Append('\f'); break;
					case 'n': lText.Append('\n'); break;
					case 'r': lText.Append('\r'); break;
					case 't': lText.Append('\t'); break;
					case 'u':
						int lCode;
						if (pPos + 4 > pJSON.Length
							|| !int.TryParse(pJSON.Substring(pPos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out lCode))
						{
							throw parseError(pJSON, pPos, "four hex digits expected after \\u");
						}
						lText.Append((char)lCode);
						pPos += 4;
						break;
					default:
						throw parseError(pJSON, pPos - 1, "unknown escape '\\" + lEscaped + "'");
				}
			}
			throw parseError(pJSON, lStart, "string not closed");
		}

		/// <summary>
		/// Reads an unquoted value: a number, true, false or null, kept as the text written.
		/// </summary>
		private static string parseLiteral(string pJSON, ref int pPos)
		{
			int lStart = pPos;
			while (pPos < pJSON.Length && (char.IsLetterOrDigit(pJSON[pPos]) || pJSON[pPos] == '-' || pJSON[pPos] == '+' || pJSON[pPos] == '.'))
			{
				pPos++;
			}

			string lText = pJSON.Substring(lStart, pPos - lStart);
			double lNumber;
			if (lText == "true" || lText == "false" || lText == "null"
				|| double.TryParse(lText, NumberStyles.Float, CultureInfo.InvariantCulture, out lNumber))
			{
				return lText;
			}
			throw parseError(pJSON, lStart, (lText.Length == 0) ? "value expected" : "unknown value '" + lText + "'");
		}

		private static void skipWhiteSpace(string pJSON, ref int pPos)
		{
			while (pPos < pJSON.Length && char.IsWhiteSpace(pJSON[pPos]))
			{
				pPos++;
			}
		}

		private static Exception parseError(string pJSON, int pPos, string pMessage)
		{
			return new Exception("JSON parse error at " + pPos + ": " + pMessage);
		}
		#endregion
	}
}
