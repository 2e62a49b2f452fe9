/*
 * When the last dialogue node becomes the configured trigger node, sets the character name in the
 * name holder to the localized text for the configured key. The subscription lives as long as the
 * GameObject.
 */
using System;
using Dialogue;
using UnityEngine;
using Localization;
using SaveSystem;
using UniRx;

public class RivalNameSetterBasedOnDialogueChoice : MonoBehaviour
{
    [SerializeField] private CharacterNameSavedDataHolder _characterNameSavedData;
    [SerializeField] private ReactiveDialogueNodeDataHolder _lastDialogue;
    [SerializeField] private DialogueNodeData _dialogueNodeTrigger;
    [SerializeField] private string _localizedKey;

    private void Start()
    {
        _lastDialogue.Property
            .Where(d => d == _dialogueNodeTrigger)
            .Subscribe(_ => _characterNameSavedData.ChangeName(new LocalizedString(_localizedKey)))
            .AddTo(gameObject);
    }
}
