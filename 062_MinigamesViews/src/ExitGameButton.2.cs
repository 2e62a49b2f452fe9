/*
 * A button that asks the shared minigame events to leave the game when clicked.
 */
using UITools;
using UnityEngine;

namespace Minigames.Views
{
    sealed class ExitGameButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events = default;

        protected override void ClickAction()
        {
            _events.LeaveGame();
        }
    }
}
