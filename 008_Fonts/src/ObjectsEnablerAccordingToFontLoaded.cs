/*
 * Keeps the listed GameObjects active only while fonts are reported loaded. UniRx sends the
 * current value on subscribing and disposes the subscription with this object.
 */
using UniRx;
using UnityEngine;

namespace Fonts
{
    internal sealed class ObjectsEnablerAccordingToFontLoaded : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _objects;

        private void Start()
        {
            OSFontsLoader.FontLoaded.Subscribe(Show).AddTo(gameObject);
        }

        private void Show(bool show)
        {
            foreach (var o in _objects)
            {
                o.SetActive(show);
            }
        }
    }
}
