/*
 * Cell for one school grade, configured in the inspector, that shows the grade label, its color,
 * an age range and the type of school. It also marks itself as selected when the kanji selected in
 * the parent KanjiListDataContainer belongs to that grade. Unity runs Awake, then OnEnable, then
 * Start, so the container lookup in Awake is done before the first selection check in OnEnable.
 * The static texts are set only once, in Start.
 */
using UniRx;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SchoolGradeElementView : MonoBehaviour
{
    const string ElementarySchoolKey = "Basic/ElementarySchool";
    const string JuniorHighSchoolKey = "Basic/JuniorHighSchool";

    [SerializeField]
    string _schoolGrade;
    [SerializeField]
    TMP_Text _gradeText;
    [SerializeField]
    TMP_Text _ageText;
    [SerializeField]
    TMP_Text _establishmentText;
    [SerializeField]
    Image _schoolGradeImage;

    [SerializeField]
    GameObject _selectedObject;

    KanjiListDataContainer _data;

    void Awake()
    {
        _data = GetComponentInParent<KanjiListDataContainer>();
    }

    void Start()
    {
        InitView();
    }

    void InitView()
    {
        // Every label and the color derive from the single _schoolGrade string, so changing that
        // field changes the whole cell.
        _schoolGradeImage.color = SchoolGradeConstants.GetColorFromSchoolGrade(_schoolGrade);
        _gradeText.text = _schoolGrade;
        _ageText.text = GetAgeText();
        _establishmentText.text = GetEstablishmentText();
    }

    void OnEnable()
    {
        RefreshSelectionView();
    }

    void RefreshSelectionView()
    {
        // The highlight is computed only when the object is enabled, not through a subscription,
        // so it shows the selection as it was at that moment.
        _selectedObject.SetActive(_data.SelectedElement.Value != null &&
            _data.SelectedElement.Value.KanjiEntry.SchoolGrade == _schoolGrade
        );
    }

    string GetAgeText()
    {
        // Grades "1" to "6" and "J1" to "J3" map to ages that each span one year; any other value
        // shows "?".
        switch(_schoolGrade)
        {
            case "1":
                return "6-7";
            case "2":
                return "7-8";
            case "3":
                return "8-9";
            case "4":
                return "9-10";
            case "5":
                return "10-11";
            case "6":
                return "11-12";
            case "J1":
                return "12-13";
            case "J2":
                return "13-14";
            case "J3":
                return "14-15";
        }
        return "?";
    }

    string GetEstablishmentText()
    {
        // Expects a non-empty grade; a leading 'J' selects the junior high school label and
        // anything else the elementary school label.
        bool isJuniorHighSchool = _schoolGrade[0] == 'J';
        // The LocalizedString result is converted to string on return.
        return isJuniorHighSchool ? 
            new Localization.LocalizedString(JuniorHighSchoolKey) :
            new Localization.LocalizedString(ElementarySchoolKey)
        ;
    }
}
