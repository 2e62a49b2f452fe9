/*
 * Shows a tooltip, titled with the quest title, for the quest held by the nearest
 * QuestDataContainer above this button when clicked. Its text is the quest description, followed
 * by one indented dash line per visible objective with a non-empty base description. The objective
 * lines are left out only when the serialized flag is cleared.
 */
using System.Text;
using TextTools;
using Tooltips;
using Tools;
using UITools;
using UnityEngine;

namespace Quests.Views {
  public class QuestDescriptionTooltipOpener : BasicButton {
    [SerializeField] private TooltipBlueprint _tooltip;
    
    [SerializeField]
    private bool _displayObjectiveList = true;

    protected override void ClickAction() {
      Quest quest = GetComponentInParent<QuestDataContainer>().Property.Value;
      MonoSingleton<TooltipManager>
         .Instance
         .Create(_tooltip)
         .SetTitle(quest.Title)
         .SetText(GetText(quest))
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
      // Objective lines, unlike the description line, are passed through Size with 0.8f.
      return $"  - {description}".Size(0.8f);
    }
  }
}
