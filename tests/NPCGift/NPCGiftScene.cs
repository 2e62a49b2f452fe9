using System;
using System.Collections.Generic;
using System.Linq;
using Inventory;
using NPCGift;
using SaveSystem;
using Tests.SaveSystem;
using Tools;
using Tools2D.NPC;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.NPCGift
{
	/// <summary>
	/// What the game's assets and scene hold for the gift jobs: an NPC and two items, the item catalog,
	/// the player's inventory save and the NPC gift save, loaded by the save scene's SaveManager.
	/// </summary>
	internal sealed class NPCGiftScene : IDisposable
	{
		public readonly SaveScene Save;
		public readonly NPCData Npc;
		public readonly ItemData Flower;
		public readonly ItemData Letter;
		public readonly ItemCatalog Catalog;
		public readonly InventorySaveDataHolder Inventory;
		public readonly NPCGiftSaveData Gifts;

		private readonly List<GameObject> _objects = new List<GameObject>();

		public NPCGiftScene(string dataPath = null, int flowers = 3)
		{
			Save = new SaveScene(dataPath);
			Npc = NewAsset<NPCData>(("_key", "aiko"));
			Flower = NewAsset<ItemData>(("_key", "flower"));
			Letter = NewAsset<ItemData>(("_key", "letter"), ("_keepInInventoryAfterGiving", true));
			Catalog = NewAsset<ItemCatalog>();
			Catalog.SetValue(new[] { Flower, Letter });

			var startItems = new SerializableInventoryData
			{
				I = new[]
				{
					new SerializableInventoryItem { K = "flower", C = flowers },
					new SerializableInventoryItem { K = "letter", C = 1 }
				}
			};
			Inventory = SaveScene.NewSaveData<InventorySaveDataHolder>("inventory", 0, startItems);
			SerializedFields.Set(Inventory, "_catalog", Catalog);
			Gifts = SaveScene.NewSaveData<NPCGiftSaveData>("gifts", 0, new SerializableNPCGiftsData());
			SerializedFields.Set(Gifts, "_giverInventory", Inventory);
			Save.List.SetValue(Save.List.Value.Concat(new BasicSaveData[] { Inventory, Gifts }).ToArray());
			Save.Start();
		}

		public static T NewAsset<T>(params (string field, object value)[] fields) where T : ScriptableObject
		{
			var asset = ScriptableObject.CreateInstance<T>();
			foreach (var (field, value) in fields)
			{
				SerializedFields.Set(asset, field, value);
			}
			return asset;
		}

		/// <summary>
		/// A game type the scene names by its type name (the gift components are internal to the game).
		/// </summary>
		public static Type GameType(string fullName) => typeof(NPCGiftSaveData).Assembly.GetType(fullName);

		/// <summary>
		/// An inactive object, so serialized fields are set before its components' Awake and OnEnable.
		/// </summary>
		public GameObject NewObject(string name)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(false);
			_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>
		/// An NPC in the scene that accepts the item; the door it opens is returned with it.
		/// </summary>
		public (NPCItemGiftReceiver receiver, GameObject door) NewReceiver(ItemData item)
		{
			var door = NewObject("Door");
			var npc = NewObject("NPC");
			var receiver = npc.AddComponent<NPCItemGiftReceiver>();
			SerializedFields.Set(receiver, "_npc", Npc);
			SerializedFields.Set(receiver, "_item", item);
			SerializedFields.Set(receiver, "_saveData", Gifts);
			var enabler = npc.AddComponent(typeof(BaseTrigger).Assembly.GetType("Tools.ObjectEnabler"));
			SerializedFields.Set(enabler, "_gameObject", door);
			npc.SetActive(true);
			return (receiver, door);
		}

		public int Count(ItemData item) => Inventory.Items.FirstOrDefault(i => i.ItemData == item)?.Count ?? 0;

		public void Dispose()
		{
			foreach (var gameObject in _objects)
			{
				Object.Destroy(gameObject);
			}
			Save.Dispose();
		}
	}
}
