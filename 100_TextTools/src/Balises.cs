/*
 * Shared tag constants: an animation tag name and the pause marker string.
 */
namespace TextTools
{
    public static class Balises
    {
        public const string AnimationTag = "anim";
        public const string Pause = "<pause>";
    }
}
