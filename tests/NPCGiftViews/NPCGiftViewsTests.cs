/*
 * Builds an NPC's dialogue panel on top of an NPCGiftScene and checks the feedback around a gift.
 * The offer button closes the open inventory screen and gives the selected item to the panel's
 * NPC. An accepted gift plays the success sound and shows a micro message, while a refused one
 * plays the fail sound and shakes the portrait. Sounds are short generated clips registered under
 * a key. The panel's AudioSource records its one-shots so the tests can compare the exact clips
 * played.
 */
using System.Collections.Generic;
using Inventory;
using MicroMessages;
using NPCGift;
using Tests.NPCGift;
using Tools;
using Tools2D.NPC;
using UIFlow;
using UITools.Animation;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;
using static Tests.MicroMessages.MicroMessageScene;

namespace Tests.NPCGiftViews
{
	public class NPCGiftViewsTests
	{
		/// <summary>
		/// The NPC's dialogue panel: the NPC's data and audio source on the root, the inventory's offer
		/// button, the gift feedback and the shake on a refused gift below it.
		/// </summary>
		private sealed class GiftPanel
		{
			public GameObject Root;
			public AudioSource Source;
			public Button OfferButton;
			public RectTransform Shaken;
		}

		private static GiftPanel NewPanel(NPCGiftScene scene, InventoryItemReactiveVariable selected, UIScreen inventoryScreen,
			GameSound success, GameSound failed, MicroMessageBlueprint blueprint)
		{
			// NewObject returns an inactive root. The children below are created active but do not
			// wake until the root is activated.
			var root = scene.NewObject("AikoPanel");
			// The panel's NPC comes from this container. It is not set on the offer button itself.
			root.AddComponent<NPCReactiveDataContainer>().SetValue(scene.Npc);
			var source = root.AddComponent<AudioSource>();

			var offer = Child(root, "Offer");
			var button = offer.AddComponent<Button>();
			var offerButton = offer.AddComponent(NPCGiftScene.GameType("NPCGift.Views.OfferGiftToNPCButton"));
			SerializedFields.Set(offerButton, "_saveData", scene.Gifts);
			SerializedFields.Set(offerButton, "_selectedItem", selected);
			SerializedFields.Set(offerButton, "_inventoryPanelScreen", inventoryScreen);

			var feedback = Child(root, "Feedback");
			var view = feedback.AddComponent(NPCGiftScene.GameType("NPCGift.Views.NPCGiftFeedbackView"));
			SerializedFields.Set(view, "_savedData", scene.Gifts);
			SerializedFields.Set(view, "_successSound", success);
			SerializedFields.Set(view, "_failedSound", failed);
			// The #NPC and #GIFT markers in this text are expected to be replaced with the NPC's
			// name and the item's name.
			SerializedFields.Set(view, "_microMessageText", GameText.FromText("#NPC loves the #GIFT"));
			SerializedFields.Set(view, "_microMessage", blueprint);
			var color = ScriptableObject.CreateInstance<GameColor>();
			SerializedFields.Set(color, "_color", Color.green);
			SerializedFields.Set(view, "_messageColor", color);

			var shaken = Child(root, "Portrait");
			shaken.AddComponent<ShakingAnimator>();
			var onRefused = shaken.AddComponent(NPCGiftScene.GameType("NPCGift.Views.AnimatorAfterWrongGiftSend"));
			SerializedFields.Set(onRefused, "_savedData", scene.Gifts);

			// One frame after activation lets every component on the panel run Start before the
			// test clicks.
			root.SetActive(true);
			PlayerLoop.RunFrames(1);
			return new GiftPanel { Root = root, Source = source, OfferButton = button, Shaken = (RectTransform)shaken.transform };
		}

		private static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		private static (GameSound sound, AudioClip clip) NewSound(string key)
		{
			// 4410 samples at 44100 Hz make a mono clip 0.1 s long.
			var clip = AudioClip.Create(key, 4410, 1, 44100, false);
			// Registered under the key that the sound's asset reference uses. The one-shot
			// assertions expect this exact clip. Each test passes its own keys.
			Addressables.Register(key, clip);
			var sound = ScriptableObject.CreateInstance<GameSound>();
			sound.SetValue(new AssetReferenceAudio(key));
			return (sound, clip);
		}

		private static (UIScreen screen, UIScreenStack stack) OpenInventoryScreen()
		{
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			var screen = ScriptableObject.CreateInstance<UIScreen>();
			screen.name = "Inventory";
			SerializedFields.Set(screen, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(screen, "_stack", stack);
			// Opening the screen puts it on the stack, so the offer test can check that the click
			// removes it.
			screen.Open();
			return (screen, stack);
		}

		private static InventoryItemReactiveVariable Selected(NPCGiftScene scene, ItemData item)
		{
			var selected = ScriptableObject.CreateInstance<InventoryItemReactiveVariable>();
			// The selection carries the item with its current inventory count.
			selected.SetValue(new InventoryItem(item, scene.Count(item)));
			return selected;
		}

		[Fact]
		public void OfferButtonClosesTheInventoryAndGivesTheSelectedItemToThePanelsNPC()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			var (screen, stack) = OpenInventoryScreen();
			var panel = NewPanel(scene, Selected(scene, scene.Flower), screen, null, null, NewBlueprint("GiftToast"));

			// Invoking onClick directly runs the offer without any pointer events.
			panel.OfferButton.onClick.Invoke();

			Assert.DoesNotContain(screen, stack.Stack);
			Assert.Equal(1, scene.Gifts.GetNumberOfTimeGiven(scene.Npc, scene.Flower));
			// The accepted flower leaves 3 - 1 = 2.
			Assert.Equal(2, scene.Count(scene.Flower));
		}

		[Fact]
		public void AcceptedGiftPlaysTheSuccessSoundAndShowsTheMessageWithTheNames()
		{
			using var scene = new NPCGiftScene();
			SerializedFields.Set(scene.Npc, "_npcName", GameText.FromText("Aiko"));
			SerializedFields.Set(scene.Flower, "_name", GameText.FromText("Flower"));
			scene.NewReceiver(scene.Flower);
			NoMessageOnScreen();
			var (success, successClip) = NewSound("npc018-success");
			var (failed, _) = NewSound("npc018-failed");
			var blueprint = NewBlueprint("GiftToast");
			var panel = NewPanel(scene, Selected(scene, scene.Flower), OpenInventoryScreen().screen, success, failed, blueprint);

			panel.OfferButton.onClick.Invoke();
			// One frame passes before the sound and the message are checked.
			PlayerLoop.RunFrames(1);

			Assert.Equal(new List<AudioClip> { successClip }, panel.Source.OneShots);
			var shown = Shown(blueprint);
			Assert.Equal("Aiko loves the Flower", shown.Text);
			Assert.Equal(Color.green, shown.TextColor);
			Assert.Equal(2f, shown.DurationSec);
			// An accepted gift does not shake the portrait.
			Assert.Equal(Vector2.zero, panel.Shaken.anchoredPosition);
		}

		[Fact]
		public void RefusedGiftPlaysTheFailSoundAndShakesWithoutAMessage()
		{
			using var scene = new NPCGiftScene();
			// Turned on here, since the option is a shared singleton and the test expects the
			// portrait to shake.
			AccessibilityOptions.Instance.ScreenShakeDisabled.Value = false;
			NoMessageOnScreen();
			var (success, _) = NewSound("npc018-success2");
			var (failed, failedClip) = NewSound("npc018-failed2");
			var blueprint = NewBlueprint("GiftToast");
			// No receiver is created in this test, so offering the letter is refused.
			var panel = NewPanel(scene, Selected(scene, scene.Letter), OpenInventoryScreen().screen, success, failed, blueprint);

			panel.OfferButton.onClick.Invoke();
			var maxOffset = 0f;
			// The offset is sampled over ten frames because the shake moves the portrait back and
			// forth. Only its peak horizontal distance is compared with 1.
			for (int i = 0; i < 10; i++)
			{
				PlayerLoop.RunFrames(1);
				maxOffset = Mathf.Max(maxOffset, Mathf.Abs(panel.Shaken.anchoredPosition.x));
			}

			Assert.Equal(new List<AudioClip> { failedClip }, panel.Source.OneShots);
			Assert.Null(Shown(blueprint));
			Assert.True(maxOffset > 1f);
			// A refused letter stays in the inventory.
			Assert.Equal(1, scene.Count(scene.Letter));
		}

		[Fact]
		public void HiddenPanelGivesNoFeedback()
		{
			using var scene = new NPCGiftScene();
			var (success, _) = NewSound("npc018-success3");
			var (failed, _) = NewSound("npc018-failed3");
			var panel = NewPanel(scene, Selected(scene, scene.Flower), OpenInventoryScreen().screen, success, failed, NewBlueprint("GiftToast"));
			// With the root inactive, none of the panel's views react to the gift given below.
			panel.Root.SetActive(false);

			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));
			// Ten frames give any delayed sound or shake time to show up before the assertions.
			PlayerLoop.RunFrames(10);

			Assert.Empty(panel.Source.OneShots);
			Assert.Equal(Vector2.zero, panel.Shaken.anchoredPosition);
		}
	}
}
