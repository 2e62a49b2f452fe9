/// <summary>
/// Progress of a lesson left before its end: how many of its exercices are finished.
/// </summary>
public class LessonSavedData
{
	public LessonSavedData(string key, int nStepFinished, int total)
	{
		Key = key;
		NStepFinished = nStepFinished;
		Total = total;
	}

	public string Key { get; private set; }
	public int NStepFinished { get; private set; }
	public int Total { get; private set; }

	/// <summary>
	/// Range 0 to 1, e.g. 3 of 5 finished gives 0.6.
	/// </summary>
	public float GetProgressPrc() => NStepFinished / (float)Total;

	public SerializableRunningLessonData ToSerializable() => new SerializableRunningLessonData { K = Key, N = NStepFinished, T = Total };

	public static LessonSavedData FromSerializedData(SerializableRunningLessonData data) => new LessonSavedData(data.K, data.N, data.T);
}
