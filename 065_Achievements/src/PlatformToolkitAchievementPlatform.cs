using System;
using PlatformToolkitHelper;
using UnityEngine;

namespace Achievements
{
    public class PlatformToolkitAchievementPlatform : IAchievementPlatform
    {
        private static PlatformToolkitManager Manager => PlatformToolkitManager.Instance;
        
        
        // @param key achievement identifier as defined on the platform
        // @return <c>true</c> if the achievement has been unlocked
        public bool IsAchievementCompleted(string key)
        {
            // Not available
            return false;
        }

        // @param key achievement identifier as defined on the platform
        // @return <c>true</c> if dev has defined it
        public bool IsAchievementExisting(string key)
        {
            // Any key counts as existing when the platform supports achievements.
            return Manager.AreAchievementsSupported;
        }

        // @param key achievement identifier as defined on the platform
        public void MarkAchievementAsCompleted(string key, bool save = true)
        {
            // Unsupported or not-ready systems skip silently. The key stays in local save, and a
            // later load forwards it again.
            if (!Manager.AreAchievementsSupported)
            {
                return;
            }

            if (!Manager.IsAchievementSystemReady)
            {
                return;
            }

            // Exceptions are swallowed so the local unlock still finishes and saves.
            try
            {
                Manager.UnlockAchievement(key);
            }
            catch (Exception)
            {
            }
        }

        public void Save()
        {
            // Nothing to do as this platform save automatically
        }
    }
}
