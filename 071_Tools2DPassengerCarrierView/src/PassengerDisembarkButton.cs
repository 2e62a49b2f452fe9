/*
 * Shows this button only while the parent sensor reports a disembarkation spot. A click passes the
 * sensor's carrier to that spot's DisembarkAll.
 */
using UnityEngine;
using UITools;
using UniRx;

namespace Tools2D.PassengerCarrier.View
{
    /// <summary>
    /// Passenger disembark button.
    /// </summary>
    public class PassengerDisembarkButton : BasicButton
    {
        #region Private fields

        private DisembarkationSpotSensor _sensor;

        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            _sensor = GetComponentInParent<DisembarkationSpotSensor>();
            
            // The subscription is tied to this GameObject's lifetime, so it is released when the
            // button is destroyed.
            _sensor.DetectedSpot.Subscribe(spot =>
            {
                Show(spot != null);
            }).AddTo(gameObject);
        }

        #endregion

        #region Private methods

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        #endregion

        #region Overridden methods

        protected override void ClickAction()
        {
            // The spot can become null between showing the button and the click, so the click is
            // ignored then.
            if (_sensor.DetectedSpot.Value == null)
            {
                return;
            }
            
            _sensor.DetectedSpot.Value.DisembarkAll(_sensor.Carrier);
        }

        #endregion
    }
}
