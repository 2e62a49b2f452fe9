/*
 * Holds the editor-configured settings for one battle as an asset: its key, NPC, prefecture and
 * word groups, test config, music, optional flag and dialogue texts. The getters expose the
 * serialized fields read-only, and a few values are derived from nested data.
 */
using Tools;
using Tools2D.NPC;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(menuName = "Scriptables/Battle/Battle")]
public class BattleData : ScriptableObject
{
    public const int DefaultScore = 1000;

    public NPCData NpcData => _npcData;
    public BattleTestConfigData TestConfig => _testConfig;
    public AssetReferenceAudio MusicRef => _musicRef;
    public string IntroductionText => _introductionText;

    /// <summary>
    /// Victory text is index 0 of _endDialogues and defeat text is index 1, so the array needs at
    /// least two entries.
    /// </summary>
    public string VictoryText => _endDialogues[0];
    public string DefeatText => _endDialogues[1];
    public int Prefecture => _prefecture;
    public int[] Groups => _groups;
    public string Key => _key;
    /// <summary>
    /// Read through the test config, so _testConfig must be assigned before this is used.
    /// </summary>
    public Material BackgroundMaterial => _testConfig.BackgroundMaterial;

    public int GroupMax
    {
        get
        {
            // With groups {2, 5, 3} this returns 5, and a null or empty array yields 99.
            if (!_groups.IsNullOrEmpty())
            {
                return Groups.Max();
            }
            return 99;
        }
    }

    public bool IsOptional => _isOptional;

    [SerializeField]
    [Tooltip("Unique identifier of the battle")]
    private string _key;

    [Tooltip("NPC related to this battle")]
    [SerializeField]
    private NPCData _npcData;
    [SerializeField]
    private int _prefecture;
    [SerializeField]
    [Tooltip("Leave empty to test all the words of the prefecture")]
    private int[] _groups;
    [Tooltip("Settings for the test config")]
    [SerializeField]
    private BattleTestConfigData _testConfig;

    [Header("Other Configs")]
    [SerializeField]
    private AssetReferenceAudio _musicRef;
    [SerializeField]
    private bool _isOptional;

    [Header("Dialogues")]
    [SerializeField]
    private GameText _introductionText;
    [SerializeField]
    [Tooltip("Victory and defeat. Put array because of an Unity issue limiting the custom drawer to two of the same types for now. Since update to 2022.3.61f1")]
    private GameText[] _endDialogues;
}
