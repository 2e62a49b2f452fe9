using PlatformToolkitHelper;
using Tools;
using UnityEngine;

namespace Achievements
{
    internal sealed class PlatformToolkitAchievementInitializer : MonoBehaviour
    {
        /// <summary>
        /// Start does no work.
        /// </summary>
        private void Start()
        {
        }
    }
}
