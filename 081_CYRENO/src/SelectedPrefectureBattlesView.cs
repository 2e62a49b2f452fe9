/*
 * Shows star progress for the selected prefecture across every battle in all its locations. The
 * stars are read from saved data only when the selected prefecture emits, which happens on
 * subscribe and on each later change while the component is enabled.
 */
using System.Linq;
using TextTools;
using static TextTools.StringExtensions;
using static TextTools.SpriteUtils;
using UniRx;
using UnityEngine;

internal sealed class SelectedPrefectureBattlesView: BasicText
{
    [SerializeField] private BattleSavedDataHolder _battleSavedData;
    [SerializeField] private PrefectureDataReactiveDataHolder _selectedPrefecture;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // Each enable creates a fresh subscription, and the SerialDisposable disposes any earlier
        // one.
        _disposable.Disposable = _selectedPrefecture.Property.Subscribe(p => SetText(GetText(p)));
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private string GetText(PrefectureData prefectureData)
    {
        if (prefectureData == null) return "";
        var battles = prefectureData.Locations.SelectMany(l => l.Battles);
        // Each battle is worth three stars, so a prefecture with 4 battles gives maxStars 12.
        var maxStars = 3 * battles.Count();
        var currentStars = battles.Sum(b => _battleSavedData.GetStars(b.Key));
        var text = $"{currentStars} / {maxStars} {GetSprite("Star")}";
        // Full completion, for example 12 / 12, is shown bold in the correct colour. A prefecture
        // with no battles gives 0 / 0 and is highlighted too.
        if (maxStars == currentStars) text = StringExtensions.Bold(StringExtensions.Color(text, ColorConstants.Instance.CorrectColor));
        return text;
    }
}
