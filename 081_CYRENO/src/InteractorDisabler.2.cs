/*
 * Turns off the Interactor on the same object while any UI screen is stacked or an action sequence
 * involving the player is running. If the flag is set, it also stays off while a tutorial is
 * active. The state is recomputed whenever the action sequence count, the stack count or the
 * current tutorial changes.
 */
using ActionSequence;
using System.Linq;
using Tools;
using Tools2D;
using Tools2D.Interaction;
using Tutorial;
using UniRx;
using UIFlow;
using UnityEngine;

[RequireComponent(typeof(Interactor))]
public sealed class InteractorDisabler : MonoBehaviour
{
    [SerializeField] private UIScreenStack _stack;
    [SerializeField] private bool _preventDuringTutorial;

    private void Start()
    {
        Interactor interactor = GetComponent<Interactor>();
        // The true argument makes each count stream report its current value on subscribe.
        // CombineLatest needs a value from both streams, so this lets it fire at once and set the
        // initial state.
        Observable.CombineLatest(ActionSequenceEvents.Instance.CurrentActionSequences.ObserveCountChanged(true), _stack.Stack.ObserveCountChanged(true), (a, b) => (a, b)).Subscribe(c =>
        {
            interactor.Enable(!ShouldDisable());
        }).AddTo(gameObject);

        // Tutorial changes are observed only when the flag is set and a TutorialManager exists.
        if (_preventDuringTutorial && SingletonFromAsset<TutorialManager>.Instance != null)
        {
            SingletonFromAsset<TutorialManager>.Instance.CurrentTutorial.Subscribe(_ =>
            {
                interactor.Enable(!ShouldDisable());
            }).AddTo(gameObject);
        }
    }

    private bool ShouldDisable()
    {
        // The checks run in order and stop at the first reason to disable. Any stacked screen is
        // enough on its own.
        if (_stack.Count > 0)
            return true;

        if (IsActionSequenceRelatedToPlayer())
            return true;

        if (_preventDuringTutorial && IsTutorialRunning())
            return true;

        return false;
    }

    private bool IsActionSequenceRelatedToPlayer()
    {
        if (ActionSequenceEvents.Instance != null)
        {
            return ActionSequenceEvents.Instance.CurrentActionSequences.Count(a => a.IsRelatedToPlayer) > 0;
        }

        return false;
    }

    private bool IsTutorialRunning()
    {
        return SingletonFromAsset<TutorialManager>.Instance != null && SingletonFromAsset<TutorialManager>.Instance.CurrentTutorial.Value != null;
    }
}
