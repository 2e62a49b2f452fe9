/*
 * Passenger side of boarding: stores the seat index and the player flag, tracks the current
 * carrier and raises board and unboard events. Its sprite renderers, including inactive ones, can
 * be switched to a seat's sorting layer and back to the layer the first renderer had in Awake.
 */
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class PotentialPassenger : MonoBehaviour, IPassenger
    {
        [SerializeField]
        int _seatIndex; // ordered , correlative and 0 based
        [SerializeField]
        bool _isPlayer;
        DirectionDataContainer _directionData;
        SpriteRenderer[] _renderers;
        int _defaultLayerId;
        readonly Subject<PassengerCarrier> _onBoardEvent = new Subject<PassengerCarrier>();
        readonly Subject<PassengerCarrier> _onUnboardEvent = new Subject<PassengerCarrier>();
        PassengerCarrier _currentCarrier;

        public IObservable<PassengerCarrier> OnBoardEvent => _onBoardEvent;
        public IObservable<PassengerCarrier> OnUnBoardEvent => _onUnboardEvent;

        public PassengerCarrier CurrentCarrier => _currentCarrier;

        void Awake()
        {
            // May be null; the carrier code checks DirectionData before using it.
            _directionData = GetComponent<DirectionDataContainer>();
            _renderers = GetComponentsInChildren<SpriteRenderer>(true);
            // With no renderers the default layer id is 0.
            _defaultLayerId = _renderers.IsNullOrEmpty() ? 0 : _renderers[0].sortingLayerID;
        }

        public void SetSortingLayer(int sortingLayerId)
        {
            foreach (var rend in _renderers)
            {
                rend.sortingLayerID = sortingLayerId;
            }
        }

        public void RestoreDefaultSortingLayer()
        {
            SetSortingLayer(_defaultLayerId);
        }

        public void Board(PassengerCarrier carrier)
        {
            // The event fires before CurrentCarrier is set, so subscribers still see the previous
            // carrier or null.
            _onBoardEvent.OnNext(carrier);
            _currentCarrier = carrier;
        }

        public void Unboard(PassengerCarrier carrier)
        {
            // Cleared before the event, so unboard subscribers already see null.
            _currentCarrier = null;
            _onUnboardEvent.OnNext(carrier);
        }

        public GameObject Object => gameObject;
        public int SeatIndex => _seatIndex;
        public DirectionDataContainer DirectionData => _directionData;
        public bool IsPlayer => _isPlayer;

    }
}
