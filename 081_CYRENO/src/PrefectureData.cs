/*
 * Describes a prefecture as an editor asset: its index, names, main location, map sprites, minimap
 * position and the locations that belong to it. It looks those locations up through the shared
 * location list, which caches them per prefecture. It also builds the prefecture's display name
 * from its stored texts and a dictionary word.
 */
using TextTools;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Geography/Prefecture")]
public class PrefectureData : ScriptableObject
{
    [SerializeField] private int _index;
    [SerializeField] private GameText _prefectureName;
    [SerializeField] private Optional<GameText> _prefectureNameInKana;
    [SerializeField] private LocationData _mainLocation;
    [SerializeField] private SpawnPoint _mainLocationSpawnPoint;
    [SerializeField] private Vector2 _minimapPosition;
    [SerializeField] private Sprite _mapHighlight;
    [SerializeField] private Sprite _prefectureMap;

    [Header("Map")]
    [SerializeField]
    [Tooltip("If true, the prefecture will be visible in the prefecture list in the japan map")]
    private bool _visibleInMapList = true;

    [Header("Other Data")]
    [SerializeField] private WordsSavedDataHolder _wordSaveData;
    [SerializeField] private LocationDataList _gameLocations;
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private bool _isFakePrefecture;
    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;

    public Vector2 MapSize => new Vector2(32, 32);

    public string GetPrefectureNameText(bool withIndex = false, bool withoutStyle = true, bool withKanji = true)
    {
        // The kana name is used only when kanji are turned off and a kana name is set; otherwise
        // the regular name is kept.
        string name = 
            (withKanji || !_prefectureNameInKana.Enabled) ? _prefectureName.GetText() : _prefectureNameInKana.Value.GetText();
        // Fake prefectures get neither the dictionary suffix nor the index prefix. For other
        // prefectures, index 3 turns the suffixed name into "3 - name", and only then are styles
        // removed.
        if (!_isFakePrefecture && _wordSaveData.IsDiscovered("K00082"))
        {
            DictionaryEntry kanji = _dictionary.Get("K00082");
            name += kanji.ToDisplayString(_furiganaSaveData.ShouldHaveFurigana(kanji), false);
        }

        if (withIndex && !_isFakePrefecture)
            name = string.Format("{0} - {1}", _index, name);
        if (withoutStyle)
            name = name.RemoveAllStyles();
        return name;
    }

    public bool IsFakePrefecture => _isFakePrefecture;
    public bool IsVisibleInThePrefectureList() => _visibleInMapList;
    public Vector2 MinimapPosition => _minimapPosition;
    public int Index => _index;
    public Sprite MapHighlight => _mapHighlight;
    public Sprite PrefectureMap => _prefectureMap;
    public LocationData MainLocation => _mainLocation;
    public SpawnPoint MainLocationSpawnPoint => _mainLocationSpawnPoint;
    /// <summary>
    /// An x of 0 or less marks a prefecture without a minimap position.
    /// </summary>
    public bool IsOnMap => _minimapPosition.x > 0;
    public bool HasMap => _prefectureMap != null;

    /// <summary>
    /// Returns null when the location list's cache has no entry for this prefecture.
    /// </summary>
    public LocationData[] Locations => _gameLocations.GetLocationsInPrefecture(this);
}
