/*
 * Triggerable that passes a configured URL string to Application.OpenURL each time it is fired.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class UrlOpener : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private string _url;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            Application.OpenURL(_url);
        }
    }
}
