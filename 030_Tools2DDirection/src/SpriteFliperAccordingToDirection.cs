/*
 * Orients a sprite to the parent container's direction, relative to the direction the art is drawn
 * facing. On each direction change it rotates by 90 degrees either way for a perpendicular turn
 * and flips the sprite for a reversed one.
 */
using UnityEngine;
using UniRx;
using static Tools2D.Direction.DirectionExtensions;

namespace Tools2D.Direction
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteFliperAccordingToDirection : MonoBehaviour
    {
        [SerializeField]
        private Direction2D _defaultDirection = Direction2D.Right;

        /// <summary>
        /// When false, only flipping is used and the rotation stays at zero.
        /// </summary>
        [SerializeField]
        private bool _allowRotate = true;

        private void Awake()
        {
            var renderer = GetComponent<SpriteRenderer>();
            GetComponentInParent<DirectionDataContainer>().DirectionProperty.Subscribe(direction =>
            {
                RefreshSprite(renderer, direction);

            }).AddTo(gameObject);
        }

        private void RefreshSprite(SpriteRenderer renderer, Direction2D direction)
        {
            transform.localRotation = Quaternion.Euler(transform.localRotation.x, transform.localRotation.x, GetRotation(direction));
            renderer.flipX = GetFlipX(direction);
            renderer.flipY = GetFlipY(direction);
        }

        private float GetRotation(Direction2D direction)
        {
            if (!_allowRotate)
                return 0;

            // The sign of the y difference picks the turn. With the default Right (1, 0), Up gives
            // y 1 and 90 degrees, Down gives -90, and Left gives 0, which leaves the turn to
            // flipX.
            var angle = (direction.ToVector2() - _defaultDirection.ToVector2()).y;

            if (angle > 0)
                return 90f;

            if (angle < 0)
                return -90f;

            return 0;
        }

        private bool GetFlipX(Direction2D direction)
        {
            // Flips only for the exact reverse on the horizontal axis; vertical reversals are
            // handled by GetFlipY.
            if (_defaultDirection == Direction2D.Right && direction == Direction2D.Left)
                return true;

            if (_defaultDirection == Direction2D.Left && direction == Direction2D.Right)
                return true;

            return false;
        }

        private bool GetFlipY(Direction2D direction)
        {
            if (_defaultDirection == Direction2D.Up && direction == Direction2D.Down)
                return true;

            if (_defaultDirection == Direction2D.Down && direction == Direction2D.Up)
                return true;

            return false;
        }
    }
}
