/*
 * Pools shurikens and returns every active one to the pool when the game state becomes game over
 * or not started. InstanciateSuriken takes one from the pool, gives it a target and this generator
 * so it can later release itself through DestroyShuriken, and places it at the start position.
 */
using UnityEngine;
using UniRx;
using Tools;
using Minigames;

namespace NinjaKana {
	public class NinjaShurikenGenerator : MonoPoolHandler<ShurikenTargetDestroyer> {
		[SerializeField]
		private MinigameEvents _events = null;

		private void Start() {
			_events.GameStateProperty
				.Subscribe(OnGameStateChanged).AddTo(gameObject);
		}

		private void OnGameStateChanged(GameState gameState) {
			if (gameState == GameState.GameOver || gameState == GameState.NotStarted) {
				ReleaseActiveElements();
			}
		}

		public ShurikenTargetDestroyer InstanciateSuriken(GameObject target, Vector3 startPosition) {
			ShurikenTargetDestroyer shuriken = Get();
			shuriken.SetTarget(target, this);
			shuriken.transform.position = startPosition;
			return shuriken;
		}

		public void DestroyShuriken(ShurikenTargetDestroyer shuriken) {
			Release(shuriken);
		}
	}
}
