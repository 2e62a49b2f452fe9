/*
 * Builds the shared skin fixture for the skin and wardrobe tests: body elements, skins,
 * collections, the available-skins index, a randomizer and three save holders, all connected
 * through serialized fields. The constructor points the global save storage at the file system.
 * LoadAll then loads the saves in a set order, and it must run before anything reads them. Root
 * objects made by NewObject are tracked and destroyed in Dispose, which then resets the storage.
 * The temp folder is deleted only when the instance that created it is disposed, so a second
 * instance built from a previous start reads and writes the same files.
 */
using System;
using System.Collections.Generic;
using SaveSystem;
using Tests.Tools;
using Tools;
using Tools2D.Skin;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests.Tools2DSkin
{
	/// <summary>
	/// What the skin assets hold: body elements (body, hair, hat), their categories, skin elements with
	/// sprites, the default, unlockable and full collections, the available-skins index, the randomizer
	/// and the three saves (player skin, unlocks, badges) loaded from one slot of a temp data folder.
	/// </summary>
	internal sealed class SkinAssets : IDisposable
	{
		public const string Slot = "slot1";
		public readonly TempDataFolder Folder;
		/// <summary>
		/// True only for an instance built without a previous start; only that instance deletes the
		/// folder.
		/// </summary>
		private readonly bool _ownsFolder;
		public readonly BodyElement Body, Hair, Hat;
		public readonly BodyElementsCategories Categories;
		public readonly SkinElementData BodyA, HairShort, HairLong, CapHidingHair, HairGold, HatTop;
		public readonly SkinCollectionDataHolder Defaults, Unlockables, All;
		public readonly AvailableSkinsRuntimeData Available;
		public readonly SkinRandomizer Randomizer;
		public readonly SkinBadgesSavedDataHolder Badges;
		public readonly SkinsUnlockedSavedDataHolder Unlocked;
		public readonly SkinSavedDataHolder PlayerSkin;
		/// <summary>
		/// Holds root objects only; children are destroyed along with their parent.
		/// </summary>
		private readonly List<GameObject> _objects = new List<GameObject>();

		/// <summary>
		/// Given the assets of an earlier start, the new ones read and write the same data folder.
		/// </summary>
		public SkinAssets(SkinAssets previousStart = null)
		{
			_ownsFolder = previousStart == null;
			Folder = previousStart?.Folder ?? new TempDataFolder();
			// Sets global storage; Dispose puts the default back.
			SaveStorage.SetCurrent(new FileSystemSaveStorage());
			// Sort orders rise from body to hat, so in the preview test the body draws on the
			// first layer and the hair on the second.
			Body = NewBodyElement("body", 0);
			Hair = NewBodyElement("hair", 10);
			Hat = NewBodyElement("hat", 20);
			Categories = ScriptableObject.CreateInstance<BodyElementsCategories>();
			// Body, hair, hat: the same order as the wardrobe rows, where index 1 is the hair row.
			Categories.SetValue(new[] { new BodyElementsCategory(Body), new BodyElementsCategory(Hair), new BodyElementsCategory(Hat) });

			BodyA = NewSkin("body_a", Body);
			HairShort = NewSkin("hair_short", Hair);
			HairLong = NewSkin("hair_long", Hair);
			HairGold = NewSkin("hair_gold", Hair);
			// The cap lists Hair as overridden; the preview test expects the hair layer to be
			// hidden once the cap is worn.
			CapHidingHair = NewSkin("cap", Hat, Hair);
			HatTop = NewSkin("hat_top", Hat);

			// The hair category has two default skins (short, long) and one unlockable (gold); the
			// hat has the cap by default and hat_top to unlock.
			Defaults = NewCollection(BodyA, HairShort, HairLong, CapHidingHair);
			Unlockables = NewCollection(HairGold, HatTop);
			All = NewCollection(BodyA, HairShort, HairLong, CapHidingHair, HairGold, HatTop);
			Available = ScriptableObject.CreateInstance<AvailableSkinsRuntimeData>();
			SerializedFields.Set(Available, "_defaultSkins", Defaults);
			SerializedFields.Set(Available, "_unlockableSkins", Unlockables);
			SerializedFields.Set(Available, "_allSkinsCollection", All);
			SerializedFields.Set(Available, "_categories", Categories);
			Randomizer = ScriptableObject.CreateInstance<SkinRandomizer>();

			Badges = NewSaveData<SkinBadgesSavedDataHolder>("skinBadges", new SerializableSkinBadgesSavedData());
			Unlocked = NewSaveData<SkinsUnlockedSavedDataHolder>("skinsUnlocked", new SerializableSkinsUnlockedSavedData());
			SerializedFields.Set(Unlocked, "_badges", Badges);
			SerializedFields.Set(Unlocked, "_availableSkins", Available);
			// The player starts with body_a in white and hair_short in red; the wardrobe tests
			// expect this red in the picker and hair_short after a reset.
			var defaultSkin = new SerializableSkinSavedData
			{
				Skins = new[]
				{
					new SerializableSkinElementSavedData("body_a", Color.white),
					new SerializableSkinElementSavedData("hair_short", Color.red),
				}
			};
			PlayerSkin = NewSaveData<SkinSavedDataHolder>("skin", defaultSkin);
			SerializedFields.Set(PlayerSkin, "_availableSkins", Available);
			SerializedFields.Set(PlayerSkin, "_badges", Badges);
			SerializedFields.Set(PlayerSkin, "_randomizer", Randomizer);
		}

		/// <summary>
		/// The save loader's order: unlocks first (they fill the available list), then badges and skin.
		/// </summary>
		public void LoadAll()
		{
			Unlocked.Load(Slot);
			Badges.Load(Slot);
			PlayerSkin.Load(Slot);
		}

		/// <summary>
		/// Each call gives a new 1 x 1 sprite object, so Assert.Same can tell the frames apart.
		/// </summary>
		public static Sprite NewSprite() => Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);

		public static BodyElement NewBodyElement(string key, short sortOrder)
		{
			var element = ScriptableObject.CreateInstance<BodyElement>();
			SerializedFields.Set(element, "_key", key);
			SerializedFields.Set(element, "_gameText", GameText.FromText(key));
			SerializedFields.Set(element, "_sortOrder", sortOrder);
			return element;
		}

		/// <summary>
		/// Three frames down, right and up; no left frames, so left shows the right ones flipped.
		/// </summary>
		public static SkinElementData NewSkin(string key, BodyElement bodyElement, params BodyElement[] overrides)
		{
			var skin = ScriptableObject.CreateInstance<SkinElementData>();
			skin.name = key;
			SerializedFields.Set(skin, "_key", key);
			SerializedFields.Set(skin, "_bodyElement", bodyElement);
			SerializedFields.Set(skin, "_down", new[] { NewSprite(), NewSprite(), NewSprite() });
			SerializedFields.Set(skin, "_right", new[] { NewSprite(), NewSprite(), NewSprite() });
			SerializedFields.Set(skin, "_up", new[] { NewSprite(), NewSprite(), NewSprite() });
			SerializedFields.Set(skin, "_left", new Sprite[0]);
			SerializedFields.Set(skin, "_overrideElements", overrides);
			return skin;
		}

		public static SkinCollectionDataHolder NewCollection(params SkinElementData[] skins)
		{
			var collection = ScriptableObject.CreateInstance<SkinCollectionDataHolder>();
			collection.SetValue(skins);
			return collection;
		}

		public static T NewSaveData<T>(string fileName, object defaultValue) where T : BasicSaveData
		{
			var saveData = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(saveData, "_saveFileName", fileName);
			SerializedFields.Set(saveData, "_defaultValue", defaultValue);
			return saveData;
		}

		/// <summary>
		/// Objects start inactive so fields can be set before their components wake up.
		/// </summary>
		public GameObject NewObject(string name, GameObject parent = null)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(false);
			if (parent != null)
				gameObject.transform.SetParent(parent.transform, false);
			else
				_objects.Add(gameObject);
			return gameObject;
		}

		public void Dispose()
		{
			foreach (var gameObject in _objects)
				Object.Destroy(gameObject);
			// Object.Destroy runs at the end of the frame, so one frame is run before the storage
			// is reset.
			PlayerLoop.RunFrames(1);
			SaveStorage.ResetToDefault();
			if (_ownsFolder)
				Folder.Dispose();
		}
	}
}
