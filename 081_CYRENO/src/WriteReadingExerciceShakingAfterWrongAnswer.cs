/*
 * Shakes this object through its animator whenever the validator below it reports a wrong answer.
 */
using System;
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ShakingAnimator))]
public class WriteReadingExerciceShakingAfterWrongAnswer : MonoBehaviour
{
    void Start()
    {
        ShakingAnimator animator = GetComponent<ShakingAnimator>();
        // Passing true finds the validator even on an inactive child. The subscription lasts until
        // this GameObject is destroyed.
        GetComponentInChildren<LessonTextExerciceAnswerValidator>(true).OnAnswerGiven
            .Where(r => !r.IsCorrect)
            .Subscribe(_ => animator.Animate())
            .AddTo(gameObject);
    }
}
