/*
 * Navigation target for a Slider. Pointer presses stand in for the missing click action, and
 * navigation along the slider's axis changes its value by a fixed step instead of moving focus.
 * With _isVertical set, up and down are taken over; otherwise left and right are.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace InputSystemTools
{
    [RequireComponent(typeof(Slider))]
    public class SliderUINavigationTarget : BaseUINavigationTarget, IPointerDownHandler
    {
        /// <summary>
        /// Added or subtracted per navigation step; the Slider clamps the result to its own range.
        /// </summary>
        [SerializeField] private float _stepValuePerAction = 0.05f;
        [SerializeField] private bool _isVertical;

        private Slider _slider;
        private readonly Subject<Unit> _onPointerDown = new Subject<Unit>();

        protected override Selectable GetSelectable()
        {
            // The slider is cached here as well, because the override action reads _slider.
            _slider = GetComponent<Slider>();
            return _slider;
        }

        // On ne peut pas avoir de onClick sur un slider, on recupere donc un evenement pour savoir quand il a ete actif
        protected override IObservable<Unit> SelectableActionObservable() => _onPointerDown;


        public override void ExecuteNavigationOverrideAction(Vector2 direction)
        {
            direction = direction.normalized;
            // Down and left step down, and anything else steps up. For example, with a step of
            // 0.05, a right input moves the value from 0.4 to 0.45.
            float dir = (direction == Vector2.down || direction == Vector2.left) ? -1f : 1f;
            float finalValue = dir * _stepValuePerAction;

            _slider.value += finalValue;
        }

        public override bool HasNavigationOverrideAction(Vector2 direction)
        {
            // The comparison is exact: a diagonal input such as (1,1) normalizes to about (0.71,
            // 0.71) and matches no axis, so it is not taken over.
            direction = direction.normalized;
            if (_isVertical)
            {
                return direction == Vector2.up ||
                direction == Vector2.down;
            }

            return direction == Vector2.left ||
            direction == Vector2.right;
        }

        public void OnPointerDown(PointerEventData eventData) => _onPointerDown.OnNext(Unit.Default);

    }
}
