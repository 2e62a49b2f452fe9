/*
 * A button whose click sends the minigame into game over through the shared events object.
 */
using UITools;
using UnityEngine;

namespace Minigames.Views
{
    sealed class GameOverTriggerButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events = default;

        protected override void ClickAction()
        {
            _events.GameOver();
        }
    }
}
