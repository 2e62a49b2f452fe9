/*
 * On click, replays the shared drawer's animation from index 0 at the serialized speed multiplier.
 */
using Tools;
using UITools;
using UnityEngine;

namespace JapaneseCalligraphy.View
{
    public class CharacterReplayAnimationButton : BasicButton
    {
        [SerializeField] private float _speedMultiplier = 1f;
        protected override void ClickAction()
        {
            SingletonFromAsset<JapaneseCharacterDrawer>.Instance.Animate(0, _speedMultiplier);
        }
    }
}
