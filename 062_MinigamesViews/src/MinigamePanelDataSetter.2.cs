/*
 * When enabled, fills the panel's containers in order: the first ones get the minigames that have
 * saved score entries, in dictionary order, and the rest are set to null.
 */
using UnityEngine;

namespace Minigames.Views
{
    sealed class MinigamePanelDataSetter : MonoBehaviour
    {
        [SerializeField]
        private MinigameSavedDataHolder _minigaveSavedData = default;
        [SerializeField]
        private MinigameDataList _gameMinigames    = default;
        [SerializeField]
        private MinigameDataContainer[] _dataContainers = default;

        void OnEnable()
        {
            int minigameCount = _gameMinigames.Value.Length;
            int count = 0;

            foreach (var pair in _minigaveSavedData.ScoresReactiveDict)
            {                              
                _dataContainers[count].SetValue(_gameMinigames.Get(pair.Key), propagate: true);
                count++;
            }
            
            // Leftover slots stay active only if their index is below the minigame count. For
            // example, with 5 minigames and 2 scored, slots 2–4 stay visible and slot 5 onward is
            // hidden.
            for (int i = count; i < _dataContainers.Length; i++)
            {
                var dataContainer = _dataContainers[i];
                bool enoughMinigames = i < minigameCount;
                dataContainer.gameObject.SetActive(enoughMinigames);                
                // propagate: true pushes the change to subscribers at this point.
                dataContainer.SetValue(null, propagate: true);                
            }
        }
    }
}
