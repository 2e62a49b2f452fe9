/*
 * Keeps the set of unlocked achievement keys, persists it through the JSON save base class and
 * keeps the active platform in step. Unlock adds a key, publishes it on OnAchievementUnlocked,
 * pushes it to the platform and by default saves. Load rebuilds the set from saved keys and
 * re-pushes them without firing events. The platform is fetched from
 * AchievementManager.CurrentPlatform on each call, so pushes made before Init go to the dummy
 * platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Achievements
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Save Data")]
    public sealed class AchievementSaveDataHolder : JsonBasedSaveData<SerializableAchievementData>
    {
        [SerializeField]
        private AchievementDataList _gameAchievements;

        private readonly Subject<AchievementData> _onAchievementUnlocked = new Subject<AchievementData>();
        private readonly HashSet<string> _unlockedAchievements = new HashSet<string>();


        public IObservable<AchievementData> OnAchievementUnlocked => _onAchievementUnlocked;


        public bool IsUnlocked(AchievementData achievement)
        {
            return IsUnlocked(achievement.Key);
        }

        public bool IsUnlocked(string achievementKey)
        {
            return _unlockedAchievements.Contains(achievementKey);
        }

        /// <summary>
        /// Returns a fraction, not a percent: 3 unlocked keys out of 12 defined achievements gives
        /// 0.25.
        /// </summary>
        public float GetCompletionPercent()
        {
            return (float)_unlockedAchievements.Count / _gameAchievements.Value.Length;
        }

        public void Unlock(AchievementData achievement, bool save = true)
        {
            if (IsUnlocked(achievement))
            {
                return;
            }

            _unlockedAchievements.Add(achievement.Key);
            FinishUnlockProcess(achievement, save);
        }

        public void Unlock(string achievementKey, bool save = true)
        {
            if (IsUnlocked(achievementKey))
            {
                return;
            }

            // The key is recorded even when no definition matches it; in that case no event fires,
            // the platform is not told and this call saves nothing.
            _unlockedAchievements.Add(achievementKey);

            var achievement = _gameAchievements.Get(achievementKey);
            if (achievement != null)
            {
                FinishUnlockProcess(achievement, save);
            }
        }

        /// <summary>
        /// The event fires first, so subscribers already see the key in the set; the platform push
        /// and the save follow.
        /// </summary>
        private void FinishUnlockProcess(AchievementData achievement, bool save)
        {
            _onAchievementUnlocked.OnNext(achievement);
            MarkAchievementAsCompleted(achievement.Key);

            if (save)
            {
                Save();
            }
        }

        /// <summary>
        /// Pushes the key only when the platform reports it as existing and not yet completed, and
        /// returns true when it did, which lets Load batch a single platform save.
        /// </summary>
        private bool MarkAchievementAsCompleted(string key, bool saveInPlatform = true)
        {
            var platform = AchievementManager.CurrentPlatform;
            if (!platform.IsAchievementCompleted(key) && platform.IsAchievementExisting(key))
            {
                platform.MarkAchievementAsCompleted(key, saveInPlatform);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds to the existing set without clearing it and fires no unlock events; each key is
        /// pushed with saving off, then the platform saves once if any push happened.
        /// </summary>
        public override void Load(SerializableAchievementData data)
        {
            var anyNeedToSave = false;

            if (data != null && !data.K.IsNullOrEmpty())
            {
                foreach (var k in data.K)
                {
                    _unlockedAchievements.Add(k);
                    if (MarkAchievementAsCompleted(k, false))
                    {
                        anyNeedToSave = true;
                    }
                }
            }

            if (anyNeedToSave)
            {
                AchievementManager.CurrentPlatform.Save();
            }
        }

        protected override SerializableAchievementData ToSerializableData()
        {
            return new SerializableAchievementData() { K = _unlockedAchievements.ToArray() };
        }

        protected override void ClearContent()
        {
            _unlockedAchievements.Clear();
        }
    }
}
