using TextTools;
using UnityEngine;

namespace Secrets.View
{
    // Reasoning : 
    // This is a text implementation specifically for the secret discovered count, it uses the secret saved data 
    // holder.
    
    public class SecretDiscoveredCountView : BasicText
    {
        [SerializeField] private SecretsSavedDataHolder _secretSavedData = default;

        void OnEnable()
        {
            // The count is read only when the object is enabled, so the label does not update
            // while it stays enabled and a discovery happens.
            SetText(_secretSavedData.Count.ToString());
        }
    }
}
