/*
 * Holds the lesson list's search text, its tag, category and prefecture selections, and its sort
 * settings, and turns a lesson array into a filtered, sorted copy. Apply chains four predicate
 * delegates (categories, prefecture, tags, then search), and each one passes every lesson when its
 * own criterion is empty. The lessons that survive are then ordered by SortFilter. Sort type and
 * order are read from persisted int options in the constructor and written back by SetSorting and
 * SetSortingOrder. Callers change the sets through the Add and Remove methods and must call Apply
 * again to see the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using Tools.Enums;
using Tools.Interfaces;

public class LessonFilter
{
    public enum Sorting
    {
        Discovered = 0,
        Type = 1,
        Alaphabetical = 2,
    }

    public string Search { get; private set; }
    public HashSet<WordTagData> Tags { get; private set; }
    public HashSet<LessonCategory> Categories { get; private set; }
    public HashSet<PrefectureData> Prefectures { get; private set; }
    /// <summary>
    /// Search text is not counted here, so a non-empty search with no other selection leaves
    /// IsActive false.
    /// </summary>
    public bool IsActive => Tags.Count > 0 || Prefectures.Count > 0 || Categories.Count > 0;
    public Sorting SortingType { get; private set; }
    public SortingOrder SortingOrder { get; private set; }

    private readonly JapaneseWordDictionary _wordDictionary;

    private readonly IntOption _sortingTypeOption = new IntOption("lesson_sorting_type", (int)Sorting.Discovered);
    private readonly IntOption _sortingOrderOption = new IntOption("lesson_sorting_order", (int)SortingOrder.Descending);

    /// <summary>
    /// Passes when the search is empty or the title contains it. Otherwise only a word lesson can
    /// still match, and only if at least one of its dictionary words matches.
    /// </summary>
    private readonly Func<LessonData, string, JapaneseWordDictionary, string, string, bool> SearchFilter =
        (lesson, search, c, searchHiragana, searchKatakana) =>
        {
            if (string.IsNullOrEmpty(search) || IsTitleContainsSearch(lesson.Title, search))
                return true;
            if (!(lesson is WordLessonData wordLesson))
                return false;
            return c.GetWordsFromLesson(wordLesson).Any(w => JapaneseWordContainsSearch(w.Word, search, searchHiragana, searchKatakana));
        };

    private readonly Func<LessonData, HashSet<WordTagData>, JapaneseWordDictionary, bool> TagsFilter = (lesson, tags, c) =>
    {
        if (tags.Count == 0)
            return true;
        if (!(lesson is WordLessonData wordLesson))
            return false;
        // Passes when any tag on any of the lesson's words is selected; lessons that are not word
        // lessons are rejected once tags are chosen.
        return c.GetWordsFromLesson(wordLesson).SelectMany(w => w.Tags).Any(t => tags.Contains(t));
    };

    private readonly Func<LessonData, HashSet<PrefectureData>, bool> PrefectureFilter = (lesson, prefectures) =>
    {
        if (prefectures.Count == 0)
            return true;
        // Prefecture 0 is treated as 1, and a Group of -99 then lowers the value by one. For
        // example, Prefecture 0 with Group -99 is compared against index 0, and Prefecture 5 with
        // Group -99 against index 4.
        int prefecture = lesson.Prefecture == 0 ? 1 : lesson.Prefecture;
        if (lesson is IPrefectureAndGroup pref && pref.Group == -99)
            prefecture--;
        return prefectures.Any(p => p.Index == prefecture);
    };

    private readonly Func<LessonData, HashSet<LessonCategory>, bool> CategoriesFilter = (lesson, categories) =>
    {
        if (categories.Count == 0)
            return true;
        // Passes when the lesson shares at least one category with the selection.
        return lesson.GetCategories().Intersect(categories).Count() > 0;
    };

    public LessonFilter(JapaneseWordDictionary wordDictionary)
    {
        Search = "";
        Tags = new HashSet<WordTagData>();
        Categories = new HashSet<LessonCategory>();
        Prefectures = new HashSet<PrefectureData>();
        _wordDictionary = wordDictionary;
        SortingType = (Sorting)_sortingTypeOption.Value;
        SortingOrder = (SortingOrder)_sortingOrderOption.Value;
    }

    public void SetSearch(string search)
    {
        // Stored lowercased to match the lowercased titles, words and readings it is compared
        // with; Romanji is compared without lowercasing.
        Search = search.ToLower();
    }
    
    public LessonData[] Apply(LessonData[] originalList)
    {
        // A null input returns null, not an empty array.
        if (originalList == null)
            return null;
        #region Filter
        // Kana forms are converted once per Apply rather than once per lesson.
        string searchHiragana = Search.ToHiragana();
        string searchKatakana = Search.ToKatakana();
        // The Where chain is lazy and runs lesson by lesson, so a lesson rejected by an earlier,
        // cheaper check never reaches the dictionary lookups in the tag and search filters.
        var filteredList = originalList.Where(lesson => CategoriesFilter(lesson, Categories))
                                       .Where(lesson => PrefectureFilter(lesson, Prefectures))
                                       .Where(lesson => TagsFilter(lesson, Tags, _wordDictionary))
                                       .Where(entry => SearchFilter(entry, Search, _wordDictionary, searchHiragana, searchKatakana));
        #endregion
        #region Sort

        var finalList = SortFilter(filteredList);

        #endregion
        // Enumeration happens here, so the filters and the sort run only at this point.
        return finalList.ToArray();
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

    /// <summary>
    /// Adding an item already in the set leaves it unchanged.
    /// </summary>
    public void AddTag(WordTagData tag) { if (!Tags.Contains(tag)) Tags.Add(tag); }
    public void RemoveTag(WordTagData tag) { Tags.Remove(tag); }

    public void AddPrefecture(PrefectureData prefecture) { if (!Prefectures.Contains(prefecture)) Prefectures.Add(prefecture); }
    public void RemovePrefecture(PrefectureData prefecture) { Prefectures.Remove(prefecture); }

    public void AddCategory(LessonCategory category) { if (!Categories.Contains(category)) Categories.Add(category); }
    public void RemoveCategory(LessonCategory category) { Categories.Remove(category); }

    private IEnumerable<LessonData> SortFilter(IEnumerable<LessonData> lessons)
    {
        // Discovered keeps the input order for descending and reverses it for ascending.
        // Alphabetical and Type order by a string key. Any other enum value returns the filtered
        // lessons unsorted.
        bool ascending = SortingOrder == SortingOrder.Ascending;
        switch (SortingType)
        {
            case Sorting.Discovered:
                return ascending ? lessons.Reverse() : lessons;
            case Sorting.Alaphabetical:
                return ascending
                    ? lessons.OrderBy(l => l.Title.ToString())
                    : lessons.OrderByDescending(l => l.Title.ToString());
            case Sorting.Type:
                return ascending
                    ? lessons.OrderBy(l => GetCategorySortString(l))
                    : lessons.OrderByDescending(l => GetCategorySortString(l));
        }
        return lessons;
    }

    private string GetCategorySortString(LessonData lessonData)
    {
        // Joins the string forms of the lesson's categories with no separator, so a lesson with
        // several categories sorts by the combined text.
        return string.Join("", lessonData.GetCategories());
    }

    private static bool IsTitleContainsSearch(GameText title, string search)
    {
        // BBCode is stripped and the text lowercased before the substring test, so markup in a
        // title never matches or blocks a search.
        IHasText i = title.GetIGameText();
        string text = i.GetText().ToString();
        return text.WithoutBBCode().ToLower().Contains(search);
    }

    private static bool JapaneseWordContainsSearch(JapaneseWord word, string search, string searchHiragana, string searchKatakana)
    {
        // Matches when the written form or the reading contains the raw search, when the reading
        // contains its hiragana or katakana conversion, or when the romanji contains the search.
        return word.Word.ToLower().Contains(search) ||
            word.Reading.ToLower().Contains(search) ||
               word.Reading.ToLower().Contains(searchHiragana) ||
               word.Reading.ToLower().Contains(searchKatakana) ||
               word.Romanji.Contains(search);
    }
}
