/*
 * Opens the skin selection panel for the body-part row this button sits under, first recording
 * that row as the current element in the shared selection container.
 */
using UIFlow;
using UITools;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class OpenSkinElementWindowButton : BasicButton
    {
        [SerializeField] 
        private UIScreen _skinSelectionPanel;

        private SkinSelectionElementDataContainer _elementData;
        private SkinSelectionDataContainer _data;

        private void Awake()
        {
            _elementData = GetComponentInParent<SkinSelectionElementDataContainer>();
            _data = GetComponentInParent<SkinSelectionDataContainer>();
        }

        protected override void ClickAction()
        {
            _data.OpenSkinSelection(_elementData);
            _skinSelectionPanel.OpenWithReplace();
        }
    }
}
