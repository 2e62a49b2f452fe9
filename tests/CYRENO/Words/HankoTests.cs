using Tests.MicroMessages;
using Tests.Tooltips;
using Tools;
using Tooltips;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.CYRENO.Words.WordsScene;

namespace Tests.CYRENO.Words
{
	public class HankoTests
	{
		[Fact]
		public void AHankoUnlockedByItsTriggerIsSavedAnnouncedCountedShownAndDescribed()
		{
			using var scene = new WordsScene().Start();
			MicroMessageScene.NoMessageOnScreen();
			var hanko = ScriptableObject.CreateInstance<HankoData>();
			var stamp = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			foreach (var (field, value) in new (string, object)[] { ("_key", "fuji"), ("_image", stamp), ("_description", GameText.FromText("Climbed Mount Fuji")) })
				SerializedFields.Set(hanko, field, value);
			var message = MicroMessageScene.NewBlueprint("HankoUnlocked");
			var hud = scene.Object("Hud");
			Add<HankoUnlockFeedbackView>(hud, ("_microMessage", message), ("_savedData", scene.Hankos));
			// The summit's trigger, reached twice.
			var summit = scene.Object("Summit");
			Add<HankoUnlocker>(summit, ("_hanko", hanko), ("_savedData", scene.Hankos));
			summit.AddComponent<TriggerOnEnable>();
			hud.SetActive(true);
			PlayerLoop.RunFrames(1);
			int announced = 0;
			scene.Hankos.OnHankoUnlocked.Subscribe(_ => announced++);
			for (int i = 0; i < 2; i++)
			{
				summit.SetActive(false);
				summit.SetActive(true);
				PlayerLoop.RunFrames(2);
			}
			Assert.Equal((true, 1), (scene.Hankos.IsUnlocked(hanko), announced));
			Assert.Equal(new[] { "fuji" }, scene.Hankos.ReadData(scene.Slot).H);
			var shown = MicroMessageScene.Shown(message);
			Assert.Equal(("New hanko stamp!", stamp), (shown.Text, shown.Image));

			// The stamp book, read at the next start: the count, the stamp (not its padlock), its description.
			scene.Reload();
			var book = scene.Object("Book");
			var count = scene.Object("Count", book).AddComponent<TMPro.TextMeshProUGUI>();
			Add<HankoUnlockedCountTextView>(count.gameObject, ("_savedData", scene.Hankos));
			var page = scene.Object("Fuji", book);
			var padlock = scene.Object("Padlock", page);
			var image = scene.Object("Stamp", page).AddComponent<Image>();
			Add<HankoUnlockedDisplayView>(page, ("_hanko", hanko), ("_hankoSavedData", scene.Hankos), ("_lockedObject", padlock), ("_hankoImage", image));
			Add<HankoTooltipOpenerButton>(page, ("_tooltip", new TooltipPrefab().Blueprint), ("_hanko", hanko));
			book.SetActive(true);
			PlayerLoop.RunFrames(1);
			Assert.Equal(("1", false, true, stamp), (count.text, padlock.activeSelf, image.enabled, image.sprite));
			TooltipModel opened = null;
			using var subscription = TooltipManager.Instance.TooltipOpenedObservable.Subscribe(model => opened = model);
			page.GetComponent<Button>().onClick.Invoke();
			PlayerLoop.RunFrames(2);
			Assert.Equal("Climbed Mount Fuji", opened.Text);
			Assert.Equal(1, announced);
		}
	}
}
