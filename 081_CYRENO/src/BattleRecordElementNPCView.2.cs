/*
 * Shows the opponent's skin and name for the battle held by the parent record container.
 */
using Tools2D.Skin;
using TMPro;
using UniRx;
using UnityEngine;

public class BattleRecordElementNPCView : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _npcNameText;

    private CharacterSkinDataContainer _skinData;

    private void Awake()
    {
        // Passing true also finds the skin container on an inactive child.
        _skinData = GetComponentInChildren<CharacterSkinDataContainer>(true);

        var battleData = GetComponentInParent<BattleRecordDataContainer>();

        // Null battles are filtered out, so an empty slot keeps the last skin and name; the
        // subscription lasts until destruction.
        battleData.BattleData
            .Where(b => b != null)
            .Subscribe(OnBattleDataChanged)
            .AddTo(gameObject);
    }

    private void OnBattleDataChanged(BattleData battleData)
    {
        _skinData.SetValue(battleData.NpcData.GetSkin());

        _npcNameText.text = battleData.NpcData.Name;
    }
}
