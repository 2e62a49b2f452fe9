/*
 * Starts the joystick tutorial when something triggers this component. The tutorial only starts if
 * tutorials are enabled in the options, it has not already been completed, and no UI screen is
 * open on the stack.
 */
using Tools;
using Tutorial;
using UnityEngine;

public class JoystickTutorialStarter : MonoBehaviour, ITriggerable
{
    [SerializeField] private TutorialData _tutorial = default;
    [SerializeField] private TutorialsSavedDataHolder _tutorialSavedData = default;
    [SerializeField] private UIFlow.UIScreenStack _stack = default;


    public void Trigger(GameObject source)
    {
        if (CanBeTriggered())
        {
            SingletonFromAsset<TutorialManager>.Instance.StartTutorial(_tutorial);
        }
    }

    /// <summary>
    /// Each check returns false as soon as it fails. Passing all three is the only way to start the
    /// tutorial.
    /// </summary>
    private bool CanBeTriggered()
    {
        //checar option
        if (!TutorialOptions.Instance.Enable.Value)
        {
            return false;
        }

        //check seen/completed
        if (IsCompleted())
        {
            return false;
        }

        //Chequear pila
        if (!_stack.IsEmpty())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Once the tutorial is completed, triggering this does nothing, so that case reports no
    /// effect.
    /// </summary>
    public bool HasNoEffect() => IsCompleted();
    private bool IsCompleted()
    {
        return _tutorialSavedData.IsTutorialCompleted(_tutorial);
    }
}
