/*
 * String constants naming the touch, gamepad and keyboard-and-mouse binding groups.
 */
namespace InputSystemTools
{
    public static class BindingGroups
    {
        public const string Touch = "Touch";
        public const string Gamepad = "Gamepad";
        public const string Keyboard = "Keyboard&Mouse";
    }
}
