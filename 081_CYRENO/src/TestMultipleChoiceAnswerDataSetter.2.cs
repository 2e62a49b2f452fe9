/*
 * Copies one choice of the parent's current question, picked by the serialized index, into the
 * sibling string container.
 */
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ReactiveStringDataContainer))]
public class TestMultipleChoiceAnswerDataSetter : MonoBehaviour
{
    [SerializeField] int _index;

    ReactiveStringDataContainer _data;

    void Awake()
    {
        _data = GetComponent<ReactiveStringDataContainer>();
    }

    private void Start()
    {
        GetComponentInParent<TestQuestionDataContainer>().Property.Subscribe(OnQuestionChanged).AddTo(gameObject);
    }

    private void OnQuestionChanged(TestQuestion question)
    {
        // With no question, or an answer that is not multiple choice, null is stored so the text
        // from the previous question does not remain.
        if(question != null  && question.Answer is MultipleChoiceAnswer answer)
        {
            _data.SetValue(answer.GetChoice(_index));
        }
        else
        {
            _data.SetValue(null);
        }
    }
}
