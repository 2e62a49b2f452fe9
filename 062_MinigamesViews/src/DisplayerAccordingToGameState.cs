/*
 * Shows its content only while the minigame's game state is one of the listed visible states; with
 * an empty list it stays hidden.
 */
using System.Linq;
using Ralvizo.UITools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class DisplayerAccordingToGameState : WidgetWithContent
    {
        [SerializeField]
        private MinigameEvents _events;

        [SerializeField]
        private GameState[] _visibleStates;

        private void Start()
        {
            _events.GameStateProperty.Subscribe(state => Show(_visibleStates.Contains(state))).AddTo(gameObject);
        }
    }
}
