/*
 * Builds answer widgets inside a DialogueScene and plays interactive dialogues through them. One
 * test covers an on-screen keyboard answer with its cheat button. The other covers a coin
 * selection with its confirm button, next to the displayer of answer buttons. Each widget object
 * is kept inactive while its components are added and their fields set, then activated. The
 * dialogue is then driven with TypeFully, button clicks and frames. A node reaches a widget
 * through the AnswerType asset set both on the node and on that widget.
 */
using System;
using System.Collections.Generic;
using Dialogue;
using InputSystemTools;
using InputSystemTools.VirtualKeyboards;
using Tests.Dialogue;
using Tests.InputSystemTools;
using TMPro;
using Tools;
using Tools2D.NPC;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Systems.SystemScene;

namespace Tests.CYRENO.Systems
{
	/// <summary>
	/// 081's answer widgets under 092's dialogue screen: the typed answer on the on-screen keyboard,
	/// the coins paid, the answer buttons.
	/// </summary>
	public class DialogueAnswerWidgetsTests
	{
		/// <summary>
		/// Makes a node whose key and text are both the given text, and sets its answer type and
		/// answers through serialized fields.
		/// </summary>
		private static DialogueNodeData Ask(AnswerType type, string text, params DialogueAnswer[] answers)
		{
			var node = DialogueScene.Node(text, text);
			Set(node, ("_answerType", type), ("_answers", answers));
			return node;
		}

		/// <summary>
		/// The Button is fetched after the given type is added, because it comes with that type.
		/// </summary>
		private static Button Button(GameObject parent, string name, Type type)
		{
			var go = DialogueScene.Child(parent, name);
			go.AddComponent(type);
			return go.GetComponent<Button>();
		}

		[Fact]
		public void TheKeyboardOpensOnTheLastTextATypedWordLeadsOnAWrongOneRetriesAndTheCheatAnswers()
		{
			using var scene = new DialogueScene();
			// An EventSystem and the keyboard prefab, registered with fresh input actions, are set
			// up for the on-screen keyboard. InputScene.Clear at the end clears the input setup.
			new GameObject("EventSystem").AddComponent<global::UnityEngine.EventSystems.EventSystem>();
			OnScreenKeyboardTests.RegisterPrefab(InputScene.NewActions());
			var typed = ScriptableObject.CreateInstance<AnswerType>();
			var go = DialogueScene.Child(scene.Root, "KeyboardAnswer");
			go.SetActive(false);
			var audio = go.AddComponent<AudioSource>();
			var view = go.AddComponent(DialogueScene.GameType("DialogueOnScreenKeyboardAnswerView"));
			// The view's mode type is nested and non-public, so it is built by reflection. A
			// single mode ties the typed answer type to the keyboard and is put into an array of
			// that type to fill _modes.
			var modeType = view.GetType().GetNestedType("KeyboardModeWithAnswerType", global::System.Reflection.BindingFlags.NonPublic);
			var mode = Activator.CreateInstance(modeType, true);
			modeType.GetField("AnswerType").SetValue(mode, typed);
			var modes = Array.CreateInstance(modeType, 1);
			modes.SetValue(mode, 0);
			Set(view, ("_modes", modes), ("_dialogueTyper", scene.Typer), ("_audioSource", audio), ("_correctSound", scene.CorrectSound),
				("_wrongSound", scene.WrongSound), ("_shakeAnimation", go.AddComponent<ShakingAnimator>()));
			var cheat = Button(go, "Cheat", DialogueScene.GameType("DialogueOnScreenKeyboardCheatButton"));
			go.SetActive(true);

			var end = DialogueScene.Node("End");
			// The second question answers kitten to end, or cat to no node.
			var second = Ask(typed, "And this?", DialogueScene.Answer("kitten", DialogueAnswerStatus.Default, end), DialogueScene.Answer("cat", DialogueAnswerStatus.Default, null));
			var first = Ask(typed, "What is it?");
			// The first question's only answer, cat, leads to the second question and has the
			// first question itself as its secondary node.
			SerializedFields.Set(first, "_answers", new[] { DialogueScene.Answer("cat", DialogueAnswerStatus.Default, second, secondary: first) });
			var wrongs = new List<(string, string)>();
			scene.Manager.StartInteractiveDialogueObservable(first, null).Subscribe();
			PlayerLoop.RunFrames(1);
			var keyboard = OnScreenVirtualKeyboard.Instance;
			keyboard.VirtualKeyboard.OnWrongAnswer.Subscribe(wrongs.Add);
			// The keyboard stays closed until the question's text has been typed out.
			Assert.False(keyboard.Active);
			scene.TypeFully();
			Assert.True(keyboard.Active);
			// The limit is 3, the length of cat, the question's only answer.
			Assert.Equal(3, keyboard.VirtualKeyboard.CharLimit.Value);
			Assert.True(cheat.gameObject.activeSelf);

			// A wrong word shakes, tells the right one (a single answer), and closing leads to the
			// answer's secondary node: here the question again.
			keyboard.VirtualKeyboard.SetValue("dog");
			keyboard.VirtualKeyboard.ValidateInput();
			PlayerLoop.RunFrames(2);
			// The wrong answer is reported as the pair of what was typed and the expected answer.
			Assert.Equal(new[] { ("dog", "cat") }, wrongs);
			// After a wrong answer, the cheat button is hidden.
			Assert.False(cheat.gameObject.activeSelf);
			scene.TypeFully();
			Assert.Same(first, scene.Current.Value);
			Assert.True(keyboard.Active);

			// Spaces around the word are dropped.
			keyboard.VirtualKeyboard.SetValue(" cat ");
			keyboard.VirtualKeyboard.ValidateInput();
			PlayerLoop.RunFrames(2);
			Assert.Same(second, scene.Current.Value);
			scene.TypeFully();
			// At the second question the limit is 6, which matches kitten, the first and longer of
			// its two answers.
			Assert.Equal(6, keyboard.VirtualKeyboard.CharLimit.Value);

			// The cheat answers in the player's place and leads to end, the node of kitten, and
			// the keyboard closes.
			cheat.onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.False(keyboard.Active);
			Assert.Same(end, scene.Finished.Value);
			// The sounds come in this order: the wrong dog, the right cat, then the cheat, which
			// plays the correct sound as well.
			Assert.Equal(new[] { "dialogue070-wrong", "dialogue070-correct", "dialogue070-correct" }, audio.OneShots.ConvertAll(c => c.name));
			InputScene.Clear();
		}

		[Fact]
		public void CoinsAddUpToThePriceThatConfirmPaysAndTheAnswerButtonsShowWithAnNPC()
		{
			using var scene = new DialogueScene();
			var paying = ScriptableObject.CreateInstance<AnswerType>();
			var blocks = ScriptableObject.CreateInstance<AnswerType>();
			var yen = ScriptableObject.CreateInstance<Currency>();
			SerializedFields.Set(yen, "_symbol", "¥");
			// The NPC container on the root decides whether the buttons' content shows: it is
			// hidden before an NPC is set and shown once one is.
			var npc = scene.Root.AddComponent<NPCReactiveDataContainer>();
			var buttons = DialogueScene.Child(scene.Root, "Buttons");
			var buttonsContent = DialogueScene.Child(buttons, "Content");
			var displayer = buttons.AddComponent<ButtonsInDialogueDisplayer>();
			// The displayer gets the blocks type as _putSentenceInOrder. A node with that type
			// hides its content, as the last lines check.
			Set(displayer, ("_putSentenceInOrder", blocks), ("_content", buttonsContent));

			var go = DialogueScene.Child(scene.Root, "Money");
			go.SetActive(false);
			var view = go.AddComponent<DialogueMoneySelectionAnswerView>();
			Set(view, ("_dialogueTyper", scene.Typer), ("_answerType", paying));
			SerializedFields.Set(go.GetComponent<MoneyToPayInDialogueDataContainer>(), "_currency", yen);
			var total = DialogueScene.Child(go, "Total").AddComponent<TextMeshProUGUI>();
			total.gameObject.AddComponent<MoneyToPayInDialogueTextView>();
			(Button, Button) Coin(int value, int max)
			{
				var coin = DialogueScene.Child(go, "Coin" + value);
				var element = coin.AddComponent<DialogueMoneyElementDataContainer>();
				Set(element, ("_value", value), ("_maxValue", max));
				var add = Button(coin, "Add", DialogueScene.GameType("AddMoneyToDialogueButton"));
				// Both buttons are AddMoneyToDialogueButton. The second becomes a remove button by
				// setting _remove while the object is still inactive.
				var remove = Button(coin, "Remove", DialogueScene.GameType("AddMoneyToDialogueButton"));
				SerializedFields.Set(remove.GetComponent(DialogueScene.GameType("AddMoneyToDialogueButton")), "_remove", true);
				return (add, remove);
			}
			// The 100 coin holds up to 9, and the 10 coin has a max of 0.
			var (add100, remove100) = Coin(100, 9);
			var (add10, remove10) = Coin(10, 0);
			var confirm = Button(go, "Confirm", DialogueScene.GameType("ConfirmMoneyToPayInDialogueButton"));
			go.SetActive(true);

			var thanks = DialogueScene.Node("Thanks", "Thank you");
			var again = Ask(paying, "Again", DialogueScene.Answer("120", DialogueAnswerStatus.Default, thanks));
			// The price's answer of 120 leads to thanks, with again as its secondary node, and
			// again asks the same price.
			var price = Ask(paying, "It is 120 yen", DialogueScene.Answer("120", DialogueAnswerStatus.Default, thanks, secondary: again));
			var answers = new List<DialogueAnswerStatus>();
			scene.Data.OnDialogueAnswer.Subscribe(a => answers.Add(a.status));
			scene.Manager.StartInteractiveDialogueObservable(price, null).Subscribe();
			scene.TypeFully();
			PlayerLoop.RunFrames(8);
			Assert.True(go.activeSelf);
			Assert.False(buttonsContent.activeSelf);
			npc.SetValue(ScriptableObject.CreateInstance<NPCData>());
			Assert.True(buttonsContent.activeSelf);
			Assert.Equal("0 ¥", total.text);
			// At 0 ¥, confirm is off.
			Assert.False(confirm.interactable);

			// Each coin of 100 holds up to 9; 10 has no top and stays at 0 below.
			remove10.onClick.Invoke();
			add100.onClick.Invoke();
			Assert.Equal("100 ¥", total.text);
			// Confirming 100 against 120 is a wrong answer. The dialogue goes to the secondary
			// node, again, and the total resets to 0 ¥.
			confirm.onClick.Invoke();
			scene.TypeFully();
			PlayerLoop.RunFrames(8);
			Assert.Same(again, scene.Current.Value);
			Assert.Equal("0 ¥", total.text);
			// Removing a 100 coin at 0 loops round to its max: 9 × 100 = 900 ¥.
			remove100.onClick.Invoke();
			Assert.Equal("900 ¥", total.text);
			add100.onClick.Invoke();
			add100.onClick.Invoke();
			add10.onClick.Invoke();
			add10.onClick.Invoke();
			// Trace: two adds take the 100 coin from 9 past its top to 0 and then to 1. Two adds
			// on the 10 coin make 2, so the total is 100 + 20 = 120 ¥.
			Assert.Equal("120 ¥", total.text);
			confirm.onClick.Invoke();
			Assert.Same(thanks, scene.Current.Value);
			// The first confirm was recorded as Wrong, and the exact price as Correct, which also
			// led to thanks.
			Assert.Equal(new[] { DialogueAnswerStatus.Wrong, DialogueAnswerStatus.Correct }, answers);
			scene.TypeFully();
			// Once thanks is typed out, the money widget closes and the buttons' content shows
			// again.
			Assert.False(go.activeSelf);
			Assert.True(buttonsContent.activeSelf);
			scene.Continue.onClick.Invoke();
			PlayerLoop.RunFrames(10);

			// With the NPC still set, a node of the blocks answer type hides the buttons' content.
			scene.Manager.StartInteractiveDialogueObservable(Ask(blocks, "Order it"), null).Subscribe();
			PlayerLoop.RunFrames(1);
			Assert.False(buttonsContent.activeSelf);
		}
	}
}
