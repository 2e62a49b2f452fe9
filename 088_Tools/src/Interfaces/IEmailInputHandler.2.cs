/*
 * Holds an email being entered: its current value, observable value and error, plus a setter.
 */
using JetBrains.Annotations;
using UniRx;

namespace Tools.Interfaces
{
	[Injected]
	public interface IEmailInputHandler
	{
		string Email { get; }
		IReadOnlyReactiveProperty<string> EmailProperty { get; }
		IReadOnlyReactiveProperty<string> EmailError { get; }
		void SetEmail(string email);
	}
}
