/*
 * Holds a value of type T, read through Value and replaced with SetValue.
 */
namespace Tools.Interfaces
{
    public interface IStaticDataHolder<T>
    {
        T Value { get; }
        void SetValue(T value);
    }
}
