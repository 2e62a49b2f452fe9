/*
 * Interactable sign that shows its messages through the dialogue manager when an interactor uses
 * it. It reports the end of that dialogue through OnInteractionFinished.
 */
using Dialogue;
using System;
using Tools;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;

public class SignInteractable : MonoBehaviour, IInteractable
{
    [SerializeField] private bool _affectInteractorDirection = true;

    [SerializeField, Tooltip("Empty: Finish instantly the interaction, with no message")] private DirectionalGameText[] _interactionMessages;

    [SerializeField] private int _priorityLevel;

    [SerializeField] private GameColor _color;

    private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

    private Sprite _image;

    public Sprite Image => _image;

    public bool IsImpactingInteractorDirection => _affectInteractorDirection;

    public int Priority => _priorityLevel;

    public Transform Transform => transform;

    public Color Color => _color.Color;

    public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

    private void Awake()
    {
        // Takes the sprite of the nearest SpriteRenderer on this object or its parents, and stays
        // null when there is none.
        _image = GetComponentInParent<SpriteRenderer>()?.sprite;
    }

    public IObservable<Unit> InteractionAction(Interactor interactor)
    {
        // The finish event is raised only when the returned dialogue stream completes.
        return Singleton<DialogueManager>.Instance.DisplayTextInfoObservable(_interactionMessages).DoOnCompleted(TriggerInteractionFinished);
    }

    private void TriggerInteractionFinished()
    {
        _onInteractionFinished.OnNext(Unit.Default);
    }

    public void CancelInteraction()
    {
        Singleton<DialogueManager>.Instance.CancelDialogue();
    }

    public void PreInteractionAction(Interactor interactor)
    {
    }
}
