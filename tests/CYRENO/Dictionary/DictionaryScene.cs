using System;
using System.Linq;
using InputSystemTools.Views;
using TMPro;
using Tests.Tooltips;
using Tooltips;
using UIFlow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tests.CYRENO.Dictionary
{
	/// <summary>
	/// What the word book, Kanjidex and kana screens hold, built in code: objects under a parent, the game's
	/// components and assets with their fields set, a screen whose displayer opens it, a recycling list whose
	/// row prefab the given action builds, texts with links and their tooltips, and the clicks that reach them.
	/// </summary>
	internal static class DictionaryScene
	{
		/// <summary>
		/// An object under the parent; its components wake once it is there.
		/// </summary>
		public static GameObject Node(string name, GameObject parent = null, params Type[] components)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			foreach (var type in components)
				go.AddComponent(type);
			go.SetActive(true);
			return go;
		}

		/// <summary>
		/// A child with the component, its fields set as the scene sets them (with a TMP text for a text view, a
		/// Button for a button, a Toggle for a toggle). Added to an inactive parent, it wakes when the parent does.
		/// </summary>
		public static T Add<T>(GameObject parent, string name, params (string Field, object Value)[] fields) where T : Component
			=> (T)Add(typeof(T), parent, name, fields);

		public static Component Add(Type type, GameObject parent, string name, params (string Field, object Value)[] fields)
		{
			var go = Node(name, parent);
			go.SetActive(false);
			if (typeof(global::TextTools.BasicText).IsAssignableFrom(type) || type.Name.EndsWith("Text") || type.Name.EndsWith("TextView"))
				go.AddComponent<TextMeshProUGUI>();
			if (typeof(global::UITools.BasicButton).IsAssignableFrom(type))
				go.AddComponent<Button>();
			if (typeof(global::UITools.BasicToggle).IsAssignableFrom(type))
				go.AddComponent<Toggle>();
			var component = Fill(go.AddComponent(type), fields);
			go.SetActive(true);
			return component;
		}

		public static T Fill<T>(T target, params (string Field, object Value)[] fields) where T : Object
		{
			foreach (var (field, value) in fields)
				SerializedFields.Set(target, field, value);
			return target;
		}

		public static T Asset<T>(params (string Field, object Value)[] fields) where T : ScriptableObject => Fill(ScriptableObject.CreateInstance<T>(), fields);

		/// <summary>
		/// The screen a displayer on the root shows; Open() puts it in its stack.
		/// </summary>
		public static UIScreen Screen(GameObject root)
		{
			var screen = Asset<UIScreen>(("_layer", ScriptableObject.CreateInstance<UIScreenLayer>()), ("_stack", ScriptableObject.CreateInstance<UIScreenStack>()));
			Fill(root.AddComponent<UIScreenDisplayer>(), ("_screen", screen), ("_content", Node("Content", root)),
				("_animators", new global::UITools.Animation.BasicReversedAnimator[0]));
			return screen;
		}

		/// <summary>
		/// A recycling list under the parent, its rows instances of a prefab built by the given action.
		/// </summary>
		public static RecyclingListView List(GameObject parent, Action<GameObject> row, params Type[] listComponents)
		{
			var prefab = Prefabs.Create("Row");
			prefab.AddComponent<RecyclingListViewItem>();
			row(prefab);
			var list = Node("List", parent, typeof(RecyclingListView)).GetComponent<RecyclingListView>();
			list.gameObject.SetActive(false);
			list.ChildObj = prefab.GetComponent<RecyclingListViewItem>();
			foreach (var type in listComponents)
				list.gameObject.AddComponent(type);
			list.gameObject.SetActive(true);
			return list;
		}

		public static GameObject[] Rows(RecyclingListView list) => Enumerable.Range(0, list.RowCount).Select(i => list.GetRowItem(i).gameObject).ToArray();

		/// <summary>
		/// A save slot on the file system of the data folder the test set, as the save manager's start gives.
		/// </summary>
		public static string Slot()
		{
			global::Tools.SaveStorage.SetCurrent(new global::Tools.FileSystemSaveStorage());
			return "slot";
		}

		public static string Text(Component component) => component.GetComponent<TMP_Text>().text;

		public static void Click(Component component) => component.GetComponent<Button>().onClick.Invoke();

		/// <summary>
		/// A pointer click on the object, delivered to each of its click handlers as the EventSystem does.
		/// </summary>
		public static void PointerClick(Component component)
			=> ExecuteEvents.Execute(component.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

		/// <summary>
		/// A text with its links, their selector and the opener of their tooltips (its fields and the tooltip's blueprint).
		/// </summary>
		public static TMP_Text Linked(string text, TooltipPrefab tooltip, Type opener, params (string Field, object Value)[] fields)
		{
			var linked = Add<TextMeshProUGUI>(null, "Text", ("m_text", text));
			linked.gameObject.SetActive(false);
			linked.gameObject.AddComponent<TMPLinkSelector>();
			Fill(linked.gameObject.AddComponent(opener), fields.Append(("_tooltip", tooltip.Blueprint)).ToArray());
			linked.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
			return linked;
		}

		/// <summary>
		/// A click on the first letter of the link with that id.
		/// </summary>
		public static void ClickLink(TMP_Text text, string id)
		{
			text.ForceMeshUpdate();
			var link = text.textInfo.linkInfo.First(l => l.GetLinkID() == id);
			var character = text.textInfo.characterInfo[link.linkTextfirstCharacterIndex];
			var point = text.transform.TransformPoint((character.bottomLeft + character.topRight) / 2f);
			text.GetComponent<TMPLinkSelector>().OnPointerClick(new PointerEventData(EventSystem.current) { position = point });
			PlayerLoop.RunFrames(4);
		}

		/// <summary>
		/// A part (Title, Text) of the tooltip of that prefab on screen.
		/// </summary>
		public static string Tooltip(string prefab, string part) => TooltipPrefab.Text(TooltipPrefab.Find(TooltipManager.Instance.gameObject, prefab + "(Clone)"), part);

		public static Type GameType(string name) => typeof(DictionaryEntry).Assembly.GetType(name, true);
	}
}
