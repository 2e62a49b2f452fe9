/*
 * Fills a pie chart with word counts per learning status each time the view is enabled. GetData
 * and GetMaterials build parallel arrays whose positions must match, so slice i is drawn with
 * material i.
 */
using Graph;
using UnityEngine;

/// <summary>
/// View showing the global mastering of japanese words.
/// </summary>
[RequireComponent(typeof(PieChartDataContainer))]
public class JapaneseMasteryGeneralGraphView : MonoBehaviour
{
    [SerializeField]
    private LearningWordsSaveDataHolder _wordsWithDueDate;
    [SerializeField]
    private JapaneseWordDictionary _wordDictionary;
    [SerializeField]
    private LearningStatusDataLibrary _library;

    private PieChartDataContainer _chartData;

    private void Awake()
    {
        _chartData = GetComponent<PieChartDataContainer>();
    }

    private void OnEnable()
    {
        RefreshView();
    }

    private void RefreshView()
    {
        _chartData.SetData(GetData(), GetMaterials());
    }

    /// <summary>
    /// Learning is the saved word count minus the four directly counted statuses. Not discovered is
    /// the unlockable total minus all five. For example, total 100, saved 40, mastered 10,
    /// difficult 5, new 3 and to-review 7 give learning 15 and not discovered 60.
    /// </summary>
    private double[] GetData()
    {
        int total = _wordDictionary.GetUnlockableWordCount();
        int mastered = _wordsWithDueDate.GetElementsCount(LearningStatus.Mastered, false);
        int difficult = _wordsWithDueDate.GetElementsCount(LearningStatus.Difficult, false);
        int @new = _wordsWithDueDate.GetElementsCount(LearningStatus.New, false);
        int @toReview = _wordsWithDueDate.GetElementsCount(LearningStatus.ToReviewToday, false);
        int learning = _wordsWithDueDate.Count - mastered - difficult - @new - @toReview;
        int notDiscovered = total - mastered - learning - difficult - @new - @toReview;
        // This order (mastered, learning, difficult, to review, new, not discovered) must stay
        // aligned with GetMaterials.
        return new double[]
        {
            mastered, learning, difficult, @toReview, @new, notDiscovered
        };
    }

    private Material[] GetMaterials()
    {
        // Must list statuses in the same order as GetData so each slice gets its own material.
        return new Material[]
        {
            _library.GetMaterial(LearningStatus.Mastered), 
            _library.GetMaterial(LearningStatus.Learning),
            _library.GetMaterial(LearningStatus.Difficult),
            _library.GetMaterial(LearningStatus.ToReviewToday),
            _library.GetMaterial(LearningStatus.New),
            _library.GetMaterial(LearningStatus.NotDiscovered)
        };
    }
}
