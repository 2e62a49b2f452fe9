/*
 * Listens for version compatibility issues reported by the cloud save data and answers each one
 * with a warning popup that names both versions, letting the player quit the game or continue.
 */
using System;
using Popups;
using Tools;
using UniRx;
using UnityEngine;
using Utils = Tools.Utils;

namespace SaveSystem.Views
{
    internal sealed class CloudDownloadVersionConflictPopupOpener : MonoBehaviour
    {
        [SerializeField] private BaseCloudSaveData _cloudSaveData;
        [Header("Popup")]
        [SerializeField] private PopupBlueprint _popup;
        [SerializeField] private Sprite _warningIcon;
        [SerializeField] private GameText _popupText;
        [SerializeField] private GameText _quitGameText;
        [SerializeField] private GameText _continue;

        private void Start()
        {
            // The tuple carries the cloud version first and the app version second, and the
            // subscription is disposed together with this object.
            _cloudSaveData.OnVersionCompatibilityIssue.Subscribe(t => DisplayPopup(t.Item1, t.Item2)).AddTo(gameObject);
        }

        private void DisplayPopup(string cloudVersion, string appVersion)
        {
            // Only the confirm button gets an action, which exits the game; the cancel button is
            // labelled continue and has no action set here.
            MonoSingleton<PopupManager>.Instance.Create(_popup)
                .SetImage(_warningIcon)
                .SetDescription(GetText(cloudVersion, appVersion))
                .SetCancelButtonText(_continue)
                .SetConfirmationButtonText(_quitGameText)
                .SetConfirmAction(() => Utils.ExitGame(false))
                .Show();
        }

        private string GetText(string cloudVersion, string appVersion)
        {
            return _popupText.Replace("#TARGET_VERSION", cloudVersion).Replace("#CURRENT_VERSION", appVersion);
        }
    }
}
