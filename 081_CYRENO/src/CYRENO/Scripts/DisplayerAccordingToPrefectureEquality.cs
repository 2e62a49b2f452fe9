/*
 * Shows its GameObject only while the selected and current prefecture holders hold the same
 * prefecture, and re-evaluates each time either one changes.
 */
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    public class DisplayerAccordingToPrefectureEquality : MonoBehaviour
    {
        #region EXPOSED_FIELDS

        [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;
        [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            // CombineLatest waits until both properties have emitted, and two nulls compare equal.
            // The subscription lasts until destroy, so it keeps running while the object is hidden
            // and can show it again.
            _selectedPrefecture
                .Property
                .CombineLatest(_currentPrefecture.Property, (a, b) => a == b)
                .Subscribe(Show)
                .AddTo(gameObject);
        }

        #endregion
        
        #region Private methods

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        #endregion
    }
}
