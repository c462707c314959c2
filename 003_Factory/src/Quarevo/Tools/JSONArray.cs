/*
 * Stores JSON array elements in an ordered list and exposes them through the JSONNode indexers,
 * removal, enumeration, two text renderings and binary serialization. Keys are ignored: every
 * string-keyed add or assignment appends. Out-of-range integer writes append too, so the list
 * never has gaps.
 */
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System;
using System.Text;

namespace Quarevo.Tools
{




public class JSONArray : JSONNode, IEnumerable
{
    /// <summary>
    /// Element order here is the order of output in both ToString forms and in Serialize.
    /// </summary>
    private List<JSONNode> m_List = new List<JSONNode>();
    public override JSONNode this[int aIndex]
    {
        get
        {

            // A negative or too-large index does not throw; it yields a new JSONLazyCreator built
            // on this array instead of an element.
            if (aIndex<0 || aIndex >= m_List.Count)
            return new JSONLazyCreator(this);

            return m_List[aIndex];
        }
        set
        {
            // Any out-of-range index appends, so writing at index 10 of a 3-element array puts the
            // value at index 3.
            if (aIndex < 0 || aIndex >= m_List.Count) 
                m_List.Add(value);
            else
                m_List[aIndex] = value;
        }
    }
    public override JSONNode this[string aKey]
    {
        get
        { 
            return new JSONLazyCreator(this); 
        }
        set
        {
            m_List.Add(value);
        }
    }
    public override int Count
    {
        get 
        { 
            return m_List.Count; 
        }
    }

    public override void Add(string aKey, JSONNode aItem)
    {
        m_List.Add(aItem);
    }
    public override JSONNode Remove(int aIndex)
    {
        if (aIndex < 0 || aIndex >= m_List.Count)
            return null;
        JSONNode tmp = m_List[aIndex];
        m_List.RemoveAt(aIndex);
        return tmp;
    }
    public override JSONNode Remove(JSONNode aNode)
    {
        m_List.Remove(aNode);
        // Returns the argument whether or not it was in the list; List.Remove drops only its first
        // occurrence.
        return aNode;
    }
    public override System.Collections.Generic.IEnumerable<JSONNode> Childs
    {
        get
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }
    }
    public IEnumerator GetEnumerator()
    {
        foreach (JSONNode N in m_List)
            yield return N;
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("[ ");
        foreach (JSONNode N in m_List)
        {
            if (sb.Length > 2) sb.Append(", ");
            sb.Append(N.ToString());
        }
        sb.Append(" ]");
        return sb.ToString();
    }

    public override string ToString(string aPrefix)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("[ ");
        foreach (JSONNode N in m_List)
        {
            if (sb.Length > 3) sb.Append(", ");
            sb.Append("\n" + aPrefix + "   ");
            sb.Append(N.ToString(aPrefix + "   "));
        }
        sb.Append("\n" + aPrefix + "]");
        return sb.ToString();
    }

    public override void Serialize(System.IO.BinaryWriter aWriter)
    {
        // Layout is one tag byte, then the element count as a 4-byte int, then each child's own
        // serialization in list order.
        aWriter.Write((byte)JSONBinaryTag.Array);
        aWriter.Write(m_List.Count);
        for (int i = 0; i < m_List.Count; i++)
        {
            m_List[i].Serialize(aWriter);
        }
    }
}




}
