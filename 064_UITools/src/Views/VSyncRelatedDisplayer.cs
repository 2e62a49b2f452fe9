/*
 * Shows or hides content whenever the shared VSync option changes, subscribing in Start until the
 * object is destroyed.
 */
using UnityEngine;
using Tools;
using UniRx;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    public class VSyncRelatedDisplayer : WidgetWithContent
    {
        private void Start() =>
            DisplayOptions.Instance.VSyncEnabled.Property
                .Subscribe(OnVSyncEnabled)
                .AddTo(gameObject);

        private void OnVSyncEnabled(bool enabled)
        {
            // With _showIfEnabled true, content is visible while VSync is on, and otherwise while
            // it is off.
            if (_showIfEnabled)
                Show(enabled);
            else
                Show(!enabled);
        }

        [SerializeField] private bool _showIfEnabled;
    }
}
