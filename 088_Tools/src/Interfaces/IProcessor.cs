/*
 * Runs work through Process, exposing availability as a reactive bool and success as a Unit event
 * stream.
 */
using System;
using UniRx;

namespace Tools.Interfaces
{
    public interface IProcessor
    {
        IObservable<Unit> SuccessEvent { get; }
        IReadOnlyReactiveProperty<bool> IsProcessAvailable { get; }
        void Process();
    }
}
