/*
 * Tests the wardrobe views over a new WardrobeScene for each test, disposed afterwards. They cover
 * listing and wearing hair skins and the locked state of unlockables, the two-way link between
 * colour picker and skin, history rollback and reset, the random button, and the layered preview.
 * They also cover the unlock toast and the row badge. Most tests activate everything with Open
 * first; the toast and preview tests create their own objects and activate those directly. The
 * hair row is the main subject because it has two default skins and one unlockable.
 */
using System.Linq;
using Tests.MicroMessages;
using Tools;
using Tools2D.Direction;
using Tools2D.Skin;
using Tools2D.Skin.Views;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Tools2DSkinViews
{
	public class WardrobeTests : System.IDisposable
	{
		private readonly WardrobeScene _scene = new WardrobeScene();

		public void Dispose() => _scene.Dispose();

		private SkinSelectionElementDataContainer HairRow => _scene.Rows[1];

		[Fact]
		public void OpeningARowListsItsSkinsAndAClickWearsOne()
		{
			_scene.Open();
			_scene.Click(_scene.RowButton<OpenSkinElementWindowButton>(HairRow));
			PlayerLoop.RunFrames(1);

			// Opening a row makes it the selection's current element and shows the skin panel.
			Assert.Same(HairRow, _scene.Selection.CurrentElement.Value);
			Assert.True(_scene.SkinPanel.IsVisible.Value);
			var items = _scene.ShownItems();
			// Both sides are sorted, so the order of the items on screen is not checked.
			Assert.Equal(new[] { "hair_short", "hair_long", "hair_gold" }.OrderBy(k => k), items.Select(i => i.Value.Key).OrderBy(k => k));
			var gold = items.Single(i => i.Value.Key == "hair_gold");
			// hair_gold is not yet unlocked, so its select button is off.
			Assert.False(gold.GetComponentInChildren<Button>().interactable);

			_scene.Click(items.Single(i => i.Value.Key == "hair_long").GetComponentInChildren<SkinElementSelectionButton>());
			PlayerLoop.RunFrames(1);

			// SkinElements[1] is the hair, because the default skin lists body then hair.
			Assert.Same(_scene.Assets.HairLong, _scene.Assets.PlayerSkin.Skin.SkinElements[1].GetSkin());
			Assert.Same(_scene.Assets.HairLong, HairRow.SkinPart.Value.GetSkin());
		}

		[Fact]
		public void UnlockedSkinsCanBeChosen()
		{
			// Unlocked before Open, so the items show it as available from the start.
			_scene.Assets.Unlocked.UnlockSkinElement(_scene.Assets.HairGold);
			_scene.Open();
			_scene.Click(_scene.RowButton<OpenSkinElementWindowButton>(HairRow));
			PlayerLoop.RunFrames(1);

			var gold = _scene.ShownItems().Single(i => i.Value.Key == "hair_gold");
			Assert.True(gold.GetComponentInChildren<Button>().interactable);
			// Choices for hair: short and long, plus gold once unlocked.
			Assert.Equal(3, HairRow.NChoices);
		}

		[Fact]
		public void ColourPickerAndPartFollowEachOther()
		{
			_scene.Open();
			var colorButton = _scene.RowButton<SkinElementColorPickerButton>(HairRow);
			_scene.Click(colorButton);
			Assert.True(_scene.ColorPanel.IsVisible.Value);
			// The picker starts from the worn hair colour, which is red by default.
			Assert.Equal(Color.red, _scene.Picker.CurrentColor.Value);

			var green = new Color(0f, 1f, 0f, 1f);
			_scene.Picker.SetColor(green);
			// A picker change is written to the worn hair right away, with no frame in between.
			Assert.Equal(green, _scene.Assets.PlayerSkin.Skin.SkinElements[1].GetColor());

			// A second click on the same row closes the picker; later picker edits no longer reach the skin.
			_scene.Click(colorButton);
			Assert.False(_scene.ColorPanel.IsVisible.Value);
			_scene.Picker.SetColor(Color.white);
			Assert.Equal(green, _scene.Assets.PlayerSkin.Skin.SkinElements[1].GetColor());
		}

		[Fact]
		public void RollbackStepsBackAndResetRestoresTheSkinAtOpening()
		{
			var tools = _scene.Assets.NewObject("Tools", _scene.Root);
			var history = tools.AddComponent<SkinSelectionHistoryHandler>();
			SerializedFields.Set(history, "_skinSavedData", _scene.Assets.PlayerSkin);
			var rollbackObject = _scene.Assets.NewObject("Rollback", tools);
			rollbackObject.AddComponent<Button>();
			var rollback = rollbackObject.AddComponent<SkinSelectionRollbackButton>();
			SerializedFields.Set(rollback, "_history", history);
			var resetObject = _scene.Assets.NewObject("Reset", tools);
			resetObject.AddComponent<Button>();
			SerializedFields.Set(resetObject.AddComponent<SkinSelectionResetButton>(), "_skinSavedData", _scene.Assets.PlayerSkin);
			_scene.Open();
			Assert.True(rollback.IsDisabled);

			var hairCategory = HairRow.Category;
			_scene.Assets.PlayerSkin.ChangeSkin(hairCategory, _scene.Assets.HairLong, false);
			// Frames are run between the changes; the count of 3 then covers the opening skin plus
			// two changes, and rollback is off until there is a step to undo.
			PlayerLoop.RunFrames(10);
			_scene.Assets.PlayerSkin.ChangeSkin(_scene.Rows[2].Category, _scene.Assets.CapHidingHair, false);
			PlayerLoop.RunFrames(10);
			Assert.Equal(3, history.HistoryCountProperty.Value);
			Assert.False(rollback.IsDisabled);

			_scene.Click(rollback);
			var skin = _scene.Assets.PlayerSkin.Skin;
			// One rollback undoes the cap and leaves body_a and hair_long.
			Assert.Equal(new[] { "body_a", "hair_long" }, skin.SkinElements.Select(p => p.GetSkin().Key));

			_scene.Click(resetObject.GetComponent<SkinSelectionResetButton>());
			Assert.Equal(new[] { "body_a", "hair_short" }, skin.SkinElements.Select(p => p.GetSkin().Key));
			// Reset also writes the opening hair to the stored slot.
			Assert.Equal("hair_short", _scene.Assets.PlayerSkin.ReadData(Tests.Tools2DSkin.SkinAssets.Slot).Skins[1].Key);
		}

		[Fact]
		public void RandomButtonDressesFromTheAvailableSkins()
		{
			var randomObject = _scene.Assets.NewObject("Random", _scene.Root);
			randomObject.AddComponent<Button>();
			var random = randomObject.AddComponent<SkinRandomButton>();
			SerializedFields.Set(random, "_skinSavedData", _scene.Assets.PlayerSkin);
			SerializedFields.Set(random, "_save", true);
			// With no possible colours, only the skin choice is exercised.
			SerializedFields.Set(_scene.Assets.Randomizer, "_possibleColors", new object[0]);
			_scene.Open();

			_scene.Click(random);

			var hair = _scene.Assets.PlayerSkin.ReadData(Tests.Tools2DSkin.SkinAssets.Slot).Skins[1].Key;
			// hair_gold is still locked, so only the two default hair skins can be picked.
			Assert.Contains(hair, new[] { "hair_short", "hair_long" });
		}

		[Fact]
		public void PreviewImagesDrawThePartsBySortOrderFacingDown()
		{
			var preview = _scene.Assets.NewObject("Preview");
			var container = preview.AddComponent<CharacterSkinDataContainer>();
			var images = new[] { "Layer0", "Layer1" }.Select(name =>
			{
				var layer = _scene.Assets.NewObject(name, preview);
				layer.AddComponent<RectTransform>();
				var image = layer.AddComponent<Image>();
				layer.AddComponent<CharacterSkinElementUIView>();
				return image;
			}).ToArray();
			preview.SetActive(true);
			foreach (var image in images)
				image.gameObject.SetActive(true);
			var skin = new CharacterSkin();
			// Hair is added before body, yet the body ends on the first layer: layers follow sort
			// order, not the order skins are added.
			skin.AddSkin(_scene.Assets.HairShort, Color.red);
			skin.AddSkin(_scene.Assets.BodyA, Color.white);
			container.SetValue(skin);
			PlayerLoop.RunFrames(1);

			Assert.Same(_scene.Assets.BodyA.GetSprite(Direction2D.Down, 0), images[0].sprite);
			Assert.Same(_scene.Assets.HairShort.GetSprite(Direction2D.Down, 0), images[1].sprite);
			Assert.Equal(Color.red, images[1].color);
			Assert.True(images[1].enabled);

			skin.AddSkin(_scene.Assets.CapHidingHair, Color.white);
			// Wearing the cap, which overrides hair, hides the hair layer with no frame run.
			Assert.False(images[1].enabled);
		}

		[Fact]
		public void UnlockShowsAToastWithTheCategoryName()
		{
			MicroMessageScene.NoMessageOnScreen();
			var blueprint = MicroMessageScene.NewBlueprint("SkinUnlocked");
			var feedback = _scene.Assets.NewObject("Feedback");
			var view = feedback.AddComponent<SkinUnlockedFeedbackView>();
			SerializedFields.Set(view, "_microMessage", blueprint);
			// "#VALUE!" is replaced by the category name, giving "New hat!" for hat_top.
			SerializedFields.Set(view, "_unlockText", GameText.FromText("New #VALUE!"));
			SerializedFields.Set(view, "_categories", _scene.Assets.Categories);
			SerializedFields.Set(view, "_skinUnlockedSaveData", _scene.Assets.Unlocked);
			feedback.SetActive(true);

			_scene.Assets.Unlocked.UnlockSkinElement(_scene.Assets.HatTop);

			var shown = MicroMessageScene.Shown(blueprint);
			Assert.Equal("New hat!", shown.Text);
			Assert.Same(_scene.Assets.HatTop.GetPreviewSprite(), shown.Image);
			// The toast also shows the skin's preview sprite and stays for 1.5 seconds.
			Assert.Equal(1.5f, shown.DurationSec);
		}

		[Fact]
		public void RowBadgeShowsWhileOneOfItsSkinsIsNew()
		{
			var badge = ScriptableObject.CreateInstance<SkinBadgesData>();
			SerializedFields.Set(badge, "_badgesSaveData", _scene.Assets.Badges);
			SerializedFields.Set(badge, "_hasVisibilityOption", false);
			var badgeObject = _scene.Assets.NewObject("Badge", HairRow.gameObject);
			var content = _scene.Assets.NewObject("Dot", badgeObject);
			var view = badgeObject.AddComponent<SkinCategoryBadgeView>();
			SerializedFields.Set(view, "_content", content);
			SerializedFields.Set(view, "_skinBadge", badge);
			SerializedFields.Set(view, "_badgesSaveData", _scene.Assets.Badges);
			SerializedFields.Set(view, "_availableSkinData", _scene.Assets.Available);
			var arrowObject = _scene.Assets.NewObject("NextArrow", _scene.Rows[0].gameObject);
			var arrow = arrowObject.AddComponent<Button>();
			arrowObject.AddComponent<Image>();
			arrowObject.AddComponent<SkinSelectionChoicesRelatedButtonEnabler>();
			_scene.Open();
			// Nothing is new yet, so the dot is hidden.
			Assert.False(content.activeSelf);
			// The body row has one choice: its arrows are off.
			Assert.False(arrow.interactable);

			_scene.Assets.Unlocked.UnlockSkinElement(_scene.Assets.HairGold);
			// Unlocking a hair skin marks it new and shows the dot on the hair row.
			Assert.True(content.activeSelf);

			_scene.Assets.PlayerSkin.ChangeSkin(HairRow.Category, _scene.Assets.HairGold, false);
			// Wearing the new skin clears the mark and hides the dot.
			Assert.False(content.activeSelf);
		}
	}
}
