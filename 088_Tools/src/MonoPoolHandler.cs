/*
 * Wraps Unity's ObjectPool for scene use. The generic class pools components of type T and the
 * second class pools plain GameObjects. Both instantiate the prefab under _container, activate
 * items on Get and deactivate them on Release. Awake builds the pool, Get and Release pass through
 * to it, and OnDestroy clears it.
 */
using System;
using UnityEngine;
using UnityEngine.Pool;

namespace Tools {
public abstract class MonoPoolHandler<T> : MonoBehaviour where T : MonoBehaviour
{
    [SerializeField] private int _defaultCapacity = 10;
    [SerializeField] private int _maxSize = 50;
    [SerializeField] private T _prefab;
    [SerializeField] private GameObject _container;

    private ObjectPool<T> _pool;

    public GameObject GetContainer() => _container;

    protected virtual void Awake()
    {
        // Collection checks are on, so releasing an item that is already pooled throws
        // InvalidOperationException. Items released while the pool already holds _maxSize are
        // destroyed instead of kept.
        _pool = new ObjectPool<T>(Instanciate, OnTakeFromPool, OnReturnedToPool, OnDestroyPoolObject, true, _defaultCapacity, _maxSize);
    }

    protected virtual void OnDestroy()
    {
        // Clear destroys only the pooled, inactive items through OnDestroyPoolObject; items
        // currently handed out are left alone.
        _pool.Clear();
    }

    public void ReleaseActiveElements()
    {
        // GetComponentsInChildren skips inactive objects by default, so items already back in the
        // pool are not released twice. It also includes a T on the container itself.
        foreach (var active in _container.GetComponentsInChildren<T>())
        {
            _pool.Release(active);
        }
    }

    public T Get()
    {
        return _pool.Get();
    }

    public void Release(T obj)
    {
        _pool.Release(obj);
    }
    
    private T Instanciate()
    {
        return Instantiate(_prefab, _container.transform);
    }

    private void OnDestroyPoolObject(T obj)
    {
        Destroy(obj.gameObject);
    }

    protected virtual void OnTakeFromPool(T obj)
    {
        obj.gameObject.SetActive(true);
    }

    protected virtual void OnReturnedToPool(T obj)
    {
        obj.gameObject.SetActive(false);
    }
}

public class PrefabBasedPoolHandler : MonoBehaviour
{
    [SerializeField] private int _defaultCapacity = 10;
    [SerializeField] private int _maxSize = 50;
    [SerializeField] private GameObject _prefab;
    [SerializeField] private GameObject _container;

    private ObjectPool<GameObject> _pool;

    public GameObject GetContainer() => _container;

    protected virtual void Awake()
    {
        InitPool();
    }
    
    protected virtual void OnDestroy()
    {
        // The pool is null if neither Awake nor Get has run.
        _pool?.Clear();
    }

    public void ReleaseActiveElements()
    {
        // Only direct children are visited, and only the active ones are released.
        foreach (Transform child in _container.transform)
        {
            if(child.gameObject.activeSelf)
                _pool.Release(child.gameObject);
        }
    }

    private void InitPool()
    {
        _pool = new ObjectPool<GameObject>(
            Instanciate,
            OnTakeFromPool,
            OnReturnedToPool,
            OnDestroyPoolObject,
            true,
            _defaultCapacity,
            _maxSize
        );
    }

    public GameObject Get()
    {
        // Builds the pool on demand when Get is called before Awake.
        if (_pool == null) InitPool();
        return _pool.Get();
    }

    public void Release(GameObject obj)
    {
        // An InvalidOperationException from the pool, such as one from releasing an item twice, is
        // ignored.
        try
        {
            _pool.Release(obj);
        }
        catch (InvalidOperationException)
        {
        }
    }

    private GameObject Instanciate()
    {
        return Instantiate(_prefab, _container.transform);
    }

    private void OnDestroyPoolObject(GameObject obj)
    {
        Destroy(obj);
    }

    protected virtual void OnTakeFromPool(GameObject obj)
    {
        obj.SetActive(true);
    }

    protected virtual void OnReturnedToPool(GameObject obj)
    {
        obj.SetActive(false);
    }
}
}
