/*
 * Spawns kana kunai on one of two schedules, chosen each time the component is enabled. In timed
 * mode it watches the game clock, measured from the moment of enabling, and spawns whenever the
 * scheduled time from the config is reached. In zen mode it waits a fixed delay, spawns one kunai,
 * and spawns the next only after that kunai is destroyed and the delay has passed again. Both
 * modes keep their subscription in one shared SerialDisposable, which is disposed on disable. Each
 * spawn picks a random kana, asks the parent KanaKunaiGenerator to place it, and then emits
 * KanaGenerated.
 */
using System;
using Minigames;
using Tools;
using UniRx;
using UnityEngine;

namespace NinjaKana
{
    public class KanaGenerator : MonoBehaviour
    {
        /// <summary>
        /// Kunai appear 2.7 units to the left of this object's position.
        /// </summary>
        private const float XOffsetSpawnPosition = -2.7f;
        [SerializeField] private NinjaKanaConfig _config;
        [SerializeField] private GameClock _clock;
        [SerializeField] private NinjaKanaPool _possibleKana;
        
        [Header("Zen Mode")]
        [SerializeField] private ZenModeReactiveVariable _zenMode;
        
        /// <summary>
        /// Holds whichever generation subscription is current. Assigning a new one disposes the
        /// previous one, so the two modes never run at the same time.
        /// </summary>
        private readonly SerialDisposable _generationDisposable = new();
        private readonly Subject<Unit> _kanaGenerated = new();
        
        /// <summary>
        /// This is in milliseconds and is relative to _spawnTime, not to the clock's own start.
        /// </summary>
        private double _nextInstanciationTime;
        private double _spawnTime;
        private KanaKunaiGenerator _kunaiPool;
        public IObservable<Unit> KanaGenerated => _kanaGenerated;

        private void Awake()
        {
            _kunaiPool = GetComponentInParent<KanaKunaiGenerator>();
            _generationDisposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            if (_zenMode.Value)
            {
                InitZenModeGeneration();
            }
            else
            {
                StartClockedBasedKanaGeneration();
            }
        }

        private void OnDisable()
        {
            StopGeneration();
        }

        private void StartClockedBasedKanaGeneration()
        {
            // Time is measured from here, so a generator enabled midway through a game still waits
            // the first-kana delay.
            _spawnTime = _clock.ElapsedTimeMs;
                
            // Passing 0 makes the config return the first-kana delay, 1000 ms by default.
            _nextInstanciationTime = GetNextInstantiationTime(0);
            
            _generationDisposable.Disposable = _clock.ElapsedTimeMsProperty
                .Select(t => t - _spawnTime)
                .Subscribe(OnClockChanged);
        }

        private void OnClockChanged(double time)
        {
            // At most one kana is spawned per clock tick. The next time is computed from the tick
            // that spawned it, not from the time that was due.
            if (time >= _nextInstanciationTime)
            {
                InstantiateKana(time);
            }
        }

        private long GetNextInstantiationTime(double time)
        {
            return _config.GetNextKanaGenerationSpawnTime((long)time);
        }

        private void ZenModeGeneration()
        {
            // Passing 0 gives the kunai a spawn time of 0, so it moves at the base speed. It also
            // keeps _nextInstanciationTime at the first-kana delay.
            var kunai = InstantiateKana(0);
                
            // Each call replaces the pending subscription with one tied to the new kunai. The loop
            // therefore continues only while each kunai is eventually destroyed.
            _generationDisposable.Disposable = kunai
                .OnDestroyed
                .Delay(TimeSpan.FromMilliseconds(_config.DelayBetweenKanaInZenModeMs))
                .Subscribe(_ => ZenModeGeneration());
        }

        private void InitZenModeGeneration()
        {
            _generationDisposable.Disposable = 
                Observable.Timer(TimeSpan.FromMilliseconds(_config.DelayBetweenKanaInZenModeMs))
                .Subscribe(_ => ZenModeGeneration());
        }

        private KunaiHandler InstantiateKana(double time)
        {
            // With the default 3700 ms delay, a spawn at time 5000 schedules the next one at 8700,
            // or at 6000 when a double spawn is rolled.
            _nextInstanciationTime = GetNextInstantiationTime(time);
            
            var k = _kunaiPool.InstantiateKana(GetRandomKana(), transform.position + (Vector3.right * XOffsetSpawnPosition), (long)time);
            
            _kanaGenerated.OnNext(Unit.Default);

            return k;
        }

        private void StopGeneration()
        {
            _generationDisposable.Disposable?.Dispose();
        }

        private string GetRandomKana()
        {
            // Zen mode always allows both kinds. Otherwise the absolute clock in seconds is used
            // here, not the time since enabling.
            var canBeDakuten = _zenMode.Value || _clock.ElapsedTimeSeconds >= _config.DakutenKanaSpawnTimeSec;
            var canBeTriple = _zenMode.Value || _clock.ElapsedTimeSeconds >=  _config.TripleKanaSpawnTimeSec;

            return _possibleKana.GetPool(canBeDakuten, canBeTriple).PickOneRandomElement();
        }
    }
}
