/*
 * Watches one progress achievement and unlocks it once its value reaches the maximum. Listening
 * starts _delaySec after each save-data load, and also one second after Start when data was
 * already loaded or in the editor with Utils.IsDev() true. Each start checks once, and if that
 * fails it subscribes to the value, replacing any earlier subscription through the
 * SerialDisposable.
 */
using System;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace Achievements
{
    public sealed class AchievementWithProgressUnlocker : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Delay to wait after the data loaded")]
        private float _delaySec = 3f;

        [SerializeField]
        private AchievementWithProgressData _achievement;
        [SerializeField]
        private AchievementSaveDataHolder _achievementSavedData;

        /// <summary>
        /// Holds at most one value subscription; assigning a new one disposes the previous one, and
        /// it is disposed with the game object.
        /// </summary>
        private readonly SerialDisposable _diposable = new();

        private void Start()
        {
            _diposable.AddTo(gameObject);

            SaveManager
                .Instance
                .OnDataLoaded
                .Delay(TimeSpan.FromSeconds(_delaySec))
                .Subscribe(_ =>
                {
                    ListenForUnlockement();
                })
                .AddTo(gameObject);

            // Lets listening begin without waiting for a further load when data was already loaded
            // before this object started.
            if (SaveManager.Instance.DataLoadedAtLeastOnce
                || Application.isEditor && Utils.IsDev()
            )
            {
                Observable
                    .Timer(TimeSpan.FromSeconds(1f))
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        ListenForUnlockement();
                    })
                    .AddTo(gameObject);
            }
        }

        private void ListenForUnlockement()
        {
            if (UnlockIfPossible())
                return;

            // ThrottleFrame(0, EndOfFrame) turns several changes within one frame into a single
            // check at that frame's end.
            _diposable.Disposable =
                _achievement
                    .CurrentValueProperty
                    .ThrottleFrame(0, FrameCountType.EndOfFrame)
                    .Subscribe(_ =>
                    {
                        UnlockIfPossible();
                    });
        }

        private bool UnlockIfPossible()
        {
            if (_achievement.CanBeUnlocked())
            {
                _achievementSavedData.Unlock(_achievement);
                // Stops listening once unlocked; the holder may still be empty when the first
                // check succeeds, hence the null-conditional.
                _diposable.Disposable?.Dispose();
                return true;
            }

            return false;
        }
    }
}
