/*
 * Mirrors the parent reaction container's text, and colors it through the reaction data's color
 * choice for the correct flag.
 */
using Ralvizo.TextTools;
using UniRx;

namespace Minigames.Views
{
    internal sealed class ResultReactionTextView : BasicText
    {
        private void Start()
        {
            var reaction = GetComponentInParent<ResultReactionDataContainer>();
            reaction.Text.Subscribe(SetText).AddTo(gameObject);

            reaction.IsCorrect.Select(reaction.Data.GetColor).Subscribe(SetColor).AddTo(gameObject);
        }
    }
}
