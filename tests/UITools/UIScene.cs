using System;
using UITools;
using UnityEngine;
using Xunit;

namespace Tests.UITools
{
	/// <summary>
	/// What the UI scenes hold, built in code: UI objects with a RectTransform, a root canvas, the part's
	/// internal components (option toggles and sliders, some buttons) added by their type name, and the
	/// centre line of the line meshes that UI drawers build.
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

		public static GameObject NewUIObject(string name, Transform parent, Vector2 size)
		{
			var go = NewUIObject(name, parent);
			((RectTransform)go.transform).sizeDelta = size;
			return go;
		}

		/// <summary>
		/// The root of a screen: an 800 x 600 canvas.
		/// </summary>
		public static GameObject NewCanvas()
		{
			var root = NewUIObject("Canvas", null, new Vector2(800f, 600f));
			root.AddComponent<Canvas>();
			return root;
		}

		/// <summary>
		/// The centre line of a thick segment: its vertices come in pairs across the line (1a, 2a, 1b, 2b).
		/// </summary>
		public static Vector2 Middle(CanvasRenderer mesh, int first)
		{
			var a = mesh.vertices[first].position;
			var b = mesh.vertices[first + 1].position;
			return new Vector2((a.x + b.x) / 2f, (a.y + b.y) / 2f);
		}

		public static void AssertNear(Vector2 expected, Vector2 actual)
		{
			Assert.True(Vector2.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");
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
