// Stand-in for the outside SerializableDictionary utility: a Dictionary that Unity can serialize
// (its keys and values kept as two lists in the asset). Here it is a plain Dictionary.
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
