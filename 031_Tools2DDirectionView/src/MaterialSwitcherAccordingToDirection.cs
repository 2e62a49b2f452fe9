/*
 * Switches a UI Graphic's material to a selected one while the direction published by a parent
 * DirectionDataContainer matches this component's direction, optionally only while moving.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Tools2D.Direction.View
{
    [RequireComponent(typeof(Graphic))]
    public class MaterialSwitcherAccordingToDirection : MonoBehaviour
    {
        [SerializeField] private Direction2D _direction;
        [SerializeField] private Material _selectedMaterial;
        [SerializeField] private bool _onlyIfMoving;

        private Material _defaultMaterial;
        private Graphic _graphic;

        private void Awake()
        {
            _graphic = GetComponent<Graphic>();
            // Cached in Awake, before Start subscribes, so the starting material is what
            // deselection restores.
            _defaultMaterial = _graphic.material;
        }

        private void Start()
        {
            DirectionDataContainer dataProvider = GetComponentInParent<DirectionDataContainer>();

            // CombineLatest fires once both streams have a value, then on each change; AddTo ends
            // the subscription with the GameObject.
            dataProvider.IsMoving.CombineLatest(dataProvider.DirectionProperty, (isMoving, direction) => (isMoving, direction))
                .Subscribe(tuple => RefreshView(tuple.Item1, tuple.Item2))
                .AddTo(gameObject);
        }

        private void RefreshView(bool isMoving, Direction2D direction)
        {
            bool isSelected = direction == _direction && (!_onlyIfMoving || isMoving);
            _graphic.material = isSelected ? _selectedMaterial : _defaultMaterial;
        }
    }

}
