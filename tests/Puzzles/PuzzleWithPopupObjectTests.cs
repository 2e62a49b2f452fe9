/*
 * Drives a puzzle's world object through a full interaction: set up on an inactive object, entered
 * by the player's trigger, interacted with, then stopped. It checks that the puzzle becomes
 * current, its popup enters the screen stack and the player turns Down toward the safe placed
 * below. It also checks that the finished event fires only once the interaction stops.
 */
using Puzzles;
using Tests.Tools2DInteraction;
using Tools;
using Tools2D.Direction;
using Tools2D.Interaction;
using UIFlow;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Puzzles
{
	public class PuzzleWithPopupObjectTests
	{
		[Fact]
		public void InteractingMakesThePuzzleCurrentAndOpensItsPopupUntilItCloses()
		{
			var puzzle = PuzzleAssets.Lock("42", new[] { 0, 0 });
			var current = PuzzleAssets.Current();
			var popup = ScriptableObject.CreateInstance<UIScreen>();
			SerializedFields.Set(popup, "_layer", ScriptableObject.CreateInstance<UIScreenLayer>());
			SerializedFields.Set(popup, "_stack", ScriptableObject.CreateInstance<UIScreenStack>());
			var color = ScriptableObject.CreateInstance<GameColor>();
			using var scene = new InteractionScene(Direction2D.Right);
			// Kept inactive until every serialized field below is set, so the components' start-up
			// code sees them.
			var safe = scene.New("Safe", new Vector2(0f, -2f), active: false);
			safe.AddComponent<BoxCollider2D>();
			var interactable = safe.AddComponent(PuzzleAssets.GameType("Puzzles.PuzzleWithPopupObjectInteractable"));
			SerializedFields.Set(interactable, "_puzzle", puzzle);
			SerializedFields.Set(interactable, "_currentPuzzle", current);
			SerializedFields.Set(interactable, "_puzzlePopupScreen", popup);
			SerializedFields.Set(interactable, "_interactionColor", color);
			safe.SetActive(true);
			int finished = 0;
			((IInteractable)interactable).OnInteractionFinished.Subscribe(_ => finished++);
			// Calls the player's trigger handler directly, so the safe's collider is registered
			// without a physics step.
			scene.Player.SendMessage("OnTriggerEnter2D", safe.GetComponent<Collider2D>());

			scene.Interactor.Interact();

			Assert.Same(puzzle, current.Value);
			Assert.True(popup.IsInStack.Value);
			Assert.Equal(Direction2D.Down, scene.Direction.CurrentDirection);
			// While the popup is open the interaction has not finished; stopping it closes the
			// popup and fires the event once.
			Assert.Equal(0, finished);
			scene.Interactor.StopCurrentInteraction();
			Assert.False(popup.IsInStack.Value);
			Assert.Equal(1, finished);
		}
	}
}
