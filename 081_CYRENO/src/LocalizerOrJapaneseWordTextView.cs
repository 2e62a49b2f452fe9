/*
 * Shows text looked up from _localizationKey through the mapping asset. It refreshes on language
 * changes and on word unlocks while enabled, and can strip BBCode from the result.
 */
using TextTools;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;


public class LocalizerOrJapaneseWordTextView : BasicText
{
    [SerializeField] private string _localizationKey;
    [SerializeField] private LocalizationAndJapaneseWordMappingData _mappingData;
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private bool _removeBBCode;

    /// <summary>
    /// Holds the single live subscription. Enabling replaces it, disabling disposes it, and Awake
    /// ties its lifetime to the GameObject.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // Unlocks are throttled to one refresh per frame.
        _disposable.Disposable = Localization.LanguageOptions.Instance.OnLanguageChanged
            .Merge(_wordSavedData.OnWordUnlocked.ThrottleFrame(0, FrameCountType.EndOfFrame).AsUnitObservable())
            .Subscribe(_ => RefreshView());

        // The merged stream fires only on changes, so the text is drawn once here when the object
        // is enabled.
        RefreshView();
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshView()
    {
        var text = _mappingData.GetTextFromLocalizationKey(_localizationKey).GetText();
        SetText(_removeBBCode ? text.WithoutBBCode() : text);
    }
}
