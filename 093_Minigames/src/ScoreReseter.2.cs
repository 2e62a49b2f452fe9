/*
 * Resets the shared score on Init, NotStarted or Leaving, and when this object is destroyed.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class ScoreReseter : MonoBehaviour
    {
        [SerializeField] private GameScoreVariable _score;
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            // The property replays its current value, so the score also resets at Start if the
            // state already matches.
            _events.GameStateProperty
                .Where(p => p == GameState.Init || p == GameState.NotStarted || p == GameState.Leaving)
                .Subscribe(_ => _score.Reset())
                .AddTo(gameObject);
        }

        private void OnDestroy()
        {
            _score.Reset();
        }
    }
}
