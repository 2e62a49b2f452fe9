/*
 * When clicked, this asks the nearest parent puzzle validator to check the answer.
 */
using UITools;

namespace Puzzles.Views
{
    internal sealed class PuzzleValidateAnswerButton : BasicButton
    {
        protected override void ClickAction()
        {
            GetComponentInParent<PuzzleValidator>().Validate();
        }
    }
}
