/*
 * Preloads the scene that follows a cut scene once the parent container publishes that cut scene.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace SceneTools.CutScene
{
    public class CutSceneNextScenePreloader : MonoBehaviour
    {
        private void Start()
        {
            // Null values are skipped, and Take(1) limits preloading to the first cut scene
            // published.
            GetComponentInParent<CutSceneDataContainer>() 
                .CutScene
                .Where(s => s != null)
                .Take(1)
                .Subscribe(OnCutSceneInit)
                .AddTo(gameObject);
        }

        private void OnCutSceneInit(CutSceneData cutScene)
        {
            MonoSingleton<SceneLoader>.Instance.PreloadScene(cutScene.NextScene.ScenePath);
        }
    }
}
