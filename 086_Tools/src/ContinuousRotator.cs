/*
 * Spins the object about its local z axis at a set number of degrees per second.
 */
using UnityEngine;

namespace Tools
{
    public class ContinuousRotator : MonoBehaviour
    {
        [SerializeField] float _degreePerSecond;

        void Update()
        {
            transform.Rotate(Vector3.forward, _degreePerSecond * Time.deltaTime);
        }
    }
}
