/*
 * Toggles the keyboard between hiragana and katakana. The toggle's state lives in _isKatakana and
 * is exposed as EnableProperty, which SetEnabled writes. Each change restyles the two labels and
 * is pushed to the container's SetIsKatakana, which the kana keys and displayers follow.
 */
using System;
using TMPro;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardSwitchHiraganaKatakanaToggleKey : ReactiveToggle
    {
        #region Attributes

        [SerializeField] private GameObject _keyContainer;

        [Header("Feedback")]
        [SerializeField] private TMP_Text _hiraganaText;
        [SerializeField] private TMP_Text _katakanaText;
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _normalColor;

        private readonly ReactiveProperty<bool> _isKatakana = new ReactiveProperty<bool>();
        private VirtualKeyboardKanaDataContainer _kanaModeData;
        #endregion

        #region Properties

        public override IReadOnlyReactiveProperty<bool> EnableProperty => _isKatakana;

        #endregion
        
        #region API

        protected override void Awake()
        {
            _kanaModeData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            // The container's mode is copied before subscribing. The first notification therefore
            // repaints the labels and writes back the same mode instead of overriding it.
            _isKatakana.Value = _kanaModeData.IsKatakana.Value;
            
            _isKatakana.Subscribe(OnKanaStateChanged).AddTo(gameObject);
            // The base Awake runs last, after _isKatakana already holds the container's mode.
            base.Awake();
        }

        protected override void SetEnabled(bool isEnabled)
        {
            _isKatakana.Value = isEnabled;
        }

        private void OnKanaStateChanged(bool isKatakana)
        {
            RefreshView(isKatakana);
            _kanaModeData.SetIsKatakana(isKatakana);
        }

        private void RefreshView(bool isKatakana)
        {
            // The selected label is shown bold in _selectedColor, and the other in regular
            // _normalColor.
            _katakanaText.color = isKatakana ? _selectedColor : _normalColor;
            _katakanaText.fontStyle = isKatakana ? FontStyles.Bold : FontStyles.Normal;
            
            _hiraganaText.color = !isKatakana ? _selectedColor : _normalColor;
            _hiraganaText.fontStyle = !isKatakana ? FontStyles.Bold : FontStyles.Normal;
        }

        #endregion
    }
}
