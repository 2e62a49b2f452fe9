/*
 * Shows the multiple-choice layout for questions whose answer is a MultipleChoiceAnswer. Each
 * child answer button, inactive ones included, gets the answer plus a position taken from a random
 * index list, so the options appear in shuffled order.
 */
using System.Collections.Generic;
using Tools;

public class MultipleChoiceAnswerView : TestAnswerView<MultipleChoiceAnswer>
{
    QuestionMultipleAnswerButton[] _questionButtons;
    int _nButtons;

    protected override void Awake()
    {
        base.Awake();

        _questionButtons = GetComponentsInChildren<QuestionMultipleAnswerButton>(true);
        _nButtons = _questionButtons.Length;
    }

    protected override void Init(MultipleChoiceAnswer answer)
    {
        // One index is read per button, so the list must hold at least as many entries as there
        // are buttons.
        var buttonIndexes = GetButtonIndexes();

        for (int i = 0; i < _nButtons; i++)
        {
            _questionButtons[i].Init(answer, buttonIndexes[i]);
        }
    }

    List<int> GetButtonIndexes()
    {
        return Utils.GenerateListOfRandomIndex(_nButtons);
    }
}
