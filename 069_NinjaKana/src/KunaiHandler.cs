/*
 * Carries the state of one pooled kunai: its kana, spawn time, targeted flag and the generator
 * that owns it. The generator calls Init each time the object is reused. DestroySelf sends the
 * kunai back to that generator's pool, reports a success to the minigame events and then emits
 * OnDestroyed, which the zen-mode spawn loop waits on.
 */
using System;
using Japanese;
using Minigames;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    [RequireComponent(typeof(KanaDataContainer))]
    public class KunaiHandler : MonoBehaviour
    {
        /// <summary>
        /// This is reactive so that KunaiSpeedHandler can recompute speed when Init assigns a new
        /// spawn time.
        /// </summary>
        private readonly ReactiveProperty<long> _spawnTime = new();

        [SerializeField] private MinigameEvents _events;

        private KanaDataContainer _kanaData;

        private readonly Subject<Unit> _onDestroyed = new();
        private readonly Subject<Unit> _onGenerated = new();
        
        private KanaKunaiGenerator _generator;

        public string Romanji => KanaData.Value.GetRomanji();
        public string SecondaryRomanji => KanaData.Value.GetSecondaryRomanji();
        
        public string Kana => KanaData.Value?.Value;

        /// <summary>
        /// The component is looked up lazily, so these properties work even before Init or Awake
        /// has run.
        /// </summary>
        private KanaDataContainer KanaData => _kanaData ??= GetComponent<KanaDataContainer>();
        public bool IsTargeted { get; private set; }
        public IReadOnlyReactiveProperty<long> SpawnTime => _spawnTime;
        public IObservable<Unit> OnDestroyed => _onDestroyed;
        public IObservable<Unit> OnGenerated => _onGenerated;

        public void Init(string kana, KanaKunaiGenerator generator, long spawnTime)
        {
            _generator = generator;
                
            _spawnTime.Value = spawnTime;
            
            // Pooled objects keep their old fields, so the targeted flag is cleared for each
            // reuse.
            IsTargeted = false;
            KanaData.SetValue(new Kana(kana), false);
        }

        public void SetIsTargeted()
        {
            IsTargeted = true;
        }

        public void DestroySelf()
        {
            IsTargeted = false;
            // The kunai is already back in the pool when OnDestroyed subscribers run.
            _generator.Release(this);
            _events.NotifySuccess();
                
            _onDestroyed.OnNext(Unit.Default);
        }
    }
}
