/*
 * Stores a target GameObject set through SetTarget and read back through Target.
 */
using UnityEngine;

namespace Tools.Interfaces
{
    public interface ITargetSetter
    {
        GameObject Target { get; }
        void SetTarget(GameObject target);
    }
}
