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
		/// The lesson list screen as its prefab holds it, under the lesson scene: the list data, filter and setter on the
		/// screen's root; the recycling list of rows (selection button, highlight, favourite toggle); the selected lesson's
		/// title, summary and start button; the search field, empty view, result count, a category and a sorting toggle.
		/// </summary>
		private sealed class Browser
		{
			public readonly UIScreen Screen = ScriptableObject.CreateInstance<UIScreen>();
			public readonly LessonListDataContainer List;
			public readonly LessonFilterDataContainer Filter;
			public readonly LessonFavoriteSavedDataHolder Favorites = ScriptableObject.CreateInstance<LessonFavoriteSavedDataHolder>();
			public readonly Transform Rows;
			public readonly TMP_Text Title, Summary, Count;
			public readonly TMP_InputField Search;
			public readonly GameObject Empty;
			public readonly Button Start;
			public readonly Toggle Grammar, Alphabetical;

			public Browser(LessonScene scene)
			{
				SerializedFields.Set(Screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
				SerializedFields.Set(Screen, "_stack", scene.Stack);
				SerializedFields.Set(Favorites, "_saveFileName", "favorites");
				SerializedFields.Set(Favorites, "_defaultValue", new SerializableLessonFavoriteSaveData { F = new string[0] });
				Favorites.Load(LessonScene.Slot);
				var root = scene.NewObject("LessonList");
				root.SetActive(false);
				scene.Add<UIScreenDisplayer>(root, ("_screen", Screen), ("_content", scene.Child(root, "Content")), ("_animators", new global::UITools.Animation.BasicReversedAnimator[0]));
				List = scene.Add<LessonListDataContainer>(root, ("_wordDictionary", scene.Data.Words), ("_favoriteData", Favorites));
				Filter = root.AddComponent<LessonFilterDataContainer>();
				scene.Add<LessonListDataSetter>(root, ("_lessonSavedData", scene.Data.LessonsSaved));

				var row = Prefabs.Create("Row");
				row.AddComponent<RecyclingListViewItem>();
				row.AddComponent<LessonReactiveDataContainer>();
				row.AddComponent<LessonSelectionButton>();
				var label = scene.Child(row, "Label").AddComponent<TextMeshProUGUI>();
				scene.Add<LessonItemSelectionView>(row, ("_text", label), ("_selectedEffect", scene.Child(row, "Selected")));
				var favorite = scene.Child(row, "Favorite");
				favorite.AddComponent<Toggle>();
				scene.Add(favorite, "LessonFavoriteToggle", ("_savedData", Favorites));
				var list = scene.Child(root, "List");
				Rows = list.transform;
				list.AddComponent<RecyclingListView>().ChildObj = row.GetComponent<RecyclingListViewItem>();
				list.AddComponent<LessonListView>();

				var selected = scene.Child(root, "Selected");
				selected.AddComponent<LessonDataSetterFromSelection>();
				Title = Text<LessonTitleText>(scene, selected);
				var localizer = ScriptableObject.CreateInstance<GrammarFormationLocalizer>();
				localizer.SetValue(new GrammarFormationElementLocalizationData[0]);
				Summary = Text<LessonSummaryTextView>(scene, selected, ("_dictionary", scene.Data.Words), ("_formationLocalizer", localizer),
					("_grammarFormations", scene.Data.Grammar));
				Start = scene.Child(selected, "Start").AddComponent<StartSelectedLessonButton>().GetComponent<Button>();
				Search = scene.Child(root, "Search").AddComponent<TMP_InputField>();
				Search.gameObject.AddComponent<LessonListInputField>();
				Empty = scene.Child(root, "EmptyContent");
				scene.Add<LessonListEmptyView>(scene.Child(root, "Empty"), ("_content", Empty));
				Count = Text<LessonListResultCountView>(scene, root);
				Grammar = scene.Add<LessonCategoryFilterToggle>(Toggle(scene, root), ("_category", LessonCategory.Grammar)).GetComponent<Toggle>();
				Alphabetical = scene.Add<LessonSortFilterToggle>(Toggle(scene, root), ("_sorting", LessonFilter.Sorting.Alaphabetical),
					("_sortingOrder", SortingOrder.Asc)).GetComponent<Toggle>();
				root.SetActive(true);
			}

			private static GameObject Toggle(LessonScene scene, GameObject parent)
			{
				var go = scene.Child(parent, "Toggle");
				go.AddComponent<Toggle>();
				return go;
			}

			private static TMP_Text Text<T>(LessonScene scene, GameObject parent, params (string, object)[] fields) where T : Component
			{
				var go = scene.Child(parent, typeof(T).Name);
				var text = go.AddComponent<TextMeshProUGUI>();
				scene.Add<T>(go, fields);
				return text;
			}

			public void Apply()
			{
				Filter.ApplyCurrentFilter();
				PlayerLoop.RunFrames(1);
			}

			public string[] Shown => List.LessonList.Value.Select(l => l.Key).ToArray();

			public Transform Row(string key) => Rows.Cast<Transform>().First(r => r.GetComponent<LessonReactiveDataContainer>().Value.Key == key);

			public static void Click(Component toggle)
			{
				PointerInput.Click(toggle.gameObject);
				PlayerLoop.RunFrames(3);
			}
		}

		[Fact]
		public void TheLessonListShowsTheLessonsDoneFiltersSortsAndStartsTheSelectedOne()
		{
			using var scene = new LessonScene();
			var grammar = LessonPlayerTests.Lesson<SingleTopicLessonData>("g1", ("_isGrammar", true), ("_lessonContent", GameText.FromText("Particles")));
			scene.Data.Lessons.SetValue(scene.Data.WordLessons.Append<LessonData>(grammar).ToArray());
			foreach (var key in new[] { "p1g1", "p2g1", "g1", "p1g2" })
				scene.Data.LessonsSaved.CompleteLesson(scene.Data.Lessons.GetLesson(key));
			var browser = new Browser(scene);
			PlayerLoop.RunFrames(2);
			Assert.Empty(browser.Rows.Cast<Transform>());

			browser.Screen.Open();
			PlayerLoop.RunFrames(2);
			// Newest first; the first is selected and summed up.
			Assert.Equal(new[] { "p1g2", "g1", "p2g1", "p1g1" }, browser.Shown);
			Assert.Equal("4 results", browser.Count.text);
			Assert.Equal("Lesson 1-2", browser.Title.text);
			Assert.True(browser.Row("p1g2").Find("Selected").gameObject.activeSelf);
			LessonScene.Click(browser.Row("p2g1").GetComponent<Button>());
			Assert.False(browser.Row("p1g2").Find("Selected").gameObject.activeSelf);
			Assert.Equal("Lesson 2-1", browser.Title.text);
			Assert.Matches("(?s)おいしい.*delicious.*コーヒー.*coffee.*Reading>すき<.*to like", browser.Summary.text);
			LessonScene.Click(browser.Row("g1").GetComponent<Button>());
			Assert.Equal("Particles", browser.Summary.text);

			// Search in titles, words, their readings in either kana, and romaji.
			foreach (var (search, shown) in new[] { ("lesson 2", "p2g1"), ("こーひー", "p2g1"), ("イキ", "p1g2"), ("toukyou", "p1g1"), ("東京", "p1g1") })
			{
				browser.Search.text = search;
				PlayerLoop.RunFrames(1);
				Assert.Equal(new[] { shown }, browser.Shown);
			}
			browser.Search.text = "zzz";
			PlayerLoop.RunFrames(2);
			Assert.True(browser.Empty.activeSelf);
			Assert.Equal(("0 results", ""), (browser.Count.text, browser.Title.text));
			browser.Search.text = "";
			PlayerLoop.RunFrames(2);
			Assert.False(browser.Empty.activeSelf);

			Browser.Click(browser.Grammar);
			Assert.Equal(new[] { "g1" }, browser.Shown);
			Assert.True(browser.Filter.HasAnyFilterActive.Value);
			Browser.Click(browser.Grammar);
			var filter = browser.Filter.Value;
			filter.AddTag(scene.Data.Tags.Get("Food"));
			browser.Apply();
			Assert.Equal(new[] { "p2g1" }, browser.Shown);
			filter.RemoveTag(scene.Data.Tags.Get("Food"));
			var prefecture = ScriptableObject.CreateInstance<PrefectureData>();
			SerializedFields.Set(prefecture, "_index", 1);
			filter.AddPrefecture(prefecture);
			browser.Apply();
			// A lesson of no prefecture counts as the first's.
			Assert.Equal(new[] { "p1g2", "g1", "p1g1" }, browser.Shown);
			filter.RemovePrefecture(prefecture);

			Browser.Click(browser.Row("p1g1").Find("Favorite"));
			Assert.True(browser.Favorites.IsFavorite(scene.WordLesson(1, 1)));
			Assert.True(browser.Row("p1g1").Find("Favorite").GetComponent<Toggle>().isOn);
			filter.SetOnlyFavorite(true);
			browser.Apply();
			Assert.Equal(new[] { "p1g1" }, browser.Shown);
			filter.SetOnlyFavorite(false);
			filter.SetSorting(LessonFilter.Sorting.Favorite);
			browser.Apply();
			Assert.Equal(new[] { "p1g1", "p1g2", "g1", "p2g1" }, browser.Shown);

			Browser.Click(browser.Alphabetical);
			Assert.Equal(new[] { "p1g1", "p1g2", "p2g1", "g1" }, browser.Shown);
			// The sorting is kept for the next time the list is made.
			var next = new LessonFilter(scene.Data.Words, browser.Favorites);
			Assert.Equal((LessonFilter.Sorting.Alaphabetical, SortingOrder.Asc), (next.SortingType, next.SortingOrder));

			LessonScene.Click(browser.Start, 100);
			Assert.Equal("p1g1", scene.Lesson.LessonData.Key);
			Assert.Equal(LessonState.WordLessonPage, scene.Lesson.CurrentLessonState.Value);
		}

		[Fact]
		public void AWorldMarkerShowsUntilItsLessonIsCompleted()
		{
			using var scene = new LessonScene();
			var marker = Prefabs.Create("Marker");
			marker.AddComponent<LessonReactiveDataContainer>();
			var (p1g2, p2g1, p2g2) = (scene.WordLesson(1, 2), scene.WordLesson(2, 1), scene.WordLesson(2, 2));
			Transform Marker(LessonData lesson, bool hideIfNotStarted)
			{
				var go = scene.NewObject("Sensei " + lesson.Key);
				scene.Add<LessonStarter>(go, ("_minigameData", lesson), ("_lessonSavedData", scene.Data.LessonsSaved));
				scene.Add<LessonVisualIndicatorSpawner>(go, ("_indicatorPrefab", marker), ("_hideIfLessonNotStarted", hideIfNotStarted));
				return go.transform;
			}
			var (first, second, hidden) = (Marker(p1g2, false), Marker(p2g1, false), Marker(p2g2, true));
			PlayerLoop.RunFrames(1);
			Assert.Equal(p1g2, first.GetComponentInChildren<LessonReactiveDataContainer>().Value);
			Assert.Equal(0, hidden.childCount);

			var completer = scene.Add<LessonCompleter>(scene.NewObject("Completer"), ("_lessonData", p1g2), ("_lessonSavedData", scene.Data.LessonsSaved));
			Assert.False(completer.HasNoEffect());
			completer.Trigger(null);
			PlayerLoop.RunFrames(1);
			Assert.Equal((0, 1), (first.childCount, second.childCount));
			Assert.True(completer.HasNoEffect());
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(p1g2));
			Assert.Equal(new[] { ("LessonCompletion", "p1g2") }, scene.Analytics.Events);

			var completers = scene.Add<LessonsCompleter>(scene.NewObject("Completers"), ("_lessons", new LessonData[] { p2g1, p2g2 }),
				("_lessonSavedData", scene.Data.LessonsSaved));
			completers.Trigger(null);
			PlayerLoop.RunFrames(1);
			Assert.Equal(0, second.childCount);
			Assert.True(scene.Data.LessonsSaved.IsLessonFinished(p2g2));
			Assert.True(scene.Data.WordsSaved.IsDiscovered("K00932"));
		}
	}
}
