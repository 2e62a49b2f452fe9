/*
 * Shows the message text with its colour and scaled font size, and hides this object when there is
 * no message or the text is null or empty.
 */
using Tools;
using TextTools;
using UniRx;

namespace MicroMessages.Views
{
    public class MicroMessageTextView : BasicText
    {
        private void Start()
        {
            var container = GetComponentInParent<MicroMessageModelDataContainer>();
            container.Property
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        private void RefreshView(MicroMessageModel microMessage)
        {
            if (microMessage == null || microMessage.Text.IsNullOrEmpty())
            {
                gameObject.SetActive(false);
                return;
            }
            
            gameObject.SetActive(true);
            SetText(microMessage.Text);
            SetColor(microMessage.TextColor);
            // The cast truncates: a DefaultFontSize of 24 times 1.1 gives 26.4, which is set as
            // 26.
            SetFontSize((int)(DefaultFontSize * microMessage.FontSizeMultiplier));
        }
    }
}
