/*
 * Pushes the current question's statement into the sibling model container for every question,
 * including the current one. It pushes null when there is no question.
 */
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ModelContainer))]
public class TestQuestionModelSetter : MonoBehaviour
{
    private void Start()
    {
        ModelContainer model = GetComponent<ModelContainer>();
        
        GetComponentInParent<TestDataContainer>().CurrentQuestion.Subscribe(question =>
        {
            model.SetValue(question?.Statement);
        }).AddTo(gameObject);
    }
}
