/*
 * Opens a popup describing the quest held by the nearest QuestDataContainer above this button when
 * clicked. The popup text is the quest description, optionally followed by one indented dash line
 * for each objective that is not hidden and has a non-empty base description.
 */
using System.Text;
using Popups;
using Tools;
using UITools;
using UnityEngine;

namespace Quests.Views {
  public class QuestDescriptionPopupOpener : BasicButton {
    [SerializeField] private Popups.PopupBlueprint _popup;
    [SerializeField] private bool _displayObjectiveList;

    protected override void ClickAction() {
      // The quest is looked up on each click, so the popup shows whatever quest the container
      // holds at that moment.
      Quest quest = GetComponentInParent<QuestDataContainer>().Property.Value;
      MonoSingleton<Popups.PopupManager>
         .Instance
         .Create(_popup)
         .SetTitle(quest.Title)
         .SetDescription(GetText(quest))
         .Show();
    }

    private string GetText(Quest quest) {
      StringBuilder builder = new StringBuilder();
      builder.AppendLine(quest.Description);

      if (_displayObjectiveList) {
        foreach (var objective in quest.GetObjectives()) {
          if (objective.IsHiddenObjective()) {
            continue;
          }

          Tools.GameText description = objective.GetBaseDescription();
          if (string.IsNullOrEmpty(description) == false) {
            builder.AppendLine(FormatObjectiveText(description));
          }
        }
      }

      return builder.ToString();
    }

    private string FormatObjectiveText(GameText description) {
      return $"  - {description}";
    }
  }
}
