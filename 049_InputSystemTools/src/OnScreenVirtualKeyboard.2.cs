/*
 * Singleton on-screen keyboard loaded from an asset. It opens with an initial value and options,
 * and closes by hiding its content object. Callers watch OnAskToClose, raised on submit or by
 * AskToClose, and decide whether to call Close. Update compares the content's active state from
 * frame to frame and raises OnClose once per open-to-closed transition. The submit-to-ask-close
 * subscription lives in a SerialDisposable, so each Open replaces the previous one.
 */
using System;
using InputSystemTools.VirtualKeyboards;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem.OnScreen;
using UnityEngine.UI;

namespace InputSystemTools
{
    [AssetPath("Singletons/OnScreenVirtualKeyboard")]
    public sealed class OnScreenVirtualKeyboard : SingletonFromAsset<OnScreenVirtualKeyboard>, IOpenable
    {
        public bool Active => _content.activeInHierarchy;
        public IReadOnlyReactiveProperty<string> ValueProperty => _input.ValueProperty;
        public IObservable<string> OnSubmit => _input.OnInputSubmit;
        public IObservable<Unit> OnClose => _onClose;
        public IObservable<Unit> OnAskToClose => _onAskToClose;
        public VirtualKeyboardInputData VirtualKeyboard => _input;

        private readonly Subject<Unit> _onClose = new ();
        private readonly Subject<Unit> _onAskToClose = new();
        private readonly SerialDisposable _askCloseDisposable = new();

        [SerializeField] private VirtualKeyboardInputData _input;
        [SerializeField] private VirtualKeyboardModeSwitcher _modeSwitcher;
        [SerializeField] private GameObject _content;
        [SerializeField] private GameObject _background;
        private bool _wasOpened;

        private void Awake()
        {
            // Ties the serial subscription's lifetime to the GameObject, so it is disposed when
            // the object is destroyed.
            _askCloseDisposable.AddTo(gameObject);
        }

        private void OnDisable()
        {
            _askCloseDisposable.Disposable?.Dispose();
        }

        public void Open(string input = "", KeyboardMode mode = null, int charLimit = 0, bool allowModeSwitch = true, bool showPlaceHolder = false, bool allowBackgroundClickToClose = true, bool closeOnSubmit = true)
        {
            // Mode-switch permission is applied even when the keyboard is already open. In that
            // case everything after the Active check is skipped, so the current value and limits
            // are kept.
            _modeSwitcher.AllowSwitch(allowModeSwitch);
            if (Active)
            {
                return;
            }
            if (mode != null)
            {
                _modeSwitcher.Switch(mode);
            }

            _input.SetValue(input, force: true, changeValue: false);
            _input.SetCharLimit(charLimit, showPlaceHolder);
            // The background object is active only when clicking it may close the keyboard.
            _background.SetActive(allowBackgroundClickToClose);
            Show(true);
            if (closeOnSubmit)
            {
                // Assigning here disposes any earlier submit subscription before storing the new
                // one.
                _askCloseDisposable.Disposable = _input.OnInputSubmit.Subscribe(_ =>
                {
                    _onAskToClose.OnNext(Unit.Default);
                });
            }
            else
            {
                _askCloseDisposable.Disposable?.Dispose();
            }
        }

        private void Update()
        {
            var isOpened = IsOpened();
            // Fires once on the first Update that finds the content inactive after it was active;
            // activeInHierarchy also turns false when an ancestor is deactivated.
            if(_wasOpened && !IsOpened())
            {
                _onClose.OnNext(Unit.Default);
            }
            _wasOpened = isOpened;
        }

        public void AskToClose()
        {
            // Only signals the request; the keyboard stays visible until something calls Close.
            _onAskToClose.OnNext(Unit.Default);
            _askCloseDisposable.Disposable?.Dispose();
        }

        public void Close()
        {
            Show(false);
        }

        public void Show(bool show)
        {
            _content.SetActive(show);
        }

        private bool IsOpened()
        {
            return _content.activeInHierarchy;
        }
    }
}
