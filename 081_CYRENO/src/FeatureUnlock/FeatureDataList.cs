using Tools;
using UnityEngine;

namespace FeatureUnlock
{
    /// <summary>
    /// Every feature of the game.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Feature Unlock/Feature List")]
    public class FeatureDataList : StaticDataHolder<FeatureData[]>
    {
    }
}
