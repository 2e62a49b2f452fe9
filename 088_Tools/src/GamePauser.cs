/*
 * Pauses the game through GamePauseManager when triggered as an ITriggerable, and never reports
 * itself as having no effect.
 */
using UniRx;
using UnityEngine;

namespace Tools {
internal sealed class GamePauser : MonoBehaviour, ITriggerable
{
    public bool HasNoEffect()
    {
        return false;
    }

    public void Trigger(GameObject source)
    {
        GamePauseManager.Instance.PauseGame();
    }
}
}
