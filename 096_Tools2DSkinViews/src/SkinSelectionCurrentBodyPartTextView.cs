/*
 * Shows the category name of the body-part row currently selected in the parent selection
 * container, updating whenever a non-null row is selected.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinSelectionCurrentBodyPartTextView : BasicText
    {
        protected override void Awake()
        {
            base.Awake();
            // The subscription starts in Awake, right after the base class has set up its text,
            // and lasts as long as the object.
            GetComponentInParent<SkinSelectionDataContainer>().CurrentElement.Where(element => element != null)
                .Select(element => element.CategoryName).Subscribe(OnSelectedElementChanged).AddTo(gameObject);
        }

        private void OnSelectedElementChanged(GameText categoryName)
        {
            SetText(categoryName.GetText());
        }
    }
}
