/*
 * Makes an object interactable as an item. Interacting stores the item in a shared reactive
 * variable and opens the info popup, replacing the current screen. It then returns an observable
 * that completes once the popup reports it is no longer in the screen stack; at that point
 * OnInteractionFinished emits. Cancelling closes the popup.
 */
using Inventory;
using System;
using Tools;
using Tools2D.Interaction;
using UIFlow;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class ItemInteractable : MonoBehaviour, IInteractable
    {
        [SerializeField]
        private ItemData _item;
        [SerializeField]
        private int      _priorityLevel;
        [SerializeField]
        [Tooltip("If true, the interactor will look at the item being interacted with")]
        private bool _affectInteractorDirection = true;

        [SerializeField]
        private ItemDataReactiveVariable _currentItemVariable;
        [SerializeField]
        private UIScreen _popupInfoScreen;
        [SerializeField]
        private GameColor _color;

        private Sprite _image;
        private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

        public Sprite Image => _image;
        public bool IsImpactingInteractorDirection => _affectInteractorDirection;

        public int Priority => _priorityLevel;

        public Transform Transform => transform;

        public Color Color => _color.Color;

        public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

        private void Awake()
        {
            // The sprite comes from the nearest SpriteRenderer on this object or a parent; if none
            // is found, Image stays null.
            _image = GetComponentInParent<SpriteRenderer>()?.sprite;
        }

        public IObservable<Unit> InteractionAction(Interactor interactor)
        {
            // The item is stored before the screen opens, so the value is already in place when
            // the popup appears.
            _currentItemVariable.SetValue(_item, false);
            _popupInfoScreen.OpenWithReplace();

            // Take(1) after the filter completes the sequence on the first false stack value
            // received. DoOnCompleted then raises the finished subject, so the returned observable
            // and OnInteractionFinished signal the same moment.
            return _popupInfoScreen.IsInStack.Where(s=>!s).Take(1).AsUnitObservable().DoOnCompleted(TriggerInteractionFinished);
        }
        private void TriggerInteractionFinished()
        {
            _onInteractionFinished.OnNext(Unit.Default);
        }
        public void CancelInteraction()
        {
            _popupInfoScreen.Close();
        }

        public void PreInteractionAction(Interactor interactor)
        {
        }
    }
}
