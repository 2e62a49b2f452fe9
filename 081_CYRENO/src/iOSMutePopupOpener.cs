using PopupBuilderExtensions = Popups.PopupBuilderExtensions;
using Localization;
using Popups;
using Tools;
using UnityEngine;

[RequireComponent(typeof(MuteSwitchDetector))]
public class iOSMutePopupOpener : MonoBehaviour
{
    [SerializeField] private PopupBlueprint _popup = null;
    private MuteSwitchDetector _muteSwitch = null;

    private void Awake()
    {
        if (!ShouldCheck())
        {
            Destroy(this);
            return;
        }
    }

#if UNITY_IOS
    private bool ShouldCheck() => iOSMutePreference.ShouldCheck();
#else
    private bool ShouldCheck() => false;
#endif

    private void Start()
    {
        _muteSwitch = GetComponent<MuteSwitchDetector>();
        
        OnMuteStateChanged(_muteSwitch.isMuted);
        if (!_muteSwitch.isMuted)
        {
            _muteSwitch.onMuteSwitchChanged.AddListener(OnMuteStateChanged);
        }
    }
    
    private void OnDestroy()
    {
        StopListening();
    }

    private void StopListening()
    {
        if (_muteSwitch != null)
        {
            _muteSwitch?.onMuteSwitchChanged?.RemoveAllListeners();
        }
    }

    private void OnMuteStateChanged(bool isMute)
    {
        if (isMute)
        {
            ShowPopup();
            StopListening();
        }
    }
    
    private void ShowPopup()
    {
        MonoSingleton<PopupManager>.Instance
            .Create(_popup)
            .SetConfirmationButtonText(new LocalizedString("Basic/DontShowAgain"))
            .SetCancelButtonText(new LocalizedString("Basic/Ok"))
            .SetDescription(new LocalizedString("iOS/SilentMode"))
            .SetConfirmAction(() =>
            {
                iOSMutePreference.SetCheckPreference(false);
            })
            .Show();
    }
}
