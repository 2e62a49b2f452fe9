/*
 * Holds one money denomination in a payment answer: a fixed unit value and a multiplier that
 * counts how many units are chosen. Each change is sent to the parent amount as a delta. The
 * multiplier resets to zero at start and each time the parent is re-initialised.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public sealed class DialogueMoneyElementDataContainer : MonoBehaviour
{
	[SerializeField] private int _value;
	[SerializeField] private int _maxValue;

	private readonly ReactiveProperty<int> _currentMultiplier = new ReactiveProperty<int>();

	private MoneyToPayInDialogueDataContainer _data;

	public IReadOnlyReactiveProperty<int> Multiplier => _currentMultiplier;

	public int Value => _value;

	public Currency Currency => _data.Currency;

	/// <summary>
	/// A positive max turns on wrap-around between 0 and the max. Without it, the count has no
	/// upper bound and removing stops at 0.
	/// </summary>
	public bool AllowLooping => _maxValue > 0;

	private void Awake()
	{
		_data = GetComponentInParent<MoneyToPayInDialogueDataContainer>();
	}

	private void Start()
	{
		Reset();
		_data.OnInitDone.Subscribe(_ => Reset()).AddTo(gameObject);
	}

	/// <summary>
	/// Only the multiplier is cleared here; the parent total still matches because Init sets it to
	/// zero before emitting OnInitDone.
	/// </summary>
	private void Reset()
	{
		_currentMultiplier.Value = 0;
	}

	public void Add()
	{
		// Wrapping from the max back to 0 takes away all units at once. For example, with value 5
		// and max 3, going from 3 to 0 subtracts 15.
		if (AllowLooping && _currentMultiplier.Value == _maxValue)
		{
			_currentMultiplier.Value = 0;
			_data.Increment(-(_maxValue * _value));
		}
		else
		{
			_currentMultiplier.Value += 1;
			_data.Increment(_value);
		}
	}

	public void Remove()
	{
		if (_currentMultiplier.Value == 0)
		{
			if (AllowLooping)
			{
				// Wrapping down from 0 to the max adds every unit back. With value 5 and max 3,
				// this adds 15.
				_currentMultiplier.Value = _maxValue;
				_data.Increment(_maxValue * _value);
			}
		}
		else
		{
			_currentMultiplier.Value -= 1;
			_data.Increment(-_value);
		}
	}
}
