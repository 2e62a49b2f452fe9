/*
 * A button whose click asks the shared minigame events to stop the game.
 */
using UITools;
using UnityEngine;

namespace Minigames.Views
{
    sealed class StopGameButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events = default;

        protected override void ClickAction()
        {
            _events.StopGame();
        }
    }
}
