using UnityEngine;

namespace Tools2D.Direction
{
    /// <summary>
    /// Teleports the object that walks into its trigger collider.
    /// </summary>
    public sealed class DirectionalObjectTeleporterOnTriggerEnter2D : DirectionalObjectTeleporter
    {
        private void OnTriggerEnter2D(Collider2D other)
        {
            Teleport(other.gameObject);
        }
    }
}
