/*
 * Shakes this object's ShakingAnimator whenever the association handler found among its children,
 * including inactive ones, reports a wrong pairing.
 */
using UITools.Animation;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(ShakingAnimator))]
public class AssociationExerciceScreenShakingFeedbackAfterWrongAnswer : MonoBehaviour
{
    private void Awake()
    {
        var animator = GetComponent<ShakingAnimator>();

        GetComponentInChildren<AssociationExerciceAssociationHandler>(true).OnAssociationDone
            .Where(r => !r.IsCorrect)
            .Subscribe(_ => animator.Animate())
            .AddTo(gameObject);
    }
}
