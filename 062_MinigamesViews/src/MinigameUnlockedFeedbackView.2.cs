/*
 * Announces each newly discovered minigame with a micro message built from the configured
 * blueprint, for as long as the GameObject lives. The message uses the unlock sentence, the
 * configured text colour, the minigame's image and the unlock sound, and is shown for three
 * seconds.
 */
using System;
using MicroMessages;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    public class MinigameUnlockedFeedbackView : MonoBehaviour
    {
        private const float DISPLAY_DURATION_SEC = 3f;

        [SerializeField]
        private GameText _unlockText         = default;
        [SerializeField]
        private MicroMessageBlueprint _microMessage             = default;
        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData = default;
        [SerializeField]
        private GameSound               _featureUnlockedSound;
        [SerializeField]
        private Color _color               = default;
        
        void Start()
        {
            _minigameSavedData.OnMinigameDiscovered.Subscribe(ShowFeedback).AddTo(gameObject);
        }

        void ShowFeedback(MinigameData minigame)
        {
            string sentence = GetUnlockText(minigame);                       
            MicroMessageManager.Instance.Create(_microMessage)
                                         .SetText(sentence)                                         
                                         .SetTextColor(_color)
                                         .SetImage(minigame.Image)
                                         .SetSound(_featureUnlockedSound)
                                         .Show(DISPLAY_DURATION_SEC);
        }
        
        string GetUnlockText(MinigameData minigame)
        {
            // Asks the unlock text to put the minigame's name in place of "#VALUE". For example, a
            // minigame named Puzzle fills that placeholder with "Puzzle".
            return _unlockText.Replace("#VALUE", minigame.Name);
        }
    }
}
