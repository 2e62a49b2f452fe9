/*
 * Back button for the introduction. It first pages back within the typed text, and steps back to
 * the previous introduction step only when the typer has no earlier page.
 */
using TextTools;
using UITools;
using UnityEngine;

public class IntroductionBackButton : BasicButton
{
    [SerializeField] private TextTyper _typer;

    private IntroductionDataContainer _introductionData;

    private void Awake()
    {
        // Looks up the container on this object or on an ancestor, where the button expects to
        // find one.
        _introductionData = GetComponentInParent<IntroductionDataContainer>();
    }

    protected override void ClickAction()
    {
        if (_typer.ReturnToPreviousPage())
        {
            return;
        }

        _introductionData.ReturnToPreviousStep();
    }
}
