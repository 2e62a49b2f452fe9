/*
 * Stores a boolean option in LocalPrefs as the integer 1 or 0, and parses text with bool.TryParse.
 */
using System;

namespace Tools {
public class BoolOption : Option<bool>
{
    public BoolOption(string key, bool defaultValue, bool onlyForThisDevice = false) : base(key, defaultValue,
        onlyForThisDevice)
    {
    }
    
    public override DataType Type => DataType.Boolean;
    
    protected override bool Get(string key)
    {
        if (!Exists(key))
            return _defaultValue;

        // Any stored integer other than 1 reads as false.
        return LocalPrefs.Instance.GetInt(key) == 1;
    }

    protected override bool ParseValue(string str, out bool success)
    {
        // bool.TryParse accepts "true" or "false" in any letter case. On failure the default is
        // returned with success false, so SetOption ignores it.
        if (bool.TryParse(str, out var result))
        {
            success = true;
            return result;
        }
        
        success = false;
        return _defaultValue;
    }

    protected override void Set(string key, bool value)
    {
        LocalPrefs.Instance.SetInt(key, value ? 1 : 0);
    }
}
}
