/*
 * Shows the icon of the current quest. Null values are skipped, so the last icon stays. Each
 * remaining value is throttled to the end of the frame, resolved to its Quest through
 * GetQuestData, and then handed to SetSprite with its icon.
 */
using UniRx;
using UnityEngine;

using UITools;

namespace Quests.Views
{
    public class CurrentQuestIconView : BasicImage
    {
        [SerializeField] private QuestSaveDataHolder _questSaveData;

        [SerializeField] private QuestIcons _icons;

        private void Start()
        {
            _questSaveData
                .CurrentQuest
                .Where(q => q != null)
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Select(q => _questSaveData.GetQuestData(q))
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        private void RefreshView(Quest quest)
        {
            base.SetSprite(_icons.GetQuestIcon(quest));
        }
    }
}
