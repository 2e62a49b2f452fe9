/*
 * Shows a short message each time the saved data reports a newly unlocked hanko. The message uses
 * localized text with the serialized color and sound, plus the hanko's image.
 */
using Localization;
using MicroMessages;
using Tools;
using UniRx;
using UnityEngine;

public class HankoUnlockFeedbackView : MonoBehaviour
{
    private const string TranslationKey = "Hanko/Unlock";

    [SerializeField] private MicroMessageBlueprint _microMessage;

    [SerializeField] private HankoSavedDataHolder _savedData;

    [SerializeField] private GameSound _featureUnlockedSound;
    [SerializeField] private Color _color;

    private void Start()
    {
        // The subscription lives as long as this game object; unlocks published before Start are
        // not shown, because a Subject does not replay past values.
        _savedData.OnHankoUnlocked
            .Subscribe(ShowFeedback)
            .AddTo(gameObject);
    }

    private void ShowFeedback(HankoData hanko)
    {
        MicroMessageManager.Instance.Create(_microMessage)
            .SetText(GetText())
            .SetTextColor(_color)
            .SetImage(hanko.Image)
            .SetSound(_featureUnlockedSound)
            .Show(1.5f);
    }

    private string GetText()
    {
        // The localized text is looked up again on each unlock.
        return (string)new LocalizedString(TranslationKey);
    }
}
