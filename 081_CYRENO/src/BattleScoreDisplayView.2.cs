/*
 * On each enable, treats a current test score above zero as a win and shows the score text, the
 * stars and the win retry button; otherwise only the lost retry button is shown.
 */
using UnityEngine;

public class BattleScoreDisplayView : MonoBehaviour
{
    [SerializeField]
    private GameObject _scoreTextContainer, _starContainer, _retryButtonLostContainer, _retryButtonWinContainer;

    private void OnEnable()
    {
        int score = GetComponentInParent<BattleDataContainer>().CurrentTest.GetScore();
        Show(score > 0);
    }

    private void Show(bool hasWon)
    {
        _scoreTextContainer.SetActive(hasWon);
        _starContainer.SetActive(hasWon);
        _retryButtonWinContainer.SetActive(hasWon);
        _retryButtonLostContainer.SetActive(!hasWon);
    }
}
