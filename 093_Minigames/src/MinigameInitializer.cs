/*
 * In Awake, tells the minigame events that a minigame scene has been entered, so this happens
 * before any Start runs.
 */
using UnityEngine;

namespace Minigames
{
    public class MinigameInitializer : MonoBehaviour
    {
        [SerializeField] private MinigameEvents _events;

        private void Awake()
        {
            _events.ArriveOnGame();
        }
    }
}
