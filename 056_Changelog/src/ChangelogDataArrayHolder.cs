using Tools;
using UnityEngine;

namespace Changelog
{
    /// <summary>
    /// Every patch note of the game, in any order; readers sort them by date.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Changelog/Changelog Data Array")]
    public class ChangelogDataArrayHolder : StaticDataHolder<ChangelogData[]>
    {
    }
}
