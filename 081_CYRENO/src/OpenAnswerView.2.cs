/*
 * Prepares the virtual kana keyboard keys from the first accepted answer each time an open
 * question is shown.
 */
using UnityEngine;

public class OpenAnswerView : TestAnswerView<OpenQuestionAnswer>
{
    [SerializeField] private VirtualKanaKeyboardKeysInitialiser _keyboardView;

    protected override void Init(OpenQuestionAnswer answer)
    {
        _keyboardView.Init(answer.GetFirstAnswer());
    }
}
