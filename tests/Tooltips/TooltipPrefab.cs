using System.Linq;
using System.Reflection;
using TMPro;
using Tooltips;
using Tooltips.Views;
using UIFlow;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Tooltips
{
	/// <summary>
	/// What the tooltip assets hold: a screen on its own stack, and a blueprint whose prefab carries
	/// TooltipModelContainer, UIScreenDisplayer and the placement view on its root, and the 036 views
	/// (title, text, subtext, image, sound) in its panel.
	/// </summary>
	internal sealed class TooltipPrefab
	{
		public readonly UIScreen Screen;
		public readonly TooltipBlueprint Blueprint;

		public TooltipPrefab(string name = "Tooltip")
		{
			Screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(Screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(Screen, "_stack", ScriptableObject.CreateInstance<UIScreenStack>());

			var root = Prefabs.Create(name);
			var content = Child(root, "Content");
			var panel = Child(content, "Panel", typeof(RectTransform));
			var layout = panel.AddComponent<HorizontalLayoutGroup>();
			Child(panel, "Title").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TooltipTitleView>();
			Child(panel, "Text").AddComponent<TextMeshProUGUI>().gameObject.AddComponent(GameType("Tooltips.Views.TooltipTextView"));
			Child(panel, "SubText").AddComponent<TextMeshProUGUI>().gameObject.AddComponent<TooltipSubTextView>();
			Child(panel, "Image").AddComponent<TooltipImageView>();
			Child(content, "Sound").AddComponent<TooltipSoundHandler>();
			root.AddComponent<TooltipModelContainer>();
			var displayer = root.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", Screen);
			SerializedFields.Set(displayer, "_content", content);
			SerializedFields.Set(displayer, "_animators", new global::UITools.Animation.BasicReversedAnimator[0]);
			var positionner = root.AddComponent<TooltipPositionnerView>();
			SerializedFields.Set(positionner, "_tooltipTransform", panel.transform);
			SerializedFields.Set(positionner, "_horizontalLayout", layout);

			Blueprint = ScriptableObject.CreateInstance<TooltipBlueprint>();
			SerializedFields.Set(Blueprint, "_prefab", root);
		}

		private static GameObject Child(GameObject parent, string name, params System.Type[] components)
		{
			var child = new GameObject(name, components);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>
		/// What TooltipManager.Create does for its callers: a builder with an empty model on the
		/// manager's displayer, at the pointer position. (TooltipManager itself waits for the input
		/// parts: it reads the pointer through 049's InputUtils.)
		/// </summary>
		public static TooltipBuilder Create(TooltipDisplayer displayer, TooltipBlueprint blueprint, Vector2 pointer)
		{
			var builder = (TooltipBuilder)typeof(TooltipBuilder)
				.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)
				.Single()
				.Invoke(new object[] { new TooltipModel(), blueprint, displayer });
			return builder.SetClickPosition(pointer);
		}

		public static GameObject Find(GameObject tooltip, string name)
			=> tooltip.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

		public static bool IsShown(GameObject tooltip, string name) => Find(tooltip, name).activeInHierarchy;

		public static string Text(GameObject tooltip, string name) => Find(tooltip, name).GetComponent<TMP_Text>().text;

		private static System.Type GameType(string name) => typeof(TooltipDisplayer).Assembly.GetType(name);
	}
}
