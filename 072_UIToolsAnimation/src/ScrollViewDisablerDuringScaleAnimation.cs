/*
 * Turns off the ScrollRect while the nearest ScaleAnimator on this object or a parent reports
 * IsAnimating. When scaling ends, it refreshes a RecyclingListView on the same object if there is
 * one. The subscription ends with this GameObject.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UITools.Animation
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollViewDisablerDuringScaleAnimation : MonoBehaviour
    {
        void Awake()
        {
            ScrollRect scroll = GetComponent<ScrollRect>();
            RecyclingListView rv = GetComponent<RecyclingListView>();

            GetComponentInParent<ScaleAnimator>().IsAnimating
                .Subscribe(isAnimating =>
                {
                    scroll.enabled = !isAnimating;

                    if (rv != null && !isAnimating)
                    {
                        rv.Refresh();
                    }
                })
                .AddTo(gameObject);
        }
    }
}
