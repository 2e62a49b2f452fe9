/*
 * Brings an older player save up to the current format by running a chain of version steps over
 * the files in one save directory. VersioningProcess calls every step in ascending version order.
 * Each step compares the save's version with its own threshold and returns at once if the save is
 * already that new. Otherwise it uses the serialized holder objects to read, patch and write back
 * quests, lessons, conjugation forms, features, achievements, badges, scene and position data and
 * changelog entries. Steps share no state beyond those holders and the save files, so a later step
 * sees what an earlier one wrote, and asset references set in the inspector supply the keys each
 * step looks for.
 */
using System.Collections.Generic;
using System.Linq;
using Achievements;
using Achievements.Extensions;
using Badges;
using Changelog;
using Changelog.Extensions;
using FeatureUnlock;
using Inventory;
using Minigames;
using Quests;
using Quests.Extensions;
using SaveSystem;
using SceneTools;
using SceneTools.Extensions;
using Secrets;
using Tools;
using Tools2D;
using Tools2D.Extensions;
using UnityEngine;

namespace Ralvizo
{
    [CreateAssetMenu(menuName = "Scriptables/Save/Versioning")]
    public partial class SaveVersioning : BaseVersioning
    {
        /// <summary>
        /// Each holder reads and writes one kind of saved data under the save directory passed to
        /// it; the version steps go through these holders rather than touching files themselves.
        /// </summary>
        [Header("General Save Containers")]
        [SerializeField] private LessonsSavedDataHolder _lessonSavedData;
        [SerializeField] private QuestSaveDataHolder _questSavedData;
        [SerializeField] private FeaturesSavedDataHolder _featureSavedData;
        [SerializeField] private AchievementSaveDataHolder _achievementSavedData;
        [SerializeField] private HankoSavedDataHolder _hankoSavedData;
        [SerializeField] private MinigameSavedDataHolder _minigameSavedData;
        [SerializeField] private SecretsSavedDataHolder _secretSavedData;
        [SerializeField] private BattleSavedDataHolder _battleSavedData;
        [SerializeField] private SceneTagSaveData _sceneTagSavedData;
        [SerializeField] private ConjugationSaveDataHolder _conjugationSavedData;
        [SerializeField] private BadgesSaveDataHolder _badgeSavedData;
        [SerializeField] private ChangelogSavedDataHolder _changelogSavedData;
        [SerializeField] private ChangelogDataArrayHolder _changelogList;
        [SerializeField] private PlayerPositionSavedDataHolder _playerPositionSavedData;
        [SerializeField] private InventorySaveDataHolder _playerInventory;
        [SerializeField] private LocationSaveDataHolder _locationSavedData;
        
        /// <summary>
        /// The fields below are grouped by the version step that uses them, each header carrying
        /// that step's version number.
        /// </summary>
        [Header("1000600")]
        [SerializeField] private Quest _hokueiQuest;
        [SerializeField] private FuriganaSaveDataHolder _furiganaSaveData;
        [Header("100505")]
        [SerializeField] private LessonData _hirokiLesson;
        [SerializeField] private QuestObjective _gatheredAllChildrenInRoadHokuei;

        [Header("1000500")]
        [SerializeField] private Quest _roadToHokueiQuest;
        [Header("1000408")]
        [SerializeField] private MinigameData _ninjaKana;
        [SerializeField] private BattleData _fatherBattle;
        [Header("1000400")]
        [SerializeField] private Quest _sandMuseumQuest;
        [Header("1000307")]
        [SerializeField] private Quest _marugameCastleQuest;
        [SerializeField] private QuestObjective _marugameMasterLesson;
        [SerializeField] private Quest _konpirasanQuest;
        [Header("1000300")]
        [SerializeField] private Quest _tottoriDunesQuest;
        [SerializeField] private QuestObjective _firstQuestObjectiveOfRoadToKurashiki2;
        [SerializeField] private Quest _roadToKurashiki2Quest;
        [SerializeField] private Quest _roadToKurashiki1Quest;
        [SerializeField] private Quest _kourakuenQuest;
        [SerializeField] private LocationData _roadToKurashiki1Location;
        [SerializeField] private LocationData _roadToKurashiki2Location;
        [SerializeField] private SceneReferenceHolder _roadToKurashiki2Scene;
        [SerializeField] private SceneReferenceHolder _okayamaScene;
        [SerializeField] private BattleData _roadToKurashiki1Battle;
        [Header("1000200")]
        [SerializeField] private Quest _tottoriQuest;
        [Header("1000110")]
        [SerializeField] private BattleData _genBattle;
        [Header("1000100")]
        [SerializeField] private Quest _daisenQuest;
        [Header("1000000")]
        [SerializeField] private Quest _castleQuest;
        [SerializeField] private AchievementData _harmonicaAchievement;
        [SerializeField] private ItemData _harmonica;
        [Header("11000")]
        [SerializeField] private Quest _hinaseQuest;
        [Header("10900")]
        [SerializeField] private Quest _buddhistSchoolQuest;
        [SerializeField] private SceneReferenceHolder _roadToKurashiki;
        [Header("10800")]
        [SerializeField] private Quest _bizenQuest;
        [Header("10700")]
        [SerializeField] private Quest _kibitsuJinjaQuest;
        [SerializeField] private Quest _roadToKibitsuQuest;
        [SerializeField] private ConjugationLessonData _naAdjNegationLesson;
        [SerializeField] private UnlockableConjugationForm _presentPlainNegativeColNaAdj;
        [SerializeField] private UnlockableConjugationForm _presentNegativeFormalColNaAdj;
        [SerializeField] private UnlockableConjugationForm _presentPoliteNegativeCasualColNaAdj;
        [Header("10500")]
        [SerializeField] private FeatureData _focusTestFeature;
        [SerializeField] private LessonData _focusTestBeforeLesson;
        [SerializeField] private SimpleBadgeData _focusTestBadge;
        [Header("10400")]
        [SerializeField] private Quest _kurashikiQuest;
        [SerializeField] private Quest _roadToKurashikiQuest;
        [Header("10200")]
        [SerializeField] private UnlockableConjugationForm _adjectiveNaNounForm;
        [SerializeField] private ConjugationLessonData _naAdjectiveIntroLesson;
        [SerializeField] private AchievementData _secrets5Achievement;
        [Header("10100")]
        [SerializeField] private Quest _vincentLuggage;
        [SerializeField] private Quest _planeToJapan;
        [SerializeField] private HankoData _kagawaHanko;
        [SerializeField] private FeatureData _kanjidexFeature;
        [SerializeField] private MinigameData _ninjaKanaMinigame;
        [SerializeField] private MinigameData _melreRoMinigame;
        [SerializeField] private LessonData _kinokoLesson;
        [SerializeField] private LessonData _longVoyelLesson;
        [SerializeField] private SecretData _realNinjaSecret;
        [SerializeField] private SecretData _valrivioLoveSecret;
        [SerializeField] private BattleData _firstRivalBattle;
        /// <summary>
        /// Forms every player has from the start; several 10100 steps merge these keys into the
        /// saved conjugation list before writing it, so a rewritten list keeps them.
        /// </summary>
        [SerializeField] private UnlockableConjugationForm[] _formsToUnlockFromBegining;
        [SerializeField] private ConjugationLessonData _kagawaMasterLesson;
        [SerializeField] private ConjugationLessonData _dictionaryFormConjugationValrivioLesson;
        [SerializeField] private FeatureData _dictionaryFormFeature;
        [SerializeField] private LessonData _deharimasenLesson;
        [SerializeField] private UnlockableConjugationForm _deharimasenForm;

        /// <summary>
        /// Steps run oldest first and each guards itself. For example, a save at version 10800
        /// skips every step up to Version_10800, whose thresholds are all at or below 10800
        /// (Version_10700's is 10710), and runs each step from Version_10900 on. Steps that touch
        /// the same data, such as the several that rewrite the conjugation list, see each other's
        /// writes in this order.
        /// </summary>
        protected override void VersioningProcess(int saveVersion, int applicationVersion, string saveDirectory)
        {
            Version_10100(saveVersion, saveDirectory);
            Version_10200(saveVersion, saveDirectory);
            Version_10400(saveVersion, saveDirectory);
            Version_10500(saveVersion, saveDirectory);
            Version_10600(saveVersion, saveDirectory);
            Version_10700(saveVersion, saveDirectory);
            Version_10800(saveVersion, saveDirectory);
            Version_10900(saveVersion, saveDirectory);
            Version_11000(saveVersion, saveDirectory);
            Version_1000000(saveVersion, saveDirectory);
            Version_1000015(saveVersion, saveDirectory);
            Version_1000100(saveVersion, saveDirectory);
            Version_1000110(saveVersion, saveDirectory);
            Version_1000200(saveVersion, saveDirectory);
            Version_1000300(saveVersion, saveDirectory);
            Version_1003007(saveVersion, saveDirectory);
            Version_1000400(saveVersion, saveDirectory);
            Version_1000408(saveVersion, saveDirectory);
            Version_1000500(saveVersion, saveDirectory);
            Version_1000505(saveVersion, saveDirectory);
            Version_1000600(saveVersion, saveDirectory);
        }

        /// <summary>
        /// Adds the 1000600 changelog entry, starts the Hokuei quest for players who completed the
        /// road to Hokuei quest, and then converts the old furigana option.
        /// </summary>
        private void Version_1000600(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000600) return;

            ChangelogAddition(1000600 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _roadToHokueiQuest, _hokueiQuest);
            FuriganaOptionChange(saveDirectory);
        }

        private void FuriganaOptionChange(string saveDirectory)
        {
            // Reads the old boolean "furigana" option. true maps to Always and false to
            // Never. Nothing here maps to any other furigana option.
            var furiOld = new BoolOption("furigana", true, false);
            // The new holder may have no saved data yet, in which case a fresh record is made.
            // Otherwise only its O field is overwritten, so whatever the new option held before is
            // replaced by the old boolean's mapping.
            var furiNew = _furiganaSaveData.ReadData(saveDirectory);
            var value = furiOld.Value ? FuriganaSaveDataHolder.Option.Always : FuriganaSaveDataHolder.Option.Never;
            if (furiNew == null)
            {
                furiNew = new SerializableFuriganaSaveData {O = value};
            }
            else furiNew.O = (int)value;
            _furiganaSaveData.WriteData(saveDirectory, furiNew);
        }

        /// <summary>
        /// Adds the changelog entry, then starts the road to Hokuei quest for players who completed
        /// the sand museum quest.
        /// </summary>
        private void Version_1000500(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000500) return;
            
            ChangelogAddition(1000500 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _sandMuseumQuest, _roadToHokueiQuest);
        }
        
        /// <summary>
        /// Adds no changelog entry. A save in which the gathering objective of the road to Hokuei
        /// quest is done gets the Hiroki lesson marked complete.
        /// </summary>
        private void Version_1000505(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000505) return;
            
            if(_questSavedData.IsQuestObjectiveCompleted(saveDirectory, _gatheredAllChildrenInRoadHokuei, _roadToHokueiQuest))
                _lessonSavedData.CompleteLessonIfNeeded(_hirokiLesson, saveDirectory);
        }

        /// <summary>
        /// Unlocks the ninja kana minigame for saves in which the father battle is unlocked.
        /// </summary>
        private void Version_1000408(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000409) return;
            
            if(_battleSavedData.IsBattleUnlocked(saveDirectory, _fatherBattle))
                _minigameSavedData.UnlockMinigamIfNeeded(saveDirectory, _ninjaKanaMinigame);
        }

        /// <summary>
        /// Adds the changelog entry, then starts the sand museum quest for players who completed
        /// the Tottori dunes quest.
        /// </summary>
        private void Version_1000400(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000400) return;

            ChangelogAddition(1000400 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _tottoriDunesQuest, _sandMuseumQuest);
        }

        /// <summary>
        /// Completes the Marugame castle quest when its master-lesson objective is done, passing
        /// the Konpira-san quest as the previous quest.
        /// </summary>
        private void Version_1003007(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10003007) return;
            
            CompleteQuestIfQuestObjectiveIsCompleted(saveDirectory, _marugameCastleQuest, _marugameMasterLesson, _konpirasanQuest);
        }

        /// <summary>
        /// Adds the changelog entry and starts the Tottori dunes quest after the Tottori quest. It
        /// then reworks saves around the road to Kurashiki 1 level.
        /// </summary>
        private void Version_1000300(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000300) return;

            ChangelogAddition(1000300 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _tottoriQuest, _tottoriDunesQuest);
            RoadToKurashiki1_Addition_Versioning_1000300(saveDirectory);
        }

        /// <summary>
        /// Sorts saves into two cases. Players who had already completed the first objective of
        /// road to Kurashiki 2 are treated as having finished road 1: their lesson keys are shifted
        /// first, unless road 1 is already complete, and then road 1's rewards are granted. Players
        /// who finished Kourakuen but had not got that far are moved back into road 1. That quest
        /// is started, the road 2 location and quest are removed, and a player standing in the road
        /// 2 scene is placed in Okayama at position (9, -12). A save matching neither case is left
        /// unchanged.
        /// </summary>
        private void RoadToKurashiki1_Addition_Versioning_1000300(string saveDirectory)
        {
            if (_questSavedData.IsQuestObjectiveCompleted(saveDirectory, _firstQuestObjectiveOfRoadToKurashiki2, _roadToKurashiki2Quest))
            {
                // The key shift must run before CompleteRoadToKurashiki1Level, which writes
                // lessons under p2g5 and p2g6, the keys the shift has just moved away. A save
                // whose road 1 quest is already complete keeps its lesson keys as they are.
                if(!_questSavedData.IsQuestCompleted(saveDirectory, _roadToKurashiki1Quest))
                    LessonsKeyChanges_100300(saveDirectory);
                CompleteRoadToKurashiki1Level(saveDirectory);
            }
            else if (_questSavedData.IsQuestCompleted(saveDirectory, _kourakuenQuest))
            {
                _questSavedData.StartQuestIfNeeded(saveDirectory, _roadToKurashiki1Quest);
                _locationSavedData.RemoveSavedLocationIfNeeded(_roadToKurashiki2Location, saveDirectory);
                _questSavedData.RemoveQuestIfStartedOrCompleted(saveDirectory, _roadToKurashiki2Quest);
                if (_sceneTagSavedData.IsInScene(saveDirectory, _roadToKurashiki2Scene.Tag))
                {
                    _sceneTagSavedData.SetSceneTag(saveDirectory, _okayamaScene.Tag);
                    _playerPositionSavedData.TeleportToSceneAndPosition(saveDirectory, _okayamaScene.Tag, 9f, -12f);
                }
            }
        }

        /// <summary>
        /// Grants what road to Kurashiki 1 gives: its location, its battle, the quest (completed
        /// with Kourakuen as the previous quest), and the lessons p2g5 and p2g6. Each lesson is
        /// passed with the lesson before it, naAdjNeg and then p2g5.
        /// </summary>
        private void CompleteRoadToKurashiki1Level(string saveDirectory)
        {
            _locationSavedData.UnlockLocationIfNeeded(_roadToKurashiki1Location, saveDirectory);
            _questSavedData.CompleteQuestIfNeeded(saveDirectory, _roadToKurashiki1Quest, _kourakuenQuest);
            _lessonSavedData.CompleteLessonIfNeeded("p2g5", saveDirectory, "naAdjNeg");
            _lessonSavedData.CompleteLessonIfNeeded("p2g6", saveDirectory, "p2g5");
            // After the key shift the old p2g7 is stored as p2g9. A player who had finished it
            // therefore also gets the new p2g7 and p2g8, which now sit between p2g6 and p2g9.
            if (_lessonSavedData.IsLessonCompleted("p2g9", saveDirectory))
            {
                _lessonSavedData.CompleteLessonIfNeeded("p2g7", saveDirectory, "p2g6");
                _lessonSavedData.CompleteLessonIfNeeded("p2g8", saveDirectory, "p2g7");
            }
            _battleSavedData.UnlockBattleIfNeeded(saveDirectory, _roadToKurashiki1Battle);
        }
        
        /// <summary>
        /// Moves every lesson key from p2g5 to p2g21 up by two, so p2g5 becomes p2g7 and p2g21
        /// becomes p2g23. This leaves p2g5 and p2g6 free for the lessons inserted by road to
        /// Kurashiki 1.
        /// </summary>
        private void LessonsKeyChanges_100300(string saveDirectory)
        {
            var lessonChangeConversionMap = new Dictionary<string, string>
            {
                { "p2g5", "p2g7" },
                { "p2g6", "p2g8" },
                { "p2g7", "p2g9" },
                { "p2g8", "p2g10" },
                { "p2g9", "p2g11" },
                { "p2g10", "p2g12" },
                { "p2g11", "p2g13" },
                { "p2g12", "p2g14" },
                { "p2g13", "p2g15" },
                { "p2g14", "p2g16" },
                { "p2g15", "p2g17" },
                { "p2g16", "p2g18" },
                { "p2g17", "p2g19" },
                { "p2g18", "p2g20" },
                { "p2g19", "p2g21" },
                { "p2g20", "p2g22" },
                { "p2g21", "p2g23" }
            };
            _lessonSavedData.LessonsKeyMigration(lessonChangeConversionMap, saveDirectory);
        }

        /// <summary>
        /// Adds the changelog entry, then starts the Daisen quest for players who completed the
        /// Tottori quest.
        /// </summary>
        private void Version_1000200(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000200) return;
            
            ChangelogAddition(1000200 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _daisenQuest, _tottoriQuest);
        }

        /// <summary>
        /// Unlocks the Gen battle for players who completed the Bizen quest.
        /// </summary>
        private void Version_1000110(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000110) return;
            
            UnlockBattleIfQuestIsCompleted(saveDirectory, _bizenQuest, _genBattle);
        }

        /// <summary>
        /// Guarded by 1000106 rather than by its own number. Saves from 1000100 to 1000105
        /// therefore also get the changelog entry and the castle quest check.
        /// </summary>
        private void Version_1000100(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000106) return;

            ChangelogAddition(1000100, saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _castleQuest, _daisenQuest);
        }

        /// <summary>
        /// Adds only a changelog entry.
        /// </summary>
        private void Version_1000015(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000015) return;
            
            ChangelogAddition(1000015, saveDirectory);
        }

        /// <summary>
        /// Adds the changelog entry and starts the Hinase quest after the castle quest. It also
        /// grants the harmonica achievement to players carrying the harmonica.
        /// </summary>
        private void Version_1000000(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 1000000) return;

            ChangelogAddition(1000000 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _hinaseQuest, _castleQuest);
            UnlockAchievementIfItemInInventory(saveDirectory, _harmonica, _harmonicaAchievement);
        }

        /// <summary>
        /// Adds the changelog entry, then starts the Buddhist school quest for players who
        /// completed the Hinase quest.
        /// </summary>
        private void Version_11000(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 11000) return;

            ChangelogAddition(11000, saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _buddhistSchoolQuest, _hinaseQuest);
        }

        /// <summary>
        /// Adds the changelog entry and starts the Bizen quest after the Buddhist school quest. It
        /// then resets the saved position in the road to Kurashiki scene.
        /// </summary>
        private void Version_10900(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10900) return;

            ChangelogAddition(10900, saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _bizenQuest, _buddhistSchoolQuest);
            ResetPositionInLevel(saveDirectory, _roadToKurashiki);
        }

        /// <summary>
        /// Adds the changelog entry, then starts the Kibitsu Jinja quest for players who completed
        /// the Bizen quest.
        /// </summary>
        private void Version_10800(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10800) return;

            ChangelogAddition(10800 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _kibitsuJinjaQuest, _bizenQuest);
        }

        /// <summary>
        /// The 10710 guard means saves from 10700 to 10709 also run this step. It adds the
        /// changelog entry, starts the road to Kibitsu quest after Kibitsu Jinja and adds the
        /// colloquial adjective forms.
        /// </summary>
        private void Version_10700(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10710) return;
            
            ChangelogAddition(10700 ,saveDirectory);
            StartQuestIfOtherIsCompleted(saveDirectory, _roadToKibitsuQuest, _kibitsuJinjaQuest);
            CollocialFormsForAdjectives_10700(saveDirectory);
        }

        /// <summary>
        /// Players who finished the na-adjective negation lesson get three colloquial negative
        /// forms added. The HashSet keeps a key that is already present from being added twice. The
        /// list is written back even when all three forms were already there.
        /// </summary>
        private void CollocialFormsForAdjectives_10700(string saveDirectory)
        {
            var lessonData = _lessonSavedData.ReadData(saveDirectory);
            // With no lesson data or no completed lesson, nothing can match, so the method returns
            // before reading the conjugation data.
            if (lessonData == null || lessonData.C.IsNullOrEmpty())
                return;

            if (lessonData.C.Any(k => k == _naAdjNegationLesson.Key))
            {
                var conjugationSaveData = _conjugationSavedData.ReadData(saveDirectory);
                var updatedConjugations = conjugationSaveData.V.ToHashSet();
                updatedConjugations.Add(_presentPlainNegativeColNaAdj.Key);
                updatedConjugations.Add(_presentNegativeFormalColNaAdj.Key);
                updatedConjugations.Add(_presentPoliteNegativeCasualColNaAdj.Key);
                conjugationSaveData.V = updatedConjugations.ToArray();
                _conjugationSavedData.WriteData(saveDirectory, conjugationSaveData);
            }
        }

        /// <summary>
        /// The 10601 guard means a save at exactly 10600 also gets the changelog entry.
        /// </summary>
        private void Version_10600(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10601) return;
            
            ChangelogAddition(10600, saveDirectory);
        }

        /// <summary>
        /// Uses two thresholds: the changelog entry is added for any save below 10505, but the
        /// focus test unlock only for saves below 10500. For example, a save at 10502 gets the
        /// changelog entry and then returns, while a save at 10400 gets both.
        /// </summary>
        private void Version_10500(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10505) return;

            ChangelogAddition(10500, saveDirectory);
            if (saveVersion >= 10500) return;
            
            FocusTestUnlock_10500(saveDirectory);
            
        }

        /// <summary>
        /// Players who completed the lesson that precedes the focus test get the focus test feature
        /// and its badge. If the feature is already unlocked, the method returns before the badge
        /// is touched, so those saves keep their badge data unchanged.
        /// </summary>
        private void FocusTestUnlock_10500(string saveDirectory)
        {
            var lessonData = _lessonSavedData.ReadData(saveDirectory);
            if (lessonData == null || lessonData.C.IsNullOrEmpty())
                return;

            if (lessonData.C.Contains(_focusTestBeforeLesson.Key))
            {
                var featuresSaveData = _featureSavedData.ReadData(saveDirectory);
                if (featuresSaveData.F.Contains(_focusTestFeature.Key))
                    return;

                var updatedFeatures = featuresSaveData.F.ToList();
                updatedFeatures.Add(_focusTestFeature.Key);
                featuresSaveData.F = updatedFeatures.ToArray();
                _featureSavedData.WriteData(saveDirectory, featuresSaveData);

                var badgeData = _badgeSavedData.ReadData(saveDirectory);
                if (badgeData == null)
                    badgeData = new BadgesSavedDataSerializable();

                // The focus test badge is added with value 1. Badges already in the list are kept.
                var badges = badgeData.B == null ? new List<BadgeSavedDataSerializable>() : badgeData.B.ToList();
                // Removing any entry with the same key first leaves a single entry for this badge.
                // Its value becomes 1 even if it was higher before.
                badges.RemoveAll(b => b.K == _focusTestBadge.Key);
                badges.Add(new BadgeSavedDataSerializable {K = _focusTestBadge.Key, V = 1});
                badgeData.B = badges.ToArray();
                _badgeSavedData.WriteData(saveDirectory, badgeData);
            }
        }

        /// <summary>
        /// Starts the Kurashiki quest for saves in which the road to Kurashiki quest appears in the
        /// C list but the Kurashiki quest does not.
        /// </summary>
        private void Version_10400(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10400) return;

            StartKurashikiQuest_10400(saveDirectory);
        }

        private void StartKurashikiQuest_10400(string saveDirectory)
        {
            var questData = _questSavedData.ReadData(saveDirectory);
            if (questData == null || questData.C.IsNullOrEmpty())
                return;

            if (questData.C.Contains(_roadToKurashikiQuest.Key) &&
                !questData.C.Contains(_kurashikiQuest.Key))
            {
                // R is copied into a new list so that a null or empty R is handled the same way.
                // The file is written only when no running record with the Kurashiki key exists,
                // and the quest is then added with an empty objective list.
                var runningQuestsList = new List<SerializableRunningQuestData>();
                if (!questData.R.IsNullOrEmpty())
                    runningQuestsList.AddRange(questData.R);

                if (!runningQuestsList.Any(q => q.K == _kurashikiQuest.Key))
                {
                    var runningQuest = new SerializableRunningQuestData {K = _kurashikiQuest.Key, O = new string[]{}};
                    runningQuestsList.Add(runningQuest);
                    questData.R = runningQuestsList.ToArray();
                    _questSavedData.WriteData(saveDirectory, questData);
                }
            }
        }

        /// <summary>
        /// The 10201 guard means a save at exactly 10200 also runs both fixes.
        /// </summary>
        private void Version_10200(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10201) return;

            AchievementsVersioning_10200(saveDirectory);
            NaAdjectiveNounFormVersioning_10200(saveDirectory);
        }

        /// <summary>
        /// Unlocks the five-secrets achievement when the save holds five or more secrets. For
        /// example, four secrets leave the achievement file untouched. Distinct keeps the key once
        /// if it was already unlocked.
        /// </summary>
        private void AchievementsVersioning_10200(string saveDirectory)
        {
            var achievementsData = _achievementSavedData.ReadData(saveDirectory);
            if (achievementsData == null)
                achievementsData = new SerializableAchievementData();
            var hasChanged = false;
            
            var unlockedAchievements = achievementsData.K == null ? new List<string>() : achievementsData.K.ToList();
            var secretsData = _secretSavedData.ReadData(saveDirectory);
            if (secretsData != null && secretsData.S != null && secretsData.S.Length >= 5)
            {
                unlockedAchievements.Add(_secrets5Achievement.Key);
                hasChanged = true;
            }

            if (hasChanged)
            {
                achievementsData.K = unlockedAchievements.Distinct().ToArray();
                _achievementSavedData.WriteData(saveDirectory, achievementsData);
            }
        }

        /// <summary>
        /// Adds the na-adjective noun form for players who finished the na-adjective intro lesson.
        /// The file is written only when that key was missing.
        /// </summary>
        private void NaAdjectiveNounFormVersioning_10200(string saveDirectory)
        {
            var lessonData = _lessonSavedData.ReadData(saveDirectory);
            if (lessonData == null || lessonData.C.IsNullOrEmpty())
                return;

            if (lessonData.C.Contains(_naAdjectiveIntroLesson.Key))
            {
                var conjugationsData = _conjugationSavedData.ReadData(saveDirectory);
                var updatedConjugations = conjugationsData.V.ToList();
                if (!updatedConjugations.Contains(_adjectiveNaNounForm.Key))
                {
                    updatedConjugations.Add(_adjectiveNaNounForm.Key);
                    conjugationsData.V = updatedConjugations.ToArray();
                    _conjugationSavedData.WriteData(saveDirectory, conjugationsData);
                }
            }
        }

        /// <summary>
        /// Runs six fixes for saves below 10101. ConjugationVersioning_10100 runs before the
        /// Kagawa, Valrivio and deharimasen steps, each of which reads the conjugation list again
        /// after it.
        /// </summary>
        private void Version_10100(int saveVersion, string saveDirectory)
        {
            if (saveVersion >= 10101) return;

            AchievementsVersioning_10100(saveDirectory);
            CutSceneVersioning_10100(saveDirectory);
            ConjugationVersioning_10100(saveDirectory);
            KagawaMasterLessonVersioning_10100(saveDirectory);
            ValrivioConjugationLessonVersioning_10100(saveDirectory);
            DehaarimasenFormVersioning_10100(saveDirectory);
        }

        /// <summary>
        /// Gives the deharimasen form to players who finished the deharimasen lesson. The list is
        /// built from the starting forms plus the saved keys, so when the form is missing the
        /// written list also contains every starting form. When the form is present, nothing is
        /// written. A missing conjugation file or list is replaced by a new empty record before the
        /// write.
        /// </summary>
        private void DehaarimasenFormVersioning_10100(string saveDirectory)
        {
            var lessonData = _lessonSavedData.ReadData(saveDirectory);
            if (lessonData == null || lessonData.C.IsNullOrEmpty())
                return;

            if (lessonData.C.Contains(_deharimasenLesson.Key))
            {
                var conjugationSaveData = _conjugationSavedData.ReadData(saveDirectory);
                var totalUnlockedConjugations = new List<string>();
                totalUnlockedConjugations.AddRange(_formsToUnlockFromBegining.Select(f => f.Key));
                if (conjugationSaveData != null && conjugationSaveData.V != null)
                {
                    totalUnlockedConjugations.AddRange(conjugationSaveData.V);
                }
                else conjugationSaveData = new SerializableConjugationSaveData();

                var hasChanged = false;
                
                if (!totalUnlockedConjugations.Contains(_deharimasenForm.Key))
                {
                    totalUnlockedConjugations.Add(_deharimasenForm.Key);
                    hasChanged = true;
                }

                if (hasChanged)
                {
                    conjugationSaveData.V = totalUnlockedConjugations.Distinct().ToArray();
                    _conjugationSavedData.WriteData(saveDirectory, conjugationSaveData);
                }
            }
        }

        /// <summary>
        /// Players with the Kanjidex feature receive the Valrivio dictionary-form lesson, its forms
        /// plus the starting forms, and the dictionary form feature.
        /// </summary>
        private void ValrivioConjugationLessonVersioning_10100(string saveDirectory)
        {
            var featuresSaveData = _featureSavedData.ReadData(saveDirectory);
            if (featuresSaveData == null || featuresSaveData.F.IsNullOrEmpty())
                return;

            if (featuresSaveData.F.Contains(_kanjidexFeature.Key))
            {
                var lessonData = _lessonSavedData.ReadData(saveDirectory);
                var totalUnlockedLessons = lessonData.C.ToList();
                // The lesson and its forms are added only when the lesson is missing, so a save
                // that already has the lesson skips the conjugation merge entirely.
                if (!totalUnlockedLessons.Contains(_dictionaryFormConjugationValrivioLesson.Key))
                {
                    totalUnlockedLessons.Add(_dictionaryFormConjugationValrivioLesson.Key);
                    lessonData.C = totalUnlockedLessons.ToArray();
                    _lessonSavedData.WriteData(saveDirectory, lessonData);
                    
                    var conjugationSaveData = _conjugationSavedData.ReadData(saveDirectory);
                    var hasConjugationSavedChanged = false;
                    var totalUnlockedConjugations = new List<string>();
                    totalUnlockedConjugations.AddRange(_formsToUnlockFromBegining.Select(f => f.Key));
                    if (conjugationSaveData != null && conjugationSaveData.V != null)
                    {
                        totalUnlockedConjugations.AddRange(conjugationSaveData.V);
                    }
                    else conjugationSaveData = new SerializableConjugationSaveData();

                    foreach (var form in _dictionaryFormConjugationValrivioLesson.Forms)
                    {
                        if (!totalUnlockedConjugations.Contains(form.Key))
                        {
                            totalUnlockedConjugations.Add(form.Key);
                            hasConjugationSavedChanged = true;
                        }
                    }

                    // Written only when at least one of the lesson's forms was new. The written
                    // list then also includes the starting forms, with duplicates removed.
                    if (hasConjugationSavedChanged)
                    {
                        conjugationSaveData.V = totalUnlockedConjugations.Distinct().ToArray();
                        _conjugationSavedData.WriteData(saveDirectory, conjugationSaveData);
                    }
                }

                // The dictionary form feature is added for every player with the Kanjidex, whether
                // or not the lesson was just added.
                var totalUnlockedFeatures = featuresSaveData.F.ToList();
                if (!totalUnlockedFeatures.Contains(_dictionaryFormFeature.Key))
                {
                    totalUnlockedFeatures.Add(_dictionaryFormFeature.Key);
                    featuresSaveData.F = totalUnlockedFeatures.ToArray();
                    _featureSavedData.WriteData(saveDirectory, featuresSaveData);
                }
            }
        }

        /// <summary>
        /// Players holding the Kagawa hanko have the "masen" lesson replaced by the Kagawa master
        /// lesson, in both the completed list and the running list. The master lesson's forms are
        /// added to their conjugations. In this case the lesson data is always written, since
        /// hasChanged is set as soon as the completed list is rebuilt.
        /// </summary>
        private void KagawaMasterLessonVersioning_10100(string saveDirectory)
        {
            var hankoData = _hankoSavedData.ReadData(saveDirectory);
            if (hankoData == null || hankoData.H == null)
                return;

            if (hankoData.H.Contains(_kagawaHanko.Key))
            {
                var hasChanged = false;
                var lessonData = _lessonSavedData.ReadData(saveDirectory);
                var updatedLessons = lessonData.C.ToList();
                // List.Remove drops only the first occurrence of "masen". Distinct then collapses
                // repeats of the master lesson key if it was already present.
                if (updatedLessons.Contains("masen")) 
                    updatedLessons.Remove("masen");
                updatedLessons.Add(_kagawaMasterLesson.Key);
                lessonData.C = updatedLessons.Distinct().ToArray();
                hasChanged = true;

                var conjugationSaveData = _conjugationSavedData.ReadData(saveDirectory);
                var hasConjugationSavedChanged = false;
                var totalUnlockedConjugations = new List<string>();
                if (conjugationSaveData != null && conjugationSaveData.V != null)
                {
                    totalUnlockedConjugations.AddRange(conjugationSaveData.V);
                }
                if (conjugationSaveData == null)
                    conjugationSaveData = new SerializableConjugationSaveData();

                foreach (var form in _kagawaMasterLesson.Forms)
                {
                    if (!totalUnlockedConjugations.Contains(form.Key))
                    {
                        totalUnlockedConjugations.Add(form.Key);
                        hasConjugationSavedChanged = true;
                    }
                }

                // Starting forms are not merged here. The conjugation file is written only when at
                // least one master lesson form was new.
                if (hasConjugationSavedChanged)
                {
                    conjugationSaveData.V = totalUnlockedConjugations.ToArray();
                    _conjugationSavedData.WriteData(saveDirectory, conjugationSaveData);
                }

                if (!lessonData.R.IsNullOrEmpty())
                {
                    if (lessonData.R.Any(l => l.K == "masen"))
                    {
                        lessonData.R = lessonData.R.Where(l => l.K != "masen").ToArray();
                        hasChanged = true;
                    }
                }

                if (hasChanged)
                    _lessonSavedData.WriteData(saveDirectory, lessonData);
            }
        }

        /// <summary>
        /// Merges the starting forms into the saved conjugation list. A save with no conjugation
        /// data, or an empty list, is left as it is. Any other save is rewritten with duplicates
        /// removed; for example, saved [a] with starting [a, b] becomes [a, b].
        /// </summary>
        private void ConjugationVersioning_10100(string saveDirectory)
        {
            var conjugationSaveData = _conjugationSavedData.ReadData(saveDirectory);
            if (conjugationSaveData == null || conjugationSaveData.V.IsNullOrEmpty())
                return;

            var firstUnlockedConjugations = new List<string>();
            firstUnlockedConjugations.AddRange(conjugationSaveData.V);
            foreach(var formToUnlockFromBegining in _formsToUnlockFromBegining)
                firstUnlockedConjugations.Add(formToUnlockFromBegining.Key);

            var updatedConjugations = firstUnlockedConjugations.Distinct().ToArray();
            conjugationSaveData.V = updatedConjugations;
            _conjugationSavedData.WriteData(saveDirectory, conjugationSaveData);
        }

        /// <summary>
        /// Renames the saved scene tag "p1Train" to "trainOkayama". Any other tag, or missing data,
        /// is left alone.
        /// </summary>
        private void CutSceneVersioning_10100(string saveDirectory)
        {
            var data = _sceneTagSavedData.ReadData(saveDirectory);

            if (data == null || data.Scene.IsNullOrEmpty())
                return;

            if (data.Scene == "p1Train")
            {
                data.Scene = "trainOkayama";
                _sceneTagSavedData.WriteData(saveDirectory, data);
            }
        }

        /// <summary>
        /// Grants achievements for progress made before they could be earned. Each check adds a
        /// fixed achievement key when the matching quest, hanko, feature, minigame, lesson, secret
        /// or battle record is present. The "secret" achievement needs only one secret of any kind.
        /// Distinct at the end keeps already-unlocked keys from appearing twice, and nothing is
        /// written if no check matched.
        /// </summary>
        private void AchievementsVersioning_10100(string saveDirectory)
        {
            var achievementsData = _achievementSavedData.ReadData(saveDirectory);
            if (achievementsData == null)
                achievementsData = new SerializableAchievementData();
            var hasChanged = false;
            
            var unlockedAchievements = achievementsData.K == null ? new List<string>() : achievementsData.K.ToList();
            var questsData = _questSavedData.ReadData(saveDirectory);
            if (questsData != null && questsData.C != null)
            {
                if (questsData.C.Contains(_planeToJapan.Key))
                {
                    unlockedAchievements.Add("flightToJapan");
                    hasChanged = true;
                }

                if (questsData.C.Contains(_vincentLuggage.Key))
                {
                    unlockedAchievements.Add("lostLuggage");
                    hasChanged = true;
                }
            }

            var hankoData = _hankoSavedData.ReadData(saveDirectory);
            if (hankoData != null && hankoData.H != null && hankoData.H.Contains(_kagawaHanko.Key))
            {
                unlockedAchievements.Add("kagawaHanko");
                hasChanged = true;
            }

            var featuresData = _featureSavedData.ReadData(saveDirectory);
            if (featuresData != null && featuresData.F != null && featuresData.F.Contains(_kanjidexFeature.Key))
            {
                unlockedAchievements.Add("kanjidex");
                hasChanged = true;
            }
            
            var minigameData = _minigameSavedData.ReadData(saveDirectory);
            if (minigameData != null && minigameData.M != null)
            {
                if (minigameData.M.Any(m => m.Key == _ninjaKanaMinigame.Key))
                {
                    unlockedAchievements.Add("ninjaKana");
                    hasChanged = true;
                }

                if (minigameData.M.Any(m => m.Key == _melreRoMinigame.Key))
                {
                    unlockedAchievements.Add("melreRo");
                    hasChanged = true;
                }
            }
            
            var lessonData = _lessonSavedData.ReadData(saveDirectory);
            if (lessonData != null && lessonData.C != null)
            {
                if (lessonData.C.Contains(_kinokoLesson.Key))
                {
                    unlockedAchievements.Add("kinoko");
                    hasChanged = true;
                }

                if (lessonData.C.Contains(_longVoyelLesson.Key))
                {
                    unlockedAchievements.Add("kabuki");
                    hasChanged = true;
                }
            }
            
            var secretsData = _secretSavedData.ReadData(saveDirectory);
            if (secretsData != null && secretsData.S != null)
            {
                if (secretsData.S.Contains(_realNinjaSecret.Key))
                {
                    unlockedAchievements.Add("ninja");
                    hasChanged = true;
                }
                if (secretsData.S.Contains(_valrivioLoveSecret.Key))
                {
                    unlockedAchievements.Add("valrivioLove");
                    hasChanged = true;
                }
                if (secretsData.S.Length >= 1)
                {
                    unlockedAchievements.Add("secret");
                    hasChanged = true;
                }
            }

            var battleData = _battleSavedData.ReadData(saveDirectory);
            // rival3Stars needs a first rival battle record whose score BattleScoreUtils turns
            // into exactly three stars.
            if (battleData != null && battleData.B != null&& battleData.B.Any(b => b.K == _firstRivalBattle.Key && BattleScoreUtils.GetStarsNumberFromScore(b.S) == 3))
            {
                unlockedAchievements.Add("rival3Stars");
                hasChanged = true;
            }
            
            if (hasChanged)
            {
                achievementsData.K = unlockedAchievements.Distinct().ToArray();
                _achievementSavedData.WriteData(saveDirectory, achievementsData);
            }
        }

        /// <summary>
        /// Every step that adds a changelog entry goes through here with its own version number,
        /// together with the full changelog list.
        /// </summary>
        private void ChangelogAddition(int changelogVersion, string saveDirectory)
        {
            _changelogSavedData.ChangelogAddition(_changelogList, changelogVersion, saveDirectory);
        }

        /// <summary>
        /// Unlocks the battle only when the given quest is complete; Version_1000110 uses this for
        /// the Gen battle after Bizen.
        /// </summary>
        private void UnlockBattleIfQuestIsCompleted(string saveDirectory, Quest completedQuest, BattleData battle)
        {
            if (_questSavedData.IsQuestCompleted(saveDirectory, completedQuest))
            {
                _battleSavedData.UnlockBattleIfNeeded(saveDirectory, battle);
            }
        }
        
        /// <summary>
        /// Passes the arguments unchanged to the quest holder, the first as the quest to check and
        /// the second as the one to start.
        /// </summary>
        private void StartQuestIfOtherIsCompleted(string saveDirectory, Quest completedQuest, Quest newQuest)
        {
            _questSavedData.StartQuestIfOtherIsCompleted(saveDirectory, completedQuest, newQuest);
        }

        /// <summary>
        /// Completes the quest only when the given objective of that quest is done. previousQuest,
        /// which is null by default, is passed on unchanged.
        /// </summary>
        private void CompleteQuestIfQuestObjectiveIsCompleted(string saveDirectory, Quest quest, QuestObjective objective, Quest previousQuest = null)
        {
            if (_questSavedData.IsQuestObjectiveCompleted(saveDirectory, objective, quest))
            {
                _questSavedData.CompleteQuestIfNeeded(saveDirectory, quest, previousQuest);
            }
        }

        /// <summary>
        /// Passes the scene's tag to the position holder; Version_10900 uses this for the road to
        /// Kurashiki scene.
        /// </summary>
        private void ResetPositionInLevel(string saveDirectory, SceneReferenceHolder sceneReference)
        {
            _playerPositionSavedData.ResetPositionInLevel(saveDirectory, sceneReference.Tag);
        }

        /// <summary>
        /// Unlocks the achievement when an inventory entry with the item's key has a count of at
        /// least one. A save with no inventory, or an empty one, returns early; Version_1000000
        /// uses this for the harmonica.
        /// </summary>
        private void UnlockAchievementIfItemInInventory(string saveDirectory, ItemData item, AchievementData achievement)
        {
            var inventory = _playerInventory.ReadData(saveDirectory);
            if (inventory == null || inventory.I.IsNullOrEmpty())
                return;

            if (inventory.I.Any(i => i.K == item.Key && i.C >= 1))
            {
                _achievementSavedData.UnlockAchievementIfNeeded(saveDirectory, achievement);
            }
        }
    }
}
