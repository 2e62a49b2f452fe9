/*
 * Makes a UI element a target for the `UINavigator` singleton and drives its selected look. The
 * target registers with the navigator on enable, unregisters on disable or destroy, and in
 * `Update` re-registers or unregisters whenever its `Selectable` becomes interactable or stops
 * being interactable. Subclasses supply the `Selectable` and an activation stream. In `Awake`,
 * that stream asks the navigator to select this target. Selection lives in a reactive bool that
 * `Update` reads each frame to swap the material and color. `Select` can scroll the element into
 * view and auto-run its action. `PerformAction` simulates a click or runs override actions, then
 * can move selection on, optionally after a delay.
 */
using System;
using InputSystemTools;
using Interfaces = Tools.Interfaces;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UITools;

namespace InputSystemTools
{
    [DisallowMultipleComponent]
    public abstract class BaseUINavigationTarget : MonoBehaviour, IUINavigationTarget
    {
        #region Inspector
        
        /// <summary>
        /// Material applied while selected; when null, `CanChangeMaterial` is false and
        /// `RefreshMaterial` does nothing.
        /// </summary>
        [SerializeField, Tooltip("if left empty will not edit the material")] private Material _material;
        [SerializeField] private Optional<Graphic> _graphicOverride;
        [SerializeField] private Graphic[] _otherGraphics;
        /// <summary>
        /// Color applied while selected; when disabled, `RefreshColor` uses white instead.
        /// </summary>
        [SerializeField] private Optional<GameColor> _colorToApply;
        [SerializeField] private bool _doNotOverrideColor;
        
        /// <summary>
        /// Read through `Priority`, which adds 9999 when `_forceSelectionOnRegistration` is set,
        /// e.g. 2 becomes 10001.
        /// </summary>
        [SerializeField, Tooltip("A priority of at least one is needed to have a preselection in the screen. If forceSelectOnRegistration is on, this value is added to the max priority value.")] private int _priority = 0;
        [SerializeField] private bool _autoTriggerActionOnSelection;
        /// <summary>
        /// For a recycling element, `Register` only forces selection when the element sits on row
        /// 0.
        /// </summary>
        [SerializeField, Tooltip("In the case of a recycling list element, will do only if it is on the first row")] private bool _forceSelectionOnRegistration;
        [SerializeField] private bool _preventSelectOnAction;
        [SerializeField] private Optional<UINavigationLayer> _layer;

        /// <summary>
        /// When set, `Select` scrolls the parent recycling list to this row instead of the
        /// `ScrollRect`, and `Register` checks the row before forcing selection.
        /// </summary>
        [SerializeField] private bool _isRecyclingElement;
        /// <summary>
        /// When set, `PerformAction` calls every `IOverrideNavigationAction` on this GameObject
        /// instead of simulating clicks.
        /// </summary>
        [SerializeField] private bool _triggerOverridenActionInstead;
        /// <summary>
        /// When enabled, this object's `RectTransform` stands for the target's position in
        /// navigation and scrolling.
        /// </summary>
        [SerializeField] private Optional<GameObject> _overrideTargetPosition;

        [Header("Auto next Element")]
        [SerializeField] private Optional<UINavigationLayer> _parentLayer;
        /// <summary>
        /// Checked before `_selectThisElementAfterAction`, so it wins when both are set.
        /// </summary>
        [SerializeField] private bool _selectClosestNextElementAfterAction;
        [SerializeField] private Optional<BaseUINavigationTarget> _selectThisElementAfterAction;
        /// <summary>
        /// Passed to the navigator's `SelectNextElement` as the search direction.
        /// </summary>
        [SerializeField] private Vector2 _directionToLookForTheNextElement;
        /// <summary>
        /// Zero or negative selects immediately; a positive value waits that many seconds on a
        /// UniRx timer tied to the GameObject.
        /// </summary>
        [SerializeField] private float _delayAfterNextSelectionSec;
        
        [Header("Optional: Next Target Elements")]
        [SerializeField] private BaseUINavigationTarget _leftNextTarget;
        [SerializeField] private BaseUINavigationTarget _rightNextTarget;
        [SerializeField] private BaseUINavigationTarget _upNextTarget;
        [SerializeField] private BaseUINavigationTarget _downNextTarget;
        /// <summary>
        /// Layer plus direction; `IsBestCandidateFromLayer` returns true when both equal the query,
        /// with the direction compared against the normalized query direction.
        /// </summary>
        [System.Serializable]
        private class PreviousLayerData
        {
            public UINavigationLayer Layer;
            public Vector2 Direction;
        }
        [Header("Optional: Previous Layer Element")]
        [Tooltip("If assigned, this element will be chosen in priority if the previous element was from the assigned layer.")]
        [SerializeField] private Optional<PreviousLayerData> _previousLayer;
        #endregion

        #region Fields

        /// <summary>
        /// Filled lazily by the `RectTransform` property.
        /// </summary>
        private RectTransform _rectTransform;
        
        /// <summary>
        /// Only `Select` and `UnSelect` write it; `RefreshMaterial` and `RefreshColor` read it
        /// every frame.
        /// </summary>
        private readonly ReactiveProperty<bool> _isSelected = new ReactiveProperty<bool>();
        /// <summary>
        /// Lets `Update` act only on transitions of `interactable`, not on every frame.
        /// </summary>
        private bool _registered;

        /// <summary>
        /// Material change can concern either the Transform associated with this component, or children ones.
        /// </summary>
        private Material _previousMaterial;
        /// <summary>
        /// Color restored on deselection; it is recaptured whenever the graphic's color differs
        /// from the selection color.
        /// </summary>
        private Color _previousColor;
        private Graphic _graphic;

        private Selectable _selectable;
        /// <summary>
        /// Set once in `Awake` from any parent `ScrollRect`.
        /// </summary>
        private bool _isInsideAScrollView;
        private ScrollRect _scrollView;
        private RecyclingListViewItem _recyclingElement;

        #endregion

        #region Properties

        /// <summary>
        /// Cached on first read, so changing `_overrideTargetPosition` afterwards has no effect on
        /// the position used.
        /// </summary>
        public RectTransform RectTransform => _rectTransform ?? (_rectTransform = _overrideTargetPosition.Enabled ? _overrideTargetPosition.Value.GetComponent<RectTransform>() : GetComponent<RectTransform>());
        public IReadOnlyReactiveProperty<bool> IsSelected => _isSelected;
        public UINavigationLayer Layer => !_layer.Enabled ? null : _layer.Value;
        /// <summary>
        /// Forced targets get a 9999 offset so they outrank ordinary priorities.
        /// </summary>
        public int Priority => _forceSelectionOnRegistration ? (9999 + _priority) : _priority;
        private bool CanChangeMaterial => _material != null;

        /// <summary>
        /// Searched in parents on access; if nothing is found it stays null and the search repeats
        /// on the next access.
        /// </summary>
        private RecyclingListViewItem RecyclingElement => _recyclingElement ?? (_recyclingElement = GetComponentInParent<RecyclingListViewItem>());
        /// <summary>
        /// Text of the first `TMP_Text` in this object or its children, falling back to the
        /// GameObject's name.
        /// </summary>
        public string Name
        {
            get
            {
                var text = GetComponentInChildren<TMPro.TMP_Text>();
                if (text != null)
                    return text.text;
                return this.name;
            }
        }
        #endregion

        #region Core logic

        /// <summary>
        /// `GetSelectable` must run before `SelectableActionObservable`, because subclasses fill
        /// the field that the observable reads inside `GetSelectable`. Overrides must call the base
        /// method.
        /// </summary>
        protected virtual void Awake()
        {
            _scrollView = GetComponentInParent<ScrollRect>();
            _isInsideAScrollView = _scrollView != null;

            if (_graphicOverride.Enabled)
                _graphic = _graphicOverride.Value;
            else
                _graphic = GetComponent<Graphic>();

            _selectable = GetSelectable();
            // When the element is activated by its own means while unselected, the navigator is
            // asked to select it; the subscription is disposed with the GameObject.
            if (!_preventSelectOnAction)
                SelectableActionObservable().Subscribe(_ =>
                {
                    if (!IsSelected.Value)
                        Singleton<UINavigator>.Instance.Select(this, false, false);
                }).AddTo(gameObject);
        }

        /// <summary>
        /// Captures the original material and color before any selection has swapped them.
        /// </summary>
        private void Start()
        {
            if (_graphic != null)
            {
                _previousMaterial = _graphic.material;
                _previousColor = _graphic.color;
            }

            IsSelected.Subscribe().AddTo(gameObject);
        }

        private void OnDestroy()
        {
            Unregister();
        }

        /// <summary>
        /// Visuals refresh every frame, then registration follows `interactable`; each branch
        /// returns, so at most one change happens per frame.
        /// </summary>
        private void Update()
        {
            RefreshMaterial();
            RefreshColor();
            if (_selectable != null)
            {
                if (!_selectable.interactable && _registered)
                {
                    Unregister();
                    return;
                }
                if (_selectable.interactable && !_registered)
                {
                    Register();
                    return;
                }
            }
        }

        /// <summary>
        /// True only when the component is enabled and, if there is a `Selectable`, it is
        /// interactable.
        /// </summary>
        private bool IsEnabled()
        {
            if (_selectable == null)
                return base.enabled;
            return base.enabled && _selectable.interactable;
        }

        #endregion

        #region Selection

        /// <summary>
        /// While unselected, any material the graphic carries is recorded, so the latest
        /// non-selection material is the one restored after deselection.
        /// </summary>
        private void RefreshMaterial()
        {
            if (!CanChangeMaterial)
                return;

            if (_graphic == null) return;

            // Any material other than `_material` becomes the one to restore.
            if (_graphic.material != _material)
                _previousMaterial = _graphic.material;

            if (_isSelected.Value && (_graphic.material != _material))
                _graphic.material = _material;
            if (!_isSelected.Value && (_graphic.material == _material))
                _graphic.material = _previousMaterial;
        }

        private void RefreshColor()
        {
            if (_doNotOverrideColor)
                return;
            if (_graphic == null) return;

            // Example: with `_colorToApply` disabled, a selected graphic turns white, and its
            // recorded color comes back once it is unselected.
            var color = _colorToApply.Enabled ? _colorToApply.Value.Color : Color.white;
            if (_graphic.color != color)
                _previousColor = _graphic.color;


            if (_isSelected.Value && _graphic.color != color)
                _graphic.color = color;

            // Restores only if the color still equals the selection color.
            if (!_isSelected.Value && _graphic.color == color)
                _graphic.color = _previousColor;
        }

        #endregion

        #region Registration

        /// <summary>
        /// Registers on every enable, independent of `interactable`; `Update` then unregisters if
        /// the element is not interactable.
        /// </summary>
        private void OnEnable()
        {
            Register();
        }

        private void OnDisable()
        {
            Unregister();
        }

        private void Register()
        {
            // Example: a recycling element on row 3 registers without forced selection even when
            // `_forceSelectionOnRegistration` is set.
            var forceSelecting = _isRecyclingElement ? RecyclingElement.CurrentRow == 0 && _forceSelectionOnRegistration : _forceSelectionOnRegistration;
            Singleton<UINavigator>.Instance?.Register(this, forceSelecting);
            _registered = true;
        }

        private void Unregister()
        {
            Singleton<UINavigator>.Instance?.UnRegister(this);
            _registered = false;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Does nothing unless `IsElligibleForAction` passes. After the action, selection moves
        /// either to the closest element in `_directionToLookForTheNextElement` or to the fixed
        /// element.
        /// </summary>
        public void PerformAction()
        {
            if (!IsElligibleForAction())
                return;
            SelectableAction();
            if (_selectClosestNextElementAfterAction)
            {
                if (_delayAfterNextSelectionSec > 0)
                    Observable.Timer(TimeSpan.FromSeconds(_delayAfterNextSelectionSec)).Take(1).Subscribe(_ => SelectNextElement()).AddTo(gameObject);
                else
                    SelectNextElement();
            }
            else if (_selectThisElementAfterAction.Enabled)
            {
                if (_delayAfterNextSelectionSec > 0)
                    Observable.Timer(TimeSpan.FromSeconds(_delayAfterNextSelectionSec)).Take(1).Subscribe(_ => SelectElement(_selectThisElementAfterAction.Value)).AddTo(gameObject);
                else
                    SelectElement(_selectThisElementAfterAction.Value);
            }
        }

        /// <summary>
        /// Invokes all override actions, or else `SimulateClick` on every `IPointerClickHandler` on
        /// this GameObject.
        /// </summary>
        private void SelectableAction()
        {
            if (_triggerOverridenActionInstead)
            {
                foreach (var overrideAction in GetComponents<IOverrideNavigationAction>())
                    overrideAction.OverridenNavigationAction();
                return;
            }

            foreach (var pointerAction in GetComponents<IPointerClickHandler>())
                pointerAction.SimulateClick();
        }

        private void SelectNextElement()
        {
            // Skipped while the navigator's `AnElementWasRecentlyForceAdded` flag is set.
            if (Singleton<UINavigator>.Instance.AnElementWasRecentlyForceAdded)
                return;
            var parentLayer = _parentLayer.Enabled ? _parentLayer.Value : null;
            Singleton<UINavigator>.Instance.SelectNextElement(_directionToLookForTheNextElement, this, true, parentLayer);
        }

        private void SelectElement(BaseUINavigationTarget element)
        {
            Singleton<UINavigator>.Instance.Select(element, true, false);
        }

        #endregion

        #region Abstract

        /// <summary>
        /// Called once in `Awake`. A null result makes the target always eligible for action and
        /// stops `Update` from toggling registration.
        /// </summary>
        protected abstract Selectable GetSelectable();
        /// <summary>
        /// Must emit when the element is activated by its own input; it is subscribed in `Awake`
        /// unless `_preventSelectOnAction` is set.
        /// </summary>
        protected abstract IObservable<Unit> SelectableActionObservable();

        #endregion

        #region Virtual

        public bool IsElligibleForAction()
        {
            // Without a `Selectable` there is nothing to gate the action.
            if (_selectable == null)
                return true;
            return _selectable.IsClickableAndInteractable();
        }

        /// <summary>
        /// Runs `OnUnSelect` only on a real transition from selected to unselected.
        /// </summary>
        public void UnSelect()
        {
            if (!_isSelected.Value)
                return;
            _isSelected.Value = false;

            OnUnSelect();
        }

        protected virtual void OnUnSelect()
        {
            InputUtils.UnSelect(gameObject);
        }

        /// <summary>
        /// Always sets the flag on a transition. Scrolling and the auto-action only happen when
        /// `refreshPosition` is true.
        /// </summary>
        public void Select(bool refreshPosition)
        {
            if (_isSelected.Value)
                return;
            _isSelected.Value = true;

            if (!refreshPosition)
                return;

            if (_isRecyclingElement)
            {
                var row = RecyclingElement.CurrentRow;
                var list = RecyclingElement.ParentList;
                if (list != null)
                    list.ScrollToRow(row);
            }
            else if (_isInsideAScrollView)
                ScrollUtils.ScrollToElement(_scrollView, RectTransform);

            // The auto-action also requires the component to be enabled and, if present, the
            // `Selectable` to be interactable.
            if (_autoTriggerActionOnSelection && IsEnabled())
                PerformAction();
        }

        /// <summary>
        /// Default does nothing; `HasNavigationOverrideAction` returns false to match.
        /// </summary>
        public virtual void ExecuteNavigationOverrideAction(Vector2 direction)
        {
        }

        public virtual bool HasNavigationOverrideAction(Vector2 direction)
        {
            return false;
        }

        /// <summary>
        /// The direction is normalized, then compared with the four cardinal vectors. Example: (0,
        /// -3) gives `_downNextTarget`, while a diagonal such as (1, 1) gives null.
        /// </summary>
        public IUINavigationTarget GetNextElement(Vector2 direction)
        {
            direction = direction.normalized;
            if (direction == Vector2.down)
                return _downNextTarget;
            if (direction == Vector2.up)
                return _upNextTarget;
            if (direction == Vector2.left)
                return _leftNextTarget;
            if (direction == Vector2.right)
                return _rightNextTarget;

            return null;
        }

        /// <summary>
        /// True when this target's own layer is the queried layer and the direction runs along that
        /// layer's vertical or horizontal orientation, or when the previous-layer data matches.
        /// </summary>
        public bool IsBestCandidateFromLayer(IUINavigationTarget origin, UINavigationLayer layer, Vector2 direction)
        {
            direction = direction.normalized;
            
            // BestCandidate for the layer take priority
            if (_layer.Enabled && _layer.Value == layer)
            {
                if (layer.VerticalLayer)
                {
                    if (direction == Vector2.up || direction == Vector2.down)
                        return true;
                }
                
                if (layer.HorizontalLayer)
                {
                    if (direction == Vector2.left || direction == Vector2.right)
                        return true;
                }
            }
            
            // Only the query direction is normalized; the stored `Direction` is compared as
            // entered.
            if (_previousLayer.Enabled && _previousLayer.Value.Layer == layer && _previousLayer.Value.Direction == direction)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
