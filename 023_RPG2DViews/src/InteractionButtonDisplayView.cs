/*
 * Shows the interaction button while the interactor has a target and hides it otherwise, setting
 * the button up again for each new target.
 */
using Tools2D.Interaction;
using UITools;
using UniRx;
using UnityEngine;

namespace RPG2D.Views
{
    public class InteractionButtonDisplayView : WidgetWithContent
    {
        [SerializeField] private InteractorTargetReactiveVariable _currentTarget;
        [SerializeField] private InteractionButton _interactionButton;

        private void Start()
        {
            // AddTo ends the subscription when this game object is destroyed.
            _currentTarget.CurrentTarget.Subscribe(OnInteractionTargetChanged).AddTo(gameObject);
        }

        private void OnInteractionTargetChanged(IInteractable target)
        {
            // AutoInteractor targets also hide the widget, and the button keeps its previous
            // setup.
            if (target == null || target is AutoInteractor)
            {
                Show(false);
                return;
            }

            Show(true);
            _interactionButton.Init(target, _currentTarget.Interactor);
        }

    }
}
