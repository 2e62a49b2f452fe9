/*
 * Turns a keyboard submit into a test answer. The submitted text is post-processed against the
 * current character limit and written back to the keyboard data. It is then passed to the test
 * container as the answer to the current question.
 */
using InputSystemTools.VirtualKeyboards;
using Tools;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(VirtualKeyboardInputData))]
sealed class OpenQuestionWithKeyboardValidationHandler : MonoBehaviour
{
    VirtualKeyboardInputData _keyboardData;

    TestDataContainer _testData;

    void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
        _keyboardData = GetComponent<VirtualKeyboardInputData>();
    }

    void Start()
    {
        _keyboardData.OnInputSubmit.Subscribe(OnAnswerValidated).AddTo(gameObject);
    }

    void OnAnswerValidated(string answer)
    {
        // The limit is read at submit time, so a limit change between questions applies to the
        // next submit.
        answer = TestInputValidationUtils.InputSafePostProcess(answer, _keyboardData.CharLimit.Value);
        
        _keyboardData.SetValue(answer);
        _testData.AnswerCurrentQuestion(answer);
    }
}
