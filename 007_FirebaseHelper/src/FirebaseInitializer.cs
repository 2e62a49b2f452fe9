/*
 * Unity component that tracks whether Firebase is initialized and exposes a UniRx stream meant to
 * signal when initialization is done. OnAnalyticsEnabled sends an enabled flag to either the
 * initialize path or the stop path. Each path checks IsInitialized first and returns early when
 * already in that state. Quitting the application goes through the stop path.
 */
using System;
using UniRx;
using UnityEngine;

namespace FirebaseHelper
{
    public sealed class FirebaseInitializer : MonoBehaviour
    {
        public bool IsInitialized { get; private set; }

        public IObservable<Unit> OnInitDone => _onInit;
        /// <summary>
        /// The subject stays private so subscribers only see it as an IObservable and cannot push
        /// values into it.
        /// </summary>
        private readonly Subject<Unit> _onInit = new();

        private void Awake()
        {
        }

        private void OnAnalyticsEnabled(bool enabled)
        {
            if (enabled)
            {
                InitializeFirebase();
            }
            else
            {
                StopFirebase();
            }
        }

        private void InitializeFirebase()
        {
            if (IsInitialized) return;
        }

        private void StopFirebase()
        {
            if (IsInitialized == false) return;
        }

        private void OnApplicationQuit()
        {
            StopFirebase();
        }
    }
}
