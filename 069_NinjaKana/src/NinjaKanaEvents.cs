/*
 * Lazily created, process-wide hub for typing results. InputSucceded pushes an (input, romaji)
 * pair and InputFailed pushes a Unit to whoever subscribed to the matching observable.
 */
using UniRx;
using System;

namespace NinjaKana
{
    public class NinjaKanaEvents
    {
        private static NinjaKanaEvents _instance;
        public static NinjaKanaEvents Instance => _instance ??= new NinjaKanaEvents();
        
        private readonly Subject<(string input, string romaji)> _inputSuccededObservable = new Subject<(string input, string romaji)>();
        /// <summary>
        /// Exposed only as IObservable, so values can be pushed only through the two methods below.
        /// </summary>
        public IObservable<(string input, string romaji)> InputSuccededObservable => _inputSuccededObservable;

        private readonly Subject<Unit> _inputFailedObservable = new Subject<Unit>();
        public IObservable<Unit> InputFailedObservable => _inputFailedObservable;


        public void InputFailed()
        {
            _inputFailedObservable.OnNext(Unit.Default);
        }

        public void InputSucceded(string input, string romaji)
        {
            _inputSuccededObservable.OnNext((input, romaji));
        }
    }
}
