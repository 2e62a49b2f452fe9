/*
 * Applies the skin element of this item to the row currently selected in the parent selection
 * container when the button is clicked.
 */
using UITools;

namespace Tools2D.Skin.Views
{
    public class SkinElementSelectionButton : BasicButton
    {
        private SkinElementDataContainer _skinElementData;
        private SkinSelectionDataContainer _skinSelectionData;

        private void Awake()
        {
            _skinElementData = GetComponentInParent<SkinElementDataContainer>();
            _skinSelectionData = GetComponentInParent<SkinSelectionDataContainer>();
        }

        protected override void ClickAction()
        {
            // The selection container forwards the element to its current row, so a row must be
            // selected before this click.
            _skinSelectionData.SetSkin(_skinElementData.Value);
        }
    }
}
