using InputSystemTools.VirtualKeyboards;
using Minigames;
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    //Class handling the creation of shuriken
    public class NinjaShurikenGenerator : MonoPoolHandler<ShurikenTargetDestroyer>
    {
        [SerializeField]
        private MinigameEvents _events;

        private void Start()
        {
            _events.GameStateProperty
                .Subscribe(OnGameStateChanged)
                .AddTo(gameObject);
        }

        private void OnGameStateChanged(GameState gameState)
        {
            // Game over or returning to Ready releases every in-flight shuriken so none carry over.
            if(gameState == GameState.GameOver || gameState == GameState.Ready)
            {
                ReleaseActiveElements();
            }
        }

        /// <summary>
        /// Create a shuriken from the pool and initialize it
        /// </summary>
        public ShurikenTargetDestroyer InstanciateSuriken(GameObject target, Vector3 startPosition)
        {
            // Pooled instances are reused, so target, generator and position must be reset on
            // every get.
            var shuriken = Get();
            shuriken.SetTarget(target, this);
            shuriken.transform.position = startPosition;
            return shuriken;
        }

        /// <summary>
        /// Call to release a shuriken back to the pool
        /// </summary>
        public void DestroyShuriken(ShurikenTargetDestroyer shuriken)
        {
            Release(shuriken);
        }
    }

}
