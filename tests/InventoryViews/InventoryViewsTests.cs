/*
 * Builds the inventory UI views and the inventory save holder in code and checks what they
 * display, select and store. ViewType resolves view types by name, and SerializedFields.Set writes
 * their private serialized fields. NewItem and NewInventory make item assets and an inventory
 * holder backed by a catalog. NewRow builds a three-slot row whose setter shares a selected-item
 * variable with the test. Each test changes state through AddItem, a reactive variable's SetValue
 * or a click, advances the loop with PlayerLoop.RunFrames, and asserts on slot view models, active
 * flags or saved data.
 */
using System;
using System.Linq;
using Inventory;
using Inventory.ViewModels;
using MicroMessages;
using MVVM.Views;
using Tests.SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.MicroMessages.MicroMessageScene;

namespace Tests.InventoryViews
{
	public class InventoryViewsTests
	{
		/// <summary>
		/// Passing true to GetType makes a misspelt or missing view name throw at once, where false
		/// would return null. The views are then handled as plain Components and reached through
		/// reflection.
		/// </summary>
		private static Type ViewType(string name) => typeof(ItemData).Assembly.GetType("Inventory.Views." + name, true);

		private static ItemData NewItem(string key, string name, bool stackable)
		{
			// Each item gets its own Sprite, built from a null texture and a 1x1 rect, so tests
			// can tell items apart by reference with Assert.Same on the sprite.
			var item = ScriptableObject.CreateInstance<ItemData>();
			SerializedFields.Set(item, "_key", key);
			SerializedFields.Set(item, "_name", GameText.FromText(name));
			SerializedFields.Set(item, "_sprite", Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero));
			SerializedFields.Set(item, "_stackable", stackable);
			return item;
		}

		private static InventorySaveDataHolder NewInventory(params ItemData[] catalogItems)
		{
			// The catalog holds only the items passed in, and is empty when none are. The last
			// test shows that saved items missing from the catalog are dropped on the next start.
			var catalog = ScriptableObject.CreateInstance<ItemCatalog>();
			catalog.SetValue(catalogItems);
			// The holder starts from an empty SerializableInventoryData; its catalog is injected
			// afterwards through the private "_catalog" field.
			var saved = SaveScene.NewSaveData<InventorySaveDataHolder>("inventory", 0, new SerializableInventoryData());
			SerializedFields.Set(saved, "_catalog", catalog);
			return saved;
		}

		/// <summary>A grid row of three clickable slots, as the row prefab holds them.</summary>
		private static Component NewRow(GameObject row, InventoryItemReactiveVariable selected, Material normal, Material highlighted, out ModelContainer[] slots)
		{
			// Each of the three slots gets a Button, a ClickActionButton and a ModelContainer and
			// is parented without keeping world position. The slots array keeps that order, which
			// becomes the setter's _items order.
			slots = Enumerable.Range(0, 3).Select(i =>
			{
				var slot = new GameObject("Slot" + i);
				slot.transform.SetParent(row.transform, false);
				slot.AddComponent<Button>();
				slot.AddComponent<ClickActionButton>();
				return slot.AddComponent<ModelContainer>();
			}).ToArray();
			// The setter is returned as a Component so tests can call SetData on it through
			// reflection.
			var setter = row.AddComponent(ViewType("InventoryListRowElementDataSetter"));
			SerializedFields.Set(setter, "_defaultBackgroundMaterial", normal);
			SerializedFields.Set(setter, "_selectedBackgroundMaterial", highlighted);
			// The same selected variable is handed to the test, so a click on a slot can be
			// observed on its Value.
			SerializedFields.Set(setter, "_selectedItem", selected);
			SerializedFields.Set(setter, "_items", slots);
			return setter;
		}

		/// <summary>
		/// Three stackable items fill exactly one row; a fourth must add a second row padded with
		/// empty slots.
		/// </summary>
		[Fact]
		public void ListShowsTheHeldItemsThreeARowAndAnItemAdded()
		{
			var inventory = NewInventory();
			var items = new[] { NewItem("a", "A", true), NewItem("b", "B", true), NewItem("c", "C", true) };
			foreach (var item in items)
				inventory.AddItem(item, 1, false);
			// The row object gets a RecyclingListViewItem so the list can use it as its child
			// template; the setter's variable and materials are throwaway values here.
			var row = Prefabs.Create("Row");
			row.AddComponent<RecyclingListViewItem>();
			NewRow(row, ScriptableObject.CreateInstance<InventoryItemReactiveVariable>(), new Material(), new Material(), out _);
			var screen = new GameObject("Inventory");
			// The screen is kept inactive until both private fields are set; activating it at the
			// Assert step is what first fills the list.
			screen.SetActive(false);
			var list = screen.AddComponent<RecyclingListView>();
			list.ChildObj = row.GetComponent<RecyclingListViewItem>();
			var view = screen.AddComponent(ViewType("InventoryListView"));
			SerializedFields.Set(view, "_recyclingList", list);
			SerializedFields.Set(view, "_inventorySavedData", inventory);
			// Shown walks every ModelContainer under the list in child order and reads each slot's
			// Image; an empty slot holds a null model, which ?. turns into null.
			Sprite[] Shown() => list.GetComponentsInChildren<ModelContainer>()
				.Select(slot => ((InventoryItemSlotViewModel)slot.ModelProperty.Value)?.Image).ToArray();

			screen.SetActive(true);
			Assert.Equal(items.Select(i => i.Sprite), Shown());

			// A fourth item opens a second row.
			var lantern = NewItem("lantern", "Lantern", true);
			inventory.AddItem(lantern, 1, false);
			PlayerLoop.RunFrames(1);
			// Trace: the fourth item starts row two at slot 0, and slots 1 and 2 stay empty. The
			// expected sequence is therefore 3 sprites, the lantern and two nulls, 6 entries in
			// all. The check follows one frame of the player loop.
			Assert.Equal(items.Select(i => i.Sprite).Append(lantern.Sprite).Append(null).Append(null), Shown());
			// Destroying the screen and running a frame completes the destruction before the next
			// test starts.
			UnityEngine.Object.Destroy(screen);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// A row setter fed the whole list plus a row index fills its slots from that row's part of
		/// the list, and a slot click writes the selected item and repaints the backgrounds.
		/// </summary>
		[Fact]
		public void RowShowsItsSlotsOfTheListAndAClickSelectsTheItem()
		{
			var selected = ScriptableObject.CreateInstance<InventoryItemReactiveVariable>();
			var normal = new Material();
			var highlighted = new Material();
			var row = new GameObject("Row");
			var setter = NewRow(row, selected, normal, highlighted, out var slots);
			PlayerLoop.RunFrames(1);
			var apple = new InventoryItem(NewItem("apple", "Apple", true), 3);
			var sword = new InventoryItem(NewItem("sword", "Sword", false), 1);
			// The data holds five items: three fillers at indices 0 to 2, then apple at 3 and
			// sword at 4.
			var data = new[] { NewItem("a", "A", true), NewItem("b", "B", true), NewItem("c", "C", true) }
				.Select(i => new InventoryItem(i, 1)).Append(apple).Append(sword).ToArray();

			// The second row of three: items 3 and 4, then an empty slot.
			setter.GetType().GetMethod("SetData").Invoke(setter, new object[] { data, 1 });

			// Trace for row 1: slots read indices 3, 4 and 5, so slot 0 is apple, slot 1 is sword,
			// and index 5 is past the end, leaving slot 2 with a null model.
			var first = (InventoryItemSlotViewModel)slots[0].ModelProperty.Value;
			var second = (InventoryItemSlotViewModel)slots[1].ModelProperty.Value;
			Assert.Same(apple.ItemData.Sprite, first.Image);
			// Apple, stackable with count 3, shows "3". Sword, not stackable with count 1, shows
			// an empty text.
			Assert.Equal("3", first.Text);
			Assert.Equal("", second.Text);
			Assert.Same(normal, first.BackgroundMaterial);
			Assert.Null(slots[2].ModelProperty.Value);

			// PointerInput.Click drives the slot's Button, so the selection goes through the same
			// path as a player click.
			PointerInput.Click(slots[1].gameObject);

			Assert.Same(sword, selected.Value);
			// The models are read again after the click: the clicked slot now has the highlighted
			// material and the other slot keeps the normal one.
			Assert.Same(highlighted, ((InventoryItemSlotViewModel)slots[1].ModelProperty.Value).BackgroundMaterial);
			Assert.Same(normal, ((InventoryItemSlotViewModel)slots[0].ModelProperty.Value).BackgroundMaterial);
			UnityEngine.Object.Destroy(row);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// The details object deactivates itself when no item is selected. Selecting an item shows
		/// its name, sprite and count, and clearing the selection hides it again.
		/// </summary>
		[Fact]
		public void DetailsShowTheSelectedItemAndHideWithoutOne()
		{
			var selected = ScriptableObject.CreateInstance<InventoryItemReactiveVariable>();
			var go = new GameObject("Details");
			go.AddComponent<ModelContainer>();
			SerializedFields.Set(go.AddComponent(ViewType("CurrentInventoryItemModelSetter")), "_selectedItem", selected);
			// One frame runs before the first check; after it the object is expected to be
			// inactive.
			PlayerLoop.RunFrames(1);
			Assert.False(go.activeSelf);

			var lantern = new InventoryItem(NewItem("lantern", "Lantern", true), 2);
			selected.SetValue(lantern);

			Assert.True(go.activeSelf);
			var model = go.GetComponent<ModelContainer>().GetValue<InventoryItemDetailsViewModel>();
			Assert.Equal("Lantern", model.Name);
			Assert.Same(lantern.ItemData.Sprite, model.Image);
			// The count of 2 is shown as the text "2".
			Assert.Equal("2", model.Text);

			selected.SetValue(null);
			Assert.False(go.activeSelf);
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// This works like the details test but with an ItemData variable, so the preview model
		/// carries only a name and an image and no count.
		/// </summary>
		[Fact]
		public void ItemLookedAtIsShownAndHiddenWhenCleared()
		{
			var looked = ScriptableObject.CreateInstance<ItemDataReactiveVariable>();
			var go = new GameObject("ItemPreview");
			go.AddComponent<ModelContainer>();
			SerializedFields.Set(go.AddComponent(ViewType("CurrentItemDataModelSetter")), "_selectedItem", looked);
			PlayerLoop.RunFrames(1);
			Assert.False(go.activeSelf);

			var key = NewItem("key", "Old key", false);
			looked.SetValue(key);

			Assert.True(go.activeSelf);
			var model = go.GetComponent<ModelContainer>().GetValue<ItemDataViewModel>();
			Assert.Equal("Old key", model.Name);
			Assert.Same(key.Sprite, model.Image);
			looked.SetValue(null);
			Assert.False(go.activeSelf);
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// The widget's content stays hidden while the inventory is empty and is shown once it
		/// holds an item.
		/// </summary>
		[Fact]
		public void BagWidgetShowsItsContentOnlyWhenTheInventoryHoldsSomething()
		{
			using var scene = new SaveScene();
			var inventory = NewInventory();
			// The inventory is appended to the scene's save list before Start, so it takes part in
			// that scene's load.
			scene.List.SetValue(scene.List.Value.Append(inventory).ToArray());
			scene.Start();
			var go = new GameObject("Bag");
			var content = new GameObject("Content");
			content.transform.SetParent(go.transform, false);
			go.SetActive(false);
			var widget = go.AddComponent(ViewType("DisplayWhenInventoryIsNotEmpty"));
			SerializedFields.Set(widget, "_content", content);
			SerializedFields.Set(widget, "_inventorySavedData", inventory);

			go.SetActive(true);
			// With an empty inventory, enabling the widget leaves its content inactive.
			Assert.False(content.activeSelf);

			inventory.AddItem(NewItem("coin", "Coin", true), 1, true);
			// The widget is disabled and enabled again after the add, and the content check
			// follows that re-enable.
			go.SetActive(false);
			go.SetActive(true);
			Assert.True(content.activeSelf);
			UnityEngine.Object.Destroy(go);
		}

		/// <summary>
		/// A loot plays the configured sound and shows the item's sprite on a preview that moves to
		/// the bag icon. It also shows a message built from the text template with the item's name.
		/// </summary>
		[Fact]
		public void LootPlaysTheSoundFliesTheItemToTheBagAndNamesIt()
		{
			NoMessageOnScreen();
			// The clip is registered under an Addressables key, and the GameSound refers to the
			// clip only through that key.
			var clip = AudioClip.Create("loot", 4410, 1, 44100, false);
			Addressables.Register("inventory011-loot", clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio("inventory011-loot"));
			var color = ScriptableObject.CreateInstance<GameColor>();
			SerializedFields.Set(color, "_color", Color.green);
			var blueprint = NewBlueprint("LootToast");
			var inventory = NewInventory();

			// The AudioSource sits on the hud root, above the feedback object; source.OneShots
			// records what that source plays.
			var hud = new GameObject("Hud", typeof(RectTransform));
			var source = hud.AddComponent<AudioSource>();
			var bag = new GameObject("BagIcon", typeof(RectTransform));
			bag.transform.SetParent(hud.transform, false);
			// The bag icon's world position is the end point the preview is expected to reach.
			bag.transform.position = new Vector3(300f, 200f, 0f);
			var feedback = new GameObject("LootFeedback", typeof(RectTransform));
			feedback.transform.SetParent(hud.transform, false);
			var preview = new GameObject("ItemPreview", typeof(RectTransform));
			preview.transform.SetParent(feedback.transform, false);
			var image = preview.AddComponent<Image>();
			// The feedback object is inactive while its fields are injected and is activated once
			// all seven are set.
			feedback.SetActive(false);
			var view = feedback.AddComponent(ViewType("InventoryItemLootFeedbackView"));
			SerializedFields.Set(view, "_unlockSound", sound);
			SerializedFields.Set(view, "_saveData", inventory);
			SerializedFields.Set(view, "_itemImage", image);
			SerializedFields.Set(view, "_moveAnimationTarget", (RectTransform)bag.transform);
			SerializedFields.Set(view, "_lootMessage", GameText.FromText("You found #VALUE!"));
			SerializedFields.Set(view, "_messageColor", color);
			SerializedFields.Set(view, "_messageBlueprint", blueprint);
			feedback.SetActive(true);
			Assert.False(preview.activeSelf);

			var lantern = NewItem("lantern", "Lantern", true);
			inventory.AddItem(lantern, 1, false);
			PlayerLoop.RunFrames(1);

			Assert.Equal(new[] { clip }, source.OneShots);
			Assert.True(preview.activeSelf);
			Assert.Same(lantern.Sprite, image.sprite);
			var shown = Shown(blueprint);
			// "#VALUE" in the loot text is replaced by the item name: "You found #VALUE!" becomes
			// "You found Lantern!".
			Assert.Equal("You found Lantern!", shown.Text);
			Assert.Equal(Color.green, shown.TextColor);
			Assert.Equal(2.5f, shown.DurationSec);

			// 1.5 s of flight, then the preview hides at the bag.
			PlayerLoop.RunFrames(20);
			// After 20 frames the preview is still active and left of the bag's x of 300, so it is
			// still moving.
			Assert.True(preview.activeSelf);
			Assert.True(preview.transform.position.x < 300f);
			PlayerLoop.RunFrames(30);
			// After 30 more frames it is hidden and placed exactly on the bag position.
			Assert.False(preview.activeSelf);
			Assert.Equal(new Vector3(300f, 200f, 0f), preview.transform.position);

			// Hidden, the view misses loots.
			feedback.SetActive(false);
			inventory.AddItem(lantern, 1, false);
			PlayerLoop.RunFrames(1);
			// The second loot, added while the view is inactive, adds no sound, so OneShots still
			// holds one clip.
			Assert.Single(source.OneShots);
			UnityEngine.Object.Destroy(hud);
			NoMessageOnScreen();
		}

		/// <summary>
		/// Adds are reported with the running count of the item, stacks merge into one entry, and a
		/// later start drops items that its catalog lacks.
		/// </summary>
		[Fact]
		public void AddedItemsStackAndAreKeptAtTheNextStart()
		{
			var apple = NewItem("apple", "Apple", true);
			var sword = NewItem("sword", "Sword", false);
			using var first = new SaveScene();
			var inventory = NewInventory(apple, sword);
			first.List.SetValue(first.List.Value.Append(inventory).ToArray());
			first.Start();
			var added = new System.Collections.Generic.List<(string, int)>();
			// Each OnItemAdded notification is recorded as the item's key and its Count at that
			// moment.
			inventory.OnItemAdded.Subscribe(i => added.Add((i.ItemData.Key, i.Count)));

			inventory.AddItem(apple, 2, false);
			inventory.AddItem(sword, 1, false);
			inventory.AddItem(apple, 3, true);

			// Trace: apple 2, then sword 1, then apple 3 more, which is reported as the stack
			// total 2 + 3 = 5.
			Assert.Equal(new[] { ("apple", 2), ("sword", 1), ("apple", 5) }, added);
			// NItems counts distinct entries: apple and sword give 2.
			Assert.Equal(2, inventory.NItems);
			var file = inventory.ReadData(first.CurrentSlot);
			// The stored file holds the merged entries in the order they were first added, apple
			// with 5 then sword with 1.
			Assert.Equal(new[] { ("apple", 5), ("sword", 1) }, file.I.Select(i => (i.K, i.C)));
			first.Dispose();

			// The next version's catalog no longer has the sword: it is dropped.
			using var next = new SaveScene(first.DataPath);
			var nextInventory = NewInventory(apple);
			next.List.SetValue(next.List.Value.Append(nextInventory).ToArray());
			next.Start();
			// That catalog holds only the apple, so only one entry survives the load.
			Assert.Equal(1, nextInventory.NItems);
		}
	}
}
