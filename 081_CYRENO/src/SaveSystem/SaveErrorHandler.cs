/*
 * Listens to the static save and load exception streams of BasicSaveData and reports every failure
 * to the current analytics platform. Each failure is wrapped in a nested exception that names the
 * failing save asset. A disk-full IOException during saving also shows a warning popup, at most
 * once for this component's lifetime. Load errors are only logged.
 */
using System;
using System.IO;
using Analytics;
using Popups;
using Tools;
using UniRx;
using UnityEngine;

namespace SaveSystem
{
    sealed class SaveErrorHandler : MonoBehaviour
    {
        [SerializeField] SaveDataList _gameSaveList;
        [Header("Save error Popups")]
        [SerializeField] private Sprite _warningIcon;
        [SerializeField] PopupBlueprint _errorPopup;
        [SerializeField] GameText _diskFullErrorMessage;
        [SerializeField] GameText _ok;
        /// <summary>
        /// This is set after the first disk-full popup and never reset, so later disk-full errors
        /// are logged without showing a popup.
        /// </summary>
        bool _diskFullPopupDisplayed;

        void Start()
        {
            BasicSaveData.SaveExceptionObservable
                .Subscribe(t => OnSaveDataError(t.Item1, t.Item2))
                .AddTo(gameObject);
            BasicSaveData.LoadExceptionObservable
                .Subscribe(t => OnLoadDataError(t.Item1, t.Item2))
                .AddTo(gameObject);
        }

        void OnSaveDataError(BasicSaveData saveData, Exception exception)
        {
            if (exception is IOException ioException && ioException.IsDiskFullException() && !_diskFullPopupDisplayed)
            {
                MonoSingleton<PopupManager>.Instance.Create(_errorPopup)
                    .SetImage(_warningIcon)
                    .SetDescription((string)_diskFullErrorMessage)
                    .SetConfirmationButtonText((string)_ok)
                    .Show();
                _diskFullPopupDisplayed = true;
            }

            // Logging runs whether or not a popup was shown.
            AnalyticsManager.CurrentPlatform.LogException(new SaveException(saveData, exception));
        }

        void OnLoadDataError(BasicSaveData saveData, Exception exception)
        {
            AnalyticsManager.CurrentPlatform.LogException(new LoadException(saveData, exception));
        }

        /// <summary>
        /// The message is prefixed with the save asset name, and the original exception is kept as
        /// both inner exception and field.
        /// </summary>
        class SaveException : Exception
        {
            public readonly Exception Exception;
            
            public SaveException(BasicSaveData saveData, Exception exception) 
                : base($"[{saveData.name}] - {exception.Message}", exception)
            {
                Exception = exception;
            }

            /// <summary>
            /// The stack trace comes from the wrapped exception. This wrapper is created and logged
            /// rather than thrown here, so it has no stack of its own.
            /// </summary>
            public override string StackTrace => Exception?.StackTrace;
        }
        
        class LoadException : Exception
        {
            public readonly Exception Exception;
            
            public LoadException(BasicSaveData saveData, Exception exception) 
                : base($"[{saveData.name}] - {exception.Message}", exception)
            {
                Exception = exception;
            }

            public override string StackTrace => Exception?.StackTrace;
        }
    }
}
