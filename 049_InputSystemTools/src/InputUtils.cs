/*
 * Static helpers that answer device and pointer questions for UI and gameplay code by polling both
 * the Input System and the legacy Input class. Press, release and hold checks merge legacy
 * touches, Input System mice and pens, and the legacy left mouse button. Device checks scan
 * InputSystem.devices and report on the first matching native device. On-screen keyboard logic
 * combines platform checks, an option and recent gamepad use. No state is kept between calls.
 */
using System;
using System.Linq;
using SteamworksHelper;
using Tools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.UI;
using Device = UnityEngine.Device.Application;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.XInput;

namespace InputSystemTools
{
    public static class InputUtils
    {
        public static bool IsInputFieldOrOnScreenKeyboardActive()
        {
            // The on-screen keyboard check runs first and short-circuits the text field check.
            return IsOnScreenKeyboardActive() || IsInputFieldActive();
        }

        /// <summary>
        /// Reads EventSystem.current without a null check, so it expects an EventSystem in the
        /// scene. A selected object that is inactive in the hierarchy counts as no field. The TMP
        /// field is tested before the legacy UI field, and a selected object with neither component
        /// returns false.
        /// </summary>
        public static bool IsInputFieldActive()
        {
            // Obtenir l'objet actuellement sélectionné
            var selectedObject = EventSystem.current.currentSelectedGameObject;

            // Vérifier si l'objet est actif ET s'il contient un composant TMP_InputField
            if (selectedObject != null && selectedObject.activeInHierarchy)
            {
                if ((selectedObject.TryGetComponent<TMP_InputField>(out var tmpField)))
                {
                    return tmpField.isFocused;
                }

                if ((selectedObject.TryGetComponent<InputField>(out var uiField)))
                {
                    return uiField.isFocused;
                }
            }

            // Aucun champ de saisie actif
            return false;
        }

        /// <summary>
        /// The platform touch keyboard or an active OnScreenVirtualKeyboard singleton counts; a
        /// missing singleton falls through to false.
        /// </summary>
        public static bool IsOnScreenKeyboardActive()
        {
            if (TouchScreenKeyboard.visible)
            {
                return true;
            }

            if (SingletonFromAsset<OnScreenVirtualKeyboard>.Instance != null &&
                SingletonFromAsset<OnScreenVirtualKeyboard>.Instance.Active)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks run in a fixed order and the first match decides. Switch returns false. Steam
        /// Deck, the AlwaysUseVirtualKeyboard option or a gamepad used within the last 100 seconds
        /// return true. Then platform touch keyboard support, an enabled native keyboard or Linux
        /// return false. After that, an enabled native gamepad returns true, and anything else
        /// returns false.
        /// </summary>
        public static bool RequireOnScreenKeyboard()
        {
            if (Tools.Utils.IsSwitch(true))
                return false;

            if (SteamworkUtils.IsSteamDeck())
                return true;

            if (InputOptions.Instance.AlwaysUseVirtualKeyboard.Value)
                return true;

            if (InputUtils.IsGamepadRecentlyUsed())
                return true;

            if (UnityEngine.TouchScreenKeyboard.isSupported)
                return false;

            if(IsKeyboardEnabled())
                return false;

            if (Tools.Utils.IsLinux(true))
                return false;

            if (TouchScreenKeyboard.isSupported == false && IsGamepadEnabled())
                return true;

            return false;
        }

        /// <summary>
        /// Touch input takes priority when any finger is down, unless ignoreMobileTouchPosition is
        /// true on a mobile platform. With the native mouse disabled, the position of the first
        /// enabled virtual mouse is used. In every other case, or when no such device exists,
        /// Input.mousePosition is returned.
        /// </summary>
        public static Vector3 GetMouseUIPosition(bool ignoreMobileTouchPosition = false)
        {
            if (!ignoreMobileTouchPosition || !Tools.Utils.IsMobilePlateform(true))
            {
                // Priorité à l'écran tactile en mode mobile
                if (Input.touchCount > 0)
                {
                    return Input.mousePosition;
                }
            }

            //Utiliser la souris virtuelle si elle est utilisée
            if (IsNativeMouseEnabled() == false)
            {
                ReadOnlyArray<InputDevice> devices = InputSystem.devices;
                for (int i = 0; i < devices.Count; i++)
                {
                    InputDevice inputDevice = devices[i];

                    if (inputDevice.IsVirtualMouse() && inputDevice.enabled)
                    {
                        // The Vector2 position becomes a Vector3 with z equal to 0.
                        return (Vector3)((Mouse)inputDevice).position.value;
                    }
                }
            }

            return Input.mousePosition;
        }

        /// <summary>
        /// A release this frame from any of three sources counts: a legacy touch in the Ended
        /// phase, an Input System mouse (left or right button) or pen (tip or eraser), or the
        /// legacy left mouse button.
        /// </summary>
        public static bool IsTouchUp()
        {
            if (Input.touchCount > 0)
            {
                if (Input.touches.Any(t => t.phase == UnityEngine.TouchPhase.Ended))
                    return true;
            }

            if (GetMouseButtonUp())
                return true;

            // Vérifie la souris avec Input classique
            if (Input.GetMouseButtonUp(0))
                return true;

            return false;
        }

        /// <summary>
        /// Same sources as IsTouchUp, but for presses begun this frame: Began touches and
        /// wasPressedThisFrame.
        /// </summary>
        public static bool IsTouchDown()
        {
            if (Input.touchCount > 0)
            {
                if (Input.touches.Any(t => t.phase == UnityEngine.TouchPhase.Began))
                    return true;
            }

            if (GetMouseButtonDown())
                return true;

            // Vérifie la souris avec Input classique
            if (Input.GetMouseButtonDown(0))
                return true;

            return false;
        }

        /// <summary>
        /// A touch counts while it is Began, Moved or Stationary, so Ended and Canceled touches do
        /// not; mice and pens count while any button that GetMouseButtonPressed checks is held.
        /// </summary>
        public static bool IsTouchPressed()
        {
            if (Input.touchCount > 0)
            {
                if (Input.touches.Any(t =>
                        t.phase == UnityEngine.TouchPhase.Stationary || t.phase == UnityEngine.TouchPhase.Moved ||
                        t.phase == UnityEngine.TouchPhase.Began))
                    return true;
            }

            if (GetMouseButtonPressed())
                return true;

            // Vérifie la souris avec Input classique
            if (Input.GetMouseButton(0))
                return true;

            return false;
        }

        /// <summary>
        /// Returns false when there is no EventSystem. Only the first touch is tested, and only on
        /// the frame it begins, so later frames of that touch rely on the parameterless pointer
        /// check alone.
        /// </summary>
        public static bool IsPointerOverUIGameObject()
        {
            if (EventSystem.current == null)
                return false;

            // Vérifie l'entrée souris/stylet
            if (EventSystem.current.IsPointerOverGameObject())
                return true;

            // Vérifie les touchers
            if (Input.touchCount > 0 && Input.touches[0].phase == UnityEngine.TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Scans every device rather than only Mouse.current, so a press on any connected mouse or
        /// pen counts; the eraser is checked only when the pen exposes one.
        /// </summary>
        static bool GetMouseButtonDown()
        {
            // Souris
            if (InputSystem.devices.Any(d => d is Mouse m && (m.leftButton.wasPressedThisFrame || m.rightButton.wasPressedThisFrame)))
                return true;

            // Stylet / Pen
            if (InputSystem.devices.Any(d => d is Pen p && (p.tip.wasPressedThisFrame || (p.eraser != null && p.eraser.wasPressedThisFrame))))
                return true;

            return false;
        }

        static bool GetMouseButtonUp()
        {
            // Souris
            if (InputSystem.devices.Any(d => d is Mouse m && (m.leftButton.wasReleasedThisFrame || m.rightButton.wasReleasedThisFrame)))
                return true;

            // Stylet / Pen
            if (InputSystem.devices.Any(d => d is Pen p && (p.tip.wasReleasedThisFrame || (p.eraser != null && p.eraser.wasReleasedThisFrame))))
                return true;

            return false;
        }

        static bool GetMouseButtonPressed()
        {
            // Souris
            if (InputSystem.devices.Any(d => d is Mouse m && (m.leftButton.isPressed || m.rightButton.isPressed)))
                return true;

            // Stylet / Pen
            if (InputSystem.devices.Any(d => d is Pen p && (p.tip.isPressed || (p.eraser != null && p.eraser.isPressed))))
                return true;

            return false;
        }


        /// <summary>
        /// On Android a legacy Escape key-down also counts; every other platform relies only on the
        /// action being performed this frame.
        /// </summary>
        static public bool IsBackActionPressed(InputAction backAction)
        {
            // Utiliser GetKeyDown seulement pour les platforms ou la touche Escape peut être utilisé (pas sur mobile ou switch par exemple)
            if (Tools.Utils.IsAndroid(true))
                return Input.GetKeyDown(KeyCode.Escape) || backAction.WasPerformedThisFrame();
            return backAction.WasPerformedThisFrame();
        }

        /// <summary>
        /// Compares Input System timestamps in seconds. With currentTime 250 and the gamepad last
        /// updated at 200, the gap of 50 is within the default 100, so the result is true. No
        /// current gamepad gives false.
        /// </summary>
        public static bool IsGamepadRecentlyUsed(float seconds = 100f)
        {
            return Gamepad.current != null && (InputState.currentTime - Gamepad.current.lastUpdateTime <= seconds);
        }

        public static bool IsKeyboardRecentlyUsed(float seconds = 100f)
        {
            return Keyboard.current != null && (InputState.currentTime - Keyboard.current.lastUpdateTime <= seconds);
        }

        /// <summary>
        /// Delegates to EnableNativeDevice, which changes only the first native Mouse it finds.
        /// </summary>
        public static void EnableNativeMouse(bool enable)
        {
            EnableNativeDevice<Mouse>(enable);
        }

        public static bool IsNativeMouseEnabled()
        {
            return IsNativeDeviceEnabled<Mouse>();
        }

        public static bool IsGamepadEnabled()
        {
            return IsNativeDeviceEnabled<Gamepad>();
        }

        public static bool IsKeyboardEnabled()
        {
            return IsNativeDeviceEnabled<Keyboard>();
        }

        /// <summary>
        /// Runs its tests in order and the first true one wins: the first native XInputController
        /// is enabled, the current gamepad is an XInputController, or an enabled gamepad is XInput
        /// by class or by the lowercase text match on its layout or name.
        /// </summary>
        public static bool IsXboxGamepadEnabled()
        {
            if (IsNativeDeviceEnabled<XInputController>()) return true;
            if (Gamepad.current is XInputController) return true;

            ReadOnlyArray<InputDevice> devices = InputSystem.devices;
            for (int i = 0; i < devices.Count; i++)
            {
                InputDevice inputDevice = devices[i];
                if (inputDevice is Gamepad && inputDevice.enabled)
                {
                    if (inputDevice is XInputController) return true;

                    string lwr = inputDevice.layout.ToLower();
                    string name = inputDevice.name.ToLower();

                    // XInput détecté si le nom ou le layout contient "xinput" ou "xbox"
                    if (lwr.Contains("xinput") || lwr.Contains("xbox") || name.Contains("xinput") || name.Contains("xbox"))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same order as IsXboxGamepadEnabled but with DualShockGamepad; the text test matches any
        /// layout or name that merely contains "dual".
        /// </summary>
        public static bool IsPlaystationGamepadEnabled()
        {
            if (IsNativeDeviceEnabled<DualShockGamepad>()) return true;
            if (Gamepad.current is DualShockGamepad) return true;

            ReadOnlyArray<InputDevice> devices = InputSystem.devices;
            for (int i = 0; i < devices.Count; i++)
            {
                InputDevice inputDevice = devices[i];
                if (inputDevice is Gamepad && inputDevice.enabled)
                {
                    if (inputDevice is DualShockGamepad) return true;

                    string lwr = inputDevice.layout.ToLower();
                    string name = inputDevice.name.ToLower();

                    // PlayStation détecté si nom ou layout contient "playstation" ou "dual"
                    if (lwr.Contains("dual") || lwr.Contains("playstation") || name.Contains("dual") || name.Contains("playstation"))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false in every case; no device is inspected.
        /// </summary>
        public static bool IsSwitchGamepadEnabled()
        {
            return false;
        }

        /// <summary>
        /// Acts on the first native device assignable to T and returns at once, so with two native
        /// keyboards only the first is enabled or disabled; nothing happens when no native device
        /// matches.
        /// </summary>
        public static void EnableNativeDevice<T> (bool enable) where T : InputDevice
        {
            ReadOnlyArray<InputDevice> devices = InputSystem.devices;
            for (int i = 0; i < devices.Count; i++)
            {
                InputDevice inputDevice = devices[i];
                if (inputDevice.native == true)
                {
                    if(inputDevice is T)
                    {
                        if (enable)
                        {
                            InputSystem.EnableDevice(inputDevice);
                        }
                        else
                        {
                            InputSystem.DisableDevice(inputDevice);
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the enabled flag of the first native device of type T, so a disabled first match
        /// gives false even if a later one is enabled; no native match also gives false.
        /// </summary>
        public static bool IsNativeDeviceEnabled<T> () where T : InputDevice
        {
            ReadOnlyArray<InputDevice> devices = InputSystem.devices;
            for (int i = 0; i < devices.Count; i++)
            {
                InputDevice inputDevice = devices[i];
                if (inputDevice.native == true)
                {
                    if(inputDevice is T)
                    {
                        return inputDevice.enabled;
                    }
                }
            }

            return false;
        }

        public static bool IsPenEnabled()
        {
            return IsNativeDeviceEnabled<Pen>();
        }

        /// <summary>
        /// Maps each enum value to its device type; a value without a case falls through to false.
        /// </summary>
        public static bool IsNativeControllerEnabled(NativeControllers controller)
        {
            switch (controller)
            {
                case NativeControllers.Gamepad:
                    return IsNativeDeviceEnabled<Gamepad>();
                case NativeControllers.Keyboard:
                    return IsNativeDeviceEnabled<Keyboard>();
                case NativeControllers.Mouse:
                    return IsNativeDeviceEnabled<Mouse>();
                case NativeControllers.Touch:
                    return IsNativeDeviceEnabled<Touchscreen>();
                case NativeControllers.Pen:
                return IsNativeDeviceEnabled<Pen>();
            }

            return false;
        }

        /// <summary>
        /// Returns the enabled flag of the first virtual mouse, so a disabled one gives false even
        /// if another virtual mouse is enabled.
        /// </summary>
        public static bool HasVirtualMouse()
        {
            ReadOnlyArray<InputDevice> devices = InputSystem.devices;
            for (int i = 0; i < devices.Count; i++)
            {
                InputDevice inputDevice = devices[i];
                if (inputDevice.IsVirtualMouse())
                {
                    return inputDevice.enabled;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first virtual mouse whether it is enabled or not, or null when none exists;
        /// the cast throws if a device passing IsVirtualMouse is not a Mouse.
        /// </summary>
        public static Mouse GetVirtualMouse()
        {
            ReadOnlyArray<InputDevice> devices = InputSystem.devices;
            for (int i = 0; i < devices.Count; i++)
            {
                InputDevice inputDevice = devices[i];
                if (inputDevice.IsVirtualMouse())
                {
                    return (Mouse)inputDevice;
                }
            }

            return null;
        }

        public static bool HasDevice(InputDevice device)
        {
            return InputSystem.devices.Contains(device);
        }

        /// <summary>
        /// Clears the selection only when the given object is the one selected, so any other
        /// selection is left untouched.
        /// </summary>
        public static void UnSelect(GameObject gameObject)
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
                EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
