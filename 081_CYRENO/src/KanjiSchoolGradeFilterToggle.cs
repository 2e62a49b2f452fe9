/*
 * Toggle that adds its school grade to the shared kanji filter or removes it. It hides itself
 * whenever the grade is not among the existing grades published by the parent container, and it
 * re-applies the filter one frame after a click.
 */
using System.Linq;
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class KanjiSchoolGradeFilterToggle : BasicToggle, IPointerClickHandler
{
  [SerializeField] private string _schoolGrade; 

  private KanjiFilterDataContainer _filterData;

  protected override void Awake()
  {
    _filterData = GetComponentInParent<KanjiFilterDataContainer>();
    // The subscription is tied to this game object, so it keeps running while the toggle is hidden
    // and can show the toggle again.
    GetComponentInParent<KanjidexExistingFilterDataContainer>().ExistingSchoolGrades.Subscribe(OnJLPTLevelsChanged)
      .AddTo(this.gameObject);
    base.Awake();
  }

  private void OnJLPTLevelsChanged(string[] levels)
  {
    // A null list hides the toggle, as does a list without this grade.
    bool toActivate = levels != null && levels.Contains(_schoolGrade);
    this.gameObject.SetActive(toActivate);
  }

  private void OnEnable()
  {
    // This brings the toggle back in line with the filter's current grades, which may have changed
    // while it was hidden.
    bool isOn = _filterData.Value.SchoolGrades.Contains(_schoolGrade);
    this.SetIsOnSafe(isOn);
  }

  protected override void OnValueChanged(bool isEnabled)
  {
    if (isEnabled) _filterData.Value.AddSchoolGrade(_schoolGrade);
    else _filterData.Value.RemoveSchoolGrade(_schoolGrade);
  }

  public void OnPointerClick(PointerEventData eventData) => Observable.TimerFrame(1).Subscribe(_ => _filterData.ApplyCurrentFilter());
}
