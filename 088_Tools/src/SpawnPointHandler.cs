/*
 * Base component that exposes a serialized spawn point's value and treats the point as safe only
 * when it is the initial one. Subclasses implement Teleport.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

public abstract class SpawnPointHandler : MonoBehaviour, ISpawnPoint, ISafe
{
    [SerializeField]
    private SpawnPoint _spawnPoint;
    public bool IsSafe => _spawnPoint.IsInitial;
    
    public int SpawnPointValue => _spawnPoint.SpawnPointValue;
    
    protected virtual void Awake()
    {
    }
    
    private void CheckIntegrity()
    {
        Debug.Assert(_spawnPoint.SpawnPointValue >= 0, $"Object name: {name}");
    }

    public abstract void Teleport();
}
