/*
 * On each enable, treats a positive current test score as a win. A win shows the score text, the
 * stars and the win retry button; otherwise only the lost retry button is shown.
 */
using UnityEngine;

public class BattleScoreDisplayView : MonoBehaviour
{
	[SerializeField]
	private GameObject _scoreTextContainer;

	[SerializeField]
	private GameObject _starContainer;

	[SerializeField]
	private GameObject _retryButtonLostContainer;

	[SerializeField]
	private GameObject _retryButtonWinContainer;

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
