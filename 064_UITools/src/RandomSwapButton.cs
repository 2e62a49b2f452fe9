/*
 * Button that reshuffles the children of the nearest parent ChildrenOrderRandomizer on click,
 * leaving its own object in place when _exceptSelf is set. The randomizer is looked up on each
 * click, and _disable turns the click into a no-op.
 */
using Tools;
using UnityEngine;

namespace UITools
{
    internal sealed class RandomSwapButton : BasicButton
    {
        [SerializeField] private bool _disable;
        [SerializeField] private bool _exceptSelf = true;

        protected override void ClickAction()
        {
            if (_disable)
                return;
            var randomizer = GetComponentInParent<ChildrenOrderRandomizer>();
            if (_exceptSelf)
                randomizer.RandomizeExcept(gameObject);
            else
                randomizer.Randomize();
        }
    }
}
