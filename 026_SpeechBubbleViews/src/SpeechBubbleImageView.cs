/*
 * Shows the bubble's image slots when the data container on this object or a parent holds an
 * ImagesBubbleDialogue, and calls Show(false) for any other value, including null. Awake
 * subscribes for the GameObject's lifetime, and each new value fills the serialized Image slots in
 * order from the dialogue's sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UITools;
using Tools;

namespace SpeechBubble.Views
{
    internal sealed class SpeechBubbleImageView : WidgetWithContent
    {
        #region Serialized Fields
        [SerializeField]
        private Image[] _images = null;
        #endregion Serialized Fields

        #region MonoBehaviour
        private void Awake()
        {
            GetComponentInParent<BubbleDialogueDataContainer>().Property.Subscribe(OnDataChanged).AddTo(gameObject);
        }
        #endregion MonoBehaviour

        private void OnDataChanged(BubbleDialogue bubbleDialogue)
        {
            if (bubbleDialogue != null && bubbleDialogue is ImagesBubbleDialogue imagesBubbleDialogue)
            {
                Show(true);
                RefreshImages(imagesBubbleDialogue.GetImages());
            }
            else Show(false);
        }

        private void RefreshImages(SpriteWithColor[] sprites)
        {
            int count = sprites.Length;
            for (int i = 0; i < _images.Length; i++)
            {
                // Slots past the sprite count are hidden, and sprites past the slot count are
                // dropped. With 3 slots and 2 sprites, slots 0 and 1 are filled and slot 2 is
                // hidden.
                if (i >= count) _images[i].gameObject.SetActive(false);
                else
                {
                    _images[i].gameObject.SetActive(true);
                    SetImage(_images[i], sprites[i]);
                }
            }
        }
        private void SetImage(Image image, SpriteWithColor sprite)
        {
            image.sprite = sprite.Sprite;
            image.color = sprite.Color;
        }
    }
}
