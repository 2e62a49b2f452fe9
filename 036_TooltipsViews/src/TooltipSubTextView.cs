/*
 * Shows the tooltip's subtext on every model change and hides the whole object when there is no
 * model or the subtext is null or empty.
 */
using TextTools;
using Tools;
using UniRx;

namespace Tooltips.Views
{
    public class TooltipSubTextView : BasicText
    {
        private void Start()
        {
            GetComponentInParent<TooltipModelContainer>().Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(TooltipModel model)
        {
            if (model == null || model.SubText.IsNullOrEmpty())
            {
                gameObject.SetActive(false);
                return;
            }    
            
            gameObject.SetActive(true);
            SetText(model.SubText);
        }
    }
}
