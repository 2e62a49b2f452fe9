/*
 * A button whose click asks the shared minigame events to resume the game.
 */
using UITools;
using UnityEngine;

namespace Minigames.Views
{
    sealed class ResumeButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events = default;

        protected override void ClickAction()
        {
            _events.ResumeGame();
        }
    }
}
