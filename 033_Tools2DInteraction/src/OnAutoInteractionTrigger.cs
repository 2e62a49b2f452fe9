/*
 * Calls Trigger each time the AutoInteractor on this object or an ancestor starts an
 * auto-interaction; one must exist when Start runs.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    internal sealed class OnAutoInteractionTrigger : Tools.BaseTrigger
    {
        private void Start() => _ = GetComponentInParent<AutoInteractor>()
                .OnAutoInteractionStarted.Subscribe(_ => Trigger())
                .AddTo(gameObject);
    }
}
