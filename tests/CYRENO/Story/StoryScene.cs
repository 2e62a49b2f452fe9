using System;
using System.Collections.Generic;
using System.Linq;
using Tests.TimeTools;
using UIFlow;
using UnityEngine;

namespace Tests.CYRENO.Story
{
	/// <summary>
	/// What the story's scenes hold around their triggers and switchers: the game's data (GameData,
	/// started), objects woken with their serialized fields set (a trigger next to the TriggerCounter
	/// it fires), a screen stack with its screens, and tests of the data's words as the test screens
	/// run them (open questions on the reading).
	/// </summary>
	internal sealed class StoryScene : IDisposable
	{
		public readonly GameData Data = new GameData().Start();
		public readonly UIScreenStack Stack = ScriptableObject.CreateInstance<UIScreenStack>();
		private readonly List<GameObject> _objects = new List<GameObject>();

		public static Type GameType(string name) => typeof(BattleEvents).Assembly.GetType(name, true);

		public static T Asset<T>(params (string, object)[] fields) where T : ScriptableObject => Set(ScriptableObject.CreateInstance<T>(), fields);

		public static T Set<T>(T target, params (string Field, object Value)[] fields)
		{
			foreach (var (field, value) in fields)
				SerializedFields.Set(target, field, value);
			return target;
		}

		public UIScreen Screen(UIScreenLayer layer = null) => Asset<UIScreen>(("_stack", Stack), ("_layer", layer ?? Asset<UIScreenLayer>()));

		public GameObject Object(string name = "Object", GameObject parent = null)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent?.transform, false);
			if (parent == null)
				_objects.Add(go);
			return go;
		}

		/// <summary>The named game component on an object of its own (under the parent if given), woken once its fields are set.</summary>
		public Component Add(string type, GameObject parent, params (string, object)[] fields) => Add(GameType(type), parent, false, fields);

		public Component Add(string type, params (string, object)[] fields) => Add(GameType(type), null, false, fields);

		/// <summary>A trigger of the game with the counter it fires.</summary>
		public TriggerCounter Trigger(string type, params (string, object)[] fields) => Add(GameType(type), null, true, fields).GetComponent<TriggerCounter>();

		public Component Add(Type type, GameObject parent, bool counted, params (string, object)[] fields)
		{
			var go = Object(type.Name, parent);
			go.SetActive(false);
			if (counted)
				go.AddComponent<TriggerCounter>();
			var component = Set(go.AddComponent(type), fields);
			go.SetActive(true);
			return component;
		}

		/// <summary>A test of open questions on the reading of these words, one question a word.</summary>
		public T Test<T>(Func<IJapaneseTestConfig, DictionaryEntry[], ExempleSentence[], T> create, IJapaneseTestConfig config = null, params string[] keys)
		{
			var entries = keys.Select(Data.Words.Get).ToArray();
			var sentences = entries.SelectMany(e => Data.Sentences.GetExempleSentences(e.Key, false)).Distinct().ToArray();
			return create(config ?? new CustomTestConfig(OpenReading, 0, 0), entries, sentences);
		}

		public static readonly TestQuestionType[] OpenReading = { TestQuestionType.WordReadingOpen, TestQuestionType.WordReadingFromMeaningOpen };

		public SmartTest SmartTest(params string[] keys) => Test((c, e, s) => new SmartTest(c, e, e, new Dictionary<char, KanjiEntry>(),
			s, new HashSet<char>(), Data.Dictionaries, new HashSet<UnlockableConjugationForm>()), null, keys);

		/// <summary>The reading that answers a question right.</summary>
		public static string Reading(TestQuestion question) => ((DictionaryEntry)question.Topic).Word.Reading.ToString();

		public void Dispose()
		{
			foreach (var go in _objects)
				UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
			Data.Dispose();
		}
	}
}
