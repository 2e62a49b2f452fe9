/*
 * Checks badge data. A simple badge holds an integer count and is visible while that count is
 * above zero, unless the player has hidden it and the badge offers that option. A combined badge
 * sums the counts of its visible children. Counts reach badges through a triggered value setter,
 * through SetValue, or through the save holder, which writes them on change and loads them at the
 * next start. Each test works in a temporary data folder or a SaveScene.
 */
using System;
using System.Collections.Generic;
using Badges;
using SaveSystem;
using Tests.SaveSystem;
using Tests.Tools;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Badges
{
	public class BadgesTests
	{
		private static SimpleBadgeData NewBadge(string key, bool hasVisibilityOption = true)
		{
			var badge = ScriptableObject.CreateInstance<SimpleBadgeData>();
			// Keys are unique per test: the player's hide options are kept for the whole process.
			SerializedFields.Set(badge, "_key", key + "-" + Guid.NewGuid().ToString("N"));
			SerializedFields.Set(badge, "_hasVisibilityOption", hasVisibilityOption);
			return badge;
		}

		private static ITriggerable NewValueSetter(GameObject gameObject, BadgeWithEditableValueData badge, int value)
		{
			// BadgeValueSetter is looked up by name in the assembly that holds BadgeData.
			var setter = gameObject.AddComponent(typeof(BadgeData).Assembly.GetType("Badges.BadgeValueSetter"));
			SerializedFields.Set(setter, "_badge", badge);
			SerializedFields.Set(setter, "_value", value);
			// The setter is returned as an ITriggerable so the test can fire it the way a scene
			// trigger would.
			return (ITriggerable)setter;
		}

		[Fact]
		public void ATriggerSetsTheCounterAndTheBadgeShowsWhileItIsAboveZero()
		{
			using var folder = new TempDataFolder();
			var badge = NewBadge("quests");
			var go = new GameObject("Quest board");
			var setThree = NewValueSetter(go, badge, 3);
			var clear = NewValueSetter(go, badge, 0);
			// Visibility is read once and kept, and that same observable value then updates with
			// each trigger.
			var visibility = badge.Visibility;
			Assert.False(visibility.Value);

			// Both setters sit on one object and each writes its own fixed value, 3 and then 0,
			// replacing the count rather than adding to it.
			setThree.Trigger(go);
			Assert.Equal(3, badge.Property.Value);
			Assert.True(visibility.Value);

			clear.Trigger(go);
			Assert.Equal(0, badge.Property.Value);
			Assert.False(visibility.Value);
			UnityEngine.Object.Destroy(go);
			PlayerLoop.RunFrames(1);
		}

		[Fact]
		public void ACombinedBadgeCountsOnlyItsVisibleChildren()
		{
			using var folder = new TempDataFolder();
			var quests = NewBadge("quests");
			var gifts = NewBadge("gifts");
			var combined = ScriptableObject.CreateInstance<CombinedBadgeData>();
			SerializedFields.Set(combined, "_badges", new BadgeData[] { quests, gifts });
			var count = combined.Property;
			var visible = combined.Visibility;

			quests.SetValue(3);
			gifts.SetValue(5);
			// 3 + 5 = 8, and the combined badge shows while that sum is above zero.
			Assert.Equal(8, count.Value);
			Assert.True(visible.Value);

			BadgeOptions.Instance.SetBadgeVisibility(gifts.Key, false);
			// Hiding gifts removes its 5 from the sum, which leaves the 3 from quests.
			Assert.Equal(3, count.Value);

			quests.SetValue(0);
			// quests is now 0 and gifts is hidden, so nothing counts and the combined badge hides.
			Assert.Equal(0, count.Value);
			Assert.False(visible.Value);
		}

		[Fact]
		public void TheHideOptionHidesABadgeWithCountsUntilShownAgain()
		{
			using var folder = new TempDataFolder();
			var badge = NewBadge("skins");
			var noOption = NewBadge("news", hasVisibilityOption: false);
			badge.SetValue(2);
			noOption.SetValue(2);
			var visibility = badge.Visibility;
			Assert.True(visibility.Value);
			// A key the player never touched reads as visible.
			Assert.True(BadgeOptions.Instance.GetBadgeVisibility(badge.Key).Value);

			BadgeOptions.Instance.SetBadgeVisibility(badge.Key, false);
			BadgeOptions.Instance.SetBadgeVisibility(noOption.Key, false);
			Assert.False(visibility.Value);
			// noOption has no visibility option, so it ignores the hide setting and still shows
			// with a count of 2.
			Assert.True(noOption.Visibility.Value);

			BadgeOptions.Instance.SetBadgeVisibility(badge.Key, true);
			// Showing the badge again restores its visibility at once, since its count never
			// changed.
			Assert.True(visibility.Value);
		}

		[Fact]
		public void CountsAreSavedOnChangeAndRestoredAtTheNextStart()
		{
			var quests = NewBadge("quests");
			var gifts = NewBadge("gifts");
			BadgesSaveDataHolder NewHolder(SaveScene scene, SimpleBadgeData[] badges)
			{
				// The default save data lists both keys with V left at 0, and it serves as the
				// data while the slot holds nothing yet.
				var defaults = new BadgesSavedDataSerializable
				{
					B = new[] { new BadgeSavedDataSerializable { K = quests.Key }, new BadgeSavedDataSerializable { K = gifts.Key } }
				};
				var holder = SaveScene.NewSaveData<BadgesSaveDataHolder>("badges", 0, defaults);
				SerializedFields.Set(holder, "_badges", badges);
				// The holder is put into the scene's save data list next to the scene's four
				// standard entries.
				scene.List.SetValue(new BasicSaveData[] { scene.Duration, scene.Name, scene.Sessions, scene.PlayerId, holder });
				return holder;
			}

			string dataPath;
			using (var scene = new SaveScene())
			{
				var holder = NewHolder(scene, new[] { quests, gifts });
				scene.Start();
				// Nothing has been saved yet, so the loaded defaults give quests 0.
				Assert.Equal(0, quests.Property.Value);

				quests.SetValue(4);
				gifts.SetValue(1);

				// The data is read straight from the slot after SetValue, with no explicit save,
				// which proves that counts are written on change.
				var saved = holder.ReadData(scene.CurrentSlot).B;
				Assert.Equal(4, Array.Find(saved, b => b.K == quests.Key).V);
				Assert.Equal(1, Array.Find(saved, b => b.K == gifts.Key).V);
				// The data path is kept so the next SaveScene opens the same saved data after this
				// one is disposed.
				dataPath = scene.DataPath;
			}

			// A new start: the badge assets come back with no count.
			var questsAgain = ScriptableObject.CreateInstance<SimpleBadgeData>();
			SerializedFields.Set(questsAgain, "_key", quests.Key);
			var giftsAgain = ScriptableObject.CreateInstance<SimpleBadgeData>();
			SerializedFields.Set(giftsAgain, "_key", gifts.Key);
			using (var next = new SaveScene(dataPath))
			{
				// The new badge instances share the old keys, and loading matches saved entries by
				// key, so they receive 4 and 1.
				NewHolder(next, new[] { questsAgain, giftsAgain });
				next.Start();

				Assert.Equal(4, questsAgain.Property.Value);
				Assert.Equal(1, giftsAgain.Property.Value);
			}
		}

		[Fact]
		public void ABadgeMissingFromTheSaveIsResetToZero()
		{
			using var folder = new TempDataFolder();
			var quests = NewBadge("quests");
			var gifts = NewBadge("gifts");
			var holder = ScriptableObject.CreateInstance<BadgesSaveDataHolder>();
			SerializedFields.Set(holder, "_badges", new BadgeWithEditableValueData[] { quests, gifts });
			// gifts is 7 before loading, and since the loaded data has no entry for its key, Load
			// sets it to 0 rather than leaving 7.
			gifts.SetValue(7);

			// quests receives the saved 2 through its matching key.
			holder.Load(new BadgesSavedDataSerializable { B = new[] { new BadgeSavedDataSerializable { K = quests.Key, V = 2 } } });

			Assert.Equal(2, quests.Property.Value);
			Assert.Equal(0, gifts.Property.Value);
		}
	}
}
