/*
 * A component that exposes one ScriptableObject of type T assigned in the Inspector.
 */
using UnityEngine;

namespace Tools {
public abstract class ScriptableDataContainer<T> : MonoBehaviour where T : ScriptableObject
{
    [SerializeField] 
    private T _data;

    public T GetData()
    {
        return _data;
    }
}
}
