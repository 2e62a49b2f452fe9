/*
 * Clears the sibling UILineDrawer each time the serialized reactive bool becomes false. The drawer
 * is cached in Awake so the subscription made in Start can use it, and the subscription ends with
 * this game object.
 */
using System;
using Tools;
using UILineDrawing;
using UniRx;
using UnityEngine;

namespace JapaneseCalligraphy
{
    [RequireComponent(typeof(UILineDrawer))]
    public class ClearLineDrawerOnCharacterHidden : MonoBehaviour
    {
        [SerializeField]
        ReactiveBoolDataContainer _boolReactiveData;

        UILineDrawer _drawer;

        void Awake()
        {
            _drawer = GetComponent<UILineDrawer>();
        }

        void Start()
        {
            _boolReactiveData.Property
                .Where(show => !show)
                .Subscribe(_ => _drawer.Clear())
                .AddTo(gameObject);
        }
    }
}
