/*
 * Steers a pooled shuriken toward its target and returns it to the generator on contact. SetTarget
 * must be called after taking it from the pool; Update recomputes the unit direction each frame
 * and FixedUpdate moves the Rigidbody2D at the configured speed. Hitting a target carrying the
 * kunai tag destroys that kunai before the shuriken is released.
 */
using Minigames;
using Tools;
using UnityEngine;

namespace NinjaKana
{
    //Class handling the targeting of a enemy
    [RequireComponent(typeof(Rigidbody2D))]
    public class ShurikenTargetDestroyer : MonoBehaviour
    {
        [SerializeField]
        private NinjaKanaConfig _config;

        [TagSelector]
        [SerializeField]
        private string _kunaiTag;

        [SerializeField]
        private MinigameEvents _events;

        private GameObject _target;
        private NinjaShurikenGenerator _generator;
        private Vector2 _movementDirection;

        private Rigidbody2D _rb;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
        }

        public void SetTarget(GameObject target, NinjaShurikenGenerator generator)
        {
            _target = target;
            _generator = generator;
        }

        private void Update()
        {
            // A missing or destroyed target stops the shuriken where it is; it is not released
            // here.
            if (_target == null)
            {
                _movementDirection = Vector2.zero;
                return;
            }
            _movementDirection = (_target.transform.position - transform.position).normalized;
        }

        private void FixedUpdate()
        {
            // Speed 10 at a 0.02 s fixed step moves 0.2 units per physics step.
            var offset = _movementDirection * _config.SurikenSpeed * Time.fixedDeltaTime;
            _rb.MovePosition(transform.position.ToVector2() + offset);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Any other collider, including other kunai, is passed through.
            if (collision.gameObject != _target)
            {
                return;
            }
            // Targets without the kunai tag only release the shuriken.
            if (_target.tag == _kunaiTag)
            {
                DestroyKunai(_target.GetComponent<KunaiHandler>());
            }
            _generator.DestroyShuriken(this);
        }

        private void DestroyKunai(KunaiHandler kunai)
        {
            kunai.DestroySelf();
        }
    }
}
