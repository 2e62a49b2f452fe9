/*
 * Keeps per-minigame scores in a key-to-int reactive dictionary, saved as JSON through the base
 * class. The value encodes the game's state: absent means locked, -1 means unlocked but unplayed,
 * and 0 or more means played with that best score. Unlocking and best-score updates save at once,
 * while marking a game as played changes memory only until the next Save. Observers can watch
 * discoveries and whether any unlocked game is still unplayed.
 */
using System;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Minigames/Save Data")]
    public class MinigameSavedDataHolder : SaveSystem.JsonBasedSaveData<SerializableMinigameSavedData>
    {
        /// <summary>
        /// Emits a game only when UnlockGame adds it. Loading saved data emits nothing.
        /// </summary>
        public IObservable<MinigameData> OnMinigameDiscovered => _onMinigameDiscovered;
        private readonly Subject<MinigameData> _onMinigameDiscovered = new Subject<MinigameData>();

        /// <summary>
        /// Maps each minigame key to its best score, using the locked, -1 and 0-or-more encoding.
        /// </summary>
        private readonly ReactiveDictionary<string, int> _scores = new ReactiveDictionary<string, int>();

        public IReadOnlyReactiveDictionary<string, int> ScoresReactiveDict => _scores;

        public void SaveScoreIfBest(string minigameKey, int score, bool isHigherScoreBest)
        {
            // Negative scores are rejected, so a best can never be set to a negative value.
            if (score < 0)
            {
                return;
            }
            
            int bestScore = GetBestScore(minigameKey);
            // Ties do not save. With higher-is-best, an unplayed best of -1 lets any score of 0 or
            // more win; with lower-is-best, any score replaces a best of -1 (unplayed) or 0 (marked
            // played when started, not yet scored).
            if (isHigherScoreBest ? score > bestScore : bestScore <= 0 || score < bestScore)
            {
                // The key need not exist beforehand, so saving a score for a locked game also
                // unlocks it.
                _scores[minigameKey] = score;
                Save();
            }
        }
        
        public void MarkGameAsPlayed(string minigameKey)
        {
            // An existing score of 0 or more is kept; a locked or -1 game becomes 0.
            if (HasPlayedGame(minigameKey))
            {
                return;
            }
            // Not saved here; the value is persisted only by a later Save.
            _scores[minigameKey] = 0;
        }

        /// <summary>
        /// Passing false for save leaves the change in memory only.
        /// </summary>
        public void UnlockGame(MinigameData minigame, bool save = true)
        {
            // Keys already present, whether played or not, are left unchanged and emit nothing.
            if (IsGameUnlocked(minigame.Key))
            {
                return;
            }

            _scores[minigame.Key] = -1;
            _onMinigameDiscovered.OnNext(minigame);

            if (save)
            {
                Save();
            }
        }

        /// <summary>
        /// Recomputes after adds or replacements, coalesced to one evaluation at the end of the
        /// frame, and starts with the current answer. Removals and Clear do not trigger a
        /// recompute. Each call creates a new property.
        /// </summary>
        public IReadOnlyReactiveProperty<bool> IsThereAnyNotPlayedGameProperty() => Observable
            .Merge(
                _scores.ObserveAdd().AsUnitObservable(),
                _scores.ObserveReplace().AsUnitObservable())
            .ThrottleFrame(0, FrameCountType.EndOfFrame)
            .Select(_ => IsThereAnyNotPlayedGame())
            .StartWith(IsThereAnyNotPlayedGame())
            .ToReactiveProperty();

        /// <summary>
        /// False when no games are unlocked, because Any over an empty dictionary is false.
        /// </summary>
        public bool IsThereAnyNotPlayedGame() => _scores.Any(e => !HasPlayedGame(e.Key));

        /// <summary>
        /// Example: a missing key or -1 gives false; 0 or more gives true.
        /// </summary>
        public bool HasPlayedGame(string minigameKey) => GetBestScore(minigameKey) >= 0;

        public int GetBestScore(string minigameKey)
        {
            if (_scores.TryGetValue(minigameKey, out int bestScore))
            {
                return bestScore;
            }

            return -1;
        }
        
        /// <summary>
        /// An unplayed game makes any score the best. A tie counts as best here, although
        /// SaveScoreIfBest does not store a tie.
        /// </summary>
        public bool IsBestScore(string minigameKey, int score, bool isHigherScoreBest)
        {
            if (!HasPlayedGame(minigameKey))
            {
                return true;
            }
            
            int bestScore = GetBestScore(minigameKey);

            return isHigherScoreBest ? score >= bestScore : score <= bestScore;
        }

        public bool IsGameUnlocked(string minigameKey)
        {
            return _scores.ContainsKey(minigameKey);
        }

        /// <summary>
        /// Merges into the current dictionary without clearing it. Entries from the data overwrite
        /// the same keys, and with duplicate keys the last one wins. A null or empty array leaves
        /// the scores unchanged.
        /// </summary>
        public override void Load(SerializableMinigameSavedData data)
        {
            if (data.M.IsNullOrEmpty())
            {
                return;
            }

            foreach (SerializableMinigameData entry in data.M)
            {
                _scores[entry.Key] = entry.Score;
            }
        }

        /// <summary>
        /// Writes every dictionary entry, including unlocked games still at -1.
        /// </summary>
        protected override SerializableMinigameSavedData ToSerializableData()
        {
            return new SerializableMinigameSavedData
            {
                M = _scores.Select(m => new SerializableMinigameData(m.Key, m.Value)).ToArray(),
            };
        }

        protected override void ClearContent()
        {
            _scores.Clear();
        }
    }

    /// <summary>
    /// Stored shape: one array M of key and score pairs.
    /// </summary>
    [Serializable]
    public class SerializableMinigameSavedData
    {
        public SerializableMinigameData[] M;
    }

    [Serializable]
    public class SerializableMinigameData
    {
        public string Key;
        public int Score;

        /// <summary>
        /// Parameterless constructor used by object initializers such as those in the unlock
        /// extension.
        /// </summary>
        public SerializableMinigameData()
        {
        }

        public SerializableMinigameData(string key, int score)
        {
            Key = key;
            Score = score;
        }
    }
}
