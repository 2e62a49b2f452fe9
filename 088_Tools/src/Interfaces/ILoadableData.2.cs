using JetBrains.Annotations;

namespace Tools.Interfaces
{
	/// <summary>
	/// Use this interface if your class needs to load Data or to export Data
	/// </summary>
	[Injected]
	public interface ILoadableData<T>
	{
		/// <summary>
		/// Load from serialized data
		/// </summary>
		void Load(T serializedData);

		/// <summary>
		/// Export to serializable data
		/// </summary>
		T ToSerializableData();
	}
}
