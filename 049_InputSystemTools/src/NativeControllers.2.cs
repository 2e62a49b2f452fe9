/*
 * Kinds of input device, with Mouse and Pen listed separately from Touch.
 */
namespace InputSystemTools
{
    public enum NativeControllers
    {
        Keyboard,
        Gamepad,
        Touch,
        Mouse,
        Pen
    }
}
