/*
 * Displays the best score and lights a row of star icons from the saved progress of the parent
 * container's battle.
 */
using System;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;

public class BattleRecordElementScoreView : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _scoreText;
    [SerializeField]
    private BattleRecordElementStarDisplayView[] _starElements;

    private int _nStarElements;
    private BattleRecordDataContainer _data;

    private void Awake()
    {
        _nStarElements = _starElements.Length;
        _data = GetComponentInParent<BattleRecordDataContainer>();
    }

    private void Start()
    {
        // The current saved value is emitted on subscribe; null saves are ignored, and the
        // subscription lives until the GameObject is destroyed.
        _data.BattleSavedData
            .Where(b => b != null)
            .Subscribe(OnBattleSavedDataChanged)
            .AddTo(gameObject);
    }

    private void OnBattleSavedDataChanged(BattleSavedData battleSavedData)
    {
        RefreshView(battleSavedData);
    }

    private void RefreshView(BattleSavedData battleSavedData)
    {
        _scoreText.text = battleSavedData.BestScore.ToCultureString();

        var nStars = battleSavedData.Stars;

        // Each element compares its own index with the star count: with 2 stars and 3 elements,
        // indices 0 and 1 show complete stars and index 2 shows an incomplete one.
        for (int i = 0; i < _nStarElements; ++i)
        {
            _starElements[i].Init(i, nStars);
        }
    }
}
