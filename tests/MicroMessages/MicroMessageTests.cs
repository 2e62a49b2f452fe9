/*
 * Drives the micro-message manager singleton through the fluent Create … Show chain and checks,
 * frame by frame, which model each blueprint's instance holds. Each test first calls
 * NoMessageOnScreen, so messages left by an earlier test neither wait in the queue nor stay on
 * screen. It then makes blueprints whose prefabs have names of their own, so that Shown finds
 * their clones. Frame counts read at 30 frames a second: a message holds its instance for its
 * duration plus a 1 s gap before the next queued one appears. The last two tests drive the creator
 * and queue-cleaner triggers directly.
 */
using MicroMessages;
using Tools;
using UnityEngine;
using Xunit;
using static Tests.MicroMessages.MicroMessageScene;

namespace Tests.MicroMessages
{
	public class MicroMessageTests
	{
		private static MicroMessageManager Manager => MonoSingleton<MicroMessageManager>.Instance;

		[Fact]
		public void AMessageShowsForItsDurationAndTheGapThenTheQueuedOneShows()
		{
			NoMessageOnScreen();
			var first = NewBlueprint("Toast", 5);
			var second = NewBlueprint("Banner");
			var sound = ScriptableObject.CreateInstance<GameSound>();

			Manager.Create(first).SetText("Quest started").SetTextColor(Color.red).SetSound(sound).SetShowParticle(true).Show(1f);
			// After the first Show, the manager's own object carries layer 5, the layer given to
			// the first blueprint's prefab.
			Assert.Equal(5, Manager.gameObject.layer);
			Manager.Create(second).SetText("Quest completed").Show();

			// The first message is in place within the same frame as Show, while the second waits
			// in the queue. Record equality compares every field, so the parameters left out must
			// equal the model's defaults.
			Assert.Equal(new MicroMessageModel("Quest started", Color.red, sound, ShowParticle: true, DurationSec: 1f), Shown(first));
			Assert.Null(Shown(second));

			// 1 s of message and 1 s of gap: 60 frames.
			PlayerLoop.RunFrames(58);
			// The container keeps the first model through the 30-frame gap as well. Only at frame
			// 62, two frames after the 60, has it moved on.
			Assert.Equal("Quest started", Shown(first).Text);
			PlayerLoop.RunFrames(4);

			Assert.Null(Shown(first));
			Assert.Equal("Quest completed", Shown(second).Text);
			// Show() with no argument gives 1.5 s, which is 45 frames plus a 30-frame gap, so the
			// 80 frames below run past both.
			Assert.Equal(1.5f, Shown(second).DurationSec);
			PlayerLoop.RunFrames(80);
			Assert.Null(Shown(second));
		}

		[Fact]
		public void OneBlueprintKeepsOneInstanceForItsMessages()
		{
			NoMessageOnScreen();
			var blueprint = NewBlueprint("Reused");

			Manager.Create(blueprint).SetText("One").Show(0.5f);
			Manager.Create(blueprint).SetText("Two").Show(0.5f);
			// The second message waits for the first: 15 frames of 0.5 s plus 30 of gap. By frame
			// 47 it has replaced the first in the same instance.
			PlayerLoop.RunFrames(47);

			Assert.Equal("Two", Shown(blueprint).Text);
			// Counting clones by name, inactive ones included, shows the manager reused the first
			// instance rather than instantiating the prefab again.
			Assert.Single(Manager.GetComponentsInChildren<MicroMessageModelDataContainer>(true), c => c.name == blueprint.GetPrefab().name + "(Clone)");
		}

		[Fact]
		public void TheQueueHoldsFiveMessagesAndClearingItKeepsTheOneOnScreen()
		{
			NoMessageOnScreen();
			var blueprint = NewBlueprint("Queued");
			// Eight messages are sent but only six appear below: the one shown at once and five
			// held in the queue. Messages 6 and 7 are dropped.
			for (int i = 0; i < 8; i++)
				Manager.Create(blueprint).SetText("Message " + i).Show(0.5f);

			// 0.5 s and the gap: 45 frames a message.
			for (int i = 0; i < 6; i++)
			{
				Assert.Equal("Message " + i, Shown(blueprint).Text);
				// 46 frames is one past the 45 that a 0.5 s message and its gap take, so each pass
				// lands on the next message.
				PlayerLoop.RunFrames(46);
			}
			Assert.Null(Shown(blueprint));

			Manager.Create(blueprint).SetText("Current").Show(0.5f);
			Manager.Create(blueprint).SetText("Pending").Show(0.5f);
			// Only the waiting message is dropped: "Pending" never shows, while "Current", already
			// on screen, lasts its 45 frames.
			Manager.ClearQueue();
			Assert.Equal("Current", Shown(blueprint).Text);
			PlayerLoop.RunFrames(46);
			Assert.Null(Shown(blueprint));
		}

		[Fact]
		public void TheCreatorTriggerClearsTheQueueThenShowsItsMessage()
		{
			NoMessageOnScreen();
			var other = NewBlueprint("Other");
			var blueprint = NewBlueprint("FromScene");
			var image = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
			Manager.Create(other).SetText("On screen").Show(0.5f);
			// If the trigger failed to clear the queue, "Dropped" would be on screen by frame 46.
			Manager.Create(other).SetText("Dropped").Show(0.5f);
			var go = new GameObject("Creator");
			var creator = go.AddComponent<MicroMessageCreator>();
			SerializedFields.Set(creator, "_microMessage", blueprint);
			SerializedFields.Set(creator, "_text", GameText.FromText("Gift received"));
			SerializedFields.Set(creator, "_color", Color.green);
			SerializedFields.Set(creator, "_image", new Optional<Sprite>(image));
			SerializedFields.Set(creator, "_fontSizeMultiplier", 1.5f);
			SerializedFields.Set(creator, "_showDurationSec", 0.5f);

			Assert.False(creator.HasNoEffect());
			creator.Trigger(go);
			// By frame 46 the other blueprint's 0.5 s message and its gap are over, and its
			// instance is empty.
			PlayerLoop.RunFrames(46);

			Assert.Null(Shown(other));
			var shown = Shown(blueprint);
			// The creator's serialized fields map onto the model: the GameText's text, the colour,
			// the unwrapped Optional sprite, the duration and the font-size multiplier. Sound and
			// particle fields keep their defaults.
			Assert.Equal(new MicroMessageModel("Gift received", Color.green, Image: image, DurationSec: 0.5f, FontSizeMultiplier: 1.5f), shown);
			Object.Destroy(go);
		}

		[Fact]
		public void TheQueueCleanerTriggerClearsAfterItsDelay()
		{
			NoMessageOnScreen();
			var blueprint = NewBlueprint("Cleaned");
			var go = new GameObject("Cleaner");
			// The cleaner type is looked up by its full name in the manager's assembly and then
			// used through MonoBehaviour and ITriggerable.
			var cleaner = (MonoBehaviour)go.AddComponent(typeof(MicroMessageManager).Assembly.GetType("MicroMessages.MicroMessageQueueCleaner"));
			SerializedFields.Set(cleaner, "_delaySec", 0.5f);
			Manager.Create(blueprint).SetText("On screen").Show(1f);
			Manager.Create(blueprint).SetText("Early").Show(1f);

			((ITriggerable)cleaner).Trigger(go);
			// "Late" is queued after the trigger fires and is still dropped, so the clear happens
			// when the 0.5 s delay ends, not when the trigger is called.
			Manager.Create(blueprint).SetText("Late").Show(1f);
			PlayerLoop.RunFrames(20);
			// At frame 20 the 15-frame delay is over, but the 1 s message is still running.
			Assert.Equal("On screen", Shown(blueprint).Text);

			// The delay ran out before the message did: the two messages waiting were dropped.
			PlayerLoop.RunFrames(45);
			Assert.Null(Shown(blueprint));
			Object.Destroy(go);
		}
	}
}
