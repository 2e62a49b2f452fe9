/*
 * Tracks the amount the player builds for a payment answer and compares it with the price. Init
 * reads the price from the answer's game text, sets the amount to zero and signals OnInitDone so
 * money elements reset their counts. Elements then change the amount through Increment.
 * ValidateAnswer reports the result to the parent dialogue, so Init must run before it.
 */
using System;
using Dialogue;
using Tools;
using UniRx;
using UnityEngine;

public class MoneyToPayInDialogueDataContainer : MonoBehaviour
{
	[SerializeField] private Currency _currency;
	[SerializeField] private bool _onlyAllowExactAmount = true;
	
	private readonly ReactiveProperty<int> _currentAmount = new ReactiveProperty<int>();
	private readonly Subject<Unit> _onInitDone = new Subject<Unit>();
        
	private int _totalAmountToPay;
	private DialogueDataContainer _dialogueData;
	private DialogueAnswer _currentAnswer;

	public IReadOnlyReactiveProperty<int> CurrentAmount => _currentAmount;
	public Currency Currency => _currency;
	public IObservable<Unit> OnInitDone => _onInitDone;

	public void Init(DialogueAnswer dialogueAnswer)
	{
		_currentAnswer = dialogueAnswer;
		_dialogueData = GetComponentInParent<DialogueDataContainer>();
		var stringThingToPay = dialogueAnswer.GetGameText().ToString();
		// The answer text must be a plain integer such as 120, or int.Parse throws.
		_totalAmountToPay = int.Parse(stringThingToPay);
		_currentAmount.Value = 0;

		_onInitDone.OnNext(Unit.Default);
	}

	public void Increment(int inc)
	{
        _currentAmount.Value += inc;
	}

	public void SetValue(int value)
	{
		_currentAmount.Value = value;
	}

	public void ValidateAnswer()
	{
		_dialogueData.AnswerDialogue(_currentAnswer, IsAmountCorrect() ? DialogueAnswerStatus.Correct : DialogueAnswerStatus.Wrong, true);
	}

	private bool IsAmountCorrect()
	{
		// Only an exact match counts as correct. For example, 150 against a price of 120 is wrong.
		return _currentAmount.Value == _totalAmountToPay;
	}
}
