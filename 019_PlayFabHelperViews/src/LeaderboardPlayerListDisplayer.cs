/*
 * Shows the players of the closest LeaderboardModel in a recycling list and swaps to a placeholder
 * when there are none. It listens only while enabled. ThrottleFrame(0, EndOfFrame) collapses
 * several model changes within one frame into a single update at the end of that frame.
 */
using System;
using UnityEngine;
using Tools;
using UniRx;

namespace PlayFabHelper.Views
{
    public class LeaderboardPlayerListDisplayer : MonoBehaviour
    {
        #region Editor
        [SerializeField]
        private GameObject _noItemContent;
        [SerializeField]
        private RecyclingListView _recyclingView;
        #endregion

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private LeaderboardModel _leaderboard;

        private void Awake()
        {
            _recyclingView.ItemCallback = PopulateItems;
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = this.ListenClosestModel<LeaderboardModel>()
                                         .ThrottleFrame(0, FrameCountType.EndOfFrame)
                                         .Subscribe(OnModelChanged);
        }

        private void OnDisable()
        {
            // The subscription is disposed here so nothing updates while disabled, and OnEnable
            // assigns a fresh one.
            _disposable.Disposable?.Dispose();
        }

        private void OnModelChanged(LeaderboardModel leaderboard)
        {
            _leaderboard = leaderboard;
            _recyclingView.Clear();

            // A null model is treated as zero rows, which shows the placeholder.
            var itemCount = leaderboard == null ? 0 : leaderboard.Length;
            _recyclingView.RowCount = itemCount;
            _noItemContent.SetActive(itemCount == 0);
        }

        /// <summary>
        /// This is the row callback set in Awake; row N is filled from TopPlayers[N] through the
        /// item's ModelContainer.
        /// </summary>
        private void PopulateItems(RecyclingListViewItem item, int rowIndex)
        {
            if (_leaderboard == null)
                return;

            var entry = _leaderboard.TopPlayers[rowIndex];
            item.GetComponent<ModelContainer>().SetValue(entry);
        }
    }
}
