/*
 * Asset-backed reactive slot holding the puzzle currently shown, shared by interactables and
 * validators.
 */
using Tools;
using UnityEngine;

namespace Puzzles
{
    [CreateAssetMenu(menuName = "Scriptables/Puzzles/Puzzle Reactive Variable")]
    public class PuzzleReactiveVariable : ReactiveVariable<PuzzleData>
    {
    }
}
