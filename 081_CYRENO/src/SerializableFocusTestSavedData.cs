/*
 * Serialized counters of completed conjugation, grammar, kanji and vocabulary focus tests.
 */
using System;

[Serializable]
public class SerializableFocusTestSavedData
{

    public int C;
    public int G;
    public int K;
    public int V;

}
