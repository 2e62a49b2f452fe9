/*
 * Shows the current step's character image, hiding the widget when there is no step or no
 * character.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial.Views
{
    public class TutorialStepCharacterImageView : WidgetWithContent
    {        
        [SerializeField] private GameObject _characterRoot;
        [SerializeField] private Image _characterImage;

        protected override void Awake()
        {
            TutorialManager.Instance.CurrentTutorialStep
                .Subscribe(step =>
                {
                    if (step?.Character == null)
                    {
                        Show(false);
                        return;
                    }
                    
                    // Past the null check the character root is always activated, while the image
                    // object is hidden when the character has no sprite, leaving the root visible
                    // without a picture.
                    _characterImage.sprite = step.Character.Sprite;
                    
                    _characterRoot.gameObject.SetActive(step.Character != null);
                    _characterImage.gameObject.SetActive(step.Character.Sprite != null);

                    Show(true);
                })
                .AddTo(gameObject);

            base.Awake();
        }
    }
}
