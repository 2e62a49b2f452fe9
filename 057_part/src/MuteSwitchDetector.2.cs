/*
 * Reports a mute flag that always reads false, and turns incoming text messages into booleans
 * passed to the listeners of a serializable Unity event.
 */
using UnityEngine;
using UnityEngine.Events;

public class MuteSwitchDetector : MonoBehaviour {

	public bool isMuted
    {
        get
        {
            return false;
        }
    }

    [System.Serializable]
	public class MuteSwitchChangedEvent : UnityEvent<bool> {}
		
	public MuteSwitchChangedEvent onMuteSwitchChanged;

	void Start() {
		if (onMuteSwitchChanged == null) {
			onMuteSwitchChanged = new MuteSwitchChangedEvent();
		}
	}

	void OnDestroy() {
	}

	void OnMuteStateChanged(string message) {
		// bool.Parse accepts only "true" or "false" in any letter case; any other text throws
		// FormatException before listeners are called.
		bool isMuted = bool.Parse(message);

		onMuteSwitchChanged?.Invoke(isMuted);
	}
}
