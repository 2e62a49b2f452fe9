/*
 * Read-only view of an achievement's display data: key, unlocked and locked sprites, texts,
 * secrecy and ordering.
 */
using UnityEngine;

namespace Achievements
{
    public interface IAchievement
    {
        string Key { get; }
        Sprite Image { get; }
        Sprite NotUnlockedImage { get; }

        string Title { get; }
        string Description { get; }
        bool IsSecret { get; }
        int DisplayOrder { get; }
    }
}
