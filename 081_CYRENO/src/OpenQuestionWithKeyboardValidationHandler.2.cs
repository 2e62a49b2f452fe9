/*
 * Turns a submission from the virtual keyboard into an answer to the test's current question. The
 * text is post-processed against the current character limit. It is then written back to the
 * keyboard data, so the input on screen matches what is graded, and only then submitted.
 */
using InputSystemTools.VirtualKeyboards;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(VirtualKeyboardInputData))]
internal sealed class OpenQuestionWithKeyboardValidationHandler : MonoBehaviour
{
    private VirtualKeyboardInputData _keyboardData;
    private TestDataContainer _testData;
    
    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
        _keyboardData = GetComponent<VirtualKeyboardInputData>();
    }

    private void Start()
    {
        _keyboardData.OnInputSubmit.Subscribe(OnAnswerValidated).AddTo(gameObject);
    }

    private void OnAnswerValidated(string answer)
    {
        answer = TestInputValidationUtils.InputSafePostProcess(answer, _keyboardData.CharLimit.Value);
        _keyboardData.SetValue(answer, false, false);
        _testData.AnswerCurrentQuestion(answer, false);
    }
}
