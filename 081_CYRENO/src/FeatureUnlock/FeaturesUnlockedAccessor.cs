using Tools;
using UnityEngine;

namespace FeatureUnlock
{
    /// <summary>
    /// Lets plain classes ask whether a feature is open, by its key.
    /// </summary>
    public class FeaturesUnlockedAccessor : Singleton<FeaturesUnlockedAccessor>
    {
        [SerializeField] private FeaturesSavedDataHolder _savedData;

        public bool IsUnlocked(string featureKey) => _savedData.IsFeatureUnlocked(featureKey);
    }
}
