/*
 * Builds the character drawer prefab in code and registers it at the Resources path that
 * SingletonFromAsset loads from. It gives the tests one shared drawer: Drawer creates it on first
 * use, Fresh clears it between tests, and Displayer, Texture and Active read its displayers'
 * parts. Stroke data covers き and ゃ as kana and 一 as kanji. Any other character, such as 二, has no
 * data.
 */
using JapaneseCalligraphy;
using JapaneseCalligraphy.View;
using SVGMeshUnity;
using TMPro;
using Tools;
using UnityEngine;

namespace Tests.JapaneseCalligraphy
{
	/// <summary>
	/// The prefab "Singletons/JapaneseCharacterDrawer" as the game holds it: the drawer and two displayers,
	/// each a camera rendering into its texture with the stroke, mask and control-point views, and stroke data
	/// for a few characters. The singleton is loaded once and kept for every test.
	/// </summary>
	internal static class CalligraphyDrawer
	{
		/// <summary>
		/// A single parameters asset is shared by the drawer and every view, so tests can compute
		/// expected z steps and point radii from the same values.
		/// </summary>
		public static readonly GraphicsCharacterParameters Parameters = ScriptableObject.CreateInstance<GraphicsCharacterParameters>();

		/// <summary>
		/// The check below uses UnityEngine.Object's null comparison, so a destroyed drawer also
		/// counts as null and the prefab is registered and loaded again.
		/// </summary>
		private static JapaneseCharacterDrawer _drawer;

		// き: two strokes of 1 and 2 segments; ゃ: one stroke; 一: one stroke.
		private static readonly CharacterStrokes[] Kana =
		{
			Strokes("き", new[] { "M10,20 L50,20", "M10,40c10,0,20,0,40,0" }, new[] { new[] { (10, 20), (50, 20) }, new[] { (10, 40), (30, 40), (50, 40) } }),
			Strokes("ゃ", new[] { "M20,20 L20,60" }, new[] { new[] { (20, 20), (20, 60) } }),
		};

		/// <summary>
		/// Kanji data holds only 一, a single horizontal stroke ending at (90, 50).
		/// </summary>
		private static readonly CharacterStrokes[] Kanji =
		{
			Strokes("一", new[] { "M10,50 H90" }, new[] { new[] { (10, 50), (90, 50) } }),
		};

		public static JapaneseCharacterDrawer Drawer
		{
			get
			{
				if (_drawer == null)
				{
					// The prefab is registered before Instance is read, because the singleton
					// loads its asset from that path.
					Resources.Register("Singletons/JapaneseCharacterDrawer", CreatePrefab());
					_drawer = SingletonFromAsset<JapaneseCharacterDrawer>.Instance;
				}
				return _drawer;
			}
		}

		/// <summary>The drawer with every displayer cleared, as a test starts from.</summary>
		public static JapaneseCharacterDrawer Fresh()
		{
			// The order is Reset, control points off, then Hide. A frame then runs so that work
			// deferred by these calls finishes before the test begins.
			Drawer.Reset();
			Drawer.ShowControlPoints(false);
			Drawer.Hide();
			PlayerLoop.RunFrames(1);
			return Drawer;
		}

		/// <summary>
		/// Reads the drawer's private displayer array; only indices 0 and 1 exist, and any other
		/// index throws.
		/// </summary>
		public static GraphicCharacterDataContainer Displayer(int index)
			=> ((GraphicCharacterDataContainer[])SerializedFields.Get(Drawer, "_displayers"))[index];

		/// <summary>
		/// This is the render texture of the first Camera under the displayer, the texture the
		/// tests hand to the drawer and to RawImages.
		/// </summary>
		public static Texture Texture(GraphicCharacterDataContainer displayer) => displayer.GetComponentInChildren<Camera>().targetTexture;

		/// <summary>The active pooled children under the displayer's child of that name.</summary>
		public static GameObject[] Active(GraphicCharacterDataContainer displayer, string child)
		{
			var list = new System.Collections.Generic.List<GameObject>();
			// Only direct children of the named child are scanned, and activeSelf counts an object
			// even when a parent is inactive; Find returns null for an unknown name.
			foreach (Transform t in displayer.transform.Find(child))
			{
				if (t.gameObject.activeSelf)
					list.Add(t.gameObject);
			}
			return list.ToArray();
		}

		private static CharacterStrokes Strokes(string character, string[] paths, (int x, int y)[][] points)
		{
			// Each array of int tuples becomes an array of Vector2Int for one stroke, so the outer
			// array holds one entry per stroke.
			var cp = new StrokeControlPoints[points.Length];
			for (var i = 0; i < points.Length; i++)
			{
				cp[i] = new StrokeControlPoints { p = System.Array.ConvertAll(points[i], p => new Vector2Int(p.x, p.y)) };
			}
			return new CharacterStrokes { character = character, strokes = paths, cp = cp };
		}

		private static GameObject CreatePrefab()
		{
			// The stroke and control-point pieces get an SVGMesh, and the mask piece only a mesh
			// filter and renderer. Each control point also carries a TextMeshPro label child.
			var stroke = Prefabs.Create("Stroke");
			stroke.AddComponent<MeshFilter>();
			stroke.AddComponent<MeshRenderer>();
			stroke.AddComponent<SVGMesh>();

			var mask = Prefabs.Create("Mask");
			mask.AddComponent<MeshFilter>();
			mask.AddComponent<MeshRenderer>();

			var point = Prefabs.Create("ControlPoint");
			point.AddComponent<MeshFilter>();
			point.AddComponent<MeshRenderer>();
			point.AddComponent<SVGMesh>();
			var label = new GameObject("Label");
			label.transform.SetParent(point.transform);
			label.AddComponent<TextMeshPro>();

			var kanaData = ScriptableObject.CreateInstance<GraphicsKanaData>();
			kanaData.SetData(Kana);
			var kanjiData = ScriptableObject.CreateInstance<GraphicsCharacterData>();
			kanjiData.SetData(Kanji);

			var root = Prefabs.Create("JapaneseCharacterDrawer");
			var drawer = root.AddComponent<JapaneseCharacterDrawer>();
			// Two displayers are built, each with its own camera, render texture and three pooled
			// views.
			var displayers = new GraphicCharacterDataContainer[2];
			for (var i = 0; i < displayers.Length; i++)
			{
				var displayerGo = new GameObject("Displayer" + i);
				displayerGo.transform.SetParent(root.transform);
				displayers[i] = displayerGo.AddComponent<GraphicCharacterDataContainer>();
				// _index is set to the displayer's position, and AnimateObservable reports that
				// index in the tests.
				SerializedFields.Set(displayers[i], "_index", i);
				var cameraGo = new GameObject("Camera");
				cameraGo.transform.SetParent(displayerGo.transform);
				// The 256x256 render texture has a 24-bit depth buffer.
				cameraGo.AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 24);
				AddPooledView<GraphicCharacterView>(displayerGo, "Strokes", stroke);
				AddPooledView<GraphicCharacterAnimationView>(displayerGo, "Masks", mask);
				AddPooledView<CharacterControlPointsView>(displayerGo, "ControlPoints", point);
			}

			SerializedFields.Set(drawer, "_parameters", Parameters);
			// The kana asset is stored through its GraphicsCharacterData base type, the type of
			// the field it fills.
			SerializedFields.Set(drawer, "_kanaStrokesData", (GraphicsCharacterData)kanaData);
			SerializedFields.Set(drawer, "_kanjiStrokesData", kanjiData);
			SerializedFields.Set(drawer, "_displayers", displayers);
			return root;
		}

		/// <summary>
		/// The pool's container is the holder object itself, so pooled instances become its
		/// children, the children that Active scans by name.
		/// </summary>
		private static void AddPooledView<T>(GameObject displayer, string name, GameObject prefab) where T : MonoBehaviour
		{
			var go = new GameObject(name);
			go.transform.SetParent(displayer.transform);
			var pool = go.AddComponent<PrefabBasedPoolHandler>();
			SerializedFields.Set(pool, "_prefab", prefab);
			SerializedFields.Set(pool, "_container", go);
			var view = go.AddComponent<T>();
			SerializedFields.Set(view, "_parameters", Parameters);
		}
	}
}
