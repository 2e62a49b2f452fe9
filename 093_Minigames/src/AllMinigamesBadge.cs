/*
 * Badge asset whose count follows the minigame save data: it is 1 while any unlocked minigame is
 * still unplayed, and a serialized switch drives the base badge's visibility option.
 */
using Badges;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Minigames/All Badge")]
    public class AllMinigamesBadge : BadgeData
    {
        [SerializeField] private MinigameSavedDataHolder _saveData;
        [SerializeField] private bool _hasVisibilityOption = true;

        /// <summary>
        /// Yields 1 when at least one unlocked game has no play recorded, otherwise 0. The lambda's
        /// parameter carries that not-played flag.
        /// </summary>
        public override IReadOnlyReactiveProperty<int> Property => _saveData
            .IsThereAnyNotPlayedGameProperty()
            .Select(played => played ? 1 : 0)
            .ToReadOnlyReactiveProperty();

        protected override bool HasVisibilityOption => _hasVisibilityOption;
    }
}
