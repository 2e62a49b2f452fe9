/*
 * JSON-serialized form of the hanko save: an array of unlocked hanko keys.
 */
using System;

[Serializable]
public class SerializableHankoSaveData
{
    public string[] H;
}
