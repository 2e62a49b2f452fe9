/*
 * Shows its content while the tutorial manager has a current tutorial and hides it otherwise;
 * without a manager it never subscribes.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;

namespace Tutorial.Views
{
    public class TutorialPanelView : WidgetWithContent
    {
        protected override void Awake()
        {
            TutorialManager.Instance?.CurrentTutorial
                .Subscribe(tutorial =>
                {
                    Show(tutorial != null);
                })
                .AddTo(gameObject);

            base.Awake();
        }
    

    }
}
