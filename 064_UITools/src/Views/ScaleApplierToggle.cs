/*
 * While the toggle is on, sets the target's x and y local scale to _scale, with a default of 0.5,
 * and sets them back to 1 when it is off.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;

// ReSharper disable once CheckNamespace
namespace UITools.Views
{
    internal sealed class ScaleApplierToggle : BasicToggle
    {
        [SerializeField] private float _scale = .5f;
        [SerializeField] private GameObject _target;

        protected override void OnValueChanged(bool isEnabled) =>
            _target.transform.localScale = (isEnabled ? _scale : 1f) * Vector2.one;
    }
}
