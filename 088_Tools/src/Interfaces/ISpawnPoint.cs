/*
 * Exposes a read-only integer through the SpawnPointValue property.
 */
namespace Tools.Interfaces
{
    public interface ISpawnPoint
    {
        int SpawnPointValue { get; }
    }
}
