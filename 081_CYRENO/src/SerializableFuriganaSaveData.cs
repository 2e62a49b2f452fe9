/*
 * FuriganaSaveDataHolder stores the display mode number in O and the hidden dictionary keys in K.
 */
using System;

[Serializable]
public class SerializableFuriganaSaveData
{
    public int O;
    public string[] K;
}
