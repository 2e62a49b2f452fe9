/*
 * Fires the trigger whenever the parent container's question is answered with the chosen success
 * value. Switch keeps only the latest non-null question's stream.
 */
using UniRx;
using UnityEngine;

public class TriggerOnTestQuestionAnswer : Tools.BaseTrigger
{

    [SerializeField] bool _onSuccess;

    private void Start()
    {
        GetComponentInParent<TestQuestionDataContainer>().Property.Where(p => p != null)
            .Select(p => p.OnQuestionAnswered)
            .Switch()
            .Subscribe(success => 
            {
                if (success == _onSuccess)
                {
                    Trigger();
                }
            })
            .AddTo(gameObject);
    }
}
