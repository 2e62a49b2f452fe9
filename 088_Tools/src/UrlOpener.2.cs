/*
 * When triggered, passes the serialized string to Application.OpenURL. It always reports having an
 * effect.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class UrlOpener : MonoBehaviour, ITriggerable
    {
        [SerializeField] private string _url;

        public bool HasNoEffect() => false;


        public void Trigger(GameObject source)
        {
            Application.OpenURL(_url);
        }
    }
}
