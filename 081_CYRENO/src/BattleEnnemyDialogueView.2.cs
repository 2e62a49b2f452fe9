/*
 * Types the enemy's line into the sibling typer on each parent battle state change: the
 * introduction text after a short pause, the victory or defeat text at the end dialogue, and an
 * empty string in any other state.
 */
using System;
using UnityEngine;
using UniRx;
using TextTools;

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
        _data.BattleStateProp
            .Subscribe(OnBattleStateChanged)
            .AddTo(gameObject);
    }

    private void OnBattleStateChanged(BattleState state)
    {
        if(state == BattleState.Introduction)
        {
            // Clears the text at once so that no old line stays visible during the _introDelay
            // pause before the intro is typed.
            _typer.Type("", true);

            Observable.Timer(TimeSpan.FromSeconds(_introDelay))
                .Subscribe(_ => TypeText(state))
                .AddTo(gameObject);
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
        // For EndDialogue, the victory or defeat text is chosen from HasWon as it reads at this
        // moment.
        return state switch
        {
            BattleState.Introduction => _data.BattleData.IntroductionText,
            BattleState.EndDialogue => _data.HasWon ?
                _data.BattleData.VictoryText : 
                _data.BattleData.DefeatText,
            _ => ""
        };
    }
}
