/*
 * Fires this trigger on each correct-answer event for the puzzle of the nearest parent IPuzzle;
 * the subscription ends when the GameObject is destroyed.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Puzzles
{
    internal sealed class TriggerOnPuzzleSuccess : BaseTrigger
    {
        private void Start()
        {
            PuzzleData puzzle = GetComponentInParent<IPuzzle>().Puzzle;

            PuzzleEvents.Instance
                .PuzzleAnswerEvent
                .Where(t => t.Item1 == puzzle && t.Item2)
                .Subscribe(_=> { Trigger(); })
                .AddTo(gameObject);
        }
    }
}
