// Stand-in for UnityEngine.Pool.ObjectPool<T>: a stack of released objects, created, taken, released
// and destroyed through the caller's functions; beyond maxSize, released objects are destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
	public class ObjectPool<T> : IDisposable where T : class
	{
		private readonly Stack<T> _inactive;
		private readonly Func<T> _createFunc;
		private readonly Action<T> _actionOnGet;
		private readonly Action<T> _actionOnRelease;
		private readonly Action<T> _actionOnDestroy;
		private readonly bool _collectionCheck;
		private readonly int _maxSize;

		public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null,
			bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
		{
			if (maxSize <= 0)
				throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
			_inactive = new Stack<T>(defaultCapacity);
			_createFunc = createFunc ?? throw new ArgumentNullException(nameof(createFunc));
			_actionOnGet = actionOnGet;
			_actionOnRelease = actionOnRelease;
			_actionOnDestroy = actionOnDestroy;
			_collectionCheck = collectionCheck;
			_maxSize = maxSize;
		}

		public int CountAll { get; private set; }
		public int CountInactive => _inactive.Count;

		public T Get()
		{
			T element;
			if (_inactive.Count == 0)
			{
				element = _createFunc();
				CountAll++;
			}
			else
				element = _inactive.Pop();
			_actionOnGet?.Invoke(element);
			return element;
		}

		public void Release(T element)
		{
			if (_collectionCheck && _inactive.Count > 0 && _inactive.Contains(element))
				throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
			_actionOnRelease?.Invoke(element);
			if (CountInactive < _maxSize)
				_inactive.Push(element);
			else
			{
				CountAll--;
				_actionOnDestroy?.Invoke(element);
			}
		}

		public void Clear()
		{
			if (_actionOnDestroy != null)
				foreach (var item in _inactive)
					_actionOnDestroy(item);
			_inactive.Clear();
			CountAll = 0;
		}

		public void Dispose() => Clear();
	}
}
