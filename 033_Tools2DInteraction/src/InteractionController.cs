/*
 * Turns player input into interactions for the sibling Interactor. There are two paths. The
 * configured input action's performed event interacts with the Interactor's current target. A
 * touch in Update raycasts at the pointer and interacts with the hit object if it is already one
 * of the Interactor's candidates. Input listening follows the Interactor's Enabled flag, delayed
 * by FrameDelayBuffer frames, and stops in OnDisable; both paths check CanInteract before acting.
 */
using InputSystemTools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Tools2D.Interaction
{
    [RequireComponent(typeof(Interactor))]
    public class InteractionController : MonoBehaviour, IControlMapper
    {
        // Properties
        public InputActionReference ActionRef => _interactionActionRef;

        // Consts
        private const int FrameDelayBuffer = 2;
        private const float _clickInteractionDistanceThreshold = 2;

        // Inspector
        [SerializeField]
        private InputActionReference _interactionActionRef;

        [SerializeField]
        private bool _useGlobalPlayerInput;

        // Reactive
        private readonly SerialDisposable _disposable = new SerialDisposable();

        // Variables
        private Interactor _interactor;
        private bool _isListeningToInput;

        // Unity Methods
        private void Awake()
        {
            _interactor = GetComponent<Interactor>();
            // Ties the serial disposable to the GameObject, so the Enabled subscription is also
            // released when the GameObject is destroyed.
            _ = _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Each enable replaces the previous subscription. The two-frame throttle means
            // listening starts or stops only after Enabled has stayed unchanged for two frames, so
            // quick toggles are ignored.
            _disposable.Disposable = _interactor
                .Enabled
                .ThrottleFrame(FrameDelayBuffer)
                .Subscribe(OnInteractorEnableStatusChanged);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
            StopListening();
        }

        private void Update()
        {
            if (!CanInteract())
            {
                return;
            }

            if (InputUtils.IsTouchDown() &&
                CanTouchInteract(_interactor.transform.position, out IInteractable touchedInteractable))
            {
                _interactor
                    .Interact(touchedInteractable);
            }
        }

        // Methods
        private void OnInteractorEnableStatusChanged(bool enabled)
        {
            if (enabled)
            {
                ListenForPerfomEvent();
                return;
            }
            StopListening();
        }

        private void ListenForPerfomEvent()
        {
            // Keeps the performed handler from being attached twice, which would run OnInteract
            // twice per press.
            if (_isListeningToInput)
            {
                return;
            }
            _interactionActionRef.action.Enable();
            _isListeningToInput = true;
            _interactionActionRef.action.performed += OnInteract;
        }

        private void StopListening()
        {
            // The action comes from a shared InputActionReference, so disabling it here disables
            // it for every other user of that action too.
            _interactionActionRef.action.Disable();
            _interactionActionRef.action.performed -= OnInteract;
            _isListeningToInput = false;
        }

        private bool CanInteract() => _interactor.Enabled.Value && _isListeningToInput;

        private void OnInteract(InputAction.CallbackContext context) => Interact();

        private void Interact()
        {
            if (!CanInteract())
            {
                return;
            }
            _interactor.Interact();
        }

        private void Interact(IInteractable interactable)
        {
            if (!CanInteract())
            {
                return;
            }
            _interactor.Interact(interactable);
        }

        private bool CanTouchInteract(Vector2 interactorPosition, out IInteractable interactable)
        {
            interactable = null;

            if (IsInteractingWithUI())
            {
                return false;
            }

            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(InputUtils.GetMouseUIPosition());

            // Collects every collider hit at the pointer's world point, not just the nearest.
            RaycastHit2D[] hitInformation = Physics2D.RaycastAll(
              new Vector2(mousePosition.x, mousePosition.y), Camera.main.transform.forward);

            interactable = GetInteractableFromRaycastInfo(interactorPosition, hitInformation);
            // Only objects already inside the Interactor's trigger range count, so tapping a
            // distant interactable does nothing.
            bool isInCandidates = _interactor.IsPartOfTargetCandidate(interactable);
            if (!isInCandidates)
            {
                interactable = null;
            }
            return interactable != null && isInCandidates;
        }

        private IInteractable GetInteractableFromRaycastInfo(Vector2 interactorPosition, RaycastHit2D[] hitInformation)
        {
            // Starting at -1 means a hit whose Priority is below zero is never picked by the
            // priority rule. On equal priorities the first hit wins because the comparison is
            // strict.
            int maxPriority = -1;
            IInteractable interactable = null;
            foreach (RaycastHit2D hitInfo in hitInformation)
            {
                if (hitInfo.collider == null)
                {
                    continue;
                }

                // Get the target interactable with highest priority

                IInteractable currentInteractable = hitInfo.collider.GetComponentInChildren<IInteractable>();
                if (currentInteractable == null)
                {
                    currentInteractable = hitInfo.collider.GetComponentInParent<IInteractable>();
                }

                if (currentInteractable != null && currentInteractable.Priority > maxPriority)
                {
                    interactable = currentInteractable;
                    maxPriority = currentInteractable.Priority;
                }

                // A hit on an object carrying the indicator view ends the search at once and
                // returns the target that view is showing, which is null while it is hidden.
                // Priorities gathered so far are discarded.
                CurrentInteractionTargetIndicatorView currentIndicatorTarget = hitInfo.collider.GetComponentInChildren<CurrentInteractionTargetIndicatorView>();
                if (currentIndicatorTarget == null)
                {
                    currentIndicatorTarget = hitInfo.collider.GetComponentInParent<CurrentInteractionTargetIndicatorView>();
                }

                if (currentIndicatorTarget != null)
                {
                    return currentIndicatorTarget.Interactable;
                }
            }
            return interactable;
        }

        private bool IsInteractingWithUI() => InputUtils.IsPointerOverUIGameObject();
    }
}
