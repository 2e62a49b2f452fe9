/*
 * A button whose click asks the shared minigame events to pause the game.
 */
using UITools;
using UnityEngine;

namespace Minigames.Views
{
    sealed class PauseButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events = default;

        protected override void ClickAction()
        {
            _events.PauseGame();
        }
    }
}
