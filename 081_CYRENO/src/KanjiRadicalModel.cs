/// <summary>
/// One row of the radical list: the radical entry shown by the radical views and filters.
/// </summary>
public class KanjiRadicalModel
{
	public readonly KanjiRadicalEntry Radical;

	public KanjiRadicalModel(KanjiRadicalEntry radical)
	{
		Radical = radical;
	}
}
