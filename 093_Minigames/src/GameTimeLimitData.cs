/*
 * Asset holding a minigame's time limit in seconds and a fraction from 0 to 1 of that limit for a
 * warning.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath +  "Minigames/Time Limit Data")]
    public class GameTimeLimitData : ScriptableObject
    {
        [SerializeField] private long _timeLimitSec;
        [SerializeField, Range(0.0f, 1.0f)] private float _warningTriggerPrc;

        public long TimeLimitSeconds => _timeLimitSec;
        public long TimeLimitMiliSeconds => _timeLimitSec * 1000;
        /// <summary>
        /// The product is truncated: a 90 s limit with 0.25 gives 22 s.
        /// </summary>
        public long LimitRemainingTimeWarningSeconds => (long)(TimeLimitSeconds * _warningTriggerPrc);
    }
}
