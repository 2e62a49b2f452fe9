/*
 * Save shape read and written by the save-data holder and the extension method; K may be null.
 */
using System;

namespace Achievements
{
    [Serializable]
    public class SerializableAchievementData
    {
        public string[] K; // achievement keys
    }
}
