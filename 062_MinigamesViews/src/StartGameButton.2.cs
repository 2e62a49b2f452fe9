/*
 * A button whose click asks the shared minigame events to start the game.
 */
using UITools;
using UnityEngine;

namespace Minigames.Views
{
    sealed class StartGameButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events = default;

        protected override void ClickAction()
        {
            _events.StartGame();
        }
    }
}
