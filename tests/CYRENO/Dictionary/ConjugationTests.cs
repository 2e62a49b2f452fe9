/*
 * Checks the conjugation table in the dictionary entry panel and the two ways forms get unlocked.
 * The first test builds the panel with prefab rows for categories, forms and spacers, then shows a
 * verb, an adjective and a noun in turn. The second test unlocks forms through a lesson-end
 * unlocker and through the developer console command. It checks the micro-message shown for each
 * frame's unlocks and reads the saved forms back with a new save holder.
 */
using DevConsole;
using System.Linq;
using Tests.Tools;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Dictionary.DictionaryScene;
using static Tests.MicroMessages.MicroMessageScene;

namespace Tests.CYRENO.Dictionary
{
	public class ConjugationTests
	{
		[Fact]
		public void TheTableOfTheShownVerbOrAdjectiveListsItsFormsUnderTheirCategories()
		{
			using var data = new GameData().Start();
			// The panel is built inactive so the table and its three prefabs are in place before
			// its components wake on SetActive(true).
			var panel = Node("Entry", null, typeof(DictionaryEntryDataContainer));
			panel.SetActive(false);
			var entry = panel.GetComponent<DictionaryEntryDataContainer>();
			var (category, form, space) = (Prefabs.Create("Category"), Prefabs.Create("Form"), Prefabs.Create("Space"));
			// Each prefab puts its data container on the row root and its text on the first child,
			// which is where Shown reads the text from.
			Add<ConjugationFormCategoryTitleText>(category, "Title").transform.parent.gameObject.AddComponent<ConjugationFormCategoryDataContainer>();
			Add<ConjugatedEntryText>(form, "Text", ("_furiganaSaveData", data.Furigana)).transform.parent.gameObject.AddComponent<ConjugatedEntryDataContainer>();
			space.AddComponent<LayoutElement>();
			var table = Add<ConjugationTableDataSetter>(panel, "Table", ("_conjugationCategoryPrefab", category), ("_conjugatedFormPrefab", form), ("_spacePrefab", space));
			panel.SetActive(true);
			PlayerLoop.RunFrames(1);
			// Lists the texts of the table's active rows that carry T, so rows left inactive after
			// a shorter entry are not counted.
			string[] Shown<T>() where T : Component => table.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<T>() != null)
				.Select(t => Text(t.GetChild(0))).ToArray();

			entry.SetValue(data.Words.Get("K00048"));
			PlayerLoop.RunFrames(1);
			Assert.True(table.gameObject.activeSelf);
			var forms = data.Words.Get("K00048").ConjugableEntry.ConjugatedFormsDict;
			Assert.Equal(forms.Count, Shown<ConjugatedEntryDataContainer>().Length);
			// There is one category title per form, in the forms' display order, taken from each
			// form's first category.
			Assert.Equal(forms.Keys.OrderBy(f => f.GetDisplayOrder()).Select(f => f.Categories[0].Title.ToString()), Shown<ConjugationFormCategoryDataContainer>());
			Assert.Matches("^行<.*って$", Shown<ConjugatedEntryDataContainer>()[0]);
			// A spacer before each new top-level category but the first.
			Assert.Equal(forms.Count - 1, table.GetComponentsInChildren<LayoutElement>().Length);

			// The adjective reuses the rows; the noun has no table.
			entry.SetValue(data.Words.Get("K00191"));
			Assert.Equal(data.Words.Get("K00191").ConjugableEntry.ConjugatedFormsDict.Count, Shown<ConjugatedEntryDataContainer>().Length);
			Assert.Contains("おいしくて", Shown<ConjugatedEntryDataContainer>());
			entry.SetValue(data.Words.Get("K00200"));
			Assert.False(table.gameObject.activeSelf);
			Object.DestroyImmediate(panel);
		}
	
		[Fact]
		public void FormsUnlockThroughTheUnlockerAndTheCommandWithOneMessageAFrameAndAreSaved()
		{
			NoMessageOnScreen();
			using var data = new GameData().Start();
			var saved = data.ConjugationSaved;
			// The holder gets an empty default form list before Load. After the unlocker below
			// runs, the count is therefore 1.
			Fill(saved, ("_defaultValue", new SerializableConjugationSaveData { V = new string[0] })).Load(Slot());
			var blueprint = NewBlueprint("Conjugation");
			var feedback = Add<ConjugationUnlockedFeedbackView>(null, "Feedback", ("_microMessage", blueprint), ("_savedData", saved),
				("_singleConjugationTextUnlocked", GameText.FromText("New form!")), ("_multipleConjugationTextUnlocked", GameText.FromText("New forms!")));
			// The unlocker holds the te form. HasNoEffect is false until te is saved and true
			// afterwards, and saving te makes the verb's kv tag unlocked.
			var unlocker = Add<ConjugationFormUnlocker>(null, "LessonEnd", ("_saveData", saved), ("_conjugationFormData", data.Forms.Value.First(f => f.Key == "te")));
			PlayerLoop.RunFrames(1);

			Assert.False(unlocker.HasNoEffect());
			unlocker.Trigger(null);
			PlayerLoop.RunFrames(2);
			Assert.True(unlocker.HasNoEffect());
			Assert.True(saved.IsUnlocked(data.FormsByTag["kv"], data.Verb));
			Assert.Equal("New form!<br>(te<br>verb)", Shown(blueprint).Text);

			(data.Verb.name, data.NaAdjective.name) = ("Verb", "NaAdjective");
			var console = new DeveloperConsole(new IConsoleCommand[] { Asset<ConjugationUnlockCommand>(("_command", "unlockConjugation"), ("_savedData", saved),
				("_conjugationList", data.Forms)) });
			// Both a missing argument and an unknown key are rejected. The lookup is
			// case-sensitive: Te fails although te is listed.
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("unlockConjugation"));
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("unlockConjugation Te"));
			var logs = Logs.Capture(() => console.ProcessCommand("unlockConjugation -list"));
			Assert.Contains("\t- te  (Verb)", logs[0]);
			Assert.Contains("\t- noun_na  (NaAdjective)", logs[0]);
			// Listing unlocks nothing, so only the te form from the unlocker is saved.
			Assert.Equal(1, saved.Count);
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockConjugation noun_na"));
			// The argument all unlocks every form in data.Forms, which makes the saved count equal
			// to that list's length.
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("unlockConjugation all"));
			Assert.Equal(data.Forms.Value.Length, saved.Count);
			// One message for the forms of one frame, after the first one's time.
			PlayerLoop.RunFrames(80);
			// After both commands run in one frame, only the plural text is shown, with no form
			// details.
			Assert.Equal("New forms!", Shown(blueprint).Text);

			// The next start reads the unlocked forms back.
			var next = Asset<ConjugationSaveDataHolder>(("_saveFileName", "conjugation"), ("_allConjugatedForms", data.Forms));
			next.Load("slot");
			Assert.Equal(data.Forms.Value.Length, next.Count);
			Object.DestroyImmediate(feedback.gameObject);
			Object.DestroyImmediate(unlocker.gameObject);
		}
	}
}
