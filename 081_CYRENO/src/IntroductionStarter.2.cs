/*
 * Starts the introduction on the same object, either right away in Start or when the scene loader
 * reports a loaded scene.
 */
using SceneTools;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(IntroductionDataContainer))]
public class IntroductionStarter : MonoBehaviour
{
    [SerializeField] private bool _waitForSceneToBeLoaded = true;

    private IntroductionDataContainer _introductionData;

    private void Awake()
    {
        _introductionData = GetComponent<IntroductionDataContainer>();
    }

    private void Start()
    {
        if (_waitForSceneToBeLoaded)
        {
            // While waiting is on, the start runs on each OnSceneLoaded notification for as long
            // as this object lives.
            MonoSingleton<SceneLoader>.Instance.OnSceneLoaded.Subscribe(_ => StartIntroduction()).AddTo(gameObject);
            return;
        }

        StartIntroduction();
    }

    private void StartIntroduction()
    {
        _introductionData.StartIntroduction();
    }
}
