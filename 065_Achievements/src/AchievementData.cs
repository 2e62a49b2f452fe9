/*
 * Holds the inspector-set definition of one achievement as an asset: its key, the two sprites,
 * secrecy, sort order, main-story flag, and localized title and description. Nothing here changes
 * the values at runtime.
 */
using Tools;
using UnityEngine;

namespace Achievements
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Achievement Data")]
    public class AchievementData : ScriptableObject, IAchievement
    {
        [SerializeField]
        private string _key;
        [SerializeField]
        private Sprite _image;
        [SerializeField]
        private Sprite _notUnlockedImage;
        [SerializeField]
        private bool _isSecret;
        [SerializeField]
        private int _displayOrder;
        [SerializeField]
        private bool _isFromMainStory;
        [SerializeField]
        private GameText _title;
        [SerializeField]
        private GameText _description;

        public string Key => _key;

        public Sprite Image => _image;

        public Sprite NotUnlockedImage => _notUnlockedImage;

        public bool IsFromMainStory => _isFromMainStory;

        /// <summary>
        /// Picks the unlocked sprite or the locked placeholder, so the caller supplies the unlock
        /// state from the save data.
        /// </summary>
        public Sprite GetImage(bool isUnlocked)
        {
            return isUnlocked ? _image : _notUnlockedImage;
        }

        /// <summary>
        /// Title and Description rely on GameText converting to string.
        /// </summary>
        public string Title => _title;

        public string Description => _description;

        public bool IsSecret => _isSecret;

        public int DisplayOrder => _displayOrder;
    }
}
