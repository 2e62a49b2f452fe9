/*
 * Tests the character skin system over a SkinAssets fixture that supplies skin parts, categories,
 * save-data objects and object helpers, and that is disposed after each test. They cover the
 * CharacterSkin model (hiding by hats, cloning and sort order), sprite frames and mirroring, and
 * rendering components fed through a CharacterSkinDataContainer. They also cover saving and
 * loading the player skin under SkinAssets.Slot, unlocks with their badges and achievement, and
 * random skins. A second SkinAssets built from the first one loads what the first saved, as a
 * later session would.
 */
using System.Linq;
using Tests.Tools;
using Tools2D.Direction;
using Tools2D.Skin;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Tools2DSkin
{
	public class SkinTests : System.IDisposable
	{
		/// <summary>
		/// xUnit creates a new fixture for each test, and Dispose releases it.
		/// </summary>
		private readonly SkinAssets _assets = new SkinAssets();
		private static readonly Color Blue = new Color(0f, 0f, 1f, 1f);

		public void Dispose() => _assets.Dispose();

		[Fact]
		public void SkinModelHidesPartsThatAWornHatOverrides()
		{
			var skin = new CharacterSkin();
			var changes = 0;
			// Each AddSkin raises one change event, hence the count of 2.
			skin.OnCharacterSkinChanged.Subscribe(_ => changes++);
			skin.AddSkin(_assets.HairShort, Color.red);
			skin.AddSkin(_assets.BodyA, Color.white);
			Assert.Equal(2, changes);
			Assert.False(skin.ShouldBeHidden(_assets.HairShort));
			// The body has the lowest sort order, so it comes first even though it was added
			// second.
			Assert.Same(_assets.BodyA, skin.GetSkinBySortOrder(0).GetSkin());

			var hatCategory = _assets.Categories.GetCategory(_assets.Hat);
			skin.Replace(skin.GetFirstSkinPart(hatCategory), _assets.CapHidingHair, Blue);

			Assert.True(skin.ShouldBeHidden(_assets.HairShort));
			Assert.True(skin.IsWearing(_assets.CapHidingHair));
			// The ordered list still holds the hair even though ShouldBeHidden is true for it, so
			// hiding is a separate query from this list.
			Assert.Equal(new[] { _assets.BodyA, _assets.HairShort, _assets.CapHidingHair },
				skin.GetVisibleSkinsBySortOrder().Select(p => p.GetSkin()));
		}

		[Fact]
		public void CloneKeepsItsOwnParts()
		{
			var skin = new CharacterSkin();
			skin.AddSkin(_assets.HairShort, Color.red);
			var clone = skin.Clone();

			// Changing a part of the clone leaves the original's part untouched.
			clone.SkinElements[0].SetSkin(_assets.HairLong);

			Assert.Same(_assets.HairShort, skin.SkinElements[0].GetSkin());
			Assert.Same(_assets.HairLong, clone.SkinElements[0].GetSkin());
		}

		[Fact]
		public void WalkFramesCycleAndLeftMirrorsRight()
		{
			var hair = _assets.HairShort;
			// Walk steps 0 to 4 map to indices 0, 1, 0, 2, 0 of DownSprites, which holds frames 0,
			// 1 and 3; steps 2 and 4 reuse the frame-0 sprite and step 3 shows frame 3.
			Assert.Equal(new[] { 0, 1, 0, 2, 0 },
				Enumerable.Range(0, 5).Select(f => System.Array.IndexOf(DownSprites(hair), hair.GetSprite(Direction2D.Down, f))));
			Assert.True(hair.ShouldFlip(Direction2D.Left));
			Assert.False(hair.ShouldFlip(Direction2D.Right));
			// Left has no sprites of its own: it uses the right sprite, which the renderer flips.
			Assert.Same(hair.GetSprite(Direction2D.Right, 1), hair.GetSprite(Direction2D.Left, 1));
			// A renderer adds its own offset to this value, so a hair part with offset 5 draws at
			// 10 + 5 = 15.
			Assert.Equal(10, hair.GetSortOrder());
		}

		/// <summary>
		/// Collects the down sprites of frames 0, 1 and 3, in that order.
		/// </summary>
		private static Sprite[] DownSprites(SkinElementData skin) =>
			Enumerable.Range(0, 3).Select(i => skin.GetSprite(Direction2D.Down, i == 2 ? 3 : i)).ToArray();

		[Fact]
		public void CharacterDrawsEachPartAndAnimatesItsWalk()
		{
			var character = _assets.NewObject("Character");
			var direction = character.AddComponent<DirectionDataContainer>();
			SerializedFields.Set(direction, "_initDirection", Direction2D.Down);
			character.AddComponent<WalkAnimator>();
			var container = character.AddComponent<CharacterSkinDataContainer>();
			// The body gets offset 0 and the hair offset 5.
			var body = NewPartRenderer(character, "Body", 0);
			var hair = NewPartRenderer(character, "Hair", 5);
			character.SetActive(true);
			body.gameObject.SetActive(true);
			hair.gameObject.SetActive(true);

			var skin = new CharacterSkin();
			skin.AddSkin(_assets.BodyA, Color.white);
			skin.AddSkin(_assets.HairShort, Color.red);
			// The renderers pick up the skin set on the container during the next frame.
			container.SetValue(skin);
			PlayerLoop.RunFrames(1);

			Assert.True(hair.enabled);
			Assert.Equal(Color.red, hair.color);
			// Hair sort order 10 plus the renderer offset of 5.
			Assert.Equal(15, hair.sortingOrder);
			Assert.Same(_assets.HairShort.GetSprite(Direction2D.Down, 0), hair.sprite);
			Assert.Same(_assets.BodyA.GetSprite(Direction2D.Down, 0), body.sprite);

			// Walking left: the right frames flipped, first step at once, the next after 1/7.5 s.
			direction.SetDirection(Direction2D.Left);
			direction.SetIsMoving(true);
			// No frame is run, so the flip and the first step take effect during SetIsMoving.
			Assert.True(hair.flipX);
			Assert.Same(_assets.HairShort.GetSprite(Direction2D.Right, 1), hair.sprite);
			// At 0.02 s per frame this runs ceil(0.1333 / 0.02) + 1 = 7 + 1 = 8 frames.
			PlayerLoop.RunFrames(Mathf.CeilToInt(1f / 7.5f / Time.deltaTime) + 1);
			Assert.Same(_assets.HairShort.GetSprite(Direction2D.Right, 2), hair.sprite);

			// A colour change of the part reaches its renderer; a cap hides the hair.
			skin.SkinElements[1].SetColor(Color.green);
			// The colour reaches the renderer without a frame being run.
			Assert.Equal(Color.green, hair.color);
			skin.AddSkin(_assets.CapHidingHair, Blue);
			Assert.False(hair.enabled);
			Assert.True(body.enabled);
		}

		private static SpriteRenderer NewPartRenderer(GameObject character, string name, int sortOrderOffset)
		{
			// The part starts inactive and is parented without keeping its world position, so its
			// offset is set before the renderer wakes.
			var part = new GameObject(name);
			part.SetActive(false);
			part.transform.SetParent(character.transform, false);
			var spriteRenderer = part.AddComponent<SpriteRenderer>();
			var partRenderer = part.AddComponent<CharacterSkinElementRenderer>();
			SerializedFields.Set(partRenderer, "_sortOrderOffset", sortOrderOffset);
			return spriteRenderer;
		}

		[Fact]
		public void PlayerSkinIsSavedAndLoadedAgain()
		{
			_assets.LoadAll();
			// The default player skin holds short hair at index 1.
			Assert.Same(_assets.HairShort, _assets.PlayerSkin.Skin.SkinElements[1].GetSkin());

			var hairCategory = _assets.Categories.GetCategory(_assets.Hair);
			_assets.PlayerSkin.ChangeSkin(hairCategory, _assets.HairLong, false);
			_assets.PlayerSkin.Skin.SkinElements[1].SetColor(Blue);
			// The skin has changed, so this call writes it to the slot.
			_assets.PlayerSkin.SaveSkinIfNeeded();

			var next = new SkinAssets(_assets);
			next.LoadAll();
			var part = next.PlayerSkin.Skin.SkinElements[1];
			// The part is saved and restored by its key.
			Assert.Equal("hair_long", part.GetSkin().Key);
			Assert.Equal(Blue, part.GetColor());
			// ReadSkin reads the slot again, apart from the loaded skin.
			Assert.Equal("hair_long", next.PlayerSkin.ReadSkin(SkinAssets.Slot).SkinElements[1].GetSkin().Key);
		}

		[Fact]
		public void ASavedSkinThatAnUpdateRemovedLeavesTheSkinChangeable()
		{
			_assets.LoadAll();
			_assets.PlayerSkin.ChangeSkin(_assets.Categories.GetCategory(_assets.Hat), _assets.CapHidingHair, true);

			// The next version of the game no longer has the cap: its part loads with no skin.
			var next = new SkinAssets(_assets);
			// The element list of the later session leaves out the cap, so the saved hat part's
			// key finds no element.
			next.All.SetValue(new[] { next.BodyA, next.HairShort, next.HairLong, next.HairGold, next.HatTop });
			next.LoadAll();
			// With no cap, the hair is no longer hidden.
			Assert.False(next.PlayerSkin.Skin.ShouldBeHidden(next.HairShort));
			next.PlayerSkin.ChangeSkin(next.Categories.GetCategory(next.Hat), next.HatTop, false);

			Assert.True(next.PlayerSkin.IsWearing(next.HatTop));
		}

		[Fact]
		public void SkinIsSavedWhenTheSceneCloses()
		{
			_assets.LoadAll();
			var saver = _assets.NewObject("Saver");
			SerializedFields.Set(saver.AddComponent<SkinSaverOnDisable>(), "_saveData", _assets.PlayerSkin);
			saver.SetActive(true);
			var hairCategory = _assets.Categories.GetCategory(_assets.Hair);
			_assets.PlayerSkin.ChangeSkin(hairCategory, _assets.HairLong, false);
			// ChangeSkin alone writes nothing, so the slot stays empty until the saver runs.
			Assert.Null(_assets.PlayerSkin.ReadData(SkinAssets.Slot));

			Object.Destroy(saver);
			// The destroy happens during this frame, and that disables the saver, which saves the
			// skin.
			PlayerLoop.RunFrames(1);

			Assert.Equal("hair_long", _assets.PlayerSkin.ReadData(SkinAssets.Slot).Skins[1].Key);
		}

		[Fact]
		public void SavedSkinSetterWearsTheDefaultSkinWhenNoneIsSaved()
		{
			// LoadAll is never called, so nothing is saved and the setter falls back to the
			// default skin.
			var character = _assets.NewObject("Player");
			var container = character.AddComponent<CharacterSkinDataContainer>();
			SerializedFields.Set(character.AddComponent<SavedSkinSetter>(), "_playerSkin", _assets.PlayerSkin);
			character.SetActive(true);

			// The container gets the same instance as PlayerSkin.Skin, not a copy.
			Assert.Same(_assets.PlayerSkin.Skin, container.Value);
			Assert.Equal(new[] { "body_a", "hair_short" }, container.Value.SkinElements.Select(p => p.GetSkin().Key));
		}

		[Fact]
		public void UnlockingMakesASkinAvailableWithABadgeAndIsSaved()
		{
			_assets.LoadAll();
			var hairCategory = _assets.Categories.GetCategory(_assets.Hair);
			// Gold hair belongs to the category but is not offered until it is unlocked.
			Assert.DoesNotContain(_assets.HairGold, _assets.Available.GetAvailableSkins(hairCategory));
			Assert.Contains(_assets.HairGold, _assets.Available.GetAllSkins(hairCategory));
			SkinElementData heard = null;
			_assets.Unlocked.OnSkinElementUnlocked.Subscribe(s => heard = s);

			_assets.Unlocked.UnlockSkinElement(_assets.HairGold);

			Assert.Same(_assets.HairGold, heard);
			Assert.Contains(_assets.HairGold, _assets.Available.GetAvailableSkins(hairCategory));
			Assert.True(_assets.Badges.HasBadge(_assets.HairGold));
			// The saved unlock list and the saved badge list each hold the key.
			Assert.Equal(new[] { "hair_gold" }, _assets.Unlocked.ReadData(SkinAssets.Slot).S);
			Assert.Equal(new[] { "hair_gold" }, _assets.Badges.ReadData(SkinAssets.Slot).B);

			// Wearing it clears the badge.
			_assets.PlayerSkin.ChangeSkin(hairCategory, _assets.HairGold, true);
			Assert.False(_assets.Badges.HasBadge(_assets.HairGold));
		}

		[Fact]
		public void UnlocksAreReadAgainAtTheNextLoad()
		{
			_assets.LoadAll();
			_assets.Unlocked.UnlockSkinElement(_assets.HatTop);

			// Reloading the slot keeps the unlock and counts it once.
			_assets.Unlocked.Load(SkinAssets.Slot);

			Assert.True(_assets.Unlocked.IsUnlocked("hat_top"));
			Assert.Equal(1, _assets.Unlocked.GetUnlockedSkinsCount());
			Assert.Contains(_assets.HatTop, _assets.Available.GetAvailableSkins(_assets.Categories.GetCategory(_assets.Hat)));
		}

		[Fact]
		public void UnlockingTwiceRaisesOneEvent()
		{
			_assets.LoadAll();
			var events = 0;
			_assets.Unlocked.OnSkinElementUnlocked.Subscribe(_ => events++);

			_assets.Unlocked.UnlockSkinElement(_assets.HairGold);
			// A second unlock of an element that is already unlocked raises no event and leaves
			// the count at 1.
			_assets.Unlocked.UnlockSkinElement(_assets.HairGold);

			Assert.Equal(1, events);
			Assert.Equal(1, _assets.Unlocked.GetUnlockedSkinsCount());
		}

		[Fact]
		public void TriggeredUnlockerUnlocksItsSkins()
		{
			_assets.LoadAll();
			var chest = _assets.NewObject("Chest");
			var unlocker = chest.AddComponent<SkinElementUnlocker>();
			SerializedFields.Set(unlocker, "_skinElements", new[] { _assets.HairGold, _assets.HatTop });
			SerializedFields.Set(unlocker, "_unlockedSkinSaveData", _assets.Unlocked);
			chest.SetActive(true);
			// The unlocker has an effect while any of its elements is still locked.
			Assert.False(unlocker.HasNoEffect());

			unlocker.Trigger(chest);

			Assert.True(_assets.Unlocked.IsUnlocked(_assets.HairGold));
			Assert.True(_assets.Unlocked.IsUnlocked(_assets.HatTop));
			// Once every element is unlocked, it reports no effect.
			Assert.True(unlocker.HasNoEffect());
		}

		[Fact]
		public void BadgeCountAndAchievementFollowUnlocks()
		{
			_assets.LoadAll();
			var badge = ScriptableObject.CreateInstance<SkinBadgesData>();
			SerializedFields.Set(badge, "_badgesSaveData", _assets.Badges);
			var achievement = ScriptableObject.CreateInstance<SkinUnlockAchievementData>();
			SerializedFields.Set(achievement, "_savedData", _assets.Unlocked);
			var badgeCount = badge.Property;
			var progress = achievement.CurrentValueProperty;

			_assets.Unlocked.UnlockSkinElement(_assets.HairGold);
			_assets.Unlocked.UnlockSkinElement(_assets.HatTop);
			// The frame lets both properties catch up with the two unlocks.
			PlayerLoop.RunFrames(1);

			Assert.Equal(2, badgeCount.Value);
			Assert.Equal(2, progress.Value);
			_assets.Badges.MarkAsSeen("hat_top");
			// Marking a key as seen lowers the badge count at once, without a frame.
			Assert.Equal(1, badgeCount.Value);
		}

		[Fact]
		public void RandomSkinPicksAvailableSkinsOfEachPartsCategory()
		{
			_assets.LoadAll();
			// With an empty colour list, only the choice of skins is exercised.
			SerializedFields.Set(_assets.Randomizer, "_possibleColors", new object[0]);

			_assets.PlayerSkin.SetRandomSkin(false);

			var parts = _assets.PlayerSkin.Skin.SkinElements;
			Assert.Same(_assets.BodyA, parts[0].GetSkin());
			// The body category offers only BodyA, and the locked gold hair is never picked, so
			// the hair is short or long.
			Assert.Contains(parts[1].GetSkin(), new[] { _assets.HairShort, _assets.HairLong });
		}
	}
}
