/*
 * Debug view in which a dropdown picks the hiragana, katakana or kanji character pushed into the
 * parent JapaneseCharacterDataContainer. The mode and the dropdown index persist through two
 * IntOption keys. Awake restores the mode by switching its toggle on. Start fills the options for
 * that mode, reselects the stored index and applies it before listening. Turning a mode toggle on
 * rebuilds the options and stores the mode.
 */
using System.Collections.Generic;
using Japanese;
using JapaneseCalligraphy;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace Japanese
{
    /// <summary>
    /// FR: Vue debug permettant de changer le caractère à afficher dans le JapaneseCharacterDrawer à l'aide d'un dropdown.
    /// EN: Debug view to change the character to display in JapaneseCharacterDrawer using a dropdown.
    /// </summary>
    [RequireComponent(typeof(Dropdown))]
    public class GraphicsCharactersDebugDropdownView : MonoBehaviour
    {
        private const string ModePrefKey = "kanjiCalligraphyMode";
        private const string CharacterKey = "calligraphyCharacter";

        private enum Mode
        {
            Hiragana,
            Katakana,
            Kanji
        }

        private IntOption _characterIndexOption;
        private IntOption _modeOption;

        [SerializeField] private DictionaryData _dictionary = default;
        [SerializeField] private Toggle _hiraganaToggle = default;
        [SerializeField] private Toggle _kanjiToggle = default;
        [SerializeField] private Toggle _katakanaToggle = default;
        [SerializeField] private GameObject _characterContainer = default;
       
        private Dropdown _dropdown;

        private JapaneseCharacterDataContainer _characterData;
        private List<string> _kanjis;

        private void Awake()
        {
            // When nothing is stored, the defaults are index 10 and kanji mode.
            _characterIndexOption = new IntOption(CharacterKey, 10);
            _modeOption = new IntOption(ModePrefKey, (int)Mode.Kanji);
            
            var dic = _dictionary.GenerateDictionary(true);
            _kanjis = new List<string>(dic.GetUniqueKanjis());
            _dropdown = GetComponent<Dropdown>();
            // This runs before the toggle listeners are added below, so switching the stored
            // mode's toggle on here does not rebuild the options; Start does that instead.
            PreSelectCheckboxFromDefaut();
            _characterData = GetComponentInParent<JapaneseCharacterDataContainer>();

            _hiraganaToggle.onValueChanged.AddListener(OnHiraganaToggleChanged);
            _kanjiToggle.onValueChanged.AddListener(OnKanjiToggleChanged);
            _katakanaToggle.onValueChanged.AddListener(OnKatakanaToggleChanged);
        }

        private void PreSelectCheckboxFromDefaut()
        {
            switch (GetDefaultMode())
            {
                // An unknown stored value leaves every toggle unchanged.
                default:
                    break;
                case Mode.Hiragana:
                    _hiraganaToggle.isOn = true;
                    break;
                case Mode.Katakana:
                    _katakanaToggle.isOn = true;
                    break;
                case Mode.Kanji:
                    _kanjiToggle.isOn = true;
                    break;
            }
        }

        private void Start()
        {            
            ResetOptions(GetDefaultMode());
            _dropdown.value = _characterIndexOption.Value;
            // The explicit call applies the stored character even if setting the value raised no
            // change event; the listener is attached only afterwards, so this is the single
            // initial apply.
            OnValueChanged(_dropdown.value);
            _dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        private void SetModeOption(Mode mode) => _modeOption.Value = (int)mode;

        private Mode GetDefaultMode() => (Mode)_modeOption.Value;

        private void OnDestroy()
        {
            _dropdown.onValueChanged.RemoveListener(OnValueChanged);
            _hiraganaToggle.onValueChanged.RemoveListener(OnHiraganaToggleChanged);
            _kanjiToggle.onValueChanged.RemoveListener(OnKanjiToggleChanged);
            _katakanaToggle.onValueChanged.RemoveListener(OnKatakanaToggleChanged);
        }

        private void OnValueChanged(int value)
        {
            var character = _dropdown.options[value].text;
            // In kanji mode only the first character of the option text is used, while kana
            // options keep the whole string.
            var data = _kanjiToggle.isOn ? new Kanji(character[0]) as JapaneseCharacter : new Kana(character) as JapaneseCharacter;

            _characterData.SetValue(data);
            // The index is stored, not the character, so a mode switch keeps pointing at the same
            // position in the new list.
            _characterIndexOption.Value = value;
        }

        private void OnHiraganaToggleChanged(bool isOn)
        {
            if (isOn) ResetOptions(Mode.Hiragana);
        }

        private void OnKanjiToggleChanged(bool isOn)
        {
            if (isOn) ResetOptions(Mode.Kanji);
        }

        private void OnKatakanaToggleChanged(bool isOn)
        {
            if (isOn) ResetOptions(Mode.Katakana);
        }

        private void ResetOptions(Mode mode)
        {
            var newOptions = new List<Dropdown.OptionData>();
            foreach(var key in GetKeys(mode)) newOptions.Add(new Dropdown.OptionData(key));
            _dropdown.options = newOptions;
            _dropdown.value = _dropdown.value;
            // Every rebuild, from Start or from a toggle, saves its mode, which becomes the mode
            // restored on the next launch.
            SetModeOption(mode);
        }

        private string[] GetKeys(Mode mode)
        {
            var keys = new List<string>();

            if(mode == Mode.Hiragana || mode == Mode.Katakana)
            {
                // The 2D chart is walked row by row over its own bounds, skipping null or empty
                // cells. For example, a row with one empty cell adds only its filled entries to
                // the flat key list.
                var map = mode == Mode.Hiragana ? KanaChartConstants.HiraganaChart : KanaChartConstants.KataKanaChart;
                int lastRow, lastColumn, firstRow;
                lastRow = map.GetUpperBound(0);
                lastColumn = map.GetUpperBound(1);
                firstRow = map.GetLowerBound(0);

                for (var n = firstRow; n <= lastRow; n++)
                {
                    for (var m = map.GetLowerBound(1); m <= lastColumn; m++)
                    {
                        var str = map[n, m];
                        if (!string.IsNullOrEmpty(str)) keys.Add(str);
                    }
                }
            }
            else keys = new List<string>(_kanjis);

            return keys.ToArray();
        }        
    }
}
