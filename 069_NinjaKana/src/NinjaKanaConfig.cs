/*
 * Holds the tuning values as an editor asset. It also turns them into game rules: when ninjas
 * appear and start walking, when the next kana spawns, how fast kana move, and how a score is
 * multiplied. Times are in milliseconds unless a name says seconds.
 */
using UnityEngine;

namespace NinjaKana
{
    [CreateAssetMenu(menuName = "Scriptables/Ninja Kana/Config")]
    public class NinjaKanaConfig : ScriptableObject
    {
        [Header("Ninja Spawn")]
        [SerializeField, Tooltip("Delay before another ninja opponent appears")] private long _firstNinjaSpawnTime = 30000;
        [SerializeField, Tooltip("Delay before another ninja opponent appears")] private long _secondNinjaSpawnTime = 100 * 1000;
        
        [Header("Ninja Walk")]
        [SerializeField] private long _ninjaWalkDelayMs = 15 * 1000;
        [SerializeField] private float _ninjaStartWalkStepDistance = 2f;
        [SerializeField] private int _ninjaWalkMaxItterations = 5;
        
        [Header("Kana Spawn")]
        [SerializeField] private long _firstKanaDelayMs = 1000;
        [SerializeField, Tooltip("Delay between two kana generation in Ms")] private long _delayBetweenKanaMs = 3700;
        /// <summary>
        /// These two values are compared with the clock in seconds in KanaGenerator.
        /// </summary>
        [SerializeField] private long _dakutenKanaSpawnTimeSec;
        [SerializeField] private long _tripleKanaSpawnTimeSec;
        /// <summary>
        /// It is multiplied by 1000 and compared with a time in milliseconds, so it is read as
        /// seconds.
        /// </summary>
        [SerializeField] private long _doubleSpawnStartSpawnTimeSec = 20 * 1000;
        [SerializeField] private long _doubleSpawnIntervalMs = 1000;
        /// <summary>
        /// This is the chance, checked per spawn once double spawning has started, that the next
        /// kana follows after the short interval.
        /// </summary>
        [SerializeField, Range(0, 1)] private float _doubleSpawnProbability;

        [Header("Kana Speed")]
        [SerializeField] private float _kanaInitSpeed = 0.6f;
        [SerializeField] private float _speedIncreaseRatePerSec = 0.01f;

        [Header("Shuriken")] 
        [SerializeField] private float _shurikenSpeed = 5;

        [Header("Score")]
        [SerializeField] private int _minScorePerKana = 1;
        [SerializeField] private float _baseKanaScore = 1f;
        [SerializeField] private float _notMaxKanaMultiplier = 0.1f;

        [Header("Combo")] 
        [SerializeField] private int _consecutiveAnswerForComboIncrease;

        [Header("Secret")]
        [SerializeField] private long _secretUnlockThreshold = 1000;

        [Header("Zen Mode")]
        [SerializeField] private long _delayBetweenKanaInZenModeMs = 1000;
        [SerializeField] private long _delayBetweenRevealingAnswerInZenModeMs = 10_000;

        public float BaseKanaScore => _baseKanaScore;
        public int MinScorePerKana => _minScorePerKana;
        public int ConsecutiveAnswersForComboIncrease => _consecutiveAnswerForComboIncrease;
        public long DelayBetweenKanaInZenModeMs => _delayBetweenKanaInZenModeMs;
        public long DelayBetweenRevealingAnswerInZenModeMs => _delayBetweenRevealingAnswerInZenModeMs;

        public long GetNinjaSpawnTime(int index)
        {
            // Index 0 appears at once. Any index above 2 gets long.MaxValue, so it never appears.
            return index switch
            {
                0 => 0,
                1 => _firstNinjaSpawnTime,
                2 => _secondNinjaSpawnTime,
                _ => long.MaxValue
            };
        }

        public long GetNinjaStartWalkTime(int index)
        {
            // The index is not used, so every ninja starts walking at the same time: 115000 ms
            // with the defaults.
            return _secondNinjaSpawnTime + _ninjaWalkDelayMs;
        }
      
        public long NinjaWalkDelayMs => _ninjaWalkDelayMs;

        public float NinjaStartWalkStepDistance => _ninjaStartWalkStepDistance;
        public int NinjaWalkMaxItterations => _ninjaWalkMaxItterations;

        public long GetNextKanaGenerationSpawnTime(long timeMs)
        {
            // A time of 0 means the first spawn. This is also why zen mode, which always passes 0,
            // gets the first-kana delay.
            if (timeMs == 0)
            {
                return _firstKanaDelayMs;
            }
            
            // Random.value is rolled only once the start threshold has passed.
            if (timeMs >= _doubleSpawnStartSpawnTimeSec * 1000f && Random.value < _doubleSpawnProbability)
            {
                return timeMs + _doubleSpawnIntervalMs;
            }
            
            return timeMs + GetDelayMs();
        }

        private long GetDelayMs()
        {
            return _delayBetweenKanaMs;
        }
        
        public long DakutenKanaSpawnTimeSec => _dakutenKanaSpawnTimeSec;

        public long TripleKanaSpawnTimeSec =>_tripleKanaSpawnTimeSec;

        public float GetKanaSpeed(long time)
        {
            // The speed rises linearly with spawn time. At 60000 ms with the defaults it is 0.6 +
            // 60 × 0.01 = 1.2.
            return _kanaInitSpeed + (time / 1000f) * _speedIncreaseRatePerSec;
        }

        public float SurikenSpeed => _shurikenSpeed;

        public float GetSpeedMultiplier(long time)
        {
            // This is the speed relative to the initial speed. The 60000 ms example gives 1.2 /
            // 0.6 = 2.
            return GetKanaSpeed(time) / _kanaInitSpeed;
        }
        
        public float GetScoreMultiplier(int nKana, int maxKana, bool isCustom)
        {
            // Custom sets get a flat multiplier. Otherwise a full set scores nKana and a partial
            // set scores 0.1 × nKana: 46 of 46 gives 46, 10 of 46 gives 1.
            return isCustom 
                ? _notMaxKanaMultiplier
                : (nKana >= maxKana ? 1f : _notMaxKanaMultiplier) * nKana;
        }

        public long SecretUnlockThreshold => _secretUnlockThreshold;
    }
}
