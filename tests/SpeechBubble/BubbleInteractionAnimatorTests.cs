/*
 * Tests that BubbleSpeechInteractionAnimator on an NPC makes it say its default line before the
 * interaction goes on: right after interacting the bubble is up and only "pre" has run, and once
 * the half-second line and its hide are over, "action" follows.
 */
using SpeechBubble;
using Tests.Tools2DInteraction;
using UnityEngine;
using Xunit;

namespace Tests.SpeechBubble
{
	public class BubbleInteractionAnimatorTests
	{
		[Fact]
		public void TheNpcSaysALineBeforeTheInteractionGoesOn()
		{
			using var bubbles = new BubbleScene(0f, BubbleScene.TextLine("Hello there", durationSec: 0.5f));
			using var scene = new InteractionScene();
			bubbles.Npc.AddComponent<BubbleSpeechInteractionAnimator>();
			var npc = bubbles.Npc.AddComponent<TestInteractable>();
			bubbles.Npc.AddComponent<BoxCollider2D>();
			scene.Enter(npc);

			scene.Interactor.Interact();
			PlayerLoop.RunFrames(2);
			Assert.True(bubbles.IsShown);
			Assert.Equal(new[] { "pre" }, npc.Calls);

			PlayerLoop.RunFrames(BubbleScene.FramesPerSecond);
			Assert.False(bubbles.IsShown);
			Assert.Equal(new[] { "pre", "action" }, npc.Calls);
		}
	}
}
