namespace Tools.Interfaces
{
	/// <summary>
	/// This interface is to use when implemented class has a word associated to another information,
	/// like CtrlR map with Word/definition.
	/// </summary>
	public interface IKey
	{
		/// <summary>
		/// A read-only key string paired with other data.
		/// </summary>
		string Key { get; }
	}
}
