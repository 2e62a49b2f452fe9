/*
 * Starts its configured tutorial when triggered, but only if tutorials are enabled in the options,
 * the tutorial is not yet completed in saved data, and the UI screen stack is empty.
 */
using Tools;
using Tutorial;
using UIFlow;
using UnityEngine;

public class JoystickTutorialStarter : MonoBehaviour, ITriggerable
{
    [SerializeField]
    private TutorialData _tutorial;
    [SerializeField]
    private TutorialsSavedDataHolder _tutorialSavedData;
    [SerializeField]
    private UIScreenStack _stack;

    public void Trigger(GameObject source)
    {
        if (CanBeTriggered())
        {
            SingletonFromAsset<TutorialManager>.Instance.StartTutorial(_tutorial);
        }
    }

    private bool CanBeTriggered()
    {
        if (!TutorialOptions.Instance.Enable.Value)
        {
            return false;
        }
        if (IsCompleted() || !_stack.IsEmpty())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reports no effect only once the tutorial is completed. When tutorials are disabled or the
    /// stack is busy, the trigger still counts as having an effect.
    /// </summary>
    public bool HasNoEffect() => IsCompleted();

    private bool IsCompleted()
    {
        return _tutorialSavedData.IsTutorialCompleted(_tutorial);
    }
}
