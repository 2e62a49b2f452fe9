/*
 * Whenever the data container on this object or a parent holds a dialogue implementing IHasText,
 * shows the widget and types that text through the TextTyper. Any other value, including null,
 * hides it. The subscription made in Start lasts for the GameObject's lifetime.
 */
using UnityEngine;
using UniRx;
using TextTools;
using UITools;
using Tools;
using Tools.Interfaces;

namespace SpeechBubble.Views
{
    internal sealed class SpeechBubbleTextView : WidgetWithContent
    {
        #region Serialized Fields
        [SerializeField]
        private TextTyper _text = null;
        #endregion Serialized Fields

        #region MonoBehaviour
        private void Start()
        {
            GetComponentInParent<BubbleDialogueDataContainer>().Property.Subscribe(OnDataChanged).AddTo(gameObject);
        }
        #endregion MonoBehaviour

        private void OnDataChanged(BubbleDialogue bubbleDialogue)
        {
            if(bubbleDialogue != null && bubbleDialogue is IHasText hasTextBubbleDialogue)
            {
                Show(true);
                _text.Type(hasTextBubbleDialogue.GetText());
            }
            else Show(false);
        }
    }
}
