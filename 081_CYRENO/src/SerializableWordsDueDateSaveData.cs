/// <summary>
/// Serializable containers for saved word records and daily check data.
/// </summary>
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
