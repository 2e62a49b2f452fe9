/*
 * Fires one frame after an intro screen is displayed for an exercice whose topic is the dictionary
 * entry with the configured key.
 */
using Tools;
using UnityEngine;
using UniRx;

public class TriggerOnWordLessonElementStarted : BaseTrigger
{
    [SerializeField]
    private string _wordKey;

    private void Start()
    {
        if (HasNoEffect())
        {
            return;
        }

        LessonsEvents.Instance.OnIntroScreenDisplayed.DelayFrame(1).Subscribe(t =>
            {
                OnWordElementChanged(t.Item2);
            }).AddTo(gameObject);
    }

    private void OnWordElementChanged(Exercice exercice)
    {
        if (exercice == null)
        {
            return;
        }

        // Topics that are not a DictionaryEntry never match.
        if (exercice.Topic is DictionaryEntry entry && entry.Key == _wordKey)
        {
            Trigger();
        }
    }
}
