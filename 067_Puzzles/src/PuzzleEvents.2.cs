/*
 * Lazily created shared hub for answer results: PuzzleValidator publishes each puzzle with its
 * correctness through NotifyPuzzleAnswer, and subscribers such as TriggerOnPuzzleSuccess receive
 * them through PuzzleAnswerEvent.
 */
using System;
using UniRx;

namespace Puzzles
{
    public class PuzzleEvents
    {
        private static PuzzleEvents _instance;

        public static PuzzleEvents Instance => _instance ??= new PuzzleEvents();

        private readonly Subject<(PuzzleData, bool)> _puzzleAnswerEvent = new Subject<(PuzzleData, bool)>();

        public IObservable<(PuzzleData, bool)> PuzzleAnswerEvent => _puzzleAnswerEvent;

        public void NotifyPuzzleAnswer(PuzzleData puzzle, bool isSuccess)
        {
            _puzzleAnswerEvent.OnNext((puzzle, isSuccess));
        }
    }
}
