/*
 * Shows or hides an object depending on whether the player rides any of the listed carriers. Count
 * changes from all carriers, including each carrier's current count at subscription, are merged
 * and throttled to one Refresh at the end of the frame. With _shouldBeActiveIfPlayerIsInside
 * false, the object is active only while no carrier holds the player.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class PassengerCarrierPlayerRelatedObjectActivator : MonoBehaviour
    {
        [SerializeField]
        PassengerCarrier[] _carriers;
        [SerializeField]
        GameObject _object;
        [SerializeField]
        bool _shouldBeActiveIfPlayerIsInside;

        void Start()
        {
            InitListener();
        }

        private void InitListener()
        {
            // At least one carrier must be assigned.
            var obs = _carriers[0].Passengers.ObserveCountChanged(true);
            for (int i = 1; i < _carriers.Length; i++)
            {
                obs = obs.Merge(_carriers[i].Passengers.ObserveCountChanged(true));
            }

            obs.ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(_ => Refresh())
                .AddTo(gameObject);
        }

        void Refresh()
        {
            _object.SetActive(_shouldBeActiveIfPlayerIsInside == ContainsPlayer());
        }

        bool ContainsPlayer()
        {
            foreach (var carrier in _carriers)
            {
                if (carrier.ContainsPlayer()) return true;
            }

            return false;
        }
    }
}
