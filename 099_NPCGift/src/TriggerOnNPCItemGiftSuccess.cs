/*
 * Fires its trigger when a given NPC has received at least _minCount of an item, either at once in
 * Start from saved totals or later from accepted gift events.
 */
using Inventory;
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace NPCGift
{
    internal sealed class TriggerOnNPCItemGiftSuccess : BaseTrigger
    {
        [SerializeField] private NPCData _npc;
        [SerializeField] private ItemData _item;
        [SerializeField] private int _minCount = 1;
        [SerializeField] private bool _listenOnlyFirstEvent = true;
        [SerializeField] private NPCGiftSaveData _saveData;

        [SerializeField] private bool _triggerOnStartIfGiven;

        private void Start()
        {
            if (_triggerOnStartIfGiven && _saveData.GetNumberOfTimeGiven(_npc, _item) >= _minCount)
            {
                Trigger(null);
            }
            else
            {
                _saveData.OnGiftDone
                    .Where(g => g.Accepted &&
                                g.Gift.NPC == _npc &&
                                g.Gift.Item == _item &&
                                g.TotalCount >= _minCount)
                    .Take(_listenOnlyFirstEvent ? 1 : 99)
                    .Subscribe(_ => { Trigger(null); })
                    .AddTo(gameObject);
            }
        }
    }
}
