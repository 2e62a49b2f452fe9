/*
 * Fires when the test's current question is answered with the chosen success value. Switch drops
 * the previous question's stream whenever the current question changes.
 */
using UniRx;
using UnityEngine;

public class TriggerOnAnyTestQuestionAnswered : Tools.BaseTrigger
{

    [SerializeField] bool _onSuccess;

    private void Start()
    {
        GetComponentInParent<TestDataContainer>().CurrentQuestion.Where(q => q != null)
            .Select(q => q.OnQuestionAnswered)
            .Switch()
            .Where(success => success == _onSuccess)
            .Subscribe(_ => Trigger()).AddTo(gameObject);
    }
}
