/*
 * Exposes an email value both directly and as a reactive property, plus a reactive error string
 * and a setter.
 */
using UniRx;

namespace Tools.Interfaces
{
    public interface IEmailInputHandler
    {
        string Email { get; }
        IReadOnlyReactiveProperty<string> EmailProperty { get; }
        IReadOnlyReactiveProperty<string> EmailError { get; }
        void SetEmail(string email);
    }
}
