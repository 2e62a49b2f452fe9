/*
 * On click, removes one life from the shared game life object.
 */
using Ralvizo.UITools;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class LooseLifeButton : BasicButton
    {
        [SerializeField]
        private GameLife _life;

        protected override void ClickAction()
        {
            _life.LooseOne();
        }
    }
}
