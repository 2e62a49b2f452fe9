/*
 * Shows this widget while a step with text is typing. It hides once the linked typer reports the
 * full text typed, or when the step is null.
 */
using Tools;
using TextTools;
using UniRx;
using UnityEngine;
using UITools;

namespace Tutorial.Views
{
    public class TutorialTextTypingFinisherDisplayer : WidgetWithContent
    {
        [SerializeField] private TextTyper _typer;

        private void Start()
        {
            SingletonFromAsset<TutorialManager>.Instance.CurrentTutorialStep
               .Subscribe(OnTutorialStepChanged)
               .AddTo(gameObject);

            // Hides as soon as typing completes, even while the same step is still current.
            _typer.OnFullTextTyped.Subscribe(_ =>
            {
                Show(false);
            }).AddTo(gameObject);
            
            Show(false);
        }

        private void OnTutorialStepChanged(TutorialStep step)
        {
            // A null step, or a step whose text is null, hides the widget.
            Show(step != null && step.Text != null);
        }
    }
}
