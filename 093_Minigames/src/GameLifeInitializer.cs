/*
 * Resets the current life whenever the minigame enters Init or NotStarted, and again each time the
 * optional zen-mode flag emits. Lives come from the max-life data, or int.MaxValue while zen mode
 * is on, so losses cannot realistically bring the count to zero.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public class GameLifeInitializer : MonoBehaviour
    {
        [SerializeField] private GameLifeNumberData _maxLife;
        [SerializeField] private GameLife _currentLife;
        [SerializeField] private MinigameEvents _events;
        [SerializeField] private Optional<ZenModeReactiveVariable> _zenMode;

        private void Awake()
        {
            _events.GameStateProperty
                .Where(state => state == GameState.Init || state == GameState.NotStarted)
                .Subscribe(_ => InitLife())
                .AddTo(gameObject);

            if (_zenMode.Enabled)
            {
                // Toggling zen mode mid-game immediately overwrites the current life count.
                _zenMode.Value.Property
                    .Subscribe(_ => InitLife())
                    .AddTo(gameObject);
            }
        }

        private bool HasZenMode()
        {
            // With no zen-mode asset assigned, the normal maximum always applies.
            if (!_zenMode.Enabled)
            {
                return false;
            }
            
            return _zenMode.Value.Value;
        }
        
        private void InitLife()
        {
            bool zenModeActive = HasZenMode();
            _currentLife.Set(zenModeActive ? int.MaxValue : _maxLife.Value);
        }
    }
}
