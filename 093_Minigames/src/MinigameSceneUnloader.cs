/*
 * Unloads the current additional scene when the minigame state changes to Leaving.
 */
using SceneTools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class MinigameSceneUnloader : MonoBehaviour
    {
        [SerializeField] private MinigameEvents _events;

        private void Start()
        {
            // Skipping the current value means the scene is not unloaded right away if the state
            // is already Leaving at Start.
            _events.GameStateProperty
                .SkipLatestValueOnSubscribe()
                .Where(state => state == GameState.Leaving)
                .Subscribe(_ => UnloadGameScene())
                .AddTo(gameObject);
        }

        private void UnloadGameScene()
        {
          // Subscribing starts the unload. The subscription is not kept.
          AdditionalSceneLoader.Instance.UnloadCurrentAdditionalScene(true, false).Subscribe();
        }
    }
}
