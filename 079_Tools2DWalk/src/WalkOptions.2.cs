/*
 * Lazily created singleton that holds walk settings: a click-to-move flag and a stored speed
 * level, which is cast to Speed and turned into a movement multiplier.
 */
using Tools;

namespace Tools2D.Walk
{
    public class WalkOptions
    {
        public enum Speed
        {
            Slow,
            Medium,
            Fast
        }

        private static WalkOptions _instance = null;
        public static WalkOptions Instance => _instance ?? (_instance = new WalkOptions());
        /// <summary>
        /// The stored int is cast to Speed, so 1 gives Medium and 1.5; any value outside 0 to 2
        /// hits the default arm and gives 1.
        /// </summary>
        public float WalkSpeedMultiplier => GetWalkSpeedMultiplier((Speed) WalkSpeed.Value);
        public readonly BoolOption ClickToMoveEnabled = new BoolOption("clickToMoveOption", false, false);
        public readonly IntOption WalkSpeed = new IntOption("walkSpeed", (int)global::Tools2D.Walk.WalkOptions.Speed.Slow, false);

        private float GetWalkSpeedMultiplier(Speed speed)
        {
            var multiplier = speed switch
            {
                Speed.Slow => 1f,
                Speed.Medium => 1.5f,
                Speed.Fast => 1.75f,
                _ => 1f
            };

            return multiplier;
        }


    }
}
