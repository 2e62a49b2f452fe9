/*
 * Highlights a lesson row when its lesson is the one selected in the parent list container,
 * toggling an effect object and bold text.
 */
using UnityEngine;
using UniRx;
using TMPro;

public class LessonItemSelectionView : MonoBehaviour
{
    #region Fields
    [SerializeField] private TMP_Text _text;
    [SerializeField] private GameObject _selectedEffect;
    #endregion

    #region MonoBehaviour
    private void Start()
    {
        // Combines the row's lesson with the list's selection. A null on either side counts as not
        // selected, so an empty selection clears every highlight.
        GetComponentInParent<LessonReactiveDataContainer>().Property
                .CombineLatest(GetComponentInParent<LessonListDataContainer>().SelectedLesson,
                    (lesson, selectedLesson) => lesson != null && selectedLesson != null && lesson == selectedLesson)
                .Subscribe(Select).AddTo(gameObject);
    }
    #endregion

    #region Main Logic
    private void Select(bool select)
    {
        _selectedEffect.SetActive(select);
        _text.fontStyle = select ? FontStyles.Bold : FontStyles.Normal;
    } 
    #endregion
}
