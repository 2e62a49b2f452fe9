/*
 * Exposes a value of type T alongside a separate SetValue method.
 */
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[UsedImplicitly(ImplicitUseKindFlags.Assign)]
	public interface IStaticDataHolder<T>
	{
		T Value { get; }
		void SetValue(T value);
	}
}
