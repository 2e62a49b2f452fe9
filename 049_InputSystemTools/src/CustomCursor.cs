/*
 * Replaces the hardware cursor with a texture scaled by the CursorScaleSize option times
 * _defaultScaleFactor. While the click action is held, between its started and performed
 * callbacks, it shows a separate click texture. It also copies the CursorLockedStatus option into
 * Cursor.lockState. Start reads the platform flags and builds the textures, and later scale
 * changes rebuild them through the same InitCursorTextures path. On Android and iOS the textures
 * are kept unscaled and SetCursor does nothing.
 */
using System;
using SteamworksHelper;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;

namespace InputSystemTools
{
    internal sealed class CustomCursor : MonoBehaviour
    {
        [SerializeField]
        private Texture2D _cursor;

        [SerializeField]
        private CursorMode _cursorMode;

        [Header("Optional")]
        [SerializeField]
        private Vector2 _hotspot;

        [SerializeField]
        private Texture2D _clickCursor;

        [SerializeField]
        private InputActionReference _clickAction;

        [SerializeField]
        private bool _alwaysVisibleOnSteamDeck;

        [SerializeField]
        private bool _alwaysVisibleOnLinuxProton;
        
        [SerializeField] private int _defaultScaleFactor = 3;
        
        /// <summary>
        /// Platform flags are read once in Start, and Update combines them with the two inspector
        /// switches to force the cursor visible.
        /// </summary>
        private bool _isSteamDeck;
        private bool _isLinuxUnderProton;
        /// <summary>
        /// Scaled copies of the inspector textures; the click handlers switch between these, not
        /// the originals.
        /// </summary>
        private Texture2D _cursorTexture;
        private Texture2D _clickCursorTexture;

        private void Start()
        {
            _isSteamDeck = SteamworkUtils.IsSteamDeck();
            _isLinuxUnderProton = Utils.IsLinux() && Utils.IsLinuxProton();

            InitCursorTextures(VirtualMouse.VirtualMouseOptions.Instance.CursorScaleSize.Value);
            // Start has already applied the current value, so it is skipped here. Throttle waits
            // for one quiet second, so dragging a slider rebuilds the textures once rather than on
            // every change.
            VirtualMouse.VirtualMouseOptions.Instance.CursorScaleSize
                .Property
                .SkipLatestValueOnSubscribe()
                .Throttle(TimeSpan.FromSeconds(1))
                .Subscribe(InitCursorTextures)
                .AddTo(gameObject);

            InputOptions.Instance.CursorLockedStatus.Property.Subscribe(HandledLockState).AddTo(gameObject);
        }

        private Texture2D ScaleTexture(Texture2D cursor, float scaleFactor)
        {
            return TextureUtils.ScaleTexture(cursor, scaleFactor);
        }

        private bool IsImpacted()
        {
            return !Utils.IsAndroid() && !Utils.IsIOS();
        }

        private void InitCursorTextures(float scaleFactor)
        {
            if (!IsImpacted())
            {
                _cursorTexture = _cursor;
                _clickCursorTexture = _clickCursor;
                return;
            }
            
            // The option multiplies the inspector factor: an option of 1.5 with the default factor
            // 3 scales by 4.5.
            scaleFactor *= _defaultScaleFactor;
            _cursorTexture = ScaleTexture(_cursor, scaleFactor);
            _clickCursorTexture = ScaleTexture(_clickCursor, scaleFactor);
            SetCursor(_cursorTexture);
        }

        private void HandledLockState(int state)
        {
            Cursor.lockState = InputOptions.ToCursorLockMode(state);
        }

        private void OnEnable()
        {
            _clickAction.action.Enable();
            
            if (_clickCursor != null)
            {
                _clickAction.action.started += OnClickStarted;
                _clickAction.action.performed += OnClickFinished;
            }
        }

        private void OnDisable()
        {
            _clickAction.action.Disable();

            if (_clickCursor != null)
            {
                _clickAction.action.started -= OnClickStarted;
                _clickAction.action.performed -= OnClickFinished;
            }
        }

        private void Update()
        {
            // This runs every frame, so code elsewhere that hides the cursor, such as
            // VirtualMouseEnabler.Show, is overridden again on this component's next Update.
            if (_isSteamDeck && _alwaysVisibleOnSteamDeck || _isLinuxUnderProton && _alwaysVisibleOnLinuxProton)
            {
                Cursor.visible = true;
            }
        }

        private void OnClickFinished(InputAction.CallbackContext obj)
        {
            SetCursor(_cursorTexture);
        }

        private void OnClickStarted(InputAction.CallbackContext obj)
        {
            SetCursor(_clickCursorTexture);
        }

        private void SetCursor(Texture2D cursor)
        {
            if (!IsImpacted())
            {
                return;
            }
            
            Cursor.SetCursor(cursor, GetHotspot(cursor), _cursorMode);
        }

        private Vector2 GetHotspot(Texture2D cursor)
        {
            // _hotspot is a fraction of the texture size: (0.5, 0.5) on a 64×48 texture gives (32,
            // 24). A zero hotspot or a missing texture is passed through unchanged.
            if (_hotspot == Vector2.zero || cursor == null)
            {
                return _hotspot;
            }

            return new Vector2(cursor.width * _hotspot.x, cursor.height * _hotspot.y);
        }
    }
}
