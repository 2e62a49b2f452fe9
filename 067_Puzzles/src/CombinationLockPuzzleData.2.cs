/*
 * Scriptable asset for a combination-lock puzzle, holding the shared choice strings, each block's
 * starting index, the expected answer, and optional text and image clues. The answer's character
 * count sets the number of blocks, and a submitted answer is checked by exact string equality.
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
        public int NBlocks => _answer.Length;

        public Sprite PuzzleImage => _imageClue.Enabled ? _imageClue.Value : null;
        public GameText PuzzleText => _textClue.Enabled ? _textClue.Value : null;

        public string GetInitCode()
        {
            StringBuilder code = new StringBuilder();

            // Joins the choice picked by each starting index: with choices {"A","B"} and indexes
            // {1,0}, the code is "BA".
            for (int i = 0; i < _initIndexes.Length; i++)
            {
                code.Append(_choices[_initIndexes[i]]);
            }

            return code.ToString();
        }

        public string[] GetChoices()
        {
            return _choices;
        }

        public int GetInitIndex(int blockIndex)
        {
            return _initIndexes[blockIndex];
        }

        public override bool IsCorrect(string answer)
        {
            return _answer == answer;
        }
    }
}
