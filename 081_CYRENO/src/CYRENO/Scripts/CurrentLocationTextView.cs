/*
 * Shows the current location's name as text. It refreshes on every emission of the current
 * location holder, including the value present when Start subscribes, and a null location clears
 * the text.
 */
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class CurrentLocationTextView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private LocationDataReactiveDataHolder _currentLocation;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            _currentLocation
                .Property
                .Subscribe(OnCurrentLocationChanged)
                .AddTo(gameObject);
        }

        #endregion

        #region Private methods

        private void OnCurrentLocationChanged(LocationData location)
        {
            if (location == null)
            {
                SetText("");
                return;
            }
            
            // The true flag is passed straight to GetLocationName.
            SetText(location.GetLocationName(true));
        }

        #endregion
    }
}
