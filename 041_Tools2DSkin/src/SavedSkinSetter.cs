/*
 * On Awake, copies the saved player skin into the required skin container on the same object,
 * first restoring the default skin when the saved one has no elements.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    [RequireComponent(typeof(CharacterSkinDataContainer))]
    public class SavedSkinSetter : MonoBehaviour
    {
        [SerializeField]
        private SkinSavedDataHolder _playerSkin = default;
        
        private void Awake()
        {
            var skinContainer = GetComponent<CharacterSkinDataContainer>();
            if(_playerSkin.Skin.SkinElements.IsNullOrEmpty())
            {
                _playerSkin.ResetToDefaultSkin(true);
            }
            skinContainer.SetValue(_playerSkin.Skin, false);
        }
    }
}
