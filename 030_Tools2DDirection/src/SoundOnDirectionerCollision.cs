/*
 * Plays a collision sound when the moving parent object hits something in front of it. Each
 * contact point is tested against the current facing, measured from the collider's centre.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Direction
{
    [RequireComponent(typeof(Collider2D))]
    public class SoundOnDirectionerCollision : MonoBehaviour
    {
        [SerializeField]
        private GameSound _collisionSound;

        private AudioSource _audioSource;

        private DirectionDataContainer _directionData;

        private Vector2 _colliderOffset;

        private void Awake()
        {
            _directionData = GetComponentInParent<DirectionDataContainer>();
            _audioSource = GetComponentInParent<AudioSource>();
            _colliderOffset = GetComponent<Collider2D>().offset;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Skips while a sound is playing, so overlapping contacts do not restart it.
            if (_audioSource.isPlaying)
                return;

            if (!_directionData.IsMoving.Value)
                return;

            if (IsFacingCollision(collision))
                _audioSource.PlayGameSound(_collisionSound);
        }

        private bool IsFacingCollision(Collision2D collision)
        {
            var direction = _directionData.CurrentDirection;
            // The collider centre is the position plus the offset cached in Awake. Facing Right
            // from (0, 0), a contact at (0.5, 0.2) counts.
            var pos = new Vector2(transform.position.x, transform.position.y) + _colliderOffset;

            foreach (var contact in collision.contacts)
            {
                if (direction.IsFacing(pos, contact.point))
                    return true;
            }

            return false;
        }
    }
}
