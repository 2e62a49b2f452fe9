/*
 * Sets the shared step variable back to 1 whenever the minigame events report the Init state, so
 * every re-initialisation starts from step 1.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class MinigameStepInitializer : MonoBehaviour
    {
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private IntReactiveVariable _step;

        private void Start()
        {
            _events.GameStateProperty
                .Where(state => state == GameState.Init)
                .Subscribe(_ => _step.SetValue(1, true))
                .AddTo(gameObject);
        }
    }
}
