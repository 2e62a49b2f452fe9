/*
 * Highlights a lesson list row when the lesson it shows is the list's selected lesson. It combines
 * both reactive values and toggles a bold font and an effect object.
 */
using TMPro;
using UniRx;
using UnityEngine;

public class LessonItemSelectionView : MonoBehaviour
{
    [SerializeField] private TMP_Text _text = default;
    [SerializeField] private GameObject _selectedEffect = default;

    private void Start()
    {
        GetComponentInParent<LessonReactiveDataContainer>().Property.CombineLatest(
                GetComponentInParent<LessonListDataContainer>().SelectedLesson,
                (lesson, selectedLesson) => lesson != null && selectedLesson != null && lesson == selectedLesson)
            .Subscribe(Select)
            .AddTo(gameObject);
    }

    private void Select(bool select)
    {
        _selectedEffect.SetActive(select);
        _text.fontStyle = select ? FontStyles.Bold : FontStyles.Normal ;
    }
}
