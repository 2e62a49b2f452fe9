/*
 * Interactable object that shows its messages through DialogueManager when an Interactor uses it.
 * InteractionAction hands back the dialogue observable and raises OnInteractionFinished once that
 * dialogue completes; CancelInteraction cancels the running dialogue.
 */
using System;
using Dialogue;
using Tools;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;

/// <summary>
/// Object that shows its messages through the dialogue manager when interacted with; the messages
/// can be replaced at run time.
/// </summary>
public class ObjectInteractable : MonoBehaviour, IInteractable
{
    [SerializeField, Tooltip("Empty: Finish instantly the interaction, with no message")]
    private GameText[] _interactionMessages;

    [SerializeField] private bool _affectInteractorDirection = true;
    [SerializeField] private int _priorityLevel;
    [SerializeField] private GameColor _color;

    private Sprite _image;
    private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

    public Sprite Image => _image;
    public bool IsImpactingInteractorDirection => _affectInteractorDirection;
    public int Priority => _priorityLevel;
    public Transform Transform => transform;
    public Color Color => _color.Color;
    public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

    private void Awake()
    {
        // Sprite of the first SpriteRenderer on this object or its parents, read once in Awake.
        _image = GetComponentInParent<SpriteRenderer>()?.sprite;
    }

    public void OverrideMessages(GameText[] messages)
    {
        // Only later interactions see the new array; a running dialogue keeps the one it was
        // given.
        _interactionMessages = messages;
    }

    public IObservable<Unit> InteractionAction(Interactor interactor)
    {
        // DoOnCompleted runs on completion only, so an erroring dialogue never raises
        // OnInteractionFinished.
        return DialogueManager.Instance.DisplayTextInfoObservable(_interactionMessages)
            .DoOnCompleted(() => _onInteractionFinished.OnNext(Unit.Default));
    }

    public void CancelInteraction()
    {
        DialogueManager.Instance.CancelDialogue();
    }

    public void PreInteractionAction(Interactor interactor)
    {
    }
}
