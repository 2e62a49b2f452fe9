/*
 * A per-reaction holder that a view reads. When ResultReactionGenerator takes the object from its
 * pool, it fills in the text, the correctness and the owning generator; the view later hands the
 * object back through DestroyReaction.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class ResultReactionDataContainer : MonoBehaviour
    {
        [SerializeField] ResultReactionData _data;
        readonly ReactiveProperty<string> _text = new ReactiveProperty<string>();
        readonly ReactiveProperty<bool> _isCorrect = new ReactiveProperty<bool>();
        ResultReactionGenerator _generator;
        public ResultReactionData Data => _data;

        public IReadOnlyReactiveProperty<string> Text => _text;

        public IReadOnlyReactiveProperty<bool> IsCorrect => _isCorrect;

        public void SetText(string text)
        {
            _text.Value = text;
        }

        public void SetIsCorrect(bool isCorrect)
        {
            _isCorrect.Value = isCorrect;
        }

        public void SetGenerator(ResultReactionGenerator generator)
        {
            _generator = generator;
        }

        /// <summary>
        /// SetGenerator must have run first. The generator releases the object back to its pool
        /// rather than destroying it.
        /// </summary>
        public void DestroyReaction(GameObject reaction)
        {
            _generator.DestroyReaction(reaction);
        }
    }
}
