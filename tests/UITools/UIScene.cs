using System;
using UITools;
using UnityEngine;

namespace Tests.UITools
{
	/// <summary>
	/// What the UI scenes hold, built in code: UI objects with a RectTransform, and the part's
	/// internal components (option toggles and sliders, some buttons) added by their type name.
	/// </summary>
	internal static class UIScene
	{
		public static GameObject NewUIObject(string name, Transform parent = null)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		public static Component AddPartComponent(GameObject go, string typeName)
		{
			Type type = typeof(BasicButton).Assembly.GetType(typeName, true);
			return go.AddComponent(type);
		}

		public static void Destroy(params GameObject[] objects)
		{
			foreach (var go in objects)
				UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}
	}
}
