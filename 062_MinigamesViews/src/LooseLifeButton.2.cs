/*
 * A button that removes one life from the game's life counter on each click.
 */
using UITools;
using UnityEngine;

namespace Minigames.Views
{
    sealed class LooseLifeButton : BasicButton
    {
        [SerializeField]
        private GameLife _life = default;

        protected override void ClickAction()
        {
            _life.LooseOne();
        }
    }
}
