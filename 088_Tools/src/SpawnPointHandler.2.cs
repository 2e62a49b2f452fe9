/*
 * Abstract Unity component that forwards a serialized spawn point's value and initial flag,
 * leaving teleporting to subclasses.
 */
using UnityEngine;
using Tools;
using Tools.Interfaces;

public abstract class SpawnPointHandler : MonoBehaviour, ISpawnPoint, ISafe
{
    [SerializeField] private SpawnPoint _spawnPoint;
    public abstract void Teleport();

    /// <summary>
    /// Reports safe only for the initial spawn point.
    /// </summary>
    public bool IsSafe => _spawnPoint.IsInitial;
    public int SpawnPointValue => _spawnPoint.SpawnPointValue;

    protected virtual void Awake()
    {

    }
    void CheckIntegrity()
    {
        var spawnPointValue = _spawnPoint.SpawnPointValue;
    }
}
