/*
 * Deactivates this game object while the tutorial is running and reactivates it once the tutorial
 * stops.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tutorial
{
    sealed class ObjectDisablerDuringTutorial : MonoBehaviour
    {
        void Start()
        {
            // AddTo ties disposal to destruction, so deactivating the object does not unsubscribe.
            TutorialStatusData.Instance.IsTutorialRunning.Subscribe(running => { Show(!running); }).AddTo(gameObject);
        }

        void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
