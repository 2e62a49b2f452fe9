/*
 * Fills a content object with one objective container for each objective of the parent container's
 * quest that should be shown, and hides itself when the quest is null. Containers are reused by
 * position and created only when more are needed, and surplus ones are deactivated rather than
 * destroyed. Visibility uses saved completion: a set dependant objective must be completed, or,
 * when the objective depends on previous ones, every objective listed before it must be.
 */
using System.Collections.Generic;
using Tools;
using UniRx;
using UnityEngine;

namespace Quests.Views {
  public class QuestObjectivesDataSetter : MonoBehaviour {
    [SerializeField] private QuestSaveDataHolder _saveData;
    [SerializeField] private QuestObjectiveDataContainer _prefab;
    [SerializeField] private GameObject _content;

    private List<QuestObjectiveDataContainer> _instantiatedContainers =
       new List<QuestObjectiveDataContainer>();

    private void Start() {
      GetComponentInParent<QuestDataContainer>()
         .Property
         .Subscribe(OnQuestChanged)
         .AddTo(gameObject);
    }

    private void OnQuestChanged(Quest quest) {
      if (quest == null) {
        gameObject.SetActive(false);
        return;
      }

      gameObject.SetActive(true);

      int index = 0;
      foreach (var objective in quest.GetObjectives()) {
        if (ShouldShowObjective(quest, objective)) {
          var container = GetContainer(index);
          container.SetValue(objective, true);
          container.gameObject.SetActive(true);

          index++;
        }
      }

      // Hides containers left over from a quest with more shown objectives; for example, with 5
      // pooled and 3 shown, indices 3 and 4 are deactivated.
      for (int i = index; i < _instantiatedContainers.Count; i++) {
        _instantiatedContainers[i].gameObject.SetActive(false);
      }
    }

    private QuestObjectiveDataContainer GetContainer(int index) {
      if (index < _instantiatedContainers.Count) {
        return _instantiatedContainers[index];
      }

      var container = Instantiate(_prefab, _content.transform);
      _instantiatedContainers.Add(container);
      return container;
    }

    private bool ShouldShowObjective(Quest quest, QuestObjective objective) {
      if (quest == null || objective == null || objective.IsHiddenObjective()) {
        return false;
      }

      if (objective.DependantObjective != null) {
        return _saveData.IsObjectiveCompleted(objective.DependantObjective);
      }

      if (objective.DependsOnPreviousObjectives()) {
        foreach (var objectiveToCheck in quest.GetObjectives()) {
          // Reaching this objective in list order means every earlier one passed the completion
          // check.
          if (objectiveToCheck == objective) {
            return true;
          }
          else if (_saveData.IsObjectiveCompleted(objectiveToCheck) == false) {
            return false;
          }
        }
      }

      return true;
    }
  }
}
