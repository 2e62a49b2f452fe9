/*
 * Round-trips state through type T: Load takes it in, ToSerializableData produces it.
 */
namespace Tools.Interfaces
{
    public interface ILoadableData<T>
    {
        void Load(T serializedData);
        T ToSerializableData();
    }
}
