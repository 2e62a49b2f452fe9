/*
 * Drives story components through a StoryScene, with a TutorialScene or a DialogueScene beside it,
 * and checks what they show or save. Each component is built from its type name with its fields
 * set before it wakes. Frames are then run so it can start, and lessons, tutorial steps, dialogue
 * answers or button clicks are pushed through it. The `using` declarations dispose the scenes when
 * each test ends, and the StoryScene then destroys the root objects it made.
 */
using System.Linq;
using Dialogue;
using TMPro;
using Tools;
using UniRx;
using UnityEngine.UI;
using Main;
using Tests.Dialogue;
using Tests.Tutorial;
using Tools2D.NPC;
using Tools2D.Skin;
using Tutorial;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using static Tests.CYRENO.Story.StoryScene;

namespace Tests.CYRENO.Story
{
	/// <summary>
	/// The story's characters: the lesson's teacher, the tutorial's speaker, the names of the name
	/// table, the rival named after the player's choice, and the dialogues that ask for money or open
	/// the inventory.
	/// </summary>
	public class StoryCharactersTests
	{
		[Fact]
		public void NPCsComeFromTheLessonTheTutorialStepAndTheNameTable()
		{
			using var scene = new StoryScene();
			using var tutorial = new TutorialScene();
			var skin = new CharacterSkin();
			// The NPC carries the skin, so that the tutorial view below can be checked against it
			// by reference.
			var npc = Asset<NPCData>(("_key", "sensei"), ("_characterSkin", skin));
			var teacher = scene.Add("NPCDataSetterFromLesson");
			// The lesson passed in is the game data's first word lesson with its _npc field
			// overwritten. The setter puts that same NPC into the NPC container, and setting a
			// null lesson clears it again.
			teacher.GetComponent<LessonReactiveDataContainer>().SetValue(Set(scene.Data.WordLessons[0], ("_npc", npc)));
			Assert.Same(npc, teacher.GetComponent<NPCReactiveDataContainer>().Value);
			teacher.GetComponent<LessonReactiveDataContainer>().SetValue(null);
			Assert.Null(teacher.GetComponent<NPCReactiveDataContainer>().Value);

			var speaker = scene.Add("TutorialStepNPCView").GetComponent<CharacterSkinDataContainer>();
			// One frame lets the new view start before the tutorial begins, so that it can see the
			// first step.
			PlayerLoop.RunFrames(1);
			var steps = new[] { TutorialScene.Step("Hello"), TutorialScene.Step("Bye") };
			// The first step's character wraps the NPC, so that NPC's skin is shown. The second
			// step uses a sprite-based character, which has no NPC, and the skin goes back to
			// null.
			SerializedFields.Set(steps[0], "_character", Asset<NPCTutorialCharacter>(("_npc", npc)));
			SerializedFields.Set(steps[1], "_character", ScriptableObject.CreateInstance<SpriteBasedTutorialCharacter>());
			tutorial.Manager.StartTutorial(TutorialScene.Tutorial("intro", steps));
			PlayerLoop.RunFrames(1);
			Assert.Same(skin, speaker.Value);
			tutorial.Manager.GoToNextStep();
			PlayerLoop.RunFrames(1);
			Assert.Null(speaker.Value);

			// A name of the table: its furigana, its link, its voice (a name without one is not playing, whatever its source plays); in a Japanese text, with the NPC style.
			var sensei = scene.Data.Names.Get<NPCNameModel>("Sensei");
			Assert.Equal("せんせい", sensei.Reading);
			Assert.StartsWith("<link=n:Sensei>先<space=-0.97em><voffset=1em><size=45%>せん</size>", sensei.GetText());
			// 4410 mono samples at 44100 Hz make a clip of a tenth of a second. Registering the
			// clip under Audio/NPCs/Sensei is what PlayAudio finds as the name's voice.
			var voice = AudioClip.Create("Sensei", 4410, 1, 44100, false);
			Addressables.Register("Audio/NPCs/Sensei", voice);
			var source = scene.Object().AddComponent<AudioSource>();
			sensei.PlayAudio(source);
			// OneShots records each clip played as a one-shot, so exactly one play of the voice is
			// expected.
			Assert.Equal(new[] { voice }, source.OneShots);
			var kinoko = scene.Data.Names.Get<NPCNameModel>("Kinoko");
			// No clip is registered for Kinoko.
			source.Play();
			kinoko.PlayAudio(source);
			Assert.False(kinoko.IsAudioBeingPlayed());
			// The Teacher entry's text holds both names in the NPC style, each wrapped in a link
			// named after its key, the same link that GetText gave for Sensei on its own.
			string text = scene.Data.JapaneseTexts.Get<JapaneseTextEntry>("Teacher").GetText();
			Assert.Contains("<style=NPC><link=n:Kinoko>キノコ</link></style>", text);
			Assert.Contains("<style=NPC><link=n:Sensei>先", text);
		}

		[Fact]
		public void AChoiceNamesTheRivalAndTheExactSumPaidOpensTheShop()
		{
			using var scene = new StoryScene();
			using var dialogue = new DialogueScene();
			// Save data under the key rival, which the setter writes the chosen name into.
			var rival = Tests.SaveSystem.SaveScene.NewSaveData<global::SaveSystem.CharacterNameSavedDataHolder>("rival", 0, null);
			var (ren, aki) = (DialogueScene.Node("Ren", "Ren it is."), DialogueScene.Node("Aki", "Aki it is."));
			// The setter watches the dialogue's Finished value and acts when the dialogue ends on
			// the Aki node. The name it saves comes from _localizedKey.
			scene.Add("RivalNameSetterBasedOnDialogueChoice", ("_characterNameSavedData", rival), ("_lastDialogue", dialogue.Finished),
				("_dialogueNodeTrigger", aki), ("_localizedKey", "Basic/Name"));
			PlayerLoop.RunFrames(1);
			dialogue.Manager.StartInteractiveDialogueObservable(dialogue.Question("Rival", "Your rival?",
				DialogueScene.Answer("Ren", DialogueAnswerStatus.Default, ren), DialogueScene.Answer("Aki", DialogueAnswerStatus.Default, aki)), null).Subscribe();
			dialogue.TypeFully();
			// Clicking the second answer button picks Aki. TypeFully and Continue then let that
			// node finish, so that Finished holds it.
			dialogue.Answers[1].GetComponent<Button>().onClick.Invoke();
			dialogue.TypeFully();
			dialogue.Continue.onClick.Invoke();
			PlayerLoop.RunFrames(2);
			// The saved name is the text for Basic/Name, which is Name here, and not the answer's
			// label Aki.
			Assert.Equal("Name", rival.CharacterName);

			// The pay dialogue: a 1000 and a 500 that loops after three, the sum, the confirm button.
			var money = ScriptableObject.CreateInstance<AnswerType>();
			var shop = DialogueScene.Node("Shop", "Have a look.");
			var inventory = scene.Screen();
			var pay = DialogueScene.Child(dialogue.Content, "Pay");
			// Pay is kept inactive while its components are added and their fields are set, so
			// that they wake with those fields in place.
			pay.SetActive(false);
			Set(pay.AddComponent<DialogueMoneySelectionAnswerView>(), ("_dialogueTyper", dialogue.Typer), ("_answerType", money));
			// The money container is fetched rather than added, because it comes onto the object
			// with the selection view.
			Set(pay.GetComponent<MoneyToPayInDialogueDataContainer>(), ("_currency", Asset<Currency>(("_symbol", "¥"))));
			// Each Button comes with the AddMoneyToDialogueButton type, and _remove makes it take
			// a coin away. Only remove buttons get the disabler, which turns interactable off when
			// no coin can be taken.
			Button AddButton(GameObject element, bool remove)
			{
				var button = DialogueScene.Child(element, remove ? "Remove" : "Add");
				Set(button.AddComponent(GameType("AddMoneyToDialogueButton")), ("_remove", remove));
				if (remove)
					button.AddComponent(GameType("RemoveMoneyButtonDisabler"));
				return button.GetComponent<Button>();
			}
			// The 1000 coin has a max of 0, meaning no top, so its remove cannot go below nought.
			// The 500 coin has a max of 3.
			var elements = new[] { (1000, 0), (500, 3) }.Select(v => Set(DialogueScene.Child(pay, "Coin").AddComponent<DialogueMoneyElementDataContainer>(),
				("_value", v.Item1), ("_maxValue", v.Item2))).ToArray();
			var (thousand, removeThousand) = (AddButton(elements[0].gameObject, false), AddButton(elements[0].gameObject, true));
			var removeFiveHundred = AddButton(elements[1].gameObject, true);
			TMP_Text Text(GameObject parent, string view)
			{
				var text = DialogueScene.Child(parent, view).AddComponent<TextMeshProUGUI>();
				text.gameObject.AddComponent(GameType(view));
				return text;
			}
			// The count text and the face text sit on the 500 coin, and the sum text sits on the
			// pay object.
			var (count, face) = (Text(elements[1].gameObject, "MoneyMultiplierTextView"), Text(elements[1].gameObject, "MoneyElementStaticValueTextView"));
			var sum = Text(pay, "MoneyToPayInDialogueTextView");
			var confirm = DialogueScene.Child(pay, "Confirm").AddComponent<Button>();
			confirm.gameObject.AddComponent(GameType("ConfirmMoneyToPayInDialogueButton"));
			pay.SetActive(true);
			// The opener sits under the dialogue root and pushes the inventory screen when an
			// answer leads to the shop node.
			scene.Add("InventoryDialoguePanelOpenerFromAnswer", dialogue.Root, ("_trigger", shop), ("_inventoryDialogueScreen", inventory));
			var price = DialogueScene.Node("Price", "That will be 2500.");
			// The money answer type is what matches this node to the pay widget. Its single
			// answer, 2500, leads to the shop.
			SerializedFields.Set(price, "_answerType", money);
			SerializedFields.Set(price, "_answers", new[] { DialogueScene.Answer("2500", DialogueAnswerStatus.Default, shop) });
			PlayerLoop.RunFrames(1);

			dialogue.Manager.StartInteractiveDialogueObservable(price, null).Subscribe();
			dialogue.TypeFully();
			Assert.True(pay.activeSelf);
			// At the start, confirm and the 1000's remove are off because nothing is chosen and
			// that coin is at nought. The looping 500's remove stays on.
			Assert.Equal((false, false, true), (confirm.interactable, removeThousand.interactable, removeFiveHundred.interactable));
			thousand.onClick.Invoke();
			// At nought, the looping coin's remove takes it to three.
			removeFiveHundred.onClick.Invoke();
			// Trace: one 1000 plus three 500s gives 1000 + 1500 = 2500, which matches the answer.
			// The sum is written with a thousands separator and the currency's symbol.
			Assert.Equal(("3", "500 ¥", "2,500 ¥"), (count.text, face.text, sum.text));
			Assert.True(confirm.interactable && removeThousand.interactable);
			Assert.False(inventory.IsInStack.Value);
			// Confirming the exact sum picks the 2500 answer. This moves the dialogue to the shop
			// node, whose opener pushes the inventory screen onto the stack.
			confirm.onClick.Invoke();
			Assert.True(inventory.IsInStack.Value);
			Assert.Same(shop, dialogue.Data.CurrentDialogue.Value);
		}
	}
}
