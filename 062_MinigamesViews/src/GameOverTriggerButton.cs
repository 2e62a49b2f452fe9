/*
 * On click, tells the shared minigame events object to end the game as game over.
 */
using Ralvizo.UITools;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class GameOverTriggerButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events;

        protected override void ClickAction()
        {
            _events.GameOver();
        }
    }
}
