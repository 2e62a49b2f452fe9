/*
 * Shows this object only while the closest leaderboard model has a player entry, and passes that
 * entry to the serialized container.
 */
using UnityEngine;
using Tools;
using UniRx;

namespace PlayFabHelper.Views {
    public class LeaderboardPlayerRelatedElementDisplayer : MonoBehaviour
    {
        [SerializeField]
        private ModelContainer _dataContainer;

        private void Start() {
            // AddTo(gameObject) keeps the subscription until the object is destroyed, so hiding
            // the object does not stop updates and it can reappear later.
            this.ListenClosestModel<LeaderboardModel>().Subscribe(OnLeaderboardChanged).AddTo(gameObject);
        }

        private void OnLeaderboardChanged(LeaderboardModel leaderboard) {
            // A null leaderboard and a leaderboard without a player are both treated as nothing to
            // show.
            var show = leaderboard != null && leaderboard.Player != null;
            
            Show(show);

            if (show) {
                _dataContainer.SetValue(leaderboard.Player, false);
            }
        }

        private void Show(bool show) {
            gameObject.SetActive(show);
        }
    }
}
