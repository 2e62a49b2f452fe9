/*
 * Lets a player interaction or a trigger put a configured list of passengers onto the
 * PassengerCarrier found in this object's parents. Both entry points run Boarding, which filters
 * passengers by an optional distance and hands each one to PassengerCarrier.AddPassenger. An
 * interaction completes synchronously: passengers are boarded, the finished event fires, and an
 * already completed observable is returned.
 */
using System;
using Tools;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class CarrierInteractable : MonoBehaviour, IInteractable, ITriggerable
    {
        [SerializeField]
        bool _impactInteractorDirection = true;
        [SerializeField]
        Sprite _image;
        [SerializeField]
        int _priority;
        [SerializeField]
        private PotentialPassenger[] _passengers;
        [SerializeField, Tooltip("If not zero, will board only passengers inside the given radius")]
        float _boardingDistance;
        readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();
        PassengerCarrier _carrier;

        public Sprite Image => _image;
        public bool IsImpactingInteractorDirection => _impactInteractorDirection;
        public int Priority => _priority;

        public Transform Transform => gameObject.transform;

        public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

        public Color Color => Color.white;

        private void Awake()
        {
            _carrier = GetComponentInParent<PassengerCarrier>();
        }

        public IObservable<Unit> InteractionAction(Interactor interactor)
        {
            Boarding();
            TriggerInteractionFinished();
            return Observable.ReturnUnit();
        }

        void TriggerInteractionFinished()
        {
            _onInteractionFinished.OnNext(Unit.Default);
        }

        public void Boarding()
        {
            foreach (var passenger in _passengers)
            {
                if (IsPassengerAllowedToBoard(passenger))
                {
                    // A passenger still held by another carrier passes along the info recorded
                    // when it first boarded there, because that carrier has already disabled its
                    // colliders and rigidbody, and recording fresh info would capture those
                    // disabled states. Passengers already in this carrier are ignored by
                    // AddPassenger.
                    if (passenger.CurrentCarrier != null && passenger.CurrentCarrier != this)
                    {
                        _carrier.AddPassenger(passenger, passenger.CurrentCarrier.GetBoardedInfo(passenger));
                    }
                    else
                    {
                        _carrier.AddPassenger(passenger);
                    }
                }
            }
        }

        /// <summary>
        /// A distance that IsAlmostZero treats as zero turns the range check off. Otherwise
        /// distance is measured on X and Y only: with a radius of 3 and an offset of (2, 2) the
        /// distance is about 2.83, so the passenger boards.
        /// </summary>
        bool IsPassengerAllowedToBoard(PotentialPassenger passenger)
        {
            if (_boardingDistance.IsAlmostZero()) return true;

            return Vector2.Distance(passenger.transform.position, transform.position) <= _boardingDistance;
        }

        public void CancelInteraction() { }

        public void Trigger(GameObject source)
        {
            if (HasNoEffect()) return;

            Boarding();
        }

        public bool HasNoEffect()
        {
            if (_passengers.Length == 0) return true;

            return false;
        }

        public void PreInteractionAction(Interactor interactor)
        {
        }
    }
}
