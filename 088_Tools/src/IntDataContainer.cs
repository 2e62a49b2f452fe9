/*
 * Holds an int filled by Unity serialization and exposes it read-only.
 */
using UnityEngine;

namespace Tools
{
    public sealed class IntDataContainer
    {
        [SerializeField]
        private int _value;
        public int Value => _value;
    }
}
