/*
 * Gives the body a random speed along a fixed direction each time it is enabled.
 */
using UnityEngine;

namespace Tools2D.Direction
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class RandomSpeedSetter : MonoBehaviour
    {
        private Rigidbody2D _rb;

        [SerializeField]
        private float _speedMin = 3f;

        [SerializeField]
        private float _speedMax = 6f;

        [SerializeField]
        private Direction2D _direction = Direction2D.Right;


        private void Awake()
        {
            // Cached here because OnEnable runs after Awake and needs the body.
            _rb = GetComponent<Rigidbody2D>();
        }

        private void OnEnable()
        {
            SetRandomSpeed();
        }

        private void SetRandomSpeed()
        {
            // The speed lies between the two bounds, so 4.2 with Right gives a velocity of (4.2,
            // 0).
            _rb.linearVelocity = Random.Range(_speedMin, _speedMax) * _direction.ToVector2();
        }
    }
}
