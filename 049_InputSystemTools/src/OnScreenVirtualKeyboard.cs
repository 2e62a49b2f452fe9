/*
 * Wraps a singleton on-screen keyboard, loaded from an asset, and exposes the typed value and
 * submit stream of the VirtualKeyboardInputData it holds. Open sets the switch rule, mode, text,
 * character limit and background, then activates the content object. With closeOnSubmit, each
 * submit is turned into an OnAskToClose signal; that subscription sits in a serial disposable, so
 * a later Open or AskToClose replaces or drops it. The keyboard never hides itself on submit:
 * hiding happens through Close or Show(false), and Update turns each active-to-inactive change
 * into one OnClose.
 */
using System;
using InputSystemTools.VirtualKeyboards;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace InputSystemTools
{
    [AssetPath("Singletons/OnScreenVirtualKeyboard")]
    public sealed class OnScreenVirtualKeyboard : SingletonFromAsset<OnScreenVirtualKeyboard>, IOpenable
    {
        /// <summary>
        /// True only while the content object and all its parents are active, so a hidden parent
        /// also counts as closed.
        /// </summary>
        public bool Active => _content.activeInHierarchy;

        public IReadOnlyReactiveProperty<string> ValueProperty => _input.ValueProperty;

        public IObservable<string> OnSubmit => _input.OnInputSubmit;

        public IObservable<Unit> OnClose => _onClose;

        public IObservable<Unit> OnAskToClose => _onAskToClose;

        public VirtualKeyboardInputData VirtualKeyboard => _input;

        [SerializeField] private VirtualKeyboardInputData _input;
        [SerializeField] private VirtualKeyboardModeSwitcher _modeSwitcher;

        [SerializeField] private GameObject _content;
        [SerializeField] private GameObject _background;

        private readonly Subject<Unit> _onClose = new Subject<Unit>();
        private readonly Subject<Unit> _onAskToClose = new Subject<Unit>();

        /// <summary>
        /// Holds the current submit-to-ask-close subscription; assigning a new one disposes the
        /// previous one, so repeated opens never stack handlers.
        /// </summary>
        private readonly SerialDisposable _askCloseDisposable = new SerialDisposable();

        /// <summary>
        /// Open state seen in the previous Update, kept to detect the open-to-closed edge.
        /// </summary>
        private bool _wasOpened;

        private void Awake()
        {
            // Ties the serial disposable to the GameObject, so the last subscription is released
            // when it is destroyed.
            _askCloseDisposable.AddTo(gameObject);
        }

        private void OnDisable()
        {
            // Drops the submit-to-ask-close link while disabled; a later Open with closeOnSubmit
            // creates a new one.
            _askCloseDisposable.Disposable?.Dispose();
        }

        public void Open(string input = "", KeyboardMode mode = null, int charLimit = 0, bool allowModeSwitch = true, bool showPlaceHolder = false, bool allowBackgroundClickToClose = true, bool closeOnSubmit = true)
        {
            // Applied before the Active check, so a call on a keyboard that is already open still
            // updates whether modes may be switched. Every other argument is ignored in that case.
            _modeSwitcher.AllowSwitch(allowModeSwitch);
            if (Active)
            {
                return;
            }

            if (mode != null)
            {
                _modeSwitcher.Switch(mode);
            }

            _input.SetValue(input, true, false);

            _input.SetCharLimit(charLimit, showPlaceHolder);
            _background.SetActive(allowBackgroundClickToClose);

            Show(true);

            if (closeOnSubmit)
            {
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
            bool isOpened = IsOpened();
            // Fires OnClose on the first frame the content is seen inactive after being active,
            // whether it was hidden by Close, Show(false) or a parent being deactivated.
            if (_wasOpened && !IsOpened())
            {
                _onClose.OnNext(Unit.Default);
            }

            _wasOpened = isOpened;

            
        }

        public void AskToClose()
        {
            _onAskToClose.OnNext(Unit.Default);
            // Stop auto close, we're closing by ourselves.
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
