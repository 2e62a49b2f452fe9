/*
 * Holds the authored data for one achievement as an asset made from the editor menu: its key,
 * unlocked and locked sprites, secrecy, display order, main-story flag, and title and description
 * as GameText values. Title and Description cast those GameText values to strings on every read.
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
        /// Picks the sprite by unlock state, so a locked entry shows _notUnlockedImage; either is
        /// null if left unassigned in the asset.
        /// </summary>
        public Sprite GetImage(bool isUnlocked)
            => isUnlocked ? _image : _notUnlockedImage;

        public string Title => (string)_title;
        public string Description => (string)_description;
        public bool IsSecret => _isSecret;
        public int DisplayOrder => _displayOrder;
    }
}
