/*
 * Plays a random default bubble line as an interaction animation; the interaction waits on the
 * returned observable, which finishes when the bubble closes.
 */
using System;
using Tools2D;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;

namespace SpeechBubble
{
    [RequireComponent(typeof(BubbleSpeaker))]
    public class BubbleSpeechInteractionAnimator : MonoBehaviour, IInteractionAnimator
    {
        private BubbleSpeaker _bubble;
        
        private void Awake()
        {
            _bubble = GetComponent<BubbleSpeaker>();
        }
        
        public IObservable<Unit> Animate(Interactor interactor)
        {
            return _bubble.SpeakObservable();
        }
    }
}
