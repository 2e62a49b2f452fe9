/*
 * Holds one leaderboard's designer settings and turns raw scores into comparisons and display
 * text. ConvertScore negates scores on lower-is-better boards, so IsScoreBetter and the
 * minimum-score check can always treat a larger converted value as better. A score of zero is
 * treated as "no score". The title and the backend key switch to their dev variants when
 * Utils.IsDev() is true.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

namespace PlayFabHelper
{
	[CreateAssetMenu(menuName = "PlayFab/Leaderboard")]
	public class LeaderboardData : ScriptableObject
	{
		[SerializeField] private GameText _title;
		[SerializeField] private Sprite _image;
		[SerializeField] private string _key;
		[SerializeField] private string _devKey;
		[SerializeField] 
		[Tooltip("Minimal score to reach to be able to upload the score in the high score list")]
		private int _minScore;
		[SerializeField] private bool _isHigherScoreBest = true;
		[SerializeField] private bool _isTimedBasedScore;
		[SerializeField] private Optional<NPCLeaderboardScores> _npcScores;
		
		public Sprite Image => _image;

		public List<ILeaderboardEntry> GetNPCScores()
		{
			// With NPC scores disabled, an empty list is returned rather than null, so callers can
			// count or merge it directly.
			if (_npcScores.Enabled)
				return _npcScores.Value.GetLeaderboardEntries(this);

			return new();
		}

		public bool IsScoreBetter(int oldScore, int newScore, bool inclusive = false)
		{
			// A zero new score never wins, and any nonzero score beats a zero old score, before
			// conversion is applied.
			if (newScore == 0)
				return false;
			
			if(oldScore == 0)
				return true;
				
			// Example on a lower-is-better board: old 90 and new 80 become -90 and -80, and -80 >
			// -90 makes the new score better.
			oldScore = ConvertScore(oldScore);
			newScore = ConvertScore(newScore);

			if (inclusive)
				return newScore >= oldScore;

			return newScore > oldScore;
		}

		public int ConvertScore(int score)
		{
			if (_isHigherScoreBest) {
				return UnityEngine.Mathf.Abs(score);
			}
			
			return -UnityEngine.Mathf.Abs(score);
		}

		public bool IsScoreHighEnoughToBeRegistered(int score)
		{
			// With _minScore at 0, any nonzero score qualifies, because of the zero check in
			// IsScoreBetter.
			return IsScoreBetter(_minScore, score, false);
		}

		public string GetTitle()
		{
			string text = _title.ToString();
			if (Utils.IsDev()) {
				text += " (DEV)";
			}
			
			return text;
		}

		public string Key
		{
			get {
				if (Utils.IsDev()) {
					return _devKey;
				}

				return _key;
			}
		}

		public string GetMinScoreText()
		{
			return FormatScore(_minScore);
		}

		public string FormatScore(int score)
		{
			// Abs undoes ConvertScore's negation, so converted scores on lower-is-better boards
			// still display as positive.
			score = UnityEngine.Mathf.Abs(score);
			
			if (_isTimedBasedScore)
				return FormatTimeInSecScore(score);
			
			return score.ToCultureString();
		}

		private string FormatTimeInSecScore(int scoreInSeconds)
		{
			if(scoreInSeconds < 0)
				scoreInSeconds = 0;
			
			var time = System.TimeSpan.FromSeconds(scoreInSeconds);
			// Example: 125 s gives "02:05", while 6000 s (100 minutes) gives "01:40:00"; exactly
			// 99 minutes also switches to the hour format.
			if (time.TotalMinutes < 99)
			{
				int m = (int)time.TotalMinutes;
				return string.Format("{0:D2}:{1:D2}", m, time.Seconds);
			}
			
			return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}
}
