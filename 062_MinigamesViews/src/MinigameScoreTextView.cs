/*
 * Shows the saved best score of the parent container's minigame. The text is blank when the
 * container is empty or the best is zero or less.
 */
using Ralvizo.Minigames.Data;
using Ralvizo.TextTools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class MinigameScoreTextView : BasicText
    {
        [SerializeField]
        private MinigameSavedDataHolder _minigameSavedData;

        private MinigameDataContainer _data;

        protected override void Awake()
        {
            base.Awake();
            _data = GetComponentInParent<MinigameDataContainer>();
            _data.Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Re-reading on enable picks up best scores saved while the view was inactive, since
            // only container changes are observed.
            RefreshView(_data.Value);
        }

        private void RefreshView(MinigameData minigame)
        {
            if (minigame == null)
            {
                SetText("");
                return;
            }

            var score = _minigameSavedData.GetBestScore(minigame.Key);
            SetText(score > 0 ? score.ToString() : "");
        }
    }
}
