/*
 * Shows the selected prefecture's map sprite while the component is enabled. Null prefectures and
 * prefectures without a map are ignored, so the last valid map stays displayed.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    public class SelectedPrefectureMapView : BasicImage
    {
        #region EXPOSED_FIELDS

        [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

        #endregion

        #region FIELDS

        private readonly SerialDisposable _disposable = new SerialDisposable();

        #endregion

        #region UNITY_CALLBACKS

        protected override void Awake()
        {
            base.Awake();
            // Disposes the last subscription when the GameObject is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Because of the filter, OnPrefectureChanged can rely on a non-null prefecture that
            // has a map.
            _disposable.Disposable = _selectedPrefecture
                .Property
                .Where(p => p != null && p.HasMap)
                .Subscribe(OnPrefectureChanged);
        }

        private void OnDisable()
        {
            // Stops map updates while disabled; OnEnable resubscribes and receives the current
            // value again.
            _disposable.Disposable?.Dispose();
        }

        #endregion

        #region Private methods

        private void OnPrefectureChanged(PrefectureData prefectureData)
        {
            SetSprite(prefectureData.PrefectureMap);
        }

        #endregion
    }
}
