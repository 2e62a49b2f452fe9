/*
 * Shows its content only while a question is in progress and the DontKnowButtonDuringTests option
 * is on; CombineLatest emits only after both sources have produced a value.
 */
using UITools;
using UniRx;
using UnityEngine;

internal sealed class TestDontKnowButtonDisplayer : WidgetWithContent
{
    private void Start()
    {
        TestDataContainer testDataContainer = GetComponentInParent<TestDataContainer>();
        Observable.CombineLatest(testDataContainer.IsDuringAQuestion, GameOptions.Instance.DontKnowButtonDuringTests.Property,
                (duringQuestion, allowed) => duringQuestion && allowed).
            Subscribe(Show).AddTo(gameObject);
    }
}
