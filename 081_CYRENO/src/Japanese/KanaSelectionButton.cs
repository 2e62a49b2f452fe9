/*
 * Clicking copies the parent container's kana into the shared KanaReactiveVariable. A null or
 * empty kana is ignored, so the current selection stays.
 */
using UITools;
using UnityEngine;

namespace Japanese
{
    public class KanaSelectionButton : BasicButton
    {
        [SerializeField] private KanaReactiveVariable _kana = default;

        private KanaDataContainer _data;

        private void Awake() => _data = GetComponentInParent<KanaDataContainer>();
        protected override void ClickAction()
        {
            if (_data.Value == null || _data.Value.IsEmpty()) return;
            _kana.SetValue(_data.Property.Value);
        }
    }
}
