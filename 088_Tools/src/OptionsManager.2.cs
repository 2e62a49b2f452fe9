/*
 * Keeps a registry of options by key and publishes streams when an option is registered or
 * changed. SetOptionValue passes a string value to the registered option for that key. When no
 * option is registered for the key, it parses the value by DataType and writes it straight to
 * LocalPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace Tools
{
    public class OptionsManager
    {
        private static OptionsManager _instance;
        public static OptionsManager Instance => _instance ??= new OptionsManager();

        private readonly Dictionary<string, BaseOption> _options = new();
        private readonly Subject<BaseOption> _onOptionChanged = new();
        private readonly Subject<BaseOption> _onOptionRegistered = new();

        public IObservable<BaseOption> OnOptionChanged => _onOptionChanged;
        public IObservable<BaseOption> OnOptionRegistered => _onOptionRegistered;
        public IEnumerable GetRegisteredOptions() => _options.Values;

        internal void Register(BaseOption option)
        {
            // Registering a second option with the same key replaces the first one and still emits
            // a registration event.
            _options[option.Key] = option;
            _onOptionRegistered.OnNext(option);
        }

        internal void UnRegister(BaseOption option)
        {
            // Removing an option emits no event, and an unknown key is ignored.
            _options.Remove(option.Key);
        }

        internal void NotifyOptionChanged(BaseOption option)
        {
            _onOptionChanged.OnNext(option);
        }

        public void SetOptionValue(string key, string value, DataType type)
        {
            if (_options.TryGetValue(key, out var option))
            {
                option.SetOption(value);
            }
            else
            {
                SetOptionValueInPrefs(key, value, type);
            }
        }

        private static void SetOptionValueInPrefs(string key, string value, DataType type)
        {
            switch (type)
            {
                case DataType.String:
                    LocalPrefs.Instance.SetString(key, value);
                    break;
                // A bool is written as int 1 or 0, matching how LocalPrefs stores and reads
                // booleans through PlayerPrefs. Text that fails to parse, such as "yes", matches
                // no case, and nothing is saved.
                case DataType.Boolean when bool.TryParse(value, out bool boolVal):
                    LocalPrefs.Instance.SetInt(key, boolVal ? 1 : 0);
                    break;
                case DataType.Float when float.TryParse(value, out float floatVal):
                    LocalPrefs.Instance.SetFloat(key, floatVal);
                    break;
                case DataType.Int when int.TryParse(value, out int intVal):
                    LocalPrefs.Instance.SetInt(key, intVal);
                    break;
            }
        }
    }
}
