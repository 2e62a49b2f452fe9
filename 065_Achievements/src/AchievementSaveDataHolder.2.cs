/*
 * Keeps the set of unlocked achievement keys, persists it as JSON through the base save-data
 * class, and mirrors unlocks onto the current achievement platform. An unlock adds the key,
 * publishes the asset on OnAchievementUnlocked, marks it on the platform and optionally saves.
 * Loading adds the saved keys and marks each on the platform without a per-key platform save, then
 * saves the platform once if any key was newly marked. ToSerializableData and ClearContent read
 * and reset the same set for the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

namespace Achievements
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Save Data")]
    public sealed class AchievementSaveDataHolder : JsonBasedSaveData<SerializableAchievementData>
    {
        private readonly Subject<AchievementData> _onAchievementUnlocked = new();

        /// <summary>
        /// Stores keys rather than assets, so a key with no matching asset still counts as unlocked
        /// and is written on save.
        /// </summary>
        private readonly HashSet<string> _unlockedAchievements = new();

        [SerializeField]
        private AchievementDataList _gameAchievements;

        public IObservable<AchievementData> OnAchievementUnlocked
            => _onAchievementUnlocked;

        public bool IsUnlocked(AchievementData achievement)
            => IsUnlocked(achievement.Key);

        public bool IsUnlocked(string achievementKey)
            => _unlockedAchievements.Contains(achievementKey);

        /// <summary>
        /// Unlocked count over asset count, e.g. 3 of 12 gives 0.25; the float cast avoids integer
        /// division, the count includes keys with no asset, and an empty asset list divides by
        /// zero.
        /// </summary>
        public float GetCompletionPercent()
            => _unlockedAchievements.Count / (float)_gameAchievements.Value.Length;

        public void Unlock(AchievementData achievement, bool save = true)
        {
            if (IsUnlocked(achievement))
                return;

            _unlockedAchievements.Add(achievement.Key);

            FinishUnlockProcess(achievement, save);
        }

        /// <summary>
        /// Adds the key even when no asset matches it, so it is kept and saved with a later save,
        /// but then no event fires, the platform is not told and nothing is saved now.
        /// </summary>
        public void Unlock(string achievementKey, bool save = true)
        {
            if (IsUnlocked(achievementKey)) return;

            _unlockedAchievements.Add(achievementKey);

            var achievement = _gameAchievements.Get(achievementKey);

            if (achievement != null)
                FinishUnlockProcess(achievement, save);
        }

        private void FinishUnlockProcess(AchievementData achievement, bool save)
        {
            // Subscribers such as the logger see the unlock before the platform call and the save.
            _onAchievementUnlocked.OnNext(achievement);
            MarkAchievementAsCompleted(achievement.Key);

            if (save)
                Save();
        }

        /// <summary>
        /// Marks only keys the platform knows and has not completed; the result tells Load whether
        /// a platform save is needed.
        /// </summary>
        private bool MarkAchievementAsCompleted(string key, bool saveInPlatform = true)
        {
            var platform = AchievementManager.CurrentPlatform;
            if (!platform.IsAchievementCompleted(key)
                && platform.IsAchievementExisting(key)
            )
            {
                platform.MarkAchievementAsCompleted(key, saveInPlatform);
                return true;
            }

            return false;
        }

        public override void Load(SerializableAchievementData data)
        {
            var needOsSaving = false;
            // A null save or an empty key list adds nothing; keys are added to the current set
            // rather than replacing it.
            if (data != null && !data.K.IsNullOrEmpty())
            {
                foreach (var key in data.K)
                {
                    _unlockedAchievements.Add(key);
                    // Passes false so the platform is not saved once per key; one Save follows the
                    // loop if any key was newly marked.
                    if (MarkAchievementAsCompleted(key, false))
                        needOsSaving = true;
                }
            }

            if (needOsSaving)
                AchievementManager.CurrentPlatform.Save();
        }

        /// <summary>
        /// Snapshot of the set; key order follows HashSet enumeration, not unlock order.
        /// </summary>
        protected override SerializableAchievementData ToSerializableData()
            => new()
            {
                K = _unlockedAchievements.ToArray()
            };

        protected override void ClearContent()
            => _unlockedAchievements.Clear();
    }
}
