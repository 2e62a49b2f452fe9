/*
 * Contract with one callback, OverridenNavigationAction, that implementers define.
 */
namespace InputSystemTools
{
    public interface IOverrideNavigationAction
    {
        void OverridenNavigationAction();
    }
}
