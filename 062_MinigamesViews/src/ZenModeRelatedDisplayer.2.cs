/*
 * With the hide flag set, shows its content only outside zen mode, and with the flag cleared, only
 * in zen mode. It checks again on every zen mode change.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class ZenModeRelatedDisplayer : WidgetWithContent
    {
        [SerializeField]
        private bool _hideIfZenModeIfActive = true;
        [SerializeField]
        private ZenModeReactiveVariable _zenMode = default;

        void Start()
        {
            _zenMode.Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        void RefreshView(bool isZenMode)
        {
            Show(_hideIfZenModeIfActive ? !isZenMode : isZenMode);
        }
    }
}
