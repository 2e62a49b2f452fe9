/*
 * Overrides a SceneTeleporter's target scene when the last-dialogue holder changes to one of the
 * configured nodes. The first entry matching that node supplies the scene, plus its spawn value if
 * the optional spawn point is enabled, or -1 otherwise. Listening happens only while the component
 * is enabled, and a SerialDisposable holds the current subscription.
 */
using Dialogue;
using SceneTools;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    internal sealed class SceneTeleporterOverriderAccordingToDialogue : MonoBehaviour
    {
        [System.Serializable]
        private class DialogueAndScene
        {
            public SceneReferenceHolder Scene;
            public DialogueNodeData         Dialogue;
            public Optional<SpawnPoint> SpawnPoint;
        }

        [SerializeField]
        private SceneTeleporter _sceneTeleporter;
        [SerializeField]
        private DialogueAndScene[] _dialogues;
        [SerializeField]
        private ReactiveDialogueNodeDataHolder _lastDialogueNode;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake()
        {
            if (_dialogues.IsNullOrEmpty())
            {
                // With no entries configured, the component removes itself immediately and does
                // nothing further.
                DestroyImmediate(this);
                return;
            }
            // Binding the disposable to the game object also disposes any live subscription when
            // the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Assigning to the SerialDisposable disposes the previous subscription. Skipping the
            // latest value ignores the node already stored at enable time.
            _disposable.Disposable = _lastDialogueNode.Property.SkipLatestValueOnSubscribe().Subscribe(OnDialogueFinished);
        }

        private void OnDialogueFinished(DialogueNodeData dialogueNodeData)
        {
            DialogueAndScene dialogueAndScene = _dialogues.FirstOrDefault(d => d.Dialogue == dialogueNodeData);
            if(dialogueAndScene == null)
            {
                return;
            }

            if(dialogueAndScene.SpawnPoint.Enabled)
            {
                _sceneTeleporter.OverrideScene(dialogueAndScene.Scene, dialogueAndScene.SpawnPoint.Value.SpawnPointValue);
            }
            else
            {
                _sceneTeleporter.OverrideScene(dialogueAndScene.Scene, -1);
            }
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
