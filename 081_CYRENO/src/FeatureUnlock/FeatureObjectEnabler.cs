using UnityEngine;

namespace FeatureUnlock
{
    /// <summary>
    /// Tells whether the object it sits on may show: only once its feature is open.
    /// </summary>
    public class FeatureObjectEnabler : MonoBehaviour
    {
        [SerializeField] private FeatureData _feature;
        [SerializeField] private FeaturesSavedDataHolder _savedData;

        public bool ShouldBeShown() => _savedData.IsFeatureUnlocked(_feature);
    }
}
