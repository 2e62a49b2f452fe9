/*
 * Each time the sibling list container raises OnInitDone, collects the distinct school grades,
 * frequency ratings and stroke counts in the full, unfiltered list. Filter toggles can then hide
 * options that no kanji has. All three values stay null until the first list arrives.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(KanjiListDataContainer))]
public class KanjidexExistingFilterDataContainer : MonoBehaviour
{
    private readonly ReactiveProperty<string[]> _existingSchoolGrades = new ReactiveProperty<string[]>();
    private readonly ReactiveProperty<int[]> _existingFrequencies = new ReactiveProperty<int[]>();
    private readonly ReactiveProperty<int[]> _existingStrokeCounts = new ReactiveProperty<int[]>();

    public IReadOnlyReactiveProperty<string[]> ExistingSchoolGrades => _existingSchoolGrades;
    public IReadOnlyReactiveProperty<int[]> ExistingFrequencies => _existingFrequencies;
    public IReadOnlyReactiveProperty<int[]> ExistingStrokeCounts => _existingStrokeCounts;

    private void Awake()
    {
        // OnInitDone carries the full list, so the options do not shrink as filters are applied.
        GetComponent<KanjiListDataContainer>().OnInitDone.Subscribe(OnKanjiListInit).AddTo(gameObject);
    }

    private void OnKanjiListInit(KanjiModel[] entries)
    {
        InitPossibleFiltersData(entries);
    }

    private void InitPossibleFiltersData(KanjiModel[] entries)
    {
        // Grades are sorted with the default string order, so every digit grade comes before the J
        // grades.
        _existingSchoolGrades.Value =
            entries.Select(k => k.KanjiEntry.SchoolGrade).Distinct().OrderBy(k => k).ToArray();
        // Frequencies and stroke counts are not sorted; they keep the order in which they first
        // appear.
        _existingFrequencies.Value = entries.Select(k => k.KanjiEntry.FrequencyInt).Distinct().ToArray();
        _existingStrokeCounts.Value = entries.Select(k => k.KanjiEntry.Stroke).Distinct().ToArray();
    }
}
