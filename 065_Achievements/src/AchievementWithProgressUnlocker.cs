/*
 * Unlocks a progress achievement once its value reaches the goal. Checks start _delaySec after
 * each save-data load, and also after one second if data was already loaded or a dev editor is
 * running. Each check either unlocks at once or watches the value stream until it can. The watch
 * is held in a SerialDisposable, so a later check replaces the earlier watch, and it is disposed
 * after unlocking.
 */
using System;
using UnityEngine;
using UniRx;
using SaveSystem;
using Tools;
using Debug = UnityEngine.Debug;

namespace Achievements
{
    public sealed class AchievementWithProgressUnlocker : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Delay to wait after the data loaded")]
        private float _delaySec = 3;

        [SerializeField]
        private AchievementWithProgressData _achievement;
        [SerializeField]
        private AchievementSaveDataHolder _achievementSavedData;

        private readonly SerialDisposable _diposable = new SerialDisposable();

        private void Start()
        {
            // Ties the current watch to the object's lifetime so it ends on destroy.
            _diposable.AddTo(gameObject);

            Singleton<SaveManager>.Instance.OnDataLoaded
                                  .Delay(TimeSpan.FromSeconds(_delaySec))
                                  .Subscribe(_ => ListenForUnlockement())
                                  .AddTo(gameObject);

            if (Singleton<SaveManager>.Instance.DataLoadedAtLeastOnce
            || (Application.isEditor && Tools.Utils.IsDev()))
            {
                Observable.Timer(TimeSpan.FromSeconds(1))
                          .Take(1)
                          .Subscribe(_ => ListenForUnlockement())
                          .AddTo(gameObject);
            }
        }

        private void ListenForUnlockement()
        {
            if (UnlockIfPossible())
            {
                return;
            }

            // Throttling to end of frame folds several value changes within one frame into a
            // single check.
            _diposable.Disposable = _achievement.CurrentValueProperty
                                                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                                                .Subscribe(_ => UnlockIfPossible());
        }

        private bool UnlockIfPossible()
        {
            if (_achievement.CanBeUnlocked())
            {
                _achievementSavedData.Unlock(_achievement);
                _diposable.Disposable?.Dispose();
                return true;
            }

            return false;
        }
    }
}
