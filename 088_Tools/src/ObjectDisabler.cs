/*
 * Triggerable that deactivates one configured GameObject, either at once or one frame later.
 */
using UniRx;
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectDisabler : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private GameObject _gameObject;

        [SerializeField]
        private bool _delayFrame;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            if (_delayFrame)
            {
                // The one-frame timer is bound to this component's GameObject, so destroying that
                // object first drops the pending deactivation.
                Observable.TimerFrame(1).Subscribe(_ => Hide()).AddTo(gameObject);
            }
            else
            {
                Hide();
            }
        }

        private void Hide()
        {
            _gameObject.SetActive(false);
        }
    }
}
