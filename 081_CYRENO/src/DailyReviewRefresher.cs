/*
 * On regaining application focus, asks the saved learning-words data to refresh today's review
 * words if needed.
 */
using UnityEngine;

sealed class DailyReviewRefresher : MonoBehaviour
{
    [SerializeField] private LearningWordsSaveDataHolder _learningWordsSavedData;

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            _learningWordsSavedData.RefreshWordsToReviewTodayIfNeeded();
        }
    }
}
