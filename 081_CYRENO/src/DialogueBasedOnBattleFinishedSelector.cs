/*
 * Chooses an NPC's dialogue node from one saved battle result: the after-victory node once the
 * configured battle has been won, otherwise the default node.
 */
using Dialogue;
using UnityEngine;

public class DialogueBasedOnBattleFinishedSelector : MonoBehaviour, IDialogueSelector
{
    [SerializeField] private BattleSavedDataHolder _battleSavedData;
    [SerializeField] private BattleData _battle;
    [SerializeField] private DialogueNodeData _defaultDialogue;
    [SerializeField] private DialogueNodeData _afterWinningBattleDialogue;

    public DialogueNodeData GetDialogue()
    {
        if (_battleSavedData.HasWonBattle(_battle))
        {
            return _afterWinningBattleDialogue;
        }

        return _defaultDialogue;
    }
}
