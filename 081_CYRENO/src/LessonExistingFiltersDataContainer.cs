/*
 * Derives the filter options the current lesson list actually uses: categories, word tags and
 * prefectures. Each time the sibling LessonListDataContainer's FullLessonList emits, all three
 * sets are recomputed. Each set is pushed into a reactive property, which filter toggles and
 * instantiators read and subscribe to.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Tools;

[RequireComponent(typeof(LessonListDataContainer))]
public class LessonExistingFiltersDataContainer : MonoBehaviour
{
    [SerializeField] JapaneseWordDictionary _wordDictionary = default;
    [SerializeField] PrefectureDataList _prefectures = default;
    
    public IReadOnlyReactiveProperty<LessonCategory[]> ExistingCategories => _existingCategories;
    public IReadOnlyReactiveProperty<WordTagData[]> ExistingTags => _existingTags;
    public IReadOnlyReactiveProperty<PrefectureData[]> ExistingPrefectures => _existingPrefectures;

    readonly ReactiveProperty<LessonCategory[]> _existingCategories = new ReactiveProperty<LessonCategory[]>();
    readonly ReactiveProperty<WordTagData[]> _existingTags = new ReactiveProperty<WordTagData[]>();
    readonly ReactiveProperty<PrefectureData[]> _existingPrefectures = new ReactiveProperty<PrefectureData[]>();

    private void Start()
    {
        GetComponent<LessonListDataContainer>().FullLessonList
            .Subscribe(OnListInit)
            .AddTo(gameObject);
    }

    void OnListInit(LessonData[] lessons)
    {
        InitPossibleFiltersData(lessons);
    }

    void InitPossibleFiltersData(LessonData[] lessons)
    {
        _existingCategories.Value = GetCategories(lessons);
        _existingTags.Value = GetTags(lessons);
        _existingPrefectures.Value = GetPrefectures(lessons);
    }

    /// <summary>
    /// Flattens every lesson's categories, removes duplicates and sorts them by LessonCategory's
    /// default ordering.
    /// </summary>
    LessonCategory[] GetCategories(LessonData[] lessons)
    {
        var categories = lessons.SelectMany(l => l.GetCategories())
            .Distinct()
            .OrderBy(s => s);

        return categories.ToArray();
    }

    /// <summary>
    /// Only lessons implementing IPrefectureAndGroup contribute. The set removes duplicate
    /// prefecture numbers and 0 is dropped. The rest are sorted highest first before lookup, so {3,
    /// 0, 12, 3} yields 12 then 3.
    /// </summary>
    PrefectureData[] GetPrefectures(LessonData[] lessons)
    {
        if (lessons.IsNullOrEmpty())
        {
            return new PrefectureData[0];
        }

        var prefectureSet = new HashSet<int>();
        foreach (var lesson in lessons)
        {
            if(lesson is IPrefectureAndGroup g)
            {
                prefectureSet.Add(g.Prefecture);
            }
        }

        return prefectureSet.Where(p => p != 0)
            .OrderByDescending(p => p)
            .Select(p => _prefectures.Get(p))
            .ToArray();
    }

    /// <summary>
    /// Only word lessons contribute. Their words are looked up in the dictionary, and every word's
    /// tags are flattened, deduplicated and sorted by tag text.
    /// </summary>
    WordTagData[] GetTags(LessonData[] lessons)
    {
        var tags = lessons.Where(l => l is WordLessonData)
            .Cast<WordLessonData>()
            .SelectMany(wl => _wordDictionary.GetWordsFromLesson(wl))
            .SelectMany(e => e.Tags)
            .Distinct()
            .OrderBy(t => t.Text.ToString());

        return tags.ToArray();
    }
}
