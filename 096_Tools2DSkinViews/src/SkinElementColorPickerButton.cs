/*
 * Toggles the colour picker for this body-part row. A second click on the same row while the
 * picker is visible closes it, and a click from any other row rebinds it to that row.
 */
using UIFlow;
using UITools;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinElementColorPickerButton : BasicButton
    {
        [SerializeField] 
        private UIScreen _colorPickingPanel;

        private SkinSelectionElementDataContainer _skinElementData;
        private SkinSelectionDataContainer _colorPickerData;

        private void Awake()
        {
            _skinElementData = GetComponentInParent<SkinSelectionElementDataContainer>();
            _colorPickerData = GetComponentInParent<SkinSelectionDataContainer>();
        }

        protected override void ClickAction()
        {
            // Reference equality with the current element tells whether the open picker already
            // belongs to this row.
            if (_colorPickerData.IsColorPickerActive && _skinElementData == _colorPickerData.CurrentElement.Value)
            {
                _colorPickingPanel.Close();
            } 
            else
            {
                _colorPickingPanel.OpenWithReplace();
                // Binding the row loads its colour into the picker and starts syncing both ways.
                _colorPickerData.OpenColorPickerWindow(_skinElementData);    
            }
        }
    }
}
