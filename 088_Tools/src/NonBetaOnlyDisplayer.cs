/*
 * Destroys its GameObject on Awake when Utils.IsBeta reports a beta build.
 */
using UnityEngine;

namespace Tools
{
    public class NonBetaOnlyDisplayer : MonoBehaviour
    {
        private void Awake()
        {
            if (Utils.IsBeta())
            {
                Destroy(gameObject);
            }
        }
    }
}
