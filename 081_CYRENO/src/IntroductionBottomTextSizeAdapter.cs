/*
 * Sets the preferred height of this LayoutElement from the current introduction step. It uses a
 * shorter height on the player skin screen and the standard height on every other screen.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class IntroductionBottomTextSizeAdapter : MonoBehaviour
{
    [SerializeField] private int _standardHeight = 500;
    [SerializeField] private int _skinSelectionHeight = 350;

    private LayoutElement _element;

    private void Awake()
    {
        _element = GetComponent<LayoutElement>();

        GetComponentInParent<IntroductionDataContainer>().OnStepChanged.Subscribe(OnStepChanged).AddTo(gameObject);
    }

    private void OnStepChanged(IntroductionData.Step step)
    {
        // A null step leaves the height as it was.
        if (step == null)
        {
            return;
        }

        if (step.ScreenType == IntroductionScreenType.PlayerSkin)
        {
            // With the default values, this gives 350 on the skin screen against 500 elsewhere.
            _element.preferredHeight = _skinSelectionHeight;
            return;
        }

        _element.preferredHeight = _standardHeight;
    }
}
