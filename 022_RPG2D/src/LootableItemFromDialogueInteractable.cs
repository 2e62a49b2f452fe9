/*
 * Lets the player loot the ItemLooter's item through a dialogue. Interacting starts the dialogue
 * given by the IDialogueSelector and watches the shared last-dialogue-node holder. When that
 * holder reaches the trigger node, the item is looted and the root can be hidden. Each interaction
 * keeps its node watch in a SerialDisposable, which a new interaction replaces. The watch is
 * disposed when the dialogue ends or errors. OnInteractionFinished fires only for dialogues that
 * complete normally.
 */
using System;
using System.Linq;
using Tools;
using Tools2D.Interaction;
using UnityEngine;
using Dialogue;
using Inventory;
using UniRx;

namespace RPG2D
{
    [RequireComponent(typeof(ItemLooter))]
    [RequireComponent(typeof(IDialogueSelector))]
    public sealed class LootableItemFromDialogueInteractable : MonoBehaviour, IInteractable
    {
        [SerializeField]
        private DialogueNodeData _lootItemDialogueNodeTrigger;

        [SerializeField]
        private ReactiveDialogueNodeDataHolder _lastDialogueNode;

        [SerializeField]
        private GameObject _root;

        [SerializeField]
        private int _priorityLevel;

        [SerializeField]
        private Tools.GameColor _interactionColor;

        [SerializeField]
        private Optional<GameText> _overrideName;

        [SerializeField]
        private bool _affectInteractorDirection = true;

        [SerializeField]
        private bool _hideAfterLoot = true;

        /// <summary>
        /// Holds the current node watch, and assigning a new one disposes the previous one. AddTo
        /// in Awake disposes it along with the GameObject.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();

        private ItemLooter _looter;

        private IDialogueSelector _dialogueSelector;

        private SpriteRenderer _renderer;



        /// <summary>
        /// The sprite comes from a SpriteRenderer on this object or a parent, found in Awake. It is
        /// also shown as the dialogue image.
        /// </summary>
        public Sprite Image => _renderer.sprite;

        public bool IsImpactingInteractorDirection => _affectInteractorDirection;

        public int Priority => _priorityLevel;

        public Transform Transform => transform;

        public Color Color => _interactionColor.Color;

        private ItemData Item => _looter.Item;

        public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;



        private void Awake()
        {
            _renderer = GetComponentInParent<SpriteRenderer>();
            _looter = GetComponent<ItemLooter>();
            _dialogueSelector = GetComponent<IDialogueSelector>();

            _disposable.AddTo(gameObject);
        }

        public void CancelInteraction()
        {
            DialogueManager.Instance.CancelDialogue();
        }

        public IObservable<Unit> InteractionAction(Interactor interactor)
        {
            var dialogue = _dialogueSelector.GetDialogue();

            // SkipLatestValueOnSubscribe ignores the node already held, so a leftover trigger node
            // from an earlier dialogue cannot loot at once. Take(1) limits looting to once per
            // interaction.
            _disposable.Disposable =
                _lastDialogueNode
                    .Property
                    .SkipLatestValueOnSubscribe()
                    .Where(d => d == _lootItemDialogueNodeTrigger)
                    .Take(1)
                    .Subscribe(_ => {
                        LootAction();
                    });

            // The null-conditional lets this run when no NPCDialogueManager instance exists.
            NPCDialogueManager.Instance?.ResetNPCData();

            return
                DialogueManager.Instance
                    .StartInteractiveDialogueObservable(dialogue, Image, GetObjectName(), true)
                    .DoOnCompleted(TriggerInteractionFinished)
                    .DoOnTerminate(() => {
                        _disposable.Disposable?.Dispose();
                    });
        }

        private void TriggerInteractionFinished()
        {
            _onInteractionFinished.OnNext(Unit.Default);
        }

        /// <summary>
        /// An enabled override name wins; otherwise the looted item's own name is shown.
        /// </summary>
        private GameText GetObjectName()
        {
            if (_overrideName.Enabled)
            {
                return _overrideName.Value;
            }

            return Item.Name;
        }

        private void LootAction()
        {
            _looter.Loot();

            if (_hideAfterLoot)
            {
                _root.SetActive(false);
            }
        }

        public void PreInteractionAction(Interactor interactor)
        {
        }
    }
}
