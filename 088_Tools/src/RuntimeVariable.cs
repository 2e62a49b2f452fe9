/*
 * Base asset for values that exist only while the game runs.
 */
using UnityEngine;

namespace Tools
{
    public abstract class RuntimeVariable<T> : ScriptableObject
    {
        /// <summary>
        /// A private-set auto-property is not serialized by Unity, so it is not saved with the
        /// asset.
        /// </summary>
        public T Value { get; private set; }
        public void SetValue(T value)
        {
            Value = value;
        }
    }
}
