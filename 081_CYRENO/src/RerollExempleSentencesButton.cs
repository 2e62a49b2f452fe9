/*
 * Clicking asks the nearest parent sentence setter to pick new sentences.
 */
using UITools;
public class RerollExempleSentencesButton : BasicButton
{
    protected override void ClickAction()
    {
        GetComponentInParent<ExempleSentencesFromEntryDataSetter>().Randomize();
    }
}
