/*
 * Colors a kana chart cell by script and known state. It combines the cell's kana with its known
 * flag, and whenever either changes it picks the hiragana or katakana color. It fades that color
 * to 0.2 alpha if the kana is unknown and applies it to both the kana and romanji appliers.
 */
using Japanese;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ReactiveBoolDataContainer))]
[RequireComponent(typeof(KanaDataContainer))]
public class KanaChartElementKnownIndicatorView : MonoBehaviour
{
    private const float NotKnownAlpha = .2f;
    [SerializeField]
    private GameColorApplier _kanaColor;
    [SerializeField]
    private GameColorApplier _romanjiColor;

    private void Awake()
    {
        // CombineLatest emits only after both properties have produced a value, then again on
        // every change of either one.
        GetComponent<KanaDataContainer>().Property
                                         .CombineLatest(GetComponent<ReactiveBoolDataContainer>().Property,
                                              (kana, isknown) => (kana: kana, isknown: isknown))
                                         .Subscribe(t => RefreshKnownColor(t.isknown, t.kana))
                                         .AddTo(gameObject);
    }

    private void RefreshKnownColor(bool isknown, Kana kana)
    {
        // A null kana leaves the previous colors in place.
        if (kana == null)
        {
            return;
        }
        
        Color color = (kana.IsHiragana ? ColorConstants.Instance.HiraganaColor : ColorConstants.Instance.KatakanaColor);
        
        if (!isknown)
        {
            // Only alpha changes: an unknown kana keeps its script color at 0.2 alpha, while a
            // known one keeps the constant's alpha.
            color = color.ChangeAlpha(NotKnownAlpha);
        }
        
        _kanaColor.OverrideColor(color);
        _romanjiColor.OverrideColor(color);
    }
}
