/*
 * When clicked, goes back one page in the typed text if the typer can; only when it cannot does
 * the introduction move to its previous step.
 */
using TextTools;
using UITools;
using UnityEngine;
using UnityEngine.Serialization;

public class IntroductionBackButton : BasicButton
{
    [SerializeField] private TextTyper _typer;
    private IntroductionDataContainer _introductionData;

    private void Awake()
    {
        // The container is found on this object or a parent once in Awake, and ClickAction relies
        // on it.
        _introductionData = GetComponentInParent<IntroductionDataContainer>();
    }

    protected override void ClickAction()
    {
        if (_typer.ReturnToPreviousPage(false))
        {
            return;
        }

        _introductionData.ReturnToPreviousStep();
    }
}
