using System;

namespace Quarevo.Tools
{
	/// <summary>
	/// Stands for a member that is not there: JSONClass returns one for a missing key, JSONArray
	/// for an index out of range. It compares equal to null and reads as empty text, 0 or false.
	/// Reading adds nothing; the first write through it (a value, a member, an element) creates
	/// the member in the node it was read from, and later writes go to that member.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		/// <summary>
		/// Node the member is created in.
		/// </summary>
		private JSONNode mNode;

		/// <summary>
		/// The member once created; null before the first write.
		/// </summary>
		private JSONNode mCreated;

		/// <summary>
		/// Key of the member, or null to append it (read by index).
		/// </summary>
		private string mKey;

		public JSONLazyCreator(JSONNode pNode)
		{
			mNode = pNode;
			mKey = null;
		}

		public JSONLazyCreator(JSONNode pNode, string pKey)
		{
			mNode = pNode;
			mKey = pKey;
		}

		/// <summary>
		/// Puts pValue in the owner node, under the key or at the end, and keeps it for the later
		/// writes.
		/// </summary>
		private void set(JSONNode pValue)
		{
			if (mKey == null)
			{
				mNode.Add(pValue);
			}
			else
			{
				mNode.Add(mKey, pValue);
			}
			mCreated = pValue;
		}

		private bool isCreated()
		{
			return (object)mCreated != null;
		}

		public override JSONNode this[int pIndex]
		{
			get { return new JSONLazyCreator(this); }
			set
			{
				if (isCreated())
				{
					mCreated[pIndex] = value;
					return;
				}
				JSONArray lArray = new JSONArray();
				lArray.Add(value);
				set(lArray);
			}
		}

		public override JSONNode this[string pKey]
		{
			get { return new JSONLazyCreator(this, pKey); }
			set
			{
				if (isCreated())
				{
					mCreated[pKey] = value;
					return;
				}
				JSONClass lObject = new JSONClass();
				lObject.Add(pKey, value);
				set(lObject);
			}
		}

		public override void Add(JSONNode pItem)
		{
			if (isCreated())
			{
				mCreated.Add(pItem);
				return;
			}
			JSONArray lArray = new JSONArray();
			lArray.Add(pItem);
			set(lArray);
		}

		public override void Add(string pKey, JSONNode pItem)
		{
			if (isCreated())
			{
				mCreated.Add(pKey, pItem);
				return;
			}
			JSONClass lObject = new JSONClass();
			lObject.Add(pKey, pItem);
			set(lObject);
		}

		public override string Value
		{
			get { return string.Empty; }
			set { if (isCreated()) mCreated.Value = value; else set(new JSONData(value)); }
		}

		public override int AsInt
		{
			get { return 0; }
			set { if (isCreated()) mCreated.AsInt = value; else set(new JSONData(value)); }
		}

		public override long AsLong
		{
			get { return 0L; }
			set { if (isCreated()) mCreated.AsLong = value; else set(new JSONData(value)); }
		}

		public override float AsFloat
		{
			get { return 0f; }
			set { if (isCreated()) mCreated.AsFloat = value; else set(new JSONData(value)); }
		}

		public override double AsDouble
		{
			get { return 0.0; }
			set { if (isCreated()) mCreated.AsDouble = value; else set(new JSONData(value)); }
		}

		public override bool AsBool
		{
			get { return false; }
			set { if (isCreated()) mCreated.AsBool = value; else set(new JSONData(value)); }
		}
	}
}
