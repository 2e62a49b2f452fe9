/*
 * Resumes the game through GamePauseManager when triggered; ResumeGame does nothing if the game is
 * not paused.
 */
namespace Tools {
using UniRx;
using UnityEngine;

internal sealed class GameResumer : MonoBehaviour, ITriggerable
{
    public bool HasNoEffect()
    {
        return false;
    }

    public void Trigger(GameObject source)
    {
        GamePauseManager.Instance.ResumeGame();
    }
}
}
