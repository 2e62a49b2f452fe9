/*
 * When saved data reports a newly discovered minigame, builds a micro message from the blueprint
 * and shows it with a duration of 3. The message carries the unlock text with #VALUE replaced by
 * the minigame's name, the configured color, the minigame's image and the unlock sound.
 */
using Ralvizo.MicroMessages;
using Ralvizo.Minigames.Data;
using Ralvizo.Tools;
using TMPro;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    public class MinigameUnlockedFeedbackView : MonoBehaviour
    {
        [SerializeField]
        private GameText _unlockText;

        [SerializeField]
        private MicroMessageBlueprint _microMessage;

        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData;

        [SerializeField]
        private GameSound _featureUnlockedSound;

        [SerializeField]
        private Color _color;

        private void Start()
        {
            // The subscription lasts until the object is destroyed, so disabling the component
            // does not stop the feedback.
            _minigameSavedData.OnMinigameDiscovered.Subscribe(ShowFeedback).AddTo(gameObject);
        }

        private void ShowFeedback(MinigameData minigame)
        {
            var unlockText = GetUnlockText(minigame);
            MicroMessageManager.Instance.Create(_microMessage)
                .SetText(unlockText)
                .SetTextColor(_color)
                .SetImage(minigame.Image)
                .SetSound(_featureUnlockedSound)
                .Show(3f);
        }

        private string GetUnlockText(MinigameData minigame)
        {
            return _unlockText.Replace("#VALUE", minigame.Name);
        }
    }
}
