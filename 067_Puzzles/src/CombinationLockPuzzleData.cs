/*
 * Stores a combination lock puzzle's settings: shared choices, each block's starting choice index,
 * the expected answer, and optional text and image clues. GetInitCode and GetInitIndex give the
 * starting state. IsCorrect compares a submitted string with the stored answer.
 */
using System.Text;
using Tools;
using UnityEngine;

namespace Puzzles
{
    [CreateAssetMenu(menuName = "Scriptables/Puzzles/Combination Lock Data")]
    public class CombinationLockPuzzleData : PuzzleData, IPuzzleImage, IPuzzleText
    {
        [SerializeField]
        private string[] _choices;

        [SerializeField, Tooltip("Should be the same lenght as the answer")]
        private int[] _initIndexes;

        [SerializeField, Tooltip("The length of answer decide the number of blocks")]
        private string _answer;

        [SerializeField]
        private Optional<GameText> _textClue;

        [SerializeField]
        private Optional<Sprite> _imageClue;

        /// <summary>
        /// Counts characters, so an answer of "1234" gives four blocks.
        /// </summary>
        public int NBlocks => _answer.Length;

        /// <summary>
        /// A disabled clue yields null, which makes the interface's HasImage or HasText false.
        /// </summary>
        public Sprite PuzzleImage => _imageClue.Enabled ? _imageClue.Value : null;

        public GameText PuzzleText => _textClue.Enabled ? _textClue.Value : null;

        public string GetInitCode()
        {
            var builder = new StringBuilder();
            // Joins the choice at each start index. Choices {"A","B","C"} with indexes {2,0} give
            // "CA".
            for (var i = 0; i < _initIndexes.Length; i++)
            {
                builder.Append(_choices[_initIndexes[i]]);
            }

            return builder.ToString();
        }

        public string[] GetChoices()
        {
            return _choices;
        }

        public int GetInitIndex(int blockIndex)
        {
            return _initIndexes[blockIndex];
        }

        /// <summary>
        /// Exact, case-sensitive ordinal string comparison.
        /// </summary>
        public override bool IsCorrect(string answer)
        {
            return _answer == answer;
        }
    }
}
