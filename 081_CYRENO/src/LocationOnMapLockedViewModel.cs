/*
 * Carries a sprite and a click action for a map location shown in its locked state; DisplayLock is
 * fixed to true for every instance.
 */
using MVVM.Interfaces;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.Events;

public record LocationOnMapLockedViewModel : IDisplayLock, IImage, IClickAction
{
    public LocationOnMapLockedViewModel
    (
        Sprite Image,
        UnityAction ClickAction)
    {
        this.Image = Image;
        this.ClickAction = ClickAction;
    }

    public Sprite Image { get; init; }
    public UnityAction ClickAction { get; init; }
    public bool DisplayLock => true;
}
