/*
 * Replays all serialized animators each time the parent boolean container's property emits,
 * whatever the value.
 */
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class KanaChartListAnimationView : MonoBehaviour
{
    [SerializeField]
    private BasicAnimator[] _animators;

    private void Start()
    {
        GetComponentInParent<Tools.ReactiveBoolDataContainer>()
                .Property.Subscribe(_ => TriggerAnimation())
                .AddTo(gameObject);
    }

    private void TriggerAnimation()
    {
        _animators.ForEach(a => a.Animate());
    }
}
