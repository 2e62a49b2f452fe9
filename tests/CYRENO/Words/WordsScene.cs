using System;
using System.Collections.Generic;
using System.Linq;
using Main;
using SaveSystem;
using Tests.Achievements;
using Tests.SaveSystem;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.CYRENO.Words
{
	/// <summary>
	/// The game's word data (GameData) over the save scene of 042 with the achievement save: the lesson,
	/// word, learning-word, furigana, smart-test and hanko saves in the save list, the dakuten lesson
	/// set on the word save. A new scene on the same folder is the next start of the game.
	/// </summary>
	internal sealed class WordsScene : IDisposable
	{
		public readonly GameData Data = new GameData();
		public readonly AchievementScene Achievements;
		public readonly SmartTestSavedDataHolder SmartTests;
		public readonly HankoSavedDataHolder Hankos;
		public readonly SingleTopicLessonData Dakuten = ScriptableObject.CreateInstance<SingleTopicLessonData>();

		private readonly List<GameObject> _objects = new List<GameObject>();

		public SaveScene Save => Achievements.Save;
		public LearningWordsSaveDataHolder Learning => Data.LearningWords;
		public WordsSavedDataHolder Words => Data.WordsSaved;
		public string Slot => Save.CurrentSlot;

		public WordsScene(string dataPath = null)
		{
			Achievements = new AchievementScene(dataPath);
			SmartTests = SaveScene.NewSaveData<SmartTestSavedDataHolder>("smartTest", 0, new SerializableSmartTestSavedData());
			Hankos = SaveScene.NewSaveData<HankoSavedDataHolder>("hanko", 0, new SerializableHankoSaveData());
			SerializedFields.Set(Dakuten, "_key", "dakuten");
			SerializedFields.Set(Data.WordsSaved, "_dakutenLesson", Dakuten);
			SerializedFields.Set(Data.LessonsSaved, "_defaultValue", new SerializableLessonsSavedData());
			Save.List.SetValue(Save.List.Value.Concat(new BasicSaveData[] { Data.LessonsSaved, Data.WordsSaved, Data.LearningWords,
				Data.Furigana, SmartTests, Hankos }).ToArray());
		}

		/// <summary>The first scene: the data, then the save loader, which loads the last slot or a new one.</summary>
		public WordsScene Start()
		{
			Data.Start();
			Save.Start();
			return this;
		}

		/// <summary>An inactive object of the scene, or a child: its components wake when it is activated.</summary>
		public GameObject Object(string name, GameObject parent = null)
		{
			var gameObject = new GameObject(name, typeof(RectTransform));
			if (parent == null)
			{
				gameObject.SetActive(false);
				_objects.Add(gameObject);
			}
			else
				gameObject.transform.SetParent(parent.transform, false);
			return gameObject;
		}

		/// <summary>A component added with its serialized fields set, as the scene holds it.</summary>
		public static T Add<T>(GameObject gameObject, params (string Field, object Value)[] fields) where T : Component
		{
			var component = gameObject.AddComponent<T>();
			foreach (var (field, value) in fields)
				SerializedFields.Set(component, field, value);
			return component;
		}

		/// <summary>A word of the learning save as its D/d_&lt;n&gt;.data file holds it, reviewed on the given days after its discovery.</summary>
		public static SerializableWordWithDueDate Word(string key, double discoveredDaysAgo, params (double Day, bool Success)[] reviews)
			=> new SerializableWordWithDueDate { K = key, I = DateTime.UtcNow.AddDays(-discoveredDaysAgo).ToSeconds(),
				T = reviews.Select(r => (long)TimeSpan.FromDays(r.Day).TotalSeconds).ToArray(), S = reviews.Select(r => r.Success).ToArray() };

		/// <summary>Writes the words into the learning save of the slot, each in the file of its key.</summary>
		public void WriteLearningWords(params SerializableWordWithDueDate[] words)
		{
			foreach (var file in words.GroupBy(w => int.Parse(w.K.Substring(1)) / 50))
				Learning.WriteData(Slot, $"D/d_{file.Key}.data", new SerializableWordsDueDateSaveData { W = file.ToArray() });
		}

		/// <summary>The learning-status library: each status with its label (its name), material and icon.</summary>
		public static LearningStatusDataLibrary Library()
		{
			var library = ScriptableObject.CreateInstance<LearningStatusDataLibrary>();
			SerializedFields.Set(library, "_data", ((LearningStatus[])Enum.GetValues(typeof(LearningStatus))).Select(s => new LearningStatusDataLibrary.LearningStatusData
				{ Status = s, Label = GameText.FromText(s.ToString()), Material = new Material { name = s.ToString() }, Icon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero) }).ToArray());
			return library;
		}

		/// <summary>
		/// The words of the two first lessons unlocked, four of them in the learning save: です mastered over a
		/// month, は failed twice since its last success, 私 reviewed once three days ago, 行く learnt today.
		/// </summary>
		public WordsScene Learnt()
		{
			WriteLearningWords(Word("K00001", 40, (1, true), (3, true), (7, true), (15, true), (31, true)),
				Word("K00004", 10, (1, true), (3, false), (5, false)), Word("K00101", 3, (1, true)), Word("K00048", 0));
			Reload(Data.WordLessons[0], Data.WordLessons[1]);
			return this;
		}

		/// <summary>Completes the lessons, then loads the slot again, as the next start does.</summary>
		public void Reload(params LessonData[] completed)
		{
			foreach (var lesson in completed)
				Data.LessonsSaved.CompleteLesson(lesson);
			Save.Manager.LoadSaveSlot(Slot);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// The dictionary screen: the word list of the unlocked words (set when shown) with its filter,
		/// the search field, the result count, the filter toggles of the learning statuses, the tags and
		/// the mastery levels asked for, the list (one row a word: its text and selection button), the
		/// unselect button, the stats graph with its no-data object and the stats export button.
		/// </summary>
		public WordListScreen NewWordList(LearningStatus[] statuses, WordTagData[] tags, int[] masteries)
		{
			if (UnityEngine.EventSystems.EventSystem.current == null)
				_objects.Add(new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem)));
			var screen = new WordListScreen { Root = Object("Dictionary") };
			var root = screen.Root;
			screen.List = Add<WordListDataContainer>(root, ("_wordsDueDate", Learning));
			Add<DictionaryEntryFilterDataContainer>(root, ("_wordsDueDate", Learning));
			Add<DictionaryEntryExistingsFilterDataContainer>(root, ("_learntWords", Learning));
			Add<DictionaryWordListDataSetter>(root, ("_savedWords", Words), ("_setListOnEnable", true));
			screen.Search = Object("Search", root).AddComponent<TMP_InputField>().gameObject.AddComponent<WordListSearchInputFieldView>().GetComponent<TMP_InputField>();
			screen.Count = Text<WordListResultCountView>("Count", root);
			var library = Library();
			screen.Statuses = statuses.Select(s => Add<LearningStatusFilterToggle>(Object("Status " + s, root), ("_learningStatus", s))).ToArray();
			foreach (var toggle in screen.Statuses)
			{
				SerializedFields.Set(Text<LearningStatusLabelText>("Label", toggle.gameObject).GetComponent<LearningStatusLabelText>(), "_data", library);
				SerializedFields.Set(Object("Icon", toggle.gameObject).AddComponent<LearningStatusImageView>(), "_library", library);
			}
			screen.Tags = tags.Select(t =>
			{
				var tag = Object("Tag " + t.Key, root).AddComponent<WordTagDataContainer>();
				tag.SetValue(t);
				return tag.gameObject.AddComponent<DictionaryEntryTagFilterToggle>();
			}).ToArray();
			screen.Masteries = masteries.Select(m =>
			{
				var toggle = Object("Mastery " + m, root);
				Object("Label", toggle).AddComponent<TextMeshProUGUI>();
				return Add<MasteryFilterToggle>(toggle, ("_mastery", m));
			}).ToArray();

			var row = Prefabs.Create("Row");
			row.AddComponent<RecyclingListViewItem>();
			row.AddComponent<DictionaryEntryDataContainer>();
			row.AddComponent<TextMeshProUGUI>().gameObject.AddComponent<DictionaryEntryWordTextView>();
			row.AddComponent<WordSelectionButton>();
			var list = Object("List", root);
			list.AddComponent<WordListView>();
			Object("Rows", list).AddComponent<RecyclingListView>().ChildObj = row.GetComponent<RecyclingListViewItem>();
			screen.Unselect = Object("Unselect", root).AddComponent<WordListUnselectWordButton>().GetComponent<Button>();

			screen.Statistics = Object("Statistics", root).AddComponent<TMP_Dropdown>();
			Add<WordLearnStatusDropdown>(screen.Statistics.gameObject, ("_library", library), ("_learningWordsSavedData", Learning),
				("_statusVariable", ScriptableObject.CreateInstance<WordLearnStatusSelectionVariable>()));
			screen.MasteryPoints = Text<MasteryPointsTotalCountView>("MasteryPoints", root);
			SerializedFields.Set(screen.MasteryPoints.GetComponent<MasteryPointsTotalCountView>(), "_wordsWithDueDate", Learning);
			var graph = Object("Graph", root);
			screen.Axis = graph.AddComponent<global::Graph.AxisDataContainer>();
			screen.NoData = Object("NoData", graph);
			Add<WordStatsGraphSetter>(graph, ("_noDataObject", screen.NoData), ("_learningData", Learning), ("_srs", SerializedFields.Get(Learning, "_srsData")));
			screen.Export = Add<PlayerStatsExporterButton>(Object("Export", root), ("_learningWordSavedData", Learning), ("_playerNameSavedData", Save.Name),
				("_japaneseDictionary", Data.Words)).GetComponent<Button>();
			root.SetActive(true);
			PlayerLoop.RunFrames(1);
			return screen;
		}

		/// <summary>A text of the scene with its view.</summary>
		private TMP_Text Text<T>(string name, GameObject parent) where T : Component
			=> Object(name, parent).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<T>().GetComponent<TMP_Text>();

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				UnityEngine.Object.Destroy(gameObject);
			Achievements.Dispose();
			Data.Dispose();
		}
	}

	internal sealed class WordListScreen
	{
		public GameObject Root;
		public WordListDataContainer List;
		public TMP_InputField Search;
		public TMP_Text Count, MasteryPoints;
		public TMP_Dropdown Statistics;
		public LearningStatusFilterToggle[] Statuses;
		public DictionaryEntryTagFilterToggle[] Tags;
		public MasteryFilterToggle[] Masteries;
		public Button Unselect, Export;
		public global::Graph.AxisDataContainer Axis;
		public GameObject NoData;

		/// <summary>The words listed, in their order.</summary>
		public string[] Words => List.WordList.Value.Select(e => e.Key).ToArray();
	}
}
