/*
 * When triggered, makes its configured location the current one and sets the current prefecture to
 * that location's prefecture.
 */
using Tools;
using UnityEngine;

namespace CYRENO.Scripts
{
    public class LocationSetter : MonoBehaviour, ITriggerable
    {
        #region EXPOSED_FIELDS

        [SerializeField] private LocationData _location;
        [SerializeField] private LocationDataReactiveDataHolder _currentLocation;
        [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;

        #endregion

        #region ITriggerable implementation

        /// <summary>
        /// Always reports that triggering has an effect.
        /// </summary>
        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            SetLocation();
        }

        #endregion

        #region Private methods

        private void SetLocation()
        {
            _currentLocation.SetValue(_location, false);
            // Keeps the current prefecture consistent with the location just set, using the same
            // order and false flag as CurrentLocationSetter.
            _currentPrefecture.SetValue(_location.Prefecture, false);
        }

        #endregion
    }
}
