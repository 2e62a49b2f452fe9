/*
 * Contract exposing one read-only flag, UINavigationTargetEnable.
 */
namespace InputSystemTools
{
    public interface IUINavigationTargetEnable
    {
        bool UINavigationTargetEnable { get; }
    }
}
