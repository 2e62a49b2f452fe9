/*
 * Activates or deactivates all listed GameObjects together based on zen mode. With the hide flag
 * set they are active only outside zen mode, and otherwise only inside it. They update on every
 * zen mode change for as long as this GameObject lives.
 */
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class ZenModeRelatedDisplayers : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _contents     = default;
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

        void Show(bool show)
        {
            foreach (var content in _contents)
            {
                content.SetActive(show);    
            }
        }
    }
}
