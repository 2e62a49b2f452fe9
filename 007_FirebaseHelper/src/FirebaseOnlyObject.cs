/*
 * Unity component that destroys its own GameObject, children included, as soon as that object
 * awakes.
 */
using UnityEngine;

namespace FirebaseHelper
{
    internal sealed class FirebaseOnlyObject : MonoBehaviour
    {
        private void Awake()
        {
            Destroy(gameObject);
        }
    }
}
