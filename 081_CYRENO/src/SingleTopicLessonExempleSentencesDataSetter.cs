/*
 * Fills the ExempleSentenceDataContainer slots from the current lesson when it is a
 * SingleTopicLessonData. For any other lesson, a null lesson, or a lesson with no sentences, this
 * GameObject is deactivated.
 */
using Tools;
using UniRx;
using UnityEngine;

public class SingleTopicLessonExempleSentencesDataSetter : MonoBehaviour
{
    [SerializeField] private ExempleSentenceDataContainer[] _dataList;

    private void Start()
    {
        GetComponentInParent<LessonReactiveDataContainer>()
            .Property.Subscribe(OnLessonChanged)
            .AddTo(gameObject);
    }

    private void OnLessonChanged(LessonData lesson)
    {
        if (lesson != null)
        {
            if (lesson is SingleTopicLessonData wordLessonData)
            {
                RefreshView(wordLessonData.ExempleSentences);
                return;
            }
        }

        Show(false);
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private void RefreshView(ExempleSentence[] sentences)
    {
        if (sentences.IsNullOrEmpty())
        {
            Show(false);
            return;
        }

        Show(true);

        var count = sentences.Length;

        // Slots past the sentence count get null. For example, 4 slots and 2 sentences set slots
        // 0–1 and clear slots 2–3. Sentences beyond the slot count are not shown.
        for (var i = 0; i < _dataList.Length; i++)
        {
            if (i >= count)
            {
                _dataList[i].SetValue(null);
                continue;
            }

            _dataList[i].SetValue(sentences[i]);
        }
    }
}
