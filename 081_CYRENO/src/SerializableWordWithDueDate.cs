/*
 * A serializable save record for one word, which ToString renders as JSON.
 */
using Tools;

[System.Serializable]
public class SerializableWordWithDueDate
{
	public string K;
	public long I;
	public long[] T;
	public bool[] S;

	public override string ToString()
	{
		return JsonFileHelper.Serialize(this, false);
	}
}
