/*
 * Watches a reactive leaderboard variable and, for each non-null leaderboard, writes
 * LeaderboardModel values into the sibling ModelContainer in stages. It writes a loading
 * placeholder first, then the fetched top list merged with NPC scores, then a copy carrying the
 * player's own entry. A locally saved score that is dirty and meets the minimum is uploaded before
 * the list is fetched. The player entry comes from the top list when the player appears there,
 * otherwise from an around-player request, otherwise from local save data. Each of the three
 * SerialDisposables holds one pending subscription, and assigning a new one disposes the one it
 * replaces.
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
        #region Serializable Fields

        [SerializeField]
        private LeaderboardSettings _settings;

        [SerializeField]
        private ReactiveLeaderboardVariable _variable;

        [SerializeField]
        private GameText _loadingText;

        [SerializeField]
        private PlayFabDisplayNameSaveDataHolder _playerName;

        [SerializeField]
        private PlayFabLeaderboardSaveDataHolder _leaderboardSavedData;

        #endregion

        #region PrivateVariables

        private ModelContainer _data;

        private readonly SerialDisposable _disposable           = new SerialDisposable();
        private readonly SerialDisposable _leaderboardDisposable = new SerialDisposable();

        private readonly SerialDisposable _dataAroundPlayerDisposable      = new SerialDisposable();

        #endregion

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            _data = GetComponent<ModelContainer>();
            // AddTo ties each holder to the GameObject, so any subscription still pending is
            // disposed when the object is destroyed.
            _disposable.AddTo(gameObject);
            _leaderboardDisposable.AddTo(gameObject);
            _dataAroundPlayerDisposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Null values are filtered out, so clearing the variable keeps the last model in place
            // instead of rebuilding it.
            _disposable.Disposable = _variable.Property.Where(p => p != null)
                                              .Subscribe(GenerateAndSetModel);
        }

        private void OnDisable()
        {
            // Disabling cancels the variable subscription and both in-flight requests. OnEnable
            // subscribes again.
            _disposable.Disposable?.Dispose();
            _leaderboardDisposable.Disposable?.Dispose();
            _dataAroundPlayerDisposable.Disposable?.Dispose();
        }

        #endregion

        #region PrivateMethods

        private void GenerateAndSetModel(LeaderboardData leaderboard)
        {
            // The placeholder is shown at once so the view has content while the requests run.
            LeaderboardModel model = GenerateNoDataModel(leaderboard);
            _data.SetValue(model);

            // Cancels any around-player request from an earlier leaderboard, so a late reply
            // cannot attach a player row to the new model.
            _dataAroundPlayerDisposable.Disposable?.Dispose();

            // An error is handled like a null result, so GenerateModel falls back to a list
            // holding only the local player entry.
            _leaderboardDisposable.Disposable = GetLeaderboardObservable(leaderboard)
                                               .Subscribe(result => OnLeaderboardResultGot(result, model, leaderboard),
                                                          exception => OnLeaderboardResultGot(null, model, leaderboard));
        }

        private IObservable<GetLeaderboardResult> GetLeaderboardObservable(LeaderboardData leaderboard)
        {
            // An upload happens only when the saved score is marked dirty and also reaches the
            // leaderboard minimum.
            bool needRequestNewLeaderboard = _leaderboardSavedData.IsScoreDirty(leaderboard)
                                             && leaderboard.IsScoreHighEnoughToBeRegistered(_leaderboardSavedData.GetScore(leaderboard));
            
            if (needRequestNewLeaderboard)
            {
                 return PlayFabManager.Instance.SendLeaderboardScore(leaderboard, _leaderboardSavedData.GetScore(leaderboard))
                                      .ContinueWith(_ =>
                                                    {
                                                        // The dirty flag is cleared only after the upload
                                                        // emits. The follow-up fetch therefore returns a
                                                        // board that already includes the new score.
                                                        _leaderboardSavedData.MarkLeaderboardScoreAsDirty(leaderboard, false);
                                                        return PlayFabManager.Instance.GetLeaderboard(leaderboard.Key, _settings.TopResult);
                                                    });
            }

            return PlayFabManager.Instance.GetLeaderboard(leaderboard.Key, _settings.TopResult);
        }

        private void OnLeaderboardResultGot(GetLeaderboardResult result, LeaderboardModel model, LeaderboardData leaderboard)
        {
            model = GenerateModel(leaderboard, result);
            _data.SetValue(model);

            // If the player was found in the top list, no around-player request is made.
            if (AddPlayerFromTopDataIfPossible(result, model, leaderboard))
                return;

            // GetPlayerBestScore is already converted, and converting again changes nothing, so
            // the minimum check stays valid. Below the minimum, the local entry is used without a
            // network call.
            if (!leaderboard.IsScoreHighEnoughToBeRegistered(GetPlayerBestScore(leaderboard)))
            {
                OnDataAroundPlayerGot(null, model, leaderboard);
                return;
            }

            // Asks for one entry around the player, and Take(1) ends the subscription after the
            // first reply.
            _dataAroundPlayerDisposable.Disposable = PlayFabManager.Instance.GetLeaderboardAroundPlayer(model.Key, 1)
                                                                   .Take(1)
                                                                   .Subscribe(k => OnDataAroundPlayerGot(k, model, leaderboard),
                                                                              exception => OnDataAroundPlayerGot(null, model, leaderboard));
        }

        private bool AddPlayerFromTopDataIfPossible(GetLeaderboardResult result, LeaderboardModel model, LeaderboardData leaderboard)
        {
            // Returning true tells the caller the player entry is settled and no further lookup is
            // needed.
            if (model.TopPlayers.Any(p => p.IsPlayer))
                return true;
            
            // A null result gives null data, so the method returns false.
            PlayerLeaderboardEntry data = result?.Leaderboard.FirstOrDefault(p => p.PlayFabId == PlayFabManager.Instance.PlayerId);
            if (data != null)
            {
                CheckIfPlayerDisplayNameIsCorrect(data);
                
                if (model.TopPlayers.Any(p => p.IsPlayer))
                    return true;

                int npcCountBetterThanPlayer = GetDeltaRankFromNPCsScore(data.StatValue, leaderboard);
                // Position is zero-based, and each NPC with a higher score pushes the player down
                // by one. Example: Position 4 with 2 better NPCs gives rank 4 + 1 + 2 = 7.
                int rank = data.Position + 1 + npcCountBetterThanPlayer;
                
                // The with-expression builds a copy of the model, which is then pushed to the
                // container. The list passed in is unchanged.
                model = model with
                        {
                            Player = LeaderboardPlayerModel.From(data, rank, _playerName.DisplayName, leaderboard.FormatScore),
                        };
                _data.SetValue(model);
                
                return true;
            }
            
            return false;
        }

        private int GetDeltaRankFromNPCsScore(int playerScore, LeaderboardData leaderboard)
        {
            List<ILeaderboardEntry> npc = leaderboard.GetNPCScores();
            if (!npc.IsNullOrEmpty())
                return npc.Count(s => s.Score > playerScore);
            
            return 0;
        }

        private void OnDataAroundPlayerGot(GetLeaderboardAroundPlayerResult result, LeaderboardModel model, LeaderboardData leaderboard)
        {
            ILeaderboardEntry player = GeneratePlayerModel(result, leaderboard);
            model = model with { Player = player };
            _data.SetValue(model);
        }

        /// <summary>
        /// The local fallback entry uses the id "player" and rank -1, built from saved data only.
        /// </summary>
        private ILeaderboardEntry GenerateLocalPlayerData(LeaderboardData leaderboard) => new LeaderboardPlayerModel("player",
                                                                    GetPlayerBestScore(leaderboard),
                                                                    -1,
                                                                    _playerName.DisplayName,
                                                                    leaderboard.FormatScore);

        private int GetPlayerBestScore(LeaderboardData leaderboard) => leaderboard.ConvertScore(_leaderboardSavedData.GetScore(leaderboard));

        private ILeaderboardEntry GeneratePlayerModel(GetLeaderboardAroundPlayerResult result, LeaderboardData leaderboard)
        {
            // A failed or empty reply falls back to the local entry built from saved data.
            if (result == null || result.Leaderboard.IsNullOrEmpty())
                return GenerateLocalPlayerData(leaderboard);

            PlayerLeaderboardEntry data = result.Leaderboard[0];

            // Rank stays -1 when the server value is 0, so a player with no score is not given a
            // position.
            int rank = -1;
            
            if (data.StatValue != 0)
            {
                CheckIfPlayerDisplayNameIsCorrect(data);
                int npcCountBetterThanPlayer = GetDeltaRankFromNPCsScore(data.StatValue, leaderboard);
                rank = result.Leaderboard[0].Position + 1 + npcCountBetterThanPlayer;
            }
            
            return LeaderboardPlayerModel.From(data, rank, _playerName.DisplayName, leaderboard.FormatScore);
        }

        private void CheckIfPlayerDisplayNameIsCorrect(PlayerLeaderboardEntry player)
        {
            // && binds tighter than ||, so the name is marked dirty when it is empty, or when it
            // differs from the local name and contains no '*'.
            if (player.DisplayName.IsNullOrEmpty() ||
                player.DisplayName != _playerName.DisplayName && !player.DisplayName.Contains("*"))
            {
                _playerName.MarkAsDirty(true, true);
            }
        }

        private LeaderboardModel GenerateNoDataModel(LeaderboardData leaderboardData)
        {
            string              title = leaderboardData.GetTitle();
            string              key   = leaderboardData.Key;
            Sprite              sprite = leaderboardData.Image;
            // The top list holds a single NoDataLeaderboardEntry carrying the loading text.
            List<ILeaderboardEntry> top = new List<ILeaderboardEntry> { new NoDataLeaderboardEntry(_loadingText, "", "") };
            return new LeaderboardModel(title, key, sprite, top);
        }

        private LeaderboardModel GenerateModel(LeaderboardData leaderboard, GetLeaderboardResult result)
        {
            List<ILeaderboardEntry>            newList    = new List<ILeaderboardEntry>();
            List<PlayerLeaderboardEntry> data    = result?.Leaderboard;
            List<ILeaderboardEntry>            npcScores = leaderboard.GetNPCScores();

            if (data != null)
            {
                // Only the row whose PlayFabId matches the current player uses the local display
                // name.
                newList.AddRange(data.Select(p => p.PlayFabId == PlayFabManager.Instance.PlayerId
                                                  ? LeaderboardPlayerModel.From(p, _playerName.DisplayName, leaderboard.FormatScore)
                                                  : LeaderboardPlayerModel.From(p, leaderboard.FormatScore)));
            }
            else
            {
                newList.Add(GenerateLocalPlayerData(leaderboard));
            }

            // Entries are re-sorted and re-ranked only when NPC scores exist. Otherwise the server
            // order and ranks are kept.
            if (!npcScores.IsNullOrEmpty())
            {
                newList.AddRange(leaderboard.GetNPCScores());
                newList = ReorderListAndRanks(newList);
            }
            
            return new LeaderboardModel(leaderboard.GetTitle(), leaderboard.Key, leaderboard.Image, newList);
        }

        private List<ILeaderboardEntry> ReorderListAndRanks(List<ILeaderboardEntry> oldList)
        {
            // A zero score is mapped to int.MinValue, so entries without a score sort last.
            var orderedList = oldList.OrderByDescending(o => o.Score == 0 ? int.MinValue : o.Score);

            List<ILeaderboardEntry> list = new List<ILeaderboardEntry>();
            
            int rank          = 1;
            int previousRound = int.MaxValue;
            
            foreach (var data in orderedList)
            {
                list.Add(data.CopyWithNewRank(rank));
                
                if (data.Score < previousRound)
                    rank++;

                // With TopResult 3 and scores below int.MaxValue, ranks 1 to 3 are kept and the
                // loop stops after the third entry.
                if (rank > _settings.TopResult)
                    break;
            }

            return list;
        }

        #endregion
    }
}
