/*
 * Persisted form of the save holder's unlocked keys, stored in K.
 */
using System;

namespace Achievements
{
    [Serializable]
    public class SerializableAchievementData
    {
        public string[] K;
    }
}
