/*
 * Shows a tag on proper-noun dictionary entries. It listens to the nearest parent
 * DictionaryEntryDataContainer and, for each entry, hides the tag or sets a localized label and an
 * image material chosen from the entry's category. Japanese names get the name material;
 * prefectures and towns share the other material.
 */
using Localization;
using TMPro;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class DictionaryEntryProperNounTagView : WidgetWithContent
{
    private const string JapaneseNameKey = "OtherTag/JapaneseName";
    private const string TownKey = "OtherTag/Town";
    private const string PrefectureKey = "OtherTag/Prefecture";
    
    [SerializeField] private Material _townPrefectureMaterial;
    [SerializeField] private Material _nameMaterial;

    private Image _image;
    private TMP_Text _text;

    private void Awake()
    {
        // Both lookups take the first matching component among this object and its children, so
        // the label and image must be the first of their kind in that hierarchy.
        _text = GetComponentInChildren<TMP_Text>();
        _image = GetComponentInChildren<Image>();
        GetComponentInParent<DictionaryEntryDataContainer>().Property
            .Subscribe(OnEntryChanged)
            .AddTo(gameObject);
    }

    private void OnEntryChanged(DictionaryEntry entry)
    {
        // A null entry hides the tag, as does any entry that is not a proper noun.
        var show = ShouldShow(entry);
        Show(show);

        if (show)
        {
            var (key, material) = GetTextKey(entry.Category);
            _text.text = new LocalizedString(key);
            _image.material = material;
        }
    }

    private bool ShouldShow(DictionaryEntry entry)
    {
        return entry != null && entry.IsProperNoun();
    }

    private (string, Material) GetTextKey(string category)
    {
        switch (category)
        {
            case "JapaneseProperNouns": return (JapaneseNameKey,_nameMaterial);
            case "PrefectureNames": return (PrefectureKey,_townPrefectureMaterial);
            case "TownNames": return (TownKey,_townPrefectureMaterial);
        }

        // A proper noun whose category matches none of the cases still shows, with the literal "?"
        // as its key and a null material.
        return ("?",null);
    }
}
