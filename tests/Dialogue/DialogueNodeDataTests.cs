/*
 * Tests for DialogueNodeData and DialogueAnswer on their own, with no manager or scene running.
 * Nodes and answers come from the DialogueScene helpers, and their serialized fields are set
 * through SerializedFields.Set. The tests cover reaching nodes through answers, picking the next
 * node by answer status, shuffling answers, hints, and nodes built from plain texts.
 */
using System.Linq;
using Dialogue;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.Dialogue
{
	public class DialogueNodeDataTests
	{
		/// <summary>
		/// start's one answer leads to main and, as its secondary node, to secondary. main leads
		/// back to start, which makes a loop, and secondary leads to deep. ContainsNode counts the
		/// node itself, follows both links of an answer and still returns in spite of the
		/// start–main loop. Nothing links to elsewhere.
		/// </summary>
		[Fact]
		public void ContainsNodeFindsNodesReachedThroughMainAndSecondaryAnswersAndSurvivesLoops()
		{
			var start = DialogueScene.Node("Start", "s");
			var main = DialogueScene.Node("Main", "m");
			var secondary = DialogueScene.Node("Secondary", "x");
			var deep = DialogueScene.Node("Deep", "d");
			var elsewhere = DialogueScene.Node("Elsewhere", "e");
			SerializedFields.Set(start, "_answers", new[] { DialogueScene.Answer("a", DialogueAnswerStatus.Wrong, main, secondary) });
			SerializedFields.Set(main, "_answers", new[] { DialogueScene.Answer("back", DialogueAnswerStatus.Default, start) });
			SerializedFields.Set(secondary, "_answers", new[] { DialogueScene.Answer("on", DialogueAnswerStatus.Default, deep) });

			Assert.True(start.ContainsNode(start));
			Assert.True(start.ContainsNode(main));
			Assert.True(start.ContainsNode(deep));
			// main reaches deep only by going back through start and then through secondary.
			Assert.True(main.ContainsNode(deep));
			Assert.False(start.ContainsNode(elsewhere));
		}

		/// <summary>
		/// An answer with a secondary node picks it for a Wrong status, and picks the main node for
		/// Correct or for no status. An answer without one falls back to main for Wrong, and its
		/// GetSecondaryDialogue gives null.
		/// </summary>
		[Fact]
		public void AWrongAnswerLeadsToItsSecondaryNodeWhenItHasOne()
		{
			var main = DialogueScene.Node("Main", "m");
			var secondary = DialogueScene.Node("Secondary", "x");

			var withSecondary = DialogueScene.Answer("a", DialogueAnswerStatus.Wrong, main, secondary);
			var without = DialogueScene.Answer("b", DialogueAnswerStatus.Wrong, main);

			Assert.Same(secondary, withSecondary.GetNextDialogue(DialogueAnswerStatus.Wrong));
			Assert.Same(main, withSecondary.GetNextDialogue(DialogueAnswerStatus.Correct));
			Assert.Same(main, withSecondary.GetNextDialogue());
			Assert.Same(main, without.GetNextDialogue(DialogueAnswerStatus.Wrong));
			Assert.Null(without.GetSecondaryDialogue());
		}

		[Fact]
		public void RandomizedAnswersComeInANewOrderWithoutTouchingTheAsset()
		{
			var node = DialogueScene.Node("Quiz", "q");
			// Eight answers give 8! = 40320 possible orders, so ten reads that all keep the
			// original order are very unlikely.
			var answers = Enumerable.Range(0, 8).Select(i => DialogueScene.Answer("a" + i, DialogueAnswerStatus.Default, null)).ToArray();
			SerializedFields.Set(node, "_answers", answers);
			SerializedFields.Set(node, "_randomizeAnswersOrder", true);
			// This copy is taken before any read, to show that GetAnswers never reorders the
			// serialized array.
			var original = answers.ToArray();

			var orders = Enumerable.Range(0, 10).Select(_ => node.GetAnswers()).ToList();

			Assert.Equal(original, answers);
			// Sorting both sides by text shows that each read holds the same answers, only in a
			// different order.
			Assert.All(orders, order => Assert.Equal(original.OrderBy(a => a.GetGameText().ToString()), order.OrderBy(a => a.GetGameText().ToString())));
			Assert.Contains(orders, order => !order.SequenceEqual(original));
		}

		/// <summary>
		/// A node starts with no hint. An Optional holding an empty text still counts as no hint,
		/// and only a non-empty text makes HasHint true and comes back from GetHint.
		/// </summary>
		[Fact]
		public void AHintCountsOnlyWhenEnabledAndNotEmpty()
		{
			var node = DialogueScene.Node("Riddle", "r");
			Assert.False(node.HasHint());

			SerializedFields.Set(node, "_hint", new Optional<GameText>(GameText.FromText("")));
			Assert.False(node.HasHint());

			SerializedFields.Set(node, "_hint", new Optional<GameText>(GameText.FromText("Look up")));
			Assert.True(node.HasHint());
			Assert.Equal("Look up", node.GetHint().ToString());
		}

		/// <summary>
		/// FromGameTexts builds a node that holds the given texts in order and has no answers. A
		/// null array gives a node with zero texts rather than failing.
		/// </summary>
		[Fact]
		public void AnInfoNodeFromTextsHasThoseTextsAndNoAnswers()
		{
			var texts = new[] { GameText.FromText("One"), GameText.FromText("Two") };

			var node = DialogueNodeData.FromGameTexts(texts);

			Assert.Equal(2, node.NText);
			Assert.Equal("Two", node.GetText(1).ToString());
			Assert.Equal(0, node.NAnswers);
			Assert.Equal(0, DialogueNodeData.FromGameTexts(null).NText);
		}
	}
}
