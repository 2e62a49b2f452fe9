/*
 * Parses a text mute state into a bool and raises a serializable Unity event with it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class MuteSwitchDetector : MonoBehaviour
{
    [Serializable]
    public class MuteSwitchChangedEvent : UnityEvent<bool>{}
    public MuteSwitchChangedEvent onMuteSwitchChanged;
    public bool isMuted { get { return false; } }

    private void Start()
    {
        if (onMuteSwitchChanged == null)
        {
            // Creates the event when none was serialized.
            onMuteSwitchChanged = new MuteSwitchChangedEvent();
        }
    }
    
    private void OnDestroy()
    {
    }

    private void OnMuteStateChanged(string message) // bool
    {
        // Throws on any text other than true or false (case ignored), so no event fires then.
        bool isMuted = Boolean.Parse(message);
        onMuteSwitchChanged?.Invoke(isMuted);
    }
}
