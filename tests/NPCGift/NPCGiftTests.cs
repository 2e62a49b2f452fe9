/*
 * Exercises the gift save data through an NPCGiftScene holding one NPC, three flowers, and one
 * letter that is kept after giving. GiveGift needs an active receiver for that NPC and item. When
 * one exists, it takes the item from the inventory unless the item is kept, counts the gift, fires
 * the receiver's door enabler and reports the result on OnGiftDone. The later tests reach the
 * game's internal components by type name and set their fields while the objects are inactive.
 * They then check the gift sender, the success triggers, the owned-item views, the text formatter
 * and the console command against those counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevConsole;
using NPCGift;
using Tests.SaveSystem;
using Tests.Tools;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.NPCGift
{
	public class NPCGiftTests
	{
		[Fact]
		public void AcceptedGiftTriggersTheReceiverTakesTheItemAndCountsIt()
		{
			// Each test builds its own scene and disposes it at the end of the block, destroying
			// its objects and save scene.
			using var scene = new NPCGiftScene();
			var (receiver, door) = scene.NewReceiver(scene.Flower);
			var events = new List<NPCGiftDoneEventData>();
			// Subscribed before the gift, so the single event raised by GiveGift is recorded.
			using var subscription = scene.Gifts.OnGiftDone.Subscribe(events.Add);

			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));

			// The door is the target of the ObjectEnabler on the receiver's object. It becomes
			// active only when the receiver accepts.
			Assert.True(door.activeSelf);
			// The inventory started with 3 flowers. One flower given leaves 2.
			Assert.Equal(2, scene.Count(scene.Flower));
			Assert.Equal(1, scene.Gifts.GetItemCountGivenToNPC(scene.Flower, scene.Npc));
			Assert.True(scene.Gifts.IsGiftGivenTo(scene.Npc, scene.Flower));
			var done = Assert.Single(events);
			Assert.True(done.Accepted);
			Assert.Same(receiver, done.Receiver);
			// TotalCount is the running count for this NPC and item, not the amount of this gift.
			Assert.Equal(1, done.TotalCount);
		}

		[Fact]
		public void GiftWithoutAReceiverIsRefusedAndChangesNothing()
		{
			using var scene = new NPCGiftScene();
			// The only receiver accepts letters, so a flower gift for the same NPC finds no
			// receiver.
			scene.NewReceiver(scene.Letter);
			var events = new List<NPCGiftDoneEventData>();
			using var subscription = scene.Gifts.OnGiftDone.Subscribe(events.Add);

			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower), 2);

			var done = Assert.Single(events);
			Assert.False(done.Accepted);
			Assert.Null(done.Receiver);
			// A refused gift reports no receiver and a total of 0. The inventory keeps its 3
			// flowers.
			Assert.Equal(0, done.TotalCount);
			Assert.Equal(3, scene.Count(scene.Flower));
			Assert.False(scene.Gifts.IsGiftGivenTo(scene.Npc, scene.Flower));
		}

		[Fact]
		public void InactiveReceiverRefusesTheGift()
		{
			using var scene = new NPCGiftScene();
			var (receiver, door) = scene.NewReceiver(scene.Flower);
			// A receiver whose object is inactive is not found, so nothing is counted and the door
			// stays off.
			receiver.gameObject.SetActive(false);

			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));

			Assert.False(door.activeSelf);
			Assert.Equal(0, scene.Gifts.GetNumberOfTimeGiven(scene.Npc, scene.Flower));
		}

		[Fact]
		public void ItemKeptAfterGivingStaysInTheInventory()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Letter);

			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Letter));

			// The letter is marked to stay in the inventory, so its count stays at 1 while the
			// gift is still counted once.
			Assert.Equal(1, scene.Count(scene.Letter));
			Assert.Equal(1, scene.Gifts.GetNumberOfTimeGiven(scene.Npc, scene.Letter));
		}

		[Fact]
		public void GiftCountsAndTheInventoryAreKeptForTheNextStart()
		{
			string dataPath;
			// The first scene is disposed at the end of this block, before the second is built on
			// the same data path.
			using (var scene = new NPCGiftScene())
			{
				dataPath = scene.Save.DataPath;
				scene.NewReceiver(scene.Flower);
				scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower), 2);
				// A gift of 2 and then a gift of 1 makes 3 flowers given, leaving 3 - 3 = 0 in the
				// inventory.
				scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));
			}

			using var next = new NPCGiftScene(dataPath);

			Assert.Equal(3, next.Gifts.GetItemCountGivenToNPC(next.Flower, next.Npc));
			// The new scene's start data still lists 3 flowers, but 0 is expected, so the values
			// loaded from the data path replace the start data.
			Assert.Equal(0, next.Count(next.Flower));
			Assert.Equal(1, next.Count(next.Letter));
		}

		[Fact]
		public void SenderGivesItsCountWhenTriggered()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			var sender = scene.NewObject("Sender");
			// The sender type is internal to the game, so it is added by name and driven through
			// ITriggerable.
			var component = (ITriggerable)sender.AddComponent(NPCGiftScene.GameType("NPCGift.NPCItemGiftSender"));
			SerializedFields.Set(component, "_npc", scene.Npc);
			SerializedFields.Set(component, "_item", scene.Flower);
			SerializedFields.Set(component, "_count", 2);
			SerializedFields.Set(component, "_savedData", scene.Gifts);

			// Trigger is called with a null argument. The sender gives its configured count of 2
			// in one call.
			component.Trigger(null);

			Assert.Equal(2, scene.Gifts.GetNumberOfTimeGiven(scene.Npc, scene.Flower));
			// 3 - 2 = 1 flower left.
			Assert.Equal(1, scene.Count(scene.Flower));
		}

		[Fact]
		public void TriggerOnGiftSuccessFiresOnceTheCountIsReached()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			var reward = scene.NewObject("Reward");
			var trigger = NewGiftTrigger(scene, "NPCGift.TriggerOnNPCItemGiftSuccess", reward);
			SerializedFields.Set(trigger, "_npc", scene.Npc);
			SerializedFields.Set(trigger, "_item", scene.Flower);
			SerializedFields.Set(trigger, "_minCount", 2);
			// The fields are set before activation. The following frame lets the trigger's Start
			// run before any gift is given.
			trigger.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);

			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));
			// With _minCount at 2, one gift is not enough. The second gift reaches 2 and enables
			// the reward.
			Assert.False(reward.activeSelf);
			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));

			Assert.True(reward.activeSelf);
		}

		[Fact]
		public void TriggerOnGiftSuccessFiresOnStartWhenAlreadyGiven()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			// The gift is given before the trigger exists, so only the start-time check can enable
			// the reward.
			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));
			var reward = scene.NewObject("Reward");
			var trigger = NewGiftTrigger(scene, "NPCGift.TriggerOnNPCItemGiftSuccess", reward);
			SerializedFields.Set(trigger, "_npc", scene.Npc);
			SerializedFields.Set(trigger, "_item", scene.Flower);
			SerializedFields.Set(trigger, "_triggerOnStartIfGiven", true);
			trigger.gameObject.SetActive(true);

			// The reward is asserted only after this frame, once Start has run.
			PlayerLoop.RunFrames(1);

			Assert.True(reward.activeSelf);
		}

		[Fact]
		public void TriggerOnGiftsSuccessWaitsForEveryListedGift()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			scene.NewReceiver(scene.Letter);
			var reward = scene.NewObject("Reward");
			var trigger = NewGiftTrigger(scene, "NPCGift.TriggerOnNPCItemGiftsSuccess", reward);
			// The entry type is a non-public nested type, so the array is built with that exact
			// element type to match the _gifts field.
			var dataType = trigger.GetType().GetNestedType("NPCGiftTriggerData", System.Reflection.BindingFlags.NonPublic);
			var gifts = Array.CreateInstance(dataType, 2);
			gifts.SetValue(TriggerData(dataType, scene.Npc, scene.Flower), 0);
			gifts.SetValue(TriggerData(dataType, scene.Npc, scene.Letter), 1);
			SerializedFields.Set(trigger, "_gifts", gifts);
			trigger.gameObject.SetActive(true);
			PlayerLoop.RunFrames(1);

			// A flower alone leaves the letter entry unmet. The reward waits for both gifts.
			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));
			Assert.False(reward.activeSelf);
			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Letter));

			Assert.True(reward.activeSelf);
		}

		[Fact]
		public void SwitcherShowsTheOwnedObjectOnceTheItemIsGiven()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			var owned = scene.NewObject("Owned");
			var notOwned = scene.NewObject("NotOwned");
			var switcher = NewOwnedView(scene, "NPCGift.ObjectSwitcherAccordingToItemOwnedByNPC");
			SerializedFields.Set(switcher, "_ownedObject", owned);
			SerializedFields.Set(switcher, "_notOwnedObject", notOwned);
			// The switcher applies the current state on activation. With nothing given yet, it
			// shows the not-owned object.
			switcher.gameObject.SetActive(true);

			Assert.False(owned.activeSelf);
			Assert.True(notOwned.activeSelf);

			// The switcher reacts to the gift without running a frame.
			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));

			Assert.True(owned.activeSelf);
			Assert.False(notOwned.activeSelf);
		}

		[Fact]
		public void SpawnerShowsItsContainerWhenTheItemIsAlreadyOwned()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower));
			var container = scene.NewObject("Statue");
			var spawner = NewOwnedView(scene, "NPCGift.ObjectSpanwerAccordingToItemOwnedByNPC");
			SerializedFields.Set(spawner, "_container", container);
			SerializedFields.Set(spawner, "_showIfOwned", true);

			// The flower was already given before activation. With _showIfOwned set, the container
			// appears on activation alone.
			spawner.gameObject.SetActive(true);

			Assert.True(container.activeSelf);
		}

		[Fact]
		public void FormatterWritesTheCountGivenToTheNPC()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			scene.Gifts.GiveGift(new NPCItemGift(scene.Npc, scene.Flower), 2);
			var formatter = NPCGiftScene.NewAsset<NPCGiftItemCountTextFormatter>(
				("_npc", scene.Npc), ("_item", scene.Flower), ("_savedData", scene.Gifts));

			// Every #VALUE marker is replaced with the same count, 2.
			Assert.Equal("Flowers given: 2 (2)", formatter.ProcessString("Flowers given: #VALUE (#VALUE)"));
		}

		[Fact]
		public void CommandGivesTheItemsNamedByTheirKeys()
		{
			using var scene = new NPCGiftScene();
			scene.NewReceiver(scene.Flower);
			var command = NewCommand(scene);

			// The arguments are the NPC key, the item key and the count. A return of 0 marks
			// success.
			Assert.Equal(0, command.Process(new[] { "aiko", "flower", "2" }));

			Assert.Equal(2, scene.Gifts.GetNumberOfTimeGiven(scene.Npc, scene.Flower));
		}

		[Fact]
		public void CommandListsTheNPCsAndTheItems()
		{
			using var scene = new NPCGiftScene();
			var command = NewCommand(scene);

			// Logs.Capture collects the lines logged while the command runs. Each NPC or item key
			// is expected on its own line as a tab, a dash and the key.
			var npcs = string.Join("\n", Logs.Capture(() => Assert.Equal(0, command.Process(new[] { "-list", "npc" }))));
			var items = string.Join("\n", Logs.Capture(() => Assert.Equal(0, command.Process(new[] { "-list", "items" }))));

			Assert.Contains("\t- aiko", npcs);
			Assert.Contains("\t- flower", items);
			Assert.Contains("\t- letter", items);
		}

		[Fact]
		public void CommandRejectsMissingArgumentsAndUnknownKeys()
		{
			using var scene = new NPCGiftScene();
			var command = NewCommand(scene);

			// One argument returns 5. An unknown item key or list kind returns 1. None of these
			// calls changes the inventory.
			Assert.Equal(5, command.Process(new[] { "aiko" }));
			Assert.Equal(1, command.Process(new[] { "aiko", "sword" }));
			Assert.Equal(1, command.Process(new[] { "-list", "quests" }));
			Assert.Equal(3, scene.Count(scene.Flower));
		}

		/// <summary>
		/// The reward is the target of an ObjectEnabler on the trigger's object. The object stays
		/// inactive so callers can set the remaining fields before activating it.
		/// </summary>
		private static BaseTrigger NewGiftTrigger(NPCGiftScene scene, string typeName, GameObject reward)
		{
			var gameObject = scene.NewObject("GiftTrigger");
			var trigger = (BaseTrigger)gameObject.AddComponent(NPCGiftScene.GameType(typeName));
			SerializedFields.Set(trigger, "_saveData", scene.Gifts);
			var enabler = gameObject.AddComponent(typeof(BaseTrigger).Assembly.GetType("Tools.ObjectEnabler"));
			SerializedFields.Set(enabler, "_gameObject", reward);
			return trigger;
		}

		private static object TriggerData(Type dataType, object npc, object item)
		{
			// Passing true also allows a non-public constructor for the nested type.
			var data = Activator.CreateInstance(dataType, true);
			dataType.GetField("Npc").SetValue(data, npc);
			dataType.GetField("Item").SetValue(data, item);
			return data;
		}

		/// <summary>
		/// Every view built here watches the scene's NPC and the flower.
		/// </summary>
		private static Component NewOwnedView(NPCGiftScene scene, string typeName)
		{
			var view = scene.NewObject("OwnedView").AddComponent(NPCGiftScene.GameType(typeName));
			SerializedFields.Set(view, "_npc", scene.Npc);
			SerializedFields.Set(view, "_item", scene.Flower);
			SerializedFields.Set(view, "_savedData", scene.Gifts);
			return view;
		}

		private static ConsoleCommand NewCommand(NPCGiftScene scene)
		{
			// The command is a ScriptableObject of an internal type, so it is created by type
			// name.
			var command = (ConsoleCommand)ScriptableObject.CreateInstance(NPCGiftScene.GameType("NPCGift.NPCGiftCommand"));
			SerializedFields.Set(command, "_command", "npcGift");
			SerializedFields.Set(command, "_gameItems", scene.Catalog);
			// The NPC list holds only the scene's NPC, so it is the only key the command can
			// resolve.
			var npcs = NPCGiftScene.NewAsset<global::Tools2D.NPC.NPCDataList>();
			npcs.SetValue(new[] { scene.Npc });
			SerializedFields.Set(command, "_npcs", npcs);
			SerializedFields.Set(command, "_saveData", scene.Gifts);
			return command;
		}
	}
}
