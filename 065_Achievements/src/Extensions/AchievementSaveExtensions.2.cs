/*
 * Adds one achievement key straight into the save file in a given directory, without touching the
 * in-memory set, the unlock event or the platform.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;

namespace Achievements.Extensions
{
    public static class AchievementSaveExtensions
    {
        public static void UnlockAchievementIfNeeded(this AchievementSaveDataHolder achievementSavedData, string saveDirectory, AchievementData achievement)
        {
            // When ReadData returns null a fresh object with a null K is used, which the next step
            // treats as empty.
            var data = achievementSavedData.ReadData(saveDirectory)
                        ?? new SerializableAchievementData();


            // Three cases: no keys yet gives just this key; keys without it gives them plus this
            // key; keys already containing it gives null, meaning nothing to write.
            var achievements = data.K.IsNullOrEmpty() ? new List<string> { achievement.Key }
                                : !data.K.Contains(achievement.Key) ? data.K
                                    .Append(achievement.Key).ToList()
                                : null;


            if (achievements is null)
                return;

            data.K = achievements.ToArray();
            achievementSavedData.WriteData(saveDirectory, data);
        }
    }
}
