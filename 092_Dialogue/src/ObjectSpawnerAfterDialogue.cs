/*
 * Sets the given object's active state to the configured flag each time the watched holder takes
 * the trigger node; it never sets it back.
 */
using UniRx;
using UnityEngine;

namespace Dialogue
{
    public class ObjectSpawnerAfterDialogue : MonoBehaviour
    {
        [SerializeField] private ReactiveDialogueNodeDataHolder _lastDialogue;
        [SerializeField] private DialogueNodeData _trigger;
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private bool _shouldBeActive = true;
        
        private void Awake()
        {
            _lastDialogue.Property
                .Where(dialogue => dialogue == _trigger)
                .Subscribe(_ =>
                {
                    _gameObject.SetActive(_shouldBeActive);
                })
                .AddTo(gameObject);
        }
    }
}
