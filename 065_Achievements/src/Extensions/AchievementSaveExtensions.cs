/*
 * Adds an achievement key straight into the save data in a given directory, without touching the
 * in-memory set, unlock events or platform.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;

namespace Achievements.Extensions
{
    public static class AchievementSaveExtensions
    {
        public static void UnlockAchievementIfNeeded(
            this AchievementSaveDataHolder achievementSavedData,
            string saveDirectory,
            AchievementData achievement)
        {
            // A null read starts an empty record. If the key is already listed, nothing is
            // written; otherwise it is appended, so ["a"] with key "b" becomes ["a", "b"].
            var data = achievementSavedData.ReadData(saveDirectory) ?? new SerializableAchievementData();
            List<string> newk;
            if (data.K.IsNullOrEmpty())
            {
                newk = new List<string>() { achievement.Key };
            }
            else if (!data.K.Contains(achievement.Key))
            {
                newk = data.K.ToList();
                newk.Add(achievement.Key);
            }
            else
            {
                return;
            }

            data.K = newk.ToArray();
            achievementSavedData.WriteData(saveDirectory, data);
        }
    }
}
