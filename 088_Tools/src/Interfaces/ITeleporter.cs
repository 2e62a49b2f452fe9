/*
 * Checks whether a GameObject may be teleported, and teleports it.
 */
using UnityEngine;

namespace Tools.Interfaces
{
    public interface ITeleporter
    {
        bool CanBeTeleported(GameObject target);
        void Teleport(GameObject target);
    }
}
