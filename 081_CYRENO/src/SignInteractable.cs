/*
 * Interactable that displays its directional messages through the dialogue manager and signals
 * when that display completes. Its sprite is taken from the nearest SpriteRenderer on this object
 * or a parent, read once in Awake. Cancelling the interaction cancels the dialogue, and the
 * pre-interaction hook does nothing.
 */
using System;
using Dialogue;
using Tools;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;

public class SignInteractable : MonoBehaviour, IInteractable
{
    [SerializeField]
    [Tooltip("Empty: Finish instantly the interaction, with no message")]
    private DirectionalGameText[] _interactionMessages;

    [SerializeField] private bool _affectInteractorDirection = true;
    [SerializeField] private int _priorityLevel;
    [SerializeField] private GameColor _color;

    private Sprite _image;

    public Sprite Image => _image;
    public bool IsImpactingInteractorDirection => _affectInteractorDirection;
    public int Priority => _priorityLevel;
    public Transform Transform => transform;
    public Color Color => _color.Color;

    private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();
    public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

    private void Awake()
    {
        // Image stays null when no SpriteRenderer is found.
        _image = GetComponentInParent<SpriteRenderer>()?.sprite;
    }

    public IObservable<Unit> InteractionAction(Interactor interactor)
    {
        // The finished event fires only when the dialogue observable completes, not when it
        // errors.
        return DialogueManager.Instance.DisplayTextInfoObservable(_interactionMessages)
            .DoOnCompleted(TriggerInteractionFinished);
    }

    private void TriggerInteractionFinished()
    {
        _onInteractionFinished.OnNext(Unit.Default);
    }

    public void CancelInteraction()
    {
        DialogueManager.Instance.CancelDialogue();
    }

    public void PreInteractionAction(Interactor interactor)
    {
    }
}
