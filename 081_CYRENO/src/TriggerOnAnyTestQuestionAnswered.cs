/*
 * Fires each time the test's current question is answered with an outcome equal to _onSuccess.
 * Switch stops listening to a question once another becomes current.
 */
using UniRx;
using UnityEngine;

public class TriggerOnAnyTestQuestionAnswered : Tools.BaseTrigger
{
    [SerializeField] private bool _onSuccess;

    void Start()
    {        
        GetComponentInParent<TestDataContainer>().CurrentQuestion.Where(q => q != null).Select(
            q => q.OnQuestionAnswered).Switch().Where(success => success == _onSuccess).Subscribe(
            _ => Trigger()).AddTo(gameObject);
    }
}
