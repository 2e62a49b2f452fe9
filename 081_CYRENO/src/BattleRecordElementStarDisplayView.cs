using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Star element which can be filled or unfilled depending on the input.
/// </summary>
public class BattleRecordElementStarDisplayView : MonoBehaviour
{
    [SerializeField]
    private Image _completeStarImage;
    [SerializeField]
    private Image _notCompleteStarImage;

    public void Init(int index, int nStars)
    {
        // index is zero-based, so nStars of 0 leaves every star unfilled.
        bool completed = index < nStars;
        _completeStarImage.enabled = completed;
        _notCompleteStarImage.enabled = !completed;
    }
}
