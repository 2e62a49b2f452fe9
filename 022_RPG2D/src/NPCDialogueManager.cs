/*
 * Runs dialogues tied to an NPC on top of the DialogueManager on the same object. It records the
 * current NPC and its name in shared data containers, announces start and end through static
 * streams, and clears the NPC once the dialogue completes. Callers either take the observable from
 * StartNPCDialogueObservable or use StartDialogueWithNPC. StartDialogueWithNPC keeps one
 * subscription at a time and can cancel a running dialogue before opening a new one.
 */
using System;
using System.Linq;
using Dialogue;
using Tools;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    [RequireComponent(typeof(DialogueManager))]
    [RequireComponent(typeof(NPCReactiveDataContainer))]
    [RequireComponent(typeof(DialogueDataContainer))]
    public class NPCDialogueManager : Singleton<NPCDialogueManager>
    {
        /// <summary>
        /// Holds the single running NPC dialogue subscription; setting a new one disposes the
        /// previous one.
        /// </summary>
        private readonly SerialDisposable _dialogueDisposable = new SerialDisposable();

        [SerializeField]
        private GameTextDataContainer _nameData;

        private NPCReactiveDataContainer _npcData;

        private DialogueManager _dialogueManager;

        private DialogueDataContainer _dialogueData;

        public bool IsDialogueRunning => _dialogueManager.IsDialogueRunning;

        public NPCData CurrentNPC => _npcData.Value;


        /// <summary>
        /// Static, so listeners can subscribe without holding the singleton instance.
        /// </summary>
        private static readonly Subject<(NPCData, DialogueNodeData)> _onDialogueStarted = new Subject<(NPCData, DialogueNodeData)>();
        public static IObservable<(NPCData npc, DialogueNodeData dialogue)> OnDialogueStarted => _onDialogueStarted;

        

        private static readonly Subject<(NPCData, bool)> _onDialogueFinished = new Subject<(NPCData, bool)>();
        public static IObservable<(NPCData npc, bool canceled)> OnDialogueFinished => _onDialogueFinished;

        

        /// <summary>
        /// When the base singleton setup returns false, nothing here is cached and false is passed
        /// on.
        /// </summary>
        protected override bool Awake()
        {
            if (!base.Awake())
            {
                return false;
            }

            _dialogueDisposable.AddTo(gameObject);

            _npcData = GetComponent<NPCReactiveDataContainer>();
            _dialogueManager = GetComponent<DialogueManager>();
            _dialogueData = GetComponent<DialogueDataContainer>();
            return true;
        }

        /// <summary>
        /// Returns a single false when a dialogue is already running, without touching any state.
        /// Otherwise the NPC data, the name and the start event are set as soon as this is called,
        /// not on subscription. Each emission maps to true unless the last dialogue was canceled.
        /// </summary>
        public IObservable<bool> StartNPCDialogueObservable(DialogueNodeData dialogue, NPCData npc, bool isExitable = true)
        {
            if (_dialogueManager.IsDialogueRunning)
            {
                return Observable.Return(false);
            }

            _npcData.SetValue(npc, true);
            _nameData.SetValue(npc.Name, true);

            _onDialogueStarted.OnNext((npc, dialogue));

            return
                _dialogueManager.StartInteractiveDialogueObservable(dialogue, null, npc.Name, isExitable)
                    .Select(_ => !_dialogueManager.LastDialogueCanceled)
                    .DoOnCompleted(() => {
                        OnNPCDialogueFinished(npc, _dialogueManager.LastDialogueCanceled);
                    });
        }

        private void OnNPCDialogueFinished(NPCData npc, bool canceled)
        {
            ResetNPCData();
            _onDialogueFinished.OnNext((npc, canceled));
        }

        public void ResetNPCData()
        {
            _npcData.SetValue(null, false);
        }

        /// <summary>
        /// Acts only while a dialogue runs, and then points the dialogue container at the new node.
        /// </summary>
        public void ContinueCurrentDialogueWith(DialogueNodeData dialogue)
        {
            if (!_dialogueManager.IsDialogueRunning)
            {
                return;
            }

            _dialogueData.SetDialogue(dialogue, false, false);
        }

        /// <summary>
        /// With forceOpen and a dialogue running, it cancels, waits 0.35 seconds, then starts the
        /// new dialogue. Without forceOpen, a running dialogue makes the new start return false, so
        /// nothing opens.
        /// </summary>
        public void StartDialogueWithNPC(DialogueNodeData dialogue, NPCData npc, bool forceOpen = false)
        {
            if (forceOpen && _dialogueManager.IsDialogueRunning)
            {
                StopDialogue();

                Observable.Timer(TimeSpan.FromSeconds(.35f))
                    .Subscribe(_ => {
                        // The timer subscription isn't kept in _dialogueDisposable.
                        _dialogueDisposable.Disposable = StartNPCDialogueObservable(dialogue, npc).Subscribe();
                    });

                return;
            }

            _dialogueDisposable.Disposable = StartNPCDialogueObservable(dialogue, npc).Subscribe();
        }

        public void StopDialogue()
        {
            _dialogueManager.CancelDialogue();
        }
    }
}
