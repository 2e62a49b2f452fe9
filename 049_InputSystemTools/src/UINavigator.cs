/*
 * Singleton that moves a selection between registered navigation targets through a confirm action
 * and a move action, and switches itself off whenever a pointer or the virtual mouse is used. On
 * mobile it stays inactive until a keyboard or gamepad is present, then binds its actions. A move
 * input picks its candidate in this order: the current target's own override action, the next
 * element the target names, the best match among same-layer targets, then the best match overall.
 * A coroutine repeats held input and speeds up over time. Adding or removing targets triggers a
 * reselection two frames later if the current one is gone or can no longer act.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using Tools;

namespace InputSystemTools
{
    public class UINavigator : Singleton<UINavigator>
    {
        public bool IsEnabled => _isEnabled;
        
        /// <summary>
        /// True for 0.7 seconds of scaled time after Register has forced a selection.
        /// </summary>
        public bool AnElementWasRecentlyForceAdded => Time.time - _lastForceSelectTimeSec < ForceAdditionToleranceDeltaSec;

        public bool HasSelectedElement => _selectedElement != null;

        public const int MaxPriority = 9999;
        private const float ForceAdditionToleranceDeltaSec = 0.7f;

        [SerializeField] private InputActionReference _confirmAction;
        [SerializeField] private InputActionReference _navigationMoveAction;

        /// <summary>
        /// Handed to NavigationBestTargetBrain on every directional search.
        /// </summary>
        [SerializeField] private float _perpendicularWeight = 2.5f;

        [Header("Long press")]
        [SerializeField] private float _navigationRepeatRateSec = 0.5f; // Delai entre chaque repetition
        [SerializeField] private float _navigationRepeatRateFasterDelay = 3f; // Delai apres lequel on accelere
        [SerializeField] private float _fasterRateMultiplier = 3f; // Multiplicateur d'acceleration

        [Header("Double Input Safety")]
        [Tooltip("Minimum time (in seconds) between two consecutive navigation inputs in the same direction to filter duplicate events without blocking fast tapping.")]
        [SerializeField] private float _navigationDebounceTimeSec = 0.08f;

        [Header("Optional: Virtual Mouse")]
        [SerializeField] private InputActionReference _virtualMouseMovementAction;
        [SerializeField] private InputActionReference _virtualMouseClickAction;

        /// <summary>
        /// A ReactiveCollection, so that changes in its count can drive RefreshAfterTargetsChange.
        /// </summary>
        private ReactiveCollection<IUINavigationTarget> _navigationTargets = new ReactiveCollection<IUINavigationTarget>();
        private IUINavigationTarget _selectedElement;

        /// <summary>
        /// Reselected by SelectLastTarget when directional navigation is switched back on.
        /// </summary>
        private IUINavigationTarget _lastSelectedElement;

        /// <summary>
        /// Last unselected target of each layer, passed to the best-target search; an entry is
        /// removed when its target unregisters.
        /// </summary>
        private readonly Dictionary<UINavigationLayer, IUINavigationTarget> _lastSelectedElementsPerLayer = new Dictionary<UINavigationLayer, IUINavigationTarget>();
        /// <summary>
        /// Never pruned, so SelectNextElement can bring back a target of a layer that was hidden and
        /// shown again.
        /// </summary>
        private readonly Dictionary<UINavigationLayer, IUINavigationTarget> _lastSelectedElementPerLayerHistory = new Dictionary<UINavigationLayer, IUINavigationTarget>();
        /// <summary>
        /// A target that was requested before it was registered; RefreshAfterTargetsChange prefers
        /// it once it shows up in the list.
        /// </summary>
        private IUINavigationTarget _potentialNewCandidate;
        private Coroutine _navigationRepeatCoroutine;
        /// <summary>
        /// Frame of the last handled move, so two started callbacks in the same frame act only
        /// once.
        /// </summary>
        private int _lastNavigationFrame = -1;

        /// <summary>
        /// Unscaled time and normalized direction of the last step, used to debounce near-duplicate
        /// moves; the repeat coroutine updates them as well.
        /// </summary>
        private float _lastNavigationTime;
        private Vector2 _lastNavigationDirection = Vector2.zero;

        private bool HasAlsoVirtualMouseSystem => _virtualMouseMovementAction != null;

        private bool _isEnabled;

        private bool _switchedToVirtualMouse;
        private readonly PointerListener _pointerListener = new PointerListener();

        /// <summary>
        /// Measured in scaled time, like AnElementWasRecentlyForceAdded.
        /// </summary>
        private float _lastForceSelectTimeSec;

        private void Start()
        {
            // When the platform does not qualify, the actions stay unbound and _isEnabled stays
            // false until a device change makes it qualify.
            if (IsSystemElligibleToBeWorking())
            {
                InitSystem();
                return;
            }

            _isEnabled = false;
            InputSystem.onDeviceChange += WaitForElligibilityToInit;
        }

        private void InitSystem()
        {
            // Set before anything else, so confirm and selection work from the very first
            // callback.
            _isEnabled = true;

            _confirmAction.action.Enable();
            _navigationMoveAction.action.Enable();

            _confirmAction.action.started += OnConfirmPerformed;
            _navigationMoveAction.action.started += OnNavigationAction;
            if (HasAlsoVirtualMouseSystem)
            {
                _virtualMouseMovementAction.action.started += OnVirtualMouseMove;
            }

            _pointerListener.StartListening();
            _pointerListener.OnAnyPointerEvent += OnAnyPointerAction;

            // Count changes are throttled by two frames, so a burst of registrations or removals
            // leads to a single refresh.
            _navigationTargets.ObserveCountChanged().ThrottleFrame(2).Subscribe(_ =>
            {
                RefreshAfterTargetsChange();
            }).AddTo(gameObject);
        }

        private void OnDestroy()
        {
            StopNavigationRepeat();

            // Runs even if InitSystem never ran; removing a handler that was never added does
            // nothing.
            _confirmAction.action.started -= OnConfirmPerformed;
            _navigationMoveAction.action.started -= OnNavigationAction;
            _pointerListener.StopListening();
            _pointerListener.OnAnyPointerEvent -= OnAnyPointerAction;
            if (HasAlsoVirtualMouseSystem)
            {
                _virtualMouseMovementAction.action.started -= OnVirtualMouseMove;
            }
        }

        private void OnAnyPointerAction()
        {
            // A real pointer always turns navigation off; it switches to the virtual mouse only
            // when a virtual mouse action is configured here and InputUtils reports a virtual
            // mouse.
            DisableSystem(HasAlsoVirtualMouseSystem && InputUtils.HasVirtualMouse());
        }

        private void OnVirtualMouseMove(InputAction.CallbackContext obj)
        {
            DisableSystem(true);
        }

        private void OnConfirmPerformed(InputAction.CallbackContext obj)
        {
            if (!_isEnabled)
            {
                // On ne veut pas qu'un simple touch du confirm active le systeme.
                return;
            }

            // With nothing selected, confirm does nothing.
            _selectedElement?.PerformAction();
        }

        private void OnNavigationAction(InputAction.CallbackContext obj)
        {
            if (_navigationTargets.Count == 0)
            {
                return;
            }

            Vector2 direction = _navigationMoveAction.action.ReadValue<Vector2>();
            if (direction == Vector2.zero)
            {
                return;
            }

            // Several started callbacks can arrive in one frame; only the first one is handled.
            if (Time.frameCount == _lastNavigationFrame)
            {
                return;
            }

            Vector2 normalizedDirection = direction.normalized;
            // Drops a move in nearly the same direction that arrives within the debounce window.
            // The dot product is compared against ForceAdditionToleranceDeltaSec, which is 0.7.
            // For example, right followed by (0.71, 0.71) gives about 0.71 and is dropped within
            // 0.08 s, while right followed by down gives 0 and passes.
            if (Vector2.Dot(normalizedDirection, _lastNavigationDirection) > ForceAdditionToleranceDeltaSec && Time.unscaledTime - _lastNavigationTime < _navigationDebounceTimeSec)
            {
                return;
            }

            _lastNavigationFrame = Time.frameCount;

            _lastNavigationTime = Time.unscaledTime;
            _lastNavigationDirection = normalizedDirection;

            // Switching back on reselects the last target first, so the same input then moves one
            // step on from it.
            EnableSystem();
            SelectNewCandidate(direction);
            
            // Lancement du detecteur de maintien
            StopNavigationRepeat();
            // Restarted on every accepted press, so repeats always follow the latest press.
            _navigationRepeatCoroutine = StartCoroutine(NavigationRepeatCoroutine());
        }

        private void RefreshAfterTargetsChange()
        {
            // A valid current selection is kept; reselection happens only when nothing is selected
            // or the current target can no longer act.
            if (_selectedElement == null || !_selectedElement.IsElligibleForAction())
            {
                IUINavigationTarget newCandidate;
                if (_potentialNewCandidate != null && _navigationTargets.Contains(_potentialNewCandidate))
                {
                    newCandidate = _potentialNewCandidate;
                }
                else 
                {
                    // Ici on l'enleve ainsi que son UI avant de changer de scene: on reprends le candidat selon toutes les regles
                   newCandidate = GetBestCandidate(false);
                }

                // When no candidate is found, null is passed; while the system is enabled, Select
                // ignores it because null is not in the list. The pending candidate is cleared
                // either way.
                Select(newCandidate, false);
                _potentialNewCandidate = null;
            }
        }

        private void SelectNewCandidate(Vector2 direction)
        {
            IUINavigationTarget newCandidate = GetNewCandidate(direction);
            if (newCandidate != null)
            {
                Select(newCandidate, true);
            }
        }

        /// <summary>
        /// Returns null both when nothing fits and when origin's override action consumed the
        /// input.
        /// </summary>
        private IUINavigationTarget GetNewCandidate(Vector2 direction, IUINavigationTarget origin = null)
        {
            origin ??= _selectedElement;

            // On veut prendre en compte la possibilite d'un override de l'action
            if (origin != null && origin.HasNavigationOverrideAction(direction))
            {
                // A slider, for example, changes its value here, and the selection stays where it
                // is.
                origin.ExecuteNavigationOverrideAction(direction);
                return null;
            }

            if (origin == null)
            {
                // Si on a aucun element valide deja selectionne, on prend le premier qui fait sens selon les regles
                return GetDefaultCandidate();
            }

            IUINavigationTarget preferedCandidate = origin.GetNextElement(direction);
            if (preferedCandidate != null && _navigationTargets.Contains(preferedCandidate) && preferedCandidate.IsElligibleForAction())
            {
                // Si l'element actuel nous indique un navigation target, et que cet element peut-etre navigue, on le prend en priorite 
                return preferedCandidate;
            }

            IEnumerable<IUINavigationTarget> sameLayerCandidates = null;
            if (origin.Layer != null)
            {
                // Each target decides whether it is the best same-layer candidate; an empty result
                // falls back to searching all targets.
                sameLayerCandidates = _navigationTargets.Where(t => t.IsBestCandidateFromLayer(origin, origin.Layer, direction));
            }

            return NavigationBestTargetBrain.TryFindBestCandidate(direction, origin, sameLayerCandidates != null && sameLayerCandidates.Count() > 0 ? sameLayerCandidates : _navigationTargets, _perpendicularWeight, _lastSelectedElementsPerLayer);
        }

        /// <summary>
        /// The highest priority wins and ties go to the target further toward the top left. Unlike
        /// GetBestCandidate, this ignores eligibility and accepts zero or negative priorities; for
        /// example, targets with priorities 0 and -1 still yield the 0 target.
        /// </summary>
        private IUINavigationTarget GetDefaultCandidate()
        {
            IUINavigationTarget finalTarget = null;
            foreach (IUINavigationTarget t in _navigationTargets)
            {
                if (finalTarget == null || t.Priority > finalTarget.Priority || (finalTarget.Priority == t.Priority && IsMoreTopLeft(t, finalTarget)))
                {
                    finalTarget = t;
                }
            }

            return finalTarget;
        }

        private static bool IsMoreTopLeft(IUINavigationTarget a, IUINavigationTarget b)
        {
            return a.RectTransform.IsMoreTopLeft(b.RectTransform);
        }

        public void Register(IUINavigationTarget uINavigationTarget, bool forceSelection)
        {
            // Duplicates are ignored, so a forced selection can only happen on the first
            // registration.
            if (_navigationTargets.Contains(uINavigationTarget))
            {
                return;
            }

            _navigationTargets.Add(uINavigationTarget);

            if (forceSelection)
            {
                int candidatePriority = uINavigationTarget.Priority;
                // On force la selection si on n'a pas de selectionne, ou que le candidat est prioritaire sur le selectionne actuel
                if (_selectedElement == null || _selectedElement.Priority <= candidatePriority)
                {
                    // Pas besoin de verifier s'il peut etre selectionne, car candidate
                    Select(uINavigationTarget, true, false);
                    _lastForceSelectTimeSec = Time.time; // Cooldown for Input collisions
                }
            }
        }

        /// <summary>
        /// Targets with a priority of 0 or less are never picked, so the result is null when all
        /// targets are like that. Eligibility is checked only after the priority comparison, so an
        /// ineligible target of higher priority is just skipped: A (priority 2, eligible) and B
        /// (priority 3, ineligible) give A in either order.
        /// </summary>
        private IUINavigationTarget GetBestCandidate(bool dontCareForElligible)
        {
            IUINavigationTarget finalTarget = null;
            foreach (IUINavigationTarget t in _navigationTargets)
            {
                if (t.Priority > 0)
                {
                    if (finalTarget == null || t.Priority > finalTarget.Priority || (t.Priority == finalTarget.Priority && IsMoreTopLeft(t, finalTarget)))
                    {
                        if (dontCareForElligible || t.IsElligibleForAction())
                        {
                            finalTarget = t;
                        }
                    }
                }
            }

            return finalTarget;
        }

        public void UnRegister(IUINavigationTarget uINavigationTarget)
        {
            if (!_navigationTargets.Contains(uINavigationTarget))
            {
                return;
            }

            // Removed before UnSelect runs, so the per-layer entry UnSelect writes is then erased
            // below, while the layer history keeps it.
            _navigationTargets.Remove(uINavigationTarget);

            // Remove if selected
            if (uINavigationTarget.IsSelected.Value)
            {
                UnSelect(uINavigationTarget);
            }

            // Remove from layers buffers
            if (uINavigationTarget != null && uINavigationTarget.Layer != null && _lastSelectedElementsPerLayer.TryGetValue(uINavigationTarget.Layer, out IUINavigationTarget lastLayerTarget) && lastLayerTarget == uINavigationTarget)
            {
                _lastSelectedElementsPerLayer.Remove(uINavigationTarget.Layer);
            }
        }

        public void Select(IUINavigationTarget uINavigationTarget, bool fromNavigation, bool force = false)
        {
            // While the system is off, only the fields change: the target is not told it is
            // selected and is not checked against the list.
            if (!_isEnabled)
            {
                // On veut memoriser le last Target, sans forcement pour autant activer la navigation, on maintient donc ce pas par defaut
                _lastSelectedElement = _selectedElement;
                _selectedElement = uINavigationTarget;

                return;
            }

            // An unregistered target is dropped, or, with force, kept as the pending candidate for
            // the next refresh.
            if (!_navigationTargets.Contains(uINavigationTarget))
            {
                if (force)
                {
                    _potentialNewCandidate = uINavigationTarget;
                }
                return;
            }

            // Unselecting first records the outgoing target in the per-layer maps before the new
            // target takes over.
            UnSelect(_selectedElement);
            uINavigationTarget.Select(fromNavigation);
            _lastSelectedElement = _selectedElement;
            _selectedElement = uINavigationTarget;
        }

        // Utile si on cache l'element de facon non standard(ex: element desactive puis active depuis un autre Event)
        public void SelectNextElement(Vector2 direction, IUINavigationTarget origin, bool fromNavigation, UINavigationLayer parentLayer) 
        {
            // Tries, in order, the layer's remembered target, then the given direction, then
            // right, left, down and up from origin, stopping at the first non-null result. Each
            // fallback call may run origin's override action if origin takes over that direction.
            IUINavigationTarget potentialCandidate = null;
            if (parentLayer != null &&  _lastSelectedElementPerLayerHistory.TryGetValue(parentLayer, out var lastSelectedPerLayer))
            {
                potentialCandidate = lastSelectedPerLayer;
                // A remembered target that is not registered is still passed to Select, which
                // drops it while the system is enabled; it is left as the pending candidate for
                // the next refresh.
                if (!_navigationTargets.Contains(potentialCandidate))
                {
                    _potentialNewCandidate = potentialCandidate;
                }
            }

            if (potentialCandidate == null && direction != Vector2.zero)
            {
                potentialCandidate = GetNewCandidate(direction, origin);
            }

            if (potentialCandidate == null)
            {
                potentialCandidate = GetNewCandidate(Vector2.right, origin);
            }

            if (potentialCandidate == null)
            {
                potentialCandidate = GetNewCandidate(Vector2.left, origin);
            }

            if (potentialCandidate == null)
            {
                potentialCandidate = GetNewCandidate(Vector2.down, origin);
            }

            if (potentialCandidate == null)
            {
                potentialCandidate = GetNewCandidate(Vector2.up, origin);
            }
          
           
            // Called even when every search returned null.
            Select(potentialCandidate, fromNavigation);
        }
     
        /// <summary>
        /// Only the current selection updates the memory fields and clears _selectedElement; any
        /// other target is simply told to unselect.
        /// </summary>
        private void UnSelect(IUINavigationTarget uINavigationTarget)
        {
            if (uINavigationTarget == null)
            {
                return;
            }

            uINavigationTarget.UnSelect();
            if (_selectedElement == uINavigationTarget)
            {
                _lastSelectedElement = uINavigationTarget;

                if (uINavigationTarget != null && uINavigationTarget.Layer != null)
                {
                    _lastSelectedElementsPerLayer[uINavigationTarget.Layer] = uINavigationTarget;
                    _lastSelectedElementPerLayerHistory[uINavigationTarget.Layer] = uINavigationTarget;
                }
                _selectedElement = null;
            }
        }

        private void UnSelectCurrentTarget()
        {
            UnSelect(_selectedElement);
        }

        private void SelectLastTarget()
        {
            Select(_lastSelectedElement, true);
        }

        private void EnableSystem()
        {
            if (_isEnabled)
            {
                return;
            }

            // The virtual mouse click is turned off while directional navigation is active.
            EnableVirtualMouseSystemIfNeeded(false);
            _isEnabled = true;

            SelectLastTarget();
        }

        private void DisableSystem(bool switchToVirtualMouse)
        {
            // Skipped only when the system is already off and already in the requested pointer
            // mode. For example, going from a plain pointer to the virtual mouse while off still
            // runs, so the virtual click gets enabled.
            if (!_isEnabled && switchToVirtualMouse == _switchedToVirtualMouse)
            {
                return;
            }

            // Arrete de navigation: evite de rester en mode turbo quand on change de systeme
            StopNavigationRepeat();

            _isEnabled = false;
            _switchedToVirtualMouse = switchToVirtualMouse;
            UnSelectCurrentTarget();

            // A plain pointer leaves the click action as it was.
            if (switchToVirtualMouse)
            {
                EnableVirtualMouseSystemIfNeeded(true);
            }
        }

        private void EnableVirtualMouseSystemIfNeeded(bool enable)
        {
            if (!HasAlsoVirtualMouseSystem)
            {
                return;
            }

            if (enable)
            {
                _virtualMouseClickAction.action.Enable();
            }
            else
            {
                _virtualMouseClickAction.action.Disable();
            }
        }

        private bool IsSystemElligibleToBeWorking()
        {
            // Any non-mobile platform qualifies at once.
            if (!Utils.IsMobilePlateform(true))
            {
                return true;
            }

            // On charge les peripheriques que si on a un clavier ou des manettes connectes.
            return InputUtils.IsKeyboardEnabled() || InputUtils.IsGamepadEnabled();
        }

        /// <summary>
        /// Runs on every device change until a keyboard or gamepad qualifies, then unsubscribes, so
        /// InitSystem binds the actions only once.
        /// </summary>
        private void WaitForElligibilityToInit(InputDevice device, InputDeviceChange change)
        {
            if (IsSystemElligibleToBeWorking())
            {
                InitSystem();
                // On nettoie l'instance car on a pas besoin de cette verification dans le futur
                InputSystem.onDeviceChange -= WaitForElligibilityToInit;
            }
        }

        private IEnumerator NavigationRepeatCoroutine()
        {
            // 1. On attend avant la première répétition
            yield return new WaitForSeconds(_navigationRepeatRateSec);

            // Speed-up is timed from the end of the first wait, in scaled time.
            float startTime = Time.time;

            // 2. Tant que le joueur maintient la direction
            // Note : On vérifie si le bouton est toujours pressé
            while (_navigationMoveAction.action.IsPressed())
            {
                // On récupère la direction actuelle
                Vector2 direction = _navigationMoveAction.action.ReadValue<Vector2>();

                // Repeated steps skip the frame and debounce checks of OnNavigationAction, but
                // update its debounce state.
                if (direction != Vector2.zero)
                {
                    _lastNavigationTime = Time.unscaledTime;
                    _lastNavigationDirection = direction.normalized;
                    SelectNewCandidate(direction);
                }

                // 3. Logique d'accélération
                // Si on a maintenu plus de X secondes, on accélère la vitesse de déplacement
                float currentRate = (Time.time - startTime < _navigationRepeatRateFasterDelay)
                    ? _navigationRepeatRateSec
                    : _navigationRepeatRateSec / _fasterRateMultiplier;

                // WaitForSeconds follows Time.timeScale, so repeats stop while time is paused,
                // whereas the debounce uses unscaled time.
                yield return new WaitForSeconds(currentRate);
            }

            // Cleared when the hold ends on its own, so StopNavigationRepeat then has nothing to
            // stop.
            _navigationRepeatCoroutine = null;
        }

        private void StopNavigationRepeat()
        {
            if (_navigationRepeatCoroutine != null)
            {
                StopCoroutine(_navigationRepeatCoroutine);
                _navigationRepeatCoroutine = null;
            }
        }
    }
}
