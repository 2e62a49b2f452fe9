/*
 * Fires on each answer to the parent container's question whose success equals _onSuccess. Null
 * questions are skipped, and Switch keeps only the latest question's answers.
 */
using UniRx;

using UnityEngine;

public class TriggerOnTestQuestionAnswer : Tools.BaseTrigger
{
    [SerializeField] private bool _onSuccess;

    void Start()
    {        
        GetComponentInParent<TestQuestionDataContainer>().Property.Where(p => p != null).Select(
            p => p.OnQuestionAnswered).Switch().Subscribe(success =>
            {
                if (success == _onSuccess)
                {
                    Trigger();
                }
            }).AddTo(gameObject);
    }
}
