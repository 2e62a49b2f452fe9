/*
 * Shrinks a target object to the set scale while the toggle is on and restores full size when it
 * is off.
 */
using UnityEngine;

namespace UITools.Views
{
    internal sealed class ScaleApplierToggle : BasicToggle
    {
        [SerializeField] float _scale = .5f;
        [SerializeField] GameObject _target = null!;

        protected override void OnValueChanged(bool isEnabled)
        {
            _target.transform.localScale = (isEnabled ? _scale : 1f) * Vector2.one;
        }
    }
}
