/*
 * Shows or hides one object depending on whether the player rides any of the listed carriers. With
 * _shouldBeActiveIfPlayerIsInside set, the object is active while the player is aboard; otherwise
 * it is active while the player is not.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class PassengerCarrierPlayerRelatedObjectActivator : MonoBehaviour
    {
        [SerializeField]
        private PassengerCarrier[] _carriers;

        [SerializeField]
        private GameObject _object;

        [SerializeField]
        private bool _shouldBeActiveIfPlayerIsInside;

        private void Start()
        {
            InitListener();
        }

        private void InitListener()
        {
            // At least one carrier is needed. Passing true emits the current count on
            // subscription, so the object is set correctly at start.
            var observable = _carriers[0].Passengers.ObserveCountChanged(true);

            for (int i = 1; i < _carriers.Length; i++)
            {
                observable = Observable.Merge(observable, _carriers[i].Passengers.ObserveCountChanged(true));
            }

            // Throttling to the end of the frame collapses several count changes in one frame into
            // a single Refresh.
            observable
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(_ => Refresh()).AddTo(gameObject);
        }

        private void Refresh()
        {
            _object.SetActive(_shouldBeActiveIfPlayerIsInside == ContainsPlayer());
        }

        private bool ContainsPlayer()
        {
            foreach (var carrier in _carriers)
            {
                if(carrier.ContainsPlayer()){return true;}
            }

            return false;
        }
    }
}
