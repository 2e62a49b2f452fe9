/*
 * Starts the sibling introduction container, either directly in Start or each time the scene
 * loader reports a loaded scene, depending on the serialized flag.
 */
using SceneTools;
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
            var loader = Tools.MonoSingleton<SceneLoader>.Instance;
            // Each OnSceneLoaded emission calls StartIntroduction again, which restarts from the
            // first step, until this object is destroyed.
            loader.OnSceneLoaded.Subscribe(_ => StartIntroduction())
                .AddTo(gameObject);
        }
        else
        {
            StartIntroduction();
        }
    }

    private void StartIntroduction()
    {
        _introductionData.StartIntroduction();
    }
}
