/*
 * Acts when the introduction finishes. On a replay it unloads the introduction scene; otherwise,
 * after a delay, it teleports to the asset's next scene and spawn point.
 */
using SceneTools;
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(IntroductionDataContainer))]
[RequireComponent(typeof(SceneTeleporter))]
public class IntroductionNextSceneLoader : MonoBehaviour
{
    [SerializeField] private IntroductionData _introductionData;

    [SerializeField] private float _delay = 2f;

    private IntroductionDataContainer _data;

    private void Awake()
    {
        _data = GetComponent<IntroductionDataContainer>();
    }

    private void Start()
    {
        // Take(1) reacts only to the first finish.
        _data.OnIntroductionFinished.Take(1).Subscribe(_ => OnIntroductionFinished()).AddTo(gameObject);
    }

    private void OnIntroductionFinished()
    {
        if (_data.IsReplay)
        {
            UnloadIntroductionScene();

            return;
        }

        // The wait defaults to two seconds.
        Observable.Timer(TimeSpan.FromSeconds(_delay)).Subscribe(_ => LoadNextScene());
    }

    private void LoadNextScene()
    {
        SceneTeleporter teleporter = GetComponent<SceneTeleporter>();
        // Replaces the teleporter's target with the next scene and spawn point index before
        // loading.
        teleporter.OverrideScene(_introductionData.NextScene, _introductionData.SpawnPoint);
        teleporter.LoadScene();
    }

    private void UnloadIntroductionScene()
    {
        AdditionalSceneLoader.Instance.UnloadCurrentAdditionalScene().Subscribe();
    }
}
