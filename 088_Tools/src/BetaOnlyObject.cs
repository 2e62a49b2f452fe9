/*
 * Destroys its GameObject on Awake unless Utils.IsBeta reports a beta build.
 */
using UnityEngine;

namespace Tools
{
    public class BetaOnlyObject : MonoBehaviour
    {
        private void Awake()
        {
            if (!Utils.IsBeta())
            {
                Destroy(gameObject);
            }
        }
    }
}
