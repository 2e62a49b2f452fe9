/*
 * Shows a multiple-choice answer by giving every child answer button, inactive ones included, the
 * same answer and an index taken from a random-index list built for the button count.
 */
using Tools;
using UITools;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class MultipleChoiceAnswerView : TestAnswerView<MultipleChoiceAnswer>
{
    private QuestionMultipleAnswerButton[] _questionButtons;
    private int _nButtons;

    protected override void Awake()
    {
        base.Awake();

        _questionButtons = GetComponentsInChildren<QuestionMultipleAnswerButton>(true);
        _nButtons = _questionButtons.Length;
    }

    protected override void Init(MultipleChoiceAnswer answer)
    {
        List<int> buttonIndexes = GetButtonIndexes();

        // Expects the index list to have at least one entry per button.
        for (int i = 0; i < _nButtons; i++) 
        {
            _questionButtons[i].Init(answer, buttonIndexes[i]);  
        }
    }

    private List<int> GetButtonIndexes()
    {
        return Utils.GenerateListOfRandomIndex(_nButtons);
    }
}
