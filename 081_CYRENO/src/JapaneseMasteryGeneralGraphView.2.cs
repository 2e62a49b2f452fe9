/*
 * Fills a six-slice pie chart of word mastery each time the object is enabled. GetData and
 * GetMaterials must list the statuses in the same order, because slice i takes value i and
 * material i.
 */
using Graph;
using UnityEngine;

[RequireComponent(typeof(PieChartDataContainer))]
public class JapaneseMasteryGeneralGraphView : MonoBehaviour
{
    [SerializeField]
    private LearningWordsSaveDataHolder _wordsWithDueDate;

    [SerializeField]
    private JapaneseWordDictionary      _wordDictionary;

    [SerializeField]
    private LearningStatusDataLibrary   _library;
    private PieChartDataContainer       _chartData;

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

    private double[] GetData()
    {
        int totalWords      = _wordDictionary.GetUnlockableWordCount();

        int mastered        = _wordsWithDueDate.GetElementsCount(LearningStatus.Mastered, false);
        int difficult       = _wordsWithDueDate.GetElementsCount(LearningStatus.Difficult, false);
        int newWords        = _wordsWithDueDate.GetElementsCount(LearningStatus.New, false);
        int toReviewToday   = _wordsWithDueDate.GetElementsCount(LearningStatus.ToReviewToday, false);
        // Learning is what remains of the saved words after the four counted statuses, and
        // not-discovered is what remains of the unlockable words. For example, 50 saved words with
        // 10 mastered, 5 difficult, 8 new and 7 to review give learning 20, and 200 unlockable
        // words give not-discovered 200 - 50 = 150.
        int learning        = _wordsWithDueDate.Count - mastered - difficult - newWords - toReviewToday;
        int notDiscovered   = totalWords - mastered - learning - difficult - newWords - toReviewToday;

        return new double[] {mastered, learning, difficult, toReviewToday, newWords, notDiscovered};
    }

    private Material[] GetMaterials()
    {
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
