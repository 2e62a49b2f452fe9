/*
 * Spawns reaction objects from a pool when the player answers, each at a random child position of
 * a container. Success and fail events from the shared events asset drive it. The shared data
 * decides whether a reaction appears and what text it gets, and the spawned object's container
 * lets it return itself to the pool.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class ResultReactionGenerator : MonoBehaviour
    {
        [SerializeField] ResultReactionData _data;
        [SerializeField] GameObject _positionContainer;
        [SerializeField] MinigameEvents _events;
        [SerializeField] bool _isUI;
        Transform[] _possiblePositions;
        PrefabBasedPoolHandler _poolHandler;

        void Awake()
        {
            _poolHandler = GetComponent<PrefabBasedPoolHandler>();
            // Children are read only once here, so positions added to the container later are not
            // used.
            _possiblePositions = _positionContainer.GetChildren();
        }

        void Start()
        {
            _events.OnSuccess.Subscribe(_ => OnPlayerAnswer(true)).AddTo(gameObject);
            _events.OnFail.Subscribe(_ => OnPlayerAnswer(false)).AddTo(gameObject);
        }

        void OnPlayerAnswer(bool correct)
        {
            // Most answers produce nothing; the apparition rates in the data asset set the odds.
            if (!_data.ShouldDisplayReaction(correct)) return;

            var reaction = _poolHandler.Get();
            SetPosition(reaction, _possiblePositions.PickOneRandomElement());
            var c = reaction.GetComponentInChildren<ResultReactionDataContainer>();
            // Without a container, the pooled object is placed but gets no text and no way to
            // release itself.
            if (c == null) return;
            c.SetText(_data.PickRandomReaction(correct));
            c.SetIsCorrect(correct);
            c.SetGenerator(this);
        }

        void SetPosition(GameObject reaction, Transform target)
        {
            if (_isUI)
            {
                // UI mode copies the anchored position, so both the reaction and the target need a
                // RectTransform.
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
