/*
 * Shows a short on-screen message whenever the unlocked-skins saved data reports a newly unlocked
 * skin element. The message names the element's body category and shows its preview sprite with a
 * sound and colour.
 */
namespace Tools2D.Skin.Views
{
    using Tools;
    using MicroMessages;
    using UnityEngine;
    using UniRx;

    public class SkinUnlockedFeedbackView : MonoBehaviour
    {
        [SerializeField] private MicroMessageBlueprint _microMessage = null;
        [SerializeField] private GameText _unlockText = null;
        [SerializeField] private BodyElementsCategories _categories = null;
        [SerializeField] private SkinsUnlockedSavedDataHolder _skinUnlockedSaveData = null;
        [SerializeField] private GameSound _featureUnlockedSound = null;
        [SerializeField] private Color _color;

        private void Awake()
        {
            // The subscription is made in Awake and tied to the GameObject, so unlocks are still
            // shown while this component is disabled, until the object is destroyed.
            _skinUnlockedSaveData.OnSkinElementUnlocked.Subscribe(ShowFeedback).AddTo(gameObject);
        }

        private void ShowFeedback(SkinElementData skin)
        {
            var category = _categories.GetCategory(skin.BodyElement);
            // The #VALUE placeholder in the unlock text is replaced with the category's name.
            var text = _unlockText.Replace("#VALUE", category.GetName());
            
            MicroMessageManager.Instance.Create(_microMessage)
                .SetText(text)
                .SetTextColor(_color)
                .SetImage(skin.GetPreviewSprite())
                .SetSound(_featureUnlockedSound)
                .Show(1.5f);
        }
    }
}
