/*
 * Sets this image to the icon QuestIcons returns for the parent container's quest on each change.
 * Null quests are skipped, so the previous sprite stays.
 */
using Tools;
using UITools;
using UniRx;

namespace Quests.Views {
  public class QuestMainOrOptionalImageView : BasicImage {
    [UnityEngine.SerializeField]
    private QuestIcons _icons;

    private void Start() {
      GetComponentInParent<QuestDataContainer>()
         .Property
         .Where(q => q != null)
         .Subscribe(RefreshView)
         .AddTo(gameObject);
    }

    private void RefreshView(Quest quest) {
      SetSprite(_icons.GetQuestIcon(quest));
    }
  }
}
