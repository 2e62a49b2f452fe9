/*
 * Keeps the sibling model container in step with the test: each emitted current question sets the
 * model to that question's statement, or to null when there is no question.
 */
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ModelContainer))]
public class TestQuestionModelSetter : MonoBehaviour
{
    void Start()
    {
        var model = GetComponent<ModelContainer>();
        var test = GetComponentInParent<TestDataContainer>();

        test.CurrentQuestion.Subscribe(question =>
        {
            model.SetValue(question?.Statement);
        }).AddTo(gameObject);
    }
}
