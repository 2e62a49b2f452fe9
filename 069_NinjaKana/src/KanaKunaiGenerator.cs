/*
 * Keeps a pool of KunaiHandler objects and mirrors the active ones into a shared kunai collection
 * as they are taken and returned. KanaGenerator calls InstantiateKana to reuse a kunai, and every
 * active kunai is released when the game state goes back to NotStarted.
 */
using Minigames;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    public class KanaKunaiGenerator : MonoPoolHandler<KunaiHandler>
    {
        [SerializeField] private KunaiCollectionReactiveDataHolder _currentKanaList;
        [SerializeField] private MinigameEvents _events;
        
        private void Start()
        {
            _events.GameStateProperty.Subscribe(OnGameStateChanged).AddTo(gameObject);
        }

        private void OnGameStateChanged(GameState gameState)
        {
            if (gameState == GameState.NotStarted)
            {
                // Releasing triggers OnReturnedToPool for each active kunai, which also empties
                // the shared list.
                ReleaseActiveElements();
            }
        }

        protected override void OnTakeFromPool(KunaiHandler kunai)
        {
            base.OnTakeFromPool(kunai);

            // The base handling runs first, then the kunai is registered so that other components
            // can see it as active.
            _currentKanaList.Add(kunai, true);
        }

        protected override void OnReturnedToPool(KunaiHandler kanaObject)
        {
            base.OnReturnedToPool(kanaObject);
            
            _currentKanaList.Remove(kanaObject);
        }

        public KunaiHandler InstantiateKana(string kana, Vector3 startPosition, long time)
        {
            var kunai = Get();

            // Init sets the new spawn time. KunaiSpeedHandler listens to that value and recomputes
            // the velocity from it.
            kunai.Init(kana, this, time);

            kunai.transform.position = startPosition;

            return kunai;
        }
    }
}
