/*
 * Triggerable that activates one configured GameObject, either at once or one frame later.
 */
using UniRx;
using UnityEngine;

namespace Tools
{
    internal sealed class ObjectEnabler : MonoBehaviour, ITriggerable
    {
#pragma warning disable IDE0044
        [SerializeField]
#pragma warning restore IDE0044
        private GameObject _gameObject;

#pragma warning disable IDE0044
        [SerializeField]
#pragma warning restore IDE0044
        private bool _delayFrame;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            if (_delayFrame)
            {
                // This subscription is not tied to any object's lifetime, so the activation runs
                // one frame later whatever happens to this component in between.
                Observable.TimerFrame(1).Subscribe(_ => Show());
            }
            else
            {
                Show();
            }
        }

        private void Show()
        {
            _gameObject.SetActive(true);
        }
    }
}
