/*
 * Turns the sibling Interactor on or off by re-checking blocking conditions whenever one of its
 * sources changes. The sources are the number of running action sequences, the number of screens
 * in the UI stack and the current input type. The current tutorial is also watched when the flag
 * is set and a TutorialManager exists. Interaction is disabled by any open screen, a
 * player-related action sequence, a running tutorial when the flag is set, or a listed input type.
 */
using System;
using System.Linq;
using ActionSequence;
using InputTools;
using Tools;
using Tools2D.Interaction;
using Tutorial;
using UIFlow;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(Interactor))]
public sealed class InteractorDisabler : MonoBehaviour
{
    [SerializeField] private UIScreenStack _stack;
    [SerializeField] private bool _preventDuringTutorial;
    [Header("Input Conditions")]
    [SerializeField] private InputType[] _disableInteractorWithThoseInputs;

    [SerializeField] private ReactiveInputTypeVariable _currentInput;

    private Interactor _interactor;

    private void Start()
    {
        _interactor = GetComponent<Interactor>();

        // CombineLatest waits for all three sources; passing true makes each count emit its
        // current value at once, and the reactive input property also emits on subscribe, so the
        // first evaluation happens during Start. The combined tuple is ignored because
        // ShouldDisable reads the current state directly.
        Observable.CombineLatest(
                ActionSequenceEvents.Instance.CurrentActionSequences.ObserveCountChanged(true),
                _stack.Stack.ObserveCountChanged(true),
                _currentInput.Property,
                (a, b, c) => (a, b, c)
            )
            .Subscribe(_ => Enable(!ShouldDisable()))
            .AddTo(gameObject);

        // Tutorial changes are watched only when the flag is set and a TutorialManager instance
        // exists at Start.
        if (_preventDuringTutorial && TutorialManager.Instance != null)
        {
            TutorialManager.Instance.CurrentTutorial
                .Subscribe(_ => Enable(!ShouldDisable()))
                .AddTo(gameObject);
        }
    }

    private bool ShouldDisable()
    {
        // Every condition returns true, so their order changes only how much is checked, not the
        // result.
        if (_stack.Count > 0)
        {
            return true;
        }

        if (IsActionSequenceRelatedToPlayer())
        {
            return true;
        }

        if (_preventDuringTutorial && IsTutorialRunning())
        {
            return true;
        }

        if (_disableInteractorWithThoseInputs.Contains(_currentInput.Value))
        {
            return true;
        }

        return false;
    }

    private bool IsActionSequenceRelatedToPlayer()
    {
        // Returns false when no ActionSequenceEvents instance exists.
        if (ActionSequenceEvents.Instance == null)
        {
            return false;
        }

        return ActionSequenceEvents.Instance.CurrentActionSequences.Count(a => a.IsRelatedToPlayer) > 0;
    }

    private bool IsTutorialRunning()
    {
        return TutorialManager.Instance != null && TutorialManager.Instance.CurrentTutorial.Value != null;
    }

    private void Enable(bool enable)
    {
        _interactor.Enable(enable);
    }
}
