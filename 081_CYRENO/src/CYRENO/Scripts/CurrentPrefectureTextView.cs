/*
 * Shows the current prefecture's name. It refreshes whenever the current prefecture holder emits,
 * and a null prefecture clears the text.
 */
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class CurrentPrefectureTextView : BasicText
    {
        #region EXPOSED_FIELDS

        [SerializeField] private PrefectureDataReactiveDataHolder _currentPrefecture;
        /// <summary>
        /// When set, prefectures flagged as fake show empty text instead of their name.
        /// </summary>
        [SerializeField] private bool _dontShowIfFake;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            _currentPrefecture
                .Property
                .Subscribe(OnCurrentPrefectureChanged)
                .AddTo(gameObject);
        }

        #endregion

        #region Private methods

        private void OnCurrentPrefectureChanged(PrefectureData prefecture)
        {
            // && binds tighter than ||, so the fake check applies only when the flag is set, and
            // it is reached only for a non-null prefecture.
            if (prefecture == null || _dontShowIfFake && prefecture.IsFakePrefecture)
            {
                SetText("");
                return;
            }
            
            SetText(prefecture.GetPrefectureNameText(false, true, true));
        }

        #endregion
    }
}
