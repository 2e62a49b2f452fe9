/*
 * Drives a progress bar from the test container. The fill is the number of distinct finished
 * questions divided by the test's total question count. It is recomputed after each new answer and
 * each test change, and once in Awake for the current state. A missing test or a total of zero
 * shows an empty bar.
 */
using System;
using UITools;
using UniRx;

using UnityEngine;

public class TestProgressBarView : ProgressBarView
{
    TestDataContainer _testData;

    void Awake()
    {
        _testData = GetComponentInParent<TestDataContainer>();

        // Skipping the current value avoids a redundant refresh, since Awake refreshes once at its
        // end.
        _testData.LastAnswer
            .SkipLatestValueOnSubscribe()
            .Subscribe(_ =>
            {
                RefreshView();
            })
            .AddTo(gameObject);

        _testData.CurrentTest
            .SkipLatestValueOnSubscribe()
            .Subscribe(_ =>
            {
                RefreshView();
            })
            .AddTo(gameObject);

        RefreshView();
    }

    void RefreshView()
    {
        LanguageTest test = _testData.CurrentTest.Value;
        if (test == null)
        {
            RefreshView(0, 0);
            return;
        }

        var uniqueQuestionCount = test.GetUniqueQuestionFinishedCount();
        RefreshView(uniqueQuestionCount, test.TotalQuestions);
    }

    void RefreshView(int finishedQuestionCount, int total)
    {
        // For example, 3 finished out of 12 gives 0.25. The float cast keeps integer division from
        // truncating this to 0.
        float progressPercentage = total == 0 ? 0f : (float)finishedQuestionCount / total;
        SetValue(progressPercentage);
    }
}
