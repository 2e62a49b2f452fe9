/*
 * Shows a sprite for the mastery level of the parent container's current entry. It hides the image
 * for null entries and proper nouns. When _showPreviousLevel is set and a point was just earned,
 * it asks for the level with previous set to true instead of the current one.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;

public class DictionaryEntryMasteryPointsDisplayer : BasicImage
{
    [SerializeField] private MultipleSpritesData _spritesData;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField, Tooltip("Show previous level if changed only")] private bool _showPreviousLevel;
    private void Start()
    {
        GetComponentInParent<DictionaryEntryDataContainer>()
        .Property
        .Subscribe(OnDictionaryEntryChanged)
        .AddTo(gameObject);

    }

    private void OnDictionaryEntryChanged(DictionaryEntry dictionaryEntry)
    {
        // Proper nouns never show a mastery sprite.
        if (dictionaryEntry == null || dictionaryEntry.IsProperNoun())
        {
            SetEnable(false);
            return;
        }
        // The saved data may be null; the image is still enabled, and GetMasteryLevel is asked for
        // the non-previous level.
        var data = _wordsDueDate.Get(dictionaryEntry.Key);
        SetEnable(true);

        bool previous = _showPreviousLevel && data != null && data.RecentlyEarntMasteryPoint();
        int points = _wordsDueDate.GetMasteryLevel(dictionaryEntry.Key, previous);
        // The mastery level returned is used directly as the lookup argument for the sprite set.
        SetSprite(_spritesData.GetSprite(points));
    }
}
