/*
 * Base for widgets that show one answer type. For every current question, starting with the one
 * present at subscription, the widget is shown and initialised with the cast answer when the
 * answer is a T, and hidden otherwise.
 */
using UITools;
using UniRx;
using UnityEngine;

public abstract class TestAnswerView<T> : WidgetWithContent where T : QuestionAnswer
{
  
    private TestDataContainer _testData;

    protected abstract void Init(T answer);
    
    protected virtual void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    /// <summary>
    /// Subscribing in Start means a subclass's Awake has already set its fields before the first
    /// Init runs.
    /// </summary>
    protected virtual void Start()
    {
        _testData.CurrentQuestion
            .Subscribe(ShowIfPossible)
            .AddTo(gameObject);
    }

    private void ShowIfPossible(TestQuestion question)
    {
        if (CanBeShown(question))
        {
            Show(true);
            Init((T) question.Answer);
        }
        else
        {
            Show(false);
        }
    }
    
    private bool CanBeShown(TestQuestion question)
    {
        return question != null && question.Answer is T;
    }
}
