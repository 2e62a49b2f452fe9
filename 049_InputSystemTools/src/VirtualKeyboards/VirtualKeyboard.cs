/*
 * Root of a virtual keyboard: it finds its key components once, publishes each pressed key and
 * remembers the last one. The Enable and Disable helpers walk the cached keys and toggle those
 * matching one to three type arguments, optionally skipping an excepted type. Keys call PressKey
 * after their own action has run, so KeyPressed reports a key whose effect is already applied.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

namespace InputSystemTools.VirtualKeyboards
{
    public class VirtualKeyboard : MonoBehaviour
    {
        private readonly Subject<KeyboardKey> _keyPressed = new Subject<KeyboardKey>();
        public IObservable<KeyboardKey> KeyPressed => _keyPressed;
        public KeyboardKey LastKeyPressed { get; private set; }

        private KeyboardKey[] _keys;

        public int NCharKeys { get; private set; }

        /// <summary>
        /// Optimized get
        /// </summary>
        public KeyboardKey[] GetKeys()
        {
            // Keys are found once, including inactive children, so keys added later are not seen;
            // NCharKeys stays 0 until the first call.
            if(_keys == null)
            {
                _keys = GetComponentsInChildren<KeyboardKey>(true);
                NCharKeys = _keys.Count(key => key is KeyboardCharKey);
            }
            
            return _keys;
        }

        public void PressKey(KeyboardKey key)
        {
            // Subscribers run before LastKeyPressed is updated, so inside a handler it still holds
            // the previous key.
            _keyPressed.OnNext(key);
            LastKeyPressed = key;
        }

        /// <summary>
        /// Disable and Enable act on all cached keys, since every key is a KeyboardKey.
        /// </summary>
        public void Disable() => DisableKeysOfType<KeyboardKey>();

        public void Enable() => EnableKeysOfType<KeyboardKey>();

        public void EnableKeysOfType<T>() where T : KeyboardKey
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if (key is T t)
                    t.Enable();
            }
        }

        public void DisableKeysOfType<T>() where T : KeyboardKey
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if(key is T key1)
                    key1.Disable();
            }
        }

        /// <summary>
        /// Matches T but not TExcept; for example, DisableKeysOfTypeButExcept&lt;KeyboardKey,
        /// KeyboardDelKey&gt; disables every key except the delete keys.
        /// </summary>
        public void DisableKeysOfTypeButExcept<T, TExcept>() where T : KeyboardKey
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if(key is T && key is not TExcept)
                    key.Disable();
            }
        }

        public void EnableKeysOfTypeButExcept<T, TExcept>() where T : KeyboardKey
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if(key is T && key is not TExcept)
                    key.Enable();
            }
        }

        /// <summary>
        /// These overloads have no type constraint; they match a key of any listed type, then skip
        /// TExcept.
        /// </summary>
        public void EnableKeysOfTypeButExcept<T1, T2, TExcept>()
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if (key is T1 || key is T2)
                {
                    if(key is not TExcept)
                        key.Enable();
                }
            }
        }

        public void DisableKeysOfTypeButExcept<T1, T2, TExcept>()
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if (key is T1 || key is T2)
                {
                    if(key is not TExcept)
                        key.Disable();
                }
            }
        }

        public void EnableKeysOfTypeButExcept<T1, T2, T3, TExcept>()
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if (key is T1 || key is T2 || key is T3)
                {
                    if (key is not TExcept)
                        key.Enable();
                }
            }
        }

        public void DisableKeysOfTypeButExcept<T1, T2, T3, TExcept>()
        {
            var keys = GetKeys();
            foreach (var key in keys)
            {
                if (key is T1 || key is T2 || key is T3)
                {
                    if (key is not TExcept)
                        key.Disable();
                }
            }
        }
    }
}
