/*
 * Tests the lesson list screen and the lesson markers placed in the world, on top of a
 * LessonScene. The first test builds the list screen by hand and marks four lessons completed.
 * That screen has its own UIScreen on the scene's stack, a favourites save holder, and list,
 * filter and setter components on one root, with recycled rows, views of the selected lesson,
 * search, empty view, result count, a category toggle and a sort toggle. The test then opens the
 * screen and drives selection, search, tag, prefecture and favourite filters, sorting and the
 * start button. The second test checks that markers spawned for lessons disappear once completer
 * triggers finish those lessons. It also checks that the word unlocker discovers a lesson's words
 * without finishing the lesson.
 */
using System.Linq;
using Main;
using TMPro;
using Tools;
using Tools.Enums;
using UIFlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.CYRENO.Lessons
{
	public class LessonBrowserTests
	{
		/// <summary>
		/// Keys of the lessons the list data currently holds, in their order. The assertions check
		/// filtering and sorting on this rather than on the row objects.
		/// </summary>
		private static string[] Shown(LessonListDataContainer list) => list.LessonList.Value.Select(l => l.Key).ToArray();

		/// <summary>
		/// The child is named after T. The text component goes on before T, so it is already there
		/// when scene.Add wakes T with its fields set. The returned text is where the test reads
		/// what T displays.
		/// </summary>
		private static TMP_Text Text<T>(LessonScene scene, GameObject parent, params (string, object)[] fields) where T : Component
		{
			var go = scene.Child(parent, typeof(T).Name);
			var text = go.AddComponent<TextMeshProUGUI>();
			scene.Add<T>(go, fields);
			return text;
		}

		/// <summary>
		/// Same pattern as Text, with a Toggle added before T. The Toggle is fetched back after T
		/// is added, so the test can click it through the pointer.
		/// </summary>
		private static Toggle Toggle<T>(LessonScene scene, GameObject parent, params (string, object)[] fields) where T : Component
		{
			var go = scene.Child(parent, typeof(T).Name);
			go.AddComponent<Toggle>();
			scene.Add<T>(go, fields);
			return go.GetComponent<Toggle>();
		}

		/// <summary>
		/// Toggles are clicked through PointerInput because LessonScene.Click takes only a Button
		/// and invokes its onClick. Three frames then let the toggle's handlers run.
		/// </summary>
		private static void Click(Component toggle)
		{
			PointerInput.Click(toggle.gameObject);
			PlayerLoop.RunFrames(3);
		}

		[Fact]
		public void TheLessonListShowsTheLessonsDoneFiltersSortsAndStartsTheSelectedOne()
		{
			using var scene = new LessonScene();
			// An extra grammar lesson joins the word lessons. Its content "Particles" is what the
			// summary shows once g1 is selected further down.
			var grammar = LessonPlayerTests.Lesson<SingleTopicLessonData>("g1", ("_isGrammar", true), ("_lessonContent", GameText.FromText("Particles")));
			// Append<LessonData> widens the word lessons so the grammar lesson fits in the same
			// LessonData array.
			scene.Data.Lessons.SetValue(scene.Data.WordLessons.Append<LessonData>(grammar).ToArray());
			// Only these four lessons are completed, and only they appear in the list. They
			// complete in the order p1g1, p2g1, g1, p1g2, so newest first gives p1g2, g1, p2g1,
			// p1g1.
			foreach (var key in new[] { "p1g1", "p2g1", "g1", "p1g2" })
				scene.Data.LessonsSaved.CompleteLesson(scene.Data.Lessons.GetLesson(key));
			// The lesson list screen as its prefab holds it: the list data, filter and setter on its root; the rows (selection
			// button, highlight, favourite toggle); the selected lesson's title, summary and start button; the search field,
			// empty view, result count, a category and a sorting toggle.
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			// The screen gets a layer of its own but shares the scene's stack, the same stack the
			// lesson screen is pushed on.
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", scene.Stack);
			var favorites = ScriptableObject.CreateInstance<LessonFavoriteSavedDataHolder>();
			SerializedFields.Set(favorites, "_saveFileName", "favorites");
			// With an empty F array as the default value, the holder starts from no favourites
			// before the first toggle click.
			SerializedFields.Set(favorites, "_defaultValue", new SerializableLessonFavoriteSaveData { F = new string[0] });
			// The same slot as every save the LessonScene loads, so favourites are written into
			// the scene's temporary save folder.
			favorites.Load(LessonScene.Slot);
			var root = scene.NewObject("LessonList");
			// The root stays inactive while its components are added and wired; it is switched on
			// once everything is in place.
			root.SetActive(false);
			// The displayer gets the screen and its Content child, with an empty animator array.
			scene.Add<UIScreenDisplayer>(root, ("_screen", screen), ("_content", scene.Child(root, "Content")), ("_animators", new global::UITools.Animation.BasicReversedAnimator[0]));
			var list = scene.Add<LessonListDataContainer>(root, ("_wordDictionary", scene.Data.Words), ("_favoriteData", favorites));
			var filterData = root.AddComponent<LessonFilterDataContainer>();
			scene.Add<LessonListDataSetter>(root, ("_lessonSavedData", scene.Data.LessonsSaved));
			// The row prefab is never placed itself: the RecyclingListView below gets its item
			// component as ChildObj and makes the visible rows from it.
			var row = Prefabs.Create("Row");
			row.AddComponent<RecyclingListViewItem>();
			row.AddComponent<LessonReactiveDataContainer>();
			row.AddComponent<LessonSelectionButton>();
			scene.Add<LessonItemSelectionView>(row, ("_text", scene.Child(row, "Label").AddComponent<TextMeshProUGUI>()), ("_selectedEffect", scene.Child(row, "Selected")));
			var favorite = scene.Child(row, "Favorite");
			favorite.AddComponent<Toggle>();
			// The favourite toggle class is added by name and shares the screen's favourites
			// holder, so a click on it lands in the same data the filter reads.
			scene.Add(favorite, "LessonFavoriteToggle", ("_savedData", favorites));
			var rows = scene.Child(root, "List").transform;
			rows.gameObject.AddComponent<RecyclingListView>().ChildObj = row.GetComponent<RecyclingListViewItem>();
			rows.gameObject.AddComponent<LessonListView>();
			var selected = scene.Child(root, "Selected");
			selected.AddComponent<LessonDataSetterFromSelection>();
			var title = Text<LessonTitleText>(scene, selected);
			var localizer = ScriptableObject.CreateInstance<GrammarFormationLocalizer>();
			localizer.SetValue(new GrammarFormationElementLocalizationData[0]);
			var summary = Text<LessonSummaryTextView>(scene, selected, ("_dictionary", scene.Data.Words), ("_formationLocalizer", localizer),
				("_grammarFormations", scene.Data.Grammar));
			var start = scene.Child(selected, "Start").AddComponent<StartSelectedLessonButton>().GetComponent<Button>();
			var search = scene.Child(root, "Search").AddComponent<TMP_InputField>();
			search.gameObject.AddComponent<LessonListInputField>();
			var empty = scene.Child(root, "EmptyContent");
			scene.Add<LessonListEmptyView>(scene.Child(root, "Empty"), ("_content", empty));
			var count = Text<LessonListResultCountView>(scene, root);
			var grammarToggle = Toggle<LessonCategoryFilterToggle>(scene, root, ("_category", LessonCategory.Grammar));
			var alphabetical = Toggle<LessonSortFilterToggle>(scene, root, ("_sorting", LessonFilter.Sorting.Alaphabetical), ("_sortingOrder", SortingOrder.Asc));
			// Activation wakes everything at once; two frames later the list still has no rows,
			// because the screen hasn't been opened yet.
			root.SetActive(true);
			PlayerLoop.RunFrames(2);
			Assert.Empty(rows.Cast<Transform>());
			// Rows are looked up by the lesson their data container holds, not by child index,
			// since the list view decides which row shows which lesson.
			Transform Row(string key) => rows.Cast<Transform>().First(r => r.GetComponent<LessonReactiveDataContainer>().Value.Key == key);
			// This is the live filter object. Changes made to it directly show only after Apply
			// calls ApplyCurrentFilter and runs a frame, while the toggles apply their change
			// themselves.
			var filter = filterData.Value;
			void Apply()
			{
				filterData.ApplyCurrentFilter();
				PlayerLoop.RunFrames(1);
			}

			// Opening pushes the screen on the stack; two frames let the list fill, select its
			// first lesson and update the count and title.
			screen.Open();
			PlayerLoop.RunFrames(2);
			// Newest first; the first is selected and summed up.
			Assert.Equal(new[] { "p1g2", "g1", "p2g1", "p1g1" }, Shown(list));
			Assert.Equal(("4 results", "Lesson 1-2"), (count.text, title.text));
			Assert.True(Row("p1g2").Find("Selected").gameObject.activeSelf);
			// Selecting another row moves the highlight off the first one and switches the title
			// and summary to p2g1.
			LessonScene.Click(Row("p2g1").GetComponent<Button>());
			Assert.False(Row("p1g2").Find("Selected").gameObject.activeSelf);
			Assert.Equal("Lesson 2-1", title.text);
			// (?s) lets each ".*" cross the line breaks between the words and meanings of the
			// summary.
			Assert.Matches("(?s)おいしい.*delicious.*コーヒー.*coffee.*Reading>すき<.*to like", summary.text);
			LessonScene.Click(Row("g1").GetComponent<Button>());
			// For a grammar lesson the summary is its lesson content alone.
			Assert.Equal("Particles", summary.text);

			// Search in titles, words, their readings in either kana, and romaji.
			foreach (var (text, shown) in new[] { ("lesson 2", "p2g1"), ("こーひー", "p2g1"), ("イキ", "p1g2"), ("toukyou", "p1g1"), ("東京", "p1g1"), ("zzz", null) })
			{
				search.text = text;
				PlayerLoop.RunFrames(2);
				// new[] { shown } filtered on null gives an empty expectation for "zzz" and a
				// one-key array otherwise.
				Assert.Equal(new[] { shown }.Where(k => k != null), Shown(list));
			}
			// After "zzz" nothing matches, so the empty view is active, the count reads zero and
			// the title is blank, as nothing is selected.
			Assert.True(empty.activeSelf);
			Assert.Equal(("0 results", ""), (count.text, title.text));
			// Start with nothing selected starts nothing, and a later start still plays (the end of this test).
			LessonScene.Click(start, 100);
			Assert.Null(scene.Lesson.LessonData);
			// Clearing the search brings all four lessons back and hides the empty view again.
			search.text = "";
			PlayerLoop.RunFrames(2);
			Assert.False(empty.activeSelf);

			// The category toggle applies its filter on its own click, with no Apply call; the
			// second click below turns it off again.
			Click(grammarToggle);
			Assert.Equal(new[] { "g1" }, Shown(list));
			Assert.True(filterData.HasAnyFilterActive.Value);
			Click(grammarToggle);
			// The Food tag keeps only p2g1 of the four completed lessons.
			filter.AddTag(scene.Data.Tags.Get("Food"));
			Apply();
			Assert.Equal(new[] { "p2g1" }, Shown(list));
			filter.RemoveTag(scene.Data.Tags.Get("Food"));
			var prefecture = ScriptableObject.CreateInstance<PrefectureData>();
			// Filtering on the prefecture with index 1 drops p2g1 and keeps the p1 lessons along
			// with g1.
			SerializedFields.Set(prefecture, "_index", 1);
			filter.AddPrefecture(prefecture);
			Apply();
			// A lesson of no prefecture counts as the first's.
			Assert.Equal(new[] { "p1g2", "g1", "p1g1" }, Shown(list));
			filter.RemovePrefecture(prefecture);

			// The row's favourite toggle writes to the shared holder and stays on when read back
			// from the row.
			Click(Row("p1g1").Find("Favorite"));
			Assert.True(favorites.IsFavorite(scene.WordLesson(1, 1)));
			Assert.True(Row("p1g1").Find("Favorite").GetComponent<Toggle>().isOn);
			filter.SetOnlyFavorite(true);
			Apply();
			Assert.Equal(new[] { "p1g1" }, Shown(list));
			filter.SetOnlyFavorite(false);
			// Favourite sorting puts p1g1 first and keeps the others in the earlier newest-first
			// order: p1g2, g1, p2g1.
			filter.SetSorting(LessonFilter.Sorting.Favorite);
			Apply();
			Assert.Equal(new[] { "p1g1", "p1g2", "g1", "p2g1" }, Shown(list));

			// Titles are "Lesson " plus a number pair for word lessons and "Lesson g1" for the
			// grammar one. Digits sort before "g", so g1 comes last in ascending order.
			Click(alphabetical);
			Assert.Equal(new[] { "p1g1", "p1g2", "p2g1", "g1" }, Shown(list));
			// The sorting is kept for the next time the list is made.
			var next = new LessonFilter(scene.Data.Words, favorites);
			Assert.Equal((LessonFilter.Sorting.Alaphabetical, SortingOrder.Asc), (next.SortingType, next.SortingOrder));

			// After alphabetical sorting p1g1 is first and selected, so start launches it; a
			// hundred frames carry it through the intro to the first word's page.
			LessonScene.Click(start, 100);
			Assert.Equal("p1g1", scene.Lesson.LessonData.Key);
			Assert.Equal(LessonState.WordLessonPage, scene.State);
		}

		[Fact]
		public void AWorldMarkerShowsUntilItsLessonIsCompletedByTheWorldsTriggers()
		{
			using var scene = new LessonScene();
			// The marker prefab holds only a lesson data container, which the spawner fills with
			// its starter's lesson.
			var marker = Prefabs.Create("Marker");
			marker.AddComponent<LessonReactiveDataContainer>();
			var (p1g2, p2g1, p2g2) = (scene.WordLesson(1, 2), scene.WordLesson(2, 1), scene.WordLesson(2, 2));
			// Each world object gets a starter for its lesson and a spawner that puts a marker
			// under it. With hideIfNotStarted set, no marker is made for a lesson that hasn't
			// started.
			Transform Marker(LessonData lesson, bool hideIfNotStarted)
			{
				var go = scene.NewObject("Sensei " + lesson.Key);
				scene.Add<LessonStarter>(go, ("_minigameData", lesson), ("_lessonSavedData", scene.Data.LessonsSaved));
				scene.Add<LessonVisualIndicatorSpawner>(go, ("_indicatorPrefab", marker), ("_hideIfLessonNotStarted", hideIfNotStarted));
				return go.transform;
			}
			// p2g2 hasn't been started, so its hidden marker object gets no child.
			var (first, second, hidden) = (Marker(p1g2, false), Marker(p2g1, false), Marker(p2g2, true));
			PlayerLoop.RunFrames(1);
			Assert.Equal(p1g2, first.GetComponentInChildren<LessonReactiveDataContainer>().Value);
			Assert.Equal(0, hidden.childCount);

			// The unlocker is given p2g1's lesson. It discovers the lesson's words and sets them
			// learning, but leaves the lesson itself unfinished.
			var unlocker = scene.Add<WordsFromLessonsUnlocker>(scene.NewObject("Unlocker"), ("_lessons", new[] { p2g1 }), ("_wordSavedData", scene.Data.WordsSaved),
				("_wordsDueDate", scene.Data.LearningWords), ("_dictionary", scene.Data.Words));
			Assert.False(scene.Data.WordsSaved.IsDiscovered("K00200"));
			unlocker.Trigger(null);
			Assert.True(scene.Data.WordsSaved.IsDiscovered("K00200") && scene.Data.LearningWords.IsUnlocked("K00200"));
			Assert.False(scene.Data.LessonsSaved.IsLessonFinished(p2g1));

			var completer = scene.Add<LessonCompleter>(scene.NewObject("Completer"), ("_lessonData", p1g2), ("_lessonSavedData", scene.Data.LessonsSaved));
			// HasNoEffect stays false while the lesson is unfinished and turns true once the
			// completer has finished it.
			Assert.False(completer.HasNoEffect());
			completer.Trigger(null);
			PlayerLoop.RunFrames(1);
			// Finishing p1g2 removes its marker after a frame; p2g1's marker stays.
			Assert.Equal((0, 1), (first.childCount, second.childCount));
			Assert.True(completer.HasNoEffect());
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(p1g2));
			// The completion is logged once, as one analytics event keyed by the lesson.
			Assert.Equal(new[] { ("LessonCompletion", "p1g2") }, scene.Analytics.Events);

			var completers = scene.Add<LessonsCompleter>(scene.NewObject("Completers"), ("_lessons", new LessonData[] { p1g2, p2g1, p2g2 }),
				("_lessonSavedData", scene.Data.LessonsSaved));
			// p1g2 is done, the others are still to complete.
			Assert.False(completers.HasNoEffect());
			completers.Trigger(null);
			PlayerLoop.RunFrames(1);
			Assert.Equal(0, second.childCount);
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(p2g2));
			Assert.True(scene.Data.WordsSaved.IsDiscovered("K00932"));
		}
	}
}
