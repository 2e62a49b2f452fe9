/*
 * Opens the inventory screen whenever an answer in the parent dialogue leads to the configured
 * trigger node.
 */
using System;
using Dialogue;
using UIFlow;
using UniRx;
using UnityEngine;

sealed class InventoryDialoguePanelOpenerFromAnswer : MonoBehaviour
{
    [SerializeField] private DialogueNodeData _trigger;
    [SerializeField] private UIScreen _inventoryDialogueScreen;

    private void Start()
    {
        GetComponentInParent<DialogueDataContainer>().OnDialogueAnswer.Subscribe(t => OnAnswer(t.answer)).AddTo(gameObject);
    }

    private void OnAnswer(DialogueAnswer answer)
    {
        // This is a reference comparison with the answer's next node, so only that exact node
        // asset opens the screen.
        if (answer.GetNextDialogue() == _trigger)
        {
            _inventoryDialogueScreen.Open();
        }
    }
}
