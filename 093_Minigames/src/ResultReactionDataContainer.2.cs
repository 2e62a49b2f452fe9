/*
 * Sits on a pooled reaction object and holds the text and correctness set by
 * ResultReactionGenerator, exposing them as reactive properties for views to bind to.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class ResultReactionDataContainer : MonoBehaviour
    {
        [SerializeField] private ResultReactionData _data;
        public ResultReactionData Data => _data;
        
        private ResultReactionGenerator _generator;

        public IReadOnlyReactiveProperty<string> Text => _text;
        private readonly ReactiveProperty<string> _text = new ReactiveProperty<string>();
        
        public IReadOnlyReactiveProperty<bool> IsCorrect => _isCorrect;
        private readonly ReactiveProperty<bool> _isCorrect = new ReactiveProperty<bool>();
        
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
            // Stores the generator that spawned this reaction so DestroyReaction can hand the
            // object back to that generator's pool; DestroyReaction relies on this having been
            // called first.
            _generator = generator;
        }

        public void DestroyReaction(GameObject reaction)
        {
            _generator.DestroyReaction(reaction);
        }
    }
}
