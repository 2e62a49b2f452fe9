/*
 * Calls Trigger whenever the IInteractable on this object reports OnInteractionFinished, after
 * base Awake has run.
 */
using Tools2D.Interaction;
using UniRx;
using UnityEngine;

namespace Tools2D
{
    [RequireComponent(typeof(IInteractable))]
    internal sealed class TriggerAfterInteraction : Tools.BaseTrigger
    {
        protected override void Awake()
        {
            base.Awake();
            _ = GetComponent<IInteractable>().OnInteractionFinished.Subscribe(_ => Trigger()).AddTo(gameObject);
        }
    }
}
