/*
 * Assembles linked ScriptableObject assets in dependency order. Each asset is created by Asset and
 * wired by setting its private serialized fields by name, so the game's components read the same
 * references they would get from the editor. Tables are filled from tab-separated files beside the
 * test binary, and the verb and adjective tables then get generated conjugation forms, which also
 * fill FormsByTag and Forms. Start must run before anything reads the dictionaries' singleton.
 * Dispose undoes it: it destroys the scene, clears the singleton, disposes localization and
 * restores the language read at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Localization;
using Main;
using Tests.Localization;
using Tools;
using UnityEngine;

namespace Tests.CYRENO
{
	/// <summary>
	/// The game's data assets as its scenes hold them, filled from the tables shipped in 081_CYRENO/Data
	/// as the editor import fills them (header, keys and rows of each table): the word table and its
	/// dictionaries, the verbs and adjectives with their conjugation forms, the example sentences,
	/// Japanese texts, grammar formations, kanjidex, kanji readings, radicals and NPC names; the saves
	/// these read; the word lessons p1g1 to p2g2; the name lists. Start() plays the first scene:
	/// the localization manager, the dictionaries' singleton container and WordsDataInitializer.
	/// </summary>
	internal sealed class GameData : IDisposable
	{
		/// <summary>
		/// For example, DataPath("words.tsv") gives the base directory, then
		/// 081_CYRENO/Data/words.tsv.
		/// </summary>
		public static string DataPath(string file) => Path.Combine(AppContext.BaseDirectory, "081_CYRENO", "Data", file);

		/// <summary>
		/// Its English and French languages and its current language are handed to every localized
		/// table.
		/// </summary>
		public readonly LocalizationScene Localization = new LocalizationScene();
		public readonly WordLessonData[] WordLessons;
		public readonly LessonDataList Lessons;
		public readonly WordTagDataList Tags;
		/// <summary>
		/// Of the four levels, Casual and Formal show in sentences; SetForms gives Polite to forms
		/// whose name contains "polite" and Casual to the others.
		/// </summary>
		public readonly PolitnessLevel Polite, Casual, Formal, NoPolitness;

		public readonly LessonsSavedDataHolder LessonsSaved;
		public readonly LearningWordsSaveDataHolder LearningWords;
		public readonly FuriganaSaveDataHolder Furigana;
		public readonly ConjugationSaveDataHolder ConjugationSaved;
		public readonly WordsSavedDataHolder WordsSaved;

		public readonly DictionaryData WordTable;
		public readonly JapaneseWordDictionary Words;
		public readonly ConjugableEntryType Verb, Desu, IAdjective, NaAdjective;
		/// <summary>The conjugation forms by their tag ("z" dictionary form, "bv" polite verb, "ba" polite adjective...).</summary>
		public readonly Dictionary<string, ConjugationFormData> FormsByTag = new Dictionary<string, ConjugationFormData>();
		/// <summary>Every unlockable form of the verb and adjective tables, keyed by its field name ("te", "stemDesu", "noun_na"...).</summary>
		public readonly UnlockableConjugationFormArrayData Forms = ScriptableObject.CreateInstance<UnlockableConjugationFormArrayData>();
		public readonly JapaneseVerbsData VerbTable;
		public readonly JapaneseAdjectivesData AdjectiveTable;
		public readonly ConjugableDictionaryVariable Verbs, Adjectives;
		public readonly ConjugatedEntriesDictionaryVariable ConjugatedVerbs, ConjugatedAdjectives;
		public readonly NPCNameDictionaryData NameTable;
		public readonly GameTextDictionaryVariable Names;
		public readonly JapaneseWordsDictionaries Dictionaries;
		public readonly ExempleSentencesData SentenceTable;
		public readonly ExempleSentencesDictionary Sentences;
		public readonly JapaneseTextData JapaneseTextTable;
		public readonly GameTextDictionaryVariable JapaneseTexts;
		public readonly GrammarFormationData GrammarTable;
		public readonly GrammarFormationDictionary Grammar;
		public readonly KanjidexData KanjidexTable;
		public readonly KanjidexDictionary Kanjidex = ScriptableObject.CreateInstance<KanjidexDictionary>();
		public readonly KanjiReadingData KanjiReadingTable;
		public readonly KanjiReadingDictionary KanjiReadings;
		public readonly KanjiRadicalData RadicalTable;
		public readonly KanjiRadicalDictionary Radicals;
		public readonly StringArrayDataHolder Patrons, SpecialPatrons, SpecialThanks;

		/// <summary>
		/// Read once at construction so Dispose can put it back after a test changes the language.
		/// </summary>
		private readonly string _language = LanguageOptions.Instance.Language.Value;

		public GameObject Scene { get; private set; }
		public WordsDataInitializer Initializer { get; private set; }

		public GameData()
		{
			// Each lesson is titled from its pair, e.g. (1, 2) gives "Lesson 1-2".
			WordLessons = new[] { (1, 1), (1, 2), (2, 1), (2, 2) }.Select(l => Asset<WordLessonData>(("_prefecture", l.Item1), ("_group", l.Item2),
				("_title", GameText.FromText($"Lesson {l.Item1}-{l.Item2}")))).ToArray();
			Lessons = List<LessonDataList, LessonData>(WordLessons);
			// Tags are looked up later by these keys (Tags.Get("Informal")), and each tag's text
			// is its key.
			Tags = List<WordTagDataList, WordTagData>(new[] { "Informal", "ProperNoun", "Particle", "Conjunction", "Adverb", "Geography", "Food" }
				.Select(key => Asset<WordTagData>(("_key", key), ("_text", GameText.FromText(key)))).ToArray());
			(Polite, Casual, Formal, NoPolitness) = (Politness("Polite", false), Politness("Casual", true), Politness("Formal", true), Politness("None", false));

			// Words is created without a source because of a cycle: the word table needs Furigana,
			// Furigana needs LearningWords, and LearningWords needs Words.
			Words = Asset<JapaneseWordDictionary>(("_gameLessons", Lessons));
			LessonsSaved = Asset<LessonsSavedDataHolder>(("_saveFileName", "lessons"), ("_gameLessons", Lessons));
			LearningWords = Asset<LearningWordsSaveDataHolder>(("_srsData", ScriptableObject.CreateInstance<SRSData>()), ("_wordDictionary", Words));
			Furigana = Asset<FuriganaSaveDataHolder>(("_saveFileName", "furigana"), ("_wordLearnSaveData", LearningWords));
			// Forms is still empty here; SetForms later fills this same object, so the save holder
			// sees the forms through it.
			ConjugationSaved = Asset<ConjugationSaveDataHolder>(("_saveFileName", "conjugation"), ("_allConjugatedForms", Forms));

			// The tags 'v' and 'a' are the same letters SetForms puts into verb and adjective form
			// tags.
			Verbs = Asset<ConjugableDictionaryVariable>(("_dictionaryTag", 'v'), ("_audioResourcesFolder", "Assets/Audio/Verbs"));
			Adjectives = Asset<ConjugableDictionaryVariable>(("_dictionaryTag", 'a'), ("_audioResourcesFolder", "Assets/Audio/Adjectives"));
			(Verb, Desu) = (EntryType("verb", Verbs), EntryType("desu", Verbs));
			(IAdjective, NaAdjective) = (EntryType("iAdj", Adjectives), EntryType("naAdj", Adjectives));
			// "Meaning" is the localized key, so this table maps its English and French columns
			// under it.
			WordTable = Table<DictionaryData>("words.tsv", "Meaning", ("_informalTag", Tags.Get("Informal")),
				("_images", ScriptableObject.CreateInstance<DictionaryEntryImagesData>()), ("_tags", Tags), ("_gameLessons", Lessons),
				("_adjectives", Adjectives), ("_verbs", Verbs), ("_properNounTag", Tags.Get("ProperNoun")), ("_particleTag", Tags.Get("Particle")),
				("_conjunctionTag", Tags.Get("Conjunction")), ("_adverbTag", Tags.Get("Adverb")), ("_furiganaSaveData", Furigana));
			// The source is set once the table exists, which closes the cycle noted at Words.
			SerializedFields.Set(Words, "_source", WordTable);
			VerbTable = Table<JapaneseVerbsData>("verbs.tsv", null, ("_wordsDictionary", WordTable), ("_verb", Verb), ("_desuType", Desu),
				("_godan", Category("godan")), ("_ichidan", Category("ichidan")), ("_desu", Category("desu")), ("_suru", Category("suru")),
				("_irregular", Category("irregular")));
			AdjectiveTable = Table<JapaneseAdjectivesData>("adjectives.tsv", null, ("_wordsDictionary", WordTable), ("_naAdjective", NaAdjective),
				("_iAdjective", IAdjective));
			// The verb forms are generated first; the adjective call appends to them in Forms and
			// reuses FormsByTag.
			SetForms(VerbTable);
			SetForms(AdjectiveTable);
			SerializedFields.Set(Verbs, "_source", VerbTable);
			SerializedFields.Set(Adjectives, "_source", AdjectiveTable);
			// Each conjugated dictionary joins a conjugable dictionary with the word dictionary,
			// so it can only be built after both have their sources.
			ConjugatedVerbs = Asset<ConjugatedEntriesDictionaryVariable>(("_conjugableDictionaryVariable", Verbs), ("_japaneseWordDictionary", Words));
			ConjugatedAdjectives = Asset<ConjugatedEntriesDictionaryVariable>(("_conjugableDictionaryVariable", Adjectives), ("_japaneseWordDictionary", Words));

			NameTable = Table<NPCNameDictionaryData>("npc_names.tsv");
			Names = Asset<GameTextDictionaryVariable>(("_source", NameTable));
			Dictionaries = Asset<JapaneseWordsDictionaries>(("_wordDictionary", Words), ("_nameDictionary", Names),
				("_conjugatedVerbs", ConjugatedVerbs), ("_conjugatedAdjectives", ConjugatedAdjectives));

			// Kanjidex gets no source here; Start hands this table and that dictionary to
			// WordsDataInitializer.
			KanjidexTable = Table<KanjidexData>("kanjidex.tsv", "Meaning", ("_dictionary", WordTable));
			KanjiReadingTable = Table<KanjiReadingData>("kanji_readings.tsv", null, ("_dictionary", WordTable));
			KanjiReadings = Asset<KanjiReadingDictionary>(("_source", KanjiReadingTable));
			RadicalTable = Table<KanjiRadicalData>("kanji_radicals.tsv", "Meaning", ("_kanjidexData", KanjidexTable));
			Radicals = Asset<KanjiRadicalDictionary>(("_source", RadicalTable));
			WordsSaved = Asset<WordsSavedDataHolder>(("_kanjidex", Kanjidex), ("_radicals", Radicals), ("_kanjiReadingData", KanjiReadings),
				("_wordDictionary", Words), ("_lessonsList", Lessons), ("_lessonSavedData", LessonsSaved),
				("_dakutenLesson", Asset<SingleTopicLessonData>(("_key", "dakuten"))));

			// Shared by the sentence and Japanese-text tables; Concat and Append return new
			// arrays, so this one stays as it is.
			var conjugated = new (string, object)[] { ("_furiganaSaveData", Furigana), ("_npcNameDictionary", NameTable),
				("_conjugatedVerbs", ConjugatedVerbs), ("_conjugatedAdjectives", ConjugatedAdjectives) };
			// The sentence table's localized column is "meaning", in lower case.
			SentenceTable = Table<ExempleSentencesData>("sentences.tsv", "meaning", conjugated.Concat(new (string, object)[] {
				("_dictionary", WordTable), ("_formatter", ScriptableObject.CreateInstance<VariableAndGameTextFormatterLibrary>()),
				("_polite", Polite), ("_casual", Casual), ("_formal", Formal), ("_none", NoPolitness) }).ToArray());
			Sentences = Asset<ExempleSentencesDictionary>(("_source", SentenceTable), ("_wordSavedData", WordsSaved), ("_wordDictionary", Words),
				("_conjugationSavedData", ConjugationSaved), ("_lessonSavedData", LessonsSaved), ("_wordDictionaries", Dictionaries), ("_gameLessons", Lessons));
			JapaneseTextTable = Table<JapaneseTextData>("japanese_texts.tsv", null, conjugated.Append(("_wordDictionary", WordTable)).ToArray());
			JapaneseTexts = Asset<GameTextDictionaryVariable>(("_source", JapaneseTextTable));
			GrammarTable = Table<GrammarFormationData>("grammar_formations.tsv", null, ("_words", WordTable));
			Grammar = Asset<GrammarFormationDictionary>(("_source", GrammarTable), ("_wordSavedData", WordsSaved), ("_wordDictionary", Words));

			(Patrons, SpecialPatrons, SpecialThanks) = (NameList("patrons.txt"), NameList("special_patrons.txt"), NameList("special_thanks.txt"));
		}

		/// <summary>
		/// The first scene: the localization manager, then the object that holds the dictionaries' singleton
		/// container setter and WordsDataInitializer, woken with their fields set; one frame run.
		/// </summary>
		public GameData Start()
		{
			// Localization starts before the scene objects are created.
			Localization.Start();
			Scene = new GameObject("WordsData");
			// Inactive while fields are set, so the components wake with their references in
			// place.
			Scene.SetActive(false);
			SerializedFields.Set(Scene.AddComponent<JapaneseWordsDictionaryContainerSetter>(), "_dictionaries", Dictionaries);
			Initializer = Scene.AddComponent<WordsDataInitializer>();
			foreach (var (field, value) in new (string, object)[] { ("_kanjidexData", KanjidexTable), ("_kanjidexDictionary", Kanjidex),
				("_wordDictionary", Words), ("_sentencesDictionary", Sentences), ("_conjugatedVerbsDictionary", ConjugatedVerbs),
				("_conjugatedAdjectivesDictionary", ConjugatedAdjectives), ("_kanjiRadicalDictionary", Radicals) })
				SerializedFields.Set(Initializer, field, value);
			Scene.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Returning the instance allows `using var data = new GameData().Start()`.
			return this;
		}

		public void Dispose()
		{
			// Scene is null when Start never ran.
			if (Scene != null)
				UnityEngine.Object.DestroyImmediate(Scene);
			// Clearing the singleton keeps a later test from reading this instance's dictionaries.
			JapaneseWordsDictionariesSingletonContainer.Instance.SetDictionaries(null);
			Localization.Dispose();
			LanguageOptions.Instance.Language.Value = _language;
		}

		/// <summary>
		/// A table asset as the editor import fills it: the columns of the file (its "Key" column gives the
		/// keys), each mapped under its own name, the "English" and "French" columns under the localized key.
		/// </summary>
		private T Table<T>(string file, string localizedKey = null, params (string, object)[] fields) where T : CSVDictionaryData
		{
			// The extra fields are set before the table content.
			var table = Asset<T>(fields);
			string path = DataPath(file);
			// All columns but "Key", in file order; e.g. a header "Key\tJapanese\tEnglish" gives
			// Japanese and English.
			var columns = File.ReadLines(path).First().Split('\t').Where(c => c != "Key").ToArray();
			// Returns the header line, the keys and the row contents for the named columns.
			var (header, keys, rows) = CSVReaderUtils.LoadKeyContentDataCSV(path, '\t', "Key", columns);
			SerializedFields.Set(table, "_header", header.Split('\t'));
			SerializedFields.Set(table, "_keys", keys.ToArray());
			SerializedFields.Set(table, "_content", rows.ToArray());
			SerializedFields.Set(table, "_keyHeader", "Key");
			var languages = new[] { (Localization.English, "English"), (Localization.French, "French") };
			// Every column except English and French is mapped under its own name.
			SerializedFields.Set(table, "_headers", columns.Except(languages.Select(l => l.Item2))
				.Select(c => new CSVDictionaryData.DictionaryHeader { Key = c, Value = c }).ToArray());
			// Without a localized key, the language columns are not mapped at all.
			if (localizedKey == null)
				return table;
			SerializedFields.Set(table, "_languages", Localization.List);
			SerializedFields.Set(table, "_currentLanguage", Localization.CurrentLanguage);
			// One localized header maps the key to the "English" column for English and to the
			// "French" column for French.
			SerializedFields.Set(table, "_localizedHeaders", new[] { new CSVLocalizedDictionaryData.LocalizedHeader { Key = localizedKey,
				Values = languages.Select(l => new CSVLocalizedDictionaryData.LocalizedValue { Language = l.Item1, Value = l.Item2 }).ToArray() } });
			return table;
		}

		/// <summary>
		/// The unlockable forms a conjugation table names, each on its conjugation form: the form's tag is
		/// the letter of its name, then "v" for verbs or "a" for adjectives ("bv" polite verb, "kv" te form,
		/// "dvc" colloquial plain negative), "z" for the dictionary form of both.
		/// </summary>
		private void SetForms(CSVDictionaryData table)
		{
			// Keys are field names after normalization; both "nonpastpolitenegativeformalcol" and
			// "nonpastpolitenegativecasualcol" map to "ec".
			var letters = new Dictionary<string, string> { ["dictionary"] = "z", ["nonpastplainpositive"] = "a", ["nonpastpolitepositive"] = "b",
				["nonpastpolitenegative"] = "c", ["nonpastplainnegative"] = "d", ["nonpastpolitenegativecasual"] = "e", ["stem"] = "f",
				["volitionalpolitepositive"] = "g", ["pastpolitepositive"] = "h", ["pastplainpositive"] = "i", ["te"] = "k", ["noun"] = "n",
				["nonpastplainnegativecol"] = "dc", ["nonpastpolitenegativecol"] = "cc", ["nonpastpolitenegativeformalcol"] = "ec",
				["nonpastpolitenegativecasualcol"] = "ec" };
			// Starts from the forms already stored, so the adjective call keeps the verb forms.
			var forms = new List<UnlockableConjugationForm>(Forms.Value ?? new UnlockableConjugationForm[0]);
			// Every non-public instance field of type UnlockableConjugationForm on the table,
			// including those declared by its own class.
			foreach (var field in table.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(UnlockableConjugationForm)))
			{
				string key = field.Name.TrimStart('_');
				// "Desu", "_na" and "_i" are removed, the rest lower-cased and "present" turned
				// into "nonpast"; e.g. "noun_na" gives "noun" and "stemDesu" gives "stem".
				string name = key.Replace("Desu", "").Replace("_na", "").Replace("_i", "").ToLowerInvariant().Replace("present", "nonpast");
				bool isAdjective = table is JapaneseAdjectivesData;
				// Every normalized name must be a key of the map; any other name throws
				// KeyNotFoundException.
				string letter = letters[name];
				// The first letter, then "a" or "v", then the rest; e.g. "dc" on a verb gives
				// "dvc", and "noun_na" on an adjective gives "na".
				string tag = letter == "z" ? letter : letter[0] + (isAdjective ? "a" : "v") + letter.Substring(1);
				// Fields with the same tag share one form: "stem" and "stemDesu" both give "fv".
				if (!FormsByTag.TryGetValue(tag, out var formData))
				{
					// The display order is the number of forms already created, modulo 10.
					var category = Asset<ConjugationFormCategory>(("_title", GameText.FromText(name)), ("_displayOrder", FormsByTag.Count % 10));
					// A form is contracted when its name ends with "col", and it is polite when
					// its name contains "polite".
					FormsByTag[tag] = formData = Asset<ConjugationFormData>(("_tag", tag), ("_fullName", GameText.FromText(name)),
						("_isDictionaryForm", tag == "z"), ("_isContracted", name.EndsWith("col")), ("_politness", name.Contains("polite") ? Polite : Casual),
						("_categories", new[] { category }));
				}
				// Adjective fields ending in "_na" are na-adjectives, other adjective fields
				// i-adjectives; verb fields ending in "Desu" belong to desu, the rest to the verb
				// type.
				var type = isAdjective ? key.EndsWith("_na") ? NaAdjective : IAdjective : key.EndsWith("Desu") ? Desu : Verb;
				var form = Asset<UnlockableConjugationForm>(("_key", key), ("_conjugationForm", formData), ("_conjugableType", type));
				// The asset's name is its key, so each form can be told apart by name.
				form.name = key;
				field.SetValue(table, form);
				forms.Add(form);
			}
			Forms.SetValue(forms.ToArray());
		}

		private ConjugableEntryType EntryType(string key, ConjugableDictionaryVariable dictionary)
			=> Asset<ConjugableEntryType>(("_key", key), ("_name", GameText.FromText(key)), ("_conjugatedDictionary", dictionary));

		private static ConjugableEntryCategory Category(string name) => Asset<ConjugableEntryCategory>(("_name", GameText.FromText(name)));

		/// <summary>
		/// The name is a GameText under "Politness/" plus the key, looked up in the localization
		/// dictionary.
		/// </summary>
		private PolitnessLevel Politness(string key, bool showInSentences) => Asset<PolitnessLevel>(("_key", key),
			("_name", new GameText("Politness/" + key, Localization.Dictionary)), ("_showInSentences", showInSentences));

		private static StringArrayDataHolder NameList(string file)
		{
			var names = ScriptableObject.CreateInstance<StringArrayDataHolder>();
			// Blank lines are skipped.
			names.SetValue(File.ReadAllLines(DataPath(file)).Where(l => l.Length > 0).ToArray());
			return names;
		}

		private static TList List<TList, T>(params T[] items) where TList : StaticDataHolder<T[]>
		{
			var list = ScriptableObject.CreateInstance<TList>();
			list.SetValue(items);
			return list;
		}

		/// <summary>
		/// Sets the fields in the order given, so a later entry for the same field overwrites an
		/// earlier one.
		/// </summary>
		internal static T Asset<T>(params (string Field, object Value)[] fields) where T : ScriptableObject
		{
			var asset = ScriptableObject.CreateInstance<T>();
			foreach (var (field, value) in fields)
				SerializedFields.Set(asset, field, value);
			return asset;
		}
	}
}
