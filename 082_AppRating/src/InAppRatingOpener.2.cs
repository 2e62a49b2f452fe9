/*
 * Initialises the shared rating manager on Start and, when triggered, asks it to rate the current
 * app. If the serialized flag is set, a false result or any error, including no answer within five
 * seconds, opens the app's store rating page instead.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace AppRating
{
    internal sealed class InAppRatingOpener : MonoBehaviour, ITriggerable
    {
        private const float TimeoutSeconds = 5f;

        [SerializeField] private GameAppData _currentAppData;
        [SerializeField, Tooltip("If the inapp popup couldnt appear, redirect to the game store page")] 
        private bool _openStorePageIfError;
     
        private void Start()
        {
            // Take(1) ends the subscription after the first result; AddTo disposes it if the
            // object is destroyed first.
            AppRatingManager.Instance
                .Init()
                .Take(1)
                .Subscribe()
                .AddTo(gameObject);
        }

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            AppRatingManager.Instance
                .RateCurrentApp()
                .Timeout(TimeSpan.FromSeconds(TimeoutSeconds))
                .Subscribe(
                    couldOpen =>
                    {
                        // Nothing happens on true, or when the flag is off.
                        if (_openStorePageIfError && !couldOpen)
                        {
                            _currentAppData.OpenCurrentAppRatingPage();
                        }
                    }, exception =>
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
