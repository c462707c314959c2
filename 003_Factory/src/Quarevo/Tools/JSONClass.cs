/*
 * JSONClass is a JSON object node that stores child nodes in a string-keyed dictionary; its
 * positional access walks the dictionary's enumeration order. JSONData holds one scalar as a
 * string plus a flag for whether it is quoted when printed. Its binary Serialize tries int, float,
 * double, bool and long in turn and writes the first type whose As setter, fed that type's reading
 * of the value, produces the same string. JSON.Parse forwards to JSONNode.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Quarevo.Tools
{
	public class JSONClass : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				if (m_Dict.ContainsKey(aKey))
				{
					return m_Dict[aKey];
				}

				// A missing key gives a new JSONLazyCreator bound to this node and the key, not
				// null, so callers cannot test for null to see whether a key exists.
				return new JSONLazyCreator(this, aKey);
			}
			set
			{
				// Setting by key replaces an existing entry or adds a new one; it never throws on
				// a duplicate.
				if (m_Dict.ContainsKey(aKey))
				{
					m_Dict[aKey] = value;
				}
				else
				{
					m_Dict.Add(aKey, value);
				}
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				// Index reads out of range return null rather than throwing.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
				{
					return null;
				}

				// ElementAt walks the dictionary from the start, so each indexed access costs time
				// in proportion to the index.
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				// An index write out of range is dropped silently; it never appends.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
				{
					return;
				}

				var key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			// The same add-or-replace rule as the key setter applies to a non-empty key.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
				{
					m_Dict[aKey] = aItem;
				}
				else {
					m_Dict.Add(aKey, aItem);
				}
			}
			else
			{
				// A null or empty key is stored under a fresh GUID string, so repeated keyless
				// adds never collide or overwrite one another.
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
			}
		}

		public override JSONNode Remove(string aKey)
		{
			// An unknown key returns null and leaves the dictionary unchanged.
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				// Looks for the first entry whose value compares == to aNode. First throws when
				// there is none; the catch turns that into a null return.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}

		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}

		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("{");
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// After "{" the length is 1, and one entry makes it at least 4, so this test puts
				// a comma before every entry except the first.
				if (sb.Length > 2)
					sb.Append(", ");
				sb.Append("\"" + Escape(N.Key) + "\":" + N.Value.ToString());
			}
			sb.Append("}");
			return sb.ToString();
		}

		public override string ToString(string aPrefix)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("{ ");
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// The indented form starts with "{ " (length 2), so > 3 likewise skips the comma
				// only before the first entry.
				if (sb.Length > 3)
					sb.Append(", ");
				sb.Append("\n" + aPrefix + "   ");
				// Each nesting level adds three spaces to the prefix passed down to the children.
				sb.Append("\"" + Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   "));
			}
			sb.Append("\n" + aPrefix + "}");
			return sb.ToString();
		}

		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			// Writes the entry count and then each key followed by its child; each child writes
			// its own type tag.
			aWriter.Write(m_Dict.Count);
			foreach (string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}

	public class JSONData : JSONNode
	{
		private string m_Data;
		/// <summary>
		/// When true, ToString wraps the escaped text in double quotes; the numeric and bool
		/// constructors set it false.
		/// </summary>
		private bool m_AddQuote;

		public override string Value
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

		public JSONData(string aData, bool qMode)
		{
			m_Data = aData;
			m_AddQuote = qMode;
		}

		public JSONData(string aData) : this(aData, true) { }

		public JSONData(float aData)
		{
			this.AsFloat = aData;
			m_AddQuote = false;
		}

		public JSONData(double aData)
		{
			this.AsDouble = aData;
			m_AddQuote = false;
		}

		public JSONData(bool aData)
		{
			this.AsBool = aData;
			m_AddQuote = false;
		}

		public JSONData(int aData)
		{
			this.AsInt = aData;
			m_AddQuote = false;
		}

		public JSONData(long aData)
		{
			this.AsLong = aData;
			m_AddQuote = false;
		}

		public override string ToString()
		{
			if (m_AddQuote) {
				return "\"" + Escape(m_Data) + "\"";
			}
			// Unquoted values are still escaped.
			return Escape(m_Data);
		}

		public override string ToString(string aPrefix)
		{
			return ToString();
		}

		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			// A scratch node is filled through each As setter in turn; the first type whose string
			// round trip equals the stored text decides the tag.
			var tmp = new JSONData("");

			tmp.AsInt = AsInt;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.IntValue);
				aWriter.Write(AsInt);
				return;
			}

			tmp.AsFloat = AsFloat;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.FloatValue);
				aWriter.Write(AsFloat);
				return;
			}

            tmp.AsDouble = AsDouble;
            if (tmp.m_Data == this.m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.DoubleValue);
                aWriter.Write(AsDouble);
                return;
            }

			tmp.AsBool = AsBool;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.BoolValue);
				aWriter.Write(AsBool);
				return;
			}

			tmp.AsLong = AsLong;
			if (tmp.m_Data == this.m_Data)
			{
				aWriter.Write((byte)JSONBinaryTag.LongValue);
				aWriter.Write(AsLong);
				return;
			}

			// A value that matches no typed form is written as its raw string under the Value tag.
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data);
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse (aJSON);
		}
	}
}
