/*
 * On each enable, fills the data containers in order with the minigames that have saved score
 * entries. It then empties the rest, keeping each active only if its index is below the total
 * minigame count.
 */
using Minigames;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class MinigamePanelDataSetter : MonoBehaviour
    {
        [SerializeField]
        private MinigameSavedDataHolder _minigaveSavedData;

        [SerializeField]
        private MinigameDataList _gameMinigames;

        [SerializeField]
        private MinigameDataContainer[] _dataContainers;

        private void OnEnable()
        {
            var gamesCount = _gameMinigames.Value.Length;

            var index = 0;

            foreach (var game in _minigaveSavedData.ScoresReactiveDict)
            {
                var data = _gameMinigames.Get(game.Key);
                _dataContainers[index].SetValue(data);
                ++index;
            }

            // Example: 5 minigames, 2 saved entries and 6 containers: slots 0 and 1 get data,
            // slots 2 to 4 stay active but empty, and slot 5 is hidden.
            for (var i = index; i < _dataContainers.Length; i++)
            {
                var active = i < gamesCount;
                _dataContainers[i].gameObject.SetActive(active);
                _dataContainers[i].SetValue(null);
            }
        }
    }
}
