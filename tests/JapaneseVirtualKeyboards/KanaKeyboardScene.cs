using InputSystemTools;
using InputSystemTools.VirtualKeyboards;
using Japanese.VirtualKeyboards;
using TMPro;
using Tests.InputSystemTools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests.JapaneseVirtualKeyboards
{
	/// <summary>
	/// The kana keyboard as its prefab holds it: the 049 keyboard and its typed data with the kana
	/// data on the root; the か and は flick keys, the dakuten key, the flick popup (five slots in a
	/// grid), the hiragana/katakana switch and an object shown only in katakana mode. The scene's
	/// UINavigator is there, as the keys reselect through it.
	/// </summary>
	internal sealed class KanaKeyboardScene
	{
		public readonly GameObject Root;
		public readonly GameObject Navigator;
		public readonly VirtualKeyboardInputData Data;
		public readonly VirtualKeyboardKanaDataContainer Kana;
		public readonly KeyboardKanaKey Ka;
		public readonly KeyboardKanaKey Ha;
		public readonly KeyboardDakutenKey Dakuten;
		public readonly GameObject PopupContent;
		public readonly KeyboardMultiKanaKey[] Slots = new KeyboardMultiKanaKey[5];
		public readonly Toggle Switch;
		public readonly GameObject KatakanaOnly;

		public KanaKeyboardScene()
		{
			if (EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>();
			var actions = InputScene.NewActions();
			Navigator = new GameObject("UINavigator");
			Navigator.SetActive(false);
			var navigator = Navigator.AddComponent<UINavigator>();
			SerializedFields.Set(navigator, "_confirmAction", InputScene.Ref(actions, "UI/Submit"));
			SerializedFields.Set(navigator, "_navigationMoveAction", InputScene.Ref(actions, "UI/Navigate"));
			Navigator.SetActive(true);

			Root = new GameObject("KanaKeyboard", typeof(RectTransform));
			Root.SetActive(false);
			Data = Root.AddComponent<VirtualKeyboardInputData>();
			Root.AddComponent<VirtualKeyboard>();
			Kana = Root.AddComponent<VirtualKeyboardKanaDataContainer>();

			Ka = KanaKey("Ka", 'か', 'カ', new Vector2(200f, 200f));
			Ha = KanaKey("Ha", 'は', 'ハ', new Vector2(400f, 200f));
			Dakuten = Child(Root, "Dakuten").AddComponent<KeyboardDakutenKey>();

			var popup = Child(Root, "Popup");
			var view = popup.AddComponent<KeyboardMultiKanaView>();
			PopupContent = Child(popup, "Grid");
			SerializedFields.Set(view, "_content", PopupContent);
			SerializedFields.Set(view, "_gridTransform", PopupContent.transform);
			// Slots around the grid's centre in their flick directions: centre, left, up, right, down.
			var offsets = new[] { Vector2.zero, new Vector2(-100f, 0f), new Vector2(0f, 100f), new Vector2(100f, 0f), new Vector2(0f, -100f) };
			for (int i = 0; i < Slots.Length; i++)
			{
				var slot = Child(PopupContent, "Slot " + i);
				slot.transform.localPosition = offsets[i];
				slot.AddComponent<CanvasGroup>();
				Child(slot, "Label").AddComponent<TextMeshProUGUI>();
				Slots[i] = slot.AddComponent<KeyboardMultiKanaKey>();
				SerializedFields.Set(Slots[i], "_index", i);
			}

			var switchObject = Child(Root, "Switch");
			Switch = switchObject.AddComponent<Toggle>();
			var switchKey = switchObject.AddComponent<KeyboardSwitchHiraganaKatakanaToggleKey>();
			SerializedFields.Set(switchKey, "_hiraganaText", Child(switchObject, "あ").AddComponent<TextMeshProUGUI>());
			SerializedFields.Set(switchKey, "_katakanaText", Child(switchObject, "ア").AddComponent<TextMeshProUGUI>());
			SerializedFields.Set(switchKey, "_selectedColor", Color.red);
			SerializedFields.Set(switchKey, "_normalColor", Color.white);

			KatakanaOnly = Child(Root, "KatakanaOnly");
			var displayer = KatakanaOnly.AddComponent(typeof(KeyboardKanaKey).Assembly.GetType("Japanese.VirtualKeyboards.KanaModeRelatedKeyDisplayer"));
			SerializedFields.Set(displayer, "_isKatakanaKey", true);

			Root.SetActive(true);
			PlayerLoop.RunFrames(2);
		}

		private KeyboardKanaKey KanaKey(string name, char hiragana, char katakana, Vector2 position)
		{
			var go = Child(Root, name);
			go.transform.localPosition = position;
			Child(go, "Label").AddComponent<TextMeshProUGUI>();
			var key = go.AddComponent<KeyboardKanaKey>();
			SerializedFields.Set(key, "_hiragana", hiragana);
			SerializedFields.Set(key, "_katakana", katakana);
			return key;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		public static string Label(Component key) => key.GetComponentInChildren<TMP_Text>(true).text;

		public static void Tap(Component key) => PointerInput.Click(key.gameObject);

		/// Two seconds: past the 0.9 s window in which a tap continues the multi-tap cycle.
		public static void WaitPastMultiTapWindow() => PlayerLoop.RunFrames(60);

		public void Destroy()
		{
			Object.Destroy(Root);
			Object.Destroy(Navigator);
			PlayerLoop.RunFrames(1);
		}
	}
}
