/*
 * On click, runs the unlock command with the post-demo location key and two flags, starts the bus
 * station quest, then loads a scene through the required sibling loader.
 */
using Quests;
using SceneTools;
using UITools;
using UnityEngine;

[RequireComponent(typeof(ISceneLoader))]
public class SkipDemoButton : BasicButton
{
    [SerializeField] UnlockUntilCommand _command;
    [SerializeField] LocationData _afterDemoLocation;
    [SerializeField] Quest _busStationQuest;
    [SerializeField] QuestSaveDataHolder _questSavedData;

    protected override void ClickAction()
    {
        string[] args = { _afterDemoLocation.Key, "-noTeleport", "-noOptional" };
        _command.Process(args);
        _questSavedData.StartQuest(_busStationQuest);
        GetComponent<ISceneLoader>().LoadScene();
    }
}
