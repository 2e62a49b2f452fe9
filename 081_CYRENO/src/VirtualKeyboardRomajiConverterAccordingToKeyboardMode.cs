/*
 * Keeps the romaji-to-kana converter's mode in step with the virtual keyboard. While enabled, it
 * combines the current keyboard mode with the katakana flag. It sets Katakana or Hiragana on the
 * kana layout and None on any other layout.
 */
using System;
using Japanese.VirtualKeyboards;
using InputSystemTools.VirtualKeyboards;
using UniRx;
using UnityEngine;

/// <summary>
/// Set the kana converter according to the mode currently selected on the virtual keyboard.
/// </summary>
[RequireComponent(typeof(InputFieldRomajiToKanaConverter))]
public class VirtualKeyboardRomajiConverterAccordingToKeyboardMode : MonoBehaviour
{
    [SerializeField] private KeyboardMode _kanaLayout = null;
    [SerializeField] private VirtualKeyboardModeSwitcher _modeSwitcher = null;
    [SerializeField] private VirtualKeyboardKanaDataContainer _keyboardKanaData = null;
    
    private readonly SerialDisposable _disposable = new();
    private InputFieldRomajiToKanaConverter _converter = null;
    private void Awake()
    {
        _disposable.AddTo(gameObject);   
        _converter = GetComponent<InputFieldRomajiToKanaConverter>();
    }

    private void OnEnable()
    {
        // CombineLatest fires once both sources have produced a value, then again whenever either
        // changes. Assigning to the SerialDisposable disposes any earlier subscription.
        _disposable.Disposable = Observable.CombineLatest(_modeSwitcher.Mode, _keyboardKanaData.IsKatakana, 
                (mode, isKatakana) => (mode, isKatakana))
            .Subscribe(t => OnModeChanged(t.mode, t.isKatakana));
    }
    
    private void OnModeChanged(KeyboardMode keyboardMode, bool isKatakana)
    {
        var converterMode = GetConverterMode(keyboardMode, isKatakana);
        _converter.SetMode(converterMode);
    }

    private InputFieldRomajiToKanaConverter.Mode GetConverterMode(KeyboardMode mode, bool isKatakana)
    {
        if (mode == _kanaLayout)
        {
            return isKatakana ? InputFieldRomajiToKanaConverter.Mode.Katakana : InputFieldRomajiToKanaConverter.Mode.Hiragana;
        }

        return InputFieldRomajiToKanaConverter.Mode.None;
    }

    private void OnDisable()
    {
        // This stops mode updates while disabled. OnEnable subscribes again, and AddTo disposes
        // everything on destroy.
        _disposable.Disposable?.Dispose();
    }
} 
