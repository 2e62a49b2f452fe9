/*
 * Stores an integer option in LocalPrefs and parses text with int.TryParse.
 */
using System;

namespace Tools {
public class IntOption : Option<int>
{
    public override DataType Type => DataType.Int;
    public IntOption(string key, int defaultValue, bool onlyForThisDevice = false) : base(key, defaultValue, onlyForThisDevice)
    {
        
    }

    protected override int Get(string key)
    {
        if (!Exists(key))
            return _defaultValue;

        return LocalPrefs.Instance.GetInt(key);
    }

    protected override int ParseValue(string str, out bool success)
    {
        // Parsing fails for text that is not a whole number or overflows Int32, such as "3.5" or
        // "99999999999". Success is then false and SetOption ignores the value.
        if (int.TryParse(str, out var result))
        {
            success = true;
            return result;
        }
        
        success = false;
        return _defaultValue;
    }

    protected override void Set(string key, int value)
    {
        LocalPrefs.Instance.SetInt(key, value);
    }
}
}
