/*
 * Holds the radical list's search text, its selected stroke counts and its sort settings, and
 * applies them to an array in this order: search match, stroke-count match, sort. The sort type
 * and order are read from and written to two persisted IntOptions, so they carry over between
 * filter instances, while the search text and stroke counts start empty each time.
 */
using Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Enums;

public class KanjiRadicalModelFitler
{
    public enum Sorting { Stroke }

    public string Search { get; private set; }
    public List<int> StrokeCounts { get; private set; }
    public Sorting SortingType { get; private set; }
    public SortingOrder SortingOrder { get; private set; }

    /// <summary>
    /// Only a non-empty stroke selection counts as active; search text does not affect this.
    /// </summary>
    public bool IsActive => StrokeCounts.Count > 0;

    /// <summary>
    /// These options are read once in the constructor, and each setter writes its new value back to
    /// them.
    /// </summary>
    readonly IntOption _sortingTypeOption = new IntOption("kanjidex_radical_sorting_type", 0);
    readonly IntOption _sortingOrderOption = new IntOption("kanjidex_radical_sorting_order", 0);

    readonly Func<KanjiRadicalModel, List<int>, bool> StrokeCountFilter =
        (KanjiRadicalModel kanji, List<int> strokeCounts) =>
        {
            // An empty selection lets every radical through; otherwise the radical's stroke count
            // must be one of the selected counts, so selecting {3, 5} keeps radicals with 3 or 5
            // strokes.
            return strokeCounts.Count == 0 || strokeCounts.Contains(kanji.Radical.Stroke);
        };

    readonly Func<KanjiRadicalModel, string, bool> SearchFilter = (KanjiRadicalModel radical, string search) =>
    {
        // string.Contains is ordinal and case-sensitive, so the lowercased search text is compared
        // against key, meaning, reading and romaji exactly as they are stored; any one match keeps
        // the radical.
        return string.IsNullOrEmpty(search) ||
            radical.Radical.Key.Contains(search) ||
            radical.Radical.Meaning.Contains(search) ||
            radical.Radical.Japanese.Contains(search) ||
            radical.Radical.JapaneseRomaji.Contains(search);
    };

    public KanjiRadicalModelFitler()
    {
        Search = "";
        StrokeCounts = new List<int>();

        SortingType = (Sorting)_sortingTypeOption.Value;
        SortingOrder = (SortingOrder)_sortingOrderOption.Value;
    }

    public void SetSearch(string search)
    {
        // The text is stored lowercased, which is also the form that
        // KanjiRadicalFilterDataContainer.Search compares against.
        Search = search.ToLower();
    }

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

    public void AddStrokeCount(int stroke)
    {
        // Duplicate adds are ignored, so removing a count once always clears it from the
        // selection.
        if (!StrokeCounts.Contains(stroke))
        {
            StrokeCounts.Add(stroke);
        }
    }

    public void RemoveStrokeCount(int stroke)
    {
        StrokeCounts.Remove(stroke);
    }

    public KanjiRadicalModel[] Apply(KanjiRadicalModel[] originalList)
    {
        var list = originalList
            .Where(kanji => SearchFilter(kanji, Search))
            .Where(kanji => StrokeCountFilter(kanji, StrokeCounts));
        // Where and the sort are deferred, and ToArray runs them, returning a new array that
        // leaves originalList unchanged.
        return SortFilter(list).ToArray();
    }

    IEnumerable<KanjiRadicalModel> SortFilter(IEnumerable<KanjiRadicalModel> radical)
    {
        // Any order other than Asc sorts descending.
        bool isAscending = SortingOrder == SortingOrder.Asc;
        switch (SortingType)
        {
            case Sorting.Stroke:
                // OrderBy and OrderByDescending are stable, so radicals with the same stroke count
                // keep their input order.
                return isAscending ? radical.OrderBy(e => e.Radical.Stroke) : radical.OrderByDescending(e => e.Radical.Stroke);
        }

        // Sort types not handled in the switch fall back to ascending stroke order.
        return radical.OrderBy(e => e.Radical.Stroke);
    }
}
