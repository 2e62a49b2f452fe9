/*
 * Sets this text to the description of the parent container's current quest, updating on every
 * change and showing empty text for null.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Quests.Views {
  public class QuestDescriptionView : BasicText {
    private void Start() {
      GetComponentInParent<QuestDataContainer>()
         .Property
         .Subscribe(RefreshView)
         .AddTo(gameObject);
    }

    private void RefreshView(Quest quest) {
      SetText(quest == null ? "" : quest.Description);
    }
  }
}
