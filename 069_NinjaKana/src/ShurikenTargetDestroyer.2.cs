/*
 * Moves a pooled shuriken toward its target and releases it on contact. Update recomputes a unit
 * direction toward the target each frame, or zero when there is none. FixedUpdate then moves the
 * rigidbody by that direction times the configured speed per physics step. On contact with its own
 * target, it destroys the kunai if the target has the kunai tag, then asks its generator to
 * release it.
 */
using UnityEngine;
using Tools;
using Minigames;

namespace NinjaKana {
	[RequireComponent(typeof(Rigidbody2D))]
	public class ShurikenTargetDestroyer : MonoBehaviour {
		[SerializeField]
		private NinjaKanaConfig _config = null;

		[TagSelector, SerializeField]
		private string _kunaiTag = null;

		[SerializeField]
		private MinigameEvents _events = null;

		private GameObject _target = null;
		private NinjaShurikenGenerator _generator = null;

		private Vector2 _movementDirection = new Vector2();
		private Rigidbody2D _rb = null;

		private void Awake() {
			_rb = GetComponent<Rigidbody2D>();
		}

		public void SetTarget(GameObject target, NinjaShurikenGenerator generator) {
			_target = target;
			_generator = generator;
		}

		private void Update() {
			if (_target == null) {
				_movementDirection = Vector2.zero;
			} else {
				_movementDirection = (_target.transform.position - transform.position).normalized;
			}
		}

		private void FixedUpdate() {
			// Speed 10 with a 0.02 s step moves it 0.2 units per step.
			Vector2 movementDelta = _movementDirection * _config.SurikenSpeed * Time.fixedDeltaTime;
			_rb.MovePosition(transform.position.ToVector2() + movementDelta);
		}

		private void OnTriggerEnter2D(Collider2D collision) {
			// Contacts with anything other than the assigned target are ignored, so a shuriken
			// passes through other kunai.
			if (collision.gameObject != _target) {
				return;
			}

			// Targets without the kunai tag only release the shuriken.
			if (_target.tag == _kunaiTag) {
				DestroyKunai(_target.GetComponent<KunaiHandler>());
			}

			_generator.DestroyShuriken(this);
		}

		private void DestroyKunai(KunaiHandler kunai) {
			kunai.DestroySelf();
		}
	} 
}
