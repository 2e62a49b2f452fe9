/*
 * IPassenger is what a PassengerCarrier needs from a rider, and PotentialPassenger implements it
 * on a GameObject. It caches its sprite renderers and their starting sorting layer, so seats can
 * change the layer and release can restore it. It reports boarding and leaving through events
 * while tracking its current carrier.
 */
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public interface IPassenger
    {
        GameObject Object { get; }
        int SeatIndex { get; }
        DirectionDataContainer DirectionData { get; }
        void SetSortingLayer(int sortingLayerId);
        void RestoreDefaultSortingLayer();
        bool IsPlayer { get; }
        void Board(PassengerCarrier carrier);
        void Unboard(PassengerCarrier carrier);
    }

    public class PotentialPassenger : MonoBehaviour, IPassenger
    {
        [SerializeField]
        private int _seatIndex;

        [SerializeField]
        private bool _isPlayer;

        private DirectionDataContainer _directionData;
        private SpriteRenderer[] _renderers;
        private int _defaultLayerId;
        private PassengerCarrier _currentCarrier;

        private readonly Subject<PassengerCarrier> _onBoardEvent = new Subject<PassengerCarrier>();
        public IObservable<PassengerCarrier> OnBoardEvent => _onBoardEvent;
        
        private readonly Subject<PassengerCarrier> _onUnboardEvent = new Subject<PassengerCarrier>();
        public IObservable<PassengerCarrier> OnUnBoardEvent => _onUnboardEvent;
        
        public PassengerCarrier CurrentCarrier => _currentCarrier;
        
        private void Awake()
        {
            // May be null; the carrier code checks DirectionData before using it.
            _directionData = GetComponent<DirectionDataContainer>();
            _renderers = GetComponentsInChildren<SpriteRenderer>(true);
            // The first renderer's layer is taken as the default for all of them; with no
            // renderers the default is 0.
            _defaultLayerId = _renderers.IsNullOrEmpty() ? 0 : _renderers[0].sortingLayerID;
        }

        public void SetSortingLayer(int sortingLayerId)
        {
            foreach (var spriteRenderer in _renderers)
            {
                spriteRenderer.sortingLayerID = sortingLayerId;
            }
        }

        public void RestoreDefaultSortingLayer()
        {
            SetSortingLayer(_defaultLayerId);
        }

        public void Board(PassengerCarrier carrier)
        {
            // The event fires before _currentCarrier is set, so handlers still see its previous
            // value through CurrentCarrier.
            _onBoardEvent.OnNext(carrier);
            _currentCarrier = carrier;
        }

        public void Unboard(PassengerCarrier carrier)
        {
            // Cleared before the event fires, so handlers already see CurrentCarrier as null.
            _currentCarrier = null;
            _onUnboardEvent.OnNext(carrier);
        }

        public GameObject Object => gameObject;
        public int SeatIndex => _seatIndex;
        public DirectionDataContainer DirectionData => _directionData;
        public bool IsPlayer => _isPlayer;
    }
}
