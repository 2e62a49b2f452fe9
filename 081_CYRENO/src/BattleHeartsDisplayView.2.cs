/*
 * Tracks lives as hearts. Entering the Test state shows one heart per initial life, each incorrect
 * answer hides the last heart still shown, and any other state hides all hearts without animation.
 */
using UnityEngine;

using UniRx;

public class BattleHeartsDisplayView : MonoBehaviour
{
    [SerializeField]
    private BattleHeartView[] _hearts;

    private BattleDataContainer _data;
    private TestDataContainer _testData;
    
    /// <summary>
    /// Number of hearts still shown. It is reset from the test config each time the Test state
    /// begins.
    /// </summary>
    private int _remainingLife;

    private void Awake()
    {
        _data = GetComponentInParent<BattleDataContainer>();
        _testData = GetComponentInParent<TestDataContainer>();
    }

    private void Start()
    {
        _data.BattleStateProp
            .Subscribe(state =>
            {
                if(state == BattleState.Test)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            })
            .AddTo(gameObject);

        _testData.LastAnswer
            .Where(answer => answer != null && !answer.IsCorrect)
            .Subscribe(_ => LooseLife())
            .AddTo(gameObject);
    }

    private void Show()
    {
        _remainingLife = _data.BattleData.TestConfig.InitLife;
        
        for(int i = 0; i < _remainingLife; i++)
        {
            _hearts[i].Show();
        }
    }

    private void LooseLife()
    {
        // Example: with 3 lives, the first wrong answer sets this to 2 and hides heart index 2.
        // Below zero, nothing more is hidden.
        _remainingLife-- ;
        
        if(_remainingLife >= 0)
        {
            _hearts[_remainingLife].Hide();
        }
    }

    private void Hide()
    {
        foreach(BattleHeartView heart in _hearts)
        {
            heart.Hide(false);
        }
    }
}
