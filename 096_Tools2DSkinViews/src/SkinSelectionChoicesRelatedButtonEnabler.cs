/*
 * Enables and shows this button only when the parent body-part row offers more than one skin
 * choice. The check runs on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tools2D.Skin.Views
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(Button))]
    public class SkinSelectionChoicesRelatedButtonEnabler : MonoBehaviour
    {
        private Button _button;
        private Image _image;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _image = GetComponent<Image>();
        }

        private void OnEnable()
        {
            // A row with zero or one choice, including a category with no list, disables the
            // button and hides its image.
            bool state = GetComponentInParent<SkinSelectionElementDataContainer>().NChoices > 1;
            _button.interactable = state;
            _image.enabled = state;
        }
    }
}
