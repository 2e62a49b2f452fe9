/*
 * Builds the lock popup hierarchy in code and wires each view component to the shared Current
 * variable, the UIScreen and the dial containers through SerializedFields.Set. It exposes the
 * buttons, texts and audio source so view tests can click and read them. The root stays inactive
 * while components are added and is activated only at the end, followed by one frame, so every
 * component starts with its fields set. Open makes a puzzle current before opening the screen.
 * Code reads the code as the player sees it, and Dispose tears the popup down before deleting the
 * temporary data folder.
 */
using System;
using Puzzles;
using Tests.Puzzles;
using Tests.Tools;
using TMPro;
using Tools;
using UIFlow;
using UITools.Animation;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tests.PuzzlesViews
{
	/// <summary>
	/// The lock popup as its prefab holds it: the screen displayer and audio source at the root, the
	/// shaken content with the feedback handler, the lock (answer provider, validator, dial setup, validate
	/// button) with its dials (value text, up and down buttons), and the clue image and text.
	/// </summary>
	internal sealed class PuzzlePopupScene : IDisposable
	{
		/// <summary>
		/// Disposed last in Dispose, after the popup is gone.
		/// </summary>
		private readonly TempDataFolder _folder = new TempDataFolder();

		public readonly PuzzleReactiveVariable Current = PuzzleAssets.Current();
		public readonly UIScreen Screen;
		/// <summary>
		/// Clip names equal these keys, which is what the feedback tests compare played sounds
		/// against.
		/// </summary>
		public readonly GameSound SuccessSound = NewSound("puzzle044-success");
		public readonly GameSound WrongSound = NewSound("puzzle044-wrong");
		public readonly GameObject Root;
		public readonly GameObject Content;
		public readonly AudioSource Audio;
		public readonly GameObject[] Dials;
		public readonly TMP_Text[] DialTexts;
		public readonly Button[] Ups;
		public readonly Button[] Downs;
		public readonly Button Validate;
		public readonly Image ClueImage;
		public readonly TMP_Text ClueText;

		public PuzzlePopupScene(int dials)
		{
			Screen = ScriptableObject.CreateInstance<UIScreen>();
			Screen.name = "LockPopup";
			SerializedFields.Set(Screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(Screen, "_stack", ScriptableObject.CreateInstance<UIScreenStack>());

			Root = new GameObject("LockPopup", typeof(RectTransform));
			Root.SetActive(false);
			Audio = Root.AddComponent<AudioSource>();
			Content = Child(Root, "Content");
			var fade = Content.AddComponent<FadeAnimator>();
			Content.AddComponent<ShakingAnimator>();
			var feedback = Content.AddComponent(PuzzleAssets.GameType("Puzzles.Views.PuzzleScreenFeedbackHandler"));
			SerializedFields.Set(feedback, "_successSound", SuccessSound);
			SerializedFields.Set(feedback, "_wrongSound", WrongSound);
			var displayer = Root.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", Screen);
			SerializedFields.Set(displayer, "_content", Content);
			SerializedFields.Set(displayer, "_animators", new BasicReversedAnimator[] { fade });

			var lockGo = Child(Content, "Lock");
			Dials = new GameObject[dials];
			DialTexts = new TMP_Text[dials];
			Ups = new Button[dials];
			Downs = new Button[dials];
			// One array shared by the provider and the instantier, so the dials the instantier
			// sets up are the ones whose answer is joined.
			var containers = new CombinationLockBlockDataContainer[dials];
			for (int i = 0; i < dials; i++)
			{
				Dials[i] = Child(lockGo, "Dial" + i);
				containers[i] = Dials[i].AddComponent<CombinationLockBlockDataContainer>();
				var text = Child(Dials[i], "Value");
				DialTexts[i] = text.AddComponent<TextMeshProUGUI>();
				text.AddComponent(PuzzleAssets.GameType("Puzzles.Views.CombinationLockBlockTextView"));
				// Each dial gets its own up and down buttons as children, so a button turns only
				// the dial it sits under.
				Ups[i] = DialButton(Dials[i], "Up", true);
				Downs[i] = DialButton(Dials[i], "Down", false);
			}
			var provider = lockGo.AddComponent(PuzzleAssets.GameType("Puzzles.CombinationLockAnswerProvider"));
			SerializedFields.Set(provider, "_blocks", containers);
			// The validator and the instantier both follow Current, so making a puzzle current
			// lays out the dials and sets what Validate checks against.
			SerializedFields.Set(lockGo.AddComponent<PuzzleValidator>(), "_currentPuzzle", Current);
			var instantier = lockGo.AddComponent(PuzzleAssets.GameType("Puzzles.Views.CombinationLockBlocksInstantier"));
			SerializedFields.Set(instantier, "_currentPuzzle", Current);
			SerializedFields.Set(instantier, "_blocks", containers);
			var validate = Child(lockGo, "Validate");
			Validate = validate.AddComponent<Button>();
			validate.AddComponent(PuzzleAssets.GameType("Puzzles.Views.PuzzleValidateAnswerButton"));

			var image = Child(Content, "ClueImage");
			ClueImage = image.AddComponent<Image>();
			SerializedFields.Set(image.AddComponent(PuzzleAssets.GameType("Puzzles.Views.PuzzleImageView")), "_currentPuzzle", Current);
			var clue = Child(Content, "ClueText");
			ClueText = clue.AddComponent<TextMeshProUGUI>();
			SerializedFields.Set(clue.AddComponent(PuzzleAssets.GameType("Puzzles.Views.PuzzleTextView")), "_currentPuzzle", Current);

			Root.SetActive(true);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>What the puzzle's world object does on interaction: the puzzle is made current, then its popup opens.</summary>
		public void Open(PuzzleData puzzle)
		{
			Current.SetValue(puzzle, false);
			Screen.OpenWithReplace();
			// Two frames let the screen's opening and the views' updates settle before the test
			// reads the dials.
			PlayerLoop.RunFrames(2);
		}

		public string Code()
		{
			var code = "";
			// Joins only the dials active in the hierarchy, in index order; with four dials, the
			// last hidden and the rest showing 1, 2, 3, the code is "123".
			for (int i = 0; i < Dials.Length; i++)
				if (Dials[i].activeInHierarchy)
					code += DialTexts[i].text;
			return code;
		}

		private static Button DialButton(GameObject dial, string name, bool isUp)
		{
			var go = Child(dial, name);
			var button = go.AddComponent<Button>();
			SerializedFields.Set(go.AddComponent(PuzzleAssets.GameType("Puzzles.Views.CombinationLockIncrementChoiceButton")), "_isUp", isUp);
			return button;
		}

		private static GameSound NewSound(string key)
		{
			// 4410 samples at 44100 Hz on one channel make a 0.1 second clip, registered under the
			// same name as its key.
			Addressables.Register(key, AudioClip.Create(key, 4410, 1, 44100, false));
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			return sound;
		}

		private static GameObject Child(GameObject parent, string name)
		{
			// A RectTransform so every child lays out as UI under the popup.
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		public void Dispose()
		{
			// Destroy is deferred, so a frame runs before the data folder is removed.
			Object.Destroy(Root);
			PlayerLoop.RunFrames(1);
			_folder.Dispose();
		}
	}
}
