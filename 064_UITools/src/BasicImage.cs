/*
 * Wraps the sibling Image: Awake caches it, and the setters forward colour, sprite, enabled state
 * and material to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(Image))]
    public abstract class BasicImage : MonoBehaviour
    {
        private Image _image;
        
        /// <summary>
        /// A subclass overriding Awake must call base; otherwise _image stays null and every setter
        /// throws a NullReferenceException.
        /// </summary>
        protected virtual void Awake()
        {
            _image = GetComponent<Image>();
        }

        public void SetColor(Color color)
        {
            _image.color = color;
        }

        public void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }

        public void SetEnable(bool enable)
        {
            _image.enabled = enable;
        }

        public Material GetMaterial()
        {
            return _image.material;
        }

        public void SetMaterial(Material material)
        {
            _image.material = material;
        }
    }
}
