/*
 * Shows its content from the zen mode flag. By default the content is visible only while zen mode
 * is off; with _hideIfZenModeIfActive cleared, only while it is on.
 */
using Ralvizo.Tools;
using Ralvizo.UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class ZenModeRelatedDisplayer : WidgetWithContent
    {
        [SerializeField]
        private ZenModeReactiveVariable _zenMode;

        [SerializeField]
        private bool _hideIfZenModeIfActive = true;

        private void Start()
        {
            _zenMode.Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(bool isZenMode)
        {
            Show(_hideIfZenModeIfActive ? !isZenMode : isZenMode);
        }
    }
}
