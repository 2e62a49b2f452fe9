/*
 * Exercises the tutorial flow through a TutorialScene. Each test builds tutorials and steps with
 * TutorialScene.Step and TutorialScene.Tutorial, then drives the scene's Manager with
 * StartTutorial, GoToNextStep and FinishTutorial. It then checks the manager's reactive values,
 * the saved completion data and the scene components that react when a tutorial starts or
 * finishes. Components are wired by writing their serialized fields through SerializedFields.Set
 * before a frame runs, and PlayerLoop.RunFrames advances time for start-up and step delays.
 */
using System.Collections.Generic;
using Tests.DevConsole;
using Tests.SaveSystem;
using Tools;
using Tutorial;
using UIFlow;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Tutorial
{
	public class TutorialTests
	{
		/// <summary>
		/// Collects the condition text of every Unity log message raised while action runs, in
		/// arrival order; the stack trace and log type are dropped.
		/// </summary>
		private static List<string> CaptureLogs(System.Action action)
		{
			var logged = new List<string>();
			Application.LogCallback onLog = (condition, stackTrace, type) => logged.Add(condition);
			Application.logMessageReceived += onLog;
			try
			{
				action();
			}
			finally
			{
				// Unsubscribing in finally detaches the handler even when action throws, so later
				// log messages never land in this list.
				Application.logMessageReceived -= onLog;
			}
			return logged;
		}

		[Fact]
		public void ManagerRunsTheStepsInOrderThenFinishesAndSavesTheTutorial()
		{
			using var scene = new TutorialScene();
			var first = TutorialScene.Step("Welcome");
			var second = TutorialScene.Step("Tap the map");
			var tutorial = TutorialScene.Tutorial("intro", first, second);
			var finished = new List<TutorialData>();
			scene.Manager.OnTutorialFinished.Subscribe(finished.Add);

			scene.Manager.StartTutorial(tutorial);

			// Starting shows the first step at once and raises both the manager's running flag and
			// the shared TutorialStatusData flag.
			Assert.Same(tutorial, scene.Manager.CurrentTutorial.Value);
			Assert.Same(first, scene.Manager.CurrentTutorialStep.Value);
			Assert.True(scene.Manager.IsTutorialRunning);
			Assert.True(TutorialStatusData.Instance.IsTutorialRunning.Value);
			scene.Manager.GoToNextStep();
			Assert.Same(second, scene.Manager.CurrentTutorialStep.Value);
			Assert.Empty(finished);

			// Advancing past the last step finishes the tutorial: it is raised once through
			// OnTutorialFinished, both current values go null and the save marks it completed.
			scene.Manager.GoToNextStep();

			Assert.Equal(new[] { tutorial }, finished);
			Assert.Null(scene.Manager.CurrentTutorial.Value);
			Assert.Null(scene.Manager.CurrentTutorialStep.Value);
			Assert.False(TutorialStatusData.Instance.IsTutorialRunning.Value);
			Assert.True(scene.Saved.IsTutorialCompleted(tutorial));
			// The next start of the game reads the finished tutorial back from the save.
			Assert.True(scene.NewSavedData().IsTutorialCompleted(TutorialScene.Tutorial("intro", first)));
			// The 'intro' tutorial built above has only one step, yet it counts as completed while
			// 'other' does not, so completion follows the first argument rather than the step
			// list.
			Assert.False(scene.NewSavedData().IsTutorialCompleted(TutorialScene.Tutorial("other", first)));
		}

		[Fact]
		public void StepWithAStartDelayShowsAfterItsDelayWithNoStepMeanwhile()
		{
			using var scene = new TutorialScene();
			var later = TutorialScene.Step("Now the shop", delaySec: 0.5f);
			scene.Manager.StartTutorial(TutorialScene.Tutorial("shop", TutorialScene.Step("Hello"), later));

			// The second step carries a 0.5 s start delay, so during the wait there is no current
			// step and IsTutorialRunning reads false.
			scene.Manager.GoToNextStep();

			Assert.Null(scene.Manager.CurrentTutorialStep.Value);
			Assert.False(scene.Manager.IsTutorialRunning);
			// Ten frames are too short for the delay; RunFramesUntil then allows up to 120 frames
			// for the delayed step to appear.
			PlayerLoop.RunFrames(10);
			Assert.Null(scene.Manager.CurrentTutorialStep.Value);
			Assert.True(Tests.TextTools.TextScene.RunFramesUntil(() => scene.Manager.CurrentTutorialStep.Value != null, 120));
			Assert.Same(later, scene.Manager.CurrentTutorialStep.Value);
		}

		[Fact]
		public void FinishingDuringAStepDelayKeepsTheTutorialFinished()
		{
			using var scene = new TutorialScene();
			var tutorial = TutorialScene.Tutorial("skip", TutorialScene.Step("Hello"), TutorialScene.Step("Later", delaySec: 0.5f));
			scene.Manager.StartTutorial(tutorial);
			scene.Manager.GoToNextStep();

			// Finishing while the delayed step is pending; the 30 frames below let the pending
			// delay run on, and no step may come back.
			scene.Manager.FinishTutorial(tutorial);
			PlayerLoop.RunFrames(30);

			Assert.Null(scene.Manager.CurrentTutorialStep.Value);
			Assert.False(scene.Manager.IsTutorialRunning);
		}

		[Fact]
		public void FinishedTutorialIsSavedOnceAndRaisedOnce()
		{
			using var scene = new TutorialScene();
			var tutorial = TutorialScene.Tutorial("once", TutorialScene.Step("Hi"));
			int saved = 0;
			scene.Saved.OnTutorialFinished.Subscribe(_ => saved++);

			scene.Manager.StartTutorial(tutorial);
			// The second FinishTutorial on an already finished tutorial must not save again, so
			// the saved-data event count stays at one.
			scene.Manager.FinishTutorial(tutorial);
			scene.Manager.FinishTutorial(tutorial);

			Assert.Equal(1, saved);
			Assert.True(scene.Saved.IsTutorialCompleted(tutorial));
		}

		[Fact]
		public void StarterStartsItsTutorialOnlyWhenEnabledInOptionsAndNotDone()
		{
			using var scene = new TutorialScene();
			var tutorial = TutorialScene.Tutorial("starter", TutorialScene.Step("Hi"));
			var starter = scene.NewObject("Starter").AddComponent<TutorialStarter>();
			SerializedFields.Set(starter, "_tutorial", tutorial);
			SerializedFields.Set(starter, "_tutorialSavedData", scene.Saved);

			// TutorialOptions.Instance is shared; with Enable off, Trigger starts nothing.
			TutorialOptions.Instance.Enable.Value = false;
			starter.Trigger(null);
			Assert.Null(scene.Manager.CurrentTutorial.Value);

			TutorialOptions.Instance.Enable.Value = true;
			// HasNoEffect is false while the options allow the tutorial and it is not yet
			// completed.
			Assert.False(starter.HasNoEffect());
			starter.Trigger(null);
			Assert.Same(tutorial, scene.Manager.CurrentTutorial.Value);

			// The tutorial has one step, so this completes it; from then on the starter reports no
			// effect and a new Trigger does not restart it.
			scene.Manager.GoToNextStep();
			Assert.True(starter.HasNoEffect());
			starter.Trigger(null);
			Assert.Null(scene.Manager.CurrentTutorial.Value);
		}

		[Fact]
		public void FinisherEndsTheTutorialAndSavesItOnce()
		{
			using var scene = new TutorialScene();
			var tutorial = TutorialScene.Tutorial("finisher", TutorialScene.Step("One"), TutorialScene.Step("Two"));
			var finisher = scene.NewObject("Finisher").AddComponent<TutorialFinisher>();
			SerializedFields.Set(finisher, "_tutoData", tutorial);
			SerializedFields.Set(finisher, "_tutoSavedData", scene.Saved);
			int finished = 0;
			scene.Manager.OnTutorialFinished.Subscribe(_ => finished++);
			scene.Manager.StartTutorial(tutorial);

			// FinishTutorial on the finisher stops the running tutorial and records it as
			// completed.
			finisher.FinishTutorial();

			Assert.Null(scene.Manager.CurrentTutorial.Value);
			Assert.True(scene.Saved.IsTutorialCompleted(tutorial));
			Assert.True(finisher.HasNoEffect());
			// Triggering again after completion must not finish or raise a second time, so the
			// counter stays at one.
			finisher.Trigger(null);
			Assert.Equal(1, finished);
		}

		[Fact]
		public void TriggerOnTutorialStartedFiresWhenItsTutorialStartsAndGoesWhenDone()
		{
			using var scene = new TutorialScene();
			var tutorial = TutorialScene.Tutorial("trigger", TutorialScene.Step("Hi"));
			var door = scene.NewObject("Door", false);
			var trigger = scene.NewObject("OnTutorial");
			// ObjectEnabler is looked up by its full name in the assembly that defines
			// BaseTrigger; it targets the door, which starts inactive.
			var enabler = trigger.AddComponent(typeof(BaseTrigger).Assembly.GetType("Tools.ObjectEnabler"));
			SerializedFields.Set(enabler, "_gameObject", door);
			var onStarted = trigger.AddComponent<TriggerOnTutorialStarted>();
			SerializedFields.Set(onStarted, "_tutorial", tutorial);
			SerializedFields.Set(onStarted, "_saveData", scene.Saved);
			// One frame lets the new components start before any tutorial is started.
			PlayerLoop.RunFrames(1);

			// Starting a different tutorial leaves the door off; only the tutorial set in
			// _tutorial turns it on.
			scene.Manager.StartTutorial(TutorialScene.Tutorial("another", TutorialScene.Step("Other")));
			Assert.False(door.activeSelf);
			scene.Manager.StartTutorial(tutorial);
			Assert.True(door.activeSelf);

			scene.Manager.FinishTutorial(tutorial);
			// A trigger created after the tutorial is completed, with _destroyIfCompleted set,
			// removes its own GameObject within one frame; the == null check relies on Unity's
			// equality for destroyed objects.
			var later = scene.NewObject("OnTutorialLater");
			var laterTrigger = later.AddComponent<TriggerOnTutorialStarted>();
			SerializedFields.Set(laterTrigger, "_tutorial", tutorial);
			SerializedFields.Set(laterTrigger, "_saveData", scene.Saved);
			SerializedFields.Set(laterTrigger, "_destroyIfCompleted", true);
			PlayerLoop.RunFrames(1);
			Assert.True(later == null);
		}

		[Fact]
		public void ObjectDisablerHidesItsObjectWhileAnyTutorialRuns()
		{
			using var scene = new TutorialScene();
			var rewards = scene.NewObject("Rewards");
			var disabler = TutorialScene.AddPartComponent(scene.NewObject("Disabler"), "Tutorial.ObjectDisablerDuringTutorial");
			// _toDisable points at the rewards object, which stays visible until a tutorial
			// starts.
			SerializedFields.Set(disabler, "_toDisable", rewards);
			PlayerLoop.RunFrames(1);
			Assert.True(rewards.activeSelf);

			var tutorial = TutorialScene.Tutorial("hide", TutorialScene.Step("Hi"));
			scene.Manager.StartTutorial(tutorial);
			Assert.False(rewards.activeSelf);
			// The single step ends the tutorial here, which brings the rewards object back.
			scene.Manager.GoToNextStep();
			Assert.True(rewards.activeSelf);
		}

		[Fact]
		public void ScreenCloserClosesTheStackOrTheListedScreensWhenATutorialStarts()
		{
			using var scene = new TutorialScene();
			var stack = ScriptableObject.CreateInstance<UIScreenStack>();
			var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
			// Each screen goes on the same layer and stack and is opened at once, so map sits
			// below shop in the stack.
			UIScreen NewScreen()
			{
				var screen = ScriptableObject.CreateInstance<UIScreen>();
				SerializedFields.Set(screen, "_layer", layer);
				SerializedFields.Set(screen, "_stack", stack);
				screen.Open();
				return screen;
			}
			var map = NewScreen();
			var shop = NewScreen();
			var closer = TutorialScene.AddPartComponent(scene.NewObject("Closer"), "Tutorial.ScreenCloserWherTutoStartsIfNeeded");
			SerializedFields.Set(closer, "_stack", stack);
			PlayerLoop.RunFrames(1);

			var closeShop = TutorialScene.Tutorial("closeShop", TutorialScene.Step("Hi"));
			// A tutorial that lists only the shop in _screensToBeClosed closes that screen and
			// leaves the map open.
			SerializedFields.Set(closeShop, "_screensToBeClosed", new[] { shop });
			scene.Manager.StartTutorial(closeShop);
			Assert.False(stack.Contains(shop));
			Assert.True(stack.Contains(map));
			scene.Manager.FinishTutorial(closeShop);

			var closeAll = TutorialScene.Tutorial("closeAll", TutorialScene.Step("Hi"));
			// With _screenStackShouldBeClosed set, starting the tutorial empties the whole stack
			// instead.
			SerializedFields.Set(closeAll, "_screenStackShouldBeClosed", true);
			scene.Manager.StartTutorial(closeAll);
			Assert.True(stack.IsEmpty());
		}

		[Fact]
		public void TutorialCommandStartsATutorialByKeyAndListsThem()
		{
			using var scene = new TutorialScene();
			var intro = TutorialScene.Tutorial("intro", TutorialScene.Step("Hi"));
			var shop = TutorialScene.Tutorial("shop", TutorialScene.Step("Buy"));
			var command = SaveScene.NewCommand<TutorialCommand>("tuto");
			SerializedFields.Set(command, "_tutorialList", new[] { intro, shop });
			var console = DevConsolePrefab.Load(command);

			// -list only logs the configured tutorials, each on a tab-and-dash line, and starts
			// none.
			var logs = CaptureLogs(() => DevConsolePrefab.Type(console, "tuto -list"));
			Assert.Contains(logs, l => l.Contains("\t- intro") && l.Contains("\t- shop"));
			Assert.Null(scene.Manager.CurrentTutorial.Value);

			// A key argument starts the matching tutorial, and the console logs result code 0 for
			// the command.
			logs = CaptureLogs(() => DevConsolePrefab.Type(console, "tuto shop"));
			Assert.Same(shop, scene.Manager.CurrentTutorial.Value);
			Assert.Contains("Command tuto processed with result 0", logs);
		}

		[Fact]
		public void TutorialCommandRefusesAnUnknownKeyAndNoArguments()
		{
			using var scene = new TutorialScene();
			var command = SaveScene.NewCommand<TutorialCommand>("tuto");
			SerializedFields.Set(command, "_tutorialList", new[] { TutorialScene.Tutorial("intro", TutorialScene.Step("Hi")) });

			// The return codes pinned here are 1 for a key not in _tutorialList and 5 for an empty
			// argument list; neither call starts a tutorial.
			Assert.Equal(1, command.Process(new[] { "outro" }));
			Assert.Equal(5, command.Process(new string[0]));
			Assert.Null(scene.Manager.CurrentTutorial.Value);
		}
	}
}
