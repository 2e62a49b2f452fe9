/*
 * Sends one score through a LeaderboardUpdater to the in-memory PlayFab title. The score is marked
 * dirty when the upload starts and is cleared once the title confirms it. The confirmation also
 * shows the success toast in green. The title's own leaderboard is then queried to check that the
 * score and the player id were stored.
 */
using System;
using System.Linq;
using PlayFab.ClientModels;
using PlayFabHelper;
using Tools;
using UniRx;
using UnityEngine;
using Xunit;
using static Tests.MicroMessages.MicroMessageScene;

namespace Tests.PlayFabHelper
{
	/// <summary>
	/// 068's LeaderboardUpdater, in the build with 076: a score sent to the title, with its toast.
	/// </summary>
	public class LeaderboardUpdaterTests
	{
		[Fact]
		public void ASentScoreReachesTheLeaderboardAndShowsTheSuccessToast()
		{
			NoMessageOnScreen();
			// A unique key keeps this board free of scores sent by other tests to the shared
			// title.
			string key = "laps-" + Guid.NewGuid().ToString("N");
			LeaderboardData leaderboard = PlayFabScene.NewLeaderboard(key);
			using var scene = new PlayFabScene();
			scene.Start();
			var message = NewBlueprint("Score toast");
			var updater = scene.Save.NewObject("Updater").AddComponent<LeaderboardUpdater>();
			SerializedFields.Set(updater, "_leaderboard", leaderboard);
			SerializedFields.Set(updater, "_leaderboardSavedData", scene.Scores);
			SerializedFields.Set(updater, "_microMessage", message);
			SerializedFields.Set(updater, "_successMessage", GameText.FromText("Score sent"));
			PlayerLoop.RunFrames(1);

			updater.UploadScore(40);
			Assert.True(scene.Scores.IsScoreDirty(leaderboard));
			// Polls for at most 120 frames, so a missing answer fails the asserts below instead of
			// hanging the test.
			for (int frame = 0; frame < 120 && Shown(message) == null; frame++)
				PlayerLoop.RunFrames(1);

			Assert.Equal("Score sent", Shown(message).Text);
			Assert.Equal(Color.green, Shown(message).TextColor);
			Assert.False(scene.Scores.IsScoreDirty(leaderboard));
			GetLeaderboardResult top = null;
			PlayFabManager.Instance.GetLeaderboard(key, 10).Subscribe(result => top = result);
			// The server needs frames to answer, and top is filled in by the subscription once it
			// does.
			PlayFabScene.RunServerFrames(2);
			Assert.Equal(40, Assert.Single(top.Leaderboard).StatValue);
			Assert.Equal(PlayFabManager.Instance.PlayerId, top.Leaderboard.Single().PlayFabId);
		}
	}
}
