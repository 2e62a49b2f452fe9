/*
 * Sets the text to the parent selection element's category name each time the component is
 * enabled.
 */
namespace Tools2D.Skin.Views
{
    using TextTools;

    public class SkinSelectionTextView : BasicText
    {
        private void OnEnable()
        {
            var categoryData = GetComponentInParent<SkinSelectionElementDataContainer>();
            SetText(categoryData.CategoryName);
        }
    }
}
