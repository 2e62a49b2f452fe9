/*
 * Scales the sibling VirtualMouseInput's cursor and scroll speeds by the two multiplier options,
 * and reapplies them each time an option settles.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.UI;

namespace InputSystemTools.VirtualMouse
{
    [RequireComponent(typeof(VirtualMouseInput))]
    internal sealed class VirtualMouseSpeedModifier : MonoBehaviour
    {
        private float _defaultScrollSpeed;
        private float _defaultCursorSpeed;
        private VirtualMouseInput _virtualMouse;

        private void Awake()
        {
            _virtualMouse = GetComponent<VirtualMouseInput>();
        }

        private void Start()
        {
            // Base speeds are read in Start, so changes made in any Awake, such as screen scaling,
            // become part of the base.
            _defaultScrollSpeed = _virtualMouse.scrollSpeed;
            _defaultCursorSpeed = _virtualMouse.cursorSpeed;
            
            // Each result is base times multiplier, so changes never compound: base 400 with 1.5
            // gives 600, and a later 0.5 gives 200. Throttle applies a value only after 0.2
            // seconds without another change.
            VirtualMouseOptions.Instance.CursorSpeedMultiplier
                .Property
                .Throttle(TimeSpan.FromSeconds(0.2f))
                .Subscribe(OnCursorSpeedOptionChanged)
                .AddTo(gameObject);
            
            VirtualMouseOptions.Instance.ScrollSpeedMultiplier
                .Property
                .Throttle(TimeSpan.FromSeconds(0.2f))
                .Subscribe(OnScrollSpeedOptionChanged)
                .AddTo(gameObject);
        }

        private void OnCursorSpeedOptionChanged(float multiplier)
        {
            _virtualMouse.cursorSpeed = _defaultCursorSpeed * multiplier;
        }
        
        private void OnScrollSpeedOptionChanged(float multiplier)
        {
            _virtualMouse.scrollSpeed = _defaultScrollSpeed * multiplier;
        }
    }
}
