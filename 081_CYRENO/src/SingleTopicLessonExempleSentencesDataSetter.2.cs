/*
 * Fills example-sentence slots from the lesson in a parent's reactive container and refreshes on
 * every lesson change, hiding itself when there is nothing to show.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Tools;
using TMPro;
using System;

public class SingleTopicLessonExempleSentencesDataSetter : MonoBehaviour
{
    [SerializeField]
    private ExempleSentenceDataContainer[] _dataList;

    private void Start()
    {
        var lessonProperty = GetComponentInParent<LessonReactiveDataContainer>().Property;
        // AddTo ties the subscription to this GameObject, so it is disposed when the object is
        // destroyed.
        lessonProperty.Subscribe(OnLessonChanged).AddTo(gameObject);
    }

    private void OnLessonChanged(LessonData lesson)
    {
        if (lesson != null && lesson is SingleTopicLessonData data)
        {
            RefreshView(data.ExempleSentences);
            return;
        }
        else
        {
            Show(false);
        }
    }

    private void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    private void RefreshView(ExempleSentence[] sentences)
    {
        // A lesson with no sentences hides the whole object.
        if (sentences.IsNullOrEmpty())
        {
            Show(false);
            return;
        }

        Show(true);

        var count = sentences.Length;
        // Slots past the sentence count get null; with 2 sentences and 4 slots, slots 2 and 3 are
        // cleared. Sentences beyond the slot count are not shown.
        for (int i = 0; i < _dataList.Length; i++)
        {
            if (i >= count)
            {
                _dataList[i].SetValue(null,false);
            }
            else
            {
                _dataList[i].SetValue(sentences[i],false);
            }
        }
    }
}
