/*
 * Tests action sequences on a SequenceScene. A starter holds a tag and an array of actions, and
 * Trigger runs them in order; each wait holds back the next action unless it is parallel. Started
 * and Finished record the sequence events. A finish is paired with true only after Cancel, and
 * with false after a normal end or a skip. Time moves through PlayerLoop frames, and
 * TextScene.RunFramesUntil runs frames until its condition holds or its frame limit is reached,
 * returning which. ActionSequenceEvents.Instance lists the sequences still running.
 */
using System.Linq;
using ActionSequence;
using ActionSequence.Views;
using Tests.TextTools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UITools.Animation;
using Xunit;

namespace Tests.ActionSequence
{
	public class ActionSequenceTests
	{
		/// <summary>
		/// Frame counts below treat this many frames as one second, so FramesPerSecond / 3 is about
		/// a third of a second.
		/// </summary>
		private const int FramesPerSecond = 30;

		/// <summary>
		/// Builds an inactive door, a hero and a destination at (5, 2, 0), with actions that enable
		/// the door, wait waitSec seconds and then teleport the hero there.
		/// </summary>
		private static (GameObject door, GameObject hero, Transform destination, BaseAction[] actions) DoorThenWaitThenTeleport(SequenceScene scene, double waitSec)
		{
			var door = scene.NewObject("Door", false);
			var hero = scene.NewObject("Hero");
			var destination = scene.NewObject("Destination").transform;
			destination.position = new Vector3(5f, 2f, 0f);
			return (door, hero, destination, new BaseAction[]
			{
				SequenceScene.Action<ObjectEnableAction>(("_object", door), ("_enable", true)),
				SequenceScene.Wait(waitSec),
				SequenceScene.Action<TeleportAction>(("_object", hero), ("_destination", destination)),
			});
		}

		[Fact]
		public void SequenceStartedFromTheSceneRunsItsActionsInOrderWaitingForEach()
		{
			using var scene = new SequenceScene();
			var (door, hero, destination, actions) = DoorThenWaitThenTeleport(scene, 0.5);
			var starter = scene.Starter("Intro", actions);
			// TriggerOnStart on the starter's object starts the sequence in the first frame.
			starter.gameObject.AddComponent<TriggerOnStart>();

			PlayerLoop.RunFrames(1);

			// After one frame the door action has run while the wait still holds back the
			// teleport, and the running starter reports HasNoEffect.
			Assert.True(door.activeSelf);
			Assert.Equal(Vector3.zero, hero.transform.position);
			Assert.Equal(new[] { starter }, scene.Started);
			Assert.Contains(starter, ActionSequenceEvents.Instance.CurrentActionSequences);
			Assert.True(starter.HasNoEffect());
			// Ten frames, a third of a second, stay inside the 0.5 s wait.
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.Empty(scene.Finished);

			Assert.True(TextScene.RunFramesUntil(() => scene.Finished.Count == 1, FramesPerSecond));
			Assert.Equal(destination.position, hero.transform.position);
			Assert.Equal((starter, false), scene.Finished[0]);
			Assert.DoesNotContain(starter, ActionSequenceEvents.Instance.CurrentActionSequences);
			Assert.False(starter.LastSequenceWasSkipped);
		}

		[Fact]
		public void ParallelActionLetsTheNextStartAtOnceAndTheSequenceEndsWhenAllAreDone()
		{
			using var scene = new SequenceScene();
			var hero = scene.NewObject("Hero");
			var destination = scene.NewObject("Destination").transform;
			destination.position = new Vector3(1f, 1f, 0f);
			var behaviour = scene.NewObject("Walker").AddComponent<TriggerOnStart>();
			var collider = scene.NewObject("Wall").AddComponent<BoxCollider2D>();
			// The parallel wait lets the three actions after it run at once within Trigger, but
			// the sequence finishes only when the wait is over.
			var starter = scene.Starter("Walk",
				SequenceScene.Wait(0.5, parallel: true),
				SequenceScene.Action<TeleportAction>(("_object", hero), ("_destination", destination)),
				SequenceScene.Action<EnableBehaviourAction>(("_behaviour", behaviour), ("_enable", false)),
				SequenceScene.Action<EnableCollider2DAction>(("_collider", collider), ("_enable", false)));

			starter.Trigger(null);

			Assert.Equal(destination.position, hero.transform.position);
			Assert.False(behaviour.enabled);
			Assert.False(collider.enabled);
			Assert.Empty(scene.Finished);
			Assert.True(TextScene.RunFramesUntil(() => scene.Finished.Count == 1, FramesPerSecond));
			Assert.Equal((starter, false), scene.Finished[0]);
		}

		[Fact]
		public void SkipperBringsEveryActionLeftToItsEndStateAndReportsASkip()
		{
			using var scene = new SequenceScene();
			var (door, hero, destination, actions) = DoorThenWaitThenTeleport(scene, 10);
			// Reversed, the teleport runs first and the 10 s wait holds back the door, which the
			// skipper brings to its end state. A skip finishes once, paired with false, and
			// nothing finishes later.
			var starter = scene.Starter("Intro", actions.Reverse().ToArray());
			var skipper = scene.NewObject("SkipZone").AddComponent<ActionSequenceSkipper>();
			SerializedFields.Set(skipper, "_actionSequence", starter);
			starter.Trigger(null);
			Assert.Equal(destination.position, hero.transform.position);
			Assert.False(door.activeSelf);

			skipper.Trigger(null);

			Assert.True(door.activeSelf);
			Assert.True(starter.LastSequenceWasSkipped);
			Assert.Equal(new[] { (starter, false) }, scene.Finished);
			Assert.Empty(ActionSequenceEvents.Instance.CurrentActionSequences);
			PlayerLoop.RunFrames(FramesPerSecond);
			Assert.Single(scene.Finished);
		}

		[Fact]
		public void FinisherUnderTheStarterSkipsItsSequence()
		{
			using var scene = new SequenceScene();
			var (door, hero, destination, actions) = DoorThenWaitThenTeleport(scene, 10);
			var starter = scene.Starter("Intro", actions);
			var child = scene.NewObject("End");
			child.transform.SetParent(starter.transform, false);
			// The finisher acts on the starter it is parented under and skips it, so the teleport
			// behind the 10 s wait is applied at once.
			var finisher = child.AddComponent<ActionSequenceFinisher>();
			starter.Trigger(null);

			finisher.Trigger(null);

			Assert.Equal(destination.position, hero.transform.position);
			Assert.True(starter.LastSequenceWasSkipped);
			Assert.Equal(new[] { (starter, false) }, scene.Finished);
		}

		[Fact]
		public void CancelerStopsTheSequenceWithoutPlayingTheRest()
		{
			using var scene = new SequenceScene();
			var (door, hero, destination, actions) = DoorThenWaitThenTeleport(scene, 0.2);
			var starter = scene.Starter("Intro", actions);
			// AddPartComponent adds a component by its full type name; the canceler is then
			// reached through ITriggerable.
			var canceler = SequenceScene.AddPartComponent(scene.NewObject("Cancel"), "ActionSequence.ActionSequenceCanceler");
			SerializedFields.Set(canceler, "_actionSequence", starter);
			starter.Trigger(null);

			((ITriggerable)canceler).Trigger(null);
			// A second of frames is past the 0.2 s wait, yet the hero stays put: a cancel drops
			// the actions left instead of running them, and is paired with true.
			PlayerLoop.RunFrames(FramesPerSecond);

			Assert.True(door.activeSelf);
			Assert.Equal(Vector3.zero, hero.transform.position);
			Assert.Equal(new[] { (starter, true) }, scene.Finished);
			Assert.False(starter.LastSequenceWasSkipped);
			Assert.Empty(ActionSequenceEvents.Instance.CurrentActionSequences);

			// Started again, it runs from its first action.
			starter.Trigger(null);
			Assert.True(TextScene.RunFramesUntil(() => scene.Finished.Count == 2, FramesPerSecond));
			Assert.Equal(destination.position, hero.transform.position);
		}

		[Fact]
		public void TriggerAfterSequenceFiresAfterItsTagEndsWithItsDelayAndFilters()
		{
			using var scene = new SequenceScene();
			var reward = scene.NewObject("Reward", false);
			var afterIntro = scene.NewObject("AfterIntro");
			SequenceScene.EnablerOn(afterIntro, reward);
			// Fires 0.5 s after an Intro sequence ends, but not after a skip; when it fires, the
			// enabler turns the reward on.
			var trigger = SequenceScene.AddPartComponent(afterIntro, "ActionSequence.TriggerAfterActionSequence");
			SerializedFields.Set(trigger, "_actionSequenceTag", "Intro");
			SerializedFields.Set(trigger, "_delaySec", 0.5f);
			SerializedFields.Set(trigger, "_dontTriggerIfSkiped", true);
			PlayerLoop.RunFrames(1);
			var other = scene.Starter("Other", SequenceScene.Wait(0));
			var intro = scene.Starter("Intro", SequenceScene.Wait(5));

			// None of these should fire it: Other has another tag, the first Intro is canceled and
			// the second is skipped.
			other.Trigger(null);
			intro.Trigger(null);
			intro.Cancel();
			intro.Trigger(null);
			intro.SkipCurrentSequence();
			PlayerLoop.RunFrames(FramesPerSecond);
			Assert.False(reward.activeSelf);

			// A 0.1 s wait lets this Intro end normally. Finished reaches 4 with Other, the
			// canceled run, the skipped run and this one.
			SerializedFields.Set(intro, "_actions", new BaseAction[] { SequenceScene.Wait(0.1) });
			intro.Trigger(null);
			Assert.True(TextScene.RunFramesUntil(() => scene.Finished.Count == 4, FramesPerSecond));
			// A third of a second after the end is still inside the 0.5 s delay; the reward
			// appears within the next third.
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.False(reward.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => reward.activeSelf, FramesPerSecond / 3));
		}

		[Fact]
		public void TriggerAfterAllSequencesFiresOnceEveryTagEndedUncanceled()
		{
			using var scene = new SequenceScene();
			var bridge = scene.NewObject("Bridge", false);
			var afterAll = scene.NewObject("AfterAll");
			SequenceScene.EnablerOn(afterAll, bridge);
			var trigger = SequenceScene.AddPartComponent(afterAll, "ActionSequence.TriggerAfterAllActionSequences");
			// Both tags must end without a cancel. North's skip counts, South's cancel does not,
			// and South's later skip completes the set.
			SerializedFields.Set(trigger, "_actionSequenceTags", new[] { "North", "South" });
			PlayerLoop.RunFrames(1);
			var north = scene.Starter("North", SequenceScene.Wait(5));
			var south = scene.Starter("South", SequenceScene.Wait(5));

			north.Trigger(null);
			north.SkipCurrentSequence();
			south.Trigger(null);
			south.Cancel();
			Assert.False(bridge.activeSelf);

			south.Trigger(null);
			south.SkipCurrentSequence();
			Assert.True(bridge.activeSelf);
		}

		[Fact]
		public void MuterMutesDuringPlayerSequencesOnlyOrDuringItsTags()
		{
			using var scene = new SequenceScene();
			var npc = scene.NewObject("NpcChatter");
			var chatter = npc.AddComponent<IntervalAutoTrigger>();
			// Without tags the muter mutes only during sequences related to the player; with tags
			// it mutes only during those tags.
			npc.AddComponent<MuterDuringActionSequence>();
			var tagged = scene.NewObject("Ambience");
			var ambience = tagged.AddComponent<IntervalAutoTrigger>();
			SerializedFields.Set(tagged.AddComponent<MuterDuringActionSequence>(), "_sequenceTags", new[] { "Storm" });
			PlayerLoop.RunFrames(1);
			var world = scene.Starter("World", SequenceScene.Wait(5));
			var player = scene.Starter("Player", SequenceScene.Wait(5));
			SerializedFields.Set(player, "_isRelatedToPlayer", true);
			var storm = scene.Starter("Storm", SequenceScene.Wait(5));

			world.Trigger(null);
			Assert.False(chatter.IsMute);
			player.Trigger(null);
			Assert.True(chatter.IsMute);
			Assert.False(ambience.IsMute);
			player.Cancel();
			Assert.False(chatter.IsMute);

			storm.Trigger(null);
			Assert.True(ambience.IsMute);
			Assert.False(chatter.IsMute);
			storm.SkipCurrentSequence();
			Assert.False(ambience.IsMute);
			// Ends the World sequence, still running, before the scene is disposed.
			world.Cancel();
		}

		[Fact]
		public void PlayerSequenceViewShowsItsContentWhileAPlayerSequenceRuns()
		{
			using var scene = new SequenceScene();
			var content = scene.NewObject("Bars");
			// The view hides its content at start and shows it only while a player sequence runs;
			// it hides it again once the 0.2 s sequence ends.
			var view = scene.NewObject("View").AddComponent<ActionSequenceRelatedToPlayerObjectDisplayView>();
			SerializedFields.Set(view, "_content", content);
			PlayerLoop.RunFrames(1);
			Assert.False(content.activeSelf);
			var world = scene.Starter("World", SequenceScene.Wait(5));
			var player = scene.Starter("Player", SequenceScene.Wait(0.2));
			SerializedFields.Set(player, "_isRelatedToPlayer", true);

			world.Trigger(null);
			Assert.False(content.activeSelf);
			player.Trigger(null);
			Assert.True(content.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => !content.activeSelf, FramesPerSecond));
			world.Cancel();
		}

		[Fact]
		public void SkipButtonShowsAfterHalfASecondAndSkipsTheSkippableSequences()
		{
			using var scene = new SequenceScene();
			var content = scene.NewObject("SkipButton");
			var display = SequenceScene.AddPartComponent(scene.NewObject("SkipDisplay"), "ActionSequence.Views.ActionSequenceSkipButtonDisplayView");
			SerializedFields.Set(display, "_content", content);
			var buttonObject = scene.NewObject("Skip");
			var button = buttonObject.AddComponent<Button>();
			var skipAll = buttonObject.AddComponent<SkipCurrentActionSequencesButton>();
			PlayerLoop.RunFrames(1);
			Assert.False(content.activeSelf);
			var skippable = scene.Starter("Skippable", SequenceScene.Wait(5));
			var locked = scene.Starter("Locked", SequenceScene.Wait(5));
			// A sequence with _allowSkip off never shows the skip button, even after a second.
			SerializedFields.Set(locked, "_allowSkip", false);

			locked.Trigger(null);
			PlayerLoop.RunFrames(FramesPerSecond);
			Assert.False(content.activeSelf);
			skippable.Trigger(null);
			// The button shows only after about half a second of a skippable sequence: not after a
			// third, but within the next third.
			PlayerLoop.RunFrames(FramesPerSecond / 3);
			Assert.False(content.activeSelf);
			Assert.True(TextScene.RunFramesUntil(() => content.activeSelf, FramesPerSecond / 3));

			// The button skips only the skippable sequence and hides the display; with _debug on
			// it skips the locked one too.
			button.onClick.Invoke();
			Assert.True(skippable.LastSequenceWasSkipped);
			Assert.Equal(new[] { locked }, ActionSequenceEvents.Instance.CurrentActionSequences);
			Assert.False(content.activeSelf);

			SerializedFields.Set(skipAll, "_debug", true);
			button.onClick.Invoke();
			Assert.True(locked.LastSequenceWasSkipped);
			Assert.Empty(ActionSequenceEvents.Instance.CurrentActionSequences);
		}

		[Fact]
		public void CinemaModeBarsComeInThenGoOutEachAfterItsDuration()
		{
			// The CinemaMode prefab, with two ScaleAnimator bars under it, is registered for
			// CinemaMode.Instance only when Resources has none yet.
			if (Resources.Load("Singletons/CinemaMode") == null)
			{
				var prefab = Prefabs.Create("CinemaMode");
				var top = new GameObject("Top", typeof(RectTransform));
				var bottom = new GameObject("Bottom", typeof(RectTransform));
				top.transform.SetParent(prefab.transform, false);
				bottom.transform.SetParent(prefab.transform, false);
				var cinema = prefab.AddComponent<CinemaMode>();
				SerializedFields.Set(cinema, "_top", top.AddComponent<ScaleAnimator>());
				SerializedFields.Set(cinema, "_bottom", bottom.AddComponent<ScaleAnimator>());
				Resources.Register("Singletons/CinemaMode", prefab);
			}
			var mode = CinemaMode.Instance;
			var bars = mode.GetComponentsInChildren<ScaleAnimator>();
			int done = 0;

			// On completes once both bars are at full scale: not within a fifth of a second, but
			// within half a second more.
			mode.On().Subscribe(_ => done++);
			PlayerLoop.RunFrames(FramesPerSecond / 5);
			Assert.Equal(0, done);
			Assert.True(TextScene.RunFramesUntil(() => done == 1, FramesPerSecond / 2));
			Assert.All(bars, bar => Assert.Equal(Vector3.one, bar.transform.localScale));

			// Off completes with the bars flattened to zero height.
			mode.Off().Subscribe(_ => done++);
			Assert.True(TextScene.RunFramesUntil(() => done == 2, FramesPerSecond / 2));
			Assert.All(bars, bar => Assert.Equal(0f, bar.transform.localScale.y, 3));
		}
	}
}
