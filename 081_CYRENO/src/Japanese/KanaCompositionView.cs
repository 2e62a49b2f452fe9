/*
 * Shows how the current kana is built. It follows the parent JapaneseCharacterDataContainer and
 * hides itself for anything that is not a Kana. Otherwise it fills the full-kana slot and picks
 * one of three layouts. A composed kana shows its two characters joined by plus and equal signs; a
 * kana with a mark shows its base kana plus that mark; any other kana stands alone with the
 * helpers hidden.
 */
using Tools;
using TMPro;
using UniRx;
using UITools;
using UnityEngine;

namespace Japanese
{
    public class KanaCompositionView : WidgetWithContent
    {
        [SerializeField] private GameObject _plus = default;
        [SerializeField] private GameObject _equal = default;
        [SerializeField] private KanaDataContainer _fullKana = default;
        [SerializeField] private KanaDataContainer _firstKana = default;
        [SerializeField] private KanaDataContainer _secondKana = default;
        [SerializeField] private TMP_Text _dakutenText = default;

        private void Awake()
        {
            GetComponentInParent<JapaneseCharacterDataContainer>().Property.Subscribe(character =>
            {
                // A null value also fails the type test, so clearing the character hides the view.
                if (character is Kana kana) OnKanaChanged(kana);
                else Show(false);
            }).AddTo(gameObject);
        }

        private void OnKanaChanged(Kana kana)
        {
            Show(true);
            _fullKana.SetValue(kana, false);

            // The composed check comes first, so a composed kana never reaches the dakuten layout.
            // Its Value is split by character, which needs at least two characters.
            if (kana.IsComposedKana)
            {
                SetViewForComposedKana(
                    Kana.FromString(kana.Value[0]),
                    Kana.FromString(kana.Value[1]));
            }
            else if (kana.HasFirstDakuten || kana.HasSecondDakuten)
            {
                var isfirstDakuten = kana.HasFirstDakuten;
                // The first flag selects the dakuten mark, otherwise the handakuten. The same flag
                // is passed with the first character to GetBaseKana.
                var dakuten = isfirstDakuten ? '゛' : '゜';
                SetViewForDakutenKana(
                    Kana.FromString(JapaneseConstants.GetBaseKana(kana.Value[0], isfirstDakuten)),
                    dakuten);
            }
            else SetViewForStandardKana();
        }
        
        private void SetViewForComposedKana(Kana firstKana, Kana secondKana)
        {
            _plus.SetActive(true);
            _equal.SetActive(true);
            _dakutenText.gameObject.SetActive(false);
            _firstKana.gameObject.SetActive(true);
            _secondKana.gameObject.SetActive(true);
            
            _firstKana.SetValue(firstKana, false);
            _secondKana.SetValue(secondKana, false);
        }
        
        private void SetViewForStandardKana()
        {
            _plus.SetActive(false);
            _equal.SetActive(false);
            _dakutenText.gameObject.SetActive(false);
            _firstKana.gameObject.SetActive(false);
            _secondKana.gameObject.SetActive(false);
        }
        
        private void SetViewForDakutenKana(Kana baseKana, char dakuten)
        {
            _plus.SetActive(true);
            _equal.SetActive(true);
            _dakutenText.gameObject.SetActive(true);
            _dakutenText.text = dakuten.ToString();
            _firstKana.gameObject.SetActive(true);
            _firstKana.SetValue(baseKana, false);
            _secondKana.gameObject.SetActive(false);
        }
    }
}
