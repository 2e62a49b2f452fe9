/*
 * Filters and sorts arrays of kanji models from mutable criteria set through its methods. Toggles
 * add or remove grades, stroke counts and frequencies. Apply then runs the unlock, search, grade,
 * stroke and frequency filters in turn over the input and sorts what remains. The sort type and
 * order are read from two integer options when the filter is built and written back to them
 * whenever they are set. Because of this, sorting choices carry over into later instances, but the
 * other criteria start empty each time.
 */
using System.Linq;
using System.Collections.Generic;
using Tools;
using Tools.Enums;

public class KanjiModelFitler
{
  public string Search { get; private set; }
  public List<string> SchoolGrades { get; private set; }
  public List<int> StrokeCounts { get; private set; }
  public List<int> Frequencies { get; private set; }
  public bool HideNotUnlocked { get; private set; }
  public Sorting SortingType { get; private set; }
  public SortingOrder SortingOrder { get; private set; }
  /// <summary>
  /// Search text and sorting are not counted here. A filter with only a search string or a
  /// non-default sort still reports inactive.
  /// </summary>
  public bool IsActive => SchoolGrades.Count > 0 || Frequencies.Count > 0 || StrokeCounts.Count > 0 || HideNotUnlocked;

  /// <summary>
  /// Any stored integer is cast to the enum. A value outside the defined members falls through to
  /// the default case in SortFilter, which sorts by index.
  /// </summary>
  private readonly IntOption _sortingTypeOption = new("kanjidex_sorting_type", 0);
  private readonly IntOption _sortingOrderOption = new("kanjidex_sorting_order", 0);

  private readonly System.Func<KanjiModel, List<string>, bool> SchoolGradeFilter = (kanji, schoolGrades) => schoolGrades.Count == 0 || schoolGrades.Contains(kanji.KanjiEntry.SchoolGrade);
  private readonly System.Func<KanjiModel, List<int>, bool> StrokeCountFilter = (kanji, strokeCounts) => strokeCounts.Count == 0 || strokeCounts.Contains(kanji.KanjiEntry.Stroke);
  private readonly System.Func<KanjiModel, List<int>, bool> FrequencyFilter = (kanji, frequencies) => frequencies.Count == 0 || frequencies.Contains(kanji.KanjiEntry.FrequencyInt);
  /// <summary>
  /// A non-empty search only matches unlocked kanji. The kanji test asks whether the search
  /// contains the character, so a search of several kanji matches each of them. Readings are
  /// compared case-sensitively against the lowercased search, while the meaning is lowercased
  /// first.
  /// </summary>
  private readonly System.Func<KanjiModel, string, bool> SearchFilter = (kanji, search) =>
    string.IsNullOrEmpty(search) ||
    (
      kanji.IsUnlocked &&
      (
       search.Contains(kanji.KanjiEntry.Kanji) ||
       kanji.Readings.Any(r => r.Romanji.Contains(search) || r.Reading.Contains(search)) ||
       kanji.KanjiEntry.Meaning.ToString().ToLower().Contains(search)
      )
    );

  public KanjiModelFitler()
  {
    Search = "";
    SchoolGrades = new List<string>();
    HideNotUnlocked = false;
    Frequencies = new List<int>();
    StrokeCounts = new List<int>();

    SortingType = (Sorting)_sortingTypeOption.Value;
    SortingOrder = (SortingOrder)_sortingOrderOption.Value;
  }

  /// <summary>
  /// Lowercasing here lets SearchFilter compare meanings without case. A null argument throws.
  /// </summary>
  public void SetSearch(string search) => Search = search.ToLower();
  public void SetHideNotUnlocked(bool hide) => HideNotUnlocked = hide;
  public void SetSorting(Sorting sorting)
  {
    SortingType = sorting;
    _sortingTypeOption.Value = (int)sorting;
  }
  public void SetSortingOrder(SortingOrder sortingOrder)
  {
    SortingOrder = sortingOrder;
    _sortingOrderOption.Value = (int)sortingOrder;
  }
  /// <summary>
  /// The Add methods skip duplicates, so each value appears once in its list. Removing a value that
  /// is absent leaves the list unchanged.
  /// </summary>
  public void AddSchoolGrade(string schoolGrade) { if (!SchoolGrades.Contains(schoolGrade)) SchoolGrades.Add(schoolGrade); }
  public void RemoveSchoolGrade(string schoolGrade) => SchoolGrades.Remove(schoolGrade);
  public void AddStrokeCount(int stroke) { if (!StrokeCounts.Contains(stroke)) StrokeCounts.Add(stroke); }
  public void RemoveStrokeCount(int stroke) => StrokeCounts.Remove(stroke);
  public void AddFrequency(int frequency) { if (!Frequencies.Contains(frequency)) Frequencies.Add(frequency); }
  public void RemoveFrequency(int frequency) => Frequencies.Remove(frequency);

  /// <summary>
  /// An empty list for grades, strokes or frequencies lets every kanji through its filter. The
  /// filtered sequence is sorted by SortFilter and copied into a new array, so the input array is
  /// left unchanged.
  /// </summary>
  public KanjiModel[] Apply(KanjiModel[] originalList) =>
  originalList
  .Where(kanji => !HideNotUnlocked || (HideNotUnlocked && kanji.IsUnlocked))
  .Where(kanji => SearchFilter(kanji, Search))
  .Where(kanji => SchoolGradeFilter(kanji, SchoolGrades))
    .Where(kanji => StrokeCountFilter(kanji, StrokeCounts))
    .Where(kanji => FrequencyFilter(kanji, Frequencies))
    .AsEnumerable()
    .Pipe(SortFilter)
    .ToArray();

  private IEnumerable<KanjiModel> SortFilter(IEnumerable<KanjiModel> kanji)
  {
    bool isAsc = SortingOrder == SortingOrder.Asc ? true : false;

    IEnumerable<KanjiModel> sorted;

    switch (SortingType)
    {
      case Sorting.Index:
        sorted = isAsc ? kanji.OrderBy(e => e.KanjiEntry.Index) : kanji.OrderByDescending(e => e.KanjiEntry.Index);
        break;
      case Sorting.Frequency:
        // This sorts by Frequency, while FrequencyInt is what the frequency filter matches.
        sorted = isAsc ? kanji.OrderBy(e => e.KanjiEntry.Frequency) : kanji.OrderByDescending(e => e.KanjiEntry.Frequency);
        break;
      case Sorting.SchoolGrade:
        // Grades compare as strings. Kanji with the same grade are then ordered by ascending
        // index, even when the grade order is descending.
        sorted = (isAsc ? kanji.OrderBy(e => e.KanjiEntry.SchoolGrade) : kanji.OrderByDescending(e => e.KanjiEntry.SchoolGrade)).ThenBy(e => e.KanjiEntry.Index);
        break;
      case Sorting.Unlock:
        sorted = UnlockSortFilter(kanji, isAsc);
        break;
      case Sorting.Stroke:
        sorted = isAsc ? kanji.OrderBy(e => e.KanjiEntry.Stroke) : kanji.OrderByDescending(e => e.KanjiEntry.Stroke);
        break;
      default:
        sorted = kanji.OrderBy(e => e.KanjiEntry.Index);
        break;
    }

    return sorted;
  }

  /// <summary>
  /// Unlocked kanji come first in both orders. Only the unlock time is reversed. For example,
  /// unlocked times 5 and 2 plus one locked kanji sort as 2, 5, locked when ascending and 5, 2,
  /// locked when descending.
  /// </summary>
  private IEnumerable<KanjiModel> UnlockSortFilter(IEnumerable<KanjiModel> kanji, bool isAsc)
  {
    if (isAsc)
      return kanji.OrderBy(e => e.IsUnlocked ? 0 : 1).ThenBy(e => e.UnlockedTime);
    return kanji.OrderBy(e => e.IsUnlocked ? 0 : 1).ThenByDescending(e => e.UnlockedTime);
  }

  public enum Sorting
  {
    Index,
    Frequency,
    SchoolGrade,
    Unlock,
    Stroke
  }
}
