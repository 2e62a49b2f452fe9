/*
 * Applies a subclass-supplied mute flag to the shared music player while a game is running, and
 * lifts the mute when the player leaves.
 */
using AudioTools;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public abstract class MinigameMusicMuter : MonoBehaviour
    {

        [SerializeField] MinigameEvents _events;

        public abstract IReadOnlyReactiveProperty<bool> IsMuteProperty { get; }

        void Start()
        {
            // CombineLatest fires once both sources have a value. Both are reactive properties
            // that emit on subscribe, so the mute is applied right away and again whenever either
            // one changes.
            IsMuteProperty.CombineLatest(_events.GameStateProperty, (isMute, state) => (isMute, state))
                .Subscribe(t => OnGameStateChanged(t.isMute, t.state)).AddTo(gameObject);
        }

        void OnGameStateChanged(bool mute, GameState state)
        {
            // Init has no case, so entering it leaves the mute as it was.
            switch (state)
            {
                case GameState.NotStarted:
                case GameState.Started:
                case GameState.GameOver:
                case GameState.Paused:
                    GameMusicPlayer.Instance.ToggleMute(mute);
                    break;
                case GameState.Leaving:
                    GameMusicPlayer.Instance.ToggleMute(false);
                    break;
            }
        }
    }
}
