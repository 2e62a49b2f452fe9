/*
 * Tints the sprite with a chosen color while at least one 2D collider is inside this trigger, and
 * restores the sprite's starting color when the last one leaves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tools2D
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class ColorSwitcherOnTriggerEnterAndExit : MonoBehaviour
    {
        /// <summary>
        /// A set, so a repeated enter from the same collider counts once.
        /// </summary>
        readonly HashSet<Collider2D> _colliders = new HashSet<Collider2D>();

        [SerializeField]
        private Color _triggerStayColor;

        private SpriteRenderer _spriteRenderer;
        private Color _defaultColor;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            // Read once here; this is the color restored after the last exit.
            _defaultColor = _spriteRenderer.color;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            _colliders.Add(collision);
            _spriteRenderer.color = _triggerStayColor;
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            _colliders.Remove(collision);
            _spriteRenderer.color = _colliders.Count > 0 ? _triggerStayColor : _defaultColor;
        }
    }
}
