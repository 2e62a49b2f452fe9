/*
 * Asks the skin save data to save, if needed, whenever this component is disabled.
 */
using UnityEngine;

namespace Tools2D.Skin
{
    public class SkinSaverOnDisable : MonoBehaviour
    {
        [SerializeField]
        private SkinSavedDataHolder _saveData = default;

        private void OnDisable()
        {
            _saveData.SaveSkinIfNeeded();
        }
    }
}
