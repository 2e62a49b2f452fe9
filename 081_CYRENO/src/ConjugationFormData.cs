/*
 * Editor-created asset describing one conjugation form: its tag, names, politeness, flags for
 * contracted and dictionary form, and an ordered list of categories in which the first weighs
 * most. The categories supply both the table label, taken from the last one, and a numeric sort
 * key. Tooltip text comes first from a matching per-type override, then from a general optional
 * text.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Conjugation/Conjugation Form Data")]
public class ConjugationFormData : ScriptableObject
{
    [Serializable]
    private class OverrideAdditionalInformation
    {
        public ConjugableEntryType       EntryType;
        [CanBeNull]
        public ConjugableEntryCategory Category;
        [CanBeNull]
        public GameText               Text;
    }
    
    private const int MaxDisplayOrderMultiplier = 100000;
    
    [SerializeField] private string   _tag;
    [SerializeField] private GameText _fullName;
    [SerializeField] private bool     _isDictionaryForm;
    [SerializeField] private bool     _isContracted;
    
    [SerializeField]
    [Tooltip("For edge cases, will override the previous one is the conditions are met")]
    private OverrideAdditionalInformation[] _overrideAdditionalInformation;

    [SerializeField] private PolitnessLevel       _politness;
    [SerializeField] private ConjugationFormCategory[] _categories;

    [Header("Optionals")]
    [SerializeField]
    [Tooltip("Tag by default, override if different")]
    private Optional<string> _audioTag;
    [SerializeField] private Optional<GameText> _otherName;
    [SerializeField] private Optional<GameText> _complementaryInformation;

    public PolitnessLevel Politness => _politness;
    public bool IsContracted => _isContracted;
    public string Tag => _tag;
    /// <summary>
    /// An enabled audio tag replaces Tag; otherwise audio files share the form's Tag.
    /// </summary>
    public string AudioTag => _audioTag.Enabled ? _audioTag.Value : _tag;
    
    public bool IsDictionaryForm => _isDictionaryForm;

    /// <summary>
    /// Uses the last category's title, so the form needs at least one category.
    /// </summary>
    public string TableDisplayName
        => _categories[_categories.Length - 1].Title;

    /// <summary>
    /// Each category adds its DisplayOrder at one decimal place, starting at 100000. For example,
    /// orders [2, 5, 1] give 200000 + 50000 + 1000 = 251000. The multiplier reaches 0 after six
    /// categories, so a seventh adds nothing, and an order of 10 or more spills into the digit of
    /// the level above.
    /// </summary>
    public int GetDisplayOrder()
    {
        int displayOrder = 0;
        int multiplier = MaxDisplayOrderMultiplier;
        for (int i = 0; i < _categories.Length; i++)
        {
            displayOrder += _categories[i].DisplayOrder * multiplier;
            multiplier /= 10;
        }

        return displayOrder;
    }
    /// <summary>
    /// With another name enabled the result is "FullName | OtherName"; otherwise it is the full
    /// name alone.
    /// </summary>
    public string      FullText   => _otherName.Enabled ? _fullName + " | " + _otherName.Value : (string)_fullName;

    /// <summary>
    /// The first override matching both type and category wins, and its null Text gives an empty
    /// string without falling back to the general text. With no match, the complementary text is
    /// used if enabled, and an empty string otherwise.
    /// </summary>
    public string GeAdditionalInformation(ConjugableEntryType type, ConjugableEntryCategory category)
    {
        var overrideAdditionalInformation = _overrideAdditionalInformation.FirstOrDefault(
            d => d.EntryType == type && d.Category == category
        );
        return overrideAdditionalInformation == null
            ? _complementaryInformation.Enabled ? _complementaryInformation.Value : string.Empty
            : overrideAdditionalInformation.Text ?? string.Empty;
    }

    /// <summary>
    /// True only when the override or general lookup yields a non-empty text.
    /// </summary>
    public bool        HasTooltip(ConjugableEntryType type, ConjugableEntryCategory category)
         => !string.IsNullOrEmpty(
             GeAdditionalInformation(type, category)
         );
    public ConjugationFormCategory[] Categories => _categories;
}
