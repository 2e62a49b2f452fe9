/*
 * The root of a virtual keyboard. It collects every KeyboardKey beneath it once, inactive ones
 * included, and caches them. It reports presses through KeyPressed and enables or disables keys by
 * type. Other components use GetKeys as their shared key list.
 */
using System;

using System.Linq;

using UniRx;

using UnityEngine;
namespace InputSystemTools.VirtualKeyboards
{
    public class VirtualKeyboard : MonoBehaviour
    {
        public int NCharKeys { get; private set; }

        public IObservable<KeyboardKey> KeyPressed => _keyPressed;
        private readonly Subject<KeyboardKey> _keyPressed = new();
        private KeyboardKey[] _keys;
        public KeyboardKey LastKeyPressed { get; private set; }


        public KeyboardKey[] GetKeys()
        {
            if (_keys == null)
            {
                // The search runs on the first call only. Keys added later are not included, and
                // NCharKeys stays 0 until GetKeys has been called.
                _keys = GetComponentsInChildren<KeyboardKey>(includeInactive: true);
                NCharKeys = _keys.Count(key => key is KeyboardCharKey);
            }

            return _keys;
        }


        public void PressKey(KeyboardKey key)
        {
            // Subscribers are notified before LastKeyPressed is updated, so during the
            // notification it still holds the previous key.
            _keyPressed.OnNext(key);
            LastKeyPressed = key;
        }


        public void Disable()
        {
            this.DisableKeysOfType<KeyboardKey>();
        }


        public void Enable()
        {
            this.EnableKeysOfType<KeyboardKey>();
        }


        public void EnableKeysOfType<T>() where T : KeyboardKey
        {
            foreach (var key in GetKeys())
            {
                if (key is T)
                {
                    key.Enable();
                }
            }
        }


        public void DisableKeysOfType<T>() where T : KeyboardKey
        {
            foreach (var key in GetKeys())
            {
                if (key is T)
                {
                    key.Disable();
                }
            }
        }
    }
}
