/*
 * Achievement unlockable only once its counted value allows it.
 */
namespace Achievements
{
    public interface IAchievementWithProgress : IAchievement
    {
        int MaxValue { get; }
        int GetCurrentValue();
        bool CanBeUnlocked();
    }
}
