namespace Tools.Interfaces
{
	public interface ISpawnPoint
	{
		/// <summary>
		/// Value >= 0 req
		/// </summary>
		int SpawnPointValue { get; }
	}
}
