/*
 * Shows the current tutorial step's character sprite in this GameObject's Image. When the
 * character is not sprite-based, the Image is disabled instead.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial.Views
{
    public class TutorialStepCharacterImageView : MonoBehaviour
    {
        private Image _image;

        private void Awake()
        {
            _image = GetComponent<Image>();
        }

        private void Start()
        {
            // Null steps are filtered out, so the last image stays on screen between steps.
            SingletonFromAsset<TutorialManager>.Instance.CurrentTutorialStep
               .Where(s => s != null)
               .Subscribe(OnCurrentStepChanged)
               .AddTo(gameObject);
        }

        private void OnCurrentStepChanged(TutorialStep step)
        {
            // A null or non-sprite character fails this pattern match and disables the Image.
            if (step.Character is SpriteBasedTutorialCharacter character)
            {
                _image.enabled = true;
                _image.sprite = character.Image;
            }
            else
            {
                _image.enabled = false;
            }
        }
    }
}
