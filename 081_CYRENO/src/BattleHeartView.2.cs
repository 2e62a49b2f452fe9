/*
 * Shows a heart by activating it and playing its scale animation. Hides it either by reversing the
 * animation and deactivating when that finishes, or by deactivating at once.
 */
using UnityEngine;
using UITools.Animation;
using DG.Tweening;

public class BattleHeartView : MonoBehaviour
{
    private ScaleAnimator _scaleAnimator;

    private void Awake()
    {
        _scaleAnimator = GetComponent<ScaleAnimator>();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        _scaleAnimator.Animate();
    }

    public void Hide(bool withAnimation = true)
    {
        if (withAnimation)
        {
            _scaleAnimator.ReverseAnimate(() => gameObject.SetActive(false));
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
