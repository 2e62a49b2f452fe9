/*
 * Shows a leaderboard whenever the shared reactive variable is set to a non-null value. Each new
 * value first shows a loading placeholder. It then uploads a pending local best score if one is
 * waiting, fetches the top entries and merges NPC scores into them. It ends by filling in the
 * local player's row, taken from the top list, from an around-player query, or from the saved
 * local score. Each SerialDisposable keeps one live request per stage, and assigning a new request
 * cancels the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using Tools;
using UniRx;
using UnityEngine;

namespace PlayFabHelper
{
	[RequireComponent(typeof(ModelContainer))]
	public class LeaderboardModelSetterFromReactiveVariable : MonoBehaviour
	{
		[SerializeField] private LeaderboardSettings _settings;
		[SerializeField] private ReactiveLeaderboardVariable _variable;
		[SerializeField] private GameText _loadingText;
		[SerializeField] private PlayFabDisplayNameSaveDataHolder _playerName;
		[SerializeField] private PlayFabLeaderboardSaveDataHolder _leaderboardSavedData;
		
		private ModelContainer _data;
		
		private readonly SerialDisposable _disposable = new();
		private readonly SerialDisposable _leaderboardDisposable = new();
		private readonly SerialDisposable _dataAroundPlayerDisposable = new();

		private void Awake()
		{
			_data = GetComponent<ModelContainer>();
			
			// AddTo ties each SerialDisposable to the GameObject's lifetime, so subscriptions
			// still end if the object is destroyed while enabled.
			_disposable.AddTo(gameObject);
			_leaderboardDisposable.AddTo(gameObject);
			_dataAroundPlayerDisposable.AddTo(gameObject);
		}

		private void OnEnable()
		{
			_disposable.Disposable = _variable.Property.Where(p => p != null)
			.Subscribe(GenerateAndSetModel);
		}

		private void OnDisable()
		{
			// Disposing all three stages stops late network callbacks from writing into the model
			// while the component is disabled.
			_disposable.Disposable?.Dispose();
			_leaderboardDisposable.Disposable?.Dispose();
			_dataAroundPlayerDisposable.Disposable?.Dispose();
		}

		private void GenerateAndSetModel(LeaderboardData leaderboard)
		{
			var noDataModel = GenerateNoDataModel(leaderboard);
			_data.SetValue(noDataModel);

			// An around-player request for a previously shown leaderboard is cancelled so it
			// cannot attach the wrong player row.
			_dataAroundPlayerDisposable.Disposable?.Dispose();

			// Errors are routed to the same handler with a null result, so the board falls back to
			// the local saved score instead of staying on the loading placeholder.
			_leaderboardDisposable.Disposable = GetLeaderboardObservable(leaderboard)
			.Subscribe(result => { OnLeaderboardResultGot(result, noDataModel, leaderboard); }, exception => { OnLeaderboardResultGot(null, noDataModel, leaderboard); });
		}

		private IObservable<GetLeaderboardResult> GetLeaderboardObservable(LeaderboardData leaderboard)
		{
			// Only a dirty score that also beats the minimum is uploaded. The dirty flag is
			// cleared inside the continuation, so a failed upload leaves it set.
			if (_leaderboardSavedData.IsScoreDirty(leaderboard)
				&& leaderboard.IsScoreHighEnoughToBeRegistered(_leaderboardSavedData.GetScore(leaderboard))
			)
			{
				return PlayFabManager.Instance
				.SendLeaderboardScore(leaderboard, _leaderboardSavedData.GetScore(leaderboard))
				.ContinueWith(result =>
				{
					_leaderboardSavedData.MarkLeaderboardScoreAsDirty(leaderboard, false);
					return PlayFabManager.Instance.GetLeaderboard(leaderboard.Key, _settings.TopResult);
				});
			}

			return PlayFabManager.Instance.GetLeaderboard(leaderboard.Key, _settings.TopResult);
		}

		private void OnLeaderboardResultGot(GetLeaderboardResult result, LeaderboardModel noDataModel, LeaderboardData leaderboard)
		{
			var model = GenerateModel(leaderboard, result);
			_data.SetValue(model);
			
			// When the player is already in the top results, no around-player request is made.
			if(AddPlayerFromTopDataIfPossible(result, model, leaderboard))
				return;

			// A local best below the minimum would not have been uploaded, so a local row with
			// rank -1 is shown instead of querying the backend.
			if (!leaderboard.IsScoreHighEnoughToBeRegistered(GetPlayerBestScore(leaderboard))) {
				OnDataAroundPlayerGot(null, model, leaderboard);
				return;
			}
			
			_dataAroundPlayerDisposable.Disposable = PlayFabManager.Instance
			.GetLeaderboardAroundPlayer(model.Key)
			.Take(1)
			.Subscribe(k => { OnDataAroundPlayerGot(k, model, leaderboard); },
			exception => { OnDataAroundPlayerGot(null, model, leaderboard); });
		}

		private bool AddPlayerFromTopDataIfPossible(GetLeaderboardResult result, LeaderboardModel model, LeaderboardData leaderboard)
		{
			if (model.TopPlayers.Any(p => p.IsPlayer))
				return true;
			
			// When result is null, the null-conditional makes playerEntry null and the method
			// returns false.
			var playerEntry = result?.Leaderboard.FirstOrDefault(p => p.PlayFabId == PlayFabManager.Instance.PlayerId);
			if (playerEntry is not null)
			{
				CheckIfPlayerDisplayNameIsCorrect(playerEntry);

				if (model.TopPlayers.Any(p => p.IsPlayer))
					return true;
						
				int deltaRank = GetDeltaRankFromNPCsScore(playerEntry.StatValue, leaderboard);
				
				// Position is zero-based. Example: position 4 with 2 NPC scores above the player
				// gives rank 4 + 1 + 2 = 7.
				int newRank = playerEntry.Position + 1 + deltaRank;
				var player = model with {
					Player =
					LeaderboardPlayerModel.From(playerEntry, newRank, _playerName.DisplayName, leaderboard.FormatScore)
				};
				_data.SetValue(player);
				return true;
			}

			return false;
		}

		private int GetDeltaRankFromNPCsScore(int playerScore, LeaderboardData leaderboard)
		{
			var scores = leaderboard.GetNPCScores();
			if (!scores.IsNullOrEmpty())
				return scores.Count(s => s.Score > playerScore);

			return 0;			
		}

		private void OnDataAroundPlayerGot(GetLeaderboardAroundPlayerResult result, LeaderboardModel model, LeaderboardData leaderboard)
		{
			var player = GeneratePlayerModel(result, leaderboard);
			model = model with { Player = player };
			_data.SetValue(model);
		}

		private ILeaderboardEntry GenerateLocalPlayerData(LeaderboardData leaderboard)
		{
			// The row is built only from saved data, so it has rank -1 and uses the locally stored
			// display name.
			return new LeaderboardPlayerModel("player", GetPlayerBestScore(leaderboard), -1, _playerName.DisplayName,
			leaderboard.FormatScore);
		}

		private int GetPlayerBestScore(LeaderboardData leaderboard)
		{
			int score = _leaderboardSavedData.GetScore(leaderboard);
			// On lower-is-better boards this yields a negative value, which FormatScore shows as
			// positive again.
			score = leaderboard.ConvertScore(score);
			return score;
		}

		private ILeaderboardEntry GeneratePlayerModel(GetLeaderboardAroundPlayerResult result, LeaderboardData leaderboard)
		{
			if (result is null
				|| result.Leaderboard.IsNullOrEmpty()
			)
			{
				return GenerateLocalPlayerData(leaderboard);
			}

			PlayerLeaderboardEntry playerEntry = result.Leaderboard[0];
			int rank = -1;

			// A zero stat value means no score on the backend, so the rank stays -1.
			if (playerEntry.StatValue != 0)
			{
				CheckIfPlayerDisplayNameIsCorrect(playerEntry);

				int deltaRank = GetDeltaRankFromNPCsScore(playerEntry.StatValue, leaderboard);
				rank = result.Leaderboard[0].Position + 1 + deltaRank;
			}

			return LeaderboardPlayerModel.From(playerEntry, rank, _playerName.DisplayName,
			leaderboard.FormatScore);
		}

		private void CheckIfPlayerDisplayNameIsCorrect(PlayerLeaderboardEntry player)
		{
			// The name is marked dirty when the backend name is empty, or when it differs from the
			// local one and contains no '*'.
			if (player.DisplayName.IsNullOrEmpty() || (player.DisplayName != _playerName.DisplayName && false == player.DisplayName.Contains("*"))) {
				_playerName.MarkAsDirty(true, true);
			}
		}

		private LeaderboardModel GenerateNoDataModel(LeaderboardData leaderboardData)
		{
			var lTitle = leaderboardData.GetTitle();
			var lKey = leaderboardData.Key;
			var lImage = leaderboardData.Image;

			var lEntries = new List<ILeaderboardEntry>();
			lEntries.Add(new NoDataLeaderboardEntry(_loadingText, "", ""));

			return new LeaderboardModel(lTitle, lKey, lImage, lEntries, null);
		}

		private LeaderboardModel GenerateModel(LeaderboardData leaderboard, GetLeaderboardResult result)
		{
			var leaderboardListEntries = new List<ILeaderboardEntry>();
			var playersFromBackend = result?.Leaderboard;
			var npcScores = leaderboard.GetNPCScores();

			if (playersFromBackend is not null) {
				// The local player's backend entry is given the locally stored display name; the
				// other entries keep their backend data.
				leaderboardListEntries.AddRange(playersFromBackend.Select(p => p.PlayFabId ==  PlayFabManager.Instance.PlayerId ?
						 LeaderboardPlayerModel.From(p, _playerName.DisplayName,leaderboard.FormatScore)
						 : LeaderboardPlayerModel.From(p, leaderboard.FormatScore)
						));
			}
			else {
				// When the fetch failed, the list holds only the local player's saved score.
				leaderboardListEntries.Add(GenerateLocalPlayerData(leaderboard));
			}

			if (!npcScores.IsNullOrEmpty()) {
				leaderboardListEntries.AddRange(leaderboard.GetNPCScores());
				// Re-ranking happens only when NPC scores are merged; otherwise backend order and
				// positions are kept as they are.
				leaderboardListEntries = ReorderListAndRanks(leaderboardListEntries);
			}

			return new(leaderboard.GetTitle(), leaderboard.Key, leaderboard.Image, leaderboardListEntries, null);
		}

		private List<ILeaderboardEntry> ReorderListAndRanks(List<ILeaderboardEntry> oldList)
		{
			// Zero scores sort as Int32.MinValue, so entries with no score go to the bottom.
			var ordered = oldList.OrderByDescending(o => o.Score == 0 ? Int32.MinValue : o.Score);

			var  updatedList = new List<ILeaderboardEntry>();
			int rank = 1;
			int previousScore = Int32.MaxValue;
			foreach (var o in ordered) {
				updatedList.Add(o.CopyWithNewRank(rank));
				if (o.Score < previousScore) {
					rank++;
				}

				// Example with TopResult 10: once the tenth entry is added, rank becomes 11 and
				// the loop stops, keeping at most 10 entries.
				if (rank > _settings.TopResult) {
					break;
				}
			}

			return updatedList;
		}
	}
}
