/*
 * Holds a password being entered: its observable value and error, current value, and a setter.
 */
using JetBrains.Annotations;
using UniRx;

namespace Tools.Interfaces
{
	[Injected]
	public interface IPasswordInputHandler
	{
		IReadOnlyReactiveProperty<string> PasswordProperty { get; }
		IReadOnlyReactiveProperty<string> PasswordError { get; }
		string Password { get; }
		void SetPassword(string password);
	}
}
