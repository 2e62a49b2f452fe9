using PlatformToolkitHelper;
using Tools;
using UnityEngine;

namespace Achievements
{
    internal sealed class PlatformToolkitAchievementInitializer : MonoBehaviour
    {
        /// <summary>
        /// Sets the toolkit as the achievement platform when the build uses it (the first Init wins).
        /// </summary>
        private void Start()
        {
            if (Utils.IsUsingPlatformToolkit())
            {
                AchievementManager.Instance.Init(new PlatformToolkitAchievementPlatform());
            }
        }
    }
}
