/*
 * Clears the shared score when a game initializes, returns to not started or is left, and again
 * when this component is destroyed.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class ScoreReseter : MonoBehaviour
    {
        [SerializeField] GameScoreVariable _score;
        [SerializeField] MinigameEvents _events;

        private void Start()
        {
            _events.GameStateProperty.Where(p => p == GameState.Init || p == GameState.NotStarted || p == GameState.Leaving)
                .Subscribe(_ => _score.Reset()).AddTo(gameObject);
        }

        void OnDestroy()
        {
            // The score asset outlives this component, so clearing it here keeps an old score out
            // of whatever uses it next.
            _score.Reset();
        }
    }
}
