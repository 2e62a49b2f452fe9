/*
 * Checks that an objective-driven override sets ActionSequenceStarter.AllowSkip. The override is
 * configured through serialized fields while its object is inactive and started with one frame. It
 * then enables skipping as soon as the quest holder completes the objective, with no further frame
 * run.
 */
using ActionSequence;
using Tests.Quests;
using Tests.Tools2DDirection;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.RPG2D
{
	public class SkipOverrideTests
	{
		[Fact]
		public void ACutSceneBecomesSkippableWhenItsObjectiveIsCompleted()
		{
			using var scene = new QuestScene();
			scene.Save.Start();
			var objective = scene.Objective(scene.Intro, "talk");
			var go = new GameObject("CutScene");
			go.SetActive(false);
			var sequence = go.AddComponent<ActionSequenceStarter>();
			var overrider = go.AddComponent(DirectionScene.GameType("RPG2D.ActionSequenceSkipOverrideAccordingToObjectiveCompletion"));
			SerializedFields.Set(overrider, "_objective", objective);
			SerializedFields.Set(overrider, "_quest", scene.Intro);
			SerializedFields.Set(overrider, "_questSavedData", scene.Holder);
			SerializedFields.Set(overrider, "_allowSkipAfterCompletion", true);
			go.SetActive(true);
			PlayerLoop.RunFrames(1);

			Assert.False(sequence.AllowSkip);

			scene.Holder.CompleteObjective(scene.Intro, objective);
			Assert.True(sequence.AllowSkip);
			Object.Destroy(go);
		}
	}
}
