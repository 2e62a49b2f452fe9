/*
 * Filters and sorts an array of lessons for a lesson list. Callers change the filter state through
 * the setters and the Add and Remove methods, then call Apply. Apply drops null lessons and runs
 * the favorite, category, prefecture, tag and text-search predicates in that order, then sorts
 * what is left. The predicates are delegate fields that take every input as an argument, and the
 * tag and text searches look inside the words of word lessons through the word dictionary. Sort
 * type and order are read from integer options when the filter is built and written back whenever
 * they change.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using Tools;
using Tools.Enums;

public class LessonFilter
    {
        /// <summary>
        /// Defaults are 0 (Discovered) and 1, and the constructor casts these integers straight to
        /// the enums.
        /// </summary>
        private readonly IntOption _sortingTypeOption = new IntOption("lesson_sorting_type", 0);
        private readonly IntOption _sortingOrderOption = new IntOption("lesson_sorting_order", 1);

        public string Search { get; private set; }
        public HashSet<WordTagData> Tags { get; private set; }
        public HashSet<LessonCategory> Categories { get; private set; }
        public HashSet<PrefectureData> Prefectures { get; private set; }
        public bool OnlyFavorite { get; private set; }
        public Sorting SortingType { get; private set; }
        public SortingOrder SortingOrder { get; private set; }
        /// <summary>
        /// Counts only tags, prefectures and categories, so a non-empty search or OnlyFavorite
        /// still leaves this false.
        /// </summary>
        public bool IsActive => Tags.Count > 0 || Prefectures.Count > 0 || Categories.Count > 0;

        private readonly JapaneseWordDictionary _wordDictionary;
        private readonly LessonFavoriteSavedDataHolder _favoriteData;

        public LessonFilter(
            JapaneseWordDictionary wordDictionary,
            LessonFavoriteSavedDataHolder favoriteData)
        {
            // Search starts empty rather than null because Apply calls ToHiragana and ToKatakana
            // on it every time.
            Search = "";
            Tags = new HashSet<WordTagData>();
            Categories = new HashSet<LessonCategory>();
            Prefectures = new HashSet<PrefectureData>();

            _wordDictionary = wordDictionary;
            _favoriteData = favoriteData;
            SortingType = (Sorting) _sortingTypeOption.Value;
            SortingOrder = (SortingOrder) _sortingOrderOption.Value;
        }

        /// <summary>
        /// The search is stored lowercased, so the comparisons in IsTitleContainsSearch and
        /// JapaneseWordContainsSearch only lowercase the lesson side.
        /// </summary>
        public void SetSearch(string search) => Search = search.ToLower();

        public LessonData[] Apply(LessonData[] originalList)
        {
            if (originalList == null) return null;
            // Both kana forms are built once per Apply call rather than once per lesson.
            var searchHiragana = Search.ToHiragana();
            var searchKatakana = Search.ToKatakana();

            // The Where chain is lazy and runs lesson by lesson when SortFilter's result becomes
            // an array. A lesson rejected by an earlier predicate never reaches the later ones,
            // such as the dictionary lookups.
            var enumerable = originalList.Where(lesson => lesson != null)
                .Where(lesson => !OnlyFavorite || _favoriteData.IsFavorite(lesson))
                .Where(lesson => CategoriesFilter(lesson, Categories))
                .Where(lesson => PrefectureFilter(lesson, Prefectures))
                .Where(lesson => TagsFilter(lesson, Tags, _wordDictionary))
                .Where(entry => SearchFilter(entry, Search, _wordDictionary, searchHiragana, searchKatakana));

            return SortFilter(enumerable).ToArray();
        }

        public void SetSorting(Sorting sorting)
        {
            SortingType = sorting;
            // Copies the new choice into the option, which the constructor reads.
            _sortingTypeOption.Value = (int) sorting;
        }

        public void SetSortingOrder(SortingOrder sortingOrder)
        {
            SortingOrder = sortingOrder;
            _sortingOrderOption.Value = (int) sortingOrder;
        }

        public void SetOnlyFavorite(bool onlyFavorite) => OnlyFavorite = onlyFavorite;

        public void AddTag(WordTagData tag)
        {
            if(!Tags.Contains(tag)) Tags.Add(tag);
        }

        public void RemoveTag(WordTagData tag) => Tags.Remove(tag);

        public void AddPrefecture(PrefectureData prefecture)
        {
            if (!Prefectures.Contains(prefecture)) Prefectures.Add(prefecture);
        }

        public void RemovePrefecture(PrefectureData prefecture) => Prefectures.Remove(prefecture);

        public void AddCategory(LessonCategory category)
        {
            if(!Categories.Contains(category)) Categories.Add(category);
        }

        public void RemoveCategory(LessonCategory category) => Categories.Remove(category);

        private readonly System.Func<LessonData, string, JapaneseWordDictionary, string, string, bool>
            SearchFilter = (lesson, search, wordDictionary, searchHiragana, searchKatakana) =>
            {
                // An empty search accepts every lesson. Otherwise the title is checked before the
                // costlier per-word search.
                if (string.IsNullOrEmpty(search) || IsTitleContainsSearch(lesson.Title, search)) return true;

                // Only word lessons can match on their words, so any other lesson type whose title
                // misses is rejected.
                return lesson is WordLessonData wwl
                       && wordDictionary.GetWordsFromLesson(wwl)
                           .Any(w => JapaneseWordContainsSearch(w.Word, search, searchHiragana, searchKatakana));
            };

        private readonly System.Func<LessonData, HashSet<WordTagData>, JapaneseWordDictionary, bool>
            TagsFilter = (lesson, tags, wordDictionary) =>
            {
                // With no tags selected every lesson passes. Otherwise a word lesson passes when
                // any tag of any of its words is selected, so tags combine with OR.
                if (tags.Count == 0) return true;

                return lesson is WordLessonData wwl
                       && wordDictionary.GetWordsFromLesson(wwl).SelectMany(w => w.Tags).Any(t => tags.Contains(t));
            };

        readonly System.Func<LessonData, HashSet<PrefectureData>, bool> PrefectureFilter = (lesson, prefectures) =>
        {
            if (prefectures.Count == 0) return true;

            if (lesson == null) return false;
            
            var lessonIndex = lesson.Prefecture;
            // Trace: Prefecture 0 becomes index 1, and if the lesson also has Group -99 it drops
            // to 0. Prefecture 5 with that group gives 4. The result is compared with each
            // selected PrefectureData.Index.
            if (lessonIndex == 0) lessonIndex = 1;

            if (lesson is IPrefectureAndGroup ipg && ipg.Group == -99) lessonIndex--;
            
            return prefectures.Any(p => p.Index == lessonIndex);
        };
        
        private readonly System.Func<LessonData, HashSet<LessonCategory>, bool>
            CategoriesFilter = (lesson, categories)
                => categories.Count == 0 || lesson.GetCategories().Intersect(categories).Count() > 0;

        private IEnumerable<LessonData> SortFilter(IEnumerable<LessonData> lessons)
        {
            IEnumerable<LessonData> lessonsSorted;
            var isOrderASC = SortingOrder == SortingOrder.Asc;
            switch (SortingType)
            {
                case Sorting.Discovered:
                    // Discovered keeps the order Apply takes from the original array. Asc reverses
                    // that order, and any other order leaves it as is.
                    lessonsSorted = isOrderASC ? lessons.Reverse() : lessons;
                    break;
                case Sorting.Alaphabetical:
                    lessonsSorted = isOrderASC
                        ? lessons.OrderBy(l => l.Title.ToString())
                        : lessons.OrderByDescending(l => l.Title.ToString());
                    break;
                case Sorting.Type:
                    lessonsSorted = isOrderASC
                        ? lessons.OrderBy(l => GetCategorySortString(l))
                        : lessons.OrderByDescending(l => GetCategorySortString(l));
                    break;
                case Sorting.Favorite:
                    // Favorites come first whatever SortingOrder is. OrderBy is stable, so lessons
                    // keep their incoming order within each group.
                    lessonsSorted = lessons.OrderByDescending(l => _favoriteData.IsFavorite(l) ? 1 : 0);
                    break;
                default:
                    lessonsSorted = lessons;
                    break;
            }

            return lessonsSorted;
        }

        public enum Sorting
        {
            Discovered,
            Type,
            Alaphabetical,
            Favorite
        }

        private string GetCategorySortString(LessonData lessonData)
        {
            // Joins the categories' string forms with no separator, so categories A and B give
            // "AB", and lessons sort by that combined string.
            return string.Join("", lessonData.GetCategories());
        }

        private static bool IsTitleContainsSearch(GameText title, string search)
        {
            var titleText = title.GetText();
            
            // BBCode tags are stripped before lowercasing, so markup in a title cannot match a
            // search or split a word in it.
            return titleText.ToString().WithoutBBCode().ToLower().Contains(search);
        }

        private static bool JapaneseWordContainsSearch(JapaneseWord word, string search, string searchHiragana,
            string searchKatakana)
        {
            // The reading is tried against the raw search and both kana conversions, so a search
            // typed in one kana script can still match. Romanji is compared as stored.
            return word.Word.ToLower().Contains(search)
                   || word.Reading.ToLower().Contains(search)
                   || word.Reading.ToLower().Contains(searchHiragana)
                   || word.Reading.ToLower().Contains(searchKatakana)
                   || word.Romanji.Contains(search);
        }
    }
