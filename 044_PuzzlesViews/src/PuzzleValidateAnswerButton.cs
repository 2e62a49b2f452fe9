/*
 * On click, asks the nearest PuzzleValidator in the parent hierarchy to check the answer.
 */
namespace Puzzles.Views
{
    using UITools;

    internal sealed class PuzzleValidateAnswerButton : BasicButton
    {
        protected override void ClickAction()
        {
            GetComponentInParent<PuzzleValidator>().Validate();
        }
    }
}
