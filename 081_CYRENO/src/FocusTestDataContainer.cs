using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using TextTools;
using UniRx;
using UnityEngine;

/// <summary>
/// Contains all data required to configure and initiate a Focus Test.
/// </summary>
public class FocusTestDataContainer : MonoBehaviour
{

    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    [Header("Test Types")]
    [SerializeField] private FocusTestType _defaultTestType;
    [SerializeField] private FocusTestType _conjugationTestType;

    [Header("Conjugable types")]
    [SerializeField] private ConjugableEntryType _verb;
    [SerializeField] private ConjugableEntryType _iAdjectives;
    [SerializeField] private ConjugableEntryType _naAdjective;
    [SerializeField] private ConjugableEntryType _desu;

    private readonly ReactiveProperty<FocusTestType> _testTypeProperty = new();
    private readonly ReactiveProperty<ConjugableEntryType> _conjugableTypeProperty = new();
    /// <summary>
    /// Selected forms in the order they were added; AddConjugationForm keeps each list free of
    /// duplicates.
    /// </summary>
    private readonly List<UnlockableConjugationForm> _originConjugationForms = new();
    private readonly List<UnlockableConjugationForm> _destinationConjugationForms = new();
    private readonly Subject<Unit> _onConjugationFormSelectionChanged = new();

    /// <summary>
    /// Dictionary key of the sample word used to show each conjugable type's forms; filled once in
    /// Awake.
    /// </summary>
    private readonly Dictionary<ConjugableEntryType, string> _examplePerTypeKeys = new();
    /// <summary>
    /// Whether the sample word of each type has been discovered; rebuilt on every OnEnable so
    /// unlocks made while disabled are picked up.
    /// </summary>
    private readonly Dictionary<ConjugableEntryType, bool> _conjugationTypeAvailabilityDict = new();
    
    private readonly ReactiveProperty<bool> _isCurrentTestSettingValidProperty = new();

    public IReadOnlyReactiveProperty<FocusTestType> TestTypeProperty => _testTypeProperty;
    public IReadOnlyReactiveProperty<ConjugableEntryType> ConjugableTypeProperty => _conjugableTypeProperty;
    public IEnumerable<UnlockableConjugationForm> OriginConjugationForms => _originConjugationForms;
    public IEnumerable<UnlockableConjugationForm> DestinationConjugationForms => _destinationConjugationForms;
    public IObservable<Unit> OnConjugationFormSelectionChanged => _onConjugationFormSelectionChanged;
    public IReadOnlyReactiveProperty<bool> IsCurrentTestSettingValidProperty => _isCurrentTestSettingValidProperty;

    private void Awake()
    {
        // Must run before any GetExempleText call, which indexes this dictionary and throws for a
        // type that has no key.
        InitWordExempleDictionary();
        // Picks the default type before OnEnable computes validity, so the first validity check
        // sees a real test type.
        SetTestType(_defaultTestType);
    }

    private void OnEnable()
    {
        // Availability is refreshed before validity, since the validity check reads the
        // availability table.
        RefreshEntriesAvailibility();
        RefreshTestSettingsValidity();
    }

    private void InitWordExempleDictionary()
    {
        // The same keys are checked for discovery in RefreshEntriesAvailibility; changing one here
        // without the other makes the example and the unlock state use different words.
        _examplePerTypeKeys[_verb]         = "K00048";
        _examplePerTypeKeys[_iAdjectives]  = "K00191";
        _examplePerTypeKeys[_naAdjective]  = "K00111";
        _examplePerTypeKeys[_desu]         = "K00001";
    }

    private void RefreshEntriesAvailibility()
    {
        _conjugationTypeAvailabilityDict[_verb]        = _wordSavedData.IsDiscovered("K00048");
        _conjugationTypeAvailabilityDict[_iAdjectives] = _wordSavedData.IsDiscovered("K00191");
        _conjugationTypeAvailabilityDict[_naAdjective] = _wordSavedData.IsDiscovered("K00111");
        _conjugationTypeAvailabilityDict[_desu]        = _wordSavedData.IsDiscovered("K00001");
    }

    /// <summary>
    /// Selects which focus test type will be performed.
    /// </summary>
    /// <param name="testType">
    /// The test type to perform.
    /// </param>
    public void SetTestType(FocusTestType testType)
    {
        // Compared before assigning, because after the assignment the old value is gone. Setting
        // the same type again keeps the current form selections.
        var hasTestTypeChanged = _testTypeProperty.Value != testType;

        _testTypeProperty.Value = testType;

        if (hasTestTypeChanged)
            ResetConjugationFormSelections();

    }

    /// <summary>
    /// Selects which conjugable type will be focused on if test type is conjugation
    /// </summary>
    /// <param name="conjugableType">
    /// The type of words (Verb, Adjective...)
    /// </param>
    public void SetConjugableType(ConjugableEntryType conjugableType)
    {
        // Re-selecting the same conjugable type keeps the chosen forms; any other type clears
        // them, since forms belong to one type.
        var hasTypeChanged = _conjugableTypeProperty.Value != conjugableType;

        _conjugableTypeProperty.Value = conjugableType;

        if (hasTypeChanged)
            ResetConjugationFormSelections();
    }

    private void RefreshTestSettingsValidity()
    {
        _isCurrentTestSettingValidProperty.Value = IsCurrentTestSettingValid();
    }

    /// <summary>
    /// Clear the origin and destination forms for the current test type.
    /// </summary>
    public void ResetConjugationFormSelections()
    {
        // Also fires the change notification and a validity refresh, even when both lists were
        // already empty.
        _originConjugationForms.Clear();
        _destinationConjugationForms.Clear();
        NotifyConjugationFormChanged();
    }

    private void NotifyConjugationFormChanged()
    {
        // Listeners are notified before validity is recomputed, so a subscriber reading
        // IsCurrentTestSettingValidProperty in this callback sees the previous value.
        _onConjugationFormSelectionChanged.OnNext(Unit.Default);
        RefreshTestSettingsValidity();
    }

    /// <summary>
    /// Add a form to origin or destination.
    /// </summary>
    /// <param name="form">
    /// Form to add.
    /// </param>
    /// <param name="isOrigin">
    /// Should it be an origin (<see langword="true"/>) or a destination (<see langword="false"/>)
    /// </param>
    public void AddConjugationForm(UnlockableConjugationForm form, bool isOrigin)
    {
        var targetList = isOrigin ? _originConjugationForms : _destinationConjugationForms;
        // Adding a form that is already selected is a no-op and raises no notification.
        if (targetList.Contains(form)) return;

        targetList.Add(form);
        NotifyConjugationFormChanged();
    }

    /// <summary>
    /// Remove a form to origin or destination.
    /// </summary>
    /// <param name="form">
    /// Form to remove.
    /// </param>
    /// <param name="isOrigin">
    /// Should it be an origin (<see langword="true"/>) or a destination (<see langword="false"/>)
    /// </param>
    public void RemoveConjugationForm(UnlockableConjugationForm form, bool isOrigin)
    {
        var targetList = isOrigin ? _originConjugationForms : _destinationConjugationForms;
        // Removing a form that is not selected is a no-op and raises no notification.
        if (!targetList.Contains(form)) return;

        targetList.Remove(form);
        NotifyConjugationFormChanged();
    }

    /// <summary>
    /// Check whether a form is selected
    /// </summary>
    /// <param name="form">
    /// Form to check
    /// </param>
    /// <param name="isOrigin">
    /// Should it be a selected origin (<see langword="true"/>) or a destination (<see langword="false"/>)
    /// </param>
    public bool IsFormSelected(UnlockableConjugationForm form, bool isOrigin)
    {
        var targetList = isOrigin ? _originConjugationForms : _destinationConjugationForms;
        return targetList.Contains(form);
    }

    private bool IsCurrentTestSettingValid()
    {
        // Only conjugation tests have settings to check; every other test type is always valid.
        if (_testTypeProperty.Value != _conjugationTestType)
            return true;

        // Check if the conjugable type is unlocked
        if (!IsConjugationTypeUnlocked(_conjugableTypeProperty.Value))
            return false;

        // Check if the transition is not from the same form:
        if (_originConjugationForms.Count == 1 &&
            _destinationConjugationForms.Count == 1 &&
            _originConjugationForms[0] == _destinationConjugationForms[0])
            return false;

        // Empty origin or destination lists still count as valid here.
        return true;
    }

    /// <summary>
    /// Check if conjugable type is unlocked
    /// </summary>
    /// <param name="conjugableEntryType">
    /// Type of the conjugable
    /// </param>
    /// <returns>
    /// <see langword="true"/> if a word of this type was discovered, <see langword="false"/> otherwise
    /// </returns>
    public bool IsConjugationTypeUnlocked(ConjugableEntryType conjugableEntryType)
    {
        // A null type, or one not in the availability table (not refreshed yet, or not one of the
        // four serialized types), counts as locked.
        return conjugableEntryType != null
               && _conjugationTypeAvailabilityDict.TryGetValue(conjugableEntryType, out var isUnlocked)
               && isUnlocked;
    }

    /// <summary>
    /// Conjugates the fixed sample word of the form's type; throws if the type has no entry in
    /// _examplePerTypeKeys.
    /// </summary>
    private ConjugatedEntry GetExempleConjugatedEntry(UnlockableConjugationForm form)
    {
        return _dictionary
            .Get(_examplePerTypeKeys[form.ConjugableType])
            .ConjugableEntry
            .GetConjugatedWord(form.Form);
    }

    /// <summary>
    /// Return a string representation of an exemple of the selected form.
    /// </summary>
    /// <param name="form">
    /// The form to show an exemple.
    /// </param>
    public string GetExempleText(UnlockableConjugationForm form)
    {
        var conjugatedEntry = GetExempleConjugatedEntry(form);
        // Wrapped in parentheses, styled as a meaning and made non-breaking so the example stays
        // on one line.
        return $"({((JapaneseWord)conjugatedEntry).ToDisplayString(false, false)})"
            .WithStyle(TextStyle.Meaning)
            .NonBreaking();
    }

}
