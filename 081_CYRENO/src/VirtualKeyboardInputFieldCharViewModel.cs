/*
 * Immutable per-character view model for one keyboard input block. It exposes the text, text
 * colour, underline colour and two indicator flags through the matching display interfaces.
 */
using Tools.Interfaces;
using MVVM.Interfaces;
using Tools;
using UnityEngine;

public record VirtualKeyboardInputFieldCharViewModel(string Text, Color TextColor, Color UnderlineColor, bool DisplayIndicator, bool DisplaySecondaryIndicator) :
    IText, ITextColor, IUnderlineColor, IDisplayIndicator, IDisplaySecondaryIndicator;
