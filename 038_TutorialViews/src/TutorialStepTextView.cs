/*
 * Types the current step's text, hiding the widget when there is no step or the text is null or
 * empty.
 */
using TextTools;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace Tutorial.Views
{
    public class TutorialStepTextView : WidgetWithContent
    {
        [SerializeField] private TextTyper _text;

        protected override void Awake()
        {
            TutorialManager.Instance?.CurrentTutorialStep
                .Subscribe(step =>
                {
                    if (step == null || string.IsNullOrEmpty(step.Text))
                    {
                        Show(false);
                        return;
                    }

                    Show(true);

                    // The typer's text translators are switched off before each step text is
                    // typed.
                    if (_text != null)
                        _text.UseTextTranslators = false;

                    _text?.Type(step.Text);
                })
                .AddTo(gameObject);

            base.Awake();
        }
    }
}
