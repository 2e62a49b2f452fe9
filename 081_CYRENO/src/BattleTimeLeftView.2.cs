/*
 * Mirrors the parent battle timer's remaining fraction on the sibling progress bar and makes the
 * bar flicker when time runs low.
 */
using Tools;
using Tools.Interfaces;
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(IProgressBar))]
public class BattleTimeLeftView : MonoBehaviour
{
    [SerializeField]
    private float _flickerThreshold = 0.2f;

    [SerializeField]
    private CanvasContinuousFadeAnimator _fadeAnimator;

    private IProgressBar _progressBar;
    
    private void Awake()
    {
        _progressBar = GetComponent<IProgressBar>();
    }

    private void Start()
    {
        GetComponentInParent<BattleTimer>().TimeLeftPrc
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(float prc)
    {
        _progressBar.SetValue(prc);
        
        // Below the threshold the flicker starts. Between the threshold and full it keeps its
        // current state, so only a refill to about 1 stops the flicker and restores full alpha.
        if (prc < _flickerThreshold)
        {
            _fadeAnimator.StartAnimationIfNeeded();
        }
        else if(prc.IsAlmostEqualTo(1))
        {
            _fadeAnimator.StopAnimation();
            _fadeAnimator.ResetAlphaToOne();
        }
    }
}
