/*
 * Activates or deactivates a list of GameObjects from the zen mode flag. By default they are
 * active only while zen mode is off; with _hideIfZenModeIfActive cleared, only while it is on.
 */
using Ralvizo.Tools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class ZenModeRelatedDisplayers : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _contents;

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

        private void Show(bool show)
        {
            // Every listed object gets the same state, and an empty array changes nothing.
            foreach (var content in _contents)
            {
                content.SetActive(show);
            }
        }
    }
}
