/*
 * When an open-answer question is shown, sets up the kana keyboard's keys from its first accepted
 * answer.
 */
using UnityEngine;

public class OpenAnswerView : TestAnswerView<OpenQuestionAnswer>
{
    [SerializeField]
    VirtualKanaKeyboardKeysInitialiser _keyboardView;

    protected override void Init(OpenQuestionAnswer answer)
    {
        _keyboardView.Init(answer.GetFirstAnswer());
    }
}
