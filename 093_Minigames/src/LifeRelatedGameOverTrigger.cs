/*
 * Ends the minigame when the current life reaches exactly zero, but only while the game is Started
 * or Paused.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class LifeRelatedGameOverTrigger : MonoBehaviour
    {
        [SerializeField] private GameLife _currentLife;
        [SerializeField] private MinigameEvents _events;
        
        private void Start()
        {
            // Skipping the current value avoids a game over at subscription when lives already
            // start at zero.
            _currentLife.Property
                .SkipLatestValueOnSubscribe()
                .Where(life => life == 0)
                .Subscribe(_ => Trigger())
                .AddTo(gameObject);
        }

        private void Trigger()
        {
            // In any other state a zero is ignored, for example before the game starts or after it
            // has ended.
            if (_events.CurrentState == GameState.Started || _events.CurrentState == GameState.Paused)
            {
                _events.GameOver();
            }
        }
    }
}
