/*
 * A scene component that starts rating setup on Start and, when triggered, asks the manager to
 * rate the app, opening the store rating page from its app data on failure if enabled.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace AppRating
{
    internal sealed class InAppRatingOpener : MonoBehaviour, ITriggerable
    {
        private const float TimeoutSeconds = 5;
        [SerializeField]
        private GameAppData _currentAppData;

        [SerializeField, Tooltip("If the inapp popup couldnt appear, redirect to the game store page")]
        private bool _openStorePageIfError;

        private void Start()
        {
            // Take(1) ends the subscription after the first Init result; AddTo disposes it along
            // with the game object.
            AppRatingManager.Instance.Init()
                .Take(1)
                .Subscribe()
                .AddTo(gameObject);
        }

        public bool HasNoEffect() => false;

        public void Trigger(GameObject source)
        {
            AppRatingManager.Instance.RateCurrentApp()
                .Timeout(TimeSpan.FromSeconds(TimeoutSeconds))
                .Subscribe(couldOpen =>
                {
                    if (_openStorePageIfError && !couldOpen)
                    {
                        _currentAppData.OpenCurrentAppRatingPage();
                    }
                },
                exception =>
                {
                    if (_openStorePageIfError)
                    {
                        _currentAppData.OpenCurrentAppRatingPage();
                    }
                })
                .AddTo(gameObject);
        }
    }
}
