/*
 * A toggle switches the kana mode between hiragana and katakana. Its on state is _isKatakana: on
 * means katakana. Awake seeds this from the shared container and subscribes to it. After that,
 * every change restyles the two labels and writes the value back to the container. Changes made to
 * the container elsewhere later do not update this toggle.
 */
using InputSystemTools.Controls;
using TMPro;
using UITools;
using UniRx;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardSwitchHiraganaKatakanaToggleKey : ReactiveToggle
    {
        [SerializeField]
        private GameObject _keyContainer = null;

        [Header("Feedback")]
        [SerializeField]
        private TMP_Text _hiraganaText = null;
        [SerializeField]
        private TMP_Text _katakanaText = null;
        [SerializeField]
        private Color _selectedColor;
        [SerializeField]
        private Color _normalColor;

        /// <summary>
        /// The base toggle reads its on state through this property.
        /// </summary>
        public override IReadOnlyReactiveProperty<bool> EnableProperty => _isKatakana;
        private readonly ReactiveProperty<bool> _isKatakana = new ReactiveProperty<bool>();

        private VirtualKeyboardKanaDataContainer _kanaModeData;



        protected override void Awake()
        {
            _kanaModeData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();

            // Seeding before subscribing means the first emission writes back the container's own
            // value and styles the labels to match.
            _isKatakana.Value = _kanaModeData.IsKatakana.Value;
            _isKatakana
                .Subscribe(OnKanaStateChanged)
                .AddTo(gameObject);

            // base.Awake runs only after the property is seeded and subscribed.
            base.Awake();
        }

        /// <summary>
        /// Toggling on gives katakana.
        /// </summary>
        protected override void SetEnabled(bool isEnabled) => _isKatakana.Value = isEnabled;

        private void OnKanaStateChanged(bool isKatakana)
        {
            RefreshView(isKatakana);
            _kanaModeData.SetIsKatakana(isKatakana);
        }

        private void RefreshView(bool isKatakana)
        {
            // The active script's label is bold in _selectedColor. The other is normal weight in
            // _normalColor.
            _katakanaText.color = isKatakana ? _selectedColor : _normalColor;
            _katakanaText.fontStyle = isKatakana ? FontStyles.Bold : FontStyles.Normal;
            _hiraganaText.color = !isKatakana ? _selectedColor : _normalColor;
            _hiraganaText.fontStyle = !isKatakana ? FontStyles.Bold : FontStyles.Normal;
        }
    }
}
