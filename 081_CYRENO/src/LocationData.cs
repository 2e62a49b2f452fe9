/*
 * Describes one place in the game world as an editor asset: its prefecture, its scenes, its square
 * on the map and the lessons, battles, quests and other content found there. Callers read it
 * through properties that return empty arrays instead of null. It can also report which scenes
 * belong to it, where to draw it on the 32-pixel prefecture map, its display name, and its
 * position in the game's progression order based on its lessons.
 */
using System.Linq;
using Achievements;
using FeatureUnlock;
using Minigames;
using PlayFabHelper;
using SceneTools;
using TextTools;
using Tools;
using Tools.Interfaces;
using Tutorial;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Geography/Location")]
public class LocationData : ScriptableObject, ISpawnPoint
{
    [Header("General Data")]
    [SerializeField]
    private string _key;

    [SerializeField] private PrefectureData _prefecture;
    [SerializeField] private GameText _name;
    [SerializeField] private int _indexInPrefecture;
    [SerializeField] private bool _isTown;
    [SerializeField] private bool _isDistrict;
    [Header("Scenes")]
    [SerializeField]
    private SceneReferenceHolder _scene;
    [SerializeField] private SpawnPoint _defaultSpawnPoint;
    [Header("Maps")]
    [SerializeField]
    [Tooltip("Top left position of the square in the map, asesprite coordinate.")]
    private Vector2 _mapPosition;
    [SerializeField]
    [Tooltip("Pixel size of the location (inside borders). If set to 0, will not be visible on the map")]
    private int _sizeOnMap = 1;
    [SerializeField] private bool _hasBorderOnMap = true;
    [Header("Location Content")]
    [SerializeField]
    private Quests.Quest[] _quests;
    [SerializeField] private BattleData[] _battles;
    [SerializeField] private LessonData[] _lessons;
    [SerializeField] private FeatureData[] _features;
    [SerializeField] private MinigameData[] _minigames;
    [SerializeField] private LeaderboardData[] _racingPuzzle;
    [SerializeField] private AchievementData[] _notOptionalAchievements;
    [SerializeField] private TutorialData[] _tutorials;
    [SerializeField] private HankoData[] _hankos;
    [Header("Optional")]
    [SerializeField] private Optional<int> _overridePrefectureIndex;
    [SerializeField] private Optional<SceneReferenceHolder[]> _otherRelatedScenes;
    [Header("Other refs")]
    [SerializeField] private WordsSavedDataHolder _wordSaveData; // For kanji display
    [SerializeField] private JapaneseWordDictionary _dictionary; // For kanji display
    [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;

    public int PrefectureIndex => _overridePrefectureIndex.Enabled ? _overridePrefectureIndex.Value : _prefecture.Index;
    public int IndexInPrefecture => _indexInPrefecture;
    public int SpawnPointValue => _defaultSpawnPoint.SpawnPointValue;
    public string Key => _key;
    /// <summary>
    /// Each content getter returns a new empty array when its field is null, so callers can iterate
    /// without checking for null.
    /// </summary>
    public LessonData[] Lessons => _lessons ?? new LessonData[] { };
    public LeaderboardData[] RacingPuzzles => _racingPuzzle ?? new LeaderboardData[] { };
    public BattleData[] Battles => _battles ?? new BattleData[] { };
    public Quests.Quest[] Quests => _quests ?? new Quests.Quest[] { };
    public FeatureData[] Features => _features ?? new FeatureData[] { };
    public MinigameData[] Minigames => _minigames ?? new MinigameData[] { };
    public TutorialData[] Tutorials => _tutorials ?? new TutorialData[] { };
    public AchievementData[] AchievementsNotOptional => _notOptionalAchievements ?? new AchievementData[] { };
    public HankoData[] Hankos => _hankos ?? new HankoData[] { };

    public bool VisibleOnMap => _sizeOnMap > 0;
    /// <summary>
    /// A border adds one pixel on each side. A size of 1 with a border gives 3, and a size of 0
    /// still gives 2 even though VisibleOnMap is then false.
    /// </summary>
    public int RealSizeOnMap => (_hasBorderOnMap ? 2 : 0) + _sizeOnMap;
    /// <summary>
    /// A location without a main scene counts as in development. GetOrderedLocation skips it, and
    /// IsRelatatedToScene and GetRelatedScenes treat it as having no scenes.
    /// </summary>
    public bool IsInDevelopment => _scene == null;

    public Rect GetMapIndicatorPixelRect()
    {
        int size = RealSizeOnMap;
        // Flips the top-down y from the tooltip's coordinates within the 32-pixel map height, so
        // the rect's y is the square's far edge. For example, position (5, 10) with a real size of
        // 3 gives a 3-by-3 rect at x 5, y 19.
        return new Rect(_mapPosition.x, 32 - _mapPosition.y - size, size, size);
    }

    public bool IsRelatatedToScene(string sceneTag)
    {
        if (_scene == null)
            return false;
        // Checks the main scene's tag first, then any of the optional related scenes.
        // LocationDataList.GetLocationFromSceneTag relies on this to find the location for a
        // loaded scene.
        return _scene.Tag == sceneTag || (_otherRelatedScenes.Enabled && _otherRelatedScenes.Value.Any(s => s.Tag == sceneTag));
    }

    public string GetLocationName(bool allowSuffix = true)
    {
        // Colour and style tags are stripped before any dictionary suffix is added. The town
        // suffix wins when a location is flagged as both a town and a district, and each suffix is
        // added only once its word has been discovered.
        string name = _name.ToString().RemoveAllColors().RemoveAllStyles();
        if (allowSuffix)
        {
            if (_isTown && _wordSaveData.IsDiscovered("K00076"))
            {
                var entry = _dictionary.Get("K00076");
                name += entry.ToDisplayString(_furiganaSaveData.ShouldHaveFurigana(entry), false);
            }
            else if (_isDistrict && _wordSaveData.IsDiscovered("K01051"))
            {
                var entry = _dictionary.Get("K01051");
                name += entry.ToDisplayString(_furiganaSaveData.ShouldHaveFurigana(entry), false);
            }
        }
        return name;
    }

    public PrefectureData Prefecture => _prefecture;
    public SceneReferenceHolder GetMainScene() => _scene;
    public SceneReferenceHolder[] GetRelatedScenes()
    {
        // The main scene always comes first, followed by the related scenes in order. With two
        // related scenes, the array has three entries, and entries 1 and 2 are copied from related
        // indices 0 and 1.
        if (_scene == null)
            return null;
        if (!_otherRelatedScenes.Enabled)
            return new SceneReferenceHolder[] { _scene };

        int count = _otherRelatedScenes.Value.Length + 1;
        SceneReferenceHolder[] scenes = new SceneReferenceHolder[count];
        scenes[0] = _scene; // Default
        for (int i = 1; i < count; i++) // Others
            scenes[i] = _otherRelatedScenes.Value[i-1];
        return scenes;
    }

    public bool IsTown => _isTown;
    public bool IsDistrict => _isDistrict;

    public int GetIndexOrderInGame()
    {
        // Returns -1 when there are no lessons or when none of them implements
        // IPrefectureAndGroup; GetOrderedLocation filters that value out.
        if (_lessons.IsNullOrEmpty())
            return -1;
        var worldwordCapableLesson = _lessons
            .Where(l => l is IPrefectureAndGroup)
            .Cast<IPrefectureAndGroup>();
        if (worldwordCapableLesson.Count() == 0)
            return -1;

        // Word lessons take precedence. With a word lesson at progress index 7 and another lesson
        // at 3, the result is 7; the smallest index among all capable lessons is used only when no
        // word lesson exists.
        int indexINGameWordLesson = int.MaxValue;
        foreach (var lesson in worldwordCapableLesson)
        {
            if (lesson is WordLessonData)
            {
                int index = lesson.GetProgressIndex();
                if (index < indexINGameWordLesson)
                    indexINGameWordLesson = index;
            }
        }
        if (indexINGameWordLesson == int.MaxValue)
            return worldwordCapableLesson.Min(l => l.GetProgressIndex());
        else
            return indexINGameWordLesson;
    }
}
