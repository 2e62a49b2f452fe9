namespace Achievements
{
    /// <summary>
    /// Fallback used before Init. It reports every key as existing and none as completed, so every
    /// unlock is forwarded here.
    /// </summary>
    internal sealed class DummyAchievementPlatform : IAchievementPlatform
    {
        // @param key achievement identifier as defined on the platform
        // @return <c>true</c> if the achievement has been unlocked
        public bool IsAchievementCompleted(string key)
        {
            // Always false, so every unlock is forwarded.
            return false;
        }

        // @param key achievement identifier as defined on the platform
        // @return <c>true</c> if dev has defined it
        public bool IsAchievementExisting(string key)
        {
            return true;
        }

        // @param key achievement identifier as defined on the platform
        public void MarkAchievementAsCompleted(string key, bool save = true)
        {
            if (save)
            {
                Save();
            }
        }

        /// <summary>
        /// No storage; does nothing.
        /// </summary>
        public void Save()
        {
        }
    }
}
