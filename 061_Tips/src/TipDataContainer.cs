/*
 * Keeps a reactive current tip: on enable it picks one at once, then picks again whenever saved
 * word data finishes loading, filtering by current location and the player's unlocked progress.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tips
{
    public class TipDataContainer : Tools.ReactivePropertyDataContainer<Tip>
    {
        [SerializeField]
        private WordsSavedDataHolder _wordSavedData;
        [SerializeField]
        private TipsDictionary _tipsData;
        [SerializeField]
        private LocationDataReactiveDataHolder _currentLocation;

        private readonly SerialDisposable _disposable = new();

        private void Awake()
        {
            // Ties the serial disposable to the GameObject so any remaining subscription ends when
            // the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            RefreshLoadingTip();

            // Assigning replaces and disposes any earlier subscription, so re-enabling never
            // stacks handlers.
            _disposable.Disposable = _wordSavedData.OnDataLoaded.Subscribe(_ =>
            {
                RefreshLoadingTip();
            });
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshLoadingTip()
        {
            var selectedTip = SelectTip();
            SetValue(selectedTip);
        }

        private Tip SelectTip()
        {
            // A missing location is passed on as prefecture -1.
            var currentPrefecture = _currentLocation.Value == null ? -1 : _currentLocation.Value.PrefectureIndex;
            var maxPrefecture = _wordSavedData.GetMaxPrefecture();
            var maxGroup = _wordSavedData.GetMaxGroupOfWordUnlockedFromPrefecture(currentPrefecture);

            return _tipsData.GetRandomTip(currentPrefecture, maxPrefecture, maxGroup);
        }
    }
}
