/*
 * Button that ends the running test through the parent TestDataContainer cached in Awake.
 */
using UITools;
using UnityEngine;

public class StopTestButton : BasicButton
{
    private TestDataContainer _testData;

    private void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();
    }

    protected override void ClickAction()
    {
        _testData.FinishTest();
    }
}
