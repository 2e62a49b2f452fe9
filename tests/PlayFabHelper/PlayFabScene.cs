using System;
using System.Linq;
using PlayFab;
using PlayFabHelper;
using Profanity;
using SaveSystem;
using Tests.SaveSystem;
using UniRx;
using UnityEngine;

namespace Tests.PlayFabHelper
{
	/// <summary>
	/// The save scene with PlayFab's save-data assets in its list (credentials, display name,
	/// leaderboard scores, cloud save), over an empty in-memory PlayFab title. A new scene on the
	/// same data folder is the next start of the game on the same device; on another folder, another
	/// device.
	/// </summary>
	internal sealed class PlayFabScene : IDisposable
	{
		public readonly SaveScene Save;
		public readonly PlayFabCredentialSaveDataHolder Credentials;
		public readonly PlayFabDisplayNameSaveDataHolder DisplayName;
		public readonly PlayFabLeaderboardSaveDataHolder Scores;
		public readonly PlayFabCloudSaveDataHolder Cloud;

		public PlayFabScene(string dataPath = null, bool resetServer = true)
		{
			if (resetServer)
				PlayFabServer.Reset();
			Save = new SaveScene(dataPath);
			Credentials = SaveScene.NewSaveData<PlayFabCredentialSaveDataHolder>("playfab", 0, new SerializablePlayFabCredentialData());
			DisplayName = SaveScene.NewSaveData<PlayFabDisplayNameSaveDataHolder>("displayName", 0, new SerializablePlayFabDisplayNameData());
			Scores = SaveScene.NewSaveData<PlayFabLeaderboardSaveDataHolder>("leaderboards", 0, new SerializablePlayFabLeaderboardSavedData());
			Cloud = SaveScene.NewSaveData<PlayFabCloudSaveDataHolder>("cloud", 0, new CloudSaveDataSerializable());
			SerializedFields.Set(Cloud, "_credentialSaveData", Credentials);
			SerializedFields.Set(Cloud, "_versioning", ScriptableObject.CreateInstance<RecordingVersioning>());
			Save.List.SetValue(Save.List.Value.Concat(new BasicSaveData[] { Credentials, DisplayName, Scores, Cloud }).ToArray());
		}

		public static bool OnlineFeaturesOn
		{
			set => PlayFabOptions.Instance.PlayFabIsEnabled.SetValue(value);
		}

		public SaveManager Start() => Save.Start(ScriptableObject.CreateInstance<RecordingVersioning>());

		/// <summary>Frames enough for a login, the second's wait after it and the call that follows.</summary>
		public static void RunServerFrames(int seconds = 3) => PlayerLoop.RunFrames((int)(seconds / PlayerLoop.FrameDuration));

		/// <summary>The first answer of a call after the server frames (a failure is thrown), and whether it came.</summary>
		public static T Await<T>(IObservable<T> observable, int seconds, out bool answered)
		{
			T result = default;
			Exception error = null;
			bool done = false;
			observable.Take(1).Subscribe(value => { result = value; done = true; }, e => { error = e; done = true; });
			RunServerFrames(seconds);
			if (error != null)
				throw error;
			answered = done;
			return result;
		}

		public static T Await<T>(IObservable<T> observable, int seconds = 3) => Await(observable, seconds, out _);

		public static LeaderboardData NewLeaderboard(string key, bool higherIsBetter = true)
		{
			var leaderboard = ScriptableObject.CreateInstance<LeaderboardData>();
			SerializedFields.Set(leaderboard, "_key", key);
			SerializedFields.Set(leaderboard, "_title", global::Tools.GameText.FromText("Best " + key));
			SerializedFields.Set(leaderboard, "_isHigherScoreBest", higherIsBetter);
			return leaderboard;
		}

		public static ProfanityFilterSources ProfanitySources()
		{
			// The filter reads its lists once per run of the game: the same lists as the profanity tests.
			var sources = ScriptableObject.CreateInstance<ProfanityFilterSources>();
			SerializedFields.Set(sources, "_sources", new[] { new TextAsset("darn\r\nheck\r\n"), new TextAsset("blast\n") });
			return sources;
		}

		public void Dispose()
		{
			Save.Dispose();
			PlayFabManager.Instance.Logout();
			OnlineFeaturesOn = true;
		}
	}
}
