/*
 * Types each new tutorial step's text through the TextTyper on this GameObject. When the current
 * step becomes null, the typer is reset instead.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Tutorial.Views
{
    [RequireComponent(typeof(TextTyper))]
    public class TutorialStepTextView : MonoBehaviour
    {
        private TextTyper _typer;

        private void Awake()
        { 
            _typer = GetComponent<TextTyper>();
        }
        
        private void Start()
        {
            // Null steps are not filtered here, so the text is cleared when a step ends.
            SingletonFromAsset<TutorialManager>.Instance.CurrentTutorialStep
               .Subscribe(OnTutorialStepChanged)
               .AddTo(gameObject);
        }

        private void OnTutorialStepChanged(TutorialStep step)
        {
            if (step == null)
            {
                _typer.ResetContent();
            }
            else
            {
                _typer.Type(step.Text, false, false);
            }
        }
    }
}
