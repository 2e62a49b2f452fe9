/*
 * Declares what an Interactor needs from something it can interact with: sprite, color, priority,
 * a preparatory call, a cancellable observable interaction and a finish signal.
 */
using System;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;

namespace Tools2D.Interaction
{
    public interface IInteractable
    {
        Sprite Image { get; }
        void PreInteractionAction(Interactor interactor);
        bool IsImpactingInteractorDirection { get; }
        IObservable<Unit> InteractionAction(Interactor interactor);
        void CancelInteraction();
        int Priority { get; }
        Transform Transform { get; }
        Color Color { get; }
        IObservable<Unit> OnInteractionFinished { get; }
    }
}
