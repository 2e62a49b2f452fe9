/*
 * Stores a string option in LocalPrefs exactly as given.
 */
using System;

namespace Tools {
public class StringOption : Option<string>
{
    public override DataType Type => DataType.String;
    public StringOption(string key, string defaultValue, bool onlyForThisDevice = false) : base(key, defaultValue,
        onlyForThisDevice)
    {
    }

    protected override string Get(string key)
    {
        if (!Exists(key))
            return _defaultValue;

        return LocalPrefs.Instance.GetString(key);
    }

    protected override string ParseValue(string str, out bool success)
    {
        // Any text is accepted, including an empty string, so SetOption always stores the value
        // unless it equals the current one.
        success = true;
        return str;
    }

    protected override void Set(string key, string value)
    {
        LocalPrefs.Instance.SetString(key, value);
    }
}
}
