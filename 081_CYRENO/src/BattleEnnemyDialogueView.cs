/*
 * Types the opponent's dialogue whenever the battle state changes. The introduction text appears
 * after a short delay, and the end dialogue shows the victory or defeat text. Any other state
 * types an empty string.
 */
using System;
using Localization;
using TextTools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(TextTyper))]
public class BattleEnnemyDialogueView : MonoBehaviour
{
	[SerializeField]
	private float _introDelay = 0.5f;

	private TextTyper _typer;

	private BattleDataContainer _data;

	private void Awake()
	{
		_typer = GetComponent<TextTyper>();
		_data = GetComponentInParent<BattleDataContainer>();
	}

	private void Start()
	{
		_data.BattleStateProp.Subscribe(OnBattleStateChanged).AddTo(base.gameObject);
	}

	private void OnBattleStateChanged(BattleState state)
	{
		if (state == BattleState.Introduction)
		{
			// Clears the text at once so the previous line is not left showing during the
			// _introDelay wait, which defaults to 0.5 seconds.
			_typer.Type("", skippable: true, forceTyping: false);
			Observable.Timer(TimeSpan.FromSeconds(_introDelay)).Subscribe(delegate
			{
				TypeText(state);
			}).AddTo(base.gameObject);
		}
		else
		{
			TypeText(state);
		}
	}

	private void TypeText(BattleState state)
	{
		_typer.Type(GetText(state));
	}

	private string GetText(BattleState state)
	{
		switch (state)
		{
		case BattleState.Introduction:
			return _data.BattleData.IntroductionText;
		case BattleState.EndDialogue:
			if (!_data.HasWon)
			{
				return _data.BattleData.DefeatText;
			}
			return _data.BattleData.VictoryText;
		default:
			return "";
		}
	}
}
