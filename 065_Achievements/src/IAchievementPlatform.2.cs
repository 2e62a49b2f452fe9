/*
 * Backend the save-data holder checks keys against, marks completions on and saves.
 */
namespace Achievements
{
    public interface IAchievementPlatform
    {
        bool IsAchievementCompleted(string key);
        void MarkAchievementAsCompleted(string key, bool save = true);
        bool IsAchievementExisting(string key);
        void Save();
    }
}
