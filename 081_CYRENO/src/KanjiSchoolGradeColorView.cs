/*
 * Colors the Graphic by the school grade of the parent container's kanji; a null kanji leaves the
 * last color in place.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Graphic))]
public class KanjiSchoolGradeColorView : MonoBehaviour
{
    Graphic _graphic;

    void Awake()
    {
        _graphic = GetComponent<Graphic>();
    }

    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>()
            .Property
            .Subscribe(OnKanjiDataChanged)
            .AddTo(gameObject);
    }

    void OnKanjiDataChanged(KanjiModel kanji)
    {
        if (kanji == null)
            return;

        _graphic.color = SchoolGradeConstants.GetColorFromSchoolGrade(kanji.KanjiEntry.SchoolGrade);
    }
}
