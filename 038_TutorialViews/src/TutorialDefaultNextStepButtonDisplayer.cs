/*
 * Shows the default continue button and a raycast blocker for tutorial steps. A step change turns
 * the blocker on whenever a step exists and hides the button. Once the typer finishes, both stay
 * up only if the step's button key equals the default key, so other steps leave input open to
 * their own button. Finishing the tutorial drops the blocker.
 */
using UnityEngine;
using TextTools;
using Tools;
using UnityEngine.UI;
using UniRx;
using UITools;

namespace Tutorial.Views
{
    public class TutorialDefaultNextStepButtonDisplayer : WidgetWithContent
    {
        [SerializeField] private TextTyper _typer;
        [SerializeField] private StringDataHolder _defaultButtonKey;
        [SerializeField] private GameObject _raycastBlocker;

        private TutorialStep CurrentStep => TutoManager.CurrentTutorialStep.Value;
        private TutorialManager TutoManager => TutorialManager.Instance;

        private void Start()
        {
            TutoManager.CurrentTutorialStep.Subscribe(OnTutorialStepChanged).AddTo(gameObject);

            _typer.OnFullTextTyped.Subscribe(_ => {
                OnTutoStepFullyTyped();
            }).AddTo(gameObject);

            TutoManager.OnTutorialFinished.Subscribe(_ =>
            {
                ShowRaycastBlocker(false);
            }).AddTo(gameObject);
        }

        private void OnTutorialStepChanged(TutorialStep step)
        {
            ShowRaycastBlocker(step != null);
            Show(false);
        }

        private void OnTutoStepFullyTyped()
        {
            bool show = CurrentStep != null && CurrentStep.ButtonKey != null && CurrentStep.ButtonKey == _defaultButtonKey.Value;
            Show(show);

            // Unlike the button check, a null ButtonKey isn't tested here; the blocker stays only
            // if the default key value is also null.
            ShowRaycastBlocker(CurrentStep != null && CurrentStep.ButtonKey == _defaultButtonKey.Value);
        }

        private void ShowRaycastBlocker(bool show)
        {
            _raycastBlocker.SetActive(show);
        }
    }
}
