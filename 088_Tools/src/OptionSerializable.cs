/*
 * Serializable shapes for option data: D maps keys to entries, each holding a string V and an int
 * T.
 */
using System;
using System.Collections.Generic;

namespace Tools {
[Serializable]
public class DictionarySerializableData
{
    public Dictionary<string, TypedDataSerializable> D;
}

[Serializable]
public class TypedDataSerializable
{
    public string V;
    public int T;
}
}
