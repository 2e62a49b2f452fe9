/*
 * Holds the player's walk settings in one lazily created shared instance. The stored integer speed
 * option is mapped to a movement multiplier through the Speed enum.
 */
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    public class WalkOptions        
    {
        private static WalkOptions _instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static WalkOptions Instance => _instance ?? (_instance = new WalkOptions());

        // Mouse click on surface sets the walk direction towards the destination
        public readonly BoolOption ClickToMoveEnabled = new BoolOption("clickToMoveOption");
        /// <summary>
        /// Stores the Speed enum as an int, with 0 (Slow) as the default value.
        /// </summary>
        public readonly IntOption WalkSpeed = new IntOption("walkSpeed", 0);
        public enum Speed
        {
            Slow,
            Medium,
            Fast
        }

        /// <summary>
        /// Example: a stored value of 1 casts to Medium and gives 1.5.
        /// </summary>
        public float WalkSpeedMultiplier => GetWalkSpeedMultiplier((Speed)WalkSpeed.Value);

        private float GetWalkSpeedMultiplier(Speed speed)
        {
            float multiplier;
            switch (speed)
            {
                case Speed.Slow:
                    multiplier = 1f;
                    break;
                case Speed.Medium:
                    multiplier = 1.5f;
                    break;
                case Speed.Fast:
                    multiplier = 1.75f;
                    break;
                // Stored values outside 0–2 fall back to the Slow multiplier of 1.
                default:
                    multiplier = 1f;
                    break;
            }

            return multiplier;
        }
    }
}
