/*
 * Renames a character to a localized name when a chosen dialogue node becomes the last dialogue
 * shown.
 */
using Dialogue;
using Localization;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

public class RivalNameSetterBasedOnDialogueChoice : MonoBehaviour
{
    [SerializeField]
    private CharacterNameSavedDataHolder _characterNameSavedData;
    [SerializeField]
    private ReactiveDialogueNodeDataHolder _lastDialogue;
    [SerializeField]
    private DialogueNodeData _dialogueNodeTrigger;
    [SerializeField]
    private string _localizedKey;

    private void Start()
    {
        // This fires each time the property is set to the trigger node, and the subscription lasts
        // until the GameObject is destroyed.
        _lastDialogue.Property
            .Where(d => d == _dialogueNodeTrigger)
            .Subscribe(_ =>
            {
                _characterNameSavedData.ChangeName(new LocalizedString(_localizedKey));
            })
            .AddTo(gameObject);
    }
}
