/*
 * Binds this text to the parent reaction container: the text stream sets the label, and the
 * correctness stream picks the colour through the data's colour lookup.
 */
using TextTools;
using UniRx;

namespace Minigames.Views
{
    sealed class ResultReactionTextView : BasicText
    {
        void Start()
        {
            var data = GetComponentInParent<ResultReactionDataContainer>();
            data.Text.Subscribe(SetText).AddTo(gameObject);
            data.IsCorrect.Select(data.Data.GetColor).Subscribe(SetColor).AddTo(gameObject);
        }
    }
}
