/*
 * Colours one panel slot with _selectedColor while the container's selected multi-kana index
 * equals the slot's Index, and with _normalColor otherwise. The colour updates on every index
 * change and again on enable.
 */
using System;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using InputSystemTools;
using Tools;

namespace Japanese.VirtualKeyboards
{
    [RequireComponent(typeof(KeyboardMultiKanaKey))]
    public class KeyboardMultiKanaSelectedView : MonoBehaviour
    {
        #region Attributes
        [SerializeField] private GameColorApplier _buttonColorApplier;
        [SerializeField] private GameColor _selectedColor;
        [SerializeField] private GameColor _normalColor;

        private VirtualKeyboardKanaDataContainer _kanaKeyboardData;
        private KeyboardMultiKanaKey _kanaKey;

        #endregion

        #region API

        private void Awake()
        {
            _kanaKey = GetComponent<KeyboardMultiKanaKey>();
            _kanaKeyboardData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            
            // The subscription receives the current index at once and keeps running while the
            // object is inactive, since it ends only on destruction.
            _kanaKeyboardData.MultiKanaKeySelectedIndex.Subscribe(OnSelectedIndexChanged).AddTo(gameObject);
        }

        private void OnEnable()
        {
            RefreshView(_kanaKeyboardData.MultiKanaKeySelectedIndex.Value);
        }

        private void RefreshView(int index)
        {
            // With nothing selected the index is -1, which matches no slot whose Index is 0 or
            // more.
            var color = index == _kanaKey.Index ? _selectedColor : _normalColor;
            _buttonColorApplier.OverrideColor(color);
        }

        private void OnSelectedIndexChanged(int index)
        {
            RefreshView(index);
        }

        #endregion
    }
}
