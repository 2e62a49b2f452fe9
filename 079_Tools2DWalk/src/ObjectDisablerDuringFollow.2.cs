using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    /// <summary>
    /// Disable object tree during follow, enable when stop
    /// </summary>
    internal sealed class ObjectDisablerDuringFollow : MonoBehaviour
    {
        private void Start()
        {
            // Hidden while following and shown when following stops; a TargetFollowWalkerAI must
            // be on this object or a parent.
            GetComponentInParent<TargetFollowWalkerAI>().
                IsFollowingProperty.
                Subscribe(isFollowing => gameObject.SetActive(!isFollowing)).
                AddTo(gameObject);
        }
    }
}
