/*
 * Pauses on focus loss when PauseOnUnFocus is on and resumes on focus gain; mobile platforms are
 * skipped when _notOnMobile is set.
 */
using UnityEngine;

namespace Tools {
internal sealed class GamePauserOnUnfocus : MonoBehaviour
{
    [SerializeField] private bool _notOnMobile = true;
    
    private void OnApplicationFocus(bool hasFocus)
    {
        if(_notOnMobile && Utils.IsMobilePlateform()) return;
        if (!hasFocus)
        {
            if (AccessibilityOptions.Instance.PauseOnUnFocus.Value)
                GamePauseManager.Instance.PauseGame();
        }
        else
        {
            // Resumes on any focus gain, including after a pause started elsewhere.
            GamePauseManager.Instance.ResumeGame();
        }
    }
}
}
