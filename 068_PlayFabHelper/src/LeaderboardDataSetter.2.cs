/*
 * On Start, publishes the assigned leaderboard into the shared reactive variable so its
 * subscribers can react to it.
 */
using PlayFab.ClientModels;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
	public class LeaderboardDataSetter : MonoBehaviour
	{
		[SerializeField] private LeaderboardData _leaderboard;
		[SerializeField] private ReactiveLeaderboardVariable _variable;
		
		private void Start() {
			_variable.SetValue(_leaderboard);
		}
	}
}
