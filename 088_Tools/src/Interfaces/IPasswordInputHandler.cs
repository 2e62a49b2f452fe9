/*
 * Matches the email handler's shape for passwords: a reactive value, a reactive error string, a
 * plain getter and a setter.
 */
using UniRx;

namespace Tools.Interfaces
{
    public interface IPasswordInputHandler
    {
        IReadOnlyReactiveProperty<string> PasswordProperty { get; }
        IReadOnlyReactiveProperty<string> PasswordError { get; }
        string Password { get; }
        void SetPassword(string password);
    }
}
