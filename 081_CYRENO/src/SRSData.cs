/*
 * Spaced-repetition settings asset. The active speed multiplier, chosen by dev mode, shortens the
 * first review delay and scales the delay used to compute mastery. Mastery level grows with the
 * base-2 logarithm of the longest review delay in days.
 */
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/SRS/SRS Data")]
public class SRSData : ScriptableObject
{
    [SerializeField]
    private int _maxMasteryLevel = 5;

    [SerializeField, Tooltip("First review delay in seconds")]
    private long _initReviewDelaySec = 12 * 3600;

    [Header("Multiplier")]
    [SerializeField, Tooltip("Speed multiplier for dev mode")]
    private float _devSpeedMultiplier = 10000;

    [SerializeField, Tooltip("Speed multiplier for dev mode")]
    private float _speedMultiplier = 1;

    public int MaxMasteryLevel => _maxMasteryLevel;

    public float Multiplier
    {
        get
        {
            if (IsDevMode())
            {
                return _devSpeedMultiplier;
            }
            else
            {
                return _speedMultiplier;
            }
        }
    }

    /// <summary>
    /// true if enabled through dev mode or demo
    /// </summary>
    public bool IsDevMode() => Utils.IsDev();

    /// <summary>
    /// Dividing before the cast truncates the result. For example, 43200 / 10000 = 4.32 becomes 4
    /// seconds in dev mode.
    /// </summary>
    public long InitReviewDelayInSec => (int)(_initReviewDelaySec / Multiplier);

    public int GetMaxedMasteryLevel(long maxReviewDelay)
        => Mathf.Clamp(Mathf.FloorToInt(GetFloatMasteryLevel(maxReviewDelay)), 0, _maxMasteryLevel);

    public float GetFloatMasteryLevel(long maxReviewDelay)
    {
        const long secondInOneDay = 3600 * 24;
        // For example, with a 2-day delay and a multiplier of 1, the level is 1.2 + log2(2) = 2.2,
        // which floors to 2. A zero delay gives log = -Infinity, which is raised to 0.
        var delay = maxReviewDelay * Multiplier / secondInOneDay;
        var level = 1.2f + Mathf.Log(delay, 2);
        if (level < 0) level = 0;
        return level;
    }

    /// <summary>
    /// With the default maximum of 5, this needs 1.2 + log2(days) ≥ 5, which is about 13.9 scaled
    /// days.
    /// </summary>
    public bool IsMastered(long maxDueDateSec) => GetMaxedMasteryLevel(maxDueDateSec) == _maxMasteryLevel;

    public float GetNextDueDateMultiplier(bool success)
    {
        if (!success)
        {
            // A failure halves the next delay; a success doubles it.
            return 0.5f;
        }

        return 2;
    }
}
