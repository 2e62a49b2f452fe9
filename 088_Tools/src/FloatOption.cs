/*
 * Stores a float option in LocalPrefs and parses text with float.TryParse.
 */
using System;

namespace Tools {
public class FloatOption : Option<float>
{
    public override DataType Type => DataType.Float;
    public FloatOption(string key, float defaultValue, bool onlyForThisDevice = false) : base(key, defaultValue,
        onlyForThisDevice)
    {
    }

    protected override float Get(string key)
    {
        if (!Exists(key))
            return _defaultValue;

        return LocalPrefs.Instance.GetFloat(key);
    }

    protected override float ParseValue(string str, out bool success)
    {
        // With no format provider given, parsing follows the current culture, so that culture
        // decides which decimal separator is accepted. On failure success is false and SetOption
        // ignores the value.
        if (float.TryParse(str, out var result))
        {
            success = true;
            return result;
        }
        
        success = false;
        return _defaultValue;
    }

    protected override void Set(string key, float value)
    {
        LocalPrefs.Instance.SetFloat(key, value);
    }
}
}
