using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// Character with an image.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Tutorial/Sprite based character")]
    public class SpriteBasedTutorialCharacter : TutorialCharacter
    {
        // ------ Serialized Fields ------

        [SerializeField]
        private Sprite _image = null;
        
        // ------ Properties ------

        public Sprite Image => _image;
    }
}
