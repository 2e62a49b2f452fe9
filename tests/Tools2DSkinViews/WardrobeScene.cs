/*
 * Builds a wardrobe screen over a fresh, loaded SkinAssets: two UI screens on one stack, and a
 * root holding the colour picker, the selection container, three category rows and a pooled item
 * list. Each row's data container reads the player skin save, the available skins and the
 * categories, and has an open button tied to the skin panel and a colour button tied to the colour
 * panel. The root and its children are created inactive; Open activates all of them and runs one
 * frame so their Start methods run with every field already set. Disposing the assets destroys the
 * root, since it is one of their tracked objects.
 */
using System;
using System.Linq;
using ColorPicker;
using Tests.Tools2DSkin;
using Tools;
using Tools2D.Skin;
using Tools2D.Skin.Views;
using UIFlow;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Tools2DSkinViews
{
	/// <summary>
	/// What the wardrobe screen holds: one row per category (body, hair, hat) with its open and colour
	/// buttons, the item list filled from a pool of item prefabs (a select button with its lock), the
	/// colour picker and the two panels on one screen stack, over the loaded skin saves.
	/// </summary>
	internal sealed class WardrobeScene : IDisposable
	{
		public readonly SkinAssets Assets = new SkinAssets();
		public readonly GameObject Root;
		public readonly SkinSelectionDataContainer Selection;
		public readonly HSVColorPickerDataContainer Picker;
		public readonly UIScreen SkinPanel, ColorPanel;
		public readonly SkinSelectionElementDataContainer[] Rows;
		public readonly GameObject Items;

		public WardrobeScene()
		{
			Assets.LoadAll();
			// Both panels share this stack.
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			SkinPanel = NewScreen(stack);
			ColorPanel = NewScreen(stack);

			Root = Assets.NewObject("Wardrobe");
			var pickerObject = Assets.NewObject("Picker", Root);
			Picker = pickerObject.AddComponent<HSVColorPickerDataContainer>();
			Selection = Root.AddComponent<SkinSelectionDataContainer>();
			SerializedFields.Set(Selection, "_colorPickerData", Picker);
			SerializedFields.Set(Selection, "_colorPickerScreen", ColorPanel);

			var rowsObject = Assets.NewObject("Rows", Root);
			// Rows[0] is body, Rows[1] is hair and Rows[2] is hat.
			Rows = new[] { "Body", "Hair", "Hat" }.Select(name => NewRow(rowsObject, name)).ToArray();

			Items = Assets.NewObject("Items", Root);
			var pool = Items.AddComponent<PrefabBasedPoolHandler>();
			// The pool creates item instances from this prefab under the "Content" child; the
			// instancier fills them from the available skins.
			SerializedFields.Set(pool, "_prefab", ItemPrefab());
			SerializedFields.Set(pool, "_container", Assets.NewObject("Content", Items));
			SerializedFields.Set(Items.AddComponent<SkinElementItemsInstancier>(), "_availableSkins", Assets.Available);
		}

		private static UIScreen NewScreen(UIScreenStack stack)
		{
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", stack);
			return screen;
		}

		private SkinSelectionElementDataContainer NewRow(GameObject rows, string name)
		{
			var row = Assets.NewObject(name, rows);
			var data = row.AddComponent<SkinSelectionElementDataContainer>();
			SerializedFields.Set(data, "_skinSavedData", Assets.PlayerSkin);
			SerializedFields.Set(data, "_availableSkinData", Assets.Available);
			SerializedFields.Set(data, "_bodyElementCategories", Assets.Categories);
			var open = Assets.NewObject("Open", row);
			open.AddComponent<Button>();
			SerializedFields.Set(open.AddComponent<OpenSkinElementWindowButton>(), "_skinSelectionPanel", SkinPanel);
			var color = Assets.NewObject("Color", row);
			color.AddComponent<Button>();
			SerializedFields.Set(color.AddComponent<SkinElementColorPickerButton>(), "_colorPickingPanel", ColorPanel);
			return data;
		}

		private GameObject ItemPrefab()
		{
			var item = Prefabs.Create("SkinItem");
			item.AddComponent<SkinElementDataContainer>();
			var select = new GameObject("Select");
			select.transform.SetParent(item.transform, false);
			var button = select.AddComponent<Button>();
			select.AddComponent<SkinElementSelectionButton>();
			var locked = new GameObject("Lock");
			locked.transform.SetParent(item.transform, false);
			var unlocked = new GameObject("Preview");
			unlocked.transform.SetParent(item.transform, false);
			// Sits on the select object and switches between the lock and preview children; it
			// also drives the select button, which the tests find disabled for a locked skin.
			var lockDisplayer = select.AddComponent<SkinElementLockDisplayer>();
			SerializedFields.Set(lockDisplayer, "_skinUnlocked", Assets.Unlocked);
			SerializedFields.Set(lockDisplayer, "_lockContent", locked);
			SerializedFields.Set(lockDisplayer, "_notLockedContent", unlocked);
			SerializedFields.Set(lockDisplayer, "_button", button);
			return item;
		}

		/// <summary>
		/// The screen opens: every object active, then the frame that runs their Start.
		/// </summary>
		public void Open()
		{
			// The true argument includes inactive objects, so every object under the root is
			// activated, including ones added by a test after construction.
			foreach (var transform in Root.GetComponentsInChildren<Transform>(true))
				transform.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// Calls the button's listeners directly with no input events; the component passed must
		/// sit on an object that has a Button.
		/// </summary>
		public void Click(Component inside) => inside.GetComponent<Button>().onClick.Invoke();

		/// <summary>
		/// Includes inactive children, so it also works before Open.
		/// </summary>
		public T RowButton<T>(SkinSelectionElementDataContainer row) where T : Component => row.GetComponentInChildren<T>(true);

		/// <summary>
		/// The items on screen, by the key of the skin each shows.
		/// </summary>
		public SkinElementDataContainer[] ShownItems() =>
			Items.GetComponentsInChildren<SkinElementDataContainer>().ToArray();

		public void Dispose() => Assets.Dispose();
	}
}
