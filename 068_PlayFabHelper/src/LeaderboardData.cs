/*
 * Asset that describes one leaderboard: its title, image, its live and dev keys, a minimum score
 * and optional NPC entries. It also decides whether one score beats another and how scores are
 * displayed. ConvertScore maps every score to its absolute value and negates it when lower is
 * better, so one greater-than test serves both directions. Display always uses the absolute value,
 * shown either as a culture-formatted number or as a clock time.
 */
using System;
using System.Collections.Generic;
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
    [CreateAssetMenu(menuName = "PlayFab/Leaderboard")]
    public class LeaderboardData : ScriptableObject
    {
        #region Serialized Fields

        [SerializeField]
        private GameText _title;

        [SerializeField]
        private Sprite _image;

        [SerializeField]
        private string _key;

        [SerializeField]
        private string _devKey;

        [Tooltip("Minimal score to reach to be able to upload the score in the high score list")]
        [SerializeField]
        private int _minScore;

        [SerializeField]
        private bool _isHigherScoreBest = true;

        [SerializeField]
        private bool _isTimedBasedScore;

        [SerializeField]
        private Optional<NPCLeaderboardScores> _npcScores;

        #endregion

        #region Properties

        public Sprite Image => _image;

        #endregion

        #region Methods
        /// <summary>
        /// When NPC scores are disabled, this returns a new empty list, never null.
        /// </summary>
        public List<ILeaderboardEntry> GetNPCScores() => _npcScores.Enabled
                                                             ? _npcScores.Value.GetLeaderboardEntries(this)
                                                             : new List<ILeaderboardEntry>();
        /// <summary>
        /// A zero score counts as no score: a new zero never wins, and any nonzero score beats an
        /// old zero. Example with lower-is-better: old 50 and new 40 become -50 and -40, and -40
        /// &gt; -50, so the new score is better.
        /// </summary>
        public bool IsScoreBetter(int oldScore, int newScore, bool inclusive = false)
        {
            if (newScore == 0)
                return false;

            if (oldScore == 0)
                return true;

            oldScore = ConvertScore(oldScore);
            newScore = ConvertScore(newScore);

            if (inclusive)
                return newScore >= oldScore;

            return newScore > oldScore;
        }
        /// <summary>
        /// Because Abs is applied first, converting a score twice gives the same result as
        /// converting it once.
        /// </summary>
        public int ConvertScore(int score) => _isHigherScoreBest ? Mathf.Abs(score) : -Mathf.Abs(score);
        /// <summary>
        /// The minimum goes through IsScoreBetter, so a _minScore of 0 lets any nonzero score
        /// qualify. A score equal to the minimum does not qualify.
        /// </summary>
        public bool IsScoreHighEnoughToBeRegistered(int score) => IsScoreBetter(_minScore, score);
        public string GetTitle()
        {
            string title = _title.ToString();

            // In dev builds the title is marked, and Key switches to _devKey, so dev scores go to
            // a separate board.
            if (Utils.IsDev())
                title += " (DEV)";

            return title;
        }

        public string Key
        {
            get
            {
                if (Utils.IsDev())
                    return _devKey;

                return _key;
            }
        }

        public string GetMinScoreText() => FormatScore(_minScore);

        public string FormatScore(int score)
        {
            // Abs makes negated scores from ConvertScore display as positive numbers.
            score = Mathf.Abs(score);

            if (_isTimedBasedScore)
                return FormatTimeInSecScore(score);

            return score.ToCultureString();
        }

        private string FormatTimeInSecScore(int scoreInSeconds)
        {
            if (scoreInSeconds < 0)
                scoreInSeconds = 0;

            TimeSpan time = TimeSpan.FromSeconds(scoreInSeconds);

            // Times under 99 minutes show as minutes and seconds, so 150 s gives "02:30". From 99
            // minutes up, hours are shown, so 6000 s gives "01:40:00".
            if (time.TotalMinutes < 99)
                return $"{(int) time.TotalMinutes:D2}:{time.Seconds:D2}";

            return $"{(int) time.TotalHours:D2}:{time.Minutes:D2}:{time.Seconds:D2}";
        }
        #endregion
    }
}
