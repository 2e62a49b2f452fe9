/*
 * Types each introduction step's text into the attached TextTyper when the parent container
 * changes step, clearing the previous content first.
 */
using Tools;
using TextTools;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(TextTyper))]
public class IntroductionTextView : MonoBehaviour
{
    private TextTyper _typer;
    /// <summary>
    /// Starts at 0, so the first step change can only count as moving back if the index is
    /// negative.
    /// </summary>
    private int _previousStepIndex = 0;
    private IntroductionDataContainer _data;

    private void Awake()
    {
        _typer = GetComponent<TextTyper>();
        _typer.ResetContent();
        _data = GetComponentInParent<IntroductionDataContainer>();
        _data.OnStepChanged
             .Subscribe(step => OnCurrentStepChanged(step.Text))
             .AddTo(gameObject);
    }

    private void OnCurrentStepChanged(GameText text)
    {
        int stepIndex = _data.CurrentStepIndex;
        _typer.ResetContent();
        // The third argument is true only when the index went down. For example, step 3 to 2
        // passes true, while 2 to 3 or 0 to 0 passes false.
        _typer.Type(text, false, stepIndex < _previousStepIndex, 1, 0);
        _previousStepIndex = stepIndex;
    }
}
