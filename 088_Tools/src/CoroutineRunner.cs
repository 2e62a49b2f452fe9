/*
 * Gives code that has no MonoBehaviour of its own a component to start coroutines on; they stop if
 * this object is destroyed or deactivated.
 */
using System.Collections;

namespace Tools {
using UnityEngine;

[AssetPath("Singletons/CoroutineRunner")]
public class CoroutineRunner : SingletonFromAsset<CoroutineRunner>
{
    public void RunCoroutine(IEnumerator coroutine)
    {
        StartCoroutine(coroutine);
    }
}
}
