/*
 * Defines persisted options. BaseOption gives each option a key, a type, and string-based get, set
 * and reset. Option<T> reads and writes LocalPrefs through typed subclass hooks, mirrors the value
 * in a reactive property and reports changes to OptionsManager. Each option registers itself when
 * constructed.
 */
using System;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools {
public abstract class BaseOption : IKey
{
    private readonly string _key;
    public readonly bool OnlyForThisDevice;

    public abstract DataType Type { get;  }
    public string Key => _key;

    public abstract void SetOption(string value);
    public abstract string GetOptionValue();
    public abstract void ResetToDefault();

    public BaseOption(string key, bool onlyForThisDevice)
    {
        _key = key;
        OnlyForThisDevice = onlyForThisDevice;
    }
    
    protected void Register()
    {
        OptionsManager.Instance.Register(this);
    }
}

public abstract class Option<T> : BaseOption
{
    protected readonly T _defaultValue;

    private readonly ReactiveProperty<T> _property = new();
    public IReadOnlyReactiveProperty<T> Property => _property;

    protected abstract void Set(string key, T value);
    protected abstract T ParseValue(string str, out bool success);
    protected abstract T Get(string key);

    protected Option(string key, T defaultValue, bool onlyForThisDevice) : base(key, onlyForThisDevice)
    {
        _defaultValue = defaultValue;
        // _defaultValue must be assigned first because Value falls back to it when the key is not
        // stored yet. Register runs last, so registration listeners receive a ready option.
        _property.Value = Value;
        Register();
    }

    public T Value
    {
        get
        {
            // A missing key reads as the default without writing it, and setting that same default
            // stores nothing.
            if (!Exists(Key))
                return _defaultValue;

            return Get(Key);
        }
        set => SetValue(value);
    }

    public void SetValue(T value)
    {
        var current = Value;
        // Skips storing and notifying when the current value already equals the new one; a null
        // current value always writes.
        if (current != null && current.Equals(value)) return;

        // Storage is written before the reactive property changes and before OptionsManager is
        // notified, so subscribers that read Value see the new value.
        Set(Key, value);
        _property.Value = value;
        OptionsManager.Instance.NotifyOptionChanged(this);
    }

    protected bool Exists(string key)
    {
        return LocalPrefs.Instance.HasKey(key);
    }

    public override void SetOption(string value)
    {
        // Text that does not parse leaves the option unchanged.
        var parsed = ParseValue(value, out var success);
        if (success)
            SetValue(parsed);
    }

    public override string GetOptionValue()
    {
        var current = Value;
        if (current == null)
        {
            if (_defaultValue != null)
                return _defaultValue.ToString();

            return "";
        }

        return current.ToString();
    }

    public override void ResetToDefault()
    {
        SetValue(_defaultValue);
    }
}
}
