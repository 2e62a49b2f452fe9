/*
 * Triggerable component that, when triggered, freezes the minigame clock for a configurable number
 * of seconds through the events asset. It always reports having an effect.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class GameClockPauser : MonoBehaviour, ITriggerable
    {
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private float _durationSec = 3;

        public bool HasNoEffect() => false;

        public void Trigger(GameObject source)
        {
            _events.PauseClock(_durationSec);
        }
    }
}
