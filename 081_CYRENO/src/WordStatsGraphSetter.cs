/*
 * Draws the mastery graph for the word selected in the parent word list, or for all saved words
 * when none is selected. Each selection change clears the axis and redraws it. The no-data object
 * is shown when there is nothing to plot.
 */
using System;
using System.Linq;
using Graph;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AxisDataContainer))]
public class WordStatsGraphSetter : MonoBehaviour
{
    private const float MasteryLineThickness = 5;
    private const float GraphThickness = 5;
    private const bool MaxMasteryLineIsForAllWords = false;
    
    [SerializeField]
    private Color _masteryLineColor;

    [SerializeField]
    private Color _progressLineColor;

    [SerializeField]
    private GameObject _noDataObject;

    [SerializeField]
    private LearningWordsSaveDataHolder _learningData;

    [SerializeField]
    private SRSData _srs;

    private AxisDataContainer _axis;

    private WordListDataContainer _wordListData;
    private readonly SerialDisposable _disposable = new SerialDisposable();

    private void Awake()
    {
        _disposable.AddTo(gameObject);
        _axis = GetComponent<AxisDataContainer>();
        _wordListData = GetComponentInParent<WordListDataContainer>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _wordListData.SelectedWord.Subscribe(RefreshGraph);
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshGraph(DictionaryEntry selectedWord)
    {
        _axis.Axis.Clear();

        if (selectedWord != null)
        {
            WordToLearn word = _learningData.Get(selectedWord.Key);

            // A selected word with no saved learning data gets only the no-data object, and the
            // axis stays empty.
            if (word == null)
            {
                _noDataObject.SetActive(true);
                return;
            }
            
            DisplayLineChartForWord(word);
        }
        else
        {
            DisplayLineChartForAllWords();
        }
    }

    private void DisplayLineChartForWord(WordToLearn word)
    {
        _noDataObject.SetActive(word.IsNew());
        
        if (word.IsNew())
        {
            return;
        }

        // Dates and points are both one entry longer than the review history. The series starts at
        // the discovery date with mastery 0, then adds one point per review, so two reviews at 1.0
        // and 2.5 plot 0, 1.0 and 2.5.
        var reviewHistory = word.GetReviewHistory();
        var dates = new[] { word.DiscoveredDate }.Concat(reviewHistory.Select(d => d.Date)).ToArray();
        var points = new double[] { 0 }.Concat(reviewHistory.Select(d => (double) d.FloatMasteryLevel)).ToArray();
        // The horizontal line marks the highest mastery level that a single word can reach.
        _axis.Axis.HLine(_srs.MaxMasteryLevel, _masteryLineColor, MasteryLineThickness);
        _axis.Axis.LineChart(dates, points, _progressLineColor, GraphThickness);
    }

    private void DisplayLineChartForAllWords()
    {
        var totalProgress = _learningData.GetTotalMasteryProgress();
        var dates = totalProgress.Item1;
        var points = totalProgress.Item2;
        bool showGraph = !dates.IsNullOrEmpty();
        _noDataObject.SetActive(!showGraph);

        if (showGraph)
        {
            int wordCount = _learningData.Count;
            // The ceiling scales with the word count. For example, 40 saved words and a maximum
            // level of 5 put the line at 200, and the summed progress from GetTotalMasteryProgress
            // is drawn against it.
            _axis.Axis.HLine(wordCount * _srs.MaxMasteryLevel, _masteryLineColor, MasteryLineThickness);
            _axis.Axis.LineChart(dates, points, _progressLineColor, GraphThickness);
        }
    }
}
