/*
 * Enum of five device kinds with explicit values 0 through 4.
 */
namespace InputSystemTools
{
    public enum NativeControllers
    {
        Keyboard = 0,
        Gamepad = 1,
        Touch = 2,
        Mouse = 3,
        Pen = 4
    }
}
