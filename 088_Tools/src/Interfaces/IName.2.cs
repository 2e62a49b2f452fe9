namespace Tools.Interfaces
{
	/// <summary>
	/// This interface provide Name attribute to compatible objects
	/// </summary>
	public interface IName
	{
		/// <summary>
		/// A read-only name.
		/// </summary>
		public string Name { get; }
	}
}
