/*
 * Hides its GameObject while the TargetFollowWalkerAI above it reports following, and shows it
 * again otherwise, including during a pause.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    internal sealed class ObjectDisablerDuringFollow : MonoBehaviour
    {
        private void Start()
        {
            var walkerWalker = GetComponentInParent<TargetFollowWalkerAI>();
            walkerWalker.IsFollowingProperty.Subscribe(isFollowing => gameObject.SetActive(!isFollowing))
                .AddTo(gameObject);
        }
    }
}
