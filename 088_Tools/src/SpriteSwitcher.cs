/*
 * Triggerable that sets the sprite of the required SpriteRenderer on this GameObject to a
 * configured sprite. The renderer is fetched once in Awake, so Trigger depends on Awake having
 * run.
 */
using UnityEngine;

namespace Tools
{
    [RequireComponent(typeof(SpriteRenderer))]
    internal sealed class SpriteSwitcher : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private Sprite _newSprite;

        private SpriteRenderer _renderer;

        private void Awake()
        {
            _renderer = GetComponent<SpriteRenderer>();
        }

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            _renderer.sprite = _newSprite;
        }
    }
}
