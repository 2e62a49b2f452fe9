/*
 * Spawns reaction objects from a pool when MinigameEvents reports a success or fail. For each
 * answer it rolls the chance in ResultReactionData, places a pooled object at a random child of
 * the position container, and fills its ResultReactionDataContainer with text and correctness. It
 * also links the container back so the reaction can later release itself through DestroyReaction.
 */
using Tools;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Minigames
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class ResultReactionGenerator : MonoBehaviour
    {
        [SerializeField] private ResultReactionData _data;
        [SerializeField] private GameObject _positionContainer;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private bool _isUI;

        private Transform[] _possiblePositions;
        private PrefabBasedPoolHandler _poolHandler;
        
        private void Awake()
        {
            _poolHandler = GetComponent<PrefabBasedPoolHandler>();
            // The container's child transforms serve as the candidate spawn points.
            _possiblePositions = _positionContainer.GetChildren();
        }

        private void Start()
        {
            _events.OnSuccess.Subscribe(_ => OnPlayerAnswer(true)).AddTo(gameObject);
            _events.OnFail.Subscribe(_ => OnPlayerAnswer(false)).AddTo(gameObject);
        }
        
        private void OnPlayerAnswer(bool correct)
        {
            if (!_data.ShouldDisplayReaction(correct)) return;
            var reaction = _poolHandler.Get();
            SetPosition(reaction, _possiblePositions.PickOneRandomElement());
            var reactionContainer = reaction.GetComponentInChildren<ResultReactionDataContainer>();
            if (reactionContainer == null) return;
            reactionContainer.SetText(_data.PickRandomReaction(correct));
            reactionContainer.SetIsCorrect(correct);
            reactionContainer.SetGenerator(this);
        }

        private void SetPosition(GameObject reaction, Transform target)
        {
            // UI reactions copy the anchored position of the target, so both objects need a
            // RectTransform; other reactions copy the target's world position.
            if (_isUI)
            {
                reaction.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
            }
            else
            {
                reaction.transform.position = target.position;
            }
        }

        public void DestroyReaction(GameObject reaction)
        {
            _poolHandler.Release(reaction);
        }
    }
}
