/*
 * Shows either the complete or the incomplete star image for one slot, chosen by whether the slot
 * index is below the star count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRecordElementStarDisplayView : MonoBehaviour
{
    [SerializeField]
    private Image _completeStarImage;
    [SerializeField]
    private Image _notCompleteStarImage;

    public void Init(int index, int nStars)
    {
        bool showCompleteStar = index < nStars;
        _completeStarImage.enabled = showCompleteStar;
        _notCompleteStarImage.enabled = !showCompleteStar;
    }
}
