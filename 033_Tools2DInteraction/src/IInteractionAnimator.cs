/*
 * Contract for animating an Interactor, returned as an observable of Unit.
 */
using System;
using UniRx;

namespace Tools2D.Interaction
{
    public interface IInteractionAnimator
    {
        IObservable<Unit> Animate(Interactor interactor);
    }
}
