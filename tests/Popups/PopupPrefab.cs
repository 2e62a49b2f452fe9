/*
 * Builds in code the assets a popup needs: a screen with its own layer and stack, and a prefab
 * with a Content child. Content holds named parts carrying the popup views, and the blueprint
 * points at that prefab. The static helpers find parts by GameObject name, including inactive
 * ones, then read their text or click their buttons. Tests refer to parts only by these names, so
 * a renamed child here must also be renamed in the tests.
 */
using System.Linq;
using Popups;
using Popups.Views;
using TMPro;
using UIFlow;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Popups
{
	/// <summary>
	/// What the popup assets hold: a screen on its own stack and layer, and a blueprint whose prefab
	/// carries PopupModelContainer and UIScreenDisplayer on its root and the 080 views in its content
	/// (title, description, image, confirm/cancel/footer buttons with their labels, background).
	/// </summary>
	internal sealed class PopupPrefab
	{
		public readonly UIScreenStack Stack;
		public readonly UIScreen Screen;
		public readonly PopupBlueprint Blueprint;

		/// <summary>
		/// Each instance creates new layer, stack, screen and blueprint objects, so each test has
		/// its own IsInStack state.
		/// </summary>
		public PopupPrefab(string name = "Popup")
		{
			var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
			Stack = ScriptableObject.CreateInstance<UIScreenStack>();
			Screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(Screen, "_layer", layer);
			SerializedFields.Set(Screen, "_stack", Stack);

			var root = Prefabs.Create(name);
			var content = Child(root, "Content");
			Child(content, "Background").AddComponent<PopupBackgroundActionButton>();
			// The text component is added first, and the view goes on the same object.
			Child(content, "Title").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TitleTextView>();
			Child(content, "Description").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<DescriptionTextView>();
			Child(content, "Image").AddComponent<ImageView>();
			Button<ConfirmationActionButton, ConfirmButtonDisplayView, ConfirmationButtonTextView>(content, "Confirm");
			Button<CancelActionButton, CancelButtonDisplayView, CancelButtonTextView>(content, "Cancel");
			Button<FooterActionButton, FooterButtonDisplayView, FottoerButtonTextView>(content, "Footer");
			root.AddComponent<PopupModelContainer>();
			var displayer = root.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", Screen);
			SerializedFields.Set(displayer, "_content", content);
			SerializedFields.Set(displayer, "_animators", new global::UITools.Animation.BasicReversedAnimator[0]);

			Blueprint = ScriptableObject.CreateInstance<PopupBlueprint>();
			// The shown popup is made from this prefab, and showing the same blueprint again
			// reuses that popup.
			SerializedFields.Set(Blueprint, "_popupPrefab", root);
		}

		private static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>
		/// Each button part gets its action and display components, plus a Label child that carries
		/// the text and its label view. Label reads that child.
		/// </summary>
		private static void Button<TAction, TDisplay, TLabel>(GameObject content, string name)
			where TAction : Component where TDisplay : Component where TLabel : Component
		{
			var button = Child(content, name);
			button.AddComponent<TAction>();
			button.AddComponent<TDisplay>();
			Child(button, "Label").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TLabel>();
		}

		/// <summary>
		/// Includes inactive parts, so hidden parts can still be checked. First throws when no name
		/// matches, and it returns the earliest match, which is why Label searches inside the
		/// button for "Label".
		/// </summary>
		public static GameObject Find(GameObject popup, string name)
			=> popup.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

		/// <summary>
		/// A part counts as hidden when it or any parent, such as Content, is inactive.
		/// </summary>
		public static bool IsShown(GameObject popup, string name) => Find(popup, name).activeInHierarchy;

		public static string Text(GameObject popup, string name) => Find(popup, name).GetComponent<TMP_Text>().text;

		public static string Label(GameObject popup, string button) => Find(Find(popup, button), "Label").GetComponent<TMP_Text>().text;

		public static void Click(GameObject popup, string name) => Find(popup, name).GetComponent<Button>().onClick.Invoke();
	}
}
