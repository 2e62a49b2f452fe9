/*
 * Default methods show and hide Content by toggling its active state, so implementers only supply
 * the GameObject.
 */
using UnityEngine;

namespace Tools.Interfaces
{
    public interface IDisplayable
    {
        GameObject Content { get; }
        void Show() => Content.SetActive(true);
        void Hide() => Content.SetActive(false);
    }
}
