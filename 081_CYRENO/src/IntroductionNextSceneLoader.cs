/*
 * Reacts to the first finish of the sibling introduction container. In a replay it unloads the
 * current additional scene at once. On a first run it waits the serialized delay, then sends the
 * teleporter to the next scene and spawn point from the introduction asset.
 */
using System;
using SceneTools;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(IntroductionDataContainer))]
[RequireComponent(typeof(SceneTeleporter))]
public class IntroductionNextSceneLoader : MonoBehaviour
{
	[SerializeField] private IntroductionData _introductionData;
	/// <summary>
	/// Seconds to wait before loading the next scene on a first run.
	/// </summary>
	[SerializeField] private float _delay = 2f;
	private IntroductionDataContainer _data;

	private void Awake()
	{
		_data = GetComponent<IntroductionDataContainer>();
	}
	private void Start()
	{
		// Take(1) means only the first finish is handled.
		_data.OnIntroductionFinished
			.Take(1)
			.Subscribe(_ => OnIntroductionFinished())
			.AddTo(gameObject);
	}
	private void OnIntroductionFinished()
	{
		if (_data.IsReplay)
		{
			UnloadIntroductionScene();
		}
		else
		{
			Observable
				.Timer(TimeSpan.FromSeconds(_delay))
				.Subscribe(_ => LoadNextScene());
		}
	}

	private void LoadNextScene()
	{
		var teleporter = GetComponent<SceneTeleporter>();
		teleporter.OverrideScene(_introductionData.NextScene, _introductionData.SpawnPoint);
		teleporter.LoadScene();
	}

	private void UnloadIntroductionScene()
	{
		AdditionalSceneLoader.Instance.UnloadCurrentAdditionalScene(false, false).Subscribe();
	}
}
