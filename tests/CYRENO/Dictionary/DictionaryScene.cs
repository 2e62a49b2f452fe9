using System;
using System.Linq;
using TMPro;
using UIFlow;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.CYRENO.Dictionary
{
	/// <summary>
	/// What the word book, Kanjidex and kana screens hold, built in code: objects under a parent, the
	/// game's components on them with their fields set, a screen whose displayer opens it, a recycling
	/// list whose row prefab carries the given components, and the texts and buttons the tests read.
	/// </summary>
	internal static class DictionaryScene
	{
		public static GameObject Node(string name, GameObject parent = null, params Type[] components)
		{
			// The components wake once the object is under its parent.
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
		/// A child with the component, its fields set as the scene sets them (a TMP text for a text
		/// view, a Button for a button). Added to an inactive parent, it wakes when the parent does.
		/// </summary>
		public static T Add<T>(GameObject parent, string name, params (string Field, object Value)[] fields) where T : Component
			=> (T)Add(typeof(T), parent, name, fields);

		public static Component Add(Type type, GameObject parent, string name, params (string Field, object Value)[] fields)
		{
			var go = Node(name, parent);
			bool wasActive = go.activeSelf;
			go.SetActive(false);
			if (typeof(global::TextTools.BasicText).IsAssignableFrom(type) || type.Name.EndsWith("Text") || type.Name.EndsWith("TextView"))
				go.AddComponent<TextMeshProUGUI>();
			if (typeof(global::UITools.BasicButton).IsAssignableFrom(type))
				go.AddComponent<Button>();
			if (typeof(global::UITools.BasicToggle).IsAssignableFrom(type))
				go.AddComponent<Toggle>();
			var component = go.AddComponent(type);
			foreach (var (field, value) in fields)
				SerializedFields.Set(component, field, value);
			go.SetActive(wasActive);
			return component;
		}

		/// <summary>
		/// The screen a displayer on the root shows; Open() puts it in its stack.
		/// </summary>
		public static UIScreen Screen(GameObject root)
		{
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", ScriptableObject.CreateInstance<UIScreenStack>());
			var displayer = root.AddComponent<UIScreenDisplayer>();
			SerializedFields.Set(displayer, "_screen", screen);
			SerializedFields.Set(displayer, "_content", Node("Content", root));
			SerializedFields.Set(displayer, "_animators", new global::UITools.Animation.BasicReversedAnimator[0]);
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
			var go = Node("List", parent);
			go.SetActive(false);
			var list = go.AddComponent<RecyclingListView>();
			list.ChildObj = prefab.GetComponent<RecyclingListViewItem>();
			foreach (var type in listComponents)
				go.AddComponent(type);
			go.SetActive(true);
			return list;
		}

		/// <summary>
		/// A save slot on the file system of the data folder the test set, as the save manager's start gives.
		/// </summary>
		public static string Slot()
		{
			global::Tools.SaveStorage.SetCurrent(new global::Tools.FileSystemSaveStorage());
			return "slot";
		}

		public static GameObject[] Rows(RecyclingListView list)
			=> Enumerable.Range(0, list.RowCount).Select(i => list.GetRowItem(i).gameObject).ToArray();

		public static string Text(Component component) => component.GetComponent<TMP_Text>().text;

		public static void Click(Component component) => component.GetComponent<Button>().onClick.Invoke();

		/// <summary>
		/// A pointer click on the object, delivered to each of its click handlers as the EventSystem does.
		/// </summary>
		public static void PointerClick(Component component) => UnityEngine.EventSystems.ExecuteEvents.Execute(component.gameObject,
			new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);

		public static Type GameType(string name) => typeof(DictionaryEntry).Assembly.GetType(name, true);
	}
}
