/*
 * A scriptable asset giving a spawn point number and whether that point is initial; the
 * positive-value rule in the tooltip is not checked here.
 */
using UnityEngine;

namespace Tools {
[CreateAssetMenu(menuName = "Scriptables/Spawn Point")]
public class SpawnPoint : ScriptableObject, Interfaces.ISpawnPoint
{
    [Tooltip("Dont use 0 or negative values !")]
    [SerializeField]
    private int _spawnPoint = 1;
    public int SpawnPointValue => _spawnPoint;
    [SerializeField]
    private bool _isInitial;
    public bool IsInitial => _isInitial;
    
}
}
