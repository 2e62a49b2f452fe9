/*
 * Shows a button while the parent sensor reports a nearby disembarkation spot; a click calls
 * DisembarkAll on that spot with the sensor's carrier.
 */
using System;
using Tools2D.PassengerCarrier;
using UITools;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier.View
{
    public class PassengerDisembarkButton : BasicButton
    {
        private DisembarkationSpotSensor _sensor;

        private void Awake()
        {
            _sensor = GetComponentInParent<DisembarkationSpotSensor>();

            //降車可能スポットに接近したらボタン表示
            _sensor.DetectedSpot.Subscribe(
                spot => Show(spot != null)
                ).AddTo(gameObject);
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }


        protected override void ClickAction()
        {
            // The spot is read again at click time because it can change after the button was
            // shown; with no spot, the click does nothing.
            if (_sensor.DetectedSpot.Value == null)
            {
                return;
            }
            _sensor.DetectedSpot.Value.DisembarkAll(_sensor.Carrier);
        }


    }
}
