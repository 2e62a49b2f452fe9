/*
 * Lets the player inspect a world sprite tied to a vocabulary word. The word key comes from the
 * parent renderer's sprite. The collider is enabled once that word is discovered, or later when it
 * is unlocked. Interacting shows the word's text, or an override text, through the dialogue
 * manager, then signals completion. Sprites without a key stay non-interactive.
 */
using System;
using Dialogue;
using JetBrains.Annotations;
using Tools;
using Tools2D.Interaction;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof(BoxCollider2D))]
public class VocabularyInteractable : MonoBehaviour, IInteractable
{
    [SerializeField] private int _priorityLevel;
    [SerializeField] private SpriteVocabularyListData _spriteVocabularyList;
    [SerializeField] private WordsSavedDataHolder _saveWordData;
    [SerializeField] private GameTextDictionaryVariable _wordDictionary;
    [SerializeField, Tooltip("Fill only if overriding")] private GameText _overrideText;
    [SerializeField] private bool _affectInteractorDirection = true;
    
    private readonly Subject<Unit> _onInteractionFinished = new Subject<Unit>();
    private SpriteRenderer _renderer;
    private BoxCollider2D _collider;
    private string _key;
    
    public Sprite Image => _renderer == null ? null : _renderer.sprite;
    public bool IsImpactingInteractorDirection => _affectInteractorDirection;
    public int Priority => _priorityLevel;
    public Transform Transform => transform;
    public Color Color => DB16ColorPalette.Indigo;
    public IObservable<Unit> OnInteractionFinished => _onInteractionFinished;

    private void Awake()
    {
        _renderer = GetComponentInParent<SpriteRenderer>();
        _collider = GetComponent<BoxCollider2D>();
        
        // Resolved in Awake so the key exists before Start decides whether to subscribe.
        InitKey();
    }

    private void Start()
    {
        if (string.IsNullOrEmpty(_key))
        {
            EnableInteraction(false);
            return;
        }
        _saveWordData.OnWordUnlocked
            .Where(k => k == _key)
            .ThrottleFrame(0,FrameCountType.EndOfFrame)
            .Subscribe(t =>
            {
                EnableInteraction(true);
                
            })
            .AddTo(gameObject);
        EnableInteraction(ShouldBeEnable());
    }

    private void InitKey()
    {
        // A missing renderer passes null, which yields an empty key and disables interaction in
        // Start.
        _key = _spriteVocabularyList.GetWordKey(_renderer?.sprite);
    }
    
    private GameText GetText()
    {
        // A blank override key means no override, so the text is built from the resolved word key
        // and the word dictionary.
        if (!string.IsNullOrEmpty(_overrideText.Key)) // text overriding requested
            return _overrideText;
        return new GameText(_key,_wordDictionary);
    }
    
    private bool ShouldBeEnable()
    {
        return _saveWordData.IsDiscovered(_key);
    }

    private void EnableInteraction(bool enable)
    {
        _collider.enabled = enable;
    }

    IObservable<Unit> IInteractable.InteractionAction(Interactor interactor)
    {
        return DialogueManager.Instance
            .DisplayTextInfoObservable(GetText())
            .DoOnCompleted(TriggerInteractionFinished);
    }

    private void TriggerInteractionFinished()
    {
        _onInteractionFinished.OnNext(Unit.Default);
    }

    public void CancelInteraction()
    {
        DialogueManager.Instance.CancelDialogue();
    }

    public void PreInteractionAction(Interactor interactor)
    {
       
    }
}
