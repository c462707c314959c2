/*
 * Wraps a List of JSON-mapped objects so that it reads and writes as a JSON array. Each element is
 * written through its own toJson and read through ParseNode. Indexing, Count and enumeration go
 * straight to the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /**
     * This class represents a serializable array.
     */
    public class MbJsonableArray<T> : MbJsonable, IEnumerable where T : MbJsonable, new()
    {
        public List<T> Values { get; protected set; }

        public int Count
        {
            get { return Values.Count; }
        }

        public T this[int index]
        {
            get
            {
                return Values[index];
            }
            set
            {
                Values[index] = value;
            }
        }

        /// <summary>
        /// True when the list holds at least one element; the exercise classes use it to decide
        /// whether to write or search a set.
        /// </summary>
        public bool isDefined()
        {
            if (Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public MbJsonableArray()
        {
            Values = new List<T>();
        }

        /**
         * This method returns this array iterator.
         */
        public IEnumerator GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        public override JSONNode toJson()
        {
            JSONArray array = new JSONArray();
            foreach (T value in Values)
            {
                array.Add(value.toJson());
            }
            return array;
        }

        /// <summary>
        /// Appends to Values without clearing it. ParseNode calls this on a fresh instance, so the
        /// result holds only the parsed elements. A node that is not an array is logged and leaves
        /// the list as it was.
        /// </summary>
        protected override void parseNode(JSONNode pJson)
        {
            JSONArray arrayJson = pJson.AsArray;
            if (arrayJson != null)
            {
                foreach (JSONClass elementJson in arrayJson)
                {
                    Values.Add(ParseNode<T>(elementJson));
                }
            }
            else
            {
                MbLogger.LogError("MbJsonableArray.parseNode: JSONArray expected");
            }
        }
    }
}
