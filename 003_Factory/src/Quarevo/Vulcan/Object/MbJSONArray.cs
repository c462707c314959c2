/*
 * Collects numbers as ready-made JSON array text. Each added value is appended to a StringBuilder
 * and a separate count is kept, so no list of values exists. ToString wraps the text in brackets
 * for output as a JSON node, and ToArray splits it back into strings. parseJson rebuilds the text
 * from a JSON array through the subclass's parseNode.
 */
using System.Globalization;
using System.Text;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    ///  Not really a JSON object, BUT very fast for real-time (no copy) when you want to add floating points or longs
    public abstract class MbJSONArray<T> : JSONNode
    {

        /// <summary>
        /// Kept apart from mData: setCount and setData each change only one of the two, and add
        /// uses the count to decide whether a separator is needed.
        /// </summary>
        private int mCount;

        private StringBuilder mData;

        protected abstract T parseNode(JSONNode pJson);

        public bool isDefined()
        {
            if (mCount > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public MbJSONArray()
        {
            clear();
        }

        public override int Count
        {
            get { return mCount; }
        }

        public void setCount(int pNewCount)
        {
            mCount = pNewCount;
        }

        /// <summary>
        /// Values are appended as text joined by ", ", for example adding 1.5 then 2 gives "1.5,
        /// 2", written in the invariant culture whatever the machine's.
        /// </summary>
        public void add(T pData)
        {
            ++mCount;
            if (mCount > 1)
            {
                mData.Append(", " + System.Convert.ToString(pData, CultureInfo.InvariantCulture));
            }
            else
            {
                mData.Append(System.Convert.ToString(pData, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Values 1.5 and 2 give "[ 1.5, 2 ]"; with no values the result is "[  ]".
        /// </summary>
        public override string ToString() 
        {
            var sb = new StringBuilder();
            sb.Append("[ ");
            sb.Append(mData);
            sb.Append(" ]");
            return sb.ToString();
        }

        /// <summary>
        /// The prefix is ignored, so pretty printing gives the same one-line text.
        /// </summary>
        public override string ToString(string pPrefix)
        {
            return ToString();
        }

        /// <summary>
        /// Returns strings, not numbers; with no values the split yields one empty string.
        /// </summary>
        public string[] ToArray()
        {
            return mData.ToString().Split(new[] { ", " }, System.StringSplitOptions.None);
        }

        public void setData(string pData)
        {
            mData = new StringBuilder(pData);
        }

        public void clear()
        {
            mData = new StringBuilder();
            mCount = 0;
        }

        /// <summary>
        /// Clears first, so parsing replaces the contents rather than appending to them; a null
        /// node leaves the array empty.
        /// </summary>
        public void parseJson(JSONNode pJson)
        {
            clear();

            if (pJson != null)
            {
                foreach (JSONNode elementJson in pJson.AsArray)
                {
                    add(parseNode(elementJson));
                }
            }
        }
    }
}
