/*
 * On click, asks the shared minigame events object to pause the game.
 */
using Ralvizo.UITools;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class PauseButton : BasicButton
    {
        [SerializeField]
        private MinigameEvents _events;

        protected override void ClickAction()
        {
            _events.PauseGame();
        }
    }
}
