/*
 * Checks that reaching the loot node of a lootable object's dialogue gives its item. The
 * interaction runs the fixed dialogue, which is the loot node itself. Once the last dialogue node
 * is that node, the looter adds the item to the inventory save data and the chest root is turned
 * off.
 */
using Dialogue;
using Inventory;
using RPG2D;
using Tests.Dialogue;
using Tests.SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.RPG2D
{
	public class LootableItemTests
	{
		[Fact]
		public void ReachingTheLootNodeOfTheDialoguePutsTheItemInTheInventoryAndHidesTheObject()
		{
			using var save = new SaveScene();
			using var scene = new DialogueScene();
			var inventory = SaveScene.NewSaveData<InventorySaveDataHolder>("inventory", 0, new SerializableInventoryData());
			var item = ScriptableObject.CreateInstance<ItemData>();
			SerializedFields.Set(item, "_key", "key");
			SerializedFields.Set(item, "_name", GameText.FromText("Key"));
			var lootNode = DialogueScene.Node("Found", "A key!");

			var chest = new GameObject("Chest");
			chest.AddComponent<SpriteRenderer>();
			var lootable = new GameObject("Lootable");
			lootable.SetActive(false);
			lootable.transform.SetParent(chest.transform, false);
			// The dialogue that is run is the loot node itself, so finishing it triggers the loot.
			lootable.AddComponent<FixedDialogueSelector>().Dialogue = lootNode;
			var looter = lootable.AddComponent<ItemLooter>();
			SerializedFields.Set(looter, "_item", item);
			SerializedFields.Set(looter, "_inventory", inventory);
			var interactable = lootable.AddComponent<LootableItemFromDialogueInteractable>();
			SerializedFields.Set(interactable, "_lootItemDialogueNodeTrigger", lootNode);
			SerializedFields.Set(interactable, "_lastDialogueNode", scene.Current);
			SerializedFields.Set(interactable, "_root", chest);
			lootable.SetActive(true);

			// All effects happen within Subscribe, since the asserts follow without running a
			// frame.
			interactable.InteractionAction(null).Subscribe();

			Assert.Equal(1, inventory.NItems);
			Assert.Same(item, inventory.Items[0].ItemData);
			Assert.False(chest.activeSelf);
			// The dialogue scene shows the item's name as the speaker name.
			Assert.Equal("Key", scene.Name.Value.ToString());
			Object.Destroy(chest);
		}
	}
}
