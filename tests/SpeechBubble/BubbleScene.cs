/*
 * Builds a speech-bubble prefab by hand and an NPC whose BubbleSpeaker spawns it. The prefab's
 * displayer opens and closes the Content child through a scale animator and checks the shared
 * UIScreenStack. The text view types into a TextTyper, the image view fills three image slots, and
 * the pause button swaps in PauseMaterial. Helpers find parts by name in the spawned bubble and
 * make line assets. Dispose destroys the NPC, runs a frame so the destruction takes effect, then
 * removes the temporary data folder.
 */
using System;
using SpeechBubble;
using Tests.Tools;
using TextTools;
using TMPro;
using Tools;
using UIFlow;
using UITools.Animation;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tests.SpeechBubble
{
	/// <summary>
	/// The speech-bubble prefab as the project builds it (displayer, content with a scale animator,
	/// the typed text, the image row and the pause button), a speaker that spawns it, and the line assets.
	/// </summary>
	internal sealed class BubbleScene : IDisposable
	{
		// The player loop advances time by 1/30 s per frame.
		public const int FramesPerSecond = 30;

		private readonly TempDataFolder _folder = new TempDataFolder();

		public readonly UIScreenStack Stack = ScriptableObject.CreateInstance<UIScreenStack>();
		public readonly Material PauseMaterial = new Material { name = "Paused" };
		public readonly GameObject Prefab;
		public readonly GameObject Npc;
		public readonly BubbleSpeaker Speaker;

		public BubbleScene(float triggerDelaySec = 0f, params BubbleDialogue[] defaultDialogues)
		{
			// The prefab is built before the NPC so the speaker can be given it.
			Prefab = NewPrefab();
			Npc = new GameObject("Npc");
			// The NPC stays inactive while the speaker's fields are set, so they are in place when
			// it is activated.
			Npc.SetActive(false);
			Speaker = Npc.AddComponent<BubbleSpeaker>();
			SerializedFields.Set(Speaker, "_prefab", Prefab);
			SerializedFields.Set(Speaker, "_deltaPosition", new Vector2(0.2f, 0.1f));
			SerializedFields.Set(Speaker, "_triggerDelaySec", triggerDelaySec);
			SerializedFields.Set(Speaker, "_defaultDialogues", new System.Collections.Generic.List<BubbleDialogue>(defaultDialogues));
			Npc.SetActive(true);
		}

		/// <summary>
		/// The view types are looked up by name in the game's assembly; passing true makes GetType
		/// throw when the name is not found.
		/// </summary>
		private static Type GameType(string name) => typeof(BubbleSpeaker).Assembly.GetType(name, true);

		private static GameObject Child(GameObject parent, string name)
		{
			// Each part gets a RectTransform because the bubble is UI.
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		private GameObject NewPrefab()
		{
			var root = Prefabs.Create("SpeechBubble");
			var content = Child(root, "Content");
			var textContent = Child(content, "TextContent");
			var text = Child(textContent, "Text");
			var images = Child(content, "ImagesContent");
			// Three slots; the images test shows a line with fewer images leaves the unused slots
			// inactive.
			var imageSlots = new[] { Child(images, "Image0"), Child(images, "Image1"), Child(images, "Image2") };
			var pause = Child(content, "Pause");

			var animator = content.AddComponent<ScaleAnimator>();
			text.AddComponent<TextMeshProUGUI>();
			var typer = text.AddComponent<TextTyper>();
			var textView = content.AddComponent(GameType("SpeechBubble.Views.SpeechBubbleTextView"));
			SerializedFields.Set(textView, "_content", textContent);
			SerializedFields.Set(textView, "_text", typer);
			var imageView = images.AddComponent(GameType("SpeechBubble.Views.SpeechBubbleImageView"));
			SerializedFields.Set(imageView, "_content", images);
			// Each slot's new Image is passed to the view in slot order.
			SerializedFields.Set(imageView, "_images", Array.ConvertAll(imageSlots, s => s.AddComponent<Image>()));
			pause.AddComponent<Image>();
			pause.AddComponent<Button>();
			pause.AddComponent(GameType("SpeechBubble.Views.SpeechBubblePauseToggleButton"));
			var switcher = pause.AddComponent(GameType("SpeechBubble.Views.SpeechBubblePausedMaterialSwitcher"));
			SerializedFields.Set(switcher, "_pauseMaterial", PauseMaterial);

			var displayer = root.AddComponent<SpeechBubbleDisplayer>();
			SerializedFields.Set(displayer, "_animations", new BasicReversedAnimator[] { animator });
			SerializedFields.Set(displayer, "_content", content);
			SerializedFields.Set(displayer, "_stack", Stack);
			// The bubble starts closed; Show opens it.
			content.SetActive(false);
			return root;
		}

		/// <summary>The bubble the speaker spawned, or null before its first line.</summary>
		public SpeechBubbleDisplayer Bubble => Npc.GetComponentInChildren<SpeechBubbleDisplayer>(true);

		/// <summary>
		/// Searches the spawned bubble, so call it only after a line has spawned one.
		/// </summary>
		public GameObject Part(string name) => Find(Bubble.transform, name);

		private static GameObject Find(Transform parent, string name)
		{
			// Depth-first: a child's own subtree is searched before its later siblings, the first
			// match wins, and the result is null when nothing matches.
			foreach (Transform child in parent)
			{
				if (child.name == name)
					return child.gameObject;
				var found = Find(child, name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Shown means Content is active on its own, whatever its parents are.
		/// </summary>
		public bool IsShown => Part("Content").activeSelf;

		public string TypedText => Part("Text").GetComponent<TMP_Text>().text;

		public static T Line<T>(float durationSec = 2.5f, GameSound sound = null) where T : BubbleDialogue
		{
			var line = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(line, "_durationSec", durationSec);
			// The sound is set only when one is given, wrapped in Optional.
			if (sound != null)
				SerializedFields.Set(line, "_sound", new Optional<GameSound>(sound));
			return line;
		}

		public static TextBubbleDialogue TextLine(string text, float durationSec = 2.5f, GameSound sound = null)
		{
			var line = Line<TextBubbleDialogue>(durationSec, sound);
			SerializedFields.Set(line, "_text", text);
			return line;
		}

		public void Dispose()
		{
			Object.Destroy(Npc);
			// A frame passes so the NPC and its bubble are destroyed before the folder goes.
			PlayerLoop.RunFrames(1);
			_folder.Dispose();
		}

	}
}
