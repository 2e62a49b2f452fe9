/*
 * Shows the widget's content only while the minigame's state is one of the configured visible
 * states, and checks again on every state change until the GameObject is destroyed.
 */
using System.Linq;
using UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class DisplayerAccordingToGameState : WidgetWithContent
    {
        [SerializeField]
        private MinigameEvents _events = default;
        [SerializeField]
        private GameState[] _visibleStates = default;

        void Start()
        {
            _events.GameStateProperty.Subscribe(state => Show(_visibleStates.Contains(state))).AddTo(gameObject);
        }
    }
}
