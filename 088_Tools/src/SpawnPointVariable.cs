using UnityEngine;

namespace Tools
{
    /// <summary>
    /// The spawn point value to use in the next scene, kept in memory across a scene load. Spawn
    /// point values start at 1, so 0 means that no spawn point is asked for.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Variables/Spawn Point")]
    public class SpawnPointVariable : RuntimeVariable<int>
    {
        public const int Undefined = 0;

        public bool IsDefined() => Value != Undefined;

        public void Set(int spawnPointValue) => SetValue(spawnPointValue);

        public void Reset() => SetValue(Undefined);
    }
}
