/*
 * A serializable wrapper that pairs a value with an enabled flag; a default instance is disabled,
 * and the constructor enables it. Because it is a struct, calling setters on a copy leaves the
 * original unchanged.
 */
using System;
using UnityEngine;

namespace Tools {
[Serializable]
public struct Optional<T>
{
    [SerializeField]
    private bool _enabled; 
    [SerializeField]
    private T _value;
    
    public bool Enabled => _enabled;
    public T Value => _value;
    
    public Optional(T initialValue)
    {
        _enabled = true;
        _value = initialValue;
    }
    
    public void SetValue(T value)
    {
        _value = value;
    }
    
    public void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }
}
}
