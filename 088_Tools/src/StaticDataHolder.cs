/*
 * Base asset for a value serialized with the asset and readable through IStaticDataHolder.
 */
using UnityEngine;
using Tools.Interfaces;

namespace Tools
{
    public abstract class StaticDataHolder<T> : ScriptableObject, IStaticDataHolder<T>
    {
        [SerializeField] private T _value;

        public T Value => _value;
        /// <summary>
        /// Converting a null holder throws, because it reads d.Value.
        /// </summary>
        public static implicit operator T(StaticDataHolder<T> d) => d.Value;

        public void SetValue(T value)
        {
            _value = value;
        }
    }
}
