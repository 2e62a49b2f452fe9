/*
 * Holds one lock block's choice strings and a position that cycles through them, publishing the
 * selected string through a reactive property. SetValue must run before IncrementChoice or
 * GetAnswer, because both depend on the choices array it stores.
 */
using UniRx;
using UnityEngine;

namespace Puzzles
{
    public class CombinationLockBlockDataContainer : MonoBehaviour
    {
        // Fields
        [SerializeField]
        private int _index;

        private int _answerIndex;

        private string[] _choices;

        private readonly ReactiveProperty<string> _currentAnswer = new ReactiveProperty<string>();

        //Properties

        public IReadOnlyReactiveProperty<string> CurrentAnswer => _currentAnswer;

        // Methods
        public void SetValue(string[] choices, int startIndex)
        {
            _choices = choices;
            _answerIndex = startIndex;
            RefreshValue();
        }

        public bool IsActivated()
        {
            return gameObject.activeInHierarchy;
        }

        public void IncrementChoice(bool isUp)
        {
            int factor = isUp ? 1 : -1;

            _answerIndex += factor ;

            //Bound the choice index
            int total = _choices.Length;

            // Wraps around at both ends: with 4 choices, stepping down from 0 gives 3 and stepping
            // up from 3 gives 0.
            if (_answerIndex < 0)
            {
                _answerIndex = total - 1;
            }
            else if (_answerIndex >= total)
            {
                _answerIndex = 0;
            }


            RefreshValue();
        }

        private void RefreshValue()
        {
            _currentAnswer.Value = _choices[_answerIndex];
        }

        public string GetAnswer()
        {
            return _currentAnswer.Value;
        }
    }
}
