/*
 * Exposes one choice of the parent's current question through the sibling string container. It
 * writes the choice at _index when the answer is a MultipleChoiceAnswer, and null for a null
 * question or any other answer type.
 */
using UniRx;
using UnityEngine;
using Tools;

[RequireComponent(typeof(ReactiveStringDataContainer))]
public class TestMultipleChoiceAnswerDataSetter : MonoBehaviour
{
    [SerializeField] private int _index;
    private ReactiveStringDataContainer _data;

    void Awake()
    {
        _data = GetComponent<ReactiveStringDataContainer>();
    }

    void Start()
    {
        GetComponentInParent<TestQuestionDataContainer>().Property.Subscribe(OnQuestionChanged).AddTo(gameObject);
    }

    private void OnQuestionChanged(TestQuestion question)
    {
        // The property pattern also fails on a null question, which goes to the else branch.
        if (question is { Answer: MultipleChoiceAnswer answer })
        {
            _data.SetValue(answer.GetChoice(_index), false);
        }
        else
        {
            _data.SetValue(null, false);
        }
    }
}
