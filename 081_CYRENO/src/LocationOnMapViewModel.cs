/*
 * Carries the click action, label text and raycast padding for an unlocked map location entry,
 * exposing each through the interface a bound view reads.
 */
using MVVM.Interfaces;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.Events;

public record LocationOnMapViewModel : IClickAction, IText, IRaycastPadding
{
    public LocationOnMapViewModel
    (
        UnityAction ClickAction,
        string Text,
        Vector4 RaycastPadding)
    {
        this.ClickAction = ClickAction;
        this.Text = Text;
        this.RaycastPadding = RaycastPadding;
    }

    public UnityAction ClickAction { get; init; }
    public string Text { get; init; }
    public Vector4 RaycastPadding { get; init; }
}
