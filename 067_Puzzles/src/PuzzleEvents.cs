/*
 * Lazily created shared hub that broadcasts each validated answer as a pair of puzzle and success
 * flag. As a plain Subject it replays nothing, so late subscribers miss earlier answers.
 */
using System;
using UniRx;

namespace Puzzles
{
    public class PuzzleEvents
    {
        private readonly Subject<(PuzzleData, bool)> _puzzleAnswerEvent = new Subject<(PuzzleData, bool)>();
        private static                   PuzzleEvents _instance;

        public static PuzzleEvents Instance
        {
            get { return _instance ?? (_instance = new PuzzleEvents()); }
        }

        public IObservable<(PuzzleData, bool)> PuzzleAnswerEvent => _puzzleAnswerEvent;

        public void NotifyPuzzleAnswer(PuzzleData puzzle, bool isSuccess)
        {
            _puzzleAnswerEvent.OnNext((puzzle, isSuccess));
        }
    }
}
