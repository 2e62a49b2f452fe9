/*
 * Adds a minigame entry with score -1 (unlocked, unplayed) directly to the save data in a given
 * directory, bypassing the holder's in-memory scores. It reads the stored data, creates the data
 * or its array when absent, and writes back only when an entry was added.
 */
using SaveSystem;
using System.Linq;
using UnityEngine;

namespace Minigames
{
    public static class MinigameSavedDataExtensions
    {
        public static void UnlockMinigamIfNeeded(this MinigameSavedDataHolder minigameSavedData, string saveDirectory, MinigameData minigame)
        {
            // Works on the stored contents rather than the holder's score dictionary.
            SerializableMinigameSavedData savedData = minigameSavedData.ReadData(saveDirectory);

            if (savedData == null)
            {
                savedData = new SerializableMinigameSavedData();
            }

            // A missing array means no game is stored yet, so the new entry becomes the only one.
            if (savedData.M == null)
            {
                savedData.M = new SerializableMinigameData[]
                {
                    new SerializableMinigameData
                    {
                        Key = minigame.Key,
                        Score = -1
                    }
                };

                minigameSavedData.WriteData(saveDirectory, savedData);
                return;
            }

            // An existing key keeps whatever score it has, so a played game is never reset to -1.
            if (!savedData.M.Any(m => m.Key == minigame.Key))
            {
                var list = savedData.M.ToList();
                list.Add(new SerializableMinigameData
                {
                    Key = minigame.Key,
                    Score = -1
                });
                // Arrays are fixed-size, so the entry is appended through a list and the array is
                // replaced.
                savedData.M = list.ToArray();

                minigameSavedData.WriteData(saveDirectory, savedData);
            }
        }
    }
}
