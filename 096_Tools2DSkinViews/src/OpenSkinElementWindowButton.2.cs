/*
 * Button that tells the enclosing skin-selection container which element to edit, then opens the
 * serialized selection screen in place of the current one.
 */
using Tools2D.Skin;
using UIFlow;
using UITools;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class OpenSkinElementWindowButton : BasicButton
    {
        [SerializeField] private UIScreen _skinSelectionPanel;
        private SkinSelectionElementDataContainer _elementData;
        private SkinSelectionDataContainer _data;

        private void Awake()
        {
            _elementData = GetComponentInParent<SkinSelectionElementDataContainer>();
            _data = GetComponentInParent<SkinSelectionDataContainer>();
        }
        protected override void ClickAction()
        {
            // The element is chosen before the screen opens.
            _data.OpenSkinSelection(_elementData);
            _skinSelectionPanel.OpenWithReplace();
        }
    }
}
