using SceneTools;
using SceneTools.CutScene;
using Quests;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buttons that unlock <see cref="UnlockUntilCommand"/> (that skip the demo), then sets the quest to start and go to the first scene of the full game.
/// </summary>
[RequireComponent(typeof(ISceneLoader))]
public class SkipDemoButton : BasicButton
{
	[SerializeField] private UnlockUntilCommand _command;
	[SerializeField] private LocationData _afterDemoLocation;
	[SerializeField] private Quest _busStationQuest;
	[SerializeField] private QuestSaveDataHolder _questSavedData;

	/// <summary>
	/// Unlocks without teleport, because the scene loader below does the move. Optional content
	/// stays locked.
	/// </summary>
	protected override void ClickAction()
	{
		// Since we want to keep the wordBank words from demoState, we do not use the _afterDemoLocation.GetPreviousLocation()
		_command.Process(new [] { _afterDemoLocation.Key, "-noTeleport", "-noOptional" });

		// We start the bus station quest, as the player should be there
		_questSavedData.StartQuest(_busStationQuest, true);

		// Runs last, so the scene loads after the unlocks and the quest start.
		GetComponent<ISceneLoader>().LoadScene();
	}
}
