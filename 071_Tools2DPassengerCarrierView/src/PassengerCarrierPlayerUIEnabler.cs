using UnityEngine;
using UniRx;

namespace Tools2D.PassengerCarrier.View
{
    /// <summary>
    /// Controls the visibility of a UI canvas based on whether the player is present in the passenger carrier.
    /// </summary>
    public class PassengerCarrierPlayerUIEnabler : MonoBehaviour
    {
        #region Serialized fields

        [SerializeField] private Canvas _canvas;

        #endregion

        #region Private fields

        private PassengerCarrier _carrier;

        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            _carrier = GetComponentInParent<PassengerCarrier>();

            // notifyCurrentCount sets the initial visibility at once. The frame throttle merges
            // several boarding or leaving changes in one frame into a single check at end of
            // frame.
            _carrier.Passengers.ObserveCountChanged(notifyCurrentCount: true).ThrottleFrame(0, FrameCountType.EndOfFrame).Subscribe(_ =>
            {
                OnPassengersChanged();
            }).AddTo(gameObject);
        }

        #endregion

        #region Event handlers

        private void OnPassengersChanged()
        {
            _canvas.gameObject.SetActive(_carrier.ContainsPlayer());
        }

        #endregion
    }
}
