/*
 * Shows a short on-screen message with the hanko's image, a set color and a sound each time the
 * save holder reports a new unlock.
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
        // AddTo ties the subscription to this GameObject, so it ends when the object is destroyed.
        _savedData.OnHankoUnlocked.Subscribe(ShowFeedback).AddTo(gameObject);
    }

    private void ShowFeedback(HankoData hanko)
    {
        // The message stays for 1.5 seconds. Its text comes from the same translation key for
        // every hanko; only the image changes.
        MonoSingleton<MicroMessageManager>.Instance.Create(_microMessage).SetText(GetText()).SetTextColor(_color).SetImage(hanko.Image).SetSound(_featureUnlockedSound).Show(1.5f);
    }

    private string GetText()
    {
        LocalizedString text = new LocalizedString(TranslationKey);

        return (string)text;
    }
}
