/*
 * Holds one wheel of a combination lock: a list of choices and a position in it. The selected
 * choice is published through CurrentAnswer whenever the position changes. SetValue must run
 * before IncrementChoice or GetAnswer, because the choices array starts unset.
 */
using UniRx;
using UnityEngine;

namespace Puzzles
{
    public class CombinationLockBlockDataContainer : MonoBehaviour
    {
        private readonly ReactiveProperty<string> _currentAnswer = new ReactiveProperty<string>();
        public IReadOnlyReactiveProperty<string> CurrentAnswer => _currentAnswer;

        [SerializeField]
        private int _index;
        private int _answerIndex;
        private string[] _choices;

        public void SetValue(string[] choices, int startIndex)
        {
            _choices     = choices;
            _answerIndex = startIndex;
            RefreshValue();
        }

        public bool IsActivated()
        {
            return gameObject.activeInHierarchy;
        }

        public void IncrementChoice(bool isUp)
        {
            var increment = isUp ? 1 : -1;
            _answerIndex += increment;

            var numberOfChoices = _choices.Length;
            // Steps wrap around both ends. With three choices, index 2 stepped up becomes 0, and
            // index 0 stepped down becomes 2.
            if (_answerIndex < 0)
            {
                _answerIndex = numberOfChoices - 1;
            }
            else if (_answerIndex >= numberOfChoices)
            {
                _answerIndex = 0;
            }

            RefreshValue();
        }

        private void RefreshValue()
        {
            _currentAnswer.Value = _choices[_answerIndex];
        }

        /// <summary>
        /// Returns the last published value, so it is null until SetValue runs.
        /// </summary>
        public string GetAnswer()
        {
            return _currentAnswer.Value;
        }
    }
}
