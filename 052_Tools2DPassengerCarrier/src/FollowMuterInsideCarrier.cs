/*
 * Pauses the parent's target-following walker AI while its passenger is aboard a carrier and
 * resumes it on unboarding; both subscriptions last as long as this game object.
 */
using System;
using Tools2D.Walk;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    internal sealed class FollowMuterInsideCarrier : MonoBehaviour
    {
        TargetFollowWalkerAI _followAI;

        private void Awake()
        {
            _followAI = GetComponentInParent<TargetFollowWalkerAI>();
        }

        void Start()
        {
            var passenger = GetComponentInParent<PotentialPassenger>();
            passenger.OnBoardEvent.Subscribe(_ => _followAI.PauseFollowing()).AddTo(gameObject);
            passenger.OnUnBoardEvent.Subscribe(_ => _followAI.ResumeFollowing()).AddTo(gameObject);
        }

    }
}
