/*
 * Builds and shows the exit confirmation popup from a serialized blueprint and texts. Confirming
 * calls LeaveGame on the minigame events, and the popup's GameObject is returned to the caller.
 */
using Popups;
using Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Minigames
{
    public class ExitMinigamePopupDisplayer : MonoBehaviour
    {
        [SerializeField] private MinigameEvents _events;

        [SerializeField] private PopupBlueprint _exitGamePopup;
        [SerializeField] private GameText _description;
        [SerializeField] private GameText _yes;
        [SerializeField] private GameText _no;

        public GameObject Show()
        {
            // No cancel action is set, so only confirmation reaches the minigame events.
            return PopupManager.Instance.Create(_exitGamePopup)
                .SetConfirmationButtonText(_yes)
                .SetCancelButtonText(_no)
                .SetDescription(_description)
                .SetConfirmAction(() => _events.LeaveGame())
                .Show();
        }
    }
}
