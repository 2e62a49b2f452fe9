/*
 * Save payload; V holds each unlocked conjugation form's Key.
 */
using System;

[Serializable]
public class SerializableConjugationSaveData
{
    public string[] V;
}
