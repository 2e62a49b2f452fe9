/*
 * Sets the minigame to a serialized state once in Start, so a scene can pick its starting state
 * without code.
 */
using UnityEngine;

namespace Minigames
{
    public class GameStateAutoSetter : MonoBehaviour
    {
        [SerializeField] private GameState _state;
        [SerializeField] private MinigameEvents _events;
        
        private void Start()
        {
            _events.SetState(_state);
        }
    }
}
