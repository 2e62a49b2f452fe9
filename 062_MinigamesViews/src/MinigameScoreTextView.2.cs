/*
 * Shows the saved best score of the minigame in the parent data container. The text is blank when
 * the container is empty or the best score is zero or less. It refreshes on every container change
 * and again on each enable, so a best score saved while the view was disabled still appears.
 */
using TextTools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class MinigameScoreTextView : BasicText
    {
        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData = default;

        private MinigameDataContainer _data;

        protected override void Awake()
        {
            base.Awake();
            _data = GetComponentInParent<MinigameDataContainer>();
            _data.Property.Subscribe(RefreshView).AddTo(gameObject);
        }        

        void OnEnable()
        {
            RefreshView(_data.Value);
        }

        void RefreshView(MinigameData minigame)
        {
            if (minigame == null)
            {
                SetText("");
            }
            else
            {
                int bestScore = _minigameSavedData.GetBestScore(minigame.Key);
                SetText(bestScore <= 0 ? "" : bestScore.ToString());
            }
        }
    }
}
