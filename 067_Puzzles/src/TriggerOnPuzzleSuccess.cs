/*
 * Calls Trigger whenever the parent's puzzle is answered correctly. The subscription ends when the
 * GameObject is destroyed, and answers made before Start are missed.
 */
using Tools;
using UniRx;

namespace Puzzles
{
    internal sealed class TriggerOnPuzzleSuccess : BaseTrigger
    {
        private void Start()
        {
            var puzzle = GetComponentInParent<IPuzzle>().Puzzle;
            PuzzleEvents.Instance.PuzzleAnswerEvent
                        .Where(t => t.Item1 == puzzle && t.Item2)
                        .Subscribe(_ => { Trigger(); })
                        .AddTo(gameObject);
        }
    }
}
