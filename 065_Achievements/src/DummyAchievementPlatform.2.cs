/*
 * Achievement platform with no backing store: it reports every key as existing and none as
 * completed, and its Save does nothing.
 */
namespace Achievements
{
    internal sealed class DummyAchievementPlatform : IAchievementPlatform
    {
        public bool IsAchievementCompleted(string key)
            => false;

        public bool IsAchievementExisting(string key)
            => true;

        public void MarkAchievementAsCompleted(string key, bool save = true)
        {
            if (save)
                Save();
        }

        public void Save()
        {
        }
    }
}
