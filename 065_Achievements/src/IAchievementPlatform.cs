namespace Achievements
{
    /// <summary>
    /// Platform side of unlocks. Keys are the same strings as AchievementData.Key.
    /// </summary>
    public interface IAchievementPlatform
    {
        // @param key achievement identifier as defined on the platform
        // @return <c>true</c> if the achievement has been unlocked
        bool IsAchievementCompleted(string key);

        // @param key         achievement key
        // @param save whether to save the achievement progress to the platform immediately after this call
        void MarkAchievementAsCompleted(string key, bool save = true);

        // @param key achievement identifier as defined on the platform
        // @return <c>true</c> if dev has defined it
        bool IsAchievementExisting(string key);

        /// <summary>
        /// Persists marks made with save set to false.
        /// </summary>
        void Save();
    }
}
