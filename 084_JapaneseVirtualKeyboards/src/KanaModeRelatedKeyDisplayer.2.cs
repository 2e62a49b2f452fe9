/*
 * Shows this key's object only while the keyboard's katakana state, read from a container on this
 * object or a parent, matches the key's configured kana type.
 */
using System;
using UniRx;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    internal sealed class KanaModeRelatedKeyDisplayer : MonoBehaviour
    {
        [SerializeField]
        bool _isKatakanaKey;

        void Start()
        {
            var container = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            // Hiding only deactivates the object, so the subscription keeps running and can show
            // it again; AddTo ends it on destruction.
            container.IsKatakana
                     .Subscribe(isKatakana => Show(isKatakana == _isKatakanaKey))
                     .AddTo(this);
        }

        void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
