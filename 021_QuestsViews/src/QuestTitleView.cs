/*
 * Displays the title of the parent container's current quest, updated on every change and blank
 * when no quest is set.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Quests.Views {
  public class QuestTitleView : BasicText {
    private void Start() {
      GetComponentInParent<QuestDataContainer>()
         .Property
         .Subscribe(RefreshView)
         .AddTo(gameObject);
    }

    private void RefreshView(Quest quest) {
      SetText(quest == null ? "" : quest.Title);
    }
  }
}
