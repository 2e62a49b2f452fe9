/*
 * Shows the next-step indicator after each typed page. It hides when typing starts and, once a
 * page is done, shows on every page but the last.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace Tutorial.Views
{
    public class TutorialNextStepIndicatorView : WidgetWithContent
    {
        [SerializeField] private StringDataHolder _defaultNextStepButtonKey;
        
        private TextTools.TextTyper _typer;
        
        private TutorialStep CurrentStep => TutoManager.CurrentTutorialStep.Value;
        private TutorialManager TutoManager => TutorialManager.Instance;

        private void Awake()
        {
            _typer = GetComponentInChildren<TextTools.TextTyper>(true);
            
            _typer.OnStartTyping.Subscribe(_ => {
                Show(false);
            }).AddTo(gameObject);
        
            _typer.OnPageTyped.Subscribe(_ => {
                OnPageTyped();
            }).AddTo(gameObject);
        }

        private void OnPageTyped()
        {
            if (CurrentStep == null)
            {
                Show(false);
                return;
            }

            // On the last page it shows only for steps with no button key or with the default key,
            // because any other key waits for its own button.
            bool show = !_typer.IsLastPage || CurrentStep.ButtonKey == null || CurrentStep.ButtonKey == _defaultNextStepButtonKey.Value;
            Show(show);
        }
    }
}
