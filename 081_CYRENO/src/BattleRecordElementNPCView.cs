/*
 * Shows the NPC skin and name of the battle held by the parent container.
 */
using TMPro;
using Tools2D.Skin;
using UniRx;
using UnityEngine;

public class BattleRecordElementNPCView : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _npcNameText;
    
    private CharacterSkinDataContainer _skinData;

    private void Awake()
    {
        // Passing true also finds the skin container on inactive children.
        _skinData = GetComponentInChildren<CharacterSkinDataContainer>(true);
        // Null battles are skipped, so an emptied slot keeps the NPC it showed last.
        GetComponentInParent<BattleRecordDataContainer>().BattleData.Where(b => b != null).Subscribe(OnBattleDataChanged).AddTo(gameObject);
    }

    private void OnBattleDataChanged(BattleData battleData)
    {
        _skinData.SetValue(battleData.NpcData.GetSkin(), false);
        _npcNameText.text = battleData.NpcData.Name;
    }
}
