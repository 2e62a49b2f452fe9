/*
 * Shows the best score and fills star elements from the saved record held by the parent container.
 * Null records leave the view unchanged.
 */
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
        _data.BattleSavedData.Where(b => b != null).Subscribe(OnBattleSavedDataChanged).AddTo(gameObject);
    }

    private void OnBattleSavedDataChanged(BattleSavedData battleSavedData)
    {
        RefreshView(battleSavedData);
    }

    private void RefreshView(BattleSavedData battleSavedData)
    {
        _scoreText.text = battleSavedData.BestScore.ToCultureString();
        int nStars = battleSavedData.Stars;

        // An element is filled when its index is below the star count; for example 2 stars over 3
        // elements fills the first two and leaves the third empty.
        for (int i = 0; i < _nStarElements; i++)
        {
            _starElements[i].Init(i, nStars);
        }
    }
}
