/*
 * Serializable save shapes: a word file holds one array of word records, and the daily file stores
 * T, read back as seconds, and W, which carries the advice-popup flag.
 */
using Tools;

[System.Serializable]
public class SerializableWordsDueDateSaveData
{
    public SerializableWordWithDueDate[] W;
}

[System.Serializable]
public class SerializableDailyCheckData
{
    public long T;
    public string[] K;
    public bool W;
}

[System.Serializable]
public class SerializableWordWithDueDate
{
    //Key
    public string K;
    public long I;
    //Times  Stamps
    public long[] T;
    //Success
    public bool[] S;

    public override string ToString()
    {
        return JsonFileHelper.Serialize(this);
    }
}
