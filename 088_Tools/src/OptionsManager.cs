/*
 * Keeps a shared registry of options by key and broadcasts registrations and changes.
 * SetOptionValue sends a key and string to the registered option, which parses and stores it.
 * Otherwise it writes straight to LocalPrefs by the given DataType, so an option created later
 * reads that stored value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace Tools {
public class OptionsManager
{
    private static OptionsManager _instance;

    public static OptionsManager Instance => _instance ?? (_instance = new());
    
    private readonly Dictionary<string, BaseOption> _options = new();
    
    public IObservable<BaseOption> OnOptionChanged => _onOptionChanged;
    public IObservable<BaseOption> OnOptionRegistered => _onOptionRegistered;

    private readonly Subject<BaseOption> _onOptionChanged = new();
    private readonly Subject<BaseOption> _onOptionRegistered = new();

    public IEnumerable GetRegisteredOptions()
    {
        return _options.Values;
    }
    
    internal void Register(BaseOption option)
    {
        // A later option with the same key replaces the earlier one in the map, and the event
        // fires on every registration.
        _options[option.Key] = option;
        _onOptionRegistered.OnNext(option);
    }
    
    internal void UnRegister(BaseOption option)
    {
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
            return;
        }

        // When no option is registered for the key, no change event fires.
        SetOptionValueInPrefs(key, value, type);
    }

    private static void SetOptionValueInPrefs(string key, string value, DataType type)
    {
        // Text that fails to parse for its type, or a type not listed here, stores nothing.
        // Booleans are stored as 1 or 0, matching BoolOption.
        switch (type)
        {
            case DataType.String:
                LocalPrefs.Instance.SetString(key, value);
                break;
            case DataType.Boolean:
            {
                if (bool.TryParse(value, out var result))
                    LocalPrefs.Instance.SetInt(key, result ? 1 : 0);
                break;
            }
            case DataType.Float:
            {
                if(float.TryParse(value, out var result))
                    LocalPrefs.Instance.SetFloat(key, result);
                break;
            }
            case DataType.Int:
            {
                if(int.TryParse(value, out var result))
                    LocalPrefs.Instance.SetInt(key, result);
                break;
            }
        }
    }
}
}
